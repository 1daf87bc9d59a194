/*
 * Stores a bundle as a file in the cache or documents folder and opens it from there. Initialize
 * must run before LoadAsync, because it sets m_url and m_localPath. LoadAsync loads dependencies
 * first, downloads only while IsSaved is false, and opens the file unless downloadOnly is set.
 */
using System.Collections;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Samurai.Network;

namespace Samurai
{
	/// <summary>
	/// ストレージ(キャッシュまたは Documents)に保存するタイプのダウンロード保持ハンドル.
	/// 保存済みのファイルが無いか DLC マニフェストとサイズが違えば CDN から取り直して保存し(gzip なら展開),
	/// そのファイルからアセットバンドルを読む.
	/// </summary>
	public class cDownloadHandlerTypeOnStrage : aDownloadHandler
	{
		protected bool m_useCache;
		protected string m_localPath;

		/// <param name="useCache">true: キャッシュに保存, false: Documents に保存.</param>
		public cDownloadHandlerTypeOnStrage(aAssetLoader assetloader, bool useCache) : base(assetloader)
		{
			m_useCache = useCache;
		}

		/// <summary> 保存先のパス. </summary>
		public string localPath { get { return m_localPath; } }

		public override bool Initialize()
		{
			// The manifest's own DLC version takes precedence. Without a manifest, the network
			// manager's current version picks the CDN folder.
			string dlcVersion = (this.m_assetloader.DLCManifest != null)
				? this.m_assetloader.DLCManifest.DlcVersion
				: Network.cNetworkManager.GetInstance().DlcVersion;

			m_url = cAssetBundle.GetCdnURL(m_assetloader.isCommon, dlcVersion) + m_assetloader.abname;
			string dir = m_useCache ? cAssetBundle.GetCachePath() : cAssetBundle.GetDocumentsPath();
			// The URL and the local path end in the same abname, so the file on disk carries the
			// name it has on the CDN.
			m_localPath = dir + m_assetloader.abname;
			return true;
		}

		public override IEnumerator LoadAsync(cMbAssetBundleLoader loader, System.Func<bool> permanentlyCallback)
		{
			string[] depNames;
			if (HasDependencies(out depNames))
			{
				yield return loader.StartCoroutine(LoadAssetbundleDependenciesAsync(loader, depNames));
			}

			// 保存済みでなければダウンロードして保存する. 失敗したらダイアログでリトライを聞く.
			while (IsSaved() == false)
			{
				// A new cWWW is made for each attempt, so a retry does not carry the previous
				// request's error.
				cWWW download = new cWWW();
				yield return loader.StartCoroutine(download.Request(m_url));
				// A failed write or unpack (Save returning false) leads to the same retry dialog
				// as a network error. In that case the logged download.error is null.
				if (download.error == null && Save(download.bytes))
				{
					break;
				}

				UnityEngine.Debug.LogWarning("cDownloadHandlerTypeOnStrage: " + m_url + " " + download.error);
				cDlcErrorHandler handler = new cDlcErrorHandler(cDlcErrorHandler.eDialogMode.Usually);
				yield return loader.StartCoroutine(handler.ErrorDialog());
				// Declining a retry marks the handler aborted and done, so the caller stops
				// without a bundle and the file stays unsaved.
				if (handler.isRetrySelected == false)
				{
					m_abort = true;
					m_isDone = true;
					yield break;
				}
			}

			if (this.downloadOnly == false)
			{
				// mode remains Usually unless loadAssetBundleAsync passes another mode to its
				// callback. Any other mode deletes the file below.
				cDlcErrorHandler.eDialogMode mode = cDlcErrorHandler.eDialogMode.Usually;
				yield return loader.StartCoroutine(loadAssetBundleAsync(
					delegate { return AssetBundle.LoadFromFileAsync(m_localPath); },
					delegate (cDlcErrorHandler.eDialogMode result) { mode = result; },
					permanentlyCallback));

				if (mode != cDlcErrorHandler.eDialogMode.Usually)
				{
					// 読めないファイルは消して, 次は取り直す.
					cAssetBundle.DeleteFile(m_localPath);
				}
			}

			m_isDone = true;
		}

		/// <summary> 保存済みで, マニフェストがあればそのサイズと合うか. </summary>
		protected bool IsSaved()
		{
			FileInfo info = new FileInfo(m_localPath);
			if (info.Exists == false)
			{
				return false;
			}
			cDlcManifest manifest = m_assetloader.DLCManifest;
			// A manifest size of zero or less turns off the size check, so only the file's
			// existence counts. For example, with a manifest size of 1024 and a 1000-byte file,
			// the file counts as not saved and is fetched again.
			return manifest == null || manifest.fileSize <= 0 || info.Length == manifest.fileSize;
		}

		/// <summary> 保存する. gzip(1f 8b で始まる)なら展開する. </summary>
		protected bool Save(byte[] data)
		{
			if (data == null)
			{
				return false;
			}
			try
			{
				string dir = Path.GetDirectoryName(m_localPath);
				// The folder is created first when it is missing, so that File.Create and
				// WriteAllBytes can write into it.
				if (string.IsNullOrEmpty(dir) == false && Directory.Exists(dir) == false)
				{
					Directory.CreateDirectory(dir);
				}

				if (data.Length >= 2 && data[0] == 0x1f && data[1] == 0x8b)
				{
					using (MemoryStream src = new MemoryStream(data))
					using (GZipStream gzip = new GZipStream(src, CompressionMode.Decompress))
					using (FileStream dst = File.Create(m_localPath))
					{
						// The file holds the unpacked bytes, so IsSaved compares the manifest size
						// with the unpacked length.
						gzip.CopyTo(dst);
					}
				}
				else
				{
					File.WriteAllBytes(m_localPath, data);
				}
				return true;
			}
			catch (System.Exception e)
			{
				// Errors are logged and returned as false, so LoadAsync offers a retry instead of
				// throwing.
				UnityEngine.Debug.LogException(e);
				return false;
			}
		}
	}
}
