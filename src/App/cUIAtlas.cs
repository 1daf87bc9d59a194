using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// A loaded NGUI atlas shared by reference count; registered in the resource manager by its
	/// path while referenced (found again by cResourceManager.FindAtlas).
	/// CreateMask / CreateSilhouette / CreateAdditive make a private copy of an atlas drawn with
	/// another material; such a copy is not registered and is destroyed on its last Release.
	/// </summary>
	public class cUIAtlas : aReferenceObject
	{
		/// <summary>
		/// Shaders of the derived atlases.
		/// </summary>
		private const string MaskShader = "Unlit/Transparent Colored Mask";
		private const string SilhouetteShader = "Unlit/Transparent Colored Silhouette";
		private const string AdditiveShader = "Unlit/Transparent Colored Additive";

		private UIAtlas m_atlas;

		/// <summary>
		/// A derived copy (its object and material belong to this).
		/// </summary>
		private bool m_derived;

		public cUIAtlas(string path, UIAtlas atlas)
		{
			DetermineName = (path ?? string.Empty).TrimEnd('/');
			m_atlas = atlas;
			AddReference();
		}

		private cUIAtlas(string path, UIAtlas atlas, bool derived)
		{
			DetermineName = path;
			m_atlas = atlas;
			m_derived = derived;
			AddReference();
		}

		public UIAtlas UIAtlas
		{
			get { return m_atlas; }
		}

		/// <summary>
		/// Size of the named sprite (zero when there is no such sprite).
		/// </summary>
		public Vector2 GetSize(string key)
		{
			if (m_atlas == null)
			{
				return Vector2.zero;
			}
			UISpriteData sd = m_atlas.GetSprite(key);
			return (sd != null) ? new Vector2(sd.width, sd.height) : Vector2.zero;
		}

		public override int AddReference()
		{
			int count = base.AddReference();
			if (count == 1 && !m_derived && cResourceManager.GetInstance() != null)
			{
				cResourceManager.GetInstance().AddUIAtlasList(this);
			}
			return count;
		}

		public override int Release()
		{
			int count = base.Release();
			if (count == 0)
			{
				if (m_derived)
				{
					if (m_atlas != null)
					{
						if (m_atlas.spriteMaterial != null)
						{
							Object.Destroy(m_atlas.spriteMaterial);
						}
						Object.Destroy(m_atlas.gameObject);
					}
				}
				else if (cResourceManager.GetInstance() != null)
				{
					cResourceManager.GetInstance().RemoveUIAtlasList(this);
				}
				m_atlas = null;
			}
			return count;
		}

		/// <summary>
		/// A copy of the atlas cut out by a mask texture.
		/// </summary>
		public static cUIAtlas CreateMask(cUIAtlas src, Texture mask)
		{
			cUIAtlas atlas = CreateDerived(src, "Mask", MaskShader);
			Material mat = atlas.UIAtlas.spriteMaterial;
			if (mat != null)
			{
				mat.SetTexture("_MaskTex", mask);
			}
			return atlas;
		}

		/// <summary>
		/// A copy of the atlas drawn as a silhouette (shadow).
		/// </summary>
		public static cUIAtlas CreateSilhouette(cUIAtlas src)
		{
			return CreateDerived(src, "Silhouette", SilhouetteShader);
		}

		/// <summary>
		/// A copy of the atlas drawn additively (glow).
		/// </summary>
		public static cUIAtlas CreateAdditive(cUIAtlas src)
		{
			return CreateDerived(src, "Additive", AdditiveShader);
		}

		private static cUIAtlas CreateDerived(cUIAtlas src, string kind, string shaderName)
		{
			UIAtlas source = (src != null) ? src.UIAtlas : null;
			string name = ((src != null) ? src.DetermineName : string.Empty) + " (" + kind + ")";

			GameObject go = new GameObject(name);
			UIAtlas copy = go.AddComponent<UIAtlas>();
			if (source != null)
			{
				if (source.spriteList.Count > 0)
				{
					copy.spriteList = source.spriteList;
				}
				copy.pixelSize = source.pixelSize;
			}

			Material mat = (source != null && source.spriteMaterial != null) ? new Material(source.spriteMaterial) : null;
			Shader shader = Shader.Find(shaderName);
			if (shader != null)
			{
				if (mat == null)
				{
					mat = new Material(shader);
				}
				else
				{
					mat.shader = shader;
				}
			}
			copy.spriteMaterial = mat;

			return new cUIAtlas(name, copy, true);
		}
	}
}
