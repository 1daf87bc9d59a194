/*
 * Runs one API call as a coroutine. request() sends a UnityWebRequest built by CreateWebRequest
 * and sorts the outcome into a cApiErrorHandler error code. On success it fills the response
 * object and passes its notices to the registered callbacks. On failure it first resends silently
 * up to the API's retry count. After that it either just flags the error (NotAbort) or shows a
 * dialog that restarts the send loop or aborts the game. The static notice lists are shared by all
 * instances under one lock, and callers read the results once isDone is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

using Samurai.App;

namespace Samurai.Network
{
	/// <summary>
	/// 1 件の API 通信.
	/// ベース URL + apiPath に HTTP で送り, 応答の JSON を MiniJSON で読んでレスポンスクラスに渡す.
	/// 失敗したときはエラーダイアログを出し, リトライが選ばれなければゲームを中断(タイトルへ)する.
	/// NotAbort のときは中断せず isError を立てて終わる.
	/// </summary>
	public class cNetworkRequest
	{
		/// <summary> アクセストークンを付けるヘッダー </summary>
		public const string HEADER_AUTHORIZATION	= "Authorization";
		/// <summary> アプリのバージョンを付けるヘッダー </summary>
		public const string HEADER_APP_VERSION		= "X-App-Version";
		/// <summary> DLC のバージョンを付けるヘッダー </summary>
		public const string HEADER_DLC_VERSION		= "X-Dlc-Version";
		/// <summary> 端末のプラットフォームを付けるヘッダー </summary>
		public const string HEADER_PLATFORM			= "X-Device-Platform";

		/// <summary> HTTP ステータス: アクセストークンが無効 </summary>
		public const long STATUS_UNAUTHORIZED		= 401;
		/// <summary> HTTP ステータス: リトライ不可 </summary>
		public const long STATUS_RETRY_NO_PERMIT	= 409;
		/// <summary> HTTP ステータス: DLC のバージョンが古い </summary>
		public const long STATUS_DLC_VERSION		= 412;
		/// <summary> HTTP ステータス: アプリのバージョンが古い </summary>
		public const long STATUS_APP_VERSION		= 426;
		/// <summary> HTTP ステータス: メンテナンス中 </summary>
		public const long STATUS_MAINTENANCE		= 503;

		//========================================================
		// お知らせのコールバック(全リクエスト共通)
		//========================================================
		private static List<Action<cNoticeParam[]>> g_NoticeCallbacks = new List<Action<cNoticeParam[]>>();
		/// <summary>
		/// Run with no arguments before any notice callback, once per response that carries at
		/// least one notice.
		/// </summary>
		private static List<Action> g_BeforeNoticeCallbacks = new List<Action>();
		// 登録の削除はファイナライザ(別スレッド)から来ることがあるのでロックする.
		private static readonly object g_NoticeLock = new object();

		/// <summary> お知らせのコールバックを初期化する. </summary>
		public static void InitNoticeCallback()
		{
			lock (g_NoticeLock)
			{
				g_NoticeCallbacks.Clear();
				g_BeforeNoticeCallbacks.Clear();
			}
		}

		/// <summary> お知らせを受け取った際に呼ばれるコールバックを追加. </summary>
		public static void AddNoticeCallback(Action<cNoticeParam[]> callback)
		{
			// A null callback is ignored, so dispatch never invokes null; the same callback may be
			// added twice and then runs twice.
			if (callback != null)
			{
				lock (g_NoticeLock) { g_NoticeCallbacks.Add(callback); }
			}
		}

		/// <summary> お知らせを受け取った際に呼ばれるコールバックを削除. </summary>
		public static void RemoveNoticeCallback(Action<cNoticeParam[]> callback)
		{
			// Removes only the first equal delegate, so a twice-added callback needs two removals;
			// removing an unknown callback does nothing.
			lock (g_NoticeLock) { g_NoticeCallbacks.Remove(callback); }
		}

		/// <summary> お知らせのコールバックの直前に呼ばれるコールバックを追加. </summary>
		public static void AddBeforeNoticeCallback(Action callback)
		{
			if (callback != null)
			{
				lock (g_NoticeLock) { g_BeforeNoticeCallbacks.Add(callback); }
			}
		}

		/// <summary> お知らせのコールバックの直前に呼ばれるコールバックを削除. </summary>
		public static void RemoveBeforeNoticeCallback(Action callback)
		{
			lock (g_NoticeLock) { g_BeforeNoticeCallbacks.Remove(callback); }
		}

		/// <summary> お知らせを配る. </summary>
		private static void DispatchNotice(cNoticeParam[] notices)
		{
			// With no notices neither list runs, not even the before callbacks.
			if (notices == null || notices.Length == 0)
			{
				return;
			}

			Action[] before;
			Action<cNoticeParam[]>[] callbacks;
			// Snapshots are taken under the lock and invoked outside it, so a callback may add or
			// remove registrations without changing the list being walked, and no user code runs
			// while the lock is held.
			lock (g_NoticeLock)
			{
				before = g_BeforeNoticeCallbacks.ToArray();
				callbacks = g_NoticeCallbacks.ToArray();
			}
			foreach (Action callback in before)
			{
				callback();
			}
			foreach (Action<cNoticeParam[]> callback in callbacks)
			{
				callback(notices);
			}
		}

		//========================================================
		private cNetworkManager m_Manager;
		private aApiRequest m_Api;
		private string m_Uri;
		private string m_Json;
		/// <summary>
		/// Invoked only on the dialog-abort path, never when NotAbort ends the request.
		/// </summary>
		private Action<cApiErrorHandler> m_AbortCallback;

		private bool m_isDone = false;
		private bool m_isError = false;
		private bool m_NotAbort = false;
		private aApiResponse m_Response = null;
		private string m_ResponseJson = null;
		private long m_StatusCode = 0;

		/// <param name="manager">ネットワークマネージャー.</param>
		/// <param name="api">送信する API.</param>
		/// <param name="uri">ベース URL("/" で終わる).</param>
		/// <param name="json">null 以外なら Serialize() の代わりに送る本文.</param>
		/// <param name="abortCallback">中断する前に呼ばれる.</param>
		public cNetworkRequest(cNetworkManager manager, aApiRequest api, string uri, string json, Action<cApiErrorHandler> abortCallback)
		{
			m_Manager = manager;
			m_Api = api;
			m_Uri = uri ?? string.Empty;
			m_Json = json;
			m_AbortCallback = abortCallback;
		}

		/// <summary> 通信が終わったか(成功, または NotAbort で失敗). </summary>
		public bool isDone { get { return m_isDone; } }
		/// <summary> 通信に失敗したか. </summary>
		public bool isError { get { return m_isError; } }
		/// <summary> true: 失敗しても中断せず isError を立てて終わる. </summary>
		public bool NotAbort { get { return m_NotAbort; } set { m_NotAbort = value; } }
		/// <summary> 送信する API. </summary>
		public aApiRequest api { get { return m_Api; } }
		/// <summary> 最後の HTTP ステータス(通信できなかったときは 0). </summary>
		public long statusCode { get { return m_StatusCode; } }

		/// <summary> レスポンスデータ(失敗したときは null). </summary>
		public aApiResponse getResponseData()
		{
			return m_Response;
		}

		/// <summary> 受信した JSON の文字列. </summary>
		public string getResponseJson()
		{
			return m_ResponseJson;
		}

		/// <summary> 送信先の URL. </summary>
		public string url
		{
			get
			{
				// With a base ending in "/" and apiPath "user/get", a GET whose query string is
				// "id=3" goes to base + "user/get?id=3"; a POST never gets a query because its
				// data goes in the body.
				string url = m_Uri + m_Api.apiPath;
				if (m_Api.httpMethod == eHttpMethod.Get)
				{
					string query = m_Api.GetQueryString();
					if (string.IsNullOrEmpty(query) == false)
					{
						url += "?" + query;
					}
				}
				return url;
			}
		}

		/// <summary>
		/// 通信のコルーチン.
		/// </summary>
		/// <param name="onUnauthorized">401 Unauthorized が返ったときに呼ばれる.</param>
		public IEnumerator request(Action onUnauthorized)
		{
			m_isDone = false;
			m_isError = false;
			m_Response = null;
			m_ResponseJson = null;

			// 認証チェックのある API はアクセストークンの期限を確認して取り直す.
			if (m_Api.authCheck && m_Api.serverType == eServerType.Game && m_Manager != null
				&& m_Manager.isRegister && m_Manager.isAccessTokenValid == false)
			{
				// The refresh coroutine is awaited before the first send, so this request goes out
				// with whatever token the refresh left in the manager.
				yield return cGameManager.StartCoroutine(m_Manager.RequestAccessToken());
			}

			// Counts sends since the start or since the last dialog retry; it limits only the
			// silent resends.
			int attempt = 0;
			while (true)
			{
				++attempt;
				cApiErrorHandler.eErrorCode error = cApiErrorHandler.eErrorCode.None;
				string errorText = null;

				// A fresh request per attempt, because the previous one is disposed at the end of
				// each pass.
				UnityWebRequest www = CreateWebRequest();
				www.SendWebRequest();
				DateTime start = DateTime.UtcNow;
				bool timeout = false;
				while (www.isDone == false)
				{
					if ((DateTime.UtcNow - start).TotalSeconds > cDefine.NETWORK_TIMEOUT + 1.0f)
					{
						timeout = true;
						break;
					}
					yield return null;
				}

				m_StatusCode = timeout ? 0 : www.responseCode;
				if (timeout)
				{
					error = cApiErrorHandler.eErrorCode.Timeout;
				}
				else if (m_StatusCode == 0)
				{
					// Status 0 without the local timeout means no HTTP reply; an error text
					// containing "timeout" in any letter case still counts as Timeout, anything
					// else as NetworkError.
					errorText = www.error;
					error = (errorText != null && errorText.ToLower().Contains("timeout"))
						? cApiErrorHandler.eErrorCode.Timeout
						: cApiErrorHandler.eErrorCode.NetworkError;
				}
				else if (m_StatusCode == STATUS_UNAUTHORIZED)
				{
					// onUnauthorized runs on every 401, before the retry decision is made.
					error = cApiErrorHandler.eErrorCode.Unauthorized;
					if (onUnauthorized != null)
					{
						onUnauthorized();
					}
				}
				else if (m_StatusCode == STATUS_RETRY_NO_PERMIT)
				{
					error = cApiErrorHandler.eErrorCode.RetryNoPermitError;
				}
				else if (m_StatusCode == STATUS_DLC_VERSION)
				{
					error = cApiErrorHandler.eErrorCode.DLCVersion;
				}
				else if (m_StatusCode == STATUS_APP_VERSION)
				{
					error = cApiErrorHandler.eErrorCode.AppVersion;
				}
				else if (m_StatusCode == STATUS_MAINTENANCE)
				{
					error = cApiErrorHandler.eErrorCode.Maintenance;
				}
				else if (m_StatusCode >= 500)
				{
					// The exact codes are tested first, so this catches 5xx other than 503, e.g.
					// 500 or 502.
					error = cApiErrorHandler.eErrorCode.ServerError;
				}
				else if (m_StatusCode >= 400)
				{
					// Likewise 4xx other than 401, 409, 412 and 426, e.g. 404.
					error = cApiErrorHandler.eErrorCode.ClientError;
				}
				else
				{
					// Any other status, 1xx to 3xx included, counts as success only if the body
					// parses to a JSON object.
					string text = (www.downloadHandler != null) ? www.downloadHandler.text : null;
					Dictionary<string, object> dict = null;
					if (string.IsNullOrEmpty(text) == false)
					{
						try
						{
							// A parse exception, or a top-level array or scalar instead of an
							// object, leaves dict null and gives JsonMissing.
							dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
						}
						catch (Exception)
						{
							dict = null;
						}
					}

					if (dict == null)
					{
						error = cApiErrorHandler.eErrorCode.JsonMissing;
					}
					else
					{
						aApiResponse response = m_Api.createResponseData();
						response.Deserialize(dict);
						m_Response = response;
						m_ResponseJson = text;
					}
				}
				// Disposed on every path, timeout included, before the outcome is acted on.
				www.Dispose();

				if (error == cApiErrorHandler.eErrorCode.None)
				{
					// Notice callbacks run before isDone is set, so code waiting on isDone sees
					// their effects.
					DispatchNotice(m_Response.Notices);
					m_isDone = true;
					yield break;
				}

				UnityEngine.Debug.LogWarning("cNetworkRequest: " + m_Api.apiName + " " + url + " failed: " + error + " (" + m_StatusCode + ") " + errorText);

				// 通信できなかったときは retryCount 回まで黙って送り直す.
				bool retryable = cApiErrorHandler.IsRetryable(error);
				// With retryCount 3 and a retryable error, attempts 1 and 2 resend at once and
				// attempt 3 goes on to the NotAbort or dialog step; retryCount 0 or 1 gives no
				// silent resend.
				if (retryable && attempt < m_Api.retryCount)
				{
					continue;
				}

				// No dialog here: isDone and isError are both true and getResponseData returns
				// null.
				if (m_NotAbort)
				{
					m_isError = true;
					m_isDone = true;
					yield break;
				}

				cApiErrorHandler handler = new cApiErrorHandler(error, retryable, errorText);
				yield return cGameManager.StartCoroutine(handler.ErrorDialog());
				if (handler.isRetrySelected)
				{
					// Starting from 0 gives the full silent retry budget again after the user's
					// retry.
					attempt = 0;
					continue;
				}

				// 中断: 呼び出し元は isDone を待ったまま, ゲームの中断で止められる.
				m_isError = true;
				if (m_AbortCallback != null)
				{
					// Receives the handler that showed the dialog, before cGameManager.Abort;
					// isDone stays false on this path.
					m_AbortCallback(handler);
				}
				cGameManager.Abort();
				yield break;
			}
		}

		/// <summary>
		/// UnityWebRequest を作る.
		/// </summary>
		private UnityWebRequest CreateWebRequest()
		{
			bool isPost = (m_Api.httpMethod == eHttpMethod.Post);
			UnityWebRequest www = new UnityWebRequest(this.url, isPost ? "POST" : "GET");
			www.downloadHandler = new DownloadHandlerBuffer();
			if (isPost)
			{
				// Body choice: the constructor's json, else Serialize(), else "{}" when Serialize
				// returns null.
				string body = m_Json ?? m_Api.Serialize() ?? "{}";
				www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
				www.SetRequestHeader("Content-Type", "application/json");
			}
			www.timeout = (int)cDefine.NETWORK_TIMEOUT;

			if (m_Manager != null)
			{
				// The bearer token goes to every server type except Auth, and only when the
				// manager holds a non-empty token.
				if (string.IsNullOrEmpty(m_Manager.accessToken) == false && m_Api.serverType != eServerType.Auth)
				{
					www.SetRequestHeader(HEADER_AUTHORIZATION, "Bearer " + m_Manager.accessToken);
				}
				// Version headers are always set when a manager exists, as empty strings when its
				// values are null.
				www.SetRequestHeader(HEADER_APP_VERSION, m_Manager.AppVersion ?? string.Empty);
				www.SetRequestHeader(HEADER_DLC_VERSION, m_Manager.DlcVersion ?? string.Empty);
			}
			www.SetRequestHeader(HEADER_PLATFORM, cDefine.X_GALNOVO_DEVICE_PLATFORM);
			return www;
		}
	}
}
