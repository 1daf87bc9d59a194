using System.Collections;
using System.IO;
using UnityEngine;
using Samurai.Network;

namespace Samurai
{
	/// <summary>
	/// Base of the asset loaders of a cAssetBundle (one subclass per eLoadType, in cAssetLoader.cs).
	/// A loader knows the asset path, the bundle file name (abname, with the DLC hash when the
	/// DLC manifest lists it) and the kind of data it yields (objects in an asset pool, a text, a
	/// manifest or text assets). It reads from a downloaded bundle (LoadAssetAsync) or, with no
	/// DLC manifest, from the engine's Resources (LoadAssetFromResource).
	/// </summary>
	public abstract class aAssetLoader : aReferenceObject
	{
		protected cAssetBundle m_assetBundle;
		protected string m_path;
		protected eLoadType m_type;

		protected string m_abname = string.Empty;
		protected string m_assetbundle_path = string.Empty;
		protected string m_filename = string.Empty;
		protected cDlcManifest m_DLCManifest;
		protected eLoadDataType m_dataType = eLoadDataType.None;
		protected eSystemDataType m_systemDataType = eSystemDataType.None;
		protected bool m_isCommon;
		protected bool m_addLoadEnabled;

		protected string m_text;
		protected AssetBundleManifest m_manifest;
		protected TextAsset[] m_textAssets;

		public aAssetLoader(cAssetBundle assetBundle, string path, eLoadType type)
		{
			m_assetBundle = assetBundle;
			m_path = path ?? string.Empty;
			m_type = type;
			// The loader lives while its bundle holds it (released by cAssetBundle).
			AddReference();
		}

		#region プロパティ
		public eLoadType type { get { return m_type; } }

		/// <summary>
		/// The asset path asked for.
		/// </summary>
		public string path { get { return m_path; } }

		/// <summary>
		/// The asset path (used to sort assets by folder, e.g. "Param/").
		/// </summary>
		public string basename { get { return m_path; } }

		/// <summary>
		/// The bundle file name (with the DLC hash).
		/// </summary>
		public string abname { get { return m_abname; } }

		/// <summary>
		/// The bundle name as the engine's bundle manifest knows it (without the DLC hash).
		/// </summary>
		public string unityAbName
		{
			get
			{
				// With a DLC manifest the name is "<bundle>_<hash>".
				int index = (m_DLCManifest != null) ? m_abname.LastIndexOf('_') : -1;
				return (index > 0) ? m_abname.Substring(0, index) : m_abname;
			}
		}

		/// <summary>
		/// The asset's file name inside the bundle.
		/// </summary>
		public string filename { get { return m_filename; } }

		public cDlcManifest DLCManifest { get { return m_DLCManifest; } }

		public bool isCommon { get { return m_isCommon; } }

		/// <summary>
		/// Further assets may be loaded into this loader's pool after the bundle is open.
		/// </summary>
		public bool isAddLoadEnabled { get { return m_addLoadEnabled; } }

		public eLoadDataType dataType { get { return m_dataType; } }

		public eSystemDataType systemDataType { get { return m_systemDataType; } }

		public string text { get { return m_text; } }

		public AssetBundleManifest manifest { get { return m_manifest; } }

		public TextAsset[] textAssets { get { return m_textAssets; } }

		/// <summary>
		/// The pool of loaded objects (none for loaders that yield no objects).
		/// </summary>
		public virtual cAssetPool assetPool { get { return null; } }

		/// <summary>
		/// The pool of the binder this loader's assets are also registered in.
		/// </summary>
		public virtual cAssetPool binderAssetPool { set { } }

		protected App.cResourceManager mng { get { return App.cResourceManager.GetInstance(); } }
		#endregion

		#region 読み込み
		/// <summary>
		/// Reads the loader's data from a downloaded bundle.
		/// </summary>
		public virtual IEnumerator LoadAssetAsync(cWWW www)
		{
			yield break;
		}

		/// <summary>
		/// Reads the loader's data from the engine's Resources.
		/// </summary>
		public virtual void LoadAssetFromResource()
		{
		}

		/// <summary>
		/// Loads more assets from a downloaded bundle into the pool.
		/// </summary>
		public virtual IEnumerator LoadAssetsAsync(cWWW www, params string[] filenames)
		{
			yield break;
		}

		/// <summary>
		/// Loads more assets from the engine's Resources into the pool.
		/// </summary>
		public virtual IEnumerator LoadAssetsFromResource(params string[] filenames)
		{
			yield break;
		}

		/// <summary>
		/// An asset from the engine's Resources. The extension (".prefab") names the asset file
		/// in the project and is not part of a Resources path.
		/// </summary>
		protected T ResourcesLoad<T>(string path, string extension) where T : Object
		{
			string resourcePath = (path ?? string.Empty).Trim('/');
			if (!string.IsNullOrEmpty(extension) && resourcePath.EndsWith(extension))
			{
				resourcePath = resourcePath.Substring(0, resourcePath.Length - extension.Length);
			}
			T asset = Resources.Load<T>(resourcePath);
			if (asset == null)
			{
				Debug.LogWarning("ResourcesLoad: " + resourcePath + " is not found");
			}
			return asset;
		}

		/// <summary>
		/// Every asset of the type in the Resources folder.
		/// </summary>
		protected T[] ResourcesLoadAll<T>(string path, string extension) where T : Object
		{
			return Resources.LoadAll<T>((path ?? string.Empty).Trim('/'));
		}
		#endregion

		/// <summary>
		/// Whether the bundle file at path must be fetched again: true when it is missing or its
		/// size differs from the DLC manifest's (a stale file is deleted).
		/// </summary>
		public bool checkAndCleanupDlcAndFixedUrl(string path, string fixedUrl)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return true;
			}
			if (m_DLCManifest != null && m_DLCManifest.fileSize > 0)
			{
				long size = new FileInfo(path).Length;
				if (size != m_DLCManifest.fileSize)
				{
					File.Delete(path);
					return true;
				}
			}
			return false;
		}
	}
}
