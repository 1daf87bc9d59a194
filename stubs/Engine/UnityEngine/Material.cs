// Stand-in for UnityEngine.Material: draws nothing; keeps its shader, render queue and the colours, floats,
// vectors and textures set on it by property name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		[Serializable]
		private struct Property
		{
			public int id;
			public Color color;
			public Vector4 vector;
			public float number;
			public Texture texture;
			public Vector2 offset;
			public Vector2 scale;
		}

		private Shader m_Shader;
		private int m_RenderQueue = -1;
		private List<Property> m_Properties = new List<Property>();
		private List<string> m_Keywords = new List<string>();

		private Material() : this((Shader)null) { }

		public Material(Shader shader)
		{
			m_Shader = shader;
			if (shader != null) name = shader.name;
		}

		public Material(Material source)
		{
			if (source == null) throw new ArgumentNullException("source");
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

		/// <summary>-1 means the shader's own queue.</summary>
		public int renderQueue
		{
			get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
			set { m_RenderQueue = value; }
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public string[] shaderKeywords { get { return m_Keywords.ToArray(); } set { m_Keywords = new List<string>(value ?? new string[0]); } }

		public void EnableKeyword(string keyword) { if (!m_Keywords.Contains(keyword)) m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_Shader = mat.m_Shader;
			m_RenderQueue = mat.m_RenderQueue;
			m_Properties = new List<Property>(mat.m_Properties);
			m_Keywords = new List<string>(mat.m_Keywords);
		}

		private int IndexOf(int id)
		{
			for (int i = 0; i < m_Properties.Count; i++) if (m_Properties[i].id == id) return i;
			return -1;
		}

		private Property Get(int id)
		{
			int i = IndexOf(id);
			if (i >= 0) return m_Properties[i];
			Property p = new Property();
			p.id = id;
			p.color = Color.white;
			p.scale = Vector2.one;
			return p;
		}

		private void Set(Property p)
		{
			int i = IndexOf(p.id);
			if (i >= 0) m_Properties[i] = p;
			else m_Properties.Add(p);
		}

		public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
		/// <summary>
		/// True only once some setter has stored a value under this id on this material, whatever
		/// the shader. Unity instead answers by whether the material's shader declares the
		/// property.
		/// </summary>
		public bool HasProperty(int nameID) { return IndexOf(nameID) >= 0; }

		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public void SetColor(int nameID, Color value) { Property p = Get(nameID); p.color = value; p.vector = value; Set(p); }
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID) { return Get(nameID).color; }

		public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
		public void SetVector(int nameID, Vector4 value) { Property p = Get(nameID); p.vector = value; p.color = value; Set(p); }
		public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
		public Vector4 GetVector(int nameID) { return Get(nameID).vector; }

		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { Property p = Get(nameID); p.number = value; Set(p); }
		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
		public float GetFloat(int nameID) { return Get(nameID).number; }

		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public int GetInt(int nameID) { return (int)GetFloat(nameID); }

		public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { Property p = Get(nameID); p.texture = value; Set(p); }
		public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
		public Texture GetTexture(int nameID) { return Get(nameID).texture; }

		public void SetTextureOffset(string name, Vector2 value) { Property p = Get(Shader.PropertyToID(name)); p.offset = value; Set(p); }
		public Vector2 GetTextureOffset(string name) { return Get(Shader.PropertyToID(name)).offset; }
		public void SetTextureScale(string name, Vector2 value) { Property p = Get(Shader.PropertyToID(name)); p.scale = value; Set(p); }
		public Vector2 GetTextureScale(string name) { return Get(Shader.PropertyToID(name)).scale; }
	}
}
