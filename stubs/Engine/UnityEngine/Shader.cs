// Stand-in for UnityEngine.Shader: a named object; Find always answers (one Shader per name), PropertyToID gives
// a stable id per property name.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
		private static readonly List<string> s_PropertyNames = new List<string>();

		private int m_RenderQueue = 2000;

		private Shader() { }

		/// <summary>
		/// Any non-null name gives a shader here, made once and reused after; Unity returns null
		/// for a shader it can't find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				if (name.Contains("Transparent") || name.Contains("Particles")) s.m_RenderQueue = 3000;
				s_Shaders[name] = s;
			}
			return s;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_PropertyIds.TryGetValue(name, out id))
			{
				id = s_PropertyNames.Count + 1;
				s_PropertyIds[name] = id;
				s_PropertyNames.Add(name);
			}
			return id;
		}

		internal static string IDToProperty(int id)
		{
			return id >= 1 && id <= s_PropertyNames.Count ? s_PropertyNames[id - 1] : null;
		}

		public int renderQueue { get { return m_RenderQueue; } }

		public bool isSupported { get { return true; } }
	}
}
