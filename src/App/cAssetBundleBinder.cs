using System;

namespace Samurai.App
{
	/// <summary>
	/// Keeps a folder's bundle open with a set of its assets loaded in the bundle's pool, so that
	/// later ResourceManager.Load("folder/name") calls are served from the pool.
	/// DetermineName is the folder, DeterminePrefabName the bracketed list of the assets.
	/// A binder made from a previous one of the same folder takes its bundle over.
	/// </summary>
	public class cAssetBundleBinder : aReferenceObject
	{
		private cAssetBundle m_assetBundle;
		private cAssetBundleBinder m_previous;
		private string m_prefabName;

		public cAssetBundleBinder(string prefabName)
		{
			m_prefabName = prefabName;
			AddReference();
		}

		public cAssetBundleBinder(string prefabName, cAssetBundleBinder previous)
		{
			m_prefabName = prefabName;
			m_previous = previous;
			AddReference();
		}

		/// <summary>
		/// The bracketed list of the bound assets ("[A,B]").
		/// </summary>
		public string DeterminePrefabName
		{
			get { return m_prefabName; }
		}

		public cAssetBundle assetBundle
		{
			get { return m_assetBundle; }
		}

		public bool IsLoading
		{
			get { return m_assetBundle != null && (m_assetBundle.IsLoading || m_assetBundle.IsLoadingAssets); }
		}

		/// <summary>
		/// The bundle stays across scene changes.
		/// </summary>
		public bool Permanently
		{
			get { return m_assetBundle != null && m_assetBundle.Permanently; }
			set
			{
				if (m_assetBundle != null)
				{
					m_assetBundle.Permanently = value;
				}
			}
		}

		public bool assetPoolAdditiveMode
		{
			get { return m_assetBundle != null && m_assetBundle.assetPoolAdditiveMode; }
			set
			{
				if (m_assetBundle != null)
				{
					m_assetBundle.assetPoolAdditiveMode = value;
				}
			}
		}

		/// <summary>
		/// Opens the folder (or takes the previous binder's bundle over) and loads the assets.
		/// </summary>
		public void Load(string dirPath, params string[] prefabNames)
		{
			cResourceManager mng = cResourceManager.GetInstance();
			if (m_previous != null && m_previous.assetBundle != null)
			{
				m_assetBundle = new cAssetBundle(m_previous.assetBundle, dirPath, eLoadType.MultiObjectNoLoadAsset);
			}
			else
			{
				m_assetBundle = mng.LoadDirectory(dirPath, false, false);
			}
			// Named only now: the binder is already in the manager's list, and LoadDirectory must not find itself.
			DetermineName = dirPath;
			m_previous = null;
			if (m_assetBundle != null && prefabNames != null && prefabNames.Length > 0)
			{
				m_assetBundle.LoadAssetAsync(prefabNames);
			}
		}

		public override int AddReference()
		{
			int count = base.AddReference();
			if (count == 1 && cResourceManager.GetInstance() != null)
			{
				cResourceManager.GetInstance().AddAssetBundleBinderList(this);
			}
			return count;
		}

		public override int Release()
		{
			int count = base.Release();
			if (count == 0)
			{
				if (m_assetBundle != null)
				{
					m_assetBundle.Unload(false);
					m_assetBundle = null;
				}
				if (cResourceManager.GetInstance() != null)
				{
					cResourceManager.GetInstance().RemoveAssetBundleBinderList(this);
				}
			}
			return count;
		}
	}
}
