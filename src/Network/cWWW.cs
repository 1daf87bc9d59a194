using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Samurai.Network
{
	/// <summary>
	/// ダウンロードしたデータとそのアセットバンドル.
	/// Request() で URL を HTTP GET し bytes / text に持つ. アセットバンドルは setAssetbundle で設定する.
	/// 参照カウントが 0 になると cResourceManager の一覧から外れ, アセットバンドルを解放する.
	/// </summary>
	public class cWWW : aReferenceObject
	{
		private byte[] m_bytes = null;
		private string m_error = null;
		private bool m_isDone = false;
		private long m_responseCode = 0;
		private AssetBundle m_AssetBundle = null;
		private bool m_isLoadAssetBundle = true;
		private bool m_Permanently = false;
		private string m_baseName = string.Empty;
		private cDlcErrorHandler.eDialogMode m_errorDialogMode = cDlcErrorHandler.eDialogMode.Usually;

		public cWWW()
		{
		}

		/// <summary> 受信したデータ. </summary>
		public byte[] bytes { get { return m_bytes; } set { m_bytes = value; } }
		/// <summary> 受信したデータの文字列(UTF-8). </summary>
		public string text { get { return (m_bytes != null) ? System.Text.Encoding.UTF8.GetString(m_bytes) : string.Empty; } }
		/// <summary> エラー(成功なら null). </summary>
		public string error { get { return m_error; } }
		/// <summary> 通信が終わったか. </summary>
		public bool isDone { get { return m_isDone; } }
		/// <summary> 進み具合(0..1; 通信中は 0, 終われば 1). </summary>
		public float progress { get { return (m_isDone || m_isLoadAssetBundle == false) ? 1.0f : 0.0f; } }
		/// <summary> HTTP ステータス. </summary>
		public long responseCode { get { return m_responseCode; } }
		/// <summary> 読み込んだアセットバンドル. </summary>
		public AssetBundle AssetBundle { get { return m_AssetBundle; } }
		/// <summary> アセットバンドルを読み込み中か(setAssetbundle で終わる). </summary>
		public bool isLoadAssetBundle { get { return m_isLoadAssetBundle; } }
		/// <summary> 常駐させるか. </summary>
		public bool Permanently { get { return m_Permanently; } set { m_Permanently = value; } }
		/// <summary> 元のパス. </summary>
		public string baseName { get { return m_baseName; } set { m_baseName = value; } }
		/// <summary> 失敗したときのダイアログの種類. </summary>
		public cDlcErrorHandler.eDialogMode errorDialogMode { get { return m_errorDialogMode; } set { m_errorDialogMode = value; } }

		/// <summary>
		/// url を HTTP GET する.
		/// </summary>
		public IEnumerator Request(string url)
		{
			m_isDone = false;
			m_error = null;
			m_bytes = null;

			UnityWebRequest www = new UnityWebRequest(url, "GET");
			www.downloadHandler = new DownloadHandlerBuffer();
			www.timeout = (int)cDefine.NETWORK_TIMEOUT;
			www.SendWebRequest();
			while (www.isDone == false)
			{
				yield return null;
			}

			m_responseCode = www.responseCode;
			if (m_responseCode == 0 || m_responseCode >= 400)
			{
				m_error = string.IsNullOrEmpty(www.error) ? ("HTTP " + m_responseCode) : www.error;
			}
			else
			{
				m_bytes = (www.downloadHandler != null) ? www.downloadHandler.data : null;
				if (m_bytes == null)
				{
					m_bytes = new byte[0];
				}
			}
			www.Dispose();
			m_isDone = true;
		}

		/// <summary>
		/// アセットバンドルを設定して読み込み中を終える(失敗なら null).
		/// </summary>
		public void setAssetbundle(AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
			m_isLoadAssetBundle = false;
		}

		/// <summary>
		/// 参照を 1 つ外す. 0 になったらアセットバンドルを解放して一覧から外す(常駐なら残す).
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (this.Release() <= 0 && m_Permanently == false)
			{
				Free(unloadAllLoadedObjects);
				App.cResourceManager mng = App.cResourceManager.GetInstance();
				if (mng != null)
				{
					mng.RemoveWWWList(this);
				}
			}
		}

		/// <summary>
		/// 参照に関わらずアセットバンドルを解放する(一覧はそのまま; 一覧ごと消すときに使う).
		/// </summary>
		public void UnloadForcibly()
		{
			Free(true);
		}

		private void Free(bool unloadAllLoadedObjects)
		{
			if (m_AssetBundle != null)
			{
				m_AssetBundle.Unload(unloadAllLoadedObjects);
				m_AssetBundle = null;
			}
			m_bytes = null;
		}
	}
}
