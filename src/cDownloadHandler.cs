/*
 * Download handlers, each serving one asset loader: they register with the resource manager when
 * built, compute the bundle URLs, fetch dependent bundles and open the bundle through a shared
 * cWWW. loadAssetBundleAsync reuses a cWWW already listed under the same bundle name, or else
 * creates one, and runs the caller's request callback. It reports the resulting error dialog mode
 * through a second callback. Dependencies named by the Unity manifest are either re-referenced
 * from the manager's list or loaded in parallel as permanent bundles. Release drops the loader and
 * dependency list and unregisters the handler once the count reaches zero or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Samurai.Network;

namespace Samurai
{
	/// <summary>
	/// ダウンロード保持ハンドルアブストラクト.
	/// </summary>
	public abstract class aDownloadHandler : aReferenceObject
	{
		/// <summary>
		/// Cached manager, read through mng, which fills it on first use.
		/// </summary>
		private App.cResourceManager m_mng;
		protected aAssetLoader m_assetloader;
		protected string m_url;
		protected Network.cWWW m_www;
		protected bool m_abort;
		protected bool m_isDone;

		/// <summary>
		/// Bundles this handler depends on, each either re-referenced or newly loaded by
		/// LoadAssetbundleDependenciesAsync.
		/// </summary>
		protected System.Collections.ArrayList m_dependenciesAssetBundle;

		public abstract bool Initialize();
		public abstract IEnumerator LoadAsync(cMbAssetBundleLoader loader, System.Func<bool> permanentlyCallback);

		public aDownloadHandler(aAssetLoader assetloader)
		{
			m_assetloader = assetloader;
			// This registration pairs with the removal in Release.
			this.mng.AddDownloadHandlerList(this);
			m_dependenciesAssetBundle = new System.Collections.ArrayList();
		}

		#region プロパティ
		public System.Collections.ArrayList dependenciesAssetBundle
		{
			get
			{
				return m_dependenciesAssetBundle;
			}
		}

		/// <summary>
		/// ファイルパス取得.
		/// </summary>
		public string url
		{
			get
			{
				return m_url;
			}
		}

		/// <summary>
		/// WWWインスタンス取得.
		/// </summary>
		public Samurai.Network.cWWW www
		{
			get
			{
				return this.m_www;
			}
		}

		/// <summary>
		/// 中断フラグ取得.
		/// </summary>
		public bool abort
		{
			get
			{
				return this.m_abort;
			}
		}

		/// <summary>
		/// 完了チェック取得.
		/// </summary>
		public bool isDone
		{
			get
			{
				return this.m_isDone;
			}
		}

		/// <summary>
		/// 読み込んだローダー取得.
		/// </summary>
		public aAssetLoader assetLoader
		{
			get
			{
				return m_assetloader;
			}
		}

		/// <summary>
		/// バックグラウンド読み込みかを読み取る/設定する.
		/// </summary>
		public bool background
		{
			get;
			set;
		}

		/// <summary>
		/// ダウンロードのみかを読み取る/設定する.
		/// </summary>
		public bool downloadOnly
		{
			get;
			set;
		}

		protected App.cResourceManager mng
		{
			get
			{
				if(this.m_mng == null)
				{
					this.m_mng = Samurai.App.cResourceManager.GetInstance();
				}
				return this.m_mng;
			}
		}

		#endregion

		#region アクション

		/// <summary>
		/// リリース.
		/// </summary>
		override public int Release()
		{
			int result = base.Release();
			// Only the final release clears the references and unregisters; earlier calls just
			// return the count.
			if (result <= 0)
			{
				m_dependenciesAssetBundle = null;
				m_assetloader = null;

				if (this.mng != null)
				{
					this.mng.RemoveDownloadHanlderList(this);
				}
			}
			return result;
		}

		/// <summary>
		/// 依存性のあるアセットバンドルがあるかどうか.
		/// </summary>
		/// <returns>true：依存性があるアセットをロードする/false:依存性のあるアセットはない</returns>
		protected bool HasDependencies(out string[] depNames)
		{
			if (this.mng.manifest == null)
			{
				depNames = null;
				return false;
			}
			// Unity's GetAllDependencies returns direct and indirect dependencies of the loader's
			// unityAbName. With no manifest loaded, the method returns false with depNames null.
			depNames = this.mng.manifest.GetAllDependencies(m_assetloader.unityAbName);
			return (depNames != null && depNames.Length > 0);
		}

		protected IEnumerator LoadAssetbundleDependenciesAsync(cMbAssetBundleLoader loader, string[] depNames)
		{
			if (this.mng.manifest == null)
			{
				yield break;
			}

			System.Collections.ArrayList corList = new System.Collections.ArrayList();
			System.Collections.ArrayList abList = new System.Collections.ArrayList();

			System.Collections.ArrayList filenames = new System.Collections.ArrayList();

			cDlcManifest manifest;

			foreach (var n in depNames)
			{
				// This reads m_mng directly; it is already filled because the mng call at the
				// start of the method ran first. The DLC manifest key is the text before the first
				// underscore, and names without a manifest are skipped.
				manifest = this.m_mng.getDlcManifest(n.Split('_')[0], App.eDLCManifestGetMode.AssetBundleName);
				if (manifest != null)
				{
					cAssetBundle ab = null;
					bool predicate(cAssetBundle x) => CSObject.IsSameDiscrimination(x.DetermineName, manifest.fileName);
					cAssetBundle abb = this.mng.AssetBundleList.Find(predicate);

					// A bundle already in the manager's list is shared by adding a reference
					// instead of being loaded again.
					if (abb != null)
					{
						abb.AddReference();
						ab = abb;
						m_dependenciesAssetBundle.Add(ab);
					}

					if (ab == null)
					{
						filenames.Add(manifest.fileName);
					}
				}
			}

			foreach (string filename in filenames)
			{
				cAssetBundle ab = new cAssetBundle(loader, filename, eLoadType.Dependencies, this.downloadOnly, this.background);
				// All new loads are pooled and stepped together each frame until cCoroutine.Run
				// returns false.
				cCoroutine.Pool(ab.LoadAsync(), corList);
				abList.Add(ab);
			}

			while (cCoroutine.Run(corList))
			{
				yield return null;
			}

			foreach (cAssetBundle ab in abList)
			{
				// New dependency bundles are marked permanent and recorded only after all of them
				// finish.
				ab.Permanently = true;
				this.m_dependenciesAssetBundle.Add(ab);
			}
		}

		protected IEnumerator loadAssetBundleAsync(System.Func<AssetBundleCreateRequest> requestMethodCallback, System.Action<Samurai.Network.cDlcErrorHandler.eDialogMode> errorModeCallback, System.Func<bool> permanentlyCallback)
		{
			Samurai.Network.cDlcErrorHandler.eDialogMode errorDialogMode = cDlcErrorHandler.eDialogMode.Usually;
			System.Predicate<cWWW> predicate = x => CSObject.IsSameDiscrimination(x.DetermineName, m_assetloader.abname);
			// A cWWW with the same bundle name is shared: it gets a reference and is waited on
			// while still loading, and its error mode is carried over. m_www is then set, so the
			// creation block below is skipped.
			cWWW ab = this.mng.WWWList.Find(predicate);
			if(ab != null)
			{
				ab.AddReference();
				
				while (ab.isLoadAssetBundle)
				{
					yield return null;
				}
				m_www = ab;

				errorDialogMode = m_www.errorDialogMode;
			}

			if (m_www == null)
			{
				AssetBundleCreateRequest assetBundleRequest = null;
				var checker = new Samurai.SDebug.cMemoryUsedChecker();
				try
				{
					m_www = cWWWFactory.CreateForLoadAssetBundle(checker);
					// Permanently comes from the caller's callback; names and a reference are set
					// before the request callback starts the load.
					m_www.Permanently = permanentlyCallback();
					checker.check("asset bundle:" + m_assetloader.filename, true);
					m_www.DetermineName = m_assetloader.abname;
					m_www.baseName = m_assetloader.path;
					m_www.AddReference();

					assetBundleRequest = requestMethodCallback();
					assetBundleRequest.allowSceneActivation = true;
				}
				catch (System.Exception e)
				{
					// If the factory itself throws, m_www stays null and the mode remains Usually.
					Debug.LogException(e);
					// ここに来たときはバージョンアップしないとこのゲームはクラッシュしていた状態なのでタイトルへ落とすようにする
					if (m_www != null)
					{
						errorDialogMode = this.m_www.errorDialogMode = cDlcErrorHandler.eDialogMode.UsuallyWithForceTitle;
						m_www.setAssetbundle(null);
					}
				}

				// An exception, a null request or a null bundle each set UsuallyWithForceTitle on
				// both the local mode and the cWWW, when one exists, and clear its bundle.
				if (assetBundleRequest != null)
				{
					AssetBundle assetBundle;

					while (!assetBundleRequest.isDone)
					{
						yield return null;
					}

					assetBundle = assetBundleRequest.assetBundle;

					if (assetBundle == null)
					{
						errorDialogMode = this.m_www.errorDialogMode = cDlcErrorHandler.eDialogMode.UsuallyWithForceTitle;
						m_www.setAssetbundle(null);
					}
					else
					{
						m_www.setAssetbundle(assetBundle);
					}
				}
				else
				{
					if (m_www != null)
					{
						errorDialogMode = this.m_www.errorDialogMode = cDlcErrorHandler.eDialogMode.UsuallyWithForceTitle;
						m_www.setAssetbundle(null);
					}
				}
			}
			// The callback runs on every path, including reuse, and gets Usually when nothing
			// failed.
			errorModeCallback(errorDialogMode);
		}
		#endregion
	}

	/// <summary>
	/// オンメモリタイプのダウンロード保持ハンドル.
	/// </summary>
	public partial class cDownloadHandlerTypeOnMemory : aDownloadHandler
	{
		/// <summary>
		/// True when the URL came from the loader's DLC manifest.
		/// </summary>
		protected bool m_new_load;
		protected string m_localUrl;

		public cDownloadHandlerTypeOnMemory(aAssetLoader assetloader) : base(assetloader)
		{
		}

		public override bool Initialize()
		{
			bool new_load = false;
			string url = string.Empty;
			string localUrl;

			// With a DLC manifest, the URL is built from the manifest's DlcVersion, and the local
			// URL is that same CDN URL.
			if (this.m_assetloader.DLCManifest != null)
			{
                string dlcVersion = this.m_assetloader.DLCManifest.DlcVersion;
				url = cAssetBundle.GetCdnURL(m_assetloader.isCommon, dlcVersion) + m_assetloader.abname;
				localUrl = url;
				new_load = true;

				if (!new_load && this.m_assetloader.type == eLoadType.Cpk)
				{
					this.m_isDone = true;
					return false;
				}
			}
			else
			{
				// Without a manifest, the network manager's DlcVersion builds the CDN URL, and the
				// local URL points into the cache path; both end in abname.
				Network.cNetworkManager netMng = Network.cNetworkManager.GetInstance();
				var dlcVersion = netMng.DlcVersion;
				url = cAssetBundle.GetCdnURL(m_assetloader.isCommon, dlcVersion) + m_assetloader.abname;
				localUrl = cAssetBundle.GetCachePath() + m_assetloader.abname;
			}

            m_url = url;
            m_localUrl = localUrl;
            m_new_load = new_load;

            return true;
		}
	}
}
