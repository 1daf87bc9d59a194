/*
 * Runs the battle scene frame by frame. Update returns early until loading has finished and the
 * battle UI is initialized. Multi and PVP modes then hand off to their own update paths, while
 * solo mode steps a main state machine and afterwards updates the battle demo and the samurai
 * thumbnail touch check. The initialization helpers read scene parameters to choose the mode,
 * reset the flags and state enums, and build the calculation, demo, camera, environment and UI
 * objects, wiring each one to the others. UpdateStart walks a start sub-state machine through data
 * preparation, the start and pickup demos, and start-of-battle skills, then switches the main
 * state to Turn. BGM names are chosen per mode from the boss and encounter flags.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;
using Samurai.SDebug;
using Samurai.ThreeD;
using UnityEngine;

namespace Samurai.App.Battle
{
    public partial class cSceneControllerBattleMain : aSceneController
    {
        /// <summary>
        /// The boss, symbol and random-encounter BGM fields all start with this name, so a solo
        /// battle plays it unless one of those fields is changed.
        /// </summary>
        public const string DEFAULT_SOLO_BGM = "BGM_0022";

        /// <summary>
        /// As a static field it outlives each scene controller instance and is shared by all of
        /// them, which is why InitializeStaticComponents sets it back to true.
        /// </summary>
        public static bool s_EnableParticle = true;

        /// <summary>
        /// Puts the static particle switch back to its default of true; since static state survives
        /// between battles, call this when the game reinitializes.
        /// </summary>
        public static void InitializeStaticComponents()
        {
            s_EnableParticle = true;
        }

        /// <summary>
        /// Reads and writes the same static field as s_EnableParticle, so a change here applies to
        /// every battle scene instance.
        /// </summary>
        public static bool EnableParticle
        {
            get { return s_EnableParticle; }
            set { s_EnableParticle = value; }
        }

        public eMode Mode
        {
            get { return m_Mode; }
        }

        public cPrefabControllerBattleUIMain UIMain
        {
            get { return m_UIMain; }
        }

        public cFieldData fieldData
        {
            get { return m_FieldData; }
        }

        /// <summary>
        /// Reads as false while no battle UI exists, and a value set before the UI is created is
        /// ignored rather than stored.
        /// </summary>
        private bool KunoichiCommandEnable
        {
            get { return m_UIMain != null && m_UIMain.KunoichiCommandEnable; }
            set { if (m_UIMain != null) m_UIMain.KunoichiCommandEnable = value; }
        }

        public cBattleCalc BattleCalc { get { return m_BattleCalc; } }
        public cBattleCalcSamuraiSkill BattleCalcSamuraiSkill { get { return m_BattleCalcSamuraiSkill; } }
        public cBattleCalcEnemySkill BattleCalcEnemySkill { get { return m_BattleCalcEnemySkill; } }

        public cBattleDemo BattleDemo
        {
            get { return m_BattleDemo; }
        }

        public cBattleRemote BattleRemote
        {
            get { return m_BattleRemote; }
        }

        public cMbBattlePoint BattlePoint
        {
            get { return m_BattlePoint; }
        }

        public bool BossFlag
        {
            get { return m_BossFlag; }
        }

        public bool DefeatedFlag
        {
            get { return m_DefeatedFlag; }
            set { m_DefeatedFlag = value; }
        }

        public bool FlexWaitTimeFlag
        {
            get { return m_FlexWaitTimeFlag; }
            set { m_FlexWaitTimeFlag = value; }
        }

        public eBattleResult ResultStatus
        {
            get { return m_ResultStatus; }
            set { m_ResultStatus = value; }
        }

        /// <summary>
        /// Solo is only a default; SetupSceneParam replaces it with the mode read from the scene
        /// parameters.
        /// </summary>
        private eMode m_Mode = eMode.Solo;
        /// <summary>
        /// Every state machine starts at None; InitializeBattleStates returns them all to None when
        /// a battle is entered again.
        /// </summary>
        private eMainState m_MainState = eMainState.None;
        private eStartState m_StartState = eStartState.None;
        private eTurnState m_TurnState = eTurnState.None;
        private eLeaderSkillState m_LeaderSkillState = eLeaderSkillState.None;
        private eKunoichiCommandState m_KunoichiCommandState = eKunoichiCommandState.None;
        private eActionState m_ActionState = eActionState.None;
        private eCommandSelectState m_CommandSelectState = eCommandSelectState.None;

        private bool m_BattleEnd = false;
        private bool m_BossFlag = false;

        // 撤退可能フラグ
        private bool m_Escapeable = false;

        private bool m_EscapeDialogResult = false;

        // ランダムエンカウントで戦闘に突入
        private bool m_RandomEncountFlag = false;

        // オートバトル中フラグ
        private bool m_AutoBattle = false;

        private bool m_AutoBattleEnd = false;

        // #9925 撤退中はスマホのキーでQUITできないように
        private bool m_Retire = false;

        //----------------- 以下cSceneControllerBattleMainで定義されたフィールド -------------------//

        private cGameParamManager m_GameParamManager = null;
        private cPlayer m_Player = null;
        private cFieldData m_FieldData = null;

        private cEnemyParty m_EnemyParty = null;

        private cMbBattlePoint m_BattlePoint = null;

        private bool m_DefeatedFlag = false;    // 敗北フラグ
        private bool m_isFirstEncount = false;  // 初回エンカウント
        private bool m_isWave = false;          // 波あり
        private bool m_isTower = false;         // 冒険の書
        
        private int m_WaveEnemyCount = 0;       // 同じWaveで以前に戦った敵の数
        private int m_WaveCount = 0;            // Wave 演出用

        private bool m_WaveEncount = false;         // 連戦演出をするかしないか
        private int m_LastSamurai = 0;              // 前回の戦闘で残ったサムライ数

        private cEnemyParty.eAdvantage m_Advantage;

        private bool m_isDestroyDummy = false;

        private bool m_FirstFadeIn = true;

        private bool m_NoContinue = false;

        private bool m_isContinue = false;      // コンティニューしたかフラグ

        //以下、BGM情報
        private string m_BGMName = null;
        /// <summary>
        /// These three names feed getBgmNameSolo; which one plays depends on the boss and
        /// random-encounter flags.
        /// </summary>
        private string m_BossBGMName = DEFAULT_SOLO_BGM;
        private string m_SymbolBGMName = DEFAULT_SOLO_BGM;
        private string m_ZakoBGMName = DEFAULT_SOLO_BGM;

        private List<string> m_SceneParamaters = new List<string>();
        
        // メインステート毎のタイム
        private float m_Time = 0f;

        // 予備時間設定用
        private float m_FlexWaitTime = 0.0f;
        private bool m_FlexWaitTimeFlag = false;

        private bool m_SkillEffectFlag = true;
        private ArrayList m_AlreadyPickupList = new ArrayList();

        //スキル関連テーブルのポインタ
        public ArrayList m_ActiveSamuraiSkillDataList = new ArrayList();
        public ArrayList m_ActiveEnemySkillDataList = new ArrayList();
        private cPrefabControllerBattleUIMain m_UIMain = null;
        
        //ゲームオーバー画面クラス
        private cPrefabControllerCommonUIContinue m_UIContinue = null;


        // くノ一詳細
        private cKunoichi m_DetailKunoichi = null;
        // サムライ詳細
        private cSamurai m_DetailSamurai = null;

        //ターン流れ算出テーブルのポインタ
        private cBattleCalc m_BattleCalc = null;
        private cBattleCalcSamuraiSkill m_BattleCalcSamuraiSkill = null;
        private cBattleCalcEnemySkill m_BattleCalcEnemySkill = null;
        private cBattleDemo m_BattleDemo = null;
        private cMbBattleEnvironment m_BattleEnvironment = null;
        private cBattleRemote m_BattleRemote = null;
        private cBattleResult m_BattleResult = null;
        private cBattleCamera m_BattleCamera = null;
        private cBattleInfomation m_BattleInfo = null;

        // サムライに対してのフォーカス用
        private GameObject[] m_LookatDummyObject = new GameObject[5];

        private eBattleResult m_ResultStatus;

        private bool m_isMovingLoad = false;

        private cMbSamuraiContinueEffectMonitor m_samuraiContinueEffect = null;

        private int m_TargetIndexForSamurai;
        private int m_TargetIndexForEnemy;

        private int m_continueInFieldReserveIndex = -1;

        private bool m_isBreakExecMainLoop = false;
        
        private bool m_CheckMenu = false;
        private bool m_CheckTurn = false;

        private bool m_SamuraiSpecialCutIn = false;
        private bool m_PvpCommandCutIn = false;
        private bool m_PvpSkillCutIn = false;
        private bool m_PreloadCutInAssetBundles = false;
        private bool m_AllAttackCutIn = false;
        private bool m_KunoichiPursuitCutIn = false;

        private bool m_ShowTutorial = false;
        private bool m_LoseDemoFlag = false;

        private bool m_loadSamuraiContinueEffect = false;                   // サイドバーのコンティニュー可能になったサムライの演出用

        private bool m_ShowKunoichiStatusDetail = false;                    // くノ一ステータス詳細表示
        private bool m_ShowSamuraiStatusDetail = false;                     // サムライステータス詳細表示
        private int m_IndexShowStatusDetail = -1;                           // クリックしたサムライアイコンのインデックス

        private bool m_ShowPVPJudgement = false;                            // PVPスタンバイ時に判定を表示する

        public const string CenterNodeName = "Bip001 Pelvis";               // 中心ノード名

        // くノ一落ち物表示用
        private const int TargetAllEnemyX = 0;
        private const int TargetAllEnemyY = 0;
        private const int TargetAllFriendX = 0;
        private const int TargetAllFriendY = 0;
        private bool m_UseMobileItem = false; //PVPの時でビーのタンをつかった場合true

        private const float LOOKAT_POS_HEIGHT = 1.5f; // [STG3_2-O01] 
        
        private bool m_ShowDialogKunoichiPursuit = false;
        private bool m_PreloadKunoichiPursuit = false;

        private bool m_ShowDialogAllAttack = false;
        
        private bool m_CooperationState = false; // 共闘中：true

        private bool m_PreShowDirection = false;
        private bool m_RePreLoadAllAttack = false;

        private bool m_playEffectBufferAll = false;
        private bool m_playEffectBufferAllStart = false;
        private bool m_playEffectBufferAllRetry = false;

        private cMbActorControllerCommonSamurai m_ReserveActorSamurai = null;
        private cLoadCheck m_lc = null;

        // [NOT-S5-010] キューナイフのモデル差し替え1
        private cAssetBundle m_ShadowAB = null;
        private cAssetBundle m_ActiveAB = null;                            // [SRC2] qnae

        private aMbActorControllerCommonBattle m_ActorKunoichiTemporary = null;

        #region マルチ戦闘

        private cMbMultiBattleController 
            m_MultiBattleController = null;             // マルチ戦闘コントローラー

        private cBattleDemoParallelChecker                                //くノ一技:並列処理用
            m_BattleDemoParallelChecker = null;         //+

        // [SRC1_2-C01] 戦友メニュー操作 
        private cMultiBattlePointStatus[]                                 // マルチ戦闘ポイントのステータス
            m_MultiBattlePointStatus =                  //+
                new cMultiBattlePointStatus[5];
        /// <summary>
        /// A value of -1 is set both here and in the constructor.
        /// </summary>
        private int m_AuraIndex = -1;               //+

        // [SRC1_2-C02] 敵メニュー操作 
        private cMultiBattlePointStatusEnemy[]                            // マルチ戦闘ポイントのステータス
            m_MultiBattlePointStatusEnemy =             //+
                new cMultiBattlePointStatusEnemy[5];

        private bool m_IsBlockReception = false;    //+

        #region マルチ戦闘DEBUG

        private const string
            DBG_LOG_COMMAND_RECEIVED_HEADER = "MultiBattle : Received [{0}]"; //+

        #endregion

        private bool m_IsExitMultiBattle = false; // バトル終了後にマルチから離脱する

        /// <summary>
        /// マルチ戦闘:自分のサムライのインデックス(=0)
        /// </summary>
        private const int
            BATTLEPOINT_INDEX_MYSELF = 0;

        private const int CANCEL_BOUND_RESERVEDCOMMAND = 3;

        #region マルチ戦闘サムライ単体責め

        // 自分の選択先
        private cAssetBundle
            m_ShadowABMulti = null;

        // 敵の選択先
        private cAssetBundle
            m_TargetABMulti = null;

        //マルチ技用
        private cMbActorControllerCommonSamurai
            m_ActorSamuraiMulti = null;

        #endregion

        /// <summary>
        /// マルチのセットアップを済ませたかどうか
        /// </summary>
        private bool m_isSetupBattle = false;

        private bool m_isStartBattleMulti = false;

        /// <summary>
        /// [SRC3_1-1_2-ST09] 範囲攻撃取得用
        /// </summary>
        private eAttackRange m_AttackRangeMulti;

        /// <summary>
        /// [SRC3_1-1_2-ST09] 範囲攻撃更新フラグ
        /// </summary>
        private bool m_isUpdateAttackRangeMulti =
            false;

        /// <summary>
        /// [SRC3_1-1_2-ST14] ターゲット保持用
        /// </summary>
        private int m_TargetIndex = -1;

        /// <summary>
        /// マルチプレイ通信コントローラー
        /// </summary>
        private cMultiplayBattleController m_MultiplayController = null;

        // コマンド予約用
        private bool
            m_isReserveCommandMulti = false;

        private int m_ReserveCommandIndexMulti;

        private cCommandActionData
            m_ReserveCommandDataMulti = null;

        // コンティニュー　「次はエネルギー回復で」が選択されたとき用
        private bool m_isShowContinueMulti = false;

        //エスケープ　「次はエネルギー回復で」が選択されたとき用
        private bool m_isShowEscapeMulti = false;

        // 撤退スタート
        private bool m_RetireMulti = false;

        #endregion

        #region PVP

        private ePvpState m_PvpState;

        // PVP管理クラス
        private cBattlePvpMain m_PvpMain = null;

        //演出用サムライ情報保持
        private cSamurai
            m_LastSamuraiPlayerPvp = null;

        //演出用サムライ情報保持
        private cSamurai
            m_LastSamuraiRivalPvp = null;

        //宣言時アクション演出キュー
        private cPvpActionQueue m_PopItem = null;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Sets the aura and target indices to -1 again, makes the battle escapable (the field
        /// initializer says false), and marks the first fade-in as pending so the first start
        /// display fades in.
        /// </summary>
        public cSceneControllerBattleMain()
        {
            m_AuraIndex = -1;

            m_TargetIndex = -1;

            m_Escapeable = true;
            // UpdateStart clears this after its first fade-in, so in a wave battle only the first
            // wave fades in from that branch.
            m_FirstFadeIn = true;
        }

        #endregion

        #region シーン: Awake / Update 

        /// <summary>    
        /// 起動時の処理    
        /// </summary>    
        public override void Awake()
        {
            // The camera clear flags are set before base.Awake, and any BGM still playing is
            // stopped so the track started later by playBgm does not overlap it.
            cUtility.FixedCameraClearFlags(null);
            base.Awake();

            SoundManager.StopBGM();
        }

        /// <summary>    
        /// バトルメインのアップデート処理   
        /// </summary>    
        /// <returns>なし</returns>
        public override void Update()
        {
            // ロード中とかはやらない
            if (!this.ExecWait)
                return;

            // Runs only after ExecWait is true, so the base update does not happen while loading.
            base.Update(); // -- 親のアップデート呼ばんかい
            // The steps below all use m_UIMain, so nothing runs until the UI exists and reports
            // itself initialized.
            if (this.m_UIMain == null || this.m_UIMain.IsInitialize == false)
                return;// 初期化前だったら早期リターン
            //-------------------------------------- >> 【処理順前期処理】 --------------------------------------//
            m_UIMain.setSamuraiItemTouchEnable(false);

            //----------------------------------- << 【処理順前期処理】 ここまで --------------------------------------//

            if
            (
                (m_Mode == eMode.Multi)
            )
            {
                // Returns straight away, so in multi mode the solo state machine, the
                // BattleDemo.Update call and the thumbnail touch check below never run from here.
                this.Update_Multi();
                return;
            }
            else if (
                (m_Mode == eMode.PVPStandard)
            )
            {
                // As with multi mode, PVP returns before the solo-only steps that follow the
                // switch.
                this.Update_Pvp();
                return;
            }
            else
            {
                // ステータス詳細の立ち絵を表示中は画面切り替えボタンを押下不能にする
                if (!this.m_CheckMenu && m_UIMain.MenuButtonPress && !UIMain.isShowingSamuraiStatusDetail)
                {
                    // A latch: once the menu button has been pressed, each later solo frame
                    // returns at the next check until m_CheckMenu is set false again.
                    m_CheckMenu = true;
                }
                if (this.m_CheckMenu)
                {
                    return;
                }

                // バトルのターン進行ボタンがタッチされたら
                if (!m_CheckTurn && m_UIMain.TurnButtonPress)
                {
                    // The same latch for the turn button; while it is set, the state machine and
                    // the demo update are skipped every frame.
                    m_CheckTurn = true;
                }
                if (m_CheckTurn)
                {
                    return;
                }

                // メインステートごとの処理
                switch (m_MainState)
                {
                    case eMainState.None:
                        {
                            // On the first frame, None moves one enum value on, so the Initialize
                            // case runs on the next frame.
                            this.m_MainState++;
                        }
                        break;
                    case eMainState.Initialize: UpdateInitialize(); break;
                    case eMainState.Start:
                        // The fast-forward button is handled before the start or turn logic, so a
                        // change takes effect in the same frame.
                        execFFButton();
                        this.UpdateStart();
                        break;
                    case eMainState.Turn:
                        execFFButton();
                        this.UpdateTurn();
                        // Full-screen touch skipping is checked only during the Turn state.
                        UpdateTouchFullScreen();
                        break;
                    case eMainState.LeaderSkill:
                        {
                            // The leader skills for the battle-result timing are retried every
                            // frame until UpdateLeaderSkill returns true; only then does the main
                            // state move to the next value.
                            if (this.UpdateLeaderSkill(Samurai.App.Common.eSkillTiming.BattleResult))
                            {
                                this.m_MainState++;
                            }
                        }
                        break;
                    case eMainState.SamuraiSkill:
                        {
                            // This follows the same pattern for samurai skills with the
                            // battle-result timing.
                            if (this.UpdateSamuraiSkill(Samurai.App.Common.eSkillTiming.BattleResult))
                            {
                                this.m_MainState++;
                            }
                        }
                        break;
                    case eMainState.End:
                        {
                            // The end of the battle waits while a samurai status detail is open or
                            // the all-attack cut-in is still preloading.
                            if (!this.UIMain.isShowingSamuraiStatusDetail && !UIMain.isPreloadAllAttackCutIn)
                            {
                                // A win still waits for the demo to report that the battle has
                                // ended; a result other than Win goes on at once.
                                if (this.m_BattleDemo.checkBattleEnd() || this.m_ResultStatus != eBattleResult.Win)
                                {
                                    //敵/味方の戦闘での成績データの値をセット
                                    if (m_BattleInfo != null)
                                    {
                                        // The result lists are copied before UpdateEnd so that the
                                        // end processing sees this battle's figures.
                                        m_BattleInfo.SamuraiResultList = this.m_BattleCalc.getSamuraiResultList();
                                        m_BattleInfo.EnemyResultList = this.m_BattleCalc.getEnemyResultList();
                                    }
                                    UpdateEnd();

                                    //u00000103 手番パネルの非表示
                                    if (!this.m_isWave)
                                    {
                                        // In wave battles the turn-order panel and command display
                                        // stay visible, so the next wave carries on without hiding
                                        // and showing them again.
                                        this.m_UIMain.ShowTeamOrder(false);
                                        this.m_UIMain.ShowCommand(false, false);
                                    }
                                    // Moving to EndIdle, whose case does nothing, makes sure that
                                    // UpdateEnd and the result copy run only once.
                                    m_MainState = eMainState.EndIdle;
                                }
                            }
                        }
                        break;
                    case eMainState.EndIdle:
                        {
                        }
                        break;

                }
            }

            if (this.m_BattleDemo != null)
            {
                // Runs on each solo frame that passed the menu and turn latches, whatever the main
                // state is.
                this.m_BattleDemo.Update();
            }

            // The order/item mode button is turned off while auto battle is active.
            m_UIMain.SetBtnModeOrderItem(!this.m_AutoBattle);


            // サムライ詳細端末情報判定
            if (!m_CheckMenu && !m_AutoBattle && m_UIMain.isShowableSamuraiThumbnail() && !m_ShowSamuraiStatusDetail)
            {
                // checkTouchSamuraiThumbnail gives -1 when no thumbnail was touched; any other
                // index opens that samurai's detail, and the flag stops further checks while it is
                // shown.
                m_IndexShowStatusDetail = m_UIMain.checkTouchSamuraiThumbnail();
                if (m_IndexShowStatusDetail != -1)
                {
                    this.m_ShowSamuraiStatusDetail = true;
                }
            }

        }

        #endregion

        /// <summary>
        /// バトルデモ中に画面全面を指定して,
        /// 演出が、スキップされるメソッド
        /// </summary>
        private void UpdateTouchFullScreen()
        {
            // A single full-screen touch skips every running demo and then turns full-screen touch
            // off, so one tap causes one skip.
            if (m_UIMain.IsTouchFullscreen)
            {
                if (m_BattleDemo != null)
                {
                    m_BattleDemo.skipAllDemo();
                }
                GenericUI.SetEnabledTouchFullscreen(false);
            }
        }

        #region 音関連

        /// <summary>
        /// Boss battles come first, then random encounters, and any other solo battle uses the
        /// symbol BGM; for example, a boss met by random encounter plays m_BossBGMName.
        /// </summary>
        private string getBgmNameSolo()
        {
            string bgmName = null;
            if (m_BossFlag)
            {
                bgmName = m_BossBGMName;
            }
            else if (m_RandomEncountFlag)
            {
                bgmName = m_ZakoBGMName;
            }
            else
            {
                bgmName = m_SymbolBGMName;
            }
            return bgmName;
        }

        /// <summary>
        /// The multi BGM depends only on the boss flag; the random-encounter flag does not change
        /// it.
        /// </summary>
        private string getBgmNameMulti()
        {
            string BGM_0031 = "BGM_0031";
            string BGM_0032 = "BGM_0032";
            string bgmName = null;
            if (m_BossFlag)
            {
                bgmName = BGM_0032;
            }
            else
            {
                bgmName = BGM_0031;
            }
            return bgmName;
        }

        private string getBgmNamePVPStandard()
        {
            return "BGM_0014";
        }

        /// <summary>
        /// Solo and Multi each have their own selection, and every other mode, PVPStandard
        /// included, falls through to the PVP track.
        /// </summary>
        private string getBgmName()
        {
            switch (m_Mode)
            {
                case eMode.Solo: return getBgmNameSolo();
                case eMode.Multi: return getBgmNameMulti();
            }
            return getBgmNamePVPStandard();
        }

        /// <summary>
        /// Plays whatever m_BGMName holds and chooses nothing itself; while that field is null, for
        /// instance at its initial value, no BGM starts.
        /// </summary>
        private void playBgm(bool isAutoFadeIgnored = false)
        {
            if (m_BGMName != null)
            {
                SoundManager.PlayBGM(m_BGMName, isAutoFadeIgnored, string.Empty, string.Empty);
            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Mode "PVP_STANDARD" gives PVPStandard and "MULTI" gives Multi; any other value, a
        /// missing one included, gives Solo.
        /// </summary>
        private void SetupSceneParam()
        {
            string isTower = SceneManager.GetValue("Tower", false);
            string typeName = SceneManager.GetValue("Mode", false);
            string wave = SceneManager.GetValue("Wave", false);

            if (typeName == "PVP_STANDARD")
            {
                m_Mode = eMode.PVPStandard;
            }
            else if (typeName == "MULTI")
            {
                m_Mode = eMode.Multi;
            }
            else
            {
                m_Mode = eMode.Solo;
            }

            // The strings must equal "true" exactly, so "True" counts as false. A tower battle
            // always counts as a wave battle: with Tower "true" and no Wave value, both flags are
            // true.
            m_isTower = (isTower == "true");
            m_isWave = (wave == "true") || m_isTower;
        }

        /// <summary>    
        /// バトルの状態を初期化    
        /// </summary>    
        private void InitializeBattleFlags()
        {
            this.m_Retire = false;   // 逃げる押してもう一回やりますダイアログ出した際に、もう一回やりますを選んだ際にfalseにしてないみたいなので、こっちでやっとく
            this.m_isDestroyDummy = false;
        }

        /// <summary>
        /// u00000120
        /// バトルの各ステートを初期化。
        /// シーンの再入時などに使用。
        /// </summary>
        private void InitializeBattleStates()
        {
            // With MainState back at None, the next solo Update goes through None and Initialize
            // again before Start.
            m_MainState = eMainState.None;
            m_StartState = eStartState.None;

            m_TurnState = eTurnState.None;
            m_LeaderSkillState = eLeaderSkillState.None;
            m_KunoichiCommandState = eKunoichiCommandState.None;
            m_ActionState = eActionState.None;
            m_CommandSelectState = eCommandSelectState.None;
        }

        /// <summary>
        /// バトル用オブジェクトをインスタンス化。
        /// カメラ・デモ・背景・UIは再利用時にはインスタンス化しない
        /// </summary>
        /// <param name="reuse">再利用する場合true</param>
        private void InstantiateBattleObjects(bool reuse)
        {
            //ターン流れ計算クラスをインスタンス化
            m_BattleCalc = new cBattleCalc(this);
            // The skill calculators are created after m_BattleCalc and stored in it, because the
            // calculator needs both of them.
            m_BattleCalcSamuraiSkill = new cBattleCalcSamuraiSkill(this);
            m_BattleCalc.BattleCalcSamuraiSkill = m_BattleCalcSamuraiSkill;
            m_BattleCalcEnemySkill = new cBattleCalcEnemySkill(this);
            m_BattleCalc.BattleCalcEnemySkill = m_BattleCalcEnemySkill;

            //戦闘での成績データクラスをインスタンス化
            m_BattleInfo = new cBattleInfomation();

            //戦闘結果
            m_BattleResult = new cBattleResult(this, this.m_BattleCalc, this.m_BattleInfo);

            // The remote helper is created only in multi mode; in other modes the field keeps
            // whatever it held before.
            if (m_Mode == eMode.Multi)
            {
                //バトル用リモートクラスをインスタンス化
                m_BattleRemote = new cBattleRemote();
            }

            // u00000120
            // 以下は立ち上げ毎に一回のみでよいもの
            if (!reuse)
            {
                //カメラ制御クラスをインスタンス化
                m_BattleCamera = new cBattleCamera(this);
                //demoクラスをインスタンス化
                m_BattleDemo = new cBattleDemo(this.ResourceManager, this, this.m_BattleCalc);
                // The demo and the camera keep references to each other, so both are set up
                // together on a first launch.
                m_BattleDemo.BattleCamera = this.m_BattleCamera;
                this.m_BattleCamera.BattleDemo = this.m_BattleDemo;

                //バトル背景をインスタンス化
                GameObject battleEnv = new GameObject("BattleEnvironment");
                // Initialize runs on the new environment component before its quest environment is
                // assigned from getEnvironment.
                m_BattleEnvironment = battleEnv.AddComponent<Samurai.ThreeD.cMbBattleEnvironment>();
                m_BattleEnvironment.Initialize();
                // getEnvironment reads m_GameParamManager, so that manager must already be set
                // before a call with reuse false.
                m_BattleEnvironment.QuestEnvironment = getEnvironment();

                //バトルUIメインをインスタンス化
                m_UIMain = new cPrefabControllerBattleUIMain(this);
            }

            // These links are made on every call, so a reused camera, demo and UI get the newly
            // created calculator. A call with reuse true needs an earlier call with reuse false,
            // or the demo and camera are still null here.
            m_BattleCalc.UIMain = this.m_UIMain;
            m_BattleCalc.BattleDemo = this.m_BattleDemo;
            m_BattleDemo.BattleCalc = this.m_BattleCalc;
            m_BattleCamera.BattleCalc = this.m_BattleCalc;
        }

        /// <summary>
        /// PVP uses the PVP environment. A tower battle takes the background of the currently
        /// enterable floor with Normal difficulty. Otherwise the field data supplies the field type
        /// and difficulty, and with no field data the defaults No024 and Normal are used.
        /// </summary>
        private cQuestEnvironment getEnvironment()
        {
            if (m_Mode == eMode.PVPStandard)
            {
                // The PVP environment is returned before the field data or tower data are read, so
                // neither is needed in PVP.
                return this.m_GameParamManager.QuestEnvironmentTable.getEnvironmentPVP();
            }

            cFieldData fieldData = this.m_GameParamManager.FieldData;
            eFieldType field = eFieldType.No024;
            eQuestDifficulty diff = eQuestDifficulty.Normal;

            if (m_isTower)
            {
                // Unlike the other branches, the tower information comes from ParamManager rather
                // than m_GameParamManager.
                cTower tower = this.ParamManager.Tower;
                cTowerData.cFloor floorInfo = this.ParamManager.TowerData.getFloorInfo(tower.EnterableFloor);
                field = (Samurai.App.Common.eFieldType)(floorInfo.BG);

            }
            else if (fieldData != null)
            {
                field = fieldData.GetBattleFieldType();
                diff = fieldData.Difficulty;
            }

            return this.m_GameParamManager.QuestEnvironmentTable.getEnvironment(field, diff);
        }

        #endregion

        #region 戦闘開始

        /// <summary>
        /// 戦闘開始デモを再生するかどうか
        /// </summary>
        private bool isPlayableDemoBattleStart()
        {
            // True for non-wave battles and for wave battles whose wave count is at most 1; with a
            // count of 2 it is false, and UpdateStart reloads the samurai instead of replaying the
            // opening.
            return !this.m_isWave || this.m_WaveCount <= 1;
        }

        /// <summary>
        /// 初期化ステートの処理
        /// </summary>
        private void UpdateInitialize()
        {
            // Both states move one enum value on, so the Start case begins with the sub-state that
            // follows None.
            this.m_MainState++;
            this.m_StartState++;
        }

        /// <summary>
        /// 戦闘開始ステートの処理
        /// </summary>
        private void UpdateStart()
        {
            // データ準備
            if (m_StartState == eStartState.Data)
            {
                if (isPlayableDemoBattleStart())
                {
                    // The turn order is built and then guarded before the camera and the start
                    // demo ask for the first acting samurai.
                    this.m_BattleCalc.setActorTurnArray();
                    this.m_BattleCalc.GuardSetActorTurnArray = true;
                    this.m_BattleCamera.setLastSamuraiEntireCameraIndex(this.m_BattleCalc.getFirstActionSamurai());
                    this.m_BattleDemo.battleDemoBattleStartInstantiate(this.m_BossFlag);
                }
                else
                {
                    // Later waves reload the samurai and prepare a wave start instead of the full
                    // opening demo.
                    reloadSamurai();
                    this.m_BattleDemo.InitializeWaveStart();
                }
                this.m_StartState++;
            }

            // 開始表示
            if (m_StartState == eStartState.Display)
            {
                // The battle-start display waits until any running fade has finished.
                if (GenericUI.IsFadePlaying)
                {
                    return;
                }
                this.m_UIMain.ShowBattleStart();
                if (isPlayableDemoBattleStart())
                {
                    this.m_BattleDemo.battleStartDemo(this.m_BattleCalc.getFirstActionSamurai(), false);
                }
                else
                {
                    // This branch is reached only in wave battles, so m_isWave is true here, while
                    // the first battle passes false above.
                    this.m_BattleDemo.battleStartDemo(this.m_BattleCalc.getFirstActionSamurai(), this.m_isWave);
                }
                // Non-wave battles always fade in here; in a wave battle only the first pass does,
                // because m_FirstFadeIn is then cleared.
                if (!this.m_isWave || this.m_FirstFadeIn)
                {
                    GenericUI.SetFadeDuration(0.25f);
                    GenericUI.FadeIn(0f);
                    this.m_FirstFadeIn = false;
                }
                if (this.m_isFirstEncount)
                {
                    // The start voice plays only on a first encounter.
                    playKunoichiVoice(Constants.KUNOICHI_VOICE_START_R, eKunoichi.None);
                }
                applyFFMode();
                m_StartState = eStartState.WaitStartDemo;
            }

            // 開始デモ終了待ち
            if (m_StartState == eStartState.WaitStartDemo)
            {
                if (GenericUI.IsFadePlaying)
                {
                    return;
                }
                // The pickup demo does not start until the opening demo has ended.
                if (!BattleDemo.battleDemoIsEnd())
                {
                    return;
                }
                m_StartState = eStartState.PickupDemo;
            }

            // ピックアップデモ
            if (m_StartState == eStartState.PickupDemo)
            {
                // The fade-in is started after the pickup demo, in every case.
                playPickupDemo();
                GenericUI.SetFadeDuration(0.25f);
                GenericUI.FadeIn(0f);
                m_StartState = eStartState.WaitPickupDemo;
            }

            // ピックアップデモ終了待ち
            if (m_StartState == eStartState.WaitPickupDemo)
            {
                if (GenericUI.IsFadePlaying)
                {
                    return;
                }
                if (!BattleDemo.battleDemoIsEnd())
                {
                    return;
                }
                m_StartState = eStartState.ShowDirection;
            }

            // 戦闘開始時スキルの判定
            if (m_StartState == eStartState.ShowDirection)
            {
                // The fade properties return to their defaults after the 0.25 duration set in the
                // earlier sub-states.
                GenericUI.SetFadeDefaultProperty();
                // Samurai start skills are checked first; when they activate, the camera move and
                // the enemy skill check wait until the leader and samurai skill stages are done.
                if (this.m_BattleCalcSamuraiSkill.calcActivateSkillStartBattle())
                {
                    m_StartState = eStartState.LeaderSkill;
                }
                else
                {
                    // With no samurai start skill, the camera moves back to the first acting
                    // samurai before any enemy skill, or before the end of the start sequence.
                    this.m_BattleCamera.moveGlobalCameraToSamuraiEntire(this.m_BattleCalc.getFirstActionSamurai(), 0.375f, 0f, false, false);
                    if (this.m_BattleCalcEnemySkill.calcActivateSkillStartBattle())
                    {
                        m_StartState = eStartState.EnemySkill;
                    }
                    else
                    {
                        m_StartState = eStartState.End;
                    }
                }
            }

            // リーダースキル
            if (m_StartState == eStartState.LeaderSkill)
            {
                // Leader skills and then samurai skills for the StartBattle timing are each
                // retried every frame until their update returns true.
                if (!this.UpdateLeaderSkill(Samurai.App.Common.eSkillTiming.StartBattle))
                {
                    return;
                }
                m_StartState = eStartState.SamuraiSkill;
            }

            // サムライスキル
            if (m_StartState == eStartState.SamuraiSkill)
            {
                if (!this.UpdateSamuraiSkill(Samurai.App.Common.eSkillTiming.StartBattle))
                {
                    return;
                }
                this.m_BattleCamera.moveGlobalCameraToSamuraiEntire(this.m_BattleCalc.getFirstActionSamurai(), 0.375f, 0f, false, false);
                if (this.m_BattleCalcEnemySkill.calcActivateSkillStartBattle())
                {
                    m_StartState = eStartState.EnemySkill;
                }
                else
                {
                    m_StartState = eStartState.End;
                }
            }

            // 敵スキル
            if (m_StartState == eStartState.EnemySkill)
            {
                // Enemy start skills run after any samurai skills, and the camera goes back to the
                // first acting samurai once they have finished.
                if (!this.UpdateEnemySkill(Samurai.App.Common.eSkillTiming.StartBattle))
                {
                    return;
                }
                this.m_BattleCamera.moveGlobalCameraToSamuraiEntire(this.m_BattleCalc.getFirstActionSamurai(), 0.375f, 0f, false, false);
                m_StartState = eStartState.End;
            }

            // ターンへ移行
            if (m_StartState == eStartState.End)
            {
                // The move to the Turn state waits until the camera has stopped moving.
                if (this.m_BattleCamera.isGlobalCameraMoving())
                {
                    return;
                }
                // FirstAction is cleared and the main and turn states are set directly, so the
                // Turn case begins at its Start sub-state.
                this.m_BattleCalc.FirstAction = false;
                m_MainState = eMainState.Turn;
                m_TurnState = eTurnState.Start;
            }
        }

        #endregion
    }
}
