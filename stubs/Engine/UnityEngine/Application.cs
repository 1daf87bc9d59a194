// Stands in for UnityEngine.Application: the running player (platform, paths, frame rate, version, quit, URLs,
// log callback). Quit sends OnApplicationQuit to the scripts. The data paths are folders under the system temp
// folder (the setting SAMURAI_DATA names another); OpenURL only logs.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static string s_DataRoot;
		static bool s_InLogCallback;

		public static event LogCallback logMessageReceived;
		public static event Action quitting;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (s_InLogCallback) return;
			s_InLogCallback = true;
			try
			{
				LogCallback a = logMessageReceived;
				if (a != null) a(condition, stackTrace, type);
			}
			finally
			{
				s_InLogCallback = false;
			}
		}

		/// <summary>The platform the game believes it runs on (settable for tests; default Android).</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0.0";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Set once Quit has been called.</summary>
		public static bool isQuitting { get; private set; }

		public static bool HasProLicense() { return false; }

		static string DataRoot
		{
			get
			{
				if (s_DataRoot == null)
				{
					string env = Environment.GetEnvironmentVariable("SAMURAI_DATA");
					s_DataRoot = !string.IsNullOrEmpty(env) ? env : Path.Combine(Path.GetTempPath(), "samurai-player");
				}
				return s_DataRoot;
			}
		}

		static string Folder(string name)
		{
			string p = Path.Combine(DataRoot, name);
			Directory.CreateDirectory(p);
			return p.Replace('\\', '/');
		}

		/// <summary>Where the data folders live (default: samurai-player under the temp folder).</summary>
		public static string dataRoot
		{
			get { return DataRoot; }
			set { s_DataRoot = value; }
		}

		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string dataPath { get { return Folder("data"); } }
		public static string streamingAssetsPath { get { return Folder("data/StreamingAssets"); } }

		public static void Quit()
		{
			if (isQuitting) return;
			isQuitting = true;
			Debug.Log("Application.Quit");
			foreach (MonoBehaviour mb in Lifecycle.s_Behaviours.ToArray())
				if (!mb.m_Destroyed) Messages.Call(mb, "OnApplicationQuit");
			Action q = quitting;
			if (q != null) q();
		}

		public static void Quit(int exitCode) { Quit(); }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

	}
}
