/*
 * Drives the party organization screen, which shows one deck of up to four samurai at a time, lets
 * the player page between decks, and opens edit dialogs and detail popups. Create loads the
 * prefabs and looks up the widgets. execute then runs the screen loop and acts on the button
 * states that Update writes each frame. showDeckSet fills the labels and skill icons and loads the
 * 3D actors and voice, while releaseDeckResource tears them down. A small ticket-based critical
 * section makes sure only the most recently requested showDeckSet loads assets. When the loop
 * ends, every deck whose edit dialog was opened is sent to the game server.
 */
#region Using
using System.Collections;
using UnityEngine;

using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;
using Samurai.Sound;
using Samurai.Network;
using Samurai.ThreeD;
#endregion
#region Namespace
namespace Samurai.App.Home {
    #region Class
    /// <summary>
    /// 部隊編成UI
    /// </summary>
    public class cPrefabControllerHomeUIPartyOrganization : aPrefabController {
        #region Variable
        #region 定数
        /// <summary>刀剣部隊の最大解放数</summary>
        private const int MaxMember = 4;
        /// <summary>スキル最大数</summary>
        private const int MaxSkill = 4;
        /// <summary>部隊編成最大数</summary>
        private const int MaxDeckSet = 10;
        /// <summary>
        /// Number of leader skills; no code in this class reads it.
        /// </summary>
        private const int MaxLeaderSkill = 2;
        /// <summary>
        /// The actor camera uses a very narrow field of view from far away. Placed at z 344.11 and
        /// turned 180 degrees toward actors at z -1, it sits about 345 units from them, inside the
        /// 300 to 400 clip window.
        /// </summary>
        private const float ActorCameraFieldOfView = 1.0f;
        private const float ActorCameraNearClip = 300.0f;
        private const float ActorCameraFarClip = 400.0f;
        /// <summary>
        /// setupActorCameraLight writes this world position and the Euler rotation below to the
        /// Detail3D camera each time it runs.
        /// </summary>
        private static readonly Vector3 ActorCameraPosition = new Vector3(-0.79f, -0.12f, 344.11f);
        private static readonly Vector3 ActorCameraEulerAngle = new Vector3(0.0f, 180.0f, 0.0f);
        /// <summary>
        /// World position given to the directional light that InitializeLayer creates, when the
        /// Detail3D root has no light yet.
        /// </summary>
        private static readonly Vector3 ActorLightPosition = new Vector3(0.5f, 1.5f, 2.0f);
        #endregion
        /// <summary>
        /// ボタン識別名
        /// </summary>
        private readonly string[] TBL = {
            null,
            "Btn_return",
            "Btn_PartyPrev",
            "Btn_PartyNext",
            "Btn_BatchSelect",
            "Btn_Samurai01",
            "Btn_Samurai02",
            "Btn_Samurai03",
            "Btn_Samurai04",
            "Btn_Menu",
            "Dialog",
            "DeckNum",
            "CtrlRootForward"
        };

        /// <summary>
        /// テキスト識別名
        /// </summary>
        private readonly string[] TXTKEY =
        {
            "SkillName",
            "SkillSummary",
            "TotalPower",
            "CostNow",
            "CostLimit"
        };

        /// <summary>
        /// Pixel offsets of the special-skill popup from the first icon parent in the samurai's
        /// row. SkillPopupXMax caps how far the popup may sit right of the world origin before
        /// execute pulls it back left.
        /// </summary>
        private readonly int SkillPopupX = 215;
        private readonly int SkillPopupXMax = 307;
        private readonly int SkillPopupY = 128;

        /// <summary>
        /// ボタン押されたかのフラグ
        /// </summary>
        public enum eButton
        {
            /// <summary>
            /// 押されていない
            /// </summary>
            None = 0,
            /// <summary>
            /// ホームボタン押された
            /// </summary>
            Home,
            /// <summary>
            /// 左ボタン押された
            /// </summary>
            Left,
            /// <summary>
            /// 右ボタン押された
            /// </summary>
            Right,
            /// <summary>
            /// 一括選択ボタン押された
            /// </summary>
            BatchSelect,
            /// <summary>
            /// 1番目の侍ボタン押された
            /// </summary>
            Samurai1,
            /// <summary>
            /// 2番目の侍ボタン押された
            /// </summary>
            Samurai2,
            /// <summary>
            /// 3番目の侍ボタン押された
            /// </summary>
            Samurai3,
            /// <summary>
            /// 4番目の侍ボタン押された
            /// </summary>
            Samurai4,
            /// <summary>
            /// メニューボタン押された
            /// </summary>
            Menu,
            /// <summary>
            /// 最大押されたフラグ数
            /// </summary>
            Max,
        }
        /// <summary>
        /// ボタン
        /// </summary>
        private cMbUIControlButton[] m_Button = new cMbUIControlButton[MaxDeckSet];

        /// <summary>
        /// テキスト表示名
        /// </summary>
        private enum eLabel
        {
            /// <summary>
            /// リーダースキル
            /// </summary>
            LeaderSkillName = 0,
            /// <summary>
            /// リーダースキル説明
            /// </summary>
            LeaderSkillSummary,
            /// <summary>
            /// 戦力
            /// </summary>
            PowerInf,
            /// <summary>
            /// 現行コスト
            /// </summary>
            CostNow,
            /// <summary>
            /// 現配置コスト限界
            /// </summary>
            CostLimit,
            /// <summary>
            /// 最大表示数
            /// </summary>
            Max,
        }

        /// <summary>
        /// ゲームオブジェクト名
        /// </summary>
        private enum eObj
        {
            /// <summary>
            /// The first ten entries match eButton value for value, so one index works for TBL
            /// names, m_Obj entries and m_Button slots. Entries from Dialog onward are plain
            /// objects and have no button.
            /// </summary>
            None = 0,
            Home,
            Left,
            Right,
            BatchSelect,
            Samurai1,
            Samurai2,
            Samurai3,
            Samurai4,
            Menu,
            Dialog,
            DeckNum,
            CtrlRootForward,
            Max,
        }

        /// <summary>
        /// ゲームオブジェクト表示配列
        /// </summary>
        private GameObject[] m_Obj = new GameObject[(int)eObj.Max];
        /// <summary>
        /// Filled in eLabel order from the TXTKEY names, first from the foreground indexer and then
        /// from the background indexer.
        /// </summary>
        private UILabel[] m_Label = new UILabel[(int)eLabel.Max];

        /// <summary>
        /// 侍アクター
        /// </summary>
        private cMbActorControllerCommonSamurai[] m_Actor = new cMbActorControllerCommonSamurai[MaxMember];

        /// <summary>
        /// 押されたボタン
        /// </summary>
        private eButton m_CurrentButton = eButton.None;
        /// <summary>
        /// 押し続け状態のボタン
        /// </summary>
        private eButton m_CurrentHoldButton = eButton.None;
        /// <summary>
        /// 編集行われたパーティーのフラグ
        /// </summary>
        private bool[] m_CheckEdit = new bool[MaxDeckSet];

        /// <summary>
        /// パラメータマネージャ
        /// </summary>
        private cGameParamManager m_PM = null;
        /// <summary>
        /// UI環境データ
        /// </summary>
        private cUIEnvironment m_Env = null;

        /// <summary>
        /// 現在のデッキ番号
        /// </summary>
        private int m_CurrentParty;

        /// <summary>
        /// 背景UI
        /// </summary>
        private cPrefabControllerHomeUIPartyOrganizationBG m_Background;

        /// <summary>侍詳細を表示する侍データ</summary>
        private cSamurai m_DetailSamurai = null;

        /// <summary>リーダースキル表示に使っている侍データ</summary>
        private cSamurai m_LeaderSamurai = null;

        /// <summary>
        /// m_indexer
        /// </summary>
        private cMbUIControlIndexer m_indexer;

        /// <summary>
        ///m_indexerBG 
        /// </summary>
        private cMbUIControlIndexer m_indexerBG;

        /// <summary>
        /// Leader portrait sprite and its shadow copy. Both use the leader samurai's atlas, which
        /// is loaded in showDeckSet and cleared in releaseDeckResource.
        /// </summary>
        private UISprite m_LeaderChara;
        private UISprite m_LeaderCharaShadow;

        /// <summary>
        /// PvP用部隊ラベル
        /// </summary>
        private GameObject m_PvPObject;
        /// <summary>
        /// Multi用部隊ラベル
        /// </summary>
        private GameObject m_MultiObject;

        /// <summary>
        /// 侍の特殊技を並べるオブジェクト
        /// </summary>
        private GameObject[,] m_CommandIconParent;
        /// <summary>
        /// Cue sheet of the voice that is playing now. It changes per samurai and is released
        /// before a new sheet is loaded. m_Cue is the fixed cue name played from each sheet.
        /// </summary>
        private string m_CueSheetName = string.Empty;
        private string m_Cue = "samurai_kyara_0006";

        /// <summary>SamuraiResourceLoader</summary>
        private cSamuraiResourceLoader m_SamuraiLoader = null;

        /// <summary>キャラクターボイス対象の侍</summary>
        private cSamurai m_VoiceSamurai = null;

        /// <summary>キャラクターボイスプレイヤー</summary>
        private cMbCriAtomSource m_Voice = null;

        /// <summary>
        /// Edit dialog controller. Create builds it first and gives it this screen's menu and back
        /// buttons.
        /// </summary>
        private cPrefabControllerHomeUIPartyOrganizationDialog m_Dlg;
        /// <summary>
        /// 次のシーンのキー
        /// </summary>
        private string m_NextScene;

        /// <summary>
        /// Empty while the screen stays open. execute sets it from the generic menu or from the
        /// dialog so that the scene knows where to go next.
        /// </summary>
        public string NextScene
        {
            get
            {
                return m_NextScene;
            }
        }

        /// <summary>
        /// スワイプ(フリック)処理を行うための汎用クラス
        /// </summary>
        private cMbUIControlSwipe m_Swipe;

        /// <summary>
        /// クリティカルセクション管理用内部クラス
        /// </summary>
        private class cCriticalSection
        {
            /// <summary>
            /// Tickets run from 1 to 9999 and wrap back to 1, so 0 is never issued and can mark a
            /// free section.
            /// </summary>
            private const int SERIAL_NUMBER_MAX = 9999;
            /// <summary>
            /// Last ticket issued. Only the holder of this ticket may lock, so any earlier waiter
            /// gives up.
            /// </summary>
            private int m_SerialNumber = 0;
            /// <summary>
            /// Ticket that holds the section now, or 0 when the section is free.
            /// </summary>
            private int m_SectionNumber = 0;
            /// <summary>
            /// Cleared when the screen loop ends. Waiting or loading showDeckSet calls stop when
            /// they see it false.
            /// </summary>
            private bool m_Enable = true;
            /// <summary>
            /// Enable Property
            /// </summary>
            public bool Enable
            {
                get
                {
                    return m_Enable;
                }
                set
                {
                    m_Enable = value;
                }
            }

            /// <summary>
            /// Initializer
            /// </summary>
            public cCriticalSection()
            {
            }

            /// <summary>
            /// 整理番号を「発券」する
            /// </summary>
            public int getSerialNumber()
            {
                // Example: after ticket 9999 the next call returns 1.
                m_SerialNumber++;
                if (m_SerialNumber > SERIAL_NUMBER_MAX)
                {
                    m_SerialNumber = 1;
                }
                return m_SerialNumber;
            }
            /// <summary>
            /// 引数で指定されるシリアルナンバー値が発行可能な値であるかどうかを判定する
            /// </summary>
            public bool checkLockable(int dst)
            {
                // Returns true only for the newest ticket. If showDeckSet A got ticket 5 and B
                // then got 6, A fails this check once the section frees and exits, leaving B to
                // load.
                return dst == m_SerialNumber;
            }
            /// <summary>
            /// 引数で示されるシリアルナンバーでクリティカルセクションを「占有」する
            /// </summary>
            public bool lockSection(int serial)
            {
                // The section is not checked for being free here, so callers wait on checkFree
                // first.
                if (false == checkLockable(serial))
                {
                    return false;
                }
                m_SectionNumber = serial;
                return true;
            }
            /// <summary>
            /// 引数で示されるシリアルナンバーでクリティカルセクションを「解放」する
            /// </summary>
            public bool unlockSection(int serial)
            {
                // Clears the section whatever serial is passed in.
                m_SectionNumber = 0;
                return true;
            }
            /// <summary>
            /// クリティカルセクションが空いているかどうかを判定する
            /// </summary>
            public bool checkFree()
            {
                // releaseDeckResource and showDeckSet poll this to wait for a running load to
                // finish.
                return (m_SectionNumber == 0);
            }
        }
        /// <summary>
        /// Shared by every showDeckSet and releaseDeckResource coroutine of this screen.
        /// </summary>
        private cCriticalSection m_CriticalSection = new cCriticalSection();

        /// <summary>
        /// Lets releaseDeckResource wait until no showDeckSet is loading actors.
        /// </summary>
        public bool isFreeCriticalSection()
        {
            return m_CriticalSection.checkFree();
        }

        /// <summary>
        /// 侍の特殊技のUIオブジェクト配列
        /// </summary>
        private cPrefabControllerCommonUICommandSkillButton[] m_CommandIcon = null;
        /// <summary>
        /// 特殊技詳細表示UI
        /// </summary>
        private cPrefabControllerHomeUIUnitCommandDetailPopup m_SkillPopup = null;

        /// <summary>
        /// 参照している特殊技アイコン
        /// </summary>
        private int m_SkillIndex = -1;
        /// <summary>
        /// Icon index whose popup is open now, or -1. A second tap on the same icon closes the
        /// popup instead of reopening it.
        /// </summary>
        private int m_SkillLastIndex = -1;

        /// <summary>
        /// 侍の特殊技データ配列
        /// </summary>
        private cSamuraiCommand[] m_SamuraiCommand = null;



        /// <summary>
        /// ボタン押されたかのフラグ
        /// </summary>
        private int BtnCount;

        /// <summary>
        /// 侍表示用カメラ
        /// </summary>
        private Camera m_ActorDetailCamera;
        /// <summary>
        /// 侍表示用ライト
        /// </summary>
        private Light m_Light;
        /// <summary>
        /// 侍表示用カメラの有効状態
        /// </summary>
        private bool m_ActorDetailCameraEnable;


        /// <summary>
        /// 初期化
        /// @param cScene parentScene 親シーン
        /// </summary>
        public cPrefabControllerHomeUIPartyOrganization(aSceneController parentScene)
            : base(parentScene)
        {

        }
        #endregion
        /// <summary>
        /// 初期生成
        /// </summary>
        public override void Awake()
        {
            //警告出力
            if (m_PM.DeckMax > MaxDeckSet)
            {
                // Only warns. Pages above MaxDeckSet would be indexed past the m_CheckEdit array
                // in execute.
                Debug.LogWarning("Constants.xlsに記載されているデッキ数が多すぎます");
            }
            // The foreground indexer looks up named child objects and components throughout the
            // class.
            m_indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_CurrentParty = 0;
            m_SamuraiLoader = new cSamuraiResourceLoader(this.ParentScene, eLayer.Detail3D);

            m_PvPObject = m_indexer.getGameObject("PvP");
            m_MultiObject = m_indexer.getGameObject("Multi");
            // Builds a 4x4 grid of icon anchors: the row is the samurai slot and the column is the
            // shown-skill position. For example, i=1 and j=2 gives "Skill02Parent03".
            m_CommandIconParent = new GameObject[4, 4];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    string gameObjectName = string.Format("Skill{0:D2}Parent{1:D2}", i + 1, j + 1);
                    m_CommandIconParent[i, j] = m_indexer.getGameObject(gameObjectName);
                }
            }
            // Runs the base show setup after the anchors exist.
            this.ShowInit();
        }

        public override void Start()
        {
            // Marks the controller initialized. Update and initDisp check IsInitialize.
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }
            // Both states reset every frame, so a press is seen only in the frame it is reported.
            this.m_CurrentButton = this.m_CurrentHoldButton = eButton.None;
            // The hardware back button counts as Home unless the generic menu is open. A button
            // released later in the same frame overrides it.
            if (!GenericUI.IsGenericMenuShow && this.BackButton == true)
            {
                this.m_CurrentButton = eButton.Home;
            }

            // Scans button slots 1 to 9 (Home through Menu). The first released button wins and
            // counts toward BtnCount. A held button is recorded only when no earlier slot was
            // released.
            for (int i = (int)eButton.Home; i < MaxDeckSet; i++)
            {
                if (this.m_Button[i].State == eBtnState.Release)
                {
                    this.m_CurrentButton = (eButton)i;
                    this.BtnCount++;
                    break;
                }
                else if (this.m_Button[i].State == eBtnState.Hold)
                {
                    this.m_CurrentHoldButton = (eButton)i;
                    break;
                }
            }

            // Only the first pressed icon that has detail data is taken. execute consumes
            // m_SkillIndex and resets it to -1.
            for (int i = 0; i < this.m_CommandIcon.Length; i++)
            {
                if (m_CommandIcon[i].Press && m_CommandIcon[i].DetailIndex != -1)
                {
                    this.m_SkillIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// ボタン押されたか
        /// @param 部隊編成メニューのボタン押されたかのフラグ
        /// </summary>
        public eButton Press
        {
            get
            {
                return this.m_CurrentButton;
            }
        }

        /// <summary>
        /// 生成
        /// 通信中で待機～処理
        /// </summary>
        /// @return IEnumerator finished
        public IEnumerator Create()
        {
            // m_Env has to be set before InitializeLayer, because the camera and light setup apply
            // it.
            this.m_PM = cGameManager.GetInstance().ParamManager;
            this.m_Env = this.m_PM.UIEnvironmentTable.get(eUIEnvironment.P04_Unit_DeckEdit);

            // Makes sure the Detail3D and UI_Over roots and the actor camera exist before any
            // prefab is placed.
            yield return cGameManager.StartCoroutine(this.InitializeLayer());

            var rm = ParentScene.ResourceManager;

            // The dialog is created before the main prefab, so its button fields can be assigned
            // once the buttons are found below.
            this.m_Dlg = new cPrefabControllerHomeUIPartyOrganizationDialog(ParentScene);
            this.m_Dlg.setBase(this);
            yield return cGameManager.StartCoroutine(m_Dlg.Create());

            // Foreground prefab goes on UI_Over and the background prefab on UI. Each bundle is
            // unloaded with false once instantiated, which keeps the created objects.
            var ab = rm.Load("UI/Home/UIPartyOrganization");
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload(false);

            ab = rm.Load("UI/Home/UIPartyOrganizationBG");
            while (ab.IsLoading)
            {
                yield return null;
            }
            // The background has its own controller and indexer. Names missing from the foreground
            // are looked up there.
            this.m_Background = new cPrefabControllerHomeUIPartyOrganizationBG(ParentScene);
            rm.InstantiatePrefabUI(ab.Object, this.m_Background, eLayer.UI);
            ab.Unload(false);

            this.m_indexerBG = this.m_Background.Object.GetComponent<cMbUIControlIndexer>();



            // Index 0 (None) is skipped. Each eObj name is looked up in the foreground first and
            // then in the background.
            for (int idx = 1; idx < (int)eObj.Max; idx++)
            {
                this.m_Obj[idx] = this.m_indexer.getGameObject(this.TBL[idx]);
                if (this.m_Obj[idx] == null)
                {
                    this.m_Obj[idx] = this.m_indexerBG.getGameObject(this.TBL[idx]);
                }
                // Only slots 1 to 9 get a button component. Dialog, DeckNum and CtrlRootForward
                // remain plain objects.
                if (idx < (int)MaxDeckSet)
                {
                    this.m_Button[idx] = CSTransform.GetSafeComponent<cMbUIControlButton>(this.m_Obj[idx]);
                }
            }
            // The dialog shares the menu and home buttons so it can drive them while it is open.
            m_Dlg.MenuButton = m_Obj[(int)eObj.Menu].GetComponent<cMbUIControlButton>();
            m_Dlg.BackButtonControl = m_Obj[(int)eObj.Home].GetComponent<cMbUIControlButton>();

            // Labels may sit in either prefab, so the foreground is tried first and the background
            // after.
            for (int idx = 0; idx < (int)eLabel.Max; idx++)
            {
                this.m_Label[idx] = this.m_indexer.getComponent<UILabel>(this.TXTKEY[idx]);
                if (this.m_Label[idx] == null)
                {
                    this.m_Label[idx] = this.m_indexerBG.getComponent<UILabel>(this.TXTKEY[idx]);
                }
            }

            this.m_Swipe = this.m_indexer.getComponent<cMbUIControlSwipe>("Swipe");

            m_LeaderChara = this.m_indexerBG.getComponent<UISprite>("LeaderChara");
            m_LeaderCharaShadow = this.m_indexerBG.getComponent<UISprite>("LeaderCharaShadow");

            // 侍の特殊技スプライト作る
            m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton[MaxMember * MaxSkill];
            m_SamuraiCommand = new cSamuraiCommand[m_CommandIcon.Length];
            // Creates all 16 skill icons (4 samurai × 4 skills) in one batch coroutine.
            // m_SamuraiCommand runs parallel to this array.
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_CommandIcon, true, 0.46f, eLayer.UI));

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Flattened index: for example, samurai 2 and column 3 give 2*4+3 = 11. The
                    // popup code reverses it with /4 and %4.
                    int index = i * 4 + j;
                    cPrefabControllerCommonUICommandSkillButton icon = m_CommandIcon[index];
                    icon.Object.transform.localPosition = Vector3.zero;
                    AddChildPrefabController(icon);
                    // Each icon is reparented under its grid anchor. Hiding an anchor in
                    // showDeckSet hides the icon too.
                    icon.setRootObject(m_CommandIconParent[i, j], false);
                }
            }

            // Clears any skill tap that may have been recorded while creation was still running.
            this.m_SkillIndex = -1;
        }

        /// <summary>
        /// 部隊の表示
        /// </summary>
        private IEnumerator showDeckSet(int idxset, bool voice = false)
        {
            // Does nothing until Create has set the parameter manager.
            if (this.m_PM == null)
            {
                yield break;
            }
            m_CurrentParty = idxset;
            var ply = m_PM.Player;
            var deck = ply.getDeck(this.m_CurrentParty);
            // Friend samurai are cleared from the deck before it is shown and its power is summed.
            deck.clearFriendSamurai();

            var pw = calcTotalPower(deck);

            var cst1 = deck.Cost;
            var cst2 = ply.DeckCost;
            this.m_Label[(int)eLabel.PowerInf].text = pw.ToString();
            this.m_Label[(int)eLabel.CostNow].text = cst1.ToString();
            this.m_Label[(int)eLabel.CostLimit].text = cst2.ToString();
            // A deck whose cost exceeds the player's deck cost limit shows its current cost in a
            // warning color. Otherwise the cost is white.
            if (cst1 > cst2)
            {
                this.m_Label[(int)eLabel.CostNow].color = new Color(237f / 255f, 6f / 255f, 125f / 255f);
            }
            else
            {
                this.m_Label[(int)eLabel.CostNow].color = Color.white;
            }

            // The PvP label shows only on the deck chosen for PvP.
            this.m_PvPObject.SetActive(this.m_CurrentParty == ply.PvPCurrentDeckNo);
            this.m_MultiObject.SetActive(this.m_CurrentParty == ply.PvPCurrentDeckNo);

            // Whatever the previous line set, the Multi label ends up hidden for every deck.
            this.m_MultiObject.SetActive(false);

            for (int idx = 0; idx < MaxMember; idx++)
            {
                eElement el = eElement.None;
                int lv = 0;
                eWeaponType wtp = eWeaponType.None;
                cSamurai samu = null;
                var tag = "----";

                // Empty slots keep the defaults: no element, level 0, no weapon, and "----" for
                // power.
                samu = deck.getSamurai(idx);
                if (null != samu)
                {
                    el = samu.Element;
                    lv = samu.Level;
                    wtp = samu.WeaponType;
                    tag = samu.TotalPower.ToString();
                }

                // Tears down this slot's actor and sets the empty or filled base visuals before
                // the labels are refreshed.
                yield return cGameManager.StartCoroutine(this.clearDeck(idx, samu));

                // If a slot has no element sprite, the rest of that slot is skipped, including its
                // skill icons and actor setup.
                var elo1 = this.m_indexer.getGameObject(string.Format("Elem{0:D2}", idx + 1));
                if (elo1 == null)
                {
                    continue;
                }
                elo1.GetComponent<UISprite>().spriteName = global::Samurai.App.Common.Utility.getElementIconName(el);

                string level_name = string.Format("Level{0:D2}", idx + 1);
                this.m_indexer.getComponent<UILabel>(level_name).text = string.Format(Text.Get("HomePartyLevelFormat"), lv);

                if (wtp != eWeaponType.None)
                {
                    string sprite_index = string.Format("Weapon{0:D2}", idx + 1);
                    this.m_indexer.getComponent<UISprite>(sprite_index).spriteName = global::Samurai.App.Common.Utility.getWeaponTypeIconName(wtp);
                }

                string player_key = string.Format("CombatPower{0:D2}", idx + 1);
                this.m_indexer.getComponent<UILabel>(player_key).text = tag;

                string skillGrid_key = string.Format("SkillBase{0:D2}", idx + 1);
                UIGrid skillGrid = this.m_indexer.getComponent<UIGrid>(skillGrid_key);
                skillGrid.gameObject.SetActive(samu != null);

                if (samu != null)
                {
                    // index counts only the skills that are shown, so icons are packed to the left
                    // of the row. Unused anchors are hidden afterwards.
                    int index = 0;
                    for (int j = 0; j < MaxSkill; j++)
                    {
                        // The icon slot comes from the shown count and not from j. If only command
                        // slots 2 and 4 qualify, they take icons idx*4+0 and idx*4+1.
                        int index2 = (idx * 4) + index;
                        // Special skills are read from command slots 2 through 5.
                        int commandIndex = j + 2;
                        eCommandAction id = samu.getCommandAction(commandIndex, true);
                        // A skill is shown only when it is set and the two lookups, with true and
                        // false, give the same action.
                        if (id != eCommandAction.None && id == samu.getCommandAction(commandIndex, false))
                        {
                            cCommandActionData data = this.m_PM.getCommandActionData(id);
                            this.m_CommandIcon[index2].SetCommandData(samu, data, 0, j);
                            m_SamuraiCommand[index2] = samu.Command[commandIndex];
                            this.m_CommandIconParent[idx, index].SetActive(true);
                            index++;
                        }
                    }
                    // 特殊技がない場合は非表示
                    for (int j = index; j < 4; j++)
                    {
                        this.m_CommandIconParent[idx, j].SetActive(false);
                    }
                }

                // Slot 0 is the leader. Its skill label starts as the "none" text and is replaced
                // only when the samurai has leader skill data.
                if (idx == 0)
                {
                    // スキルが設定されていなければ名前表示を空白にする
                    m_Label[(int)eLabel.LeaderSkillName].text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
                    m_Label[(int)eLabel.LeaderSkillSummary].text = string.Empty;
                    if (samu != null)
                    {
                        eLeaderSkill leader_skill = samu.getLeaderSkill();
                        if (leader_skill != eLeaderSkill.None)
                        {
                            cLeaderSkillData leader_skill_data = GameManager.ParamManager.getLeaderSkillData(leader_skill);
                            if (leader_skill_data != null)
                            {
                                m_Label[(int)eLabel.LeaderSkillName].text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), leader_skill_data.Name);
                                m_Label[(int)eLabel.LeaderSkillSummary].text = leader_skill_data.Flavor;
                            }
                        }
                    }
                }

                if (null != samu)
                {
                    setDeck(idx, samu);
                }
            }

            // Deck page number sprite, 1-based: party 2 uses "no_p3". It is resized to the atlas
            // entry when that entry exists.
            string sprite_name = string.Format("no_p{0}", m_CurrentParty + 1);
            UISprite sprite_deck_num = m_Obj[(int)eObj.DeckNum].GetComponent<UISprite>();
            sprite_deck_num.spriteName = sprite_name;
            UISpriteData sprite_data = sprite_deck_num.atlas.GetSprite(sprite_name);
            if (sprite_data != null)
            {
                sprite_deck_num.width = sprite_data.width;
                sprite_deck_num.height = sprite_data.height;
            }

            // Page dots: the current deck gets "page_control02" and all others "page_control01".
            // Missing dots are skipped.
            for (int i = 0; i < m_PM.DeckMax; ++i)
            {
                string icon_name = string.Format("Page{0:D2}", i + 1);
                UISprite page_sprite = m_indexer.getComponent<UISprite>(icon_name);
                if (page_sprite != null)
                {
                    if (m_CurrentParty == i)
                    {
                        page_sprite.spriteName = "page_control02";
                    }
                    else
                    {
                        page_sprite.spriteName = "page_control01";
                    }
                }
            }

            // Takes a ticket now and waits for any earlier loader. Only the newest request passes
            // checkLockable, so rapid paging loads just the last deck.
            int serial = m_CriticalSection.getSerialNumber();
            while (false == m_CriticalSection.checkFree())
            {
                yield return null;
                if (m_CriticalSection.Enable == false)
                {
                    yield break;
                }
            }
            // A newer showDeckSet took a ticket while this one waited, so this one quits without
            // touching the actors.
            if (false == this.m_CriticalSection.checkLockable(serial)) { yield break; }
            this.m_CriticalSection.lockSection(serial);
            for (int i = 0; i < MaxMember; ++i)
            {
                //最新アセットセットアップ
                var samurai = deck.getSamurai(i);
                if (samurai == null)
                {
                    continue;
                }
                // Enable is cleared when the screen closes. The loop stops, but the lock is still
                // released at the end.
                if (this.m_CriticalSection.Enable == false)
                {
                    break;
                }
                if (null != samurai)
                {
                    // releaseDeckResource raised this flag. The loader unlocks and stops at once
                    // so the release can go ahead.
                    if (this.m_isReleaseResource)
                    {
                        this.m_CriticalSection.unlockSection(serial);
                        yield break;
                    }
                    if (i == 0)
                    {
                        // The leader atlas is loaded for the portrait. If it comes back null it is
                        // released, and the sprites get a null atlas.
                        UIAtlas at = null;
                        m_LeaderSamurai = samurai;
                        yield return cGameManager.StartCoroutine(samurai.loadAtlas());
                        at = samurai.getAtlas();
                        if (at == null)
                        {
                            samurai.releaseAtlas();
                        }
                        m_LeaderChara.atlas = at;
                        m_LeaderCharaShadow.atlas = at;

                        // The shadow copy is tinted black at half alpha.
                        m_LeaderCharaShadow.color = new Color(0, 0, 0, 0.5f);
                    }
                    if (this.m_isReleaseResource)
                    {
                        this.m_CriticalSection.unlockSection(serial);
                        yield break;
                    }

                    // Loads the slot's 3D actor and applies the rim and outline settings from the
                    // deck-edit UI environment.
                    yield return GameManager.Mb.StartCoroutine(m_SamuraiLoader.Load(samurai, i, null));
                    cMbActorControllerCommonSamurai act = m_SamuraiLoader.getLastLoadSamuraiActor();
                    act.OnDemoShowEtc();
                    act.OnDemoHideHiddenItemAll();
                    // Actors are spaced 1.55 units apart toward negative x: slot 0 at 0, slot 3 at
                    // -4.65, all at z -1.
                    act.transform.position = new Vector3(-1.55f * i, 0, -1f);
                    act.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
                    act.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);
                    // Each samurai's RotateY data turns its actor about the vertical axis.
                    act.gameObject.transform.Rotate(new Vector3(0.0f, (float)samurai.Data.RotateY, 0.0f));
                    m_Actor[i] = act;

                }
            }

            // キャラクターボイス
            if (m_VoiceSamurai != null)
            {
                // Stops and frees the previous voice and its cue sheet before a new sheet is
                // loaded. AutoDestroy is set first so the stopped source can be destroyed.
                if (m_Voice != null)
                {
                    m_Voice.AutoDestroy = true;
                    m_Voice.StopImmediate();
                    m_Voice = null;
                    ParentScene.SoundManager.ReleaseCueSheetImmediate(m_CueSheetName);
                }
                m_CueSheetName = m_VoiceSamurai.Data.CueSheetName;

                yield return cGameManager.StartCoroutine(ParentScene.SoundManager.LoadCueSheet(m_CueSheetName));

                // Cleared right away, so each request from SetVoice plays at most once.
                m_VoiceSamurai = null;
                while (SoundManager.IsLoadingCueSheat == true)
                {
                    yield return null;
                }

                if (SoundManager.HasCue(m_CueSheetName, m_Cue) == true)
                {
                    m_Voice = ParentScene.SoundManager.PlayVoice(m_CueSheetName, m_Cue);
                    if (m_Voice != null)
                    {
                        // Keeps the source alive after playback so it can be stopped and released
                        // on the next deck change.
                        m_Voice.AutoDestroy = false;
                    }
                }
            }
            // execute sees this flag and turns the actor camera back on in its next loop pass.
            m_ActorDetailCameraEnable = true;
            this.m_CriticalSection.unlockSection(serial);
        }

        private bool m_isReleaseResource = false;

        private IEnumerator releaseDeckResource(int id = -1)
        {
            // Signals any running showDeckSet to stop at its next checkpoint. The leader atlas is
            // dropped at once.
            m_isReleaseResource = true;
            m_LeaderChara.atlas = null;
            m_LeaderCharaShadow.atlas = null;
            if (m_LeaderSamurai != null)
            {
                m_LeaderSamurai.releaseAtlas();
                m_LeaderSamurai = null;
            }

            // Waits for a running loader to notice the flag and unlock, so that actors are not
            // destroyed while they are being set up.
            while (false == this.isFreeCriticalSection())
            {
                yield return null;
            }

            // A negative id clears all four actors, an id from 0 to 3 clears one, and larger ids
            // clear none. In every case the voice is stopped and the camera turned off.
            if (id < 0)
            {
                for (int i = 0; i < MaxMember; ++i)
                {
                    if (this.m_Actor[i] != null)
                    {
                        UnityEngine.Object.Destroy(this.m_Actor[i].gameObject);
                        this.m_Actor[i] = null;
                    }
                }
            }
            else if (id < MaxMember)
            {
                if (this.m_Actor[id] != null)
                {
                    UnityEngine.Object.Destroy(this.m_Actor[id].gameObject);
                    this.m_Actor[id] = null;
                }
            }

            // Stops and frees the current voice along with its cue sheet.
            if (m_Voice != null)
            {
                m_Voice.AutoDestroy = true;
                m_Voice.StopImmediate();
                m_Voice = null;
                ParentScene.SoundManager.ReleaseCueSheetImmediate(m_CueSheetName);
            }

            // The camera stays off until a later showDeckSet sets the enable flag again.
            this.m_ActorDetailCamera.enabled = false;
            this.m_ActorDetailCameraEnable = false;
            m_isReleaseResource = false;
        }

        private void hideDeckSet(bool effect=false)
        {
        }

        private IEnumerator clearDeck(int idx, cSamurai samurai)
        {
            // Waits for the release of this slot, then shows the "Empty" placeholder and chooses
            // the filled or empty base frame.
            yield return cGameManager.StartCoroutine(releaseDeckResource(idx));
            GameObject obj = null;
            obj = this.m_indexer.getGameObject(string.Format("Contents{0:D2}", idx + 1));
            CSTransform.SetSafeActive(obj, false);
            obj = this.m_indexerBG.getGameObject(string.Format("Empty{0:D2}", idx + 1));
            CSTransform.SetSafeActive(obj, true);
            obj = this.m_indexerBG.getGameObject(string.Format("Base{0:D2}", idx + 1));
            // Base frame and BaseNone frame are exact opposites, decided by whether the slot has a
            // samurai.
            CSTransform.SetSafeActive(obj, (samurai!=null));
            obj = this.m_indexerBG.getGameObject(string.Format("BaseNone{0:D2}", idx + 1));
            CSTransform.SetSafeActive(obj, (samurai==null));
        }

        /// <summary>
        /// Undoes the placeholder from clearDeck for a filled slot: the contents show and the Empty
        /// marker hides.
        /// </summary>
        private void setDeck(int idx, cSamurai samu)
        {
            if (null == samu)
            {
                return;
            }
            GameObject obj = null;
            obj = this.m_indexer.getGameObject(string.Format("Contents{0:D2}", idx + 1));
            CSTransform.SetSafeActive(obj, true);
            obj = this.m_indexerBG.getGameObject(string.Format("Empty{0:D2}", idx + 1));
            CSTransform.SetSafeActive(obj, false);
        }


        public IEnumerator initDisp()
        {
            // Yields one frame when initialization has not finished yet, then shows the player's
            // current deck.
            if (!IsInitialize)
            {
                yield return null;
            }

            const bool Voice = false;
            var currentNo = this.m_PM.Player.DeckNo;
            yield return cGameManager.StartCoroutine(this.showDeckSet(currentNo, Voice));
        }

        /// <summary>
        /// Sums TotalPower over the four slots and skips empty ones. For example, 1200 + empty +
        /// 800 + 500 gives 2500.
        /// </summary>
        public static int calcTotalPower(cDeck deck)
        {
            var total = 0;
            for (int j = 0; j < MaxMember; j++)
            {
                cSamurai tmpSam = deck.getSamurai(j);
                if (tmpSam == null)
                {
                    continue;
                }
                
                total += tmpSam.TotalPower;
            }
            return total;
        }

        public IEnumerator execute()
        {
            // Clears the edit marks for every deck page. Decks marked during this session are sent
            // to the server when the loop ends.
            for (int party = 0; party < m_PM.DeckMax; party++)
            {
                m_CheckEdit[party] = false;
            }

            // Yields a single frame if the background is not yet initialized, then shows it.
            if (!this.m_Background.IsInitialize)
            {
                yield return null;
            }
            this.m_Background.Show(0);

            this.m_NextScene = string.Empty;
            this.m_CurrentButton = this.m_CurrentHoldButton = eButton.None;

            yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(ParentScene, ePartTutorial.No009));
            // Runs one pass per frame until Home is pressed, or until the generic menu or a dialog
            // supplies a next scene.
            while(this.Press != eButton.Home)
            {
                this.m_NextScene = GenericUI.GetNextSceneName();
                if (this.m_NextScene != string.Empty)
                {
                    break;
                }
                // Copies the enable flag, which loaders and releases set, onto the camera here in
                // the loop.
                if(m_ActorDetailCamera != null && m_ActorDetailCameraEnable != m_ActorDetailCamera.isActiveAndEnabled)
                {
                    m_ActorDetailCamera.enabled = m_ActorDetailCameraEnable;
                }
                // A long press stored a samurai: any skill popup closes, the detail popup runs,
                // and quest selection can end the screen.
                if (m_DetailSamurai != null)
                {
                    CloseSkillPopup();
                    yield return cGameManager.StartCoroutine(CheckSamurai());
                    m_DetailSamurai = null;

                    // A chosen quest ends the coroutine here, before the release and server steps
                    // after the loop.
                    if (nextQuestID != 0)
                    {
                        yield break;
                    }
                }
                else
                {
                    eButton btn = this.m_CurrentButton;
                    eButton lp = this.m_CurrentHoldButton;
                    int idx = m_CurrentParty;
                    if (false == GenericUI.IsGenericMenuShow)
                    {
                        if (this.m_Swipe.IsSwipe(eSwipeDirection.Left))
                        {
                            // A left swipe goes to the next deck and wraps. With DeckMax 10, deck
                            // 9 goes to 0. The old actors are released before the new deck starts
                            // loading.
                            idx = ((idx + 1) % this.m_PM.DeckMax);
                            SoundManager.PlaySE("se015");
                            yield return cGameManager.StartCoroutine(this.releaseDeckResource());
                            cGameManager.StartCoroutine(this.showDeckSet(idx));
                            this.m_CurrentParty = idx;
                            this.m_PM.Player.setCurrentDeck(this.m_CurrentParty);
                            btn = eButton.None;
                        }
                        else if (this.m_Swipe.IsSwipe(eSwipeDirection.Right))
                        {
                            // Adding DeckMax before the modulo keeps the result positive. With 10
                            // decks, deck 0 goes to 9.
                            idx = ((idx + this.m_PM.DeckMax - 1) % this.m_PM.DeckMax);
                            SoundManager.PlaySE("se015");
                            yield return cGameManager.StartCoroutine(this.releaseDeckResource());
                            cGameManager.StartCoroutine(this.showDeckSet(idx));
                            this.m_CurrentParty = idx;
                            this.m_PM.Player.setCurrentDeck(this.m_CurrentParty);
                            btn = eButton.None;
                        }
                    }
                    bool openDialog = false;
                    if (btn != eButton.None)
                    {
                        CloseSkillPopup();
                        switch (btn)
                        {
                            case eButton.Left:
                                // The Left button pages backward, the opposite way to a left
                                // swipe. showDeckSet is started without waiting, so input stays
                                // live while actors load.
                                idx = ((idx + this.m_PM.DeckMax - 1) % this.m_PM.DeckMax);
                                yield return cGameManager.StartCoroutine(this.releaseDeckResource());
                                cGameManager.StartCoroutine(this.showDeckSet(idx));
                                this.m_CurrentParty = idx;
                                this.m_PM.Player.setCurrentDeck(this.m_CurrentParty);
                                break;
                            case eButton.Right:
                                idx = ((idx + 1) % this.m_PM.DeckMax);
                                yield return cGameManager.StartCoroutine(this.releaseDeckResource());
                                cGameManager.StartCoroutine(this.showDeckSet(idx));
                                this.m_CurrentParty = idx;
                                this.m_PM.Player.setCurrentDeck(this.m_CurrentParty);
                                break;
                            case eButton.Samurai1:
                            case eButton.Samurai2:
                            case eButton.Samurai3:
                            case eButton.Samurai4:
                                // Opening an edit dialog fades the screen out first and waits
                                // until the fade ends.
                                GenericUI.FadeOut(0);
                                while (GenericUI.IsFadePlaying)
                                {
                                    yield return null;
                                }
                                if (this.m_Dlg != null)
                                {
                                    yield return cGameManager.StartCoroutine(releaseDeckResource());
                                    // Samurai1 to Samurai4 map to slots 0 to 3 because their enum
                                    // values are consecutive.
                                    int sidx = (int)btn - (int)eButton.Samurai1;
                                    yield return cGameManager.StartCoroutine(this.m_Dlg.CreateDialogSamurai(this.m_CurrentParty, sidx));
                                    // The deck is marked edited once the dialog opens, whether or
                                    // not anything changes, so it is sent at exit.
                                    this.m_CheckEdit[this.m_CurrentParty] = true;
                                    this.ShowTopMenu(false);
                                    m_Button[(int)btn].Reset();
                                    openDialog = true;
                                }
                                break;
                            case eButton.BatchSelect:
                                GenericUI.FadeOut(0);
                                while (GenericUI.IsFadePlaying)
                                {
                                    yield return null;
                                }
                                if (this.m_Dlg != null)
                                {
                                    yield return cGameManager.StartCoroutine(this.m_Dlg.CreateDialogSamuraiAll(this.m_CurrentParty, false));
                                    this.m_CheckEdit[this.m_CurrentParty] = true;
                                    this.ShowTopMenu(false);
                                    this.m_Button[(int)btn].Reset();
                                    openDialog = true;
                                }
                                break;
                            case eButton.Home:
                                // Saves the displayed deck as current. The while condition then
                                // sees Home and leaves the loop.
                                this.m_PM.Player.setCurrentDeck(this.m_CurrentParty);
                                break;
                            case eButton.Menu:
                                GenericUI.ShowGenericMenu();
                                break;
                        }
                    }
                    else if ((int)lp != 0)
                    {
                        CloseSkillPopup();
                        // Only long presses on the samurai slots do anything. The detail popup
                        // opens on the next loop pass.
                        switch (lp)
                        {
                            case eButton.Samurai1:
                            case eButton.Samurai2:
                            case eButton.Samurai3:
                            case eButton.Samurai4:
                                if (m_PM != null)
                                {
                                    int sidx = (int)lp - (int)eButton.Samurai1;
                                    // An empty slot gives null, so nothing opens.
                                    m_DetailSamurai = m_PM.Player.getDeck(m_CurrentParty).getSamurai(sidx);
                                }
                                break;
                        }
                    }
                    else if (m_SkillIndex >= 0)
                    {                        
                        // 特殊技UIは一つだけ作ってあてがう感じ
                        int index = m_SkillIndex;
                        // One shared popup is created on demand and moved under whichever icon row
                        // was tapped.
                        m_SkillIndex = -1;
                        if (m_SkillPopup == null)
                        {
                            yield return cGameManager.StartCoroutine(CreateSkillPopup());
                            yield return null;
                        }

                        // Reverses the flattened icon index: icon 9 means samurai 2, shown skill
                        // 1.
                        int samuraiIndex = index / 4;
                        int skillIndex = index % 4;
                        // A tap on a different icon opens the popup for that icon. A tap on the
                        // icon already open closes it.
                        if (m_SkillLastIndex != index)
                        {
                            // 開いてなかったら開く
                            var deckTmp = m_PM.Player.getDeck(m_CurrentParty);
                            var samurai = deckTmp.getSamurai(samuraiIndex);
                            m_SkillLastIndex = index;
                            SoundManager.PlaySE("se002");
                            m_SkillPopup.SetCommandCatalog(samurai, m_SamuraiCommand[index], skillIndex, -1, null);
                            Transform parentTransform = m_CommandIconParent[samuraiIndex, 0].transform;
                            m_SkillPopup.Object.transform.parent = parentTransform;
                            // The popup is placed relative to the row's first anchor: 215 px right
                            // and 128 px up from that anchor's local position.
                            m_SkillPopup.Object.transform.localPosition = new Vector3(parentTransform.localPosition.x + SkillPopupX, parentTransform.localPosition.y + SkillPopupY);
                            // Finds the world origin in the popup's local space. -pos.x is how far
                            // right of that origin the popup sits.
                            Vector3 pos = m_SkillPopup.Object.transform.InverseTransformPoint(0, 0, 0);

                            // Pulls the popup back by the overflow. At -pos.x 350 it moves 43 px
                            // left, so it stays 307 px right of the origin.
                            if (-pos.x > SkillPopupXMax)
                            {
                                Vector3 tempPos = m_SkillPopup.Object.transform.localPosition;
                                tempPos.x -= -pos.x - SkillPopupXMax;
                                m_SkillPopup.Object.transform.localPosition = tempPos;
                            }
                        }
                        else
                        {
                            // 開いてたら閉じる
                            m_SkillLastIndex = -1;
                            // Clears the open index as well, so the next tap on any icon opens the
                            // popup again.
                            CloseSkillPopup();
                        }
                    }
                    if (openDialog)
                    {
                        // Runs the dialog until it closes. If it reports an outcome, the deck is
                        // reloaded with the new members.
                        yield return cGameManager.StartCoroutine(this.m_Dlg.execute());
                        if (this.m_Dlg.isDlgOver)
                        {
                            // The reload is not awaited. The camera and light parameters are
                            // applied again after the dialog.
                            yield return cGameManager.StartCoroutine(releaseDeckResource());
                            cGameManager.StartCoroutine(showDeckSet(m_CurrentParty, true));
                        }
                        openDialog = false;
                        setupActorCameraLight();
                        // A scene change requested in the dialog leaves the loop and goes straight
                        // to the release and server steps.
                        if (this.m_Dlg.NextScene != string.Empty)
                        {
                            this.m_NextScene = this.m_Dlg.NextScene;
                            break;
                        }
                        this.ShowTopMenu(true);
                        GenericUI.FadeIn();

                        // A quest picked inside the dialog ends the coroutine right away.
                        if (nextQuestID != 0)
                        {
                            yield break;
                        }

                        // Queues the voice of the last samurai the dialog touched. A later
                        // showDeckSet plays it.
                        SetVoice(m_Dlg.LastSamurai);
                    }
                }
                yield return null;
            }
            // Releases everything, then disables the critical section so that any loader still
            // running stops.
            yield return cGameManager.StartCoroutine(releaseDeckResource());
            // Any later showDeckSet waiting on the section exits, because Enable is false.
            this.m_CriticalSection.Enable = false;

            // サーバーにパーティ情報送信

            cGameServer server = GameManager.ParamManager.GameServer;
            // Sends only the decks whose edit dialog was opened, one at a time, waiting on each
            // request.
            for (int i = 0; i < m_PM.DeckMax; ++i)
            {
                if (false == this.m_CheckEdit[i])
                {
                    continue;
                }
                yield return cGameManager.StartCoroutine(server.setDeck(i));
            }

            // Makes sure the shared skill popup is closed as the screen leaves.
            this.CloseSkillPopup();
        }

        // ミッションが選択されたことを通知するもの。
        private void setNextQuestID(ushort questID, int stageQuestID)
        {
            // Stores the selected quest on the owning scene. ParentScene is cast to the party
            // organization scene, so it has to be one.
            cSceneControllerHomePartyOrganization myScene = (cSceneControllerHomePartyOrganization)ParentScene;
            myScene.nextQuestID = questID;
            myScene.nextStageQuestID = stageQuestID;
        }

        /// <summary>
        /// Read back from the owning scene. Any nonzero value makes execute exit early.
        /// </summary>
        private ushort nextQuestID
        {
            get
            {
                cSceneControllerHomePartyOrganization myScene = (cSceneControllerHomePartyOrganization)ParentScene;
                return myScene.nextQuestID;
            }
        }

        /// <summary>侍詳細確認UIを表示する。</summary>
        private IEnumerator CheckSamurai()
        {
            // Opens the shared samurai detail popup on UI_Over and waits until it closes.
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(m_DetailSamurai, ParentScene, eLayer.UI_Over, true, false));
            this.m_DetailSamurai = null;
        }

        public override void OnDestroy()
        {
            Debug.Log(eTTY.Home, "PartyOrganization:OnDestroy");
            // Frees the actors held by the loader, the shared skill popup and every command icon
            // before the base cleanup.
            this.m_SamuraiLoader.Release();

            // 特殊技アイコン破棄
            if (m_SkillPopup != null)
            {
                m_SkillPopup.Destroy(true);
            }
            for (int i = 0; i < m_CommandIcon.Length; i++)
            {
                if (m_CommandIcon[i] != null)
                {
                    m_CommandIcon[i].Destroy(true);
                }
            }

            base.OnDestroy();
        }

        #region Define
        #region インナークラス
        private IEnumerator InitializeLayer()
        {
            eLayer uiover = eLayer.UI_Over;
            eLayer layer = eLayer.Detail3D;
            // Detail3D and UI_Over roots are created only when missing, so earlier screens' roots
            // are reused.
            if (null == cUtility.GetRoot(layer))
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
            }
            GameObject root = cUtility.GetRoot(layer);
            if (null == cUtility.GetRoot(uiover))
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(uiover));
            }
            // The Detail3D root camera becomes the actor camera. It starts disabled until a deck
            // has loaded.
            Camera cam = cUtility.GetRootCamera(layer);
            m_ActorDetailCamera = cam;
            //パラメータ設定
            setupActorCameraLight();
            if (cam != null)
            {
                cam.enabled = false;
            }
            m_ActorDetailCameraEnable = false;
            //ライト作成
            Transform lightTransform = root.transform.Find("light");
            // A light is created only when the root has none named "light". Otherwise m_Light
            // stays null and later setups skip it.
            if (lightTransform == null)
            {
                GameObject lightObject = new GameObject("light");
                Light light = lightObject.AddComponent<Light>();
                lightObject.name = "light";
                CSTransform.SetParentNoChangeLocalTransform(lightObject, root);
                light.type = LightType.Directional;
                // Culling is limited to the layer whose name matches the Detail3D enum name, so
                // only the actors are lit.
                light.cullingMask = LayerMask.GetMask(new string[] { layer.ToString() });
                light.transform.position = ActorLightPosition;
                m_Env.apply(light);
                m_Light = light;
            }
        }
        private void setupActorCameraLight()
        {

            //パラメータ設定
            if (m_ActorDetailCamera != null)
            {
                Camera camera = m_ActorDetailCamera;
                // Field of view is set through the aspect adjuster component instead of directly
                // on the camera.
                cMb3DAdjustVerticalAspect adjuster = m_ActorDetailCamera.gameObject.GetComponent<cMb3DAdjustVerticalAspect>();
                camera.transform.position = ActorCameraPosition;
                // Rotation is reset before the 180-degree turn, so repeated calls do not add up.
                camera.transform.rotation = Quaternion.identity;
                camera.transform.Rotate(ActorCameraEulerAngle);

                adjuster.BaseFieldOfView = ActorCameraFieldOfView;
                camera.nearClipPlane = ActorCameraNearClip;
                camera.farClipPlane = ActorCameraFarClip;
            }
            if (m_Light != null)
            {
                m_Env.apply(m_Light);
            }

        }
        /// <summary>
        /// @brief トップメニューの非表示切り替え
        /// </summary>
        private void ShowTopMenu(bool is_show)
        {
            // Hides or shows the top menu, the background and all loaded actors together while a
            // dialog covers the screen.
            CSTransform.SetSafeActive(m_Obj[(int)eObj.CtrlRootForward], is_show);
            if (is_show)
            {
                this.m_Background.Show();
            }
            else
            {
                this.m_Background.Hide();
            }
            foreach (cMbActorControllerCommonSamurai actor in m_Actor)
            {
                if (actor != null)
                {
                    CSTransform.SetSafeActive(actor.Object, is_show);
                }
            }

        }

        private void SetVoice(cSamurai sam)
        {
            if (null != sam)
            {
                // Only samurai whose feed type is DEFAULT get a voice request. Any other type, or
                // null, clears it.
                if (sam.Data.FeedType == eFeedType.DEFAULT)
                {
                    this.m_VoiceSamurai = sam;
                }
                else
                {
                    this.m_VoiceSamurai = null;
                }
            }
            else
            {
                this.m_VoiceSamurai = null;
            }
        }

        private IEnumerator CreateSkillPopup()
        {
            // Only one popup is ever created. A repeated call returns at once.
            if (m_SkillPopup != null)
            {
                yield break;
            }
            m_SkillPopup = new cPrefabControllerHomeUIUnitCommandDetailPopup(this.ParentScene);
            yield return cGameManager.StartCoroutine(m_SkillPopup.Create(eLayer.UI_Over));
        }

        private void CloseSkillPopup()
        {
            if (m_SkillPopup != null)
            {
                m_SkillPopup.Close();
            }
            // Resets the open index even when no popup exists, so the next icon tap opens the
            // popup again.
            m_SkillLastIndex = -1;
        }
        #endregion
        #endregion
    }
    #endregion
}
#endregion
