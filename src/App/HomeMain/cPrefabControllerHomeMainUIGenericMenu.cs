/*
 * Drives a navigation menu prefab shared by the home screens. Awake binds each row of a button
 * table to its UI object by name and gates some buttons by module release or facility level. While
 * the menu is shown and no popup runs, Update polls taps once per frame and does one of three
 * things: it opens one of four sub-menus, starts the mission or kunoichi-list popup coroutine, or
 * stores a scene name in m_NextScene for the owning scene to read through GetNextSceneName. The
 * popup coroutines hold execution flags that block Update's input handling and keep m_NextScene
 * from being cleared, and they drop those flags as their last step. The SetUpFor methods choose
 * between a home layout, a global layout, and shortcut modes that open a sub-menu or the kunoichi
 * list directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.App.Home;
using UnitGrowthDetail=Samurai.App.Home.cSceneControllerHomeUnitGrowthDetail;
using WeaponList=Samurai.App.Home.cSceneControllerHomeWeaponList;
namespace Samurai.App.HomeMain
{
    //Home画面共通の各画面遷移メニューコントローラー
    public class cPrefabControllerHomeMainUIGenericMenu : aPrefabController
    {
        /// <summary>
        /// Cleared at the start of each Update pass while no popup runs; a non-null value is what GetNextSceneName
        /// hands to the owning scene as the transition target.
        /// </summary>
        private string m_NextScene;
        /// <summary>
        /// Set by a Kunoichi tap and reset at the start of each input pass. PressKunoichiButton
        /// clears it when read, so each press is reported at most once.
        /// </summary>
        private bool m_PressKunoichiButton;
        /// <summary>
        /// Name-based lookup into the instantiated prefab. Awake fetches every other UI reference
        /// in this class from it.
        /// </summary>
        private cMbUIControlIndexer m_Indexer;
        /// <summary>
        /// Full-screen backdrop button; a tap on it hides the whole menu. SetUpForHomeMain
        /// deactivates its object and SetUpForGlobalMenu reactivates it.
        /// </summary>
        private cMbUIControlButton m_BlockerButton;
        /// <summary>
        /// Fade for that backdrop. Show and Hide show and hide it together with the menu.
        /// </summary>
        private cMbUISimpleFade m_BlockerFade;

        /// <summary>
        /// One table row: a button kind, the object name to look up, and the scene to go to. A null
        /// scene means the tap either has its own branch in Update or does nothing.
        /// </summary>
        private class cButtonItem{
            public cButtonItem(eButton type, string object_name, string scene_name){
                m_Type=type;
                m_ObjectName=object_name;
                m_SceneName=scene_name;
            }

            /// <summary>
            /// If the indexer has no object with that name, m_Controller stays null.
            /// </summary>
            public void BindButton(cMbUIControlIndexer indexer){
                var object_reference=indexer.getGameObject(m_ObjectName);
                if(object_reference!=null){
                    m_Controller=object_reference.GetComponent<cMbUIControlButton>();
                }
            }

            public eButton m_Type;
            public string m_ObjectName;
            public string m_SceneName;
            public cMbUIControlButton m_Controller;
        }

        /// <summary>
        /// m_ButtonList is indexed by (int)eButton, so the enum order must match the row order of
        /// the table. For example, Smith is 22, which is the row for "Btn_Smith". None and Max have
        /// no rows.
        /// </summary>
        private enum eButton{
            QuestMenu,
            BattleMenu,
            SamuraiMenu,
            TownMenu,
            Home,
            Menu,
            Mission,
            Option,
            Gacha,
            Shop,
            Present,
            StoryQuest,
            EventQuest,
            CharaQuest,
            Multi,
            PVP,
            Yomotu,
            UnitList,
            DeckEdit,
            EquipmentList,
            Inventry,
            Kunoichi,
            Smith,
            Store,
            Market,
            Spa,
            MedalShop,
            None,
            Max
        }

        //ボタンリスト
        private cButtonItem[] m_ButtonList=new cButtonItem[]{
            new cButtonItem(eButton.QuestMenu,"Btn_QuestMenu",null),
            new cButtonItem(eButton.BattleMenu,"Btn_BattleMenu",null),
            new cButtonItem(eButton.SamuraiMenu,"Btn_SamuraiMenu",null),
            new cButtonItem(eButton.TownMenu,"Btn_TownMenu",null),
            new cButtonItem(eButton.Home,         "Btn_Home",         "HomeMain"),
            new cButtonItem(eButton.Menu,         "Btn_Menu",         null),
            new cButtonItem(eButton.Mission,      "Btn_Mission",      null),
            new cButtonItem(eButton.Option,       "Btn_Option",       "HomeOptionTop"),
            new cButtonItem(eButton.Gacha,        "Btn_Gacha",        "HomeGacha"),            
            new cButtonItem(eButton.Shop,         "Btn_Shop",         "HomeMyPageStore"),
            new cButtonItem(eButton.Present,      "Btn_Present",      "HomeGiftBox"),
            new cButtonItem(eButton.StoryQuest,   "Btn_Story",        "HomeQuestSelect?Argument=0&FromGlobalMenu=1"),
            new cButtonItem(eButton.EventQuest,   "Btn_Event",        "HomeQuestSelect?Argument=2&FromGlobalMenu=1"),
            new cButtonItem(eButton.CharaQuest,   "Btn_Chara",        "HomeQuestSelect?Argument=1&FromGlobalMenu=1"),
            new cButtonItem(eButton.Multi,        "Btn_Multi",        "HomeMultiPlay"),
            new cButtonItem(eButton.PVP,          "Btn_PVP",          "PVPMain"),
            new cButtonItem(eButton.Yomotu,       "Btn_Yomotu",       "TowerMain"),
            new cButtonItem(eButton.UnitList,     "Btn_UnitList",     "HomeUnitGrowthDetail?FromGlobalMenu=1"),
            new cButtonItem(eButton.DeckEdit,     "Btn_DeckEdit",     "HomePartyOrganization"),
            new cButtonItem(eButton.EquipmentList,"Btn_EquipmentList","HomeWeaponList"),
            new cButtonItem(eButton.Inventry,     "Btn_Items",        "HomeInventry"),
            new cButtonItem(eButton.Kunoichi,     "Btn_Kunoichi",     null),
            new cButtonItem(eButton.Smith,        "Btn_Smith",        "HomeSmith"),
            new cButtonItem(eButton.Store,        "Btn_Store",        "HomeStore"),
            new cButtonItem(eButton.Market,       "Btn_Market",       "HomeMarket"),
            new cButtonItem(eButton.Spa,          "Btn_Spa",          "HomeSpa"),
            new cButtonItem(eButton.MedalShop,    "Btn_MedalShop",    "HomeMedalStore"),
        };

        //クエストメニューサブのボタンのFade
        private cMbUISimpleFade m_QuestMenuFade;
        //バトルメニューサブのボタンのFade
        private cMbUISimpleFade m_BattleMenuFade;
        //サムライメニューサブのボタンのFade
        private cMbUISimpleFade m_SamuraiMenuFade;
        //タウンメニューサブのボタンのFade
        private cMbUISimpleFade m_TownMenuFade;

        //MenuSubのHomeMain用
        private cMbUIControlButton m_BlockerButton_SubMenuBack;
        /// <summary>
        /// Fade for the backdrop behind an open sub-menu. A tap on its button closes the sub-menu
        /// without closing the menu.
        /// </summary>
        private cMbUISimpleFade    m_BlockerFade_SubMenuBack;
        /// <summary>
        /// Blocks a second sub-menu from opening and decides what Back does. Shortcut mode watches
        /// it to close the whole menu.
        /// </summary>
        private bool m_isSubMenuShow;	// サブメニューの表示/非表示のフラグ

        private UISprite m_CharaQuestBadge;
        /// <summary>
        /// These three covers are active while the matching module is not released; Awake sets
        /// them.
        /// </summary>
        GameObject m_Comingsoon_Multi;
        GameObject m_Comingsoon_Yomotu;
        GameObject m_Comingsoon_PVP;
        /// <summary>
        /// Parents for the two shop buttons that Create builds.
        /// </summary>
        GameObject m_ShinobiShopRoot1;
        GameObject m_ShinobiShopRoot2;
        /// <summary>
        /// Root of the main button row. setShortCutMode force-hides it, and a Kunoichi tap in
        /// global layout hides it.
        /// </summary>
        private cMbUISimpleFade m_MainButtonsRoot;
        /// <summary>
        /// This object and the menu-button object below are deactivated in home layout and
        /// reactivated in global layout.
        /// </summary>
        GameObject m_LeftBottomObjects;
        GameObject m_Btn_MenuObj;


        // クエストパレットからのミッション遷移で表示するポップアップ
        private cPrefabControllerHomeMainUIGenericMission m_Mission;
        //クノイチリストパレット表示で表示するポップアップ
        private cPrefabControllerHomeUIKunoichiList m_KunoichiList;
        /// <summary>
        /// Create builds these only when the campaign data exists, so both are set or both are
        /// null. A press on either sends the player to HomeMedalStore.
        /// </summary>
        private cPrefabControllerHomeMainUIShinobiShopButton m_ShinobiShopButton1;
        private cPrefabControllerHomeMainUIShinobiShopButton m_ShinobiShopButton2;

        /// <summary>
        /// The present badge and its count label are hidden when the player's present count is
        /// zero.
        /// </summary>
        private UISprite m_PresentBadge;
        private UILabel m_PresentCount;
        
        /// <summary>
        /// The acquisition badge shows the claimable mission total over three categories.
        /// </summary>
        private UISprite m_AcquisitionBadge;
        private UILabel m_AcquisitionCount;

        /// <summary>
        /// Campaign marker. This field can be null, in which case UpdateShopCampaign returns early.
        /// </summary>
        private GameObject ShopCampaign;
       
        /// <summary>
        ///  各所から遷移する用メニューではなくHome画面用のメニューであるか
        /// </summary>
        private bool                m_IsHomemain;
        /// <summary>
        /// While true, Update hides the whole menu on the first pass where no sub-menu is open. As
        /// a result, closing the shortcut's sub-menu also closes the menu.
        /// </summary>
        private bool                m_isShortCutMode;
       
        /// <summary>
        /// True from a Mission tap until ExecuteMission ends. It blocks Update's input handling and
        /// stops m_NextScene from being cleared.
        /// </summary>
        private bool                m_MissionExecution;

        /// <summary>
        /// Same role for the kunoichi list. ExecuteKunoichiList clears it one frame after its work
        /// is done.
        /// </summary>
        private bool                m_KunoichiListExecution;
        /// <summary>
        /// A pending request, consumed by the next Update pass that runs while the menu is shown
        /// and no popup is open.
        /// </summary>
        private bool                m_RqKunoichiListForHomeMain;
        
        
        public cPrefabControllerHomeMainUIGenericMenu(aSceneController parentScene):base(parentScene){}
        
        /// <summary>
        /// Read by the owning scene. Home layout and shortcut setups also depend on this flag.
        /// </summary>
        public bool isSubMenuShow { get { return m_isSubMenuShow; } }
        public bool MissionExecution { get { return m_MissionExecution; } }
        public bool KunoichiListExecution { get { return m_KunoichiListExecution; } }
        /// <summary>
        /// True while either popup runs. When true, Update skips all input and leaves m_NextScene
        /// alone.
        /// </summary>
        public bool DialogExecution { get { return KunoichiListExecution || MissionExecution; } }
        
        /// <summary>
        /// Only records the request. Update starts the list later, after first showing the sub-menu
        /// backdrop so it sits behind the list.
        /// </summary>
        public void RequestKunoichiListForHomeMain() {
            m_RqKunoichiListForHomeMain = true;
        }
        
        /// <summary>
        /// Order matters here: every row must be bound before Awake or SetEnableFacilities reads a
        /// row's m_Controller.
        /// </summary>
        public override void Awake() 
        {
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			foreach(var item in m_ButtonList){
			    item.BindButton(m_Indexer);
			}
            
            m_BlockerButton = m_Indexer.getComponent<cMbUIControlButton>("BlockerButton_back");
            m_BlockerFade = m_Indexer.getComponent<cMbUISimpleFade>("Blocker_back");
            
            m_QuestMenuFade = m_Indexer.getComponent<cMbUISimpleFade>("QuestMenuRoot");
            m_BattleMenuFade = m_Indexer.getComponent<cMbUISimpleFade>("BattleMenuRoot");
            m_SamuraiMenuFade = m_Indexer.getComponent<cMbUISimpleFade>("SamuraiMenuRoot");
            m_TownMenuFade = m_Indexer.getComponent<cMbUISimpleFade>("TownMenuRoot");

            m_BlockerButton_SubMenuBack = m_Indexer.getComponent<cMbUIControlButton>("BlockerButton_submenuback");
            m_BlockerFade_SubMenuBack = m_Indexer.getComponent<cMbUISimpleFade>("Blocker_submenuback");

            m_CharaQuestBadge = m_Indexer.getComponent<UISprite>("CharaQuestBadge");
            m_Comingsoon_Multi = m_Indexer.getGameObject("Comingsoon_Multi");
            m_Comingsoon_Yomotu = m_Indexer.getGameObject("Comingsoon_Yomotu");
            m_Comingsoon_PVP = m_Indexer.getGameObject("Comingsoon_PVP");
            m_LeftBottomObjects = m_Indexer.getGameObject("LeftBottomObjects");
            m_Btn_MenuObj = m_Indexer.getGameObject("Btn_MenuObj");
            m_MainButtonsRoot = m_Indexer.getComponent<cMbUISimpleFade>("MainButtons");
            m_PresentBadge = m_Indexer.getComponent<UISprite>("PresentBadge");
            m_PresentCount = m_Indexer.getComponent<UILabel>("PresentCount");
            m_AcquisitionBadge = m_Indexer.getComponent<UISprite>("AcquisitionBadge");
            m_AcquisitionCount = m_Indexer.getComponent<UILabel>("AcquisitionCount");
            ShopCampaign = m_Indexer.getGameObject("ShopCampaign");

            {
                var manageData = ParamManager.ManagementData;
                {
                    // For each gated button, a released module sets the mode to
                    // eBtnInputMode.OnlyModel and deactivates its cover. An unreleased module sets
                    // NoneInput and activates the cover.
                    bool b = manageData.checkModuleRelease(eModuleRelease.No001);
                    m_ButtonList[(int)eButton.Multi].m_Controller.Mode = b ? eBtnInputMode.OnlyModel : eBtnInputMode.NoneInput;
                    m_Comingsoon_Multi.SetSafeActive(!b);

                    {
                        bool b2 = manageData.checkModuleRelease(eModuleRelease.No002);
                        m_ButtonList[(int)eButton.Yomotu].m_Controller.Mode = b2 ? eBtnInputMode.OnlyModel : eBtnInputMode.NoneInput;
                        m_Comingsoon_Yomotu.SetSafeActive(!b2);

                        {
                            bool b3 = manageData.checkModuleRelease(eModuleRelease.No003);
                            m_ButtonList[(int)eButton.PVP].m_Controller.Mode = b3 ? eBtnInputMode.OnlyModel : eBtnInputMode.NoneInput;
                            m_Comingsoon_PVP.SetSafeActive(!b3);
                            
                            m_ShinobiShopRoot1 = m_Indexer.getGameObject("ShinobiShopRoot");
                            m_ShinobiShopRoot2 = m_Indexer.getGameObject("ShinobiShopRoot2");
                            
                            // Applies the current facility locks and campaign marker before the
                            // first frame.
                            SetEnableFacilities();
                            UpdateShopCampaign();
                            ShowInit();

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Marks initialization done. Update returns at once until IsInitialize is true.
        /// </summary>
        public override void Start(){
            InitializeEnd();
        }
        
        /// <summary>
        /// The else-if chain is a priority order, and at most one branch runs per pass: shortcut
        /// auto-hide, pending kunoichi request, backdrop tap, sub-menu backdrop tap, Back, then the
        /// button row.
        /// </summary>
        public override void Update() {
            if(!IsInitialize)return;
            if(IsPlaying)return;
            
            // A popup's next scene is kept while the popup runs, so its scene can read it.
            if(!DialogExecution)m_NextScene=null;
            // Cleared every pass so a tap is reported only through the pass that saw it.
            m_PressKunoichiButton=false;
              
            if(IsShow&&!DialogExecution){
                // Example: after SetUpForFacilityTopShortCut, m_isSubMenuShow is true. A sub-menu
                // backdrop tap sets it false, and the next pass reaches this branch and hides the
                // menu.
                if(m_isShortCutMode&&!m_isSubMenuShow){
                    Hide();
                }else
                if(m_RqKunoichiListForHomeMain) {
                    m_RqKunoichiListForHomeMain=false;
                    // The flag is set before the coroutine starts, so the following passes already
                    // see DialogExecution as true.
                    m_KunoichiListExecution=true;
                    m_BlockerFade_SubMenuBack.Show();
                    cGameManager.StartCoroutine(ExecuteKunoichiList());
                    
                }else
                if(m_BlockerButton.SafeCheckTap()){
                    Hide();
                }else
                if(m_BlockerButton_SubMenuBack.SafeCheckTap()) {
                    // bgIgnore defaults to false, so the sub-menu backdrop closes along with the
                    // open sub-menu.
                    HideGenericMenuSubMenu();
                    m_BlockerButton_SubMenuBack.Reset();
                    
                }else
                if(BackButton){
                    
                    // On HomeMain, Back is not handled here. The method returns before
                    // UpdateShopCampaign.
                    if(ParentScene.SceneManager.CurrentSceneName=="HomeMain") return;
                   
                    // Back closes an open sub-menu first; a second Back then closes the whole
                    // menu.
                    if(isSubMenuShow) {
                        HideGenericMenuSubMenu();
                        
                    }else{
                        Hide();
                    }
                    
                }else{
                    // Rows are checked in table order, and break stops after the first tapped one,
                    // so only one tap is acted on per pass.
                    foreach(var item in m_ButtonList){
                        if(item.m_Controller.SafeCheckTap()){
                            
                            if(item.m_Type==eButton.Menu) {
                                Hide();
                                
                            }else
                            if(item.m_Type==eButton.Mission){
                                
                                // The flag is set before the coroutine so later passes are
                                // blocked. m_NextScene stays null here, so the transition block
                                // below is skipped.
                                m_MissionExecution = true;
                                cGameManager.StartCoroutine(ExecuteMission());
                                
                                
                            }else
                            if(item.m_Type==eButton.QuestMenu&&!m_isSubMenuShow) {
                                SetQuestBadgeCount();
                                m_QuestMenuFade.Show();
                                m_BlockerFade_SubMenuBack.Show();
                                m_isSubMenuShow=true;

                            }else
                            if(item.m_Type == eButton.BattleMenu && !m_isSubMenuShow) {
                                m_BattleMenuFade.Show();
                                m_BlockerFade_SubMenuBack.Show();
                                m_isSubMenuShow = true;

                            }else
                            if(item.m_Type == eButton.SamuraiMenu && !m_isSubMenuShow) {
                                m_SamuraiMenuFade.Show();
                                m_BlockerFade_SubMenuBack.Show();
                                m_isSubMenuShow = true;

                            }else
                            if(item.m_Type == eButton.TownMenu && !m_isSubMenuShow) {
                                // Locks are recomputed each time the town sub-menu opens, using
                                // the current player level.
                                SetEnableFacilities();
                                m_TownMenuFade.Show();
                                m_BlockerFade_SubMenuBack.Show();
                                m_isSubMenuShow = true;
                                
                            }else
                            if(item.m_Type==eButton.Kunoichi){
                                
                                m_PressKunoichiButton=true;
                                item.m_Controller.Reset();
                                m_KunoichiListExecution=true;
                                
                                // In home layout the sub-menu backdrop is kept (bgIgnore true)
                                // behind the list. In global layout the backdrop closes and the
                                // main button row is hidden as well.
                                if(m_IsHomemain){
                                    HideGenericMenuSubMenu(true);
                                    cGameManager.StartCoroutine(ExecuteKunoichiList());    
                                }else{
                                    HideGenericMenuSubMenu();
                                    m_MainButtonsRoot.Hide();
        								cGameManager.StartCoroutine(ExecuteKunoichiList());
                                }
                                
                            }else
                            if(item.m_Type == eButton.UnitList) {
                                // The unit select type is set before the scene change so the
                                // target scene reads it.
                                GameManager.ParamManager.UnitSelectType = cPrefabControllerHomeUIUnitList.eSelectType.Samurai;
                                m_NextScene = item.m_SceneName;

                            }else{
                                // Example: the Option row stores "HomeOptionTop". Rows such as
                                // StoryQuest store the whole string including its
                                // "?Argument=0&FromGlobalMenu=1" part, passed on unchanged.
                                m_NextScene = item.m_SceneName;
                            }
                             
                            // Only a real transition hides the menu and runs the per-scene resets.
                            // The scene name stays in m_NextScene for the owning scene to read.
                            if(m_NextScene!=null){
                                Hide();
                                OnChangeSceneFromGenericMenu();  // 画面遷移時に行う必要がある処理
                                item.m_Controller.Reset();
                            }
                            break;
                        }
                    }
                    
                    // Checked after the button row, so a shop press in the same pass overwrites a
                    // scene set by a row tap.
                    if(m_ShinobiShopButton1 != null && m_ShinobiShopButton2 != null)
                    {
                        if(m_ShinobiShopButton1.Press || m_ShinobiShopButton2.Press)
                        {
                            m_NextScene = "HomeMedalStore";
                            Hide();
                            OnChangeSceneFromGenericMenu();  // 画面遷移時に行う必要がある処理
                        }
                    }
                }
                // Runs on every shown pass with no popup, except the early return on Back in
                // HomeMain.
                UpdateShopCampaign();
            }
        }
        
        /// <summary>
        /// Waits one frame, then shows loading around the popup's creation and runs the popup until
        /// it returns. It takes the popup's NextScene, destroys the popup and refreshes the
        /// acquisition badge. The flag is cleared last.
        /// </summary>
        public IEnumerator  ExecuteMission() {
            yield return null;
            GenericUI.ShowLoading(true);
            
            m_Mission = new cPrefabControllerHomeMainUIGenericMission(ParentScene, null);
            yield return cGameManager.StartCoroutine(m_Mission.create());
           
            GenericUI.ShowLoading(false);
           
            yield return cGameManager.StartCoroutine(m_Mission.execute());
           
            // NextScene is read before the popup is destroyed.
            m_NextScene = m_Mission.NextScene;
            m_Mission.OnDestroy();
            m_Mission.Destroy(true);
            m_Mission = null;
            
            UpdateAcquisionCount();
            
            if(m_NextScene != null){
                OnChangeSceneFromGenericMenu();  // 画面遷移時に行う必要がある処理
                Hide();
            }
            
            // Once this is false, the next Update pass that gets past its early returns clears
            // m_NextScene.
            m_MissionExecution = false;
        }
        
        public IEnumerator ExecuteKunoichiList() {
            
            // If a list already exists, no second one is created when both a tap and a request
            // start this coroutine.
            if(m_KunoichiList!=null)yield break;
            yield return null;
            
            GenericUI.ShowLoading(true);
            
            m_KunoichiList=new cPrefabControllerHomeUIKunoichiList(ParentScene, false);
            yield return cGameManager.StartCoroutine(m_KunoichiList.CreateAll_ForGenericMenu());
            
            GenericUI.ShowLoading(false);
            
            yield return cGameManager.StartCoroutine(m_KunoichiList.Execute());
            
            // The list reports string.Empty for "no scene". In that case m_NextScene is left
            // unchanged rather than set to an empty string.
            if(m_KunoichiList.NextScene!=string.Empty){
                m_NextScene=m_KunoichiList.NextScene;
            }
            
            cGameServer        server=GameManager.ParamManager.GameServer;
            cKunoichi          kuno=m_KunoichiList.PressKunoichi();
            // A change happens only when a kunoichi was picked and its ID differs from the
            // player's current one. The local player is updated before the server call is awaited.
            bool               changed=(kuno!=null&&kuno.ID!=ParamManager.Player.Kunoichi.ID);
            
            if(changed){
                ParamManager.Player.Kunoichi=kuno;
                yield return cGameManager.StartCoroutine(server.setKunoichi(kuno.ID));
            }
            
            // In home layout only the sub-menu backdrop closes and the menu stays; otherwise the
            // whole menu hides.
            if(m_IsHomemain){
                m_BlockerFade_SubMenuBack.Hide();
            }else{
                Hide();
            }
            
            while(m_KunoichiList.IsPlayingHideAnimation)yield return null;
            
            m_KunoichiList.Destroy(true);
            m_KunoichiList=null;
            
            // The kunoichi actor is refreshed only when the current controller is the home scene
            // and the UIInfomationMenu object exists on the UI_Over layer.
            var homeScene=ParentScene.SceneManager.CurrentSceneController as cSceneControllerHomeMain;
            var information=cUtility.FindGameObject(eLayer.UI_Over,"UIInfomationMenu");
            if(homeScene!=null&&information!=null){
               yield return cGameManager.StartCoroutine(homeScene.UpdateKunoichiActor());
            }
            
            // One frame with the list still running, for the scene's poll of the next scene.
            yield return null;
            m_KunoichiListExecution=false;
        }
      

        /// <summary>
        /// Builds the optional shop buttons first, then loads and instantiates the menu prefab,
        /// then parents the buttons under roots taken from that prefab.
        /// </summary>
        public IEnumerator Create() {
            
            //忍びチャレンジ生成チェック
            cCampaignData data = ParamManager.ManagementData.getOpenCampaignData(eCampaignType.No021);
            if(data != null)
            {
                // Campaign parameter 0 is passed to the first button as its medal quest number.
                // The second button is a duplicate of the first.
                int medal_quest_no = data.getParam(0);
                m_ShinobiShopButton1 = new cPrefabControllerHomeMainUIShinobiShopButton(ParentScene);
                yield return cGameManager.StartCoroutine(m_ShinobiShopButton1.Create(medal_quest_no, eLayer.Generic));
                m_ShinobiShopButton2 = m_ShinobiShopButton1.Duplicate(eLayer.Generic);
            }

            var rm=ParentScene.ResourceManager;
            // Polls the load each frame, then instantiates the prefab on the Generic layer and
            // unloads the loaded asset with false.
            var ab=rm.Load("UI/HomeMain/UIGenericMenu",false);
            while(ab.IsLoading) yield return null;
            
            ResourceManager.InstantiatePrefabUI(ab.Object,this,eLayer.Generic,string.Empty);
            ab.Unload(false);
            
            if(data != null)
            {
                m_ShinobiShopButton1.Object.transform.parent = m_ShinobiShopRoot1.transform;
                m_ShinobiShopButton2.Object.transform.parent = m_ShinobiShopRoot2.transform;
                
                Vector3 zero = Vector3.zero;
                // Both buttons are moved to their root's origin. Only the second button's scale is
                // reset.
                m_ShinobiShopButton1.Object.transform.localPosition = m_ShinobiShopButton2.Object.transform.localPosition = zero;
                m_ShinobiShopButton2.Object.transform.localScale = Vector3.one;
                m_ShinobiShopButton1.Show(0);
                m_ShinobiShopButton2.Show(0);
            }
        }

        /// <summary>
        /// An empty string means no transition is pending.
        /// </summary>
        public string GetNextSceneName() {
            if(m_NextScene!=null)return m_NextScene;
            return string.Empty;
        }
        
        /// <summary>
        /// Read-and-clear: a second read in the same frame returns false.
        /// </summary>
        public bool PressKunoichiButton{
            get{
                var b=m_PressKunoichiButton;
                m_PressKunoichiButton=false;
                return b;
            }
        }
        
        /// <summary>
        /// Home-screen layout: no full backdrop, menu button or left-bottom objects, and the main
        /// buttons are force-shown.
        /// </summary>
        public void SetUpForHomeMain(){
            m_IsHomemain=true;
            m_BlockerButton.gameObject.SetSafeActive(false);
            m_Btn_MenuObj.SetSafeActive(false);
            m_LeftBottomObjects.SetSafeActive(false);
            setShortCutMode(false);
        }
        
        public void SetUpForGlobalMenu() {
            m_IsHomemain=false;
            m_BlockerButton.gameObject.SetSafeActive(true);
            m_Btn_MenuObj.SetSafeActive(true);
            m_LeftBottomObjects.SetSafeActive(true);
            setShortCutMode(false);
        }
        
        /// <summary>
        /// Global layout with the town sub-menu already open. Shortcut mode then closes the menu
        /// when that sub-menu closes.
        /// </summary>
        public void SetUpForFacilityTopShortCut() {
            SetUpForGlobalMenu();
            SetEnableFacilities();
            m_TownMenuFade.Show();
            m_BlockerFade_SubMenuBack.Show();
            m_isSubMenuShow=true;
            setShortCutMode(true);
        }
       
        /// <summary>
        /// m_isSubMenuShow is set true without showing any sub-menu, so shortcut mode does not hide
        /// the menu while the list starts. The flag set after StartCoroutine is still in place
        /// before the coroutine's first frame of work.
        /// </summary>
        public void SetUpForKunoichiSelectShortCut(){
            SetUpForGlobalMenu();
            m_isSubMenuShow=true;
            cGameManager.StartCoroutine(ExecuteKunoichiList());
            m_KunoichiListExecution=true;
            setShortCutMode(true);
        }
        
        /// <summary>
        /// Uses the Force variants for the main button row: hidden in shortcut mode, shown
        /// otherwise.
        /// </summary>
        private void setShortCutMode(bool isShortCut) {
            m_isShortCutMode=isShortCut;
            if(isShortCut){
                m_MainButtonsRoot.HideForce();
            }else{
                m_MainButtonsRoot.ShowForce();
            }
        }

        /// <summary>
        /// All four sub-menus are hidden, not only the open one. Passing bgIgnore true keeps the
        /// sub-menu backdrop showing.
        /// </summary>
        public void HideGenericMenuSubMenu(bool bgIgnore=false) 
        {
            m_QuestMenuFade.Hide();
            m_BattleMenuFade.Hide();
            m_SamuraiMenuFade.Hide();
            m_TownMenuFade.Hide();
            
            m_isSubMenuShow = false;
            
            if(!bgIgnore){
                m_BlockerFade_SubMenuBack.Hide();
            }
        }

        /// <summary>
        /// Used by Hide, so the sub-menus and their backdrop always close together with the menu.
        /// </summary>
        public void HideForceGenericMenuSubMenu()
        {
            m_QuestMenuFade.HideForce();
            m_BattleMenuFade.HideForce();
            m_SamuraiMenuFade.HideForce();
            m_TownMenuFade.HideForce();
            m_isSubMenuShow = false;
            m_BlockerFade_SubMenuBack.HideForce();
        }
        
        /// <summary>
        /// Smith, Market and Store each unlock when their OpenLevel is at most the player level.
        /// Example: with open level 10 and player level 9, the lock object is shown, the label is
        /// formatted with 10, and the button gets NoneInput. At player level 10 the facility
        /// unlocks.
        /// </summary>
        public void SetEnableFacilities()
        {
            var openLevel=GameManager.ParamManager.Smith.OpenLevel;
            var playerLevel=GameManager.ParamManager.Player.Level;
            var enable=openLevel<=playerLevel;
            
            m_Indexer.getGameObject("SmithLock").SetSafeActive(!enable);
            m_Indexer.searchIndexAndSetupComponent<UILabel>("SmithUnlockLv",(label)=>label.text=string.Format(Text.Get("FacilityUnlockLv"),openLevel));
            m_ButtonList[(int)eButton.Smith].m_Controller.Mode=enable?eBtnInputMode.OnlyModel:eBtnInputMode.NoneInput;
            
            openLevel=GameManager.ParamManager.Market.OpenLevel;
            enable=openLevel<=playerLevel;
            
            m_Indexer.getGameObject("MarketLock").SetSafeActive(!enable);
            m_Indexer.searchIndexAndSetupComponent<UILabel>("MarketUnlockLv",(label)=>label.text=string.Format(Text.Get("FacilityUnlockLv"),openLevel));
            m_ButtonList[(int)eButton.Market].m_Controller.Mode=enable?eBtnInputMode.OnlyModel:eBtnInputMode.NoneInput;

            openLevel=GameManager.ParamManager.Store.OpenLevel;
            enable=openLevel<=playerLevel;
            
            m_Indexer.getGameObject("StoreLock").SetSafeActive(!enable);
            m_Indexer.searchIndexAndSetupComponent<UILabel>("StoreUnlockLv",(label)=>label.text=string.Format(Text.Get("FacilityUnlockLv"),openLevel));
            m_ButtonList[(int)eButton.Store].m_Controller.Mode=enable?eBtnInputMode.OnlyModel:eBtnInputMode.NoneInput;
        }
        



        /// <summary>
        /// Destroys whichever popup is still alive and, if both exist, the two shop buttons.
        /// </summary>
        public override void OnDestroy()
        {
            if(m_Mission != null)
            {
                m_Mission.Destroy(true);
                m_Mission = null;
            }
            if(m_KunoichiList != null)
            {
                m_KunoichiList.Destroy(true);
                m_KunoichiList = null;
            }
            if(m_ShinobiShopButton1 != null && m_ShinobiShopButton2 != null)
            {
                m_ShinobiShopButton1.Destroy(true);
                m_ShinobiShopButton2.Destroy(true);
                m_ShinobiShopButton1 = m_ShinobiShopButton2 = null;
            }
        }


        /// <summary>
        /// Badges are refreshed on every Show. The first shop button is shown only on HomeMain; the
        /// second is not touched here.
        /// </summary>
        public override void Show(float delay = 0.0f)
        {
            base.Show(delay);
            m_BlockerFade.Show();
            UpdatePresentCount();
            UpdateAcquisionCount();
            
            if(m_ShinobiShopButton1!=null) {
                if(ParentScene.SceneManager.CurrentSceneName=="HomeMain") {
                    m_ShinobiShopButton1.Show(0);
                }else{
                    m_ShinobiShopButton1.Hide(0);
                }
            }
        }

        /// <summary>
        /// Also force-closes the sub-menus, so reopening starts at the main button row with
        /// m_isSubMenuShow false.
        /// </summary>
        public override void Hide(float delay = 0.0f)
        {
            base.Hide(delay);
            m_BlockerFade.Hide();
            HideForceGenericMenuSubMenu();
        }

        /// <summary>
        /// 各所から遷移するメニュー(UIGenericMenu)でシーン遷移を行うときにコールされるメソッド
        /// </summary>
        public void OnChangeSceneFromGenericMenu()
        {
            GameManager.ParamManager.UIRemembrance.ClearScrollOffsetAll();       // ScrollViewのオフセットをリアルタイム記憶用以外リセット
            UnitGrowthDetail.ResetGrowthDetailParam();                          // cUnitGrowthDetail詳細シーンのパラメーターをリセット
            WeaponList.OnGenericMenuSceneChange();                              // 装備一覧シーンのパラメーターをリセット
        }
        
        /// <summary>
        /// クエストメニューのBadgeを更新
        /// </summary>
        private void SetQuestBadgeCount()
        {
            // Counts distinct Story values among chara quests that are playable at Normal and not
            // cleared. Example: three uncleared quests from two stories give 2. Counts below 10
            // use one sprite, and 10 or more use the other.
            var list = GameManager.ParamManager.QuestTable.listCharaAll();
            var badgeCount = list
                .Where(x => x.checkPlayable(eQuestDifficulty.Normal, false) && !x.checkQuestClear())
                .Select(x => x.Story)
                .Distinct()
                .Count();
            
            if(badgeCount <= 0)
            {
                m_CharaQuestBadge.gameObject.SetSafeActive(false);
                return;
            }

            m_CharaQuestBadge.gameObject.SetSafeActive(true);
            m_Indexer.searchIndexAndSetupComponent<UILabel>("CharaQuestBadgeCount", (label) => label.text=badgeCount.ToString());
            m_CharaQuestBadge.spriteName = (badgeCount < 10) ? "st_badge02" : "st_badge03";
            m_CharaQuestBadge.MakePixelPerfect();
        }
        
        /// <summary>
        /// Hides the badge at zero. Otherwise it writes the count and picks the sprite by the same
        /// below-10 rule.
        /// </summary>
        private void UpdatePresentCount(){
            var count=GameManager.ParamManager.Player.PresentCount;
            if(count==0){
                m_PresentBadge.gameObject.SetSafeActive(false);
                return;
            }
            
            m_PresentBadge.gameObject.SetSafeActive(true);
            m_PresentCount.text=count.ToString();
            m_PresentBadge.spriteName=(count<10)?"st_badge02":"st_badge03";
            m_PresentBadge.MakePixelPerfect();
        }
        
        /// <summary>
        /// The marker is active exactly while the gem-buy campaign check returns true.
        /// </summary>
        private void UpdateShopCampaign()
        {
            if (ShopCampaign == null) return;
            bool iscampaign = ParamManager.IsOpenGemBuyCampain();
            ShopCampaign.SetSafeActive(iscampaign);
        }
        
        /// <summary>
        /// Sums the Daily, Event and Game counts. Example: 2 + 0 + 9 = 11, which selects the
        /// 10-or-more sprite.
        /// </summary>
        private void UpdateAcquisionCount() {
            var mission=GameManager.ParamManager.Mission;
            var count=mission.GetCanAcquisitionCount(eMissionCategory.Daily);
            count+=mission.GetCanAcquisitionCount(eMissionCategory.Event);
            count+=mission.GetCanAcquisitionCount(eMissionCategory.Game);
            
            if(count==0){
                m_AcquisitionBadge.gameObject.SetSafeActive(false);
                return;
            }

            m_AcquisitionBadge.gameObject.SetSafeActive(true);
            m_AcquisitionBadge.spriteName=(count<10)?"st_badge02":"st_badge03";
            m_AcquisitionBadge.MakePixelPerfect();
            m_AcquisitionCount.text=count.ToString();
        }
        
        /// <summary>
        /// False when no list exists, so callers can poll it outside a running list.
        /// </summary>
        public bool KunoichiListIsPlayingHideAnimation() {
            return m_KunoichiList!=null&&m_KunoichiList.IsPlayingHideAnimation;
        }
    }
}
