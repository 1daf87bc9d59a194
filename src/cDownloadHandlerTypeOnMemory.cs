using System.Collections;
using UnityEngine;
using Samurai.Network;

namespace Samurai
{
	/// <summary>
	/// オンメモリタイプのダウンロード保持ハンドル (loading part).
	/// The data is fetched from the content server into memory (a gzip download is unpacked
	/// there) and never stored: a DLC manifest stays as the download's text, anything else is
	/// opened as an asset bundle from memory. A failed fetch asks whether to retry.
	/// </summary>
	public partial class cDownloadHandlerTypeOnMemory
	{
		public override IEnumerator LoadAsync(cMbAssetBundleLoader loader, System.Func<bool> permanentlyCallback)
		{
			bool isText = (m_assetloader.systemDataType == eSystemDataType.DlcManifest);

			string[] depNames;
			if (!isText && HasDependencies(out depNames))
			{
				yield return loader.StartCoroutine(LoadAssetbundleDependenciesAsync(loader, depNames));
			}

			// Fetch; a failure offers a retry.
			byte[] data = null;
			while (true)
			{
				cWWW download = new cWWW();
				yield return loader.StartCoroutine(download.Request(m_url));
				if (download.error == null)
				{
					data = download.bytes;
					break;
				}

				Debug.LogWarning("cDownloadHandlerTypeOnMemory: " + m_url + " " + download.error);
				cDlcErrorHandler handler = new cDlcErrorHandler(cDlcErrorHandler.eDialogMode.Usually);
				yield return loader.StartCoroutine(handler.ErrorDialog());
				if (!handler.isRetrySelected)
				{
					m_abort = true;
					m_isDone = true;
					yield break;
				}
			}

			// gzip (starts with 1f 8b) is unpacked in memory.
			if (data != null && data.Length >= 2 && data[0] == 0x1f && data[1] == 0x8b)
			{
				byte[] unpacked = null;
				System.Exception error = null;
				yield return loader.StartCoroutine(cAssetBundle.DlcWriteOnMemoryAsync(m_url, data, true,
					delegate (byte[] result) { unpacked = result; },
					delegate (System.Exception e) { error = e; }));
				if (error != null || unpacked == null)
				{
					Debug.LogException(error ?? new System.Exception("unpack failed: " + m_url));
					m_abort = true;
					m_isDone = true;
					yield break;
				}
				data = unpacked;
			}

			if (isText)
			{
				m_www = cWWWFactory.CreateForLoadAssetBundle(new SDebug.cMemoryUsedChecker());
				m_www.Permanently = permanentlyCallback();
				m_www.DetermineName = m_assetloader.abname;
				m_www.baseName = m_assetloader.path;
				m_www.AddReference();
				m_www.bytes = data;
				m_www.setAssetbundle(null);
			}
			else if (!this.downloadOnly)
			{
				byte[] binary = data;
				yield return loader.StartCoroutine(loadAssetBundleAsync(
					delegate { return AssetBundle.LoadFromMemoryAsync(binary); },
					delegate (cDlcErrorHandler.eDialogMode mode) { },
					permanentlyCallback));
			}

			m_isDone = true;
		}
	}
}
