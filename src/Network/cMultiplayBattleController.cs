/*
 * Bridges the battle RPC client to the local battle presentation by turning server callbacks into
 * commands on a shared queue. The main controller is kept as a replaced singleton, while bot
 * controllers are created separately. auth builds the client, wires its callbacks and pumps it
 * each frame until login, which enqueues the setup command. After that, a monitor object calls
 * Update every frame to pump the client and time out escape requests. Retire and the retire flag
 * stop all later server callbacks from adding commands, and Initialize must clear that flag before
 * the controller is reused.
 */
namespace Samurai.Network
{
    using Battle;
    using Battle.BattleRpc;
    using Chat;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class cMultiplayBattleController : iMultiplayClientListener
    {
        /// <summary>
        /// Seconds of accumulated Time.deltaTime to wait after an escape request before a local
        /// Escape exit is queued.
        /// </summary>
        private const float RECEIVED_WAIT_TIME = 10f;
        private static cMultiplayBattleController g_instance;
        private string m_ip;
        private int m_port;
        private BattleRpcClient m_client;
        private cMultiplayClientMonitor m_Monitor;
        private int m_clientId;
        /// <summary>
        /// Set by Retire; while true, every server callback here returns without enqueuing
        /// anything.
        /// </summary>
        private bool m_retire;
        /// <summary>
        /// Records that the app was paused while not logged in, so the next resume skips
        /// reauthentication.
        /// </summary>
        private bool m_SuspendedOnLogout;
        /// <summary>
        /// Makes sure a win reward is applied only once per battle, even if the exit callback
        /// arrives twice.
        /// </summary>
        private bool m_rewardAdd;
        private Samurai.App.Common.cEnemyParty m_party;
        private bool m_isEscapeRequest;
        /// <summary>
        /// Reset by each setup, queue or escape-exit callback; grows only while an escape request
        /// is pending.
        /// </summary>
        private float m_NoneReceivedTime;
        private int m_botIndex;
        public Action OnSuspendedReauthFailure;
        public Action<Action<bool>> OnRetry;
        /// <summary>
        /// Battle commands for the presentation layer; this class enqueues them and, in Retire,
        /// clears them.
        /// </summary>
        private Queue<Samurai.App.Battle.cBattleRemote.cCommand> m_CommandQueue;

        public cMultiplayBattleController(int _botIndex = -1)
        {
            this.m_CommandQueue = new Queue<Samurai.App.Battle.cBattleRemote.cCommand>();
            // The parameter overwrites this at once below, so a default-constructed controller is
            // a player controller (-1).
            this.m_botIndex = -1;
            this.OnSuspendedReauthFailure = () => {
            };
            this.OnRetry = (retry) => {
            };
            this.m_botIndex = _botIndex;
            // A bot has no UI, so it always accepts a retry; a player controller asks through a
            // connection-error dialog instead.
            if (this.m_botIndex >= 0)
            {
                this.OnRetry = retry => retry.Invoke(true);
            }
            else
            {
                this.OnRetry = retry => this.popupRetryReturnDialog(retry);
            }
            return;
        }

        /// <summary>
        /// Replaces any existing main controller by logging it out and destroying it first, so only
        /// one main instance and monitor stay active.
        /// </summary>
        public static cMultiplayBattleController Generate()
        {
            if (g_instance != null)
            {
                g_instance.logout();
                g_instance.Destroy();
                g_instance = null;
            }
            g_instance = new cMultiplayBattleController(-1);
            g_instance.createMonitor();
            return g_instance;
        }

        /// <summary>
        /// Bots are not stored in the singleton, so the caller owns them. Their monitor name
        /// carries the bot index, so it does not collide with the main monitor.
        /// </summary>
        public static cMultiplayBattleController GenerateBot(int botIndex)
        {
            cMultiplayBattleController controller = new cMultiplayBattleController(botIndex);
            controller.createMonitor();
            return controller;
        }

        public static cMultiplayBattleController GetInstance() => 
            g_instance;

        public bool IsAbort { get; private set; }

        /// <summary>
        /// Marks the client as continuing, restarts it and pumps it once per frame until logged in.
        /// Unlike auth, this loop does not stop on Abort.
        /// </summary>
        private IEnumerator _continue(Action callback)
        {
            this.m_client.SetContinue();
            this.m_client.Begin();
            while (!this.m_client.Logined)
            {
                this.m_client.Update();
                yield return null;
            }
            if (this.m_client.ReauthFailure)
            {
                this.OnSuspendedReauthFailure();
                yield break;
            }
            callback();
        }

        /// <summary>
        /// Coroutine that creates the client and hooks every server callback before calling Begin,
        /// so no early message is missed. It then pumps the client once per frame. The loop ends on
        /// login, on abort, or when Destroy sets the client to null, and the result callback runs
        /// only if the client survived and did not abort.
        /// </summary>
        public IEnumerator auth(string host, int port, int enemyID, int hp, string json, Action<Battle.BattleRpc.MultiplayFieldEnemyUnit> resultCallback)
        {
            this.m_client = new BattleRpcClient(host, port, enemyID, hp, json, cRevision.AppVersion, cNetworkManager.GetInstance().DlcVersion, Battle.BattleRpc.ReauthStatus.None, 0x2710);
            string title = Samurai.App.Text.Get("MultiMaintenanceTitle");
            this.m_client.OnMaintenance = x => this.popupMaintenance(title, x);
            this.m_client.Rpc.OnMultiplayBattleExitBattle = new Action<Battle.BattleRpc.MultiplayBattleRewardList>(this.OnMultiplayBattleExitBattle);
            this.m_client.Rpc.OnMultiplayBattleExitBattleEscape = new Action<int>(this.OnMultiplayBattleExitBattleEscape);
            this.m_client.Rpc.OnMultiplayBattleExitBattleLose = new Action<int>(this.OnMultiplayBattleExitBattleLose);
            this.m_client.Rpc.OnMultiplayBattleQueue = new Action<Battle.BattleRpc.MultiplayBattleQueue[]>(this.OnMultiplayBattleQueue);
            this.m_client.Rpc.OnMultiplayBattleAssign = new Action<Battle.BattleRpc.MultiplayBattlePlayerLogin[], int[]>(this.OnMultiplayBattleAssign);
            this.m_client.OnMultiplayReauthFailure = new Action(this.OnMultiplayReauthFailure);
            // The first connection failure retries silently. That handler then replaces itself, so
            // every later failure goes through this.OnRetry, read at call time so that later
            // reassignments of OnRetry take effect.
            this.m_client.OnRetry = delegate (Exception ex1, Action<bool> retry1) {
                retry1(true);
                this.m_client.OnRetry = delegate (Exception ex2, Action<bool> retry2) {
                    this.OnRetry(retry2);
                };
            };
            // On login the server's start info becomes a setup command on the queue.
            this.m_client.OnLogin = new Action<Battle.BattleRpc.MultiplayBattleStartInfo>(this.GenerateBattleStartInfo);
            this.m_client.Begin();
            this.m_ip = host;
            this.m_port = port;
            while ((this.m_client != null) && !this.m_client.Logined && !this.m_client.Abort)
            {
                this.m_client.Update();
                yield return null;
            }
            if ((this.m_client != null) && !this.m_client.Abort)
            {
                resultCallback(this.m_client.StartInfo.FieldEnemyUnit);
            }
        }

        public Chat.ChatClientLogic ChatLogic() => 
            ((this.m_client != null) ? this.m_client.Chat : null);

        /// <summary>
        /// Reuses a monitor object with the same name if one exists, and marks a new one to survive
        /// scene loads. Setting Listener here points an existing monitor at this controller.
        /// </summary>
        private void createMonitor()
        {
            GameObject obj2 = GameObject.Find(this.MonitorName);
            if (obj2 == null)
            {
                obj2 = new GameObject(this.MonitorName);
                UnityEngine.Object.DontDestroyOnLoad(obj2);
            }
            this.m_Monitor = obj2.GetComponent<cMultiplayClientMonitor>();
            if (this.m_Monitor == null)
            {
                this.m_Monitor = obj2.AddComponent<cMultiplayClientMonitor>();
            }
            this.m_Monitor.Listener = this;
            return;
        }

        private void deleteMonitor()
        {
            GameObject obj2 = GameObject.Find(this.MonitorName);
            if (obj2 != null)
            {
                // Object.Destroy is deferred, so the object is deactivated first to stop its
                // Update from running this controller again before removal.
                obj2.SetActive(false);
                UnityEngine.Object.Destroy(obj2);
            }
            return;
        }

        /// <summary>
        /// Removes the monitor and drops the client reference without closing it; call logout first
        /// to close the connection, as ApplicationQuit does.
        /// </summary>
        public void Destroy()
        {
            this.deleteMonitor();
            if (this.m_client != null)
            {
                this.m_client = null;
            }
            if (g_instance == this)
            {
                g_instance = null;
            }
            return;
        }

        public Battle.BattleRpc.MultiplayBattleStartInfo StartInfo() => 
            this.m_client.StartInfo;

        /// <summary>
        /// Waits for the maintenance dialog to close, then tears down the controller and aborts the
        /// game.
        /// </summary>
        private IEnumerator MaintenanceDialog(string title, string text)
        {
            Samurai.App.cGameManager gmng = Samurai.App.cGameManager.GetInstance();
            gmng.GenericUI.ShowReturnDialog(title, text);
            while (gmng.GenericUI.IsShowDialog)
            {
                yield return null;
            }
            this.Abort();
        }

        /// <summary>
        /// Clears the retire and reward guards so a reused controller accepts server callbacks and
        /// can apply a reward again.
        /// </summary>
        public void Initialize()
        {
            this.m_retire = false;
            this.m_rewardAdd = false;
            return;
        }

        public void logout()
        {
            if ((this.m_client != null) && this.m_client.Connected)
            {
                this.m_client.Close("logout");
            }
            return;
        }

        /// <summary>
        /// While a dialog has set IsAbort, the client is no longer pumped. Example of the escape
        /// timeout: at about 0.0167 s per frame, roughly 600 frames without a server message pass
        /// before the local Escape exit is queued.
        /// </summary>
        public void Update()
        {
            if (this.IsAbort)
            {
                return;
            }
            if (this.m_client != null)
            {
                this.m_client.Update();
                if (this.m_isEscapeRequest)
                {
                    this.m_NoneReceivedTime += Time.deltaTime;
                    if (this.m_isEscapeRequest && (this.m_NoneReceivedTime > RECEIVED_WAIT_TIME))
                    {
                        this.OnMultiplayBattleExitBattleEscape(0);
                        this.m_NoneReceivedTime = 0f;
                        this.m_isEscapeRequest = false;
                    }
                }
            }
        }

        /// <summary>
        /// Converts server start info into one setup command. PlayerCondition is indexed in
        /// parallel with logins, so it needs at least as many entries as logins.
        /// </summary>
        private void GenerateBattleStartInfo(Battle.BattleRpc.MultiplayBattleStartInfo info)
        {
            Samurai.App.Battle.cBattleRemote.cCommand.cSetupInfo setupInfo = new Samurai.App.Battle.cBattleRemote.cCommand.cSetupInfo();
            cMultiplayFieldController controller = cMultiplayFieldController.GetInstance();
            if (controller != null)
            {
                // Aligns the field controller's time count with the server's tick value before the
                // battle starts.
                controller.syncTimecount(info.nowTicks);
            }
            int playerCount = info.logins.Length;
            Samurai.App.Battle.cBattleRemote.cCommand.cPlayerInfo[] players = new Samurai.App.Battle.cBattleRemote.cCommand.cPlayerInfo[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                ArrayList statusList = new ArrayList();
                string str = string.Empty;
                for (int j = 0; j < info.PlayerCondition[i].BattleStatus.Length; j++)
                {
                    Samurai.App.Common.cBattleStatus status = new Samurai.App.Common.cBattleStatus((Samurai.App.Common.eBattleStatus) info.PlayerCondition[i].BattleStatus[j].id, info.PlayerCondition[i].BattleStatus[j].param, 0x3e7, str, false, Samurai.App.Common.eElement.None, Samurai.App.Common.eSex.None, false, false, false, Samurai.App.Common.eTimingSkillEffectEnd.None, null);
                    statusList.Add(status);
                }
                players[i] = new Samurai.App.Battle.cBattleRemote.cCommand.cPlayerInfo((Samurai.App.Common.eKunoichi) info.logins[i].Kunoichi, info.logins[i].PlayerIntId, info.logins[i].Name.ToString(), info.logins[i].Hp, info.logins[i].HpMax, info.logins[i].TotalPower, statusList);
            }
            setupInfo.m_Players = players;
            int enemyCount = info.EnemyCondition.Length;
            Samurai.App.Battle.cBattleRemote.cCommand.cEnemyInfo[] enemies = new Samurai.App.Battle.cBattleRemote.cCommand.cEnemyInfo[enemyCount];
            setupInfo.m_ExistEnemy = 0u;
            for (int i = 0; i < enemyCount; i++)
            {
                ArrayList statusList = new ArrayList();
                string str = string.Empty;
                for (int j = 0; j < info.EnemyCondition[i].BattleStatus.Length; j++)
                {
                    Samurai.App.Common.cBattleStatus status = new Samurai.App.Common.cBattleStatus((Samurai.App.Common.eBattleStatus) info.EnemyCondition[i].BattleStatus[j].id, info.EnemyCondition[i].BattleStatus[j].param, 0x3e7, str, false, Samurai.App.Common.eElement.None, Samurai.App.Common.eSex.None, false, false, false, Samurai.App.Common.eTimingSkillEffectEnd.None, null);
                    statusList.Add(status);
                }
                int point = info.EnemyCondition[i].point;
                // Builds a bitmask of living enemies by position. For example, point 3 with HP
                // above 0 sets bit value 8, and point 35 maps to the same bit because the shift is
                // masked to 0..31.
                if (info.EnemyCondition[i].HP > 0)
                {
                    setupInfo.m_ExistEnemy |= 1u << (point & 31);
                }
                enemies[i] = new Samurai.App.Battle.cBattleRemote.cCommand.cEnemyInfo(info.EnemyCondition[i].point, info.EnemyCondition[i].HP, info.EnemyCondition[i].isDown, statusList);
            }
            setupInfo.m_Enemys = enemies;
            this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createSetupBattle(setupInfo));
            // The start info counts as a server message, which resets the escape timeout.
            this.m_NoneReceivedTime = 0f;
        }

        /// <summary>
        /// Players who left are removed before the idle command and new players are added after it,
        /// so removals and additions run in that order on the presentation side.
        /// </summary>
        private void OnMultiplayBattleAssign(Battle.BattleRpc.MultiplayBattlePlayerLogin[] logins, int[] logouts)
        {
            int[] numArray;
            int num;
            int num2;
            ArrayList list;
            string str;
            int num4;
            Samurai.App.Common.cBattleStatus status;
            if (!this.m_retire)
            {
                numArray = logouts;
                num = 0;
                while (num < numArray.Length)
                {
                    this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createDeleteKunoichi(numArray[num]));
                    num++;
                }
                this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createIdle(1f));
                num2 = 0;
                while (num2 < logins.Length)
                {
                    list = new ArrayList();
                    str = string.Empty;
                    for (num4 = 0; num4 < logins[num2].BattleStatus.Length; num4++)
                    {
                        status = new Samurai.App.Common.cBattleStatus((Samurai.App.Common.eBattleStatus) logins[num2].BattleStatus[num4].id, logins[num2].BattleStatus[num4].param, 0x3e7, str, false, Samurai.App.Common.eElement.None, Samurai.App.Common.eSex.None, false, false, false, Samurai.App.Common.eTimingSkillEffectEnd.None, null);
                        list.Add(status);
                    }
                    this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createAddKunoichi((Samurai.App.Common.eKunoichi) logins[num2].Kunoichi, logins[num2].PlayerIntId, logins[num2].Name.ToString(), logins[num2].Hp, logins[num2].HpMax, logins[num2].TotalPower, list));
                    num2++;
                }
            }
            return;
        }

        /// <summary>
        /// Maps each reward byte to an entry of the current party's reward list, so party must be
        /// set before this callback. Out-of-range indexes are skipped and do not advance the slot.
        /// Example: bytes [0,5,2] with three party rewards fill slots 0 and 1 with entries 0 and 2.
        /// </summary>
        private void OnMultiplayBattleExitBattle(Battle.BattleRpc.MultiplayBattleRewardList reward)
        {
            if (!this.m_retire && !this.m_rewardAdd)
            {
                this.m_rewardAdd = true;
                Samurai.App.Field.cRewardList rewards = this.party.RewardList;
                Samurai.App.Field.cRewardList list2 = new Samurai.App.Field.cRewardList(reward.reward.Length);
                int index = 0;
                foreach (byte num2 in reward.reward)
                {
                    if ((num2 >= 0) && (num2 < rewards.Count))
                    {
                        Samurai.App.Field.sReward reward2 = rewards.Get(num2);
                        list2.Set(index, reward2);
                        index++;
                    }
                }
                this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createExitBattle(Samurai.App.Field.eBattleResult.Win, list2));
                // Stores the result and HP in the shared field data for player controllers only;
                // AddReward skips bots.
                this.AddReward(reward);
            }
            return;
        }

        /// <summary>
        /// Public so Update can synthesize this exit when the server stays silent. It also clears
        /// the escape timeout state, so a later real server escape does not queue a second timeout
        /// exit.
        /// </summary>
        public void OnMultiplayBattleExitBattleEscape(int val)
        {
            if (!this.m_retire)
            {
                Samurai.App.Field.cRewardList rewardList = new Samurai.App.Field.cRewardList(0);
                this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createExitBattle(Samurai.App.Field.eBattleResult.Escape, rewardList));
                this.m_NoneReceivedTime = 0f;
                this.m_isEscapeRequest = false;
            }
            return;
        }

        /// <summary>
        /// Turns each server action into a play command with per-target feedback. Entries with
        /// actionId 0 are skipped, and so are player entries whose actionId lies in the inclusive
        /// range 0x29b..0x2bb. The timeout timer is reset once per batch, even if every entry was
        /// skipped.
        /// </summary>
        private void OnMultiplayBattleQueue(Battle.BattleRpc.MultiplayBattleQueue[] queues)
        {
            bool[] flagArray3;
            bool[] flagArray4;
            bool[] flagArray5;
            bool[] flagArray6;
            bool[] flagArray7;
            int[] numArray;
            int[] numArray2;
            Samurai.App.Common.eSamurai[] eSamuraiArray;
            Samurai.App.Common.eSamuraiSkill[] eSkillArray;
            int num;
            string str;
            ArrayList list;
            int num2;
            Samurai.App.Common.cBattleStatus status;
            ArrayList list2;
            int num3;
            ArrayList list3;
            int num4;
            Samurai.App.Common.cBattleStatus status2;
            Samurai.App.Battle.cBattleRemote.cCommand.cFeedback feedback;
            if (!this.m_retire)
            {
                Debug.Log("OnMultiplayBattleQueue");
                foreach (Battle.BattleRpc.MultiplayBattleQueue queue in queues)
                {
                    if (queue.actionId != 0)
                    {
                        if (!queue.isPlayer || ((queue.actionId < 0x29b) || (queue.actionId > 0x2bb)))
                        {
                            Debug.Log("queue : " + queue);
                            for (num = 0; num < queue.Condition.Length; num++)
                            {
                                Debug.Log("queue.condition[" + num + "] : " + queue.Condition[num]);
                            }
                            // Each per-target array holds five slots indexed by condition, so the
                            // code relies on at most five conditions per queue entry. Slots
                            // without a condition stay disabled.
                            flagArray3 = new bool[] { false, false, false, false, false };
                            flagArray4 = new bool[5];
                            flagArray5 = new bool[5];
                            flagArray6 = new bool[5];
                            flagArray7 = new bool[5];
                            numArray = new int[5];
                            numArray2 = new int[5];
                            eSamuraiArray = new Samurai.App.Common.eSamurai[5];
                            eSkillArray = new Samurai.App.Common.eSamuraiSkill[5];
                            for (num = 0; num < queue.Condition.Length; num++)
                            {
                                flagArray3[num] = true;
                                numArray[num] = queue.Condition[num].AfterHP;
                                flagArray6[num] = queue.Condition[num].Critical;
                                flagArray5[num] = queue.Condition[num].ElementCritical;
                                numArray2[num] = queue.Condition[num].targetIndex;
                                flagArray7[num] = queue.Condition[num].SupportHit;
                                eSamuraiArray[num] = (Samurai.App.Common.eSamurai) queue.Condition[num].SkillSamurai;
                                eSkillArray[num] = (Samurai.App.Common.eSamuraiSkill) queue.Condition[num].SkillID;
                                if (queue.isCounter)
                                {
                                    // A counter always counts as a hit, whatever the condition's
                                    // Hit flag says.
                                    flagArray4[num] = true;
                                    continue;
                                }
                                flagArray4[num] = queue.Condition[num].Hit;
                            }
                            str = string.Empty;
                            list = new ArrayList();
                            for (num2 = 0; num2 < queue.ConditionExecutor.BattleStatus.Length; num2++)
                            {
                                status = new Samurai.App.Common.cBattleStatus((Samurai.App.Common.eBattleStatus) queue.ConditionExecutor.BattleStatus[num2].id, queue.ConditionExecutor.BattleStatus[num2].param, 0x3e7, str, false, Samurai.App.Common.eElement.None, Samurai.App.Common.eSex.None, false, false, false, Samurai.App.Common.eTimingSkillEffectEnd.None, null);
                                list.Add(status);
                            }
                            // One status list per target, in condition order, alongside the
                            // executor's own status list.
                            list2 = new ArrayList();
                            for (num3 = 0; num3 < queue.Condition.Length; num3++)
                            {
                                list3 = new ArrayList();
                                for (num4 = 0; num4 < queue.Condition[num3].BattleStatus.Length; num4++)
                                {
                                    status2 = new Samurai.App.Common.cBattleStatus((Samurai.App.Common.eBattleStatus) queue.Condition[num3].BattleStatus[num4].id, queue.Condition[num3].BattleStatus[num4].param, 0x3e7, str, false, Samurai.App.Common.eElement.None, Samurai.App.Common.eSex.None, false, false, false, Samurai.App.Common.eTimingSkillEffectEnd.None, null);
                                    list3.Add(status2);
                                }
                                list2.Add(list3);
                            }
                            feedback = new Samurai.App.Battle.cBattleRemote.cCommand.cFeedback {
                                m_Counter = queue.isCounter,
                                m_Enable = flagArray3,
                                m_Hit = flagArray4,
                                m_ElementCritical = flagArray5,
                                m_Critical = flagArray6,
                                m_Damage = numArray,
                                m_Target = numArray2,
                                m_SupportHit = flagArray7,
                                m_SkillSamurai = eSamuraiArray,
                                m_SkillID = eSkillArray,
                                m_AfterHPExecutor = queue.ConditionExecutor.AfterHP,
                                m_Poison = queue.ConditionExecutor.Poison,
                                m_ExecutorBattleStatus = list,
                                m_BattleStatus = list2
                            };
                            // Player KunoichiAttack becomes a kunoichi attack command, other
                            // player actions become samurai commands, and non-player entries
                            // become enemy commands. All of them use the first condition's target
                            // as the main target.
                            if (queue.isPlayer)
                            {
                                Samurai.App.Common.eCommandAction actionId = (Samurai.App.Common.eCommandAction) queue.actionId;
                                if (actionId == Samurai.App.Common.eCommandAction.KunoichiAttack)
                                {
                                    this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createPlayKunoichiAttack(queue.actorIndexInt, queue.Condition[0].targetIndex, feedback));
                                }
                                else
                                {
                                    this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createPlaySamuraiCommand((Samurai.App.Common.eCommandAction) queue.actionId, queue.actorIndexInt, queue.Condition[0].targetIndex, (Samurai.App.Common.eSamurai) queue.samuraiIndex, (Samurai.App.Common.eWeapon) queue.weaponIndex, (Samurai.App.Common.eSamuraiSkill) queue.skillIndex, feedback));
                                }
                            }
                            else
                            {
                                this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createPlayEnemyCommand((Samurai.App.Common.eEnemyAction) queue.actionId, queue.actorIndexInt, queue.Condition[0].targetIndex, feedback));
                            }
                        }
                    }
                }
                this.m_NoneReceivedTime = 0f;
            }
            return;
        }

        /// <summary>
        /// After a failed reauthentication, every further retry request is answered with false and
        /// the battle ends as a loss with no rewards.
        /// </summary>
        private void OnMultiplayReauthFailure()
        {
            this.OnRetry = callback => callback.Invoke(false);
            this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createExitBattle(Samurai.App.Field.eBattleResult.Lose, new Samurai.App.Field.cRewardList(0)));
            return;
        }

        private void popupRetryReturnDialog(Action<bool> callback)
        {
            string titile = Samurai.App.Text.Get("MultiBattleDlgTitleConnectionError");
            string text = Samurai.App.Text.Get("MultiBattleDlgTextConnectionError");
            this.popupYesNoRaw(titile, text, callback);
        }

        private void popupYesNo(string title, string text, Action<bool> callback)
        {
            // If the text lookup returns null, the given string is shown as-is.
            string titleText = Samurai.App.Text.Get(title) ?? title;
            string str2 = Samurai.App.Text.Get(text) ?? text;
            this.popupYesNoRaw(titleText, str2, callback);
        }

        /// <summary>
        /// IsAbort stops Update from pumping the client while the dialog is open. On close, the
        /// listener receives the negated dialog result, later retries are forced to false, and the
        /// controller aborts.
        /// </summary>
        private void popupYesNoRaw(string title, string text, Action<bool> callback)
        {
            this.IsAbort = true;
            Samurai.App.cGameManager.GetInstance().GenericUI.ShowCommonDialog(title, text, Samurai.App.Generic.cPrefabControllerGenericCommonDialog.eType.Ok, delegate (bool retry) {
                callback(!retry);
                this.OnRetry = _callback => _callback(false);
                this.Abort();
            });
        }

        private void popupMaintenance(string title, string text)
        {
            Samurai.App.cGameManager.StartCoroutine(this.MaintenanceDialog(title, text));
        }

        /// <summary>
        /// These request wrappers send straight through the client, so auth must have created it
        /// first.
        /// </summary>
        public void RequestBattleItemUse(int itemCategory, uint itemId)
        {
            this.m_client.Rpc.MultiplayBattleItemUse(itemCategory, itemId);
        }

        public void RequestChatList(long index)
        {
            this.m_client.Rpc.ChatList(index);
        }

        public void RequestMultiplayBattleAssignTarget(byte target)
        {
            this.m_client.Rpc.MultiplayBattleAssignTarget(target);
        }

        public void RequestMultiplayBattleContinue(bool is_continue)
        {
            // Only a positive answer marks the client as continuing; both answers are sent to the
            // server.
            if (is_continue)
            {
                this.m_client.SetContinue();
            }
            this.m_client.Rpc.MultiplayContinue(is_continue);
        }

        public void RequestMultiplayBattleEscape()
        {
            this.m_client.Rpc.MultiplayBattleEscape();
            // Starts the escape timeout that Update checks against RECEIVED_WAIT_TIME.
            this.m_isEscapeRequest = true;
        }

        public void RequestMultiplayBattleExecSamuraiCommandOverallForAlly(ushort command, ushort samurai, ushort weapon, ushort skill)
        {
            MultiplayBattleActionInfo actionInfo = new MultiplayBattleActionInfo {
                samurai = samurai,
                weapon = weapon,
                skill = skill
            };
            this.m_client.Rpc.MultiplayBattleExecSamuraiCommandOverallForAlly(command, actionInfo);
        }

        public void RequestMultiplayBattleExecSamuraiCommandOverallForEnemy(ushort command, ushort samurai, ushort weapon, ushort skill)
        {
            MultiplayBattleActionInfo actionInfo = new MultiplayBattleActionInfo {
                samurai = samurai,
                weapon = weapon,
                skill = skill
            };
            this.m_client.Rpc.MultiplayBattleExecSamuraiCommandOverallForEnemy(command, actionInfo);
        }

        public void RequestMultiplayBattleExecSamuraiCommandSimpleForAlly(ushort command, int target, ushort samurai, ushort weapon, ushort skill)
        {
            MultiplayBattleActionInfo actionInfo = new MultiplayBattleActionInfo {
                samurai = samurai,
                weapon = weapon,
                skill = skill
            };
            this.m_client.Rpc.MultiplayBattleExecSamuraiCommandSimpleForAlly(command, target, actionInfo);
        }

        public void RequestMultiplayBattleExecSamuraiCommandSimpleForEnemy(ushort command, byte target, ushort samurai, ushort weapon, ushort skill)
        {
            MultiplayBattleActionInfo actionInfo = new MultiplayBattleActionInfo {
                samurai = samurai,
                weapon = weapon,
                skill = skill
            };
            this.m_client.Rpc.MultiplayBattleExecSamuraiCommandSimpleForEnemy(command, target, actionInfo);
        }

        /// <summary>
        /// Restarts the existing client and pumps it per frame until it logs in or the controller
        /// is destroyed.
        /// </summary>
        private IEnumerator reauth()
        {
            this.m_client.Begin();
            while (this.m_client != null)
            {
                if (this.m_client.Logined)
                {
                    break;
                }
                this.m_client.Update();
                yield return null;
            }
        }

        /// <summary>
        /// On pause, a logged-in client is closed. If it is not logged in, the flag makes the next
        /// resume skip reauthentication. On resume, reauth runs unless that flag is set, and the
        /// flag is always cleared afterwards.
        /// </summary>
        public IEnumerator ApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                if (!this.m_SuspendedOnLogout)
                {
                    yield return Samurai.App.cGameManager.StartCoroutine(this.reauth());
                    if (this.m_client.ReauthFailure)
                    {
                        this.OnSuspendedReauthFailure();
                    }
                }
                this.m_SuspendedOnLogout = false;
            }
            else if (this.m_client.Logined)
            {
                this.m_client.Close("ApplicationPause");
            }
            else
            {
                this.m_SuspendedOnLogout = true;
            }
        }

        public void ApplicationQuit()
        {
            this.logout();
            this.Destroy();
        }

        /// <summary>
        /// Order matters here: the queue is cleared, then a continue prompt is queued while
        /// m_retire is still false, and only then does the flag block every later callback.
        /// </summary>
        public void Retire()
        {
            this.CommandQueue.Clear();
            this.MultiplayBattleExitBattleLose();
            this.m_retire = true;
            return;
        }

        /// <summary>
        /// A loss reported by the server shows the continue prompt rather than a direct exit.
        /// </summary>
        private void OnMultiplayBattleExitBattleLose(int code)
        {
            this.MultiplayBattleExitBattleLose();
        }

        private void OnMultiplayBattleShowContinue(int val)
        {
            this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createShowContinue());
        }

        private void MultiplayBattleExitBattleLose()
        {
            if (!this.m_retire)
            {
                this.CommandQueue.Enqueue(Samurai.App.Battle.cBattleRemote.cCommand.createShowContinue());
            }
        }

        private void AddReward(Battle.BattleRpc.MultiplayBattleRewardList reward)
        {
            if (this.m_botIndex < 0)
            {
                Samurai.App.cGameManager instance = Samurai.App.cGameManager.GetInstance();
                instance.ParamManager.MultiplayFieldData.AddBattleResult(reward);
                instance.ParamManager.MultiplayFieldData.hp = reward.hp;
                instance.ParamManager.MultiplayFieldData.hp = reward.hp;
            }
        }

        /// <summary>
        /// Closes the field connection, logs out and destroys this controller, then aborts the game
        /// as a whole.
        /// </summary>
        private void Abort()
        {
            cMultiplayFieldController controller = cMultiplayFieldController.GetInstance();
            if (controller != null)
            {
                controller.TcpClose();
            }
            this.ApplicationQuit();
            Samurai.App.cGameManager.Abort();
        }

        public string ip =>
            this.m_ip;

        public int port =>
            this.m_port;

        public bool isLogin =>
            ((this.m_client != null) && this.m_client.Logined);

        public Samurai.App.Common.cEnemyParty party
        {
            get => 
                this.m_party;
            set => 
                this.m_party = value;
        }

        public Queue<Samurai.App.Battle.cBattleRemote.cCommand> CommandQueue =>
            this.m_CommandQueue;

        /// <summary>
        /// Example: bot index -1 gives "Multiplay:BattleControllerMonitor", and bot index 2 gives
        /// "Multiplay:BattleControllerMonitor(bot2)".
        /// </summary>
        private string MonitorName =>
            string.Format("Multiplay:BattleControllerMonitor{0}", (this.m_botIndex < 0) ? string.Empty : string.Format("(bot{0})", this.m_botIndex));

        /// <summary>
        /// Reads the field controller's count, or 0 when no field controller exists.
        /// </summary>
        public int questTimeCount
        {
            get
            {
                cMultiplayFieldController controller = cMultiplayFieldController.GetInstance();
                return ((controller == null) ? 0 : controller.questTimeCount);
            }
        }
    }
}
