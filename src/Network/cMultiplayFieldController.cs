/*
 * Keeps one client connection to a multiplayer field server. auth stores the login arguments and
 * opens a connection through begin. receive then handles the server's messages, storing logins,
 * the field, the quest result and the maintenance flag, passing chat to the chat logic, and
 * forwarding updates to the listener and OnEncount. Update polls the connection, and on an error
 * or a login timeout it hands the decision to OnRetry, which either reconnects with the stored
 * arguments or aborts. The remaining quest time is counted from a pairing of server ticks with
 * local ticks. A single static instance is created by Generate and tied to a persistent monitor
 * GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.Json;
using UnityEngine;
using Chat;
using Chat.RpcDefine;
using Field.FieldRpc;
using RpcClient;
using RpcClient.Define;

namespace Samurai.Network
{
	/// <summary>
	/// マルチプレイのフィールドサーバとの接続.
	/// auth でログインし, 以後はモニターの Update で受信したプレイヤーとフィールドの更新をリスナーへ渡す.
	/// 残り時間はサーバの時刻に合わせて数える.
	/// </summary>
	public class cMultiplayFieldController : iMultiplayClientListener
	{
		/// <summary> ログインの待ち時間(ミリ秒) </summary>
		private const int TIMEOUT = 10000;
		/// <summary>
		/// The monitor GameObject is looked up by this name, both to reuse it and to destroy it.
		/// </summary>
		private const string MONITOR_NAME = "Multiplay:FieldControllerMonitor";

		private static cMultiplayFieldController g_instance;

		private RpcConnection m_Connection;
		private cMultiplayClientMonitor m_Monitor;
		private iMultiplayFieldControlListener m_Listener;
		private ChatClientLogic m_Chat;
		private Stopwatch m_LoginTime = new Stopwatch();
		/// <summary>
		/// Kept after login so that begin can send the same authentication again on a retry or when
		/// the app resumes.
		/// </summary>
		private Dictionary<string, object> m_AuthArgs;
		private bool m_Logined;
		private bool m_Abort;
		/// <summary>
		/// While set, Update does nothing until the OnRetry callback answers.
		/// </summary>
		private bool m_WaitRetry;
		private bool m_Maintenance;
		/// <summary>
		/// These start empty and non-null, so readers get usable values before the first login.
		/// </summary>
		private MultiplayFieldPlayerLogin[] m_LastLogins = new MultiplayFieldPlayerLogin[0];
		private MultiplayField m_LastField = new MultiplayField();
		private eMultiplayResult m_Result = eMultiplayResult.None;

		// サーバ時刻の同期
		private bool m_IsInitQuestTime;
		/// <summary>
		/// m_ServerTicks and m_LocalTicks are captured together. Server time is later estimated as
		/// m_ServerTicks plus the local ticks elapsed since then.
		/// </summary>
		private long m_ServerTicks;
		private long m_LocalTicks;
		private long m_EndTicks;

		/// <summary> 接続に失敗したとき. 引数に true を渡すと再接続する. </summary>
		public Action<Action<bool>> OnRetry;
		/// <summary> 敵と遭遇したとき. 戦う敵と戦闘サーバ. </summary>
		public Action<MultiplayFieldEnemyUnit, HostEndpoint> OnEncount;
		/// <summary> 抜けるためだけの接続. </summary>
		public bool exitMulti;

		public cMultiplayFieldController()
		{
			// By default a failed connection is not retried: the callback receives false, which
			// aborts.
			OnRetry = (callback) => callback(false);
			// The chat logic reads the connection through this lambda, so it always uses the
			// current connection even after begin replaces it.
			m_Chat = new ChatClientLogic(() => m_Connection);
		}

		/// <summary>
		/// 前のインスタンスはログアウトしてから作り直す.
		/// </summary>
		public static cMultiplayFieldController Generate()
		{
			// The old instance is logged out and destroyed before the new one replaces the static
			// reference.
			if (g_instance != null)
			{
				g_instance.logout();
				g_instance.Destroy();
			}
			g_instance = new cMultiplayFieldController();
			g_instance.createMonitor();
			return g_instance;
		}

		public static cMultiplayFieldController GetInstance()
		{
			return g_instance;
		}

		public MultiplayFieldPlayerLogin[] LastLogins
		{
			get { return m_LastLogins; }
		}

		public MultiplayField LastField
		{
			get { return m_LastField; }
		}

		/// <summary> メンテナンス中と通知された. </summary>
		public bool maintenance
		{
			get { return m_Maintenance; }
		}

		public bool isLogin
		{
			get { return m_Logined && m_Connection != null && m_Connection.Connected; }
		}

		/// <summary> フィールドサーバが知らせたクエストの結果. </summary>
		public eMultiplayResult result
		{
			get { return m_Result; }
		}

		public ChatClientLogic ChatLogic()
		{
			return m_Chat;
		}

		/// <summary>
		/// フィールドサーバへログインする. 終わると callback にフィールドを渡す(失敗なら null).
		/// </summary>
		public IEnumerator auth(string host, int port, string playerId, int multiplayQuestID, uint questUniqueID, string json, iMultiplayFieldControlListener listener, Action<MultiplayField> callback)
		{
			m_Listener = listener;
			m_Result = eMultiplayResult.None;
			long room = 0;
			Samurai.App.cGameManager gm = Samurai.App.cGameManager.GetInstance();
			// Room stays 0 when the game manager or its multiplayer field data is unavailable.
			if (gm != null && gm.ParamManager != null && gm.ParamManager.MultiplayFieldData != null)
			{
				room = gm.ParamManager.MultiplayFieldData.room;
			}
			m_AuthArgs = new Dictionary<string, object>();
			m_AuthArgs["PlayerId"] = playerId;
			m_AuthArgs["QuestId"] = multiplayQuestID;
			m_AuthArgs["QuestUniqueId"] = questUniqueID;
			m_AuthArgs["Room"] = room;
			m_AuthArgs["Json"] = json;
			// Every login value is stored in m_AuthArgs, because begin sends this dictionary and
			// retries reuse it.
			m_AuthArgs["ExitMulti"] = exitMulti;
			begin(host, port);
			// Update is driven from here while logging in. The loop ends when a successful
			// MultiplayAuth reply is received or when a failure or a declined retry sets the abort
			// flag.
			while (!m_Logined && !m_Abort)
			{
				Update();
				yield return null;
			}
			// On failure the callback receives null rather than a field.
			callback(m_Logined ? m_LastField : null);
		}

		private void begin(string host, int port)
		{
			// Any earlier connection is closed before being replaced, so only one connection is
			// active at a time.
			if (m_Connection != null)
			{
				m_Connection.Close();
			}
			m_Logined = false;
			m_Abort = false;
			m_WaitRetry = false;
			m_Connection = new RpcConnection(host, port);
			m_Connection.OnReceive = receive;
			m_Connection.Connect();
			// Authentication is sent right after Connect. The stopwatch is restarted so that the
			// timeout is measured from this attempt.
			m_Connection.Send(MethodId.MultiplayAuth, m_AuthArgs);
			m_LoginTime.Reset();
			m_LoginTime.Start();
		}

		public void Update()
		{
			// Nothing is polled after an abort or while a retry decision is pending.
			if (m_Connection == null || m_Abort || m_WaitRetry)
			{
				return;
			}
			// After polling, a connection error, or no login within TIMEOUT (10 s) of begin, leads
			// to retry.
			m_Connection.Poll();
			if (m_Connection.Error != null && !m_WaitRetry)
			{
				retry();
			}
			else if (!m_Logined && m_LoginTime.ElapsedMilliseconds > TIMEOUT)
			{
				retry();
			}
			// The listener is updated only once the player is logged in.
			if (m_Logined && m_Listener != null)
			{
				m_Listener.Update();
			}
		}

		private void retry()
		{
			// The host and port are read before closing, because the callback may reconnect to
			// them later.
			string host = m_Connection.Host;
			int port = m_Connection.Port;
			m_Connection.Close();
			m_WaitRetry = true;
			// The answer may arrive later. Until then m_WaitRetry keeps Update idle; true starts a
			// new begin, and false aborts, which ends the auth loop with null.
			OnRetry((again) =>
			{
				m_WaitRetry = false;
				if (again)
				{
					begin(host, port);
				}
				else
				{
					m_Abort = true;
				}
			});
		}

		private void receive(string method, JsonElement args)
		{
			switch (method)
			{
			case "MultiplayAuth":
				// A login rejected by the server is final: the abort flag ends the auth loop
				// without going through a retry.
				if ((AuthResult)RpcConnection.Get<int>(args, "Result") != AuthResult.Succeed)
				{
					m_Abort = true;
					m_Connection.Close();
					break;
				}
				// A missing logins list is replaced with an empty array, so LastLogins is never
				// null.
				m_LastLogins = RpcConnection.Get<MultiplayFieldPlayerLogin[]>(args, "logins") ?? new MultiplayFieldPlayerLogin[0];
				setField(RpcConnection.Get<MultiplayField>(args, "field"));
				m_Logined = true;
				break;
			case "MultiplayFieldPlayerLoginRutine":
				m_LastLogins = RpcConnection.Get<MultiplayFieldPlayerLogin[]>(args, "logins") ?? new MultiplayFieldPlayerLogin[0];
				if (m_Listener != null)
				{
					m_Listener.OnMultiplayFieldPlayerLoginRutine(m_LastLogins);
				}
				break;
			case "MultiplayFieldRutine":
				setField(RpcConnection.Get<MultiplayField>(args, "field"));
				if (m_Listener != null)
				{
					m_Listener.OnMultiplayFieldRutine(m_LastField);
				}
				break;
			case "MultiplayFieldEncount":
				if (OnEncount != null)
				{
					// The encounter carries the enemy unit together with the endpoint of the
					// server to fight on.
					OnEncount(RpcConnection.Get<MultiplayFieldEnemyUnit>(args, "unit"), new HostEndpoint(RpcConnection.Get<string>(args, "Host"), RpcConnection.Get<int>(args, "Port")));
				}
				break;
			case "MultiplayFieldResult":
				// The "clear" flag maps true to Clear and false to Failure. The result is reset to
				// None only when auth starts again.
				m_Result = RpcConnection.Get<bool>(args, "clear") ? eMultiplayResult.Clear : eMultiplayResult.Failure;
				break;
			case "ChatNotifyMessage":
				m_Chat.Receive(RpcConnection.Get<ChatMessage>(args, "message"));
				break;
			case "ChatList":
				m_Chat.ReceiveLog(RpcConnection.Get<ChatMessage[]>(args, "messages"));
				break;
			case "ChatMaintenanceNotify":
				// Once this flag is set, this instance never clears it.
				m_Maintenance = true;
				UnityEngine.Debug.Log("multiplay maintenance: " + RpcConnection.Get<string>(args, "message"));
				break;
			}
		}

		private void setField(MultiplayField field)
		{
			// A missing field leaves the previous field and its time sync in place.
			if (field == null)
			{
				return;
			}
			m_LastField = field;
			// The end time and the server's current time come from the same field, so the
			// countdown follows the server clock.
			m_EndTicks = field.endTicks;
			syncTimecount(field.nowTicks);
		}

		/// <summary>
		/// サーバの現在時刻(ticks)に残り時間を合わせる.
		/// </summary>
		public void syncTimecount(long nowTicks)
		{
			m_ServerTicks = nowTicks;
			m_LocalTicks = DateTime.UtcNow.Ticks;
			m_IsInitQuestTime = true;
		}

		public bool isInitQuestTime
		{
			get { return m_IsInitQuestTime; }
		}

		/// <summary>
		/// 残り時間(秒). 時間制限がなければ -1.
		/// </summary>
		public int questTimeCount
		{
			get
			{
				// If no sync has happened yet, or the end tick is zero or less, this returns -1,
				// which means no time limit.
				if (!m_IsInitQuestTime || m_EndTicks <= 0)
				{
					return -1;
				}
				// Example: 3 s of local time have passed since the sync and the end is 65 s after
				// the synced server time. That gives now = server + 3 s and remain = 62. Integer
				// division drops partial seconds, and a value at or below zero is returned as 0.
				long now = m_ServerTicks + (DateTime.UtcNow.Ticks - m_LocalTicks);
				long remain = (m_EndTicks - now) / TimeSpan.TicksPerSecond;
				return (remain > 0) ? (int)remain : 0;
			}
		}

		private void send(MethodId method, Dictionary<string, object> args)
		{
			// A message sent with no connection is dropped silently.
			if (m_Connection != null)
			{
				m_Connection.Send(method, args);
			}
		}

		/// <summary> チャットの履歴を index から要求する. </summary>
		public void RequestChatList(long index)
		{
			if (m_Connection != null)
			{
				Dictionary<string, object> args = new Dictionary<string, object>();
				args["index"] = index;
				m_Connection.Send("ChatList", args);
			}
		}

		public void RequestPlayerMove(int x, int y, int dir)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			args["X"] = x;
			args["Y"] = y;
			args["Dir"] = dir;
			send(MethodId.MultiplayFieldPlayerMove, args);
		}

		/// <summary> 敵(ユニット ID)と遭遇した. 答えは OnEncount. </summary>
		public void RequestEncount(int unitId)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			args["Id"] = unitId;
			send(MethodId.MultiplayFieldEncount, args);
		}

		public void RequestItemUse(int category, uint id)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			args["category"] = category;
			args["id"] = id;
			send(MethodId.MultiplayFieldItemUse, args);
		}

		public void RequestReturnFromBattle(int hp)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			args["Hp"] = hp;
			send(MethodId.MultiplayFieldReturnFromBattle, args);
		}

		/// <summary>
		/// マルチプレイを終える. サーバにリタイアを伝えて切断する.
		/// </summary>
		public void finish()
		{
			// The server is told about the retirement only while the connection is still open; the
			// connection is closed in either case.
			if (m_Connection != null && m_Connection.Connected)
			{
				m_Connection.Send(MethodId.MultiplayFieldRetire, new Dictionary<string, object>());
			}
			TcpClose();
		}

		/// <summary>
		/// ログアウト. ルームの席はサーバに残り, 同じプレイヤーで再びログインできる.
		/// </summary>
		public void logout()
		{
			TcpClose();
		}

		/// <summary> TCP切断. </summary>
		public void TcpClose()
		{
			// The connection object is closed but kept, and so are the login arguments, so
			// ApplicationPause can reconnect to the same host and port.
			if (m_Connection != null)
			{
				m_Connection.Close();
			}
			m_Logined = false;
		}

		private void createMonitor()
		{
			// An existing monitor object is reused. A new one is kept across scene loads by
			// DontDestroyOnLoad.
			GameObject obj = GameObject.Find(MONITOR_NAME);
			if (obj == null)
			{
				obj = new GameObject(MONITOR_NAME);
				UnityEngine.Object.DontDestroyOnLoad(obj);
			}
			m_Monitor = obj.GetComponent<cMultiplayClientMonitor>();
			if (m_Monitor == null)
			{
				m_Monitor = obj.AddComponent<cMultiplayClientMonitor>();
			}
			// The monitor is pointed at this instance.
			m_Monitor.Listener = this;
		}

		public void Destroy()
		{
			GameObject obj = GameObject.Find(MONITOR_NAME);
			if (obj != null)
			{
				UnityEngine.Object.Destroy(obj);
			}
			m_Connection = null;
			// The static reference is cleared only if it still points to this instance.
			if (g_instance == this)
			{
				g_instance = null;
			}
		}

		/// <summary>
		/// バックグラウンドに入ると切断し, 戻るとログインし直す.
		/// </summary>
		public IEnumerator ApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				TcpClose();
				yield break;
			}
			// Resuming does nothing if no connection was ever made or auth has not stored its
			// arguments.
			if (m_Connection == null || m_AuthArgs == null)
			{
				yield break;
			}
			begin(m_Connection.Host, m_Connection.Port);
			// Unlike auth, this loop does not call Update; it only waits for the login or abort
			// flag to change.
			while (!m_Logined && !m_Abort)
			{
				yield return null;
			}
		}

		public void ApplicationQuit()
		{
			logout();
			Destroy();
		}
	}
}
