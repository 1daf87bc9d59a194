// Stands in for UnityEngine.SceneManagement.SceneManager. No scene files exist: a load (done at the end of the
// frame, or at the start of the next one when asked between frames) destroys the objects not kept by
// DontDestroyOnLoad and runs the builder registered for that scene (RegisterSceneBuilder), which makes its objects.
// sceneLoaded reports each load.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		sealed class PendingLoad
		{
			internal string name;
			internal int buildIndex;
			internal LoadSceneMode mode;
			internal SceneLoadOperation op;
		}

		sealed class SceneLoadOperation : AsyncOperation
		{
			internal void Done() { SetDone(); }
		}

		static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
		static readonly HashSet<int> s_Loaded = new HashSet<int>();
		static int s_NextHandle = 1;
		static Scene s_Active;

		/// <summary>The scene names in build order (LoadScene(int) looks them up here).</summary>
		public static readonly List<string> buildScenes = new List<string>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		/// <summary>Registers what makes the objects of a scene when it loads (the stand-in has no scene files).</summary>
		public static void RegisterSceneBuilder(string sceneName, Action build)
		{
			if (build == null) s_Builders.Remove(sceneName);
			else s_Builders[sceneName] = build;
		}

		internal static bool IsLoaded(int handle) { return s_Loaded.Contains(handle); }

		public static int sceneCount { get { return s_Loaded.Count == 0 ? 1 : s_Loaded.Count; } }
		public static int sceneCountInBuildSettings { get { return buildScenes.Count; } }

		public static Scene GetActiveScene()
		{
			if (!s_Active.IsValid())
			{
				s_Active = new Scene(s_NextHandle++, buildScenes.Count > 0 ? buildScenes[0] : "", 0);
				s_Loaded.Add(s_Active.handle);
			}
			return s_Active;
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Scene old = GetActiveScene();
			s_Active = scene;
			Action<Scene, Scene> a = activeSceneChanged;
			if (a != null && old != scene) a(old, scene);
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			Scene s = GetActiveScene();
			// Only the active scene is checked, unlike Unity, which searches every loaded scene;
			// any other name gives a default, invalid Scene.
			return s.name == name ? s : default(Scene);
		}

		/// <summary>
		/// The index is ignored and the active scene comes back, unlike Unity, which returns the
		/// loaded scene at that index.
		/// </summary>
		public static Scene GetSceneAt(int index) { return GetActiveScene(); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		/// <summary>
		/// A name missing from buildScenes is still queued, with build index -1, and then loads
		/// (running its builder if one is registered), unlike Unity, which logs an error and loads
		/// nothing.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, buildScenes.IndexOf(sceneName), mode); }

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= buildScenes.Count)
			{
				Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex);
				return;
			}
			Queue(buildScenes[sceneBuildIndex], sceneBuildIndex, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, buildScenes.IndexOf(sceneName), mode); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= buildScenes.Count)
			{
				Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex);
				return null;
			}
			return Queue(buildScenes[sceneBuildIndex], sceneBuildIndex, mode);
		}

		static AsyncOperation Queue(string name, int buildIndex, LoadSceneMode mode)
		{
			PendingLoad p = new PendingLoad { name = name ?? "", buildIndex = buildIndex, mode = mode, op = new SceneLoadOperation() };
			s_Pending.Add(p);
			return p.op;
		}

		/// <summary>Loads the scenes asked for (EngineLoop calls this at the end and the start of each frame).</summary>
		internal static void ProcessPendingLoad()
		{
			while (s_Pending.Count > 0)
			{
				PendingLoad p = s_Pending[0];
				s_Pending.RemoveAt(0);
				Load(p);
			}
		}

		static void Load(PendingLoad p)
		{
			Scene old = GetActiveScene();
			Scene scene = new Scene(s_NextHandle++, p.name, p.buildIndex);
			if (p.mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in GameObject.s_All.ToArray())
				{
					if (go.m_Destroyed || go.m_IsAsset || go.m_Transform.m_Parent != null || go.m_DontDestroyOnLoad) continue;
					go.DestroyNow();
				}
				s_Loaded.Remove(old.handle);
				s_Loaded.Add(scene.handle);
				s_Active = scene;
				Time.LevelLoaded();
				Action<Scene> u = sceneUnloaded;
				if (u != null) u(old);
			}
			else s_Loaded.Add(scene.handle);

			Action build;
			if (s_Builders.TryGetValue(p.name, out build)) build();
			p.op.Done();

			Action<Scene, LoadSceneMode> a = sceneLoaded;
			if (a != null) a(scene, p.mode);
			if (p.mode == LoadSceneMode.Single)
			{
				Action<Scene, Scene> c = activeSceneChanged;
				if (c != null) c(old, scene);
			}
		}
	}
}
