// Stands in for UnityEngine.SceneManagement.Scene: a loaded scene (name, build index, its root objects).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly int m_Handle;
		readonly string m_Name;
		readonly int m_BuildIndex;

		internal Scene(int handle, string name, int buildIndex)
		{
			m_Handle = handle;
			m_Name = name;
			m_BuildIndex = buildIndex;
		}

		public int handle { get { return m_Handle; } }
		public string name { get { return m_Name; } }
		public string path { get { return m_Name == null ? "" : "Assets/Scenes/" + m_Name + ".unity"; } }
		public int buildIndex { get { return m_BuildIndex; } }
		public bool isLoaded { get { return m_Handle != 0 && SceneManager.IsLoaded(m_Handle); } }
		public bool IsValid() { return m_Handle != 0; }

		public int rootCount { get { return GetRootGameObjects().Length; } }

		/// <summary>The scene's root objects (the stand-in keeps one object list: the roots not kept across loads).</summary>
		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> r = new List<GameObject>();
			// Any scene but the active one gets an empty array, unlike Unity, which lists the
			// roots of every loaded scene.
			if (m_Handle == SceneManager.GetActiveScene().m_Handle)
				foreach (GameObject go in GameObject.s_All)
					if (!go.m_Destroyed && !go.m_IsAsset && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) r.Add(go);
			return r.ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}
}
