// Stands in for UnityEngine.AssetBundle. A bundle here is a zip archive or a folder of asset files (real Unity
// bundles can't be read): an entry "<name>.<ext>" loads as a TextAsset, "AssetBundleManifest" as the manifest,
// and an asset the bundle doesn't hold as a blank placeholder. A missing or unreadable file fails plainly
// (an error is logged and the bundle is null).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		AssetBundle(string name) { m_Name = name ?? ""; }

		public bool isStreamedSceneAssetBundle { get { return false; } }

		static AssetBundle FromZip(string name, Stream s)
		{
			AssetBundle b = new AssetBundle(name);
			using (ZipArchive zip = new ZipArchive(s, ZipArchiveMode.Read))
			{
				foreach (ZipArchiveEntry e in zip.Entries)
				{
					if (e.FullName.EndsWith("/")) continue;
					using (Stream es = e.Open())
					using (MemoryStream ms = new MemoryStream())
					{
						es.CopyTo(ms);
						b.m_Entries[e.FullName.Replace('\\', '/')] = ms.ToArray();
					}
				}
			}
			s_Loaded.Add(b);
			return b;
		}

		public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0u, 0ul); }
		public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0ul); }

		/// <summary>
		/// crc is ignored here; when crc is non-zero, Unity rejects a bundle whose checksum
		/// differs.
		/// </summary>
		public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
		{
			try
			{
				if (Directory.Exists(path))
				{
					AssetBundle b = new AssetBundle(Path.GetFileName(path.TrimEnd('/', '\\')));
					foreach (string f in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
						b.m_Entries[Path.GetRelativePath(path, f).Replace('\\', '/')] = File.ReadAllBytes(f);
					s_Loaded.Add(b);
					return b;
				}
				using (FileStream fs = File.OpenRead(path))
				{
					fs.Seek((long)offset, SeekOrigin.Begin);
					return FromZip(Path.GetFileName(path), fs);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Unable to open archive file: " + path + " (" + e.Message + ")");
				return null;
			}
		}

		/// <summary>
		/// The bundle is loaded synchronously before the request is made, so the request is already
		/// done when it is returned; Unity loads in the background.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return new AssetBundleCreateRequest(LoadFromFile(path, crc)); }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset) { return new AssetBundleCreateRequest(LoadFromFile(path, crc, offset)); }

		public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0u); }

		/// <summary>
		/// crc is ignored here, as in LoadFromFile.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
		{
			try
			{
				return FromZip("", new MemoryStream(binary ?? new byte[0], false));
			}
			catch (Exception e)
			{
				Debug.LogError("Failed to decompress data for the AssetBundle (" + e.Message + ")");
				return null;
			}
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(LoadFromMemory(binary)); }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) { return new AssetBundleCreateRequest(LoadFromMemory(binary, crc)); }

		public static AssetBundle[] GetAllLoadedAssetBundles() { return s_Loaded.ToArray(); }

		public static void UnloadAllAssetBundles(bool unloadAllObjects)
		{
			foreach (AssetBundle b in s_Loaded.ToArray()) b.Unload(unloadAllObjects);
		}

		// ---- contents ----

		string FindEntry(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string n = name.Replace('\\', '/');
			if (m_Entries.ContainsKey(n)) return n;
			string bare = Path.GetFileNameWithoutExtension(n);
			foreach (string k in m_Entries.Keys)
				if (string.Equals(Path.GetFileNameWithoutExtension(k), bare, StringComparison.OrdinalIgnoreCase)) return k;
			return null;
		}

		public bool Contains(string name) { return FindEntry(name) != null; }

		public string[] GetAllAssetNames() { return new List<string>(m_Entries.Keys).ToArray(); }

		public string[] GetAllScenePaths() { return new string[0]; }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

		public Object LoadAsset(string name, Type type)
		{
			if (type == null) type = typeof(Object);
			string entry = FindEntry(name);
			if (name == "AssetBundleManifest" || type == typeof(AssetBundleManifest))
				return new AssetBundleManifest(entry != null ? new TextAsset(name, m_Entries[entry]).text : "");
			if (entry != null && type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(Path.GetFileNameWithoutExtension(entry), m_Entries[entry]);
			return Placeholders.MakeAsset(name, type);
		}

		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			Object o = LoadAsset(name, type);
			return new AssetBundleRequest(o != null ? new[] { o } : new Object[0]);
		}

		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }

		public T[] LoadAllAssets<T>() where T : Object
		{
			Object[] all = LoadAllAssets(typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
			return r;
		}

		public Object[] LoadAllAssets(Type type)
		{
			List<Object> r = new List<Object>();
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				List<string> keys = new List<string>(m_Entries.Keys);
				keys.Sort(StringComparer.Ordinal);
				foreach (string k in keys) r.Add(new TextAsset(Path.GetFileNameWithoutExtension(k), m_Entries[k]));
			}
			return r.ToArray();
		}

		public AssetBundleRequest LoadAllAssetsAsync() { return new AssetBundleRequest(LoadAllAssets(typeof(Object))); }
		public AssetBundleRequest LoadAllAssetsAsync<T>() { return new AssetBundleRequest(LoadAllAssets(typeof(T))); }
		public AssetBundleRequest LoadAllAssetsAsync(Type type) { return new AssetBundleRequest(LoadAllAssets(type)); }

		/// <summary>
		/// unloadAllLoadedObjects is ignored here; when it is true, Unity also destroys the objects
		/// loaded from the bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			s_Loaded.Remove(this);
			m_Entries.Clear();
			m_Destroyed = true;
		}
	}
}
