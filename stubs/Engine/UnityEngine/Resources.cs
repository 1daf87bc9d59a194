// Stands in for UnityEngine.Resources: assets by path. Files that exist load for real from the resources folder
// (Resources.rootPath; else the setting SAMURAI_RESOURCES; else a src/Resources folder found walking up from the
// working folder): a file "<path>.<any extension>" loads as a TextAsset. A prefab or other asset that is not on
// disk loads as a blank placeholder named after its path (a GameObject for GameObject/Object requests, else an
// instance of the requested type). A "<path>.asset" file stands for a ScriptableObject asset: its line
// "m_Script: <full type name>" names the script, and the asset loads as a blank instance of that type; a line
// "<field>: name, name" fills a prefab-array field of it with blank placeholder prefabs of those names.
// A "<path>.controller" file stands for an animator controller asset and loads as a blank RuntimeAnimatorController.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static string s_RootPath;
		static bool s_RootResolved;
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		/// <summary>The folder that asset paths are relative to (null when none was found).</summary>
		public static string rootPath
		{
			get
			{
				if (!s_RootResolved)
				{
					s_RootResolved = true;
					string env = Environment.GetEnvironmentVariable("SAMURAI_RESOURCES");
					if (!string.IsNullOrEmpty(env)) s_RootPath = env;
					else
					{
						for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
						{
							string p = Path.Combine(d.FullName, "src", "Resources");
							if (Directory.Exists(p)) { s_RootPath = p; break; }
						}
					}
				}
				return s_RootPath;
			}
			set
			{
				s_RootPath = value;
				s_RootResolved = true;
				s_Cache.Clear();
			}
		}

		/// <summary>The file for an asset path (any extension), or null.</summary>
		internal static string FindFile(string path)
		{
			string root = rootPath;
			if (root == null || string.IsNullOrEmpty(path)) return null;
			string full = Path.Combine(root, path.Replace('\\', '/').TrimStart('/'));
			string dir = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			if (File.Exists(full)) return full;
			foreach (string f in Directory.GetFiles(dir, name + ".*"))
			{
				if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				if (Path.GetFileNameWithoutExtension(f) == name) return f;
			}
			return null;
		}

		static TextAsset ReadTextAsset(string file)
		{
			return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
			string file = FindFile(path);
			Type script = file != null && file.EndsWith(".asset", StringComparison.OrdinalIgnoreCase) ? ScriptOf(file) : null;
			if (script != null && systemTypeInstance.IsAssignableFrom(script))
				return Cached(script, path, () => Prefabs(file, Placeholders.MakeAsset(path, script)));
			if (file != null && file.EndsWith(".controller", StringComparison.OrdinalIgnoreCase) && systemTypeInstance.IsAssignableFrom(typeof(RuntimeAnimatorController)))
				return Cached(typeof(RuntimeAnimatorController), path, () => Placeholders.MakeAsset(path, typeof(RuntimeAnimatorController)));
			if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return Cached(typeof(TextAsset), path, () => ReadTextAsset(file));
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject))
				return Cached(typeof(GameObject), path, () => Placeholders.MakeAsset(path, typeof(GameObject)));
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				// A component asset is the component on the (placeholder) prefab of that path.
				GameObject go = (GameObject)Load(path, typeof(GameObject));
				return go.GetComponent(systemTypeInstance);
			}
			return Cached(systemTypeInstance, path, () => Placeholders.MakeAsset(path, systemTypeInstance));
		}

		/// <summary>
		/// Fills the asset's prefab-array fields that the .asset file lists ("m_Field: name, name") with blank
		/// placeholder prefabs of those names (what the asset references but does not ship).
		/// </summary>
		static Object Prefabs(string file, Object asset)
		{
			foreach (string line in File.ReadAllLines(file))
			{
				int colon = line.IndexOf(':');
				if (line.StartsWith("#") || colon < 0) continue;
				System.Reflection.FieldInfo f = asset.GetType().GetField(line.Substring(0, colon).Trim());
				if (f == null || f.FieldType != typeof(GameObject[])) continue;
				List<GameObject> prefabs = new List<GameObject>();
				foreach (string name in line.Substring(colon + 1).Split(','))
					if (name.Trim().Length > 0) prefabs.Add(Placeholders.MakeGameObject(name.Trim(), true));
				f.SetValue(asset, prefabs.ToArray());
			}
			return asset;
		}

		/// <summary>The ScriptableObject type that an .asset file's "m_Script:" line names, or null.</summary>
		static Type ScriptOf(string file)
		{
			foreach (string line in File.ReadAllLines(file))
			{
				string l = line.Trim();
				if (!l.StartsWith("m_Script:")) continue;
				string name = l.Substring("m_Script:".Length).Trim();
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = a.GetType(name);
					if (t != null && typeof(ScriptableObject).IsAssignableFrom(t)) return t;
				}
			}
			return null;
		}

		static Object Cached(Type type, string path, Func<Object> make)
		{
			string key = type.FullName + "|" + path;
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && cached) return cached;
			Object asset = make();
			if (asset != null) s_Cache[key] = asset;
			return asset;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
			return r;
		}

		/// <summary>Every file asset in the folder and its subfolders (only text/binary files exist on disk).</summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> r = new List<Object>();
			string root = rootPath;
			if (root == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return r.ToArray();
			string dir = Path.Combine(root, (path ?? "").Replace('\\', '/').TrimStart('/'));
			if (!Directory.Exists(dir)) return r.ToArray();
			List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			foreach (string f in files)
				if (!f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) r.Add(ReadTextAsset(f));
			return r.ToArray();
		}

		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load(path, typeof(T))); }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }

		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjects(type, true); }

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			Object[] all = FindObjectsOfTypeAll(typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
			return r;
		}

		/// <summary>Forgets the loaded assets that nothing else holds (the cache is dropped; live objects stay).</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			s_Cache.Clear();
			AsyncOperation op = new AsyncOperation();
			op.SetDone();
			return op;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> kv in s_Cache)
				if (ReferenceEquals(kv.Value, assetToUnload)) keys.Add(kv.Key);
			foreach (string k in keys) s_Cache.Remove(k);
		}
	}
}
