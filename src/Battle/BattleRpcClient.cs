/*
 * Keeps one client's connection to a co-op battle server and its login state across reconnects.
 * Begin opens a new RpcConnection, routes its messages to Receive, and sends a login. The first
 * login is MultiplayAuth; once an auth answer has given a session, Begin sends MultiplayResume
 * instead. Receive turns the answers into Login or ReauthFailed and forwards battle, chat and
 * maintenance notices. Update must be called regularly: it polls the connection, and on an error
 * or an overdue login it closes it and waits on OnRetry, whose answer either calls Begin again or
 * sets Abort.
 */
namespace Battle
{
    using Battle.BattleRpc;
    using Chat;
    using Chat.RpcDefine;
    using RpcClient;
    using RpcClient.Define;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text.Json;

    /// <summary>
    /// The client of a co-op battle server. Begin connects and logs in (MultiplayAuth with the
    /// MultiBegin answer, the versions and the field enemy fought; MultiplayResume to take back
    /// a session once logged in); Update, called every frame, moves the connection on and hands
    /// the server's messages to OnLogin, Rpc's callbacks, Chat and OnMaintenance. When the
    /// connection fails or the login takes longer than the timeout, OnRetry is asked whether to
    /// try again; a no sets Abort.
    /// </summary>
    public class BattleRpcClient
    {
        private readonly string m_Host;
        private readonly int m_Port;
        private readonly int m_EnemyID;
        private readonly int m_Hp;
        private readonly string m_Json;
        private readonly string m_AppVersion;
        private readonly string m_DlcVersion;
        private readonly ReauthStatus m_ReauthStatus;
        private readonly int m_TimeoutMilliseconds;
        /// <summary>
        /// Replaced on every Begin, and the old one is closed first. Retry closes it but leaves the
        /// field set, so Update's null check does not stop polling after a retry; m_WaitRetry or
        /// Abort does.
        /// </summary>
        private RpcConnection m_Connection;
        /// <summary>
        /// Restarted by Begin. Update compares it with m_TimeoutMilliseconds only while Logined is
        /// false.
        /// </summary>
        private readonly Stopwatch m_LoginTime = new Stopwatch();
        /// <summary>
        /// Set by SetContinue and sent as the Continue argument of both kinds of login. Login
        /// clears it. While it is true, a successful MultiplayAuth answer is taken even when the
        /// client is already logged in.
        /// </summary>
        private bool m_Continue;
        /// <summary>
        /// True between Retry and the OnRetry answer. Update does nothing meanwhile, so no second
        /// Retry starts while one is pending.
        /// </summary>
        private bool m_WaitRetry;
        /// <summary>
        /// Null until an auth answer brings a session. From then on Begin sends MultiplayResume
        /// instead of MultiplayAuth; Close keeps it, so a later Begin resumes.
        /// </summary>
        private string m_Session;

        public Action<MultiplayBattleStartInfo> OnLogin;
        public Action<Exception, Action<bool>> OnRetry;
        public Action<string> OnMaintenance;
        public Action OnMultiplayReauthFailure;

        public BattleRpcClient(string host, int port, int enemyID, int hp, string json, string appVersion, string dlcVersion, ReauthStatus reauthStatus, int timeoutMilliseconds)
        {
            this.m_Host = host;
            this.m_Port = port;
            this.m_EnemyID = enemyID;
            this.m_Hp = hp;
            this.m_Json = json;
            this.m_AppVersion = appVersion;
            this.m_DlcVersion = dlcVersion;
            this.m_ReauthStatus = reauthStatus;
            this.m_TimeoutMilliseconds = timeoutMilliseconds;
            // The lambdas read the field at each call, so after Begin replaces m_Connection, Rpc
            // and Chat both send over the new connection.
            this.Rpc = new BattleRpcMethods(() => this.m_Connection);
            this.Chat = new ChatClientLogic(() => this.m_Connection);
        }

        public BattleRpcMethods Rpc { get; private set; }

        public ChatClientLogic Chat { get; private set; }

        public MultiplayBattleStartInfo StartInfo { get; private set; }

        /// <summary>
        /// True once the login was answered, a failed reauthentication included (ReauthFailure).
        /// </summary>
        public bool Logined { get; private set; }

        public bool Abort { get; private set; }

        public bool ReauthFailure { get; private set; }

        public bool Connected =>
            ((this.m_Connection != null) && this.m_Connection.Connected);

        /// <summary>
        /// The next login answer is taken as a new start (after a continue or a reauthentication).
        /// </summary>
        public void SetContinue()
        {
            this.m_Continue = true;
        }

        public void Begin()
        {
            // Closing before replacing keeps only one connection open, and the flags reset below
            // let a retried Begin start from a clean login state.
            if (this.m_Connection != null)
            {
                this.m_Connection.Close();
            }
            this.Logined = false;
            this.Abort = false;
            this.ReauthFailure = false;
            this.m_WaitRetry = false;
            this.m_Connection = new RpcConnection(this.m_Host, this.m_Port);
            this.m_Connection.OnReceive = new Action<string, JsonElement>(this.Receive);
            this.m_Connection.Connect();
            // Timed from here, so the login timeout covers connecting and waiting for the answer
            // together.
            this.m_LoginTime.Restart();
            Dictionary<string, object> args = new Dictionary<string, object>();
            // A known session means an earlier auth succeeded: only the session and the continue
            // flag are sent to take it back.
            if (this.m_Session != null)
            {
                args["Session"] = this.m_Session;
                args["Continue"] = this.m_Continue;
                this.m_Connection.Send(MethodId.MultiplayResume, args);
                return;
            }
            args["Json"] = this.m_Json;
            args["AppVersion"] = this.m_AppVersion;
            args["DlcVersion"] = this.m_DlcVersion;
            args["EnemyID"] = this.m_EnemyID;
            args["Hp"] = this.m_Hp;
            // The enum goes out as its number, None as 0 and Reauth as 1.
            args["Reauth"] = (int) this.m_ReauthStatus;
            args["Continue"] = this.m_Continue;
            this.m_Connection.Send(MethodId.MultiplayAuth, args);
        }

        public void Update()
        {
            // Nothing to do before the first Begin, after an abort, or while OnRetry has not
            // answered yet.
            if ((this.m_Connection == null) || this.Abort || this.m_WaitRetry)
            {
                return;
            }
            this.m_Connection.Poll();
            if (this.m_WaitRetry || (this.m_Connection == null))
            {
                return;
            }
            // A connection error is checked before the timeout, so at most one Retry starts per
            // call. Example: with a 10000 ms timeout and no login answer, the first call after
            // 10000 ms have elapsed retries with a TimeoutException.
            if (this.m_Connection.Error != null)
            {
                this.Retry(this.m_Connection.Error);
            }
            else if (!this.Logined && (this.m_LoginTime.ElapsedMilliseconds > this.m_TimeoutMilliseconds))
            {
                this.Retry(new TimeoutException("no login answer from " + this.m_Host + ":" + this.m_Port));
            }
        }

        /// <summary>
        /// On "ApplicationPause" the server is told first that the session is suspended, so that
        /// a later Begin can take it back.
        /// </summary>
        public void Close(string reason)
        {
            if (this.m_Connection == null)
            {
                return;
            }
            if (reason == "ApplicationPause")
            {
                // Sent before the close below, while the connection can still carry it.
                this.m_Connection.Send(MethodId.MultiplaySuspended, null);
            }
            this.m_Connection.Close();
            this.Logined = false;
        }

        private void Retry(Exception ex)
        {
            // From here Update stays idle until the retry callback runs; OnRetry may keep the
            // callback and call it later.
            this.m_Connection.Close();
            this.m_WaitRetry = true;
            Action<bool> retry = delegate (bool again) {
                this.m_WaitRetry = false;
                if (again)
                {
                    this.Begin();
                }
                else
                {
                    this.Abort = true;
                }
            };
            // With no OnRetry handler the client gives up at once and Abort is set.
            if (this.OnRetry != null)
            {
                this.OnRetry(ex, retry);
            }
            else
            {
                retry(false);
            }
        }

        private void Login(MultiplayBattleStartInfo info, string session)
        {
            // A resume answer passes null, so the session from the first auth answer is kept.
            if (session != null)
            {
                this.m_Session = session;
            }
            // Cleared so that a later auth answer while logged in is dropped until SetContinue is
            // called again.
            this.m_Continue = false;
            this.StartInfo = info;
            // Set before OnLogin runs, so the handler already sees Logined true and Update's login
            // timeout no longer applies.
            this.Logined = true;
            if (this.OnLogin != null)
            {
                this.OnLogin(info);
            }
        }

        private void ReauthFailed()
        {
            this.ReauthFailure = true;
            // Logined is set too, which stops Update's login timeout from retrying after a refused
            // reauthentication.
            this.Logined = true;
            if (this.OnMultiplayReauthFailure != null)
            {
                this.OnMultiplayReauthFailure();
            }
        }

        private void Receive(string method, JsonElement args)
        {
            // Dispatches on the method name; names not listed here are ignored.
            switch (method)
            {
                case "MultiplayAuth":
                {
                    AuthResult result = (AuthResult) RpcConnection.Get<int>(args, "Result");
                    // ContinueRequest is handled the same way as Succeed.
                    if ((result == AuthResult.Succeed) || (result == AuthResult.ContinueRequest))
                    {
                        // An auth answer while already logged in is dropped unless SetContinue was
                        // called.
                        if (!this.Logined || this.m_Continue)
                        {
                            this.Login(RpcConnection.Get<MultiplayBattleStartInfo>(args, "StartInfo"), RpcConnection.Get<string>(args, "Session"));
                        }
                    }
                    else if ((result == AuthResult.ReauthFailed) || (result == AuthResult.ReauthCanceled))
                    {
                        this.ReauthFailed();
                    }
                    else
                    {
                        // Any other result ends the client: Update stops polling and OnRetry is
                        // not asked.
                        this.Abort = true;
                        this.m_Connection.Close();
                    }
                    break;
                }
                case "MultiplayResume":
                {
                    ResumeResult result = (ResumeResult) RpcConnection.Get<int>(args, "Result");
                    // Any result other than Failed is taken as a resumed login, whatever Logined
                    // or the continue flag hold.
                    if (result == ResumeResult.Failed)
                    {
                        this.ReauthFailed();
                    }
                    else
                    {
                        this.Login(RpcConnection.Get<MultiplayBattleStartInfo>(args, "StartInfo"), null);
                    }
                    break;
                }
                case "MultiplayBattleAssign":
                    if (this.Rpc.OnMultiplayBattleAssign != null)
                    {
                        // When Get yields null, an empty array is passed instead, so the handler
                        // never gets null for logins or logouts.
                        this.Rpc.OnMultiplayBattleAssign(RpcConnection.Get<MultiplayBattlePlayerLogin[]>(args, "logins") ?? new MultiplayBattlePlayerLogin[0], RpcConnection.Get<int[]>(args, "logouts") ?? new int[0]);
                    }
                    break;
                case "MultiplayBattleQueue":
                    if (this.Rpc.OnMultiplayBattleQueue != null)
                    {
                        this.Rpc.OnMultiplayBattleQueue(RpcConnection.Get<MultiplayBattleQueue[]>(args, "queues") ?? new MultiplayBattleQueue[0]);
                    }
                    break;
                case "MultiplayBattleExitBattle":
                    if (this.Rpc.OnMultiplayBattleExitBattle != null)
                    {
                        // A missing reward becomes a new empty list with hp 0.
                        this.Rpc.OnMultiplayBattleExitBattle(RpcConnection.Get<MultiplayBattleRewardList>(args, "reward") ?? new MultiplayBattleRewardList());
                    }
                    break;
                case "MultiplayBattleExitBattleEscape":
                    if (this.Rpc.OnMultiplayBattleExitBattleEscape != null)
                    {
                        this.Rpc.OnMultiplayBattleExitBattleEscape(RpcConnection.Get<int>(args, "code"));
                    }
                    break;
                case "MultiplayBattleExitBattleLose":
                    if (this.Rpc.OnMultiplayBattleExitBattleLose != null)
                    {
                        this.Rpc.OnMultiplayBattleExitBattleLose(RpcConnection.Get<int>(args, "code"));
                    }
                    break;
                case "MultiplayBattleShowContinue":
                    if (this.Rpc.OnMultiplayBattleShowContinue != null)
                    {
                        this.Rpc.OnMultiplayBattleShowContinue(RpcConnection.Get<int>(args, "code"));
                    }
                    break;
                case "ChatNotifyMessage":
                    // Chat lines go to Chat whether or not it has an OnNewMessage handler;
                    // ChatClientLogic drops null messages.
                    this.Chat.Receive(RpcConnection.Get<ChatMessage>(args, "message"));
                    break;
                case "ChatList":
                    // ReceiveLog accepts a null list and still marks the history as received.
                    this.Chat.ReceiveLog(RpcConnection.Get<ChatMessage[]>(args, "messages"));
                    break;
                case "ChatMaintenanceNotify":
                    if (this.OnMaintenance != null)
                    {
                        this.OnMaintenance(RpcConnection.Get<string>(args, "message"));
                    }
                    break;
            }
        }
    }
}
