using System.Collections;

using Samurai.App;

namespace Samurai.Network
{
	/// <summary>
	/// API 通信エラーの内容とエラーダイアログ.
	/// </summary>
	public class cApiErrorHandler
	{
		/// <summary> エラーの種別 </summary>
		public enum eErrorCode
		{
			/// <summary> エラーなし </summary>
			None,
			/// <summary> 接続できない </summary>
			NetworkError,
			/// <summary> タイムアウト </summary>
			Timeout,
			/// <summary> JSON データが無い, 読めない </summary>
			JsonMissing,
			/// <summary> アクセストークンが無効(401) </summary>
			Unauthorized,
			/// <summary> メンテナンス中 </summary>
			Maintenance,
			/// <summary> アプリのバージョンが古い </summary>
			AppVersion,
			/// <summary> DLC のバージョンが古い </summary>
			DLCVersion,
			/// <summary> リトライが許可されない </summary>
			RetryNoPermitError,
			/// <summary> 500番台エラー </summary>
			ServerError,
			/// <summary> 400番台エラー </summary>
			ClientError,
		}

		private eErrorCode m_ErrorCode;
		private bool m_isRetry;
		private string m_Detail;
		private bool m_isRetrySelected = false;

		/// <param name="code">エラーの種別.</param>
		/// <param name="isRetry">true: リトライできるエラーならリトライを選べるダイアログにする.</param>
		public cApiErrorHandler(eErrorCode code, bool isRetry = true)
			: this(code, isRetry, null)
		{
		}

		/// <param name="detail">通信ライブラリのエラー文(接続エラーの文言選びに使う).</param>
		public cApiErrorHandler(eErrorCode code, bool isRetry, string detail)
		{
			m_ErrorCode = code;
			m_isRetry = isRetry && IsRetryable(code);
			m_Detail = detail;
		}

		/// <summary> エラーの種別. </summary>
		public eErrorCode ErrorCode { get { return m_ErrorCode; } }

		/// <summary> ダイアログでリトライが選ばれたか. </summary>
		public bool isRetrySelected { get { return m_isRetrySelected; } }

		/// <summary> 送り直して直る可能性があるエラーか. </summary>
		public static bool IsRetryable(eErrorCode code)
		{
			return code == eErrorCode.NetworkError
				|| code == eErrorCode.Timeout
				|| code == eErrorCode.ServerError
				|| code == eErrorCode.JsonMissing;
		}

		/// <summary> ダイアログの本文. </summary>
		public string Message
		{
			get
			{
				if (m_ErrorCode == eErrorCode.NetworkError && string.IsNullOrEmpty(m_Detail) == false)
				{
					string message = cClientErrorCode.GetErrorCodeInfo(m_Detail);
					if (string.IsNullOrEmpty(message) == false)
					{
						return message;
					}
				}
				return GetText("HttpErrorCode_" + m_ErrorCode.ToString(), m_ErrorCode.ToString());
			}
		}

		/// <summary>
		/// エラーダイアログを出し, 閉じられるまで待つ.
		/// </summary>
		public IEnumerator ErrorDialog()
		{
			m_isRetrySelected = false;
			cGameManager gmng = cGameManager.GetInstance();
			if (gmng == null || gmng.GenericUI == null)
			{
				UnityEngine.Debug.LogError("cApiErrorHandler: " + m_ErrorCode + " " + m_Detail);
				yield break;
			}

			string title = GetText("HttpErrorCode_CommonDialogTitle", "Error");
			if (m_isRetry)
			{
				gmng.GenericUI.ShowRetryReturnDialog(title, this.Message, delegate (bool retry) {
					m_isRetrySelected = retry;
				});
			}
			else
			{
				gmng.GenericUI.ShowReturnDialog(title, this.Message);
			}

			while (gmng.GenericUI.IsShowDialog)
			{
				yield return null;
			}
		}

		/// <summary> 文言を取る. 無ければ fallback. </summary>
		private static string GetText(string key, string fallback)
		{
			string text = Text.Get(key);
			return string.IsNullOrEmpty(text) ? fallback : text;
		}
	}
}
