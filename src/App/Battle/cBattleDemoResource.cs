/*
 * Collects and loads the battle demo prefabs needed for a battle, plus the shared actor-setting
 * resources each demo points to. The first load overload builds the name list on a cThread from
 * the deck, kunoichi, enemies and numbered text keys. The second overload builds it directly from
 * the PvP main. Both overloads group names into per-directory lists with getList, then load each
 * bundle directory and fill m_DemoResource. loadDemoData fetches one more demo on demand. Each
 * prefab's CommonActorSettingName is loaded at most once into m_CommonResource by
 * LoadBattleDemoCommonSettingsPreLoad, with m_loadCounter capping and awaiting those loads.
 * release clears the demos, and also the settings unless asked to keep them.
 */
namespace Samurai.App.Battle
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using Samurai.SDebug;
    using Samurai.ThreeD;
    using Samurai.App.Common;

    /////////////////////////////////////////////////////////////////////////
    //! バトル開始・終了時にロードが必要なリソースの管理クラス
    /////////////////////////////////////////////////////////////////////////
    public class cBattleDemoResource
    {
        // バトルデモ
        private const string COMMON_BATTLEDEMO_KEY = "BattleDemo";
        // バトル開始（通常）
        private const string BATTLE_START_FMT = "BattleStart{0:000}";
        /// <summary>
        /// Inclusive range of battle-start groups. The normal or wave base is formatted with each
        /// index, then gets a three-digit counter; for example, index 2 becomes
        /// "PreloadBattleDemoBattleStartNormal2_001". That is a text key whose Text.Get value is
        /// the demo name.
        /// </summary>
        private const int BATTLE_START_INDEX_ST = 1;
        private const int BATTLE_START_INDEX_END = 4;
        /// <summary>
        /// The {0} takes the group index, and the trailing underscore lets the caller append the
        /// counter.
        /// </summary>
        public const string BATTLE_START_BASE_NORMAL = "PreloadBattleDemoBattleStartNormal{0}_";
        public const string BATTLE_START_BASE_WAVE = "PreloadBattleDemoBattleStartWave{0}_";
        // バトルPickup
        private const string BATTLE_PICKUP_KEY_FORMAT = "PreloadBattleDemoBattleStartPickup{0}_001";
        // インターミッション(クノイチ別)（通常）
        private const string BATTLE_INTERMISSION_KEY_FORMAT = "PreloadBattleDemoKunoichi_Intermission{{0:00}}_{0:000}";
        // バトル終了（技演出後の終了）
        private const string BATTLE_ATTACK_FINISH_KEY_BASE = "PreloadBattleDemoAttackFinish_";

        // 技コマンド名
        private const string COMMAND_ACTION_LABEL_FMT = "CommandAction{0:0000}";        // LB.xlsx内のラベル
        // 敵の行動
        private const string ENEMY_ACTION_LABEL_FMT = "EnemyAction{0:0000}";                   // LB.xlsx内のラベル
        /// <summary>
        /// Text label passed through to cBattleDemo.exchangeBattleDemoConfuseActionName together
        /// with the enemy's figure and weapon.
        /// </summary>
        private const string ENEMY_CONFUSE_ACTION_LABEL = "EnemyAttackConfuse";       // LB.xlsx内のラベル
        // スリップ
        public const string SLIPDOWN_SAMURAI = "SamuraiAttack_SlipDown";
        /// <summary>
        /// These slip and fear names also appear as literals in the common name lists below, so
        /// they are loaded with them.
        /// </summary>
        public const string SLIPDOWN_ENEMY = "EnemyAttack_SlipDown";
        // 逃亡
        public const string EXIT_BY_FEAR_SAMURAI = "SamuraiFear001";
        public const string EXIT_BY_FEAR_ENEMY = "EnemyFear001";


        /// <summary>
        /// Demo names added to every non-PvP battle before any battle-specific name; a name
        /// containing '/' would be routed to a subdirectory by getList.
        /// </summary>
        public static readonly string[] C0MMON_DEMO_NAMES = new[]{
            "AllOutAttackSamurai_001", "AllOutAttackSamurai_002", "AllOutAttackSamurai_003","AllOutAttackSamurai_004", "AllOutAttackSamurai_005","AllOutAttackSamurai_006", // 全体攻撃の侍演出
            "KunoichiCommandEnd", "KunoichiCommandFade",          // 忍チェンジ
            "SamuraiLargeAttackWideStart001",                     // バトル開始技演出(見せ場)
            "KunoichiCommand001", "KunoichiCommand002",           // 忍のセリフ
            "BattleContinue001", "BattleContinue002", "BattleContinue003", 
            "BattleContinue004", "BattleContinue005",              // 勝利→続ける
            "SamuraiInterceptHit001",                             // 侍の攻撃をガード
            "EnemyReturn001", "EnemyReturn002",                   // 侍がガード(迎撃含む)して敵が逃げる演出 
            "SamuraiAttack_SlipDown", "EnemyAttack_SlipDown",     // 強制スリップダウン
            "SamuraiFear001", "EnemyFear001",                     // 強制的に逃亡させる処理(忍話などの特殊な遷移)
        };

        /// <summary>
        /// PvP counterpart of the common list; the PvP load puts these ahead of the side-specific
        /// names when grouping.
        /// </summary>
        public static readonly string[] C0MMON_DEMO_NAMES_PVP = new[]
        {
            "BattleStartPvp001", // バトル開始
            "SamuraiLargeAttackWideStart001",                     // バトル開始技演出(見せ場)
            "BattleContinue001", "BattleContinue002", "BattleContinue003", 
            "BattleContinue004", "BattleContinue005",              // 勝利→続ける
            "SamuraiInterceptHit001",                             // 侍の攻撃をガード
            "EnemyReturn001", "EnemyReturn002",                   // 侍がガード(迎撃含む)して敵が逃げる演出 
            "KunoichiImmobile",                                 // バトル終了で两都移動中に忍が石化
            "SamuraiAttack_SlipDown", 
            "SamuraiFear001", 
        };
        
        // クノイチ別
        public static readonly string[] C0MMON_KUNOICHI_DEMO_NAMES = new []
        {
            "AllOutAttack_{0:000}", "KunoichiAttack{0:000}", "Kunoichi_Win{0:000}", 
            "Kunoichi_Lose{0:000}", "KunoichiSpecialInstruction{0:000}", "KunoichiHardAttack{0:000}",
            "KunoichiNAttack{0:000}", "KunoichiRetreat{0:000}", "KunoichiWakeSamurai{0:000}", "KunoichiProtectSamurai{0:000}"
        };

        /// バトル開始技演出
        #region Battle_Start_Action
        public static string getCommandActionName(eCommandAction id)
        {
            // The enum value is zero-padded to four digits, so id 12 gives the label
            // "CommandAction0012"; the displayed name comes from Text.Get.
            string fmt = string.Format(COMMAND_ACTION_LABEL_FMT, (int)id);
            return Text.Get(fmt);
        }
        public static string getEnemyActionName(eEnemyAction id)
        {
            // Same scheme as the command name, using the "EnemyAction" label prefix; the result is
            // also used as a demo name during load.
            string fmt = string.Format(ENEMY_ACTION_LABEL_FMT, (int)id);
            return Text.Get(fmt);
        }
        public static string getEnemyConfuseActionName(eEnemyFigure figure, eWeaponType weapon)
        {
            // Only the label constant is supplied here; choosing the variant for figure and weapon
            // is done by cBattleDemo.
            return cBattleDemo.exchangeBattleDemoConfuseActionName(ENEMY_CONFUSE_ACTION_LABEL, figure, weapon);
        }
        #endregion // 技コマンド演出デモ

        /// パブリック関数
        #region Public Methods
        public Dictionary<string, UnityEngine.Object> demo
        {
            get
            {
                // Exposes the live dictionary rather than a copy. Keys are plain demo names or
                // "subdir/name", and an entry can hold null while loadDemoData is still fetching
                // it.
                return m_DemoResource;
            }
        }
        #endregion // パブリック関数

        /// プライベート関数
        #region Private Methods

        private List<string> getList(ref string name, Dictionary<string, List<string>> demoNameDict)
        {
            // Returns the list of names to load from one bundle directory. Names without '/' go to
            // the common directory, whose list must already exist, because the indexer below
            // throws otherwise; both load methods create it first.
            string dic_str = COMMON_BATTLEDEMO_KEY;
            List<string> list = null;
            string[] array = name.Split(new char[] { '/' });
            if (array.Length > 1)
            {
                // Only the first segment is used, so "Foo/Bar001" maps to directory
                // "BattleDemo/Foo". For "A/B/C" the directory is "BattleDemo/A" and the name left
                // is "B/C".
                dic_str = dic_str + "/" + array[0];
                if (!demoNameDict.TryGetValue(dic_str, out list))
                {
                    list = new List<string>();
                    demoNameDict.Add(dic_str, list);
                }

                // Rewrites the caller's name through ref to the part after the first slash, so the
                // bundle is searched for the bare asset name.
                name = name.Remove(0, array[0].Length + 1);

            }
            else
            {
                list = demoNameDict[dic_str];
            }
            return list;
        }
        
        // バトル開始デモのベース文字列
        public static string getBattleStartDemoBase(bool isWave)
        {
            return (isWave) ? BATTLE_START_BASE_WAVE : BATTLE_START_BASE_NORMAL;
        }
        
        // バトル開始ピックアップ演出キーの作成
        public static string getBattlePickupDemo(int idx)
        {
            // Example: idx 1 gives "PreloadBattleDemoBattleStartPickup1_001". This is a text key,
            // not a demo name.
            return string.Format(BATTLE_PICKUP_KEY_FORMAT, idx);
        }
    
        // インターミッション演出キーの作成
        public static string getBattleIntermissionDemoFormat(eKunoichi kunoichi)
        {
            // The format escapes its first brace pair, so a single Format only fills the kunoichi
            // part. With kunoichi 3 the result is
            // "PreloadBattleDemoKunoichi_Intermission{0:00}_003", and a second Format with 1 gives
            // "...Intermission01_003".
            return string.Format(BATTLE_INTERMISSION_KEY_FORMAT, (int)kunoichi);
        }
        
        // 攻撃終了演出キーの作成
        public static string getBattleAttackFinishDemoKey(string src)
        {
            // The result is a text key; its Text.Get value is the finish demo name.
            return BATTLE_ATTACK_FINISH_KEY_BASE + src;
        }
        #endregion // プライベート関数

        /// パブリック関数
        #region Public Methods

        /// <summary>
        /// バトル開始時にロードしておくリソースデータを指定して Load する
        /// </summary>
        public IEnumerator load(
        cGameParamManager gm, 
        cPlayer player, 
        eEnemy[] enemieIds
        )
        {
            // A new checker is created for each load; release disposes it and sets the field to
            // null.
            m_memChecker = new cMemoryUsedChecker();
            cResourceManager rmng = cResourceManager.GetInstance();
            cMbAssetBundleLoader loader = cResourceManager.GetLoader();

            // Demos from an earlier load are dropped, but m_CommonResource is kept, so settings
            // already loaded are not fetched again.
            m_DemoResource.Clear();

            List<string> demoNameListFullPath = new List<string>();
            Dictionary<string, List<string>> demoNameDict = new Dictionary<string, List<string>>();
            demoNameDict[COMMON_BATTLEDEMO_KEY] = new List<string>();

            // The name lists are written only inside this thread, and the coroutine reads them
            // only after thread.Done, so the two never use them at the same time.
            cThread thread = cThread.Start(() =>
            {
                // 全共通演出は常時読み込む
                for (int i = 0; i < C0MMON_DEMO_NAMES.Length; i++)
                {
                    demoNameListFullPath.Add(C0MMON_DEMO_NAMES[i]);
                }
                // クノイチ演出は、バトルで演出するクノイチのみ
                for (int i = 0; i < C0MMON_KUNOICHI_DEMO_NAMES.Length; i++)
                {
                    // The player's kunoichi ID fills each pattern; for example, ID 5 gives
                    // "KunoichiAttack005".
                    demoNameListFullPath.Add(string.Format(C0MMON_KUNOICHI_DEMO_NAMES[i], (int)gm.Player.Kunoichi.ID));
                }
                // バトル開始演出
                // 通常・ウェーブそれぞれがあるので分けて読み込む必要がある
                foreach (bool isWave in new []{false, true})
                {
                    string baseStr = getBattleStartDemoBase(isWave);
                    for (int i = BATTLE_START_INDEX_ST; i <= BATTLE_START_INDEX_END; i++)
                    {
                        string str = string.Format(baseStr, i);
                        // Counters must run without gaps from 001, since the first missing text
                        // key ends the group; each group holds at most 999 entries.
                        for (int j = 1; j <= 999; ++j)
                        {
                            string loadStr = str + string.Format("{0:000}", j);
                            if (!Text.Exists(loadStr))
                            {
                                break;
                            }

                            // Text entries can map several keys to the same demo, so the Contains
                            // check keeps each name once.
                            string demo = Text.Get(loadStr);
                            if (!demoNameListFullPath.Contains(demo))
                            {
                                demoNameListFullPath.Add(demo);
                            }
                        }
                    }
                }
                // Unlike the start groups, the four pickup keys are each tested, so a missing one
                // does not stop the rest.
                for (int i = 1; i <= 4; i++) 
                {
                    string loadStr = getBattlePickupDemo(i);
                    if (Text.Exists(loadStr))
                    {
                        string demo = Text.Get(loadStr);
                        if (!demoNameListFullPath.Contains(demo))
                        {
                            demoNameListFullPath.Add(demo);
                        }
                    }
                } 
                // インターミッション演出
                string intermissionBase = getBattleIntermissionDemoFormat(gm.Player.Kunoichi.ID);
                // Stops at the first missing number, so intermission keys 01 to 99 must be
                // contiguous.
                for (var j = 1; j <= 99; j++)
                {
                    var demoName = string.Format(intermissionBase, j);
                    if (!Text.Exists(demoName))
                    {
                        break;
                    }

                    string demo = Text.Get(demoName);
                    if(!demoNameListFullPath.Contains(demo))
                    {
                        demoNameListFullPath.Add(demo);
                    }
                }

                // 装備侍の技取得演出
                for (int i = 0; i < 5; i++)
                {
                    // Deck slots 0 to 4 are checked, and empty slots are skipped.
                    cDeck deck = player.Deck;
                    cSamurai samurai = deck.getSamurai(i);
                    if (samurai == null)
                    {
                        continue;
                    }

                    ArrayList demoName = new ArrayList();

                    // Gathers the solo demo for each of the seven command slots, then the confuse
                    // demo, into one list.
                    for (int j = 0; j < 7; ++j)
                    {
                        eCommandAction cmdAction = samurai.getCommandAction(j);
                        string name = samurai.getCommandDemoNameSolo(cmdAction);
                        demoName.Add(name);
                    }

                    demoName.Add(samurai.getConfuseCommandDemoNameSolo());

                    // 技取得演出とその後の演出
                    foreach (string name in demoName)
                    {
                        // Slots without a demo give a null or empty name, which is not queued.
                        if (string.IsNullOrEmpty(name)) continue;

                        // A negative index means the name is not queued yet. The finish demo is
                        // looked up only when the technique name is newly added, so repeated
                        // techniques add nothing.
                        int index = Array.FindIndex(demoNameListFullPath.ToArray(), (string str) => name == str);
                        if (index < 0)
                        {
                            demoNameListFullPath.Add(name);

                            // 技取得演出の最後に来る演出があれば
                            const string prefix = "";
                            // With the empty prefix the key is "PreloadBattleDemoAttackFinish_"
                            // plus the demo name; the Text value is queued only if that key exists
                            // and is not already listed.
                            string afterActionDemoName = getBattleAttackFinishDemoKey(prefix + name);
                            if (Text.Exists(afterActionDemoName) && !demoNameListFullPath.Contains(Text.Get(afterActionDemoName)))
                            {
                                demoNameListFullPath.Add(Text.Get(afterActionDemoName));
                            }
                        }
                    }
                }

                for (int i = 0; i < enemieIds.Length; ++i)
                {
                    // Enemy IDs without data are skipped.
                    cEnemyData enemy = gm.getEnemyData(enemieIds[i]);

                    if (enemy == null)
                    {
                        continue;
                    }

                    // 各技取得演出の準備
                    for (int j = 0; j < cEnemyData.EnemyActionMax; ++j)
                    {
                        eEnemyAction enemyAction = enemy.getEnemyAction(j);
                        // Empty action slots hold None and are skipped before the action data
                        // lookup.
                        if (enemyAction == eEnemyAction.None)
                        {
                            continue;
                        }
                        cEnemyActionData actionData = gm.getEnemyActionData(enemyAction);

                        // The enemy action demo name is the same text value used as the action's
                        // display name, taken from the action data's ID.
                        string actionName = getEnemyActionName(actionData.ID);

                        int index = Array.FindIndex(demoNameListFullPath.ToArray(), (string str) => actionName == str);
                        if (index < 0)
                        {
                            demoNameListFullPath.Add(actionName);
                        }
                    }

                    // One confuse demo is queued for each enemy; the same figure and weapon give
                    // the same name, which the index check then drops.
                    string demoName = getEnemyConfuseActionName(enemy.Figure, enemy.WeaponType);

                    int idx = Array.FindIndex(demoNameListFullPath.ToArray(), (string str) => demoName == str);
                    if (idx < 0)
                    {
                        demoNameListFullPath.Add(demoName);
                    }
                }

                foreach (var demoName in demoNameListFullPath)
                {
                    // A foreach variable cannot be passed by ref, so a local copy receives the
                    // rewritten name from getList.
                    var tempDemoName = string.Copy(demoName);
                    List<string> demoNameList = getList(ref tempDemoName, demoNameDict);
                    demoNameList.Add(tempDemoName);
                }

            });

            // Yields once per frame until the name-building thread finishes.
            while (!thread.Done)
            {
                yield return null;
            }

            foreach (var dic_key in demoNameDict.Keys)
            {
                var demoNameList = demoNameDict[dic_key];
                // Each directory key is loaded as one bundle directory; the common key always
                // exists, even if its list is empty.
                cAssetBundle assetBundle = rmng.LoadDirectory(dic_key, false);
                while (assetBundle.IsLoading)
                {
                    yield return null;
                }

                // All names for this directory are requested in one batch, and the loop waits for
                // that batch before reading objects.
                assetBundle.LoadAssetAsync(demoNameList.ToArray());
                while (assetBundle.IsLoadingAssets)
                {
                    yield return null;
                }

                foreach (var demoName in demoNameList)
                {
                    // Null and empty names are skipped, so no lookup is done for them.
                    if (demoName == null) continue;

                    if (demoName == string.Empty) continue;

                    UnityEngine.Object obj = assetBundle.GetObjectFromName(demoName);
                    if (obj != null)
                    {
                        // The cast and GetComponent assume every demo is a GameObject with the
                        // camera animation listener.
                        UnityEngine.GameObject gobj = (UnityEngine.GameObject)obj;
                        aMbBattleDemoCameraAnimationListener listener = gobj.GetComponent<aMbBattleDemoCameraAnimationListener>();

                        // Each shared setting is started once. At most ten settings loads run at a
                        // time, and this loop waits while the counter is at ten.
                        if (!m_CommonResource.ContainsKey(listener.CommonActorSettingName))
                        {
                            while (m_loadCounter >= 10) yield return null;

                            loader.StartCoroutine(LoadBattleDemoCommonSettingsPreLoad(listener.CommonActorSettingName, loader));
                        }

                        // Common demos keep their bare name, while subdirectory demos are keyed
                        // "Foo/Bar001" with the "BattleDemo/" part removed.
                        string demoResourceKey = dic_key == COMMON_BATTLEDEMO_KEY ? demoName : dic_key.Replace(COMMON_BATTLEDEMO_KEY + "/", string.Empty) + "/" + demoName;
                        // Add throws on a duplicate key.
                        m_DemoResource.Add(demoResourceKey, obj);
                    }
                    else
                    {
                        Debug.LogWarning("Battle Demo name is not found! : " + demoName);
                    }
                }

                while (m_loadCounter > 0) yield return null;

                // The bundle is unloaded only after every pending settings load for this directory
                // has finished.
                assetBundle.Unload(false);

                if (m_memChecker != null)
                {
                    // Memory is checked and a reference added once per loaded directory.
                    m_memChecker.check("battledemo");
                    m_memChecker.AddReference();
                }
            }
        }

        /// <summary>
        /// Number of LoadBattleDemoCommonSettingsPreLoad coroutines in progress; it is raised on
        /// start and lowered after Initialize.
        /// </summary>
        private int m_loadCounter;
        /// <summary>
        /// Makes single demo loads run one after another; only one loadDemoData reaches the bundle
        /// load at a time.
        /// </summary>
        private bool isLoadingDemo;

        public bool isRequestedLoadDemoData(string demoName)
        {
            // Also true while the entry is a null placeholder for a load in progress.
            return m_DemoResource.ContainsKey(demoName);
        }

        public IEnumerator loadDemoData(string demoName)
        {
            if (isRequestedLoadDemoData(demoName))
            {
                // A second caller for the same name waits until the object arrives. It also stops
                // when the entry is removed, by a failed load or by release.
                while (m_DemoResource[demoName] == null)
                {
                    yield return null;
                    if (!isRequestedLoadDemoData(demoName)) yield break;
                }
                yield break;
            }

            // The null placeholder is added before any wait, so later callers for this name take
            // the waiting branch above.
            m_DemoResource.Add(demoName, null);

            while (isLoadingDemo) yield return null;

            isLoadingDemo = true;

            cResourceManager rmng = cResourceManager.GetInstance();

            // The bundle path is "BattleDemo/" plus the name, and the entry key stays the bare
            // name.
            cAssetBundle assetBundle = rmng.Load(COMMON_BATTLEDEMO_KEY + "/" + demoName, false);
            while (assetBundle.IsLoading)
            {
                yield return null;
            }

            cMbAssetBundleLoader loader = cResourceManager.GetLoader();

            UnityEngine.Object obj = assetBundle.GetObjectFromName(demoName);
            if (obj != null)
            {
                UnityEngine.GameObject gobj = (UnityEngine.GameObject)obj;
                aMbBattleDemoCameraAnimationListener listener = gobj.GetComponent<aMbBattleDemoCameraAnimationListener>();

                if (!m_CommonResource.ContainsKey(listener.CommonActorSettingName))
                {
                    while (m_loadCounter >= 10) yield return null;

                    loader.StartCoroutine(LoadBattleDemoCommonSettingsPreLoad(listener.CommonActorSettingName, loader));
                }

                // Checked again because release may have cleared the dictionary during the load; a
                // cleared entry is not brought back.
                if (isRequestedLoadDemoData(demoName))
                {
                    m_DemoResource[demoName] = obj;
                }
            }
            else
            {
                // Removing the placeholder ends the wait loop of any other caller for this name.
                m_DemoResource.Remove(demoName);
                Debug.LogWarning("Battle Demo name is not found! : " + demoName);
            }

            while (m_loadCounter > 0) yield return null;

            assetBundle.Unload(false);

            // Set only at the end, after the unload, so the next queued loadDemoData starts once
            // this one is fully done.
            isLoadingDemo = false;
        }

        public IEnumerator LoadBattleDemoCommonSettingsPreLoad(string CommonActorSettingName, aMb mb)
        {
            // Adding a null entry before the first yield stops later calls from starting a second
            // load of the same setting.
            if (!m_CommonResource.ContainsKey(CommonActorSettingName))
            {
                ++m_loadCounter;

                m_CommonResource[CommonActorSettingName] = null;
                while (cResourceManager.GetInstance() == null) yield return null;

                cMbResourceAsyncLoader loader = cResourceManager.GetInstance().LoadSoAsync(CommonActorSettingName, false);
                while (loader.IsLoading) yield return null;

                cSoResource sor = loader.SoResource;
                // The loader is released once its resource has been taken; the resource itself is
                // released in release.
                loader.Release();

                m_CommonResource[CommonActorSettingName] = sor;

                cSoCommonSettings cs = sor.So as cSoCommonSettings;
                if (cs != null)
                {
                    // The counter stays raised until Initialize finishes, so load and loadDemoData
                    // do not unload their bundle before the settings are ready.
                    yield return mb.StartCoroutine(cs.Initialize());
                }

                --m_loadCounter;
            }
        }

        /////////////////////////////////////////////////////////////////////
        //! 解放                                                            
        //!                                                                 
        //! @note リソースデータが解放されます                       
        /////////////////////////////////////////////////////////////////////
        public void release(bool keepCommonResource = false)
        {
            // Demo entries are always cleared, including placeholders of loads still running.
            this.m_DemoResource.Clear();

            if (!keepCommonResource)
            {
                foreach (var res in this.m_CommonResource.Values)
                {
                    // Null entries belong to settings loads still in progress and are skipped.
                    if (res == null) continue;

                    cSoCommonSettings cs = res.So as cSoCommonSettings;
                    // Settings are uninitialized before their resource is released.
                    if (cs != null) cs.Uninitialize();

                    res.Release();
                }
                this.m_CommonResource.Clear();
            }

            if (m_memChecker != null)
            {
                m_memChecker.Release();
                m_memChecker = null;
            }
        }

        /// <summary>
        /// バトル開始時にロードしておくリソースデータを指定して Load する
        /// </summary>
        public IEnumerator load(
        cGameParamManager gm,
        cBattlePvpMain pvpMain
        )
        {
            // Unlike the other load, the names are built directly in this coroutine, without a
            // worker thread, from the two sides' special attack demos.
            m_memChecker = new cMemoryUsedChecker();
            cResourceManager rmng = cResourceManager.GetInstance();
            cMbAssetBundleLoader loader = cResourceManager.GetLoader();

            m_DemoResource.Clear();

            List<string> demoNameListFullPath = new List<string>();
            Dictionary<string, List<string>> demoNameDict = new Dictionary<string, List<string>>();
            demoNameDict[COMMON_BATTLEDEMO_KEY] = new List<string>();
            
        // 技取得演出とその後の演出
        foreach (var eSide in new[]
                {
                    eActorSide.ePLAYER_SIDE,
                    eActorSide.eENEMY_SIDE
                })
        {
            var isEnemy = eSide == eActorSide.eENEMY_SIDE;
            // The samurai comes from the battler object the PvP main returns for this side; its
            // DataID is used only for the enemy key.
            var samurai = pvpMain.getTeamBattlerObject(eSide, 0, 2).Status.samurai;
            // Each side uses its own special attack demo; sides with none are skipped.
            var demoName = isEnemy ? pvpMain.EnemySpecialAttackDemoName : pvpMain.MySpecialAttackDemoName;
            if (string.IsNullOrEmpty(demoName)) continue;

            int index = Array.FindIndex(demoNameListFullPath.ToArray(), (string str) => demoName == str);
            
            // If both sides use the same demo, the second one adds no finish demos.
            if (index >= 0) continue;

            demoNameListFullPath.Add(demoName);
            
            // Both the plain finish key and the one ending in "_Wave" are tried.
            foreach (var suffix in new[] { "", "_Wave" })
            {
                // 技取得演出の最後に来る演出があれば
                const string prefix = "";
                string afterActionDemoName = getBattleAttackFinishDemoKey(prefix + demoName);
                if (isEnemy)
                {
                    // Enemy-side keys swap "_CP_" for "_Enemy_". With DataID "S1", every "Enemy_"
                    // then becomes "Enemy_S1_", so "X_CP_Y" ends as "X_Enemy_S1_Y".
                    afterActionDemoName = afterActionDemoName.Replace("_CP_", "_Enemy_");
                    // 侍名があれば入れる
                    if (!string.IsNullOrEmpty(samurai.DataID))
                    {
                        afterActionDemoName = afterActionDemoName.Replace("Enemy_", "Enemy_" + samurai.DataID + "_");
                    }
                }

                afterActionDemoName += suffix;
                if (Text.Exists(afterActionDemoName) && !demoNameListFullPath.Contains(Text.Get(afterActionDemoName)))
                {
                    demoNameListFullPath.Add(Text.Get(afterActionDemoName));
                }
            }
        }

            // The PvP common names are grouped first, then the side-specific ones, all through
            // getList.
            foreach (var demoName in C0MMON_DEMO_NAMES_PVP.Concat(demoNameListFullPath))
            {
                var tempDemoName = string.Copy(demoName);
                List<string> demoNameList = getList(ref tempDemoName, demoNameDict);
                demoNameList.Add(tempDemoName);
            }

        // 追加演出
        {
            // The wave version of the opening attack demo is always added, after every other name.
            var demoName = "SamuraiLargeAttackWideStart001_Wave";
            var tempDemoName = string.Copy(demoName);
            List<string> demoNameList = getList(ref tempDemoName, demoNameDict);
            demoNameList.Add(tempDemoName);
        }

            // Loads each directory in turn and fills m_DemoResource the same way as the other load
            // overload.
            foreach (var dic_key in demoNameDict.Keys)
            {
                var demoNameList = demoNameDict[dic_key];
                cAssetBundle assetBundle = rmng.LoadDirectory(dic_key, false);
                while (assetBundle.IsLoading)
                {
                    yield return null;
                }

                assetBundle.LoadAssetAsync(demoNameList.ToArray());
                while (assetBundle.IsLoadingAssets)
                {
                    yield return null;
                }

                foreach (var demoName in demoNameList)
                {
                    if (demoName == null) continue;

                    if (demoName == string.Empty) continue;

                    UnityEngine.Object obj = assetBundle.GetObjectFromName(demoName);
                    if (obj != null)
                    {
                        UnityEngine.GameObject gobj = (UnityEngine.GameObject)obj;
                        aMbBattleDemoCameraAnimationListener listener = gobj.GetComponent<aMbBattleDemoCameraAnimationListener>();

                        // Shares the cap of ten settings loads at a time with every other caller
                        // of the settings loader.
                        if (!m_CommonResource.ContainsKey(listener.CommonActorSettingName))
                        {
                            while (m_loadCounter >= 10) yield return null;

                            loader.StartCoroutine(LoadBattleDemoCommonSettingsPreLoad(listener.CommonActorSettingName, loader));
                        }

                        // Uses the same key scheme as the other overload, so later lookups do not
                        // depend on the battle type.
                        string demoResourceKey = dic_key == COMMON_BATTLEDEMO_KEY ? demoName : dic_key.Replace(COMMON_BATTLEDEMO_KEY + "/", string.Empty) + "/" + demoName;
                        m_DemoResource.Add(demoResourceKey, obj);
                    }
                    else
                    {
                        Debug.LogWarning("Battle Demo name is not found! : " + demoName);
                    }
                }

                while (m_loadCounter > 0) yield return null;

                // Unloading waits until m_loadCounter is zero, so all settings loaded for this
                // directory have been initialized.
                assetBundle.Unload(false);

                if (m_memChecker != null)
                {
                    m_memChecker.check("battledemo");
                    m_memChecker.AddReference();
                }
            }
        }
        #endregion // パブリック関数

        /// メンバー変数
        #region Private Members
        private cMemoryUsedChecker m_memChecker;
        /// <summary>
        /// Loaded demo prefabs by key; it is filled by both load overloads and loadDemoData, and
        /// cleared by release.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> m_DemoResource =
            new Dictionary<string, UnityEngine.Object>();
        
        /// <summary>
        /// Shared actor settings by name. A null value marks a load in progress, and entries
        /// survive a release call when keepCommonResource is true.
        /// </summary>
        private Dictionary<string, cSoResource> m_CommonResource =
            new Dictionary<string, cSoResource>();
        #endregion // メンバー変数
    }   // cBattleDemoResource
}
