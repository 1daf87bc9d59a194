/*
 * Manages the client's connection to the game's servers: it picks base URLs, builds and runs API
 * requests, and keeps the session state that comes back (access token, game status, login bonuses,
 * maintenance and passcode results). The constructor stores the single instance in a static field.
 * apply() is a coroutine that drains the request queue one entry per pass. Each Request… coroutine
 * instead builds its request unqueued, starts it directly, waits for it to finish and stores the
 * response. Credentials live in PlayerPrefs (device ID, secret key, player name) plus the keychain
 * wrapper (UUID). MigrateRegister shows the expected order of calls: RequestAuthRegister, then
 * RequestAccessToken, then RequestGameStatusGet. Update() must run regularly so the token lifetime
 * counts down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using Samurai.App;
using Samurai.ErrorLog;

namespace Samurai.Network
{
    // For Api Error
	using Samurai.App.Common;

	/// <summary>
	/// Network manager.
	/// </summary>
    public class cNetworkManager
    {
		//========================================================
		/// <summary>
		/// API関連定数
		/// 定数。なるべく外部へ通知する予定はありません。
		/// </summary>
        public const int LoginBonusCampaignMax = 3;

        /// <summary>
        /// Set by the constructor and read through GetInstance. apply() keeps looping only while
        /// this is non-null, so DeleteInstance also ends the queue coroutine at its next pass.
        /// </summary>
        private static cNetworkManager g_instance = null;
        /// <summary>
        /// Shared across instances. OpenWebView creates it on first use, and CloseWebView or
        /// DeleteInstance set it back to null.
        /// </summary>
        private static cMbUniWebViewHelper g_WebViewComponent;

        /// <summary>
        /// Its StartCoroutine runs most of the request coroutines in this class; the mb property
        /// exposes it.
        /// </summary>
        private aMb m_mb;
        
        /// <summary>
        /// Requests created without requestQueueNotRegistration, kept in the order added. apply()
        /// runs the head entry and removes it only after it finishes.
        /// </summary>
        private System.Collections.ArrayList m_NetworkRequestQueue = new System.Collections.ArrayList();

        // AccessToken
        private string m_AccessToken = string.Empty;     // アクセストークン
        /// <summary>
        /// Remaining token lifetime in DateTime ticks (100 ns each). RequestAccessToken sets it to
        /// 90% of the server value, and Update() reduces it; once it is negative,
        /// isAccessTokenValid is false.
        /// </summary>
        private long m_ExpiresIn;           // 失効時間。
        /// <summary>
        /// Tick count from the previous Update(). Zero means Update has not run yet, so the first
        /// call only records the time.
        /// </summary>
        private long m_preTime;

        //
        private bool m_isRegister = false;
        /// <summary>
        /// Set by RequestSignUp after the sign-up call, whether or not a new account was created;
        /// only AccountReset clears it.
        /// </summary>
        private bool m_isSignupProcess = false;

        //
        private cApiGameStatusGetResponse m_GameStatus = null; //ゲームステータス。

        /// <summary>
        /// Filled by RequestHostGet. When present, its Game, CDN and Banner values win over the
        /// game status and the built-in settings in the URL properties.
        /// </summary>
        private cApiHostGetResponse m_HostGet = null;          //各サーバーのドメインを取得。

        //
        private cLoginBonusParam m_LoginBonusNormal = null;
        /// <summary>
        /// Indexed by campaign number minus one. RequestSignIn allocates three slots, matching
        /// LoginBonusCampaignMax.
        /// </summary>
        private cLoginBonusParam[] m_LoginBonusCampaign = null;

		//
		private cMaintenanceInfomation m_MaintenanceInfomation = null;

        /// <summary>
        /// パスコードによる引き継ぎ用；通信結果
        /// </summary>
        private bool   m_Result    = false;

        /// <summary>
        /// パスコードによる引き継ぎ用; パスコード
        /// </summary>
        private string m_Passcode = null;

        /// <summary>
        /// パスコードによる引き継ぎ用; パスコード期限
        /// </summary>
        private long   m_PasscodeLimit = 0;

        /// <summary>
        /// Grows through AddValidationError until ClearValidationError is called; nothing else in
        /// this class empties it.
        /// </summary>
        private List<string> m_validationError = new List<string>();

        ///
        public cNetworkManager( aMb mb )
        {
            // The most recently constructed manager replaces any earlier one as the static
            // instance.
            g_instance = this;
            m_mb = mb;

            var device_id  = this.DeviceID;
            var secret_key = this.SecretKey;

            // An access token request needs both values, so a device missing either one counts as
            // unregistered and the next RequestAuthRegister registers it again.
            if (device_id == string.Empty || secret_key == string.Empty)
            {
                m_isRegister = false;
            }
            else
            {
                m_isRegister = true;
            }
        }

        /// アクセストークン。
        public string accessToken
        {
            get { return m_AccessToken; }
        }

        /// 失効時間。
        public long expiresIn
        {
            get { return m_ExpiresIn; }
        }

        /// 登録済みかどうか。
        public bool isRegister
        {
            get { return m_isRegister; }
        }

		/// ゲームステータス。
		public cApiGameStatusGetResponse GameStatus
		{
			get { return m_GameStatus; }
		}

        /// <summary>
        /// Resolved in this order: host lookup response, then stored game status, then the built-in
        /// setting. For example, before RequestAuthRegister and before any game status, the
        /// settings URL is returned.
        /// </summary>
        public string gameURL
        {
            get
            {
                if (m_HostGet != null)
                {
                    return m_HostGet.Game;
                }

                if (m_GameStatus == null)
                {
                    return cServerSettings.gameURL;
                }

                return m_GameStatus.Game;
            }
        }

        /// <summary>
        /// Uses the same order as gameURL: host lookup response, then game status, then the
        /// built-in CDN setting.
        /// </summary>
        public string cdnURL
        {
            get
            {
                if (m_HostGet != null)
                {
                    return m_HostGet.CDN;
                }

                if (m_GameStatus == null)
                {
                    return cServerSettings.cdnURL;
                }

                return m_GameStatus.CDN;
            }
        }

        /// <summary>
        /// Uses the same order as gameURL, for the banner address.
        /// </summary>
        public string bannerURL
        {
            get
            {
                if (m_HostGet != null)
                {
                    return m_HostGet.Banner;
                }

                if (m_GameStatus == null)
                {
                    return cServerSettings.bannerURL;
                }

                return m_GameStatus.Banner;
            }
        }

        /// <summary>
        /// Chat endpoints come only from game status, never from the host lookup. cServerSettings
        /// splits the Chat value into IP and port, and its defaults apply until a status arrives.
        /// </summary>
        public string chatIP
        {
            get
            {
                if (m_GameStatus == null)
                {
                    return cServerSettings.chatIP;
                }

                return cServerSettings.GetIP(m_GameStatus.Chat);
            }
        }

        public int chatPort
        {
            get
            {
                if (m_GameStatus == null)
                {
                    return cServerSettings.chatPort;
                }

                return cServerSettings.GetPort(m_GameStatus.Chat);
            }
        }

        /// <summary>
        /// サインアップ(名前変更)が済んでいるか？
        /// </summary>
        /// <value>true サインアップ済み</value>
        /// <value>false サインアップ未実施</value>
        public bool isSignup
        {
            get
            {
                // Reports not signed up until a game status response has been stored.
                return (GameStatus == null)
                    ? (false)
                    : (GameStatus.Exist);
            }
        }

        /// <summary>
        /// 利用規約に同意したか
        /// </summary>
        public bool isTerms
        {
            get
            {
                return (GameStatus == null)
                    ? (false)
                    : (GameStatus.Terms);
            }
        }

        /// <summary>
        /// サインアップ処理をしたか
        /// </summary>
        public bool isSignupProcess
        {
            get
            {
                return m_isSignupProcess;
            }
        }

        /// <summary>
        /// The setter ignores the assigned value: assigning true or false both discard the token
        /// and zero its lifetime. The getter needs a non-empty token and a lifetime not yet counted
        /// below zero, so a lifetime of exactly 0 still reads as valid.
        /// </summary>
        public bool isAccessTokenValid
        {
            set
            {
                m_AccessToken = string.Empty;
                m_ExpiresIn = 0;
            }

            get
            {
                return (m_AccessToken != string.Empty && m_ExpiresIn >= 0);
            }
        }

        public aMb mb
        {
            get
            {
                return m_mb;
            }
        }

        /// <summary>
        /// 最新のDLCバージョンを取得。
        /// </summary>
        public string DlcVersion
        {
            get
            {
                return GameStatus != null ? GameStatus.DlcVersion : string.Empty;
            }
        }

        /// <summary>
        /// アプリの現在のバージョンを取得。
        /// </summary>
        public string AppVersion
        {
            get
            {
                return cRevision.AppVersion;
            }
        }

        /// <summary>
        /// バンドルのバージョンを取得。
        /// </summary>
        public string BundleVersion
        {
            get
            {
                // Loaded on every read. Line breaks are stripped so a trailing newline in the text
                // asset stays out of the version string; without the asset, the build version is
                // returned.
                var text = Resources.Load<TextAsset>("bundleversion");
                if (text != null)
                {
                    return text.text.Replace("\r\n", string.Empty).Replace("\n", string.Empty);
                }

                return Application.version;
            }
        }

        /// <summary>
        /// デバイスIDを取得。
        /// </summary>
        public string DeviceID
        {
            get
            {
                // The empty default is what the constructor checks to detect an unregistered
                // device.
                return PlayerPrefs.GetString("PLAYERPREFS_DEVICE_ID", string.Empty);
            }
        }

        /// <summary>
        /// 機能認証用の秘密鍵を取得。(サーバーからの乱数)
        /// </summary>
        public string SecretKey
        {
            get
            {
                return PlayerPrefs.GetString("PLAYERPREFS_SECRET_KEY", string.Empty);
            }
        }

        /// <summary>
        /// 通常ログインボーナスパラメータ
        /// </summary>
        public cLoginBonusParam LoginBonusNormal
        {
            get
            {
                return m_LoginBonusNormal;
            }
        }

        /// <summary>
        /// キャンペーンログインボーナスパラメータ
        /// </summary>
        public cLoginBonusParam getLoginBonusCampaign(int slot)
        {
            if (m_LoginBonusCampaign == null)
            {
                return null;
            }

            // Returns null before the first sign-in, after clearLoginBonus, or for a slot outside
            // 0 to 2. An in-range slot that received no bonus is also null.
            if (slot < 0 || slot >= m_LoginBonusCampaign.Length)
            {
                return null;
            }

            return m_LoginBonusCampaign[slot];
        }

        /// <summary>
        /// ログインボーナスがあるかを判定
        /// </summary>
        public bool checkLoginBonus()
        {
            // A bonus counts only when its Number is positive. The normal bonus is checked first,
            // then each campaign slot, and the first positive one returns true.
            if (m_LoginBonusNormal != null)
            {
                if (m_LoginBonusNormal.Number > 0)
                {
                    return true;
                }
            }

            if (m_LoginBonusCampaign != null)
            {
                foreach (var param in m_LoginBonusCampaign)
                {
                    if (param != null)
                    {
                        if (param.Number > 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// ログインボーナス情報をクリア
        /// </summary>
        public void clearLoginBonus()
        {
            // After this, checkLoginBonus returns false until the next RequestSignIn fills both
            // again.
            m_LoginBonusNormal = null;
            m_LoginBonusCampaign = null;
        }

        /// <summary>
        /// パスコードによる引き継ぎ用; 結果
        /// </summary>
        public bool Result
        {
            get
            {
                return m_Result;
            }
        }

        /// <summary>
        /// パスコードによる引き継ぎ用; パスコード
        /// </summary>
        public string Passcode
        {
            get
            {
                return m_Passcode;
            }
        }

        /// <summary>
        /// パスコードによる引き継ぎ用; パスコードが使われる期限
        /// </summary>
        public long PasscodeLimit
        {
            get
            {
                return m_PasscodeLimit;
            }
        }

		/// <summary>
		/// メンテナンスオフィシャル情報の取得。
		/// </summary>
		public cMaintenanceInfomation Maintenance
		{
			get { return m_MaintenanceInfomation; }
		}


        //
        public static cNetworkManager GetInstance()
        {
            return g_instance;
        }
        /// <summary>
        /// Clears the static references only. Any running apply() loop sees the null instance on
        /// its next pass and ends.
        /// </summary>
        public static void DeleteInstance()
        {
            g_instance = null;
            g_WebViewComponent = null;
        }

		/// <summary>
		/// duration of requesting
		/// </summary>
		/// <param name="request">Request.</param>
		/// <param name="requestQueueNotRegistration">If set to <c>true</c> means no single request.</param>
		/// <param name="abortCallback">abort callback.</param>
        public cNetworkRequest request(aApiRequest request, bool requestQueueNotRegistration = false,
            System.Action<cApiErrorHandler> abortCallback = null)
        {
            // なるべくＵＲＬ作成の登録ミスを減らすため。
            string uri = string.Empty;
            // Types other than Auth, Game and CDN leave uri empty. Game and CDN read the resolved
            // properties, so a request built before the host lookup targets the fallback address.
            switch (request.serverType)
            {
                case eServerType.Auth:
                    uri = cServerSettings.authURL;
                    break;
                case eServerType.Game:
                    uri = gameURL;
                    break;
                case eServerType.CDN:
                    uri = cdnURL;
                    break;
            }

            cNetworkRequest requestClass = new cNetworkRequest(this, request, uri, null, abortCallback);
            // When true, the caller must start the request's coroutine itself; every Request…
            // method in this class does so.
            if (requestQueueNotRegistration == false)
            {
                m_NetworkRequestQueue.Add(requestClass);
            }

            return requestClass;
        }

        /// <summary>
        /// Same URL choice and queueing as the overload above, but it sends a JSON body and has no
        /// abort callback.
        /// </summary>
        public cNetworkRequest request(aApiRequest request, string json, bool requestQueueNotRegistration = false)
        {
            // なるべくＵＲＬ作成の登録ミスを減らすため。
            string uri = string.Empty;
            switch (request.serverType)
            {
                case eServerType.Auth:
                    uri = cServerSettings.authURL;
                    break;
                case eServerType.Game:
                    uri = gameURL;
                    break;
                case eServerType.CDN:
                    uri = cdnURL;
                    break;
            }
            cNetworkRequest requestClass = new cNetworkRequest(this, request, uri, json, null);
            if (requestQueueNotRegistration == false)
            {
                m_NetworkRequestQueue.Add(requestClass);
            }

            return requestClass;
        }

        /// <summary>
        /// Coroutine of network session 
        /// </summary>
        public IEnumerator apply()
        {
            // Each pass runs at most the head of the queue to completion on the resource loader's
            // coroutine host, removes it, then waits a frame. Queued requests therefore go out one
            // at a time, in the order they were added.
            while (g_instance != null)
            {
                cNetworkRequest requestDone = null;
                foreach (cNetworkRequest request in m_NetworkRequestQueue)
                {
                    var mb = cResourceManager.GetLoader();
                    yield return mb.StartCoroutine(request.request(null));
                    requestDone = request;
                    // Leaving after the first entry means only the head is handled; the enumerator
                    // is never advanced after the yield.
                    break;
                }

                if (requestDone != null)
                {
                    m_NetworkRequestQueue.Remove(requestDone);
                }

                // Waiting one frame keeps an empty queue from looping again within the same frame.
                yield return null;
            }
        }

        /// <summary>
        /// アカウントの削除
        /// ログアウトでデバイスＩＤ関連の生成をリセット。
        /// </summary>
        public void AccountReset()
        {
            // Erases the keychain UUID, the stored credentials and the name, and resets local
            // data. The token and flags are cleared so isRegister is false and the next
            // RequestAuthRegister registers a fresh device.
            Samurai.Security.cKeyChain.Set("PLAYERPREFS_UUID", string.Empty);
            PlayerPrefs.DeleteKey("PLAYERPREFS_SECRET_KEY");
            PlayerPrefs.DeleteKey("PLAYERPREFS_DEVICE_ID");
            PlayerPrefs.DeleteKey("PLAYERPREFS_PLAYER_NAME");
            cPlayerOption.Initialize();
            cSamuraiData.Initialize();
            cWeaponData.Initialize();
            m_AccessToken = string.Empty;
            m_ExpiresIn = 0;
            m_isRegister = false;
            m_isSignupProcess = false;
            // Writes blank credentials together with the current game URL.
            Debug.SavePlayerSettings(string.Empty, string.Empty, string.Empty, gameURL);
        }

        /// <summary>
        /// Counts the token lifetime down by the real ticks elapsed between calls. For example,
        /// with 32,400,000,000 ticks left and calls half a second apart, each call subtracts
        /// 5,000,000 ticks.
        /// </summary>
        public void Update()
        {
            // 現在の時刻と前回の時刻から有効期限を補正。
            long now = System.DateTime.Now.Ticks;
            if (m_preTime != 0)
            {
                if (now > 0)
                {
                    m_ExpiresIn -= now - m_preTime;
                }
                else
                {
                    // A non-positive clock reading forces the token to count as expired.
                    m_ExpiresIn = -1;
                }
            }

            m_preTime = System.DateTime.Now.Ticks;
        }
        //========================================================
        /// @name 通信処理。
        /// @{
        //========================================================

        private IEnumerator RequestHostGet()
        {
            // Built unqueued and started directly. The response is read only after the request
            // reports done, and it then drives the URL properties.
            cApiHostGetRequest hostRequest = new cApiHostGetRequest();
            cNetworkRequest _request = this.request(hostRequest, true);
            yield return m_mb.StartCoroutine(_request.request(null));

            // Waits on isDone as well as the yielded coroutine before reading the response.
            while (_request.isDone == false)
            {
                yield return null;
            }

            m_HostGet = (cApiHostGetResponse)_request.getResponseData();
        }


        /// Ｇｅｔ通信。
        public IEnumerator RequestAuthRegister()
        {
            // The host lookup runs first even on registered devices, so gameURL and cdnURL
            // afterwards come from its response.
            yield return m_mb.StartCoroutine(RequestHostGet());

            // 新規の場合。
            if (m_isRegister == false)
            {
                cApiAuthRegisterRequest registerRequest = new cApiAuthRegisterRequest();
                // The device's unique identifier is sent together with a secret key generated on
                // the device. Both are persisted only after the response brings back the device
                // ID.
                registerRequest.udid = UnityEngine.SystemInfo.deviceUniqueIdentifier;
                registerRequest.secret_key = Security.cUUID.create();

                cNetworkRequest _request = this.request(registerRequest, true);
                yield return m_mb.StartCoroutine(_request.request(null));

                while (_request.isDone == false)
                {
                    yield return null;
                }

                cApiAuthRegisterResponse registerResponse = (cApiAuthRegisterResponse)_request.getResponseData();

                // 秘密鍵を保存。
                Security.cKeyChain.Set("PLAYERPREFS_UUID", registerRequest.udid);
                // These must be saved before setDeviceIDToSmartBeat runs, because that method
                // reads DeviceID back from PlayerPrefs; swapping the order would report the old or
                // empty ID.
                PlayerPrefs.SetString("PLAYERPREFS_SECRET_KEY", registerRequest.secret_key);
                PlayerPrefs.SetString("PLAYERPREFS_DEVICE_ID", registerResponse.device_id);

                // インストーラー用
                Debug.SavePlayerSettings(registerRequest.udid, registerRequest.secret_key, registerResponse.device_id, gameURL);
                this.setDeviceIDToSmartBeat();

                // TTY出力
                Debug.Log(eTTY.Network, registerResponse.device_id);

                // Set only on the new-device path. An already registered device skips every
                // request in this block.
                m_isRegister = true;
            }
        }

        /// アカウントの無効化
        /// * 認証失敗で参照するコールバック
        private void UnauthorizedOfAccessTokenCallback()
        {
            // Deletes every PlayerPrefs key, not only the credentials, and saves at once. The next
            // constructor then finds no device ID or secret key and treats the device as
            // unregistered.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        /// AccessToken。
        public IEnumerator RequestAccessToken()
        {
            // Receives the server lifetime in seconds converted to ticks; only 90% of it is kept
            // as the usable lifetime.
            long ExpiresInMax = 0;

            cApiAuthAccessTokenRequest accesstokenRequest = new cApiAuthAccessTokenRequest();
            accesstokenRequest.device_id = this.DeviceID;
            accesstokenRequest.secret_key = this.SecretKey;

            cNetworkRequest _request = this.request(accesstokenRequest, true);

            // 401 Unauthorizedが帰ってきたら、アカウントをリセットする。
            yield return m_mb.StartCoroutine(_request.request(UnauthorizedOfAccessTokenCallback));

            // 更新完了待ち
            while (_request.isDone == false)
            {
                yield return null;
            }

            // 新しいアクセストークンの取得。
            // 文字列で取れるが int64。
            cApiAuthAccessTokenResponse accesstokenResponse = (cApiAuthAccessTokenResponse)_request.getResponseData();
            m_AccessToken = accesstokenResponse.access_token;
            // For example, expires_in 3600 seconds gives 36,000,000,000 ticks. Times 0.9f that is
            // about 32,400,000,000 ticks, so the token counts as expired after roughly 54 minutes;
            // float rounding makes the stored value approximate.
            ExpiresInMax = accesstokenResponse.expires_in * 10000000;  // 秒 -> 1/10000 ms
            m_ExpiresIn = (long)((float)ExpiresInMax * 0.9f);

            // Logs only whether a token is present, never its value.
            Debug.Log(eTTY.Network, "m_AccessToken = " + (string.IsNullOrEmpty(m_AccessToken) ? "(empty)" : "(set)"));
            Debug.Log(eTTY.Network, "m_ExpiresIn   = " + m_ExpiresIn);
        }

        // 有効期限付きの致命エラーはシステムを停止させ、
        // タイトルで復帰させます。
        public static IEnumerator ErrorCommonDialog(string errorCode)
        {
            // Shows a dialog with a localized title and the given message, yields every frame
            // until it closes, then aborts the game.
            cGameManager gmng = cGameManager.GetInstance();
            gmng.GenericUI.ShowCommonDialog(Text.Get("HttpErrorCode_CommonDialogTitle"), errorCode);
            while(gmng.GenericUI.IsShowDialog)
            {
                yield return null;
            }

            cGameManager.Abort();
            yield break;
        }

        public static IEnumerator ErrorReturnDialog(string errorCode)
        {
            cGameManager gmng = cGameManager.GetInstance();
            // Works like ErrorCommonDialog but shows the return-style dialog before aborting.
            gmng.GenericUI.ShowReturnDialog(Text.Get("HttpErrorCode_CommonDialogTitle"), errorCode);
            while(gmng.GenericUI.IsShowDialog)
            {
                yield return null;
            }

            cGameManager.Abort();
            yield break;
        }

        /// <summary>
        /// ゲームステータスの取得。
        /// </summary>
        public IEnumerator RequestGameStatusGet()
        {
            // リクエスト
            var api = new cApiGameStatusGetRequest();
            // The response is read right after the request coroutine returns, without the isDone
            // wait the other methods use.
            var req = this.request(api, true);
            yield return m_mb.StartCoroutine(req.request(null));

            // レスポンス
            var res = (cApiGameStatusGetResponse)req.getResponseData();
            // Only an OK response replaces the stored status. Any other code keeps the previous
            // status and goes to the generic error dialog.
            if(res.code == Errors.APIErrorCode.OK)
            {
                m_GameStatus = res;         //保持データの更新。

                //BAN判定：リトライ中断＆エラーコードの表示。
                if (res.Banned)
                {
                    // Ban is checked before Closed, so a status flagged as both shows only the
                    // permanent ban message with the player's ShortId.
                    string errorstr = Text.Get("HttpErrorCode_Ban");
                    yield return cGameManager.StartCoroutine(
                        ErrorCommonDialog(errorstr + "\nPlayerID:" + res.ShortId));
                    cGameManager.Abort();
                }
                else if (res.Closed)
                {
                    // CloseUntil goes through cTime; its year, month, day, hour and minute fill
                    // the localized format string in that order.
                    cTime closeUntil = new cTime(res.CloseUntil);
                    string errorstr = string.Format(Text.Get("HttpErrorCode_BanTimed"),
                        closeUntil.Year, closeUntil.Month, closeUntil.Day, closeUntil.Hour, closeUntil.Minute);
                    yield return cGameManager.StartCoroutine(
                        ErrorCommonDialog(errorstr + "\nPlayerID:" + res.ShortId));
                    cGameManager.Abort();
                }

                // フルグラ同意データの更新
                FgGID fgg = FgGID.GetInstance();
                // Runs for every OK response, including banned or closed ones, after their dialogs
                // finish.
                fgg.SetStatus(res.FgGstatus, res.FgGurl);
            }
            else
            {
                // ゲームステータスの取得が正常に動作しない状態。
                string errorstr = Text.Get("HttpErrorCode_InvalidCode");
                // The error is pooled in the log before the dialog appears and aborts the game.
                Samurai.ErrorLog.cLog.Get().PoolErrorLog(Text.Get("HttpErrorCode_InvalidCode") + " GameStatusGet Failed!", "Invalid Error");
				yield return cGameManager.StartCoroutine(
					ErrorCommonDialog(errorstr));
                cGameManager.Abort();
            }
        }

		/// <summary>
		/// メンテナンスオフィシャル情報の取得。
		/// </summary>
		public IEnumerator GetMaintenanceInfo()
		{
			// Created on first call and then kept, so Maintenance is null until this first runs. A
			// non-OK response clears the values rather than keeping old ones.
			if ( m_MaintenanceInfomation == null )
			{
				m_MaintenanceInfomation = new cMaintenanceInfomation();
			}

			cApiOfficialInfoMaintenanceRequest api = new cApiOfficialInfoMaintenanceRequest();
			cNetworkRequest req = this.request(api, true);
			yield return m_mb.StartCoroutine(req.request(null));

			cApiOfficialInfoMaintenanceResponse res = (cApiOfficialInfoMaintenanceResponse)req.getResponseData();
			if ( res.code == Errors.APIErrorCode.OK )
			{
				m_MaintenanceInfomation.Set( 
					res.is_maintenance,
					res.hardware_maintenance,
					res.message_schedule,
					res.message_body
				);
			}
			else
			{
				m_MaintenanceInfomation.Clear();
			}
		}

        /// <summary>
        /// サインアップのリクエスト。
        /// </summary>
        public IEnumerator RequestSignUp(string signupName)
        {
            // The escaped form is both sent and stored, so the saved player name is the escaped
            // text.
            string signupName_escape = Utility.EscapeString(signupName);

            cApiSignupRequest signupRequest = new cApiSignupRequest();
            signupRequest.name = signupName_escape;
            // Uses the UUID that RequestAuthRegister put in the keychain; the default is empty if
            // the device never registered.
            signupRequest.udid = Security.cKeyChain.Get("PLAYERPREFS_UUID", string.Empty);
            cNetworkRequest _request = this.request(signupRequest, true);
            yield return m_mb.StartCoroutine(_request.request(null));

            while (_request.isDone == false)
            {
                yield return null;
            }

            cApiSignupResponse signupResponse = (cApiSignupResponse)_request.getResponseData();
            // A false is_created is treated as an existing account. The rest of the flow is the
            // same either way: mark sign-up done, refresh status, then initializeRegister.
            if (signupResponse.is_created == true)
            {
                // サインアップＯＫ
                Debug.Log(eTTY.Network, "signup ok!");

                // 保存
                PlayerPrefs.SetString("PLAYERPREFS_PLAYER_NAME", signupName_escape);

                // インストーラー用
                Debug.SavePlyaerSettingsName(signupName_escape, gameURL);
            }
            else
            {
                Debug.Log(eTTY.Network, "already signup!");
            }

            // サインアップ終了。
            this.m_isSignupProcess = true;

            //ゲームステータスの情報更新。
            yield return cGameManager.StartCoroutine(this.RequestGameStatusGet());

            // 端末にサインアップ状態を保存。
            yield return cGameManager.StartCoroutine(cGameManager.GetInstance().initializeRegister());
        }

        /// <summary>
        /// サインインのリクエスト。(ゲームへのログイン)
        /// 備忘録：Webログインをサインインのように使う場合があります。
        /// </summary>
        public IEnumerator RequestSignIn()
        {
            // Sends sign-in, waits for completion, rebuilds the login bonus state from the
            // response, then runs initializeRegister.
            cApiSigninRequest signinRequest = new cApiSigninRequest();
            cNetworkRequest _request = this.request(signinRequest, true);
            yield return m_mb.StartCoroutine(_request.request(null));

            while (_request.isDone == false)
            {
                yield return null;
            }

            cApiSigninResponse signinResponse = (cApiSigninResponse)_request.getResponseData();

            m_LoginBonusNormal = null;
            // Both are rebuilt from scratch; the normal bonus stays null if the response has no
            // Campaign 0 entry.
            m_LoginBonusCampaign = new cLoginBonusParam[3];
            foreach (var param in signinResponse.bonus)
            {
                if (param.Campaign == 0)
                {
                    m_LoginBonusNormal = param;
                }
                else if (param.Campaign > 0 && param.Campaign <= LoginBonusCampaignMax)
                {
                    // For example, Campaign 2 lands in slot 1 and Campaign 0 becomes the normal
                    // bonus. Negative values or values above 3 are dropped, and a later entry with
                    // the same campaign overwrites an earlier one.
                    int id = (int)param.Campaign - 1;
                    m_LoginBonusCampaign[id] = param;
                }
            }

            Debug.Log(eTTY.Network, "player last_signed_in_at = " + signinResponse.last_signed_in_at);

            // ログイン完了。
            yield return cGameManager.StartCoroutine(cGameManager.GetInstance().initializeRegister());
        }

        /// <summary>
        /// バリデーションで引っかかったエラーがあるかを返します。
        /// 詳しい内容はtoStringなどで出力してください。
        /// </summary>
        public string[] validationError { get { return m_validationError.ToArray(); } }

        /// <summary>
        /// バリデーションエラーをクリアする。
        /// </summary>
        public void ClearValidationError()
        {
            m_validationError.Clear();
        }

        /// <summary>
        /// バリデーションエラーを追加する。
        /// </summary>
        public void AddValidationError(string error)
        {
            m_validationError.Add(error);
        }

        /// <summary>
        /// 新規登録。
        /// </summary>
        /// <param name="old_device_id"></param>
        private IEnumerator MigrateRegister(string old_device_id)
        {
            // A non-empty old ID replaces this device's ID while the current secret key is kept;
            // the stored name is dropped and Result becomes true. With an empty ID, Result stays
            // false but the three requests below still run.
            if (old_device_id != string.Empty)
            {
                PlayerPrefs.SetString("PLAYERPREFS_DEVICE_ID", old_device_id);
                setDeviceIDToSmartBeat();
                PlayerPrefs.DeleteKey("PLAYERPREFS_PLAYER_NAME");
                m_Result = true;
                var udid = Security.cKeyChain.Get("PLAYERPREFS_UUID", string.Empty);
                Debug.SavePlayerSettings(udid, SecretKey, DeviceID, gameURL);
            }

            // m_isRegister is not changed here, so on a registered device RequestAuthRegister only
            // repeats the host lookup. After that come a token for the adopted device ID and a
            // refreshed game status.
            yield return cGameManager.StartCoroutine(this.RequestAuthRegister());
            yield return cGameManager.StartCoroutine(this.RequestAccessToken());
            yield return cGameManager.StartCoroutine(this.RequestGameStatusGet());
        }

        /// <summary>
        /// フルグラ認証ＩＤによる引き継ぎ申請
        /// </summary>
        /// <param name="mailAdress">メールアドレス</param>
        /// <param name="password">パスワード</param>
        /// <returns>The migrate.</returns>
        public IEnumerator RequestFgGIDMigrate(string mailAdress, string password)
        {
            // Reset first so a success from an earlier attempt does not show through a failed one.
            m_Result = false;
            var req = new cApiAchievementMigrateRequest();
            req.device_id  = this.DeviceID;
            req.secret_key = this.SecretKey;
            req.email      = mailAdress;
            req.password   = password;

            var _request = this.request(req, true);
            _request.NotAbort = true;
            yield return m_mb.StartCoroutine(_request.request(null));
            while (_request.isDone == false)
            {
                yield return null;
            }

            // On error the method ends with Result still false, which is how callers learn the
            // migration failed.
            if (_request.isError)
            {
                yield break;
            }

            cApiAchievementMigrateResponse res = (cApiAchievementMigrateResponse)_request.getResponseData();
            // A null response ends the attempt without migrating, and Result stays false.
            if (res != null)
            {
                yield return cGameManager.StartCoroutine(this.MigrateRegister(res.old_device_id));
            }
        }

        /// <summary>
        /// パスコードによる引き継ぎ申請
        /// </summary>
        /// <param name="passcode">引き継ぎ申請するパスコード</param>
        /// <returns>The passcode.</returns>
        public IEnumerator RequestMigrate(string passcode)
        {
            // Reset first, as in RequestFgGIDMigrate, so Result reflects only this attempt.
            m_Result = false;
            var req = new cApiAuthMigrateRequest();
            req.device_id  = this.DeviceID;
            req.secret_key = this.SecretKey;
            req.passcode     = passcode;

            var _request = this.request(req, true);
            _request.NotAbort = true;
            yield return m_mb.StartCoroutine(_request.request(null));
            while (_request.isDone == false)
            {
                yield return null;
            }

            // On error the method ends with Result false and no migration.
            if (_request.isError)
            {
                yield break;
            }

            cApiAuthMigrateResponse res = (cApiAuthMigrateResponse)_request.getResponseData();
            if (res != null)
            {
                yield return cGameManager.StartCoroutine(this.MigrateRegister(res.old_device_id));
            }
        }

        /// <summary>
        /// パスコードの発行申請
        /// 別端末でも使うために自分自身のデータに紐付けます。
        /// </summary>
        public IEnumerator RequestPasscode()
        {
            m_Result = false;
            var req = new cApiAuthPasscodeRequest();
            req.device_id  = this.DeviceID;
            req.secret_key = this.SecretKey;

            cNetworkRequest _request = this.request(req, true);
            yield return m_mb.StartCoroutine(_request.request(null));

            while (_request.isDone == false)
            {
                yield return null;
            }

            if (_request.isError)
            {
                yield break;
            }

            cApiAuthPasscodeResponse res = (cApiAuthPasscodeResponse)_request.getResponseData();
            // Passcode and its limit are overwritten only by a usable reply; otherwise the
            // previous values remain while Result stays false.
            if (res.passcode != null && res.expires_in > 0)
            {
                m_Passcode = res.passcode;
                m_PasscodeLimit = res.expires_in;

                m_Result = true;
            }
        }

        /// <summary>
        /// プレイヤー名を保存して更新
        /// </summary>
        public void SavePlayerName(string name)
        {
            var now_name = PlayerPrefs.GetString("PLAYERPREFS_PLAYER_NAME", string.Empty);
            // The stored name is written only when it changes, but the settings save below always
            // runs.
            if (now_name != name)
            {
                PlayerPrefs.SetString("PLAYERPREFS_PLAYER_NAME", name);
            }

            Debug.SavePlyaerSettingsName(name, gameURL);
        }
        /********************************************************//**
		 *	Opens the web view.
		 ***********************************************************/
        public static void OpenWebView(	string 	url,
				                        bool 	toolBarShow 	= true,
			                        	bool 	backButtonEnable= true,
                                        int     aTop            = 0,
                                        int     aLeft           = 0,
                                        int     aBottom         = 0,
                                        int     aRight          = 0)
		{
			// Create If Not Found WebView Component . 
			if(g_WebViewComponent == null )
			{
				// The first call instantiates the "UniWebViewObject" prefab from Resources and
				// attaches the helper; later calls reuse it.
				var WebViewObject = GameObject.Instantiate( Resources.Load("UniWebViewObject") as GameObject );
				g_WebViewComponent = WebViewObject.AddComponent<cMbUniWebViewHelper>(); 
			}
			// Config Value Setting . 
			g_WebViewComponent.aTop = aTop;
			g_WebViewComponent.aLeft = aLeft;
			g_WebViewComponent.aBottom = aBottom;
			g_WebViewComponent.aRight = aRight;

			g_WebViewComponent.url = url;
			g_WebViewComponent.toolBarShow = toolBarShow;
			g_WebViewComponent.backButtonEnable = backButtonEnable;

			// Settings are applied on every call before Show, so a reused view picks up the new
			// URL, toolbar options and insets.
			g_WebViewComponent.Show();
	
		}

        /********************************************************//**
		 *	Closes the web view.
		 ***********************************************************/
		public static void CloseWebView()
		{
			if(g_WebViewComponent == null)
				return ;
			g_WebViewComponent.Hide();
			// The object is destroyed after a one-second delay, but the reference is cleared at
			// once, so the next OpenWebView builds a new one.
			GameObject.Destroy( g_WebViewComponent.gameObject , 1.0f );
			g_WebViewComponent = null;

		}


        public void OpenStore()
        {
            // Opens the URL stored under this localized text key.
            Application.OpenURL(Text.Get("Store_GooglePlay"));
        }

        /// <summary>
        /// Counts the request currently being sent too, since apply() removes an entry only after
        /// it completes.
        /// </summary>
        public int RequestCount
        {
            get
            {
                return m_NetworkRequestQueue.Count;
            }
        }

        // SmartBeat
        private void setDeviceIDToSmartBeat()
        {
            var smartbeat = GameObject.Find("SmartBeat");
            if (smartbeat != null)
            {
                var sb = smartbeat.GetComponent<SmartBeat.SmartBeatBehaviour>();
                if (sb != null)
                {
                    // Reports the stored device ID, or "Unknown" when none is stored. Nothing
                    // happens if no object has this name or it lacks the component.
                    sb.setUserID((this.DeviceID != string.Empty) ? this.DeviceID : "Unknown");
                }
            }
        }
    }
}
