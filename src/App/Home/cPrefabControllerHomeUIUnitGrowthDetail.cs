/*
 * Runs the detail screen for one samurai, with three swipeable pages (status, skill, profile), an
 * accessory panel, a 3D actor and a 2D figure. Create loads the UI bundles and builds the
 * sub-controllers, then registers the pages in a page scroll. Update advances the queued atlas and
 * actor load coroutines every frame; once the screen is created, initialized, not playing and not
 * exiting, it also polls input into m_Press. Execute's loop reads m_Press and either runs a dialog
 * coroutine inline or leaves with a result, a scene phase request or a quest ID. m_IsDialogPhase
 * stops input polling while a dialog runs, and the m_Rq* fields let a newer samurai request cancel
 * an older load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai;
using Samurai.UI;
using Samurai.SDebug;
using Samurai.ThreeD;
using Samurai.App;
using Samurai.App.Home;
using Samurai.App.Home.MyPageStore;
using Samurai.App.Generic;
using Samurai.App.Common;
using Samurai.App.Battle;
using Samurai.Sound;

namespace Samurai.App.Home
{
    /// <summary>
    /// Depends on the parent scene being a cSceneControllerHomeUnitGrowthDetail for its synthesis,
    /// server and menu features. Several coroutines simply stop when it is not.
    /// </summary>
    public class cPrefabControllerHomeUIUnitGrowthDetail : aPrefabController
    {
        /// <summary>
        /// The numeric values double as page-scroll indices: Create adds Status, Skill and Profile
        /// in that order, so the scroll's CurrentIndex can be cast straight to ePage. Init is not a
        /// page; it only marks that no page has been centred yet.
        /// </summary>
        public enum ePage
        {
            Status,
            Skill,
            Profile,
            Init,
        }

        /// <summary>
        /// Holds the single input chosen for a frame. checkButton writes every value except
        /// EvolveEnd, which only executeEvolution sets, to tell Execute that the evolution was
        /// confirmed.
        /// </summary>
        public enum ePress
        {
            None,
            Back,
            Menu,
            PageUp,
            PageDown,
            FragAdd,
            PowerUp,
            Evolve,
            EvolveEnd,
            GradeUp,
            AccessoryTap,
            WeaponHold,
            WeaponTap,
            ViewModeON,
            ViewModeOFF,
            Lock,
            FigureSmall,
            FigureFull,
            PrevSamurai,
            NextSamurai,
            EquipAll,
        }

        /// <summary>
        /// checkButton resets this to None at the start of each poll. During a dialog phase it
        /// returns before the reset, so the last press stays in place until polling resumes.
        /// </summary>
        private ePress			m_Press = cPrefabControllerHomeUIUnitGrowthDetail.ePress.None;
        /// <summary>
        /// Starts at Init, so the first onCenter callback (index 0, Status) is treated as a page
        /// change and sets up the 3D view.
        /// </summary>
        private ePage			m_CurrentPage = cPrefabControllerHomeUIUnitGrowthDetail.ePage.Init;
		private cSamurai		m_Samurai;
        /// <summary>
        /// ReleaseThumb calls releaseAtlas on this samurai and then clears the field, so it always
        /// names the samurai whose atlas this screen must release next.
        /// </summary>
        private cSamurai        m_LoadAtlasTargetSamurai;   //Atlasを読み込み中のサムライ
		
		private cMbUIControlIndexer     m_Indexer;
		private UICenterOnChild			m_Center;
        /// <summary>
        /// Set by RequestExit. From then on Update keeps advancing the load coroutines but no
        /// longer polls buttons.
        /// </summary>
        private bool m_RqExit;
        /// <summary>
        /// Set for the whole run of each dialog coroutine. While it is true, checkButton and
        /// isSwipeEnable ignore input, so a second dialog cannot be started on top of the first.
        /// </summary>
        private bool m_IsDialogPhase;

        const int FigWidth = 600;
        const int FigHeight = 600;
        const int FigFullWidth = 640;
        const int FigFullHeight = 800;
        /// <summary>
        /// 600 / 600 gives 1.0 for the small figure.
        /// </summary>
        const float FigAspect = (float)FigWidth / (float)FigHeight;
        /// <summary>
        /// Height over width, 800 / 640 = 1.25, unlike FigAspect, which divides width by height.
        /// </summary>
        const float FigFullAspect = (float)FigFullHeight / (float)FigFullWidth;
        /// <summary>
        /// Exposed through Result. Execute sets it to ChangeSamuraiNext or ChangeSamuraiPrev just
        /// before leaving on a swipe; for every other exit it stays None.
        /// </summary>
        private eDetailResult m_DetailResult;
        private cPrefabControllerHomeUIUnitGrowthDetailOver m_UIOver = null;
        private cPrefabControllerHomeUIUnitGrowthDetailStatus m_Status = null;
        private cPrefabControllerHomeUIUnitGrowthDetailSkill m_Skill = null;
        private cPrefabControllerHomeUIUnitGrowthDetailProfile m_Profile = null;
        private cPrefabControllerHomeUIUnitGrowthDetailAccessory m_Accessory = null;
        private cPrefabControllerHomeUIUnitCraftTreeDlg m_CraftTree = null;
        private cPrefabControllerCommonUIBackgroundSamurai m_BackgroundSamurai = null;
        private cPrefabControllerHomeUIUnitEquipAllConfirmDialog m_EquipAllDialog;

		/// <summary>
		/// The main 3D actor produced by loadActor. Each new load destroys the previous actor
		/// before starting, and ReleaseActor destroys the current one.
		/// </summary>
		private cMbActorControllerCommonSamurai m_SamuraiActor;

        private cPrefabControllerHomeUIGradeUpEquipItems m_UIGradeUpEquipItems;
		/// <summary>
		/// A second actor loaded only for the grade-up presentation. It is handed to
		/// m_UIGradeUpEquipItems and destroyed by DestroyActor_GradeUp when the presentation ends.
		/// </summary>
		private cMbActorControllerCommonSamurai m_SamuraiActor_GradeUp;
		/// <summary>
		/// Serialises loadActor_GradeUp calls: a second call waits until the first one clears this
		/// flag.
		/// </summary>
		private bool m_gradupActorLoading = false;

        private cSceneControllerHomeUnitGrowthDetail m_GrowthDetailScene = null;

        private cMbUIControlButton m_BtFig2D;
        private cMbUIControlButton m_BtFigFull;
        private cMbUIControlSwipe	m_SwipeHorizontal;
        private UISprite		m_SpFig2D;
        private UISprite		m_SpFigFull;
        private cMbUISimpleFade	m_Fig2D;
        private GameObject	    m_Stand;
        private cMbUISimpleFade	m_FigFull;
        private cMbUIPageScroll     m_mbPageScroll;	// ScrollView
        private UILabel m_CharaName;
        private UILabel m_CharaVoice;
        private UILabel         m_Illustratior;
        private UILabel         m_FragCount;
        private cMbUIControlButton m_LockBtn;
        private UISprite m_LockSprite;
        /// <summary>
        /// The item and its slot come from the last accessory tap in checkButton. They are read
        /// later by execCraftTreeDialog and attachAccessory. The slot stays -1 until the first tap.
        /// </summary>
        private cItem m_AccessorySelect;
        private int m_AccessorySelectSlot = -1;
        /// <summary>
        /// Set only at the very end of Create. Until then Update does not poll input, and
        /// SetSimpleMode only stores its value.
        /// </summary>
        private bool m_IsCreated = false;
        private cUIEnvironment m_Env;
        private cMbCriAtomSource m_Voice;
        private cPrefabControllerHomeUIUnitGrowthDetailBase m_DetailBase = null;
        private UIPanel m_DetailBasePanel;
        
        /// <summary>
        /// In simple mode the lock container is hidden, the List phase request is skipped and the
        /// tutorial is not run. Status, accessory and detail base receive the flag through their
        /// own SetSimpleMode.
        /// </summary>
        private bool m_isSimple = false;
        
        /// <summary>
        /// Together with m_RqLoadAtlasSamurai, this implements "latest request wins" for atlas
        /// loading in loadSamuraiAtlas.
        /// </summary>
        private bool				m_IsLoadingAtlas = false;
        private cSamurai			m_RqLoadAtlasSamurai;
        /// <summary>
        /// The newest samurai passed to loadActor. A running load compares against it to find out
        /// that it has been superseded.
        /// </summary>
        private cSamurai            m_RqLoadSamurai;

		/// <summary>
		/// Coroutines queued here are advanced by Update rather than awaited. IsLoadingResource
		/// reports true while the list is non-empty, and Execute waits on that before releasing
		/// resources.
		/// </summary>
		private ArrayList m_ResourceLoadCoroutine = new ArrayList();
		/// <summary>
		/// The Detail3D root camera. It is toggled on and off in place of the actor to show or hide
		/// the 3D view.
		/// </summary>
		private UnityEngine.Camera m_ActorDetailCamera;
		
		/// <summary>
		/// True while loadActor is loading. A superseded load clears it early so the newer request
		/// can start.
		/// </summary>
		private bool m_actorLoading = false;

        public cPrefabControllerHomeUIUnitGrowthDetail(aSceneController parentScene)
            : base(parentScene)
        {
            // The cast yields null when the parent is another scene type. The null checks in the
            // dialog coroutines and the Menu branch rely on this.
            m_GrowthDetailScene = parentScene as cSceneControllerHomeUnitGrowthDetail;
        }

        public eDetailResult Result{ get{ return m_DetailResult; } }
        public bool IsDialogPhase() { return m_IsDialogPhase; }
		public cPrefabControllerHomeUIUnitGrowthDetailStatus Status{ get{return m_Status; } }

        /// <summary>
        /// When true, horizontal swipes cannot switch to the previous or next samurai.
        /// </summary>
        public bool SealSamuraiChange {get; set;} // 武将変更不可能状態か？

        /// <summary>
        /// Non-zero after a dialog asked to launch a quest. Execute uses it to leave its loop after
        /// the fragment and craft-tree dialogs, and it is reset to 0 at the start of each Execute.
        /// </summary>
        public int QuestID { get; private set;}             // クエストID
        public int QuestStageID { get; private set; }       // クエストステージID
        public eQuestDifficulty QuestStageDifficulty { get; private set; }     // クエストの難易度

        public override void Update()
        {
            // Runs before any of the early returns below, so atlas and actor loading keep
            // progressing during creation, dialogs, animations and after an exit request.
            if (m_ResourceLoadCoroutine.Count > 0)
            {
                cCoroutine.Run(m_ResourceLoadCoroutine);
            }

            if (!m_IsCreated)
            {
                return;
            }
            if (!IsInitialize)
            {
                return;
            }
            if (IsPlaying)
            {
                return;
            }
            if (m_RqExit)
            {
                return;
            }
            this.checkButton();
        }

        /// <summary>
        /// Applied by initialize3D: the camera is moved here and then rotated from identity by
        /// ActorCameraEulerAngle.
        /// </summary>
        static readonly UnityEngine.Vector3 ActorCameraPosition = new UnityEngine.Vector3(0.72f, 1.20f, 6.25f);
        static readonly UnityEngine.Vector3 ActorCameraEulerAngle = new UnityEngine.Vector3(5.67f, -172.8805f, 0.5696f);
        const float SAMURAI_CAM_POS_X			= 0.72f;
        const float SAMURAI_CAM_POS_Y			= 1.20f;
        const float SAMURAI_CAM_POS_Z			= 6.25f;
        const float SAMURAI_CAM_ROT_X			= 5.67f;
        const float SAMURAI_CAM_ROT_Y			= -172.8805f;
        const float SAMURAI_CAM_ROT_Z			= 0.5696f;
        /// <summary>
        /// Not set on the camera directly. It is given to cMb3DAdjustVerticalAspect as its base
        /// field of view.
        /// </summary>
        const float ActorCameraFieldOfView = 20f;
        const float ActorCameraNearClip	= 0.3f;
        const float ActorCameraFarClip = 400;
        /// <summary>
        /// Part of the scale passed to the actor loader; loadActor traces the formula with numbers.
        /// </summary>
        const float ActorScale = 1.35f;
		
        static readonly UnityEngine.Vector3 ActorLightPosition = new UnityEngine.Vector3(0.5f, 1.5f, 2);

        /// <summary>
        /// The loader spawns actors at y = 100; after loading they are moved to this point in front
        /// of the camera.
        /// </summary>
        static readonly UnityEngine.Vector3 ActorPosition = new UnityEngine.Vector3(0.2f, -0.25f, 0f);
		
		
        /// <summary>
        /// Input is checked in a fixed order and stops at the first hit: lock button, fragment
        /// button, accessory panel, then swipes, back or exit, menu, the two figure buttons, and
        /// last page-scroll input. Only one ePress can result per frame.
        /// </summary>
        private void checkButton()
        {
            if (this.IsDialogPhase())
            {
                return;
            }

            this.m_Press = ePress.None;
    		if (this.m_LockBtn.State == eBtnState.Release)                this.m_Press = ePress.Lock;
    		else if(this.m_Status.FragButton.Press)                       this.m_Press = ePress.FragAdd;
            else
            { 
                // The accessory panel is polled only when neither the lock nor the fragment button
                // fired, so its own button state is not consumed on those frames.
                cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress accesPress = m_Accessory.checkButton();
                switch(accesPress)
                {
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.Evol:
                        m_Press= ePress.Evolve;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.GradeUp:
                        m_Press     = ePress.GradeUp;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.PowerUp:
                        m_Press     = ePress.PowerUp;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.Weapon:
                        m_Press     = ePress.WeaponTap;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.HoldWeapon:
                        m_Press     = ePress.WeaponHold;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.Item1:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.Item2:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.Item3:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.Item4:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.Item5:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.Item6:
                        // The slot is the accessory press's integer value minus one. It both
                        // indexes m_Accessory.Accessory here and is later passed as the slot to
                        // the craft tree and to setEquipItem.
                        m_AccessorySelectSlot = (int)accesPress - 1;
                        m_AccessorySelect           = m_Accessory.Accessory[m_AccessorySelectSlot];
                        m_Press = ePress.AccessoryTap;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.EquipAll:
                        m_Press = ePress.EquipAll;
                        break;
                }
            }
    		// Any press from the accessory panel, lock or fragment button ends the check for this
    		// frame, so a swipe on the same frame is ignored.
    		if(this.m_Press != ePress.None) return;
			
			// A left swipe moves to the next samurai and a right swipe to the previous one. Both
			// are blocked by menus, dialogs, a dialog phase or SealSamuraiChange, and both play
			// the page-change sound.
			if(this.isSwipeEnable() && this.m_SwipeHorizontal.IsSwipe(eSwipeDirection.Left) && !SealSamuraiChange)
			{
                SoundManager.PlaySE(ePermanentlySE.se015_PageChange, false);
				this.m_Press = ePress.NextSamurai;
			}
			else if(this.isSwipeEnable() && this.m_SwipeHorizontal.IsSwipe(eSwipeDirection.Right) && !SealSamuraiChange)
			{
                SoundManager.PlaySE(ePermanentlySE.se015_PageChange, false);
				this.m_Press = ePress.PrevSamurai;
			}
            else if (BackButton || this.m_DetailBase.BtnExit)     this.m_Press = cPrefabControllerHomeUIUnitGrowthDetail.ePress.Back;
            else if (m_DetailBase.BtnMenu)     this.m_Press = cPrefabControllerHomeUIUnitGrowthDetail.ePress.Menu;
            else if (this.m_BtFig2D.State == eBtnState.Release) this.m_Press = ePress.FigureSmall;
            else if (this.m_BtFigFull.State == eBtnState.Release) this.m_Press = ePress.FigureFull;
            else if (isSwipeEnable())
			{
				// Reached only when nothing else was pressed. A page change made by the scroll
				// arrives later through the onCenter callback that Awake registered.
				this.m_mbPageScroll.CheckInputAndAction();
			}
        }

        /// <summary>
        /// Called by the centre-on-child component whenever a page settles. Its index is cast to
        /// ePage, and the call does nothing when the page is the same as before.
        /// </summary>
        private void onCenter(GameObject obj)
        {
            ePage next_page = (ePage)this.m_mbPageScroll.CurrentIndex;
            if (m_CurrentPage == next_page)
            {
                // 変わっていないから無視する
                return;
            }

            // ページが変わったら色々やる
            if (m_CurrentPage == ePage.Skill && m_Skill != null)
            {
                // 前がスキル
                m_Skill.ClosePopup();
                // Leaving the skill page closes any open skill popup and stops the skill page
                // before the new page is shown.
                m_Skill.RequestExit();
            }
            
            m_CurrentPage = next_page;
            // Status and Skill show the 3D actor and background and hide the 2D figure; Profile
            // does the reverse. The skill page is restarted each time it is entered. Init has no
            // case.
            switch (m_CurrentPage)
            {
                case cPrefabControllerHomeUIUnitGrowthDetail.ePage.Status:
                case cPrefabControllerHomeUIUnitGrowthDetail.ePage.Skill:
                    showSamurai3DAndBackSamurai(true);
                    showSamuraiFig2DProfile(false);
                    if (m_CurrentPage == ePage.Skill)
                    {
                        m_Skill.RequestStart();
                    }
                    break;
                case cPrefabControllerHomeUIUnitGrowthDetail.ePage.Profile:
                    showSamurai3DAndBackSamurai(false);
                    showSamuraiFig2DProfile(true);
                    break;
            }
        }
        
        /// <summary>
        /// Creates a root only for those of the three layers that do not have one yet. All
        /// creations run together, and the method returns once every one has finished.
        /// </summary>
        private IEnumerator initializeLayer()
        {
            const eLayer uiover = eLayer.UI_Over;
            const eLayer layer3D = eLayer.Detail3D;
            const eLayer effect = eLayer.UIEffect3D_Over;
            
            ArrayList coroutineList = new ArrayList();
            
            // rootコンポーネントの確認と作成
            if (cUtility.GetRoot(layer3D) == null)
            {
                // Pooled so the roots are created in parallel by the shared loop below rather than
                // one after another.
                cCoroutine.Pool(cUtility.CreateRoot(layer3D), coroutineList);
            }
            if (cUtility.GetRoot(uiover) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(uiover), coroutineList);
            }
            if (cUtility.GetRoot(effect) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(effect), coroutineList);
            }
            while (cCoroutine.Run(coroutineList))
            {
                yield return null;
            }
        }		
		
        /// <summary>
        /// Order matters. The layers and the 3D camera are prepared first, and any previous
        /// sub-controllers are destroyed. The asset binders are loaded, then every sub-controller's
        /// Create and the main prefab bundle run together. Only then is the prefab instantiated and
        /// each sub-controller's initialization awaited before the pages are registered.
        /// </summary>
        public IEnumerator Create(cSamurai sam)
        {
            yield return cGameManager.StartCoroutine(initializeLayer());
            initialize3D();
            
            var corList = new ArrayList();
            cResourceManager rm = this.ParentScene.ResourceManager;
            // Set before the prefab is instantiated because Awake calls applyLockButton, which
            // reads m_Samurai.Favo.
            this.m_Samurai = sam;

            // On a first call all sub-controllers are null, so this only releases any previous
            // atlas; on a repeat call it tears down the previous set.
            this.ReleaseObject();


            cAssetBundleBinder Binder = rm.LoadBinder("UI/Home", new string[] { "UIUnitGrowthDetail", "UIUnitGrowthDetailProfile", "UIUnitGrowthDetailSkill", 
                "UIUnitGrowthDetailStatus", "UIUnitGrowthDetailAccessory", "UIUnitAccessoryItem", "UIUnitGrowthDetailOver" });
            cCoroutine.Pool(cCoroutine.IsLoading(Binder, false), corList);
            cAssetBundleBinder Binder2 = rm.LoadBinder("UI/Common", new string[] { "UIBackgroundSamurai", "SamuraiThumb", "ItemThumb", "UICommandSkillButton" , "UIHexIcon", "UISkillIcon" });
            cCoroutine.Pool(cCoroutine.IsLoading(Binder2, false), corList);
            
            while (cCoroutine.Run(corList)) yield return null;

            m_Profile = new cPrefabControllerHomeUIUnitGrowthDetailProfile(this.ParentScene, isEasy: false);
            m_Skill = new cPrefabControllerHomeUIUnitGrowthDetailSkill(this.ParentScene, isEasy: false);
            m_Status = new cPrefabControllerHomeUIUnitGrowthDetailStatus(this.ParentScene, m_isSimple);
            m_Accessory = new cPrefabControllerHomeUIUnitGrowthDetailAccessory(this.ParentScene);
            m_UIOver = new cPrefabControllerHomeUIUnitGrowthDetailOver(this.ParentScene);
            m_BackgroundSamurai = new cPrefabControllerCommonUIBackgroundSamurai(this.ParentScene);
            m_EquipAllDialog = new cPrefabControllerHomeUIUnitEquipAllConfirmDialog(ParentScene);
            eLayer itemlayer = eLayer.UI_Over;
            
            cCoroutine.Pool(m_Profile.Create(this.m_Samurai, itemlayer), corList);
            cCoroutine.Pool(m_Skill.Create(this.m_Samurai, itemlayer), corList);
            cCoroutine.Pool(m_Status.Create(this.m_Samurai, itemlayer), corList);
            cCoroutine.Pool(m_Accessory.Create(this.m_Samurai), corList);
            cCoroutine.Pool(m_BackgroundSamurai.Create(), corList);
            cCoroutine.Pool(m_EquipAllDialog.Create(), corList);
            cCoroutine.Pool(m_UIOver.Create(), corList);
			
            cAssetBundle ab = rm.Load("UI/Home/UIUnitGrowthDetail", false);
            cCoroutine.Pool(cCoroutine.IsLoading(ab, false), corList);
            while (cCoroutine.Run(corList)) yield return null;

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            // Unload(false) drops the bundle but keeps the objects already instantiated from it.
            ab.Unload(false);
			
            while (!m_Status.IsInitialize)     yield return null;
            while (!m_Skill.IsInitialize)        yield return null;
            while (!m_Profile.IsInitialize)    yield return null;
            while (!m_Accessory.IsInitialize) yield return null;
            while (!m_BackgroundSamurai.IsInitialize) yield return null;
            
            // Every sub-controller must report initialized before its Object is added to the page
            // scroll below.
            while (!m_EquipAllDialog.IsInitialize)
            {
                yield return null;
            }
            
            while (!m_UIOver.IsInitialize)
            {
                yield return null;
            }
			
            while (!this.IsInitialize) yield return null;

            // The order of AddPage defines the scroll indices that ePage values are cast to and
            // from.
            m_mbPageScroll.AddPage(m_Status.Object, "CommonStatusTitle");
            m_mbPageScroll.AddPage(m_Skill.Object, "CommonSkillTitle");
            m_mbPageScroll.AddPage(m_Profile.Object, "CommonWeaponDetails_Detail");
            
            /* まだもとのシーンでひょくしてない間にadjustが走るとpositionが狂う */
    		this.m_mbPageScroll.Reposition();
            
            // m_DetailBase may not be attached yet, hence the null check; setDetailBase applies
            // the same flag when it arrives later.
            m_Status.SetSimpleMode(m_isSimple);
            m_Accessory.SetSimpleMode(m_isSimple);
            m_UIOver.LockContainer.SetSafeActive(!m_isSimple);
            if (m_DetailBase != null)
            {
                m_DetailBase.SetSimpleMode(m_isSimple);
            }
            

            // The binders are released only after every controller that loaded from them has
            // finished initializing.
            Binder2.Release();
            Binder.Release();
            

            this.applyFullView();
			
            // Queued for Update rather than awaited, so Create ends before the atlas and actor are
            // ready; m_IsCreated turns on input handling right after.
            cCoroutine.Pool(loadSamuraiAtlas(this.m_Samurai), m_ResourceLoadCoroutine);
            cCoroutine.Pool(loadActor(this.m_Samurai), m_ResourceLoadCoroutine);
            
            this.m_IsCreated = true;
        }
        
        /// <summary>
        /// Switches the screen to another samurai without rebuilding the UI. The old atlas is
        /// released first, the text pages are refreshed and the accessory panel is awaited. New
        /// atlas and actor loads are then queued, and these supersede any older pending requests
        /// through the m_Rq* fields.
        /// </summary>
        public IEnumerator SetupSamurai(cSamurai samurai)
        {
            ReleaseThumb();
            
            m_Samurai = samurai;

            m_Profile.SetupSamurai(m_Samurai);
            m_Status.SetupSamurai(m_Samurai);
            m_Skill.SetupSamurai(m_Samurai);
            this.applyLockButton();
            this.applyFullView();
            
            // The craft tree dialog is created lazily and kept between taps, so an existing one
            // must be pointed at the new samurai.
            if (m_CraftTree != null)
            {
                m_CraftTree.ChangeSamurai(m_Samurai);
            }

            yield return cGameManager.StartCoroutine(m_Accessory.SetupSamurai(m_Samurai));

            m_Status.SetSimpleMode(m_isSimple);
            m_Accessory.SetSimpleMode(m_isSimple);
            m_UIOver.LockContainer.SetSafeActive(!m_isSimple);
            if (m_DetailBase != null)
            {
                m_DetailBase.SetSimpleMode(m_isSimple);
            }

            cCoroutine.Pool(loadSamuraiAtlas(this.m_Samurai), m_ResourceLoadCoroutine);
            cCoroutine.Pool(loadActor(this.m_Samurai), m_ResourceLoadCoroutine);
        }
        
        /// <summary>
        /// Before Create has finished, the flag is only stored, and Create applies it. Afterwards
        /// it is pushed to the sub-controllers immediately.
        /// </summary>
        public void SetSimpleMode(bool isSimple)
        {
            m_isSimple = isSimple;
            if (m_IsCreated)
            {
                m_Status.SetSimpleMode(isSimple);
                m_Accessory.SetSimpleMode(isSimple);
                m_UIOver.LockContainer.SetSafeActive(!m_isSimple);
                m_DetailBase.SetSimpleMode(isSimple);
            }
        }
        
        /// <summary>
        /// 固有情報全て適用
        /// </summary>
        private void applyFullView()
        {
            // Leaves the labels unchanged when no samurai is set.
            if (m_Samurai != null)
            {
                m_CharaName.text = m_Samurai.Name;
                m_CharaVoice.text = m_Samurai.Data.VoiceActor;
                m_Illustratior.text = m_Samurai.Data.Illustrator;
            }
        }

		/// <summary>
		/// Looks up the named UI parts through the indexer. The swipe, lock, page scroll and centre
		/// components come from m_UIOver, so that controller must already exist. The two figure
		/// fades are activated and then hidden at once, so later Show calls can fade them in.
		/// </summary>
		public override void Awake()
		{
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_Center = m_UIOver.CenterOnChild;
            m_BtFig2D = m_Indexer.getComponent<cMbUIControlButton>("Fig2D");
            m_BtFigFull = m_Indexer.getComponent<cMbUIControlButton>("FigFull");
            m_SpFig2D = m_Indexer.getComponent<UISprite>("Fig2D");
            m_SpFigFull = m_Indexer.getComponent<UISprite>("FigFull");
            m_Fig2D = m_Indexer.getComponent<cMbUISimpleFade>("Fig2DBase");
            m_FigFull = m_Indexer.getComponent<cMbUISimpleFade>("FigFullBase");
            m_Stand = m_Indexer.getGameObject("Stand");
            m_CharaName = m_Indexer.getComponent<UILabel>("CharaName");
            m_CharaVoice = m_Indexer.getComponent<UILabel>("CharaVoice");
            m_Illustratior = m_Indexer.getComponent<UILabel>("Illustrator");
            m_FragCount = m_Indexer.getComponent<UILabel>("FragCount");
            m_SwipeHorizontal = m_UIOver.SwipeHorizontal;
            m_LockBtn = m_UIOver.LockBtn;
            m_LockSprite = m_UIOver.LockSprite;
            m_mbPageScroll   = m_UIOver.PageScroll;

            // All page-change handling, including showing and hiding the 3D view, is driven from
            // this callback.
            m_Center.onCenter = this.onCenter;
            m_Fig2D.gameObject.SetSafeActive(true);
            m_Fig2D.HideForce();
            m_FigFull.gameObject.SetSafeActive(true);
            m_FigFull.HideForce();
            applyLockButton();
            this.ShowInit();
        }
        
        // 初期化が完了した通知
        public override void Start()
        {
            // Marks this controller as initialized; Create waits on IsInitialize before
            // registering the pages.
            this.InitializeEnd();
        }

        /// <summary>
        /// Latest request wins. Each call records its samurai, then waits for any load already
        /// running. A call superseded while waiting exits without loading. Example: while A loads,
        /// B and then C are requested; when A finishes, B sees C as the request and quits, and C
        /// loads.
        /// </summary>
        private IEnumerator loadSamuraiAtlas(cSamurai sam)
        {
            m_RqLoadAtlasSamurai = sam;
            while (m_IsLoadingAtlas)
            {
                yield return null;
            }
            if (m_RqLoadAtlasSamurai != sam)
            {
                yield break;
            }

            m_IsLoadingAtlas = true;
            // The previous samurai's atlas is released just before the new one is requested, so
            // only one is held at a time.
            ReleaseThumb();
            this.m_LoadAtlasTargetSamurai = sam;
            {
                yield return cGameManager.StartCoroutine(this.m_LoadAtlasTargetSamurai.loadAtlas(false));
            }
            // If another request arrived during this load, the sprites are not updated here. The
            // newer call releases this atlas through ReleaseThumb when it starts.
            if (m_RqLoadAtlasSamurai == sam)
            {
                //  m_Samurai.loadAtlas の戻り値は cAssetBundle の m_IsLoadedAtlas のフラグが立ってからなので、
                //  ここで確実に Atlasが取得出来る。
                applySamuraiSprite();
            }

            // Cleared even when superseded, which lets the next waiting call go on.
            m_IsLoadingAtlas = false;
        }

        /// <summary>
        /// Removes each page from the scroll before destroying its controller, then nulls the
        /// field, so a second call does nothing for controllers already released.
        /// </summary>
        private void ReleaseObject()
        {
            if (m_Profile != null)
            {
                m_mbPageScroll.RemovePage(m_Profile.Object);
                m_Profile.Destroy();
                m_Profile = null;
            }
            if (m_Status != null)
            {
                m_mbPageScroll.RemovePage(m_Status.Object);
                m_Status.Destroy();
                m_Status = null;
            }
            if (m_Skill != null)
            {
                m_mbPageScroll.RemovePage(m_Skill.Object);
                m_Skill.Destroy();
                m_Skill = null;
            }
            if (m_Accessory != null)
            {
                m_Accessory.Destroy();
                m_Accessory = null;
            }
            if (m_CraftTree != null)
            {
                m_CraftTree.Destroy();
                m_CraftTree = null;
            }
            if (m_UIOver != null)
            {
                m_UIOver.Destroy();
                m_UIOver = null;
            }
            if (m_BackgroundSamurai != null)
            {
                m_BackgroundSamurai.Destroy();
                m_BackgroundSamurai = null;
            }
            if (this.m_UIGradeUpEquipItems != null)
            {
                this.m_UIGradeUpEquipItems.Destroy();
                this.m_UIGradeUpEquipItems = null;
            }
            ReleaseThumb();
        }

        /// <summary>
        /// Detaches the atlas from the background before releasing it, so the background no longer
        /// points at the released atlas.
        /// </summary>
        private void ReleaseThumb()
        {
            if (m_BackgroundSamurai != null)
            {
                m_BackgroundSamurai.setAtlas(null);
            }

            if (m_LoadAtlasTargetSamurai != null)
            {
                m_LoadAtlasTargetSamurai.releaseAtlas();
                m_LoadAtlasTargetSamurai = null;
            }
        }

        /// <summary>
        /// Releases the sub-controllers and both actors; ReleaseActor also asks the engine to
        /// unload unused assets.
        /// </summary>
        public override void OnDestroy()
        {
            this.ReleaseObject();
            ReleaseActor();
        }

        /// <summary>
        /// Also gates the page scroll's own input in checkButton, not only the samurai swipes.
        /// </summary>
        private bool isSwipeEnable()
        {
            if (GenericUI.IsGenericMenuShow || GenericUI.IsShowDialog || IsDialogPhase()) return false;
            return true;
        }
		
		/// <summary>
		/// Builds debug text with the samurai's EXP and then the EXP of command slots 2 to 6,
		/// stopping at the first empty slot.
		/// </summary>
		private void DebugCallback( cPrefabControllerGenericUIDebug pc )
		{
			if( this.m_Samurai == null ) return;
			string text = "EXP:" + this.m_Samurai.Exp;
			
			for( int i=2; i < 7; i++ )
			{
				if( this.m_Samurai.Command[i] == null ) break;
				text += "\nCOMEXP:" + this.m_Samurai.Command[i].Exp;
			}
			pc.SetText( text );
		}
		
        /// <summary>
        /// Runs the screen until the user leaves. It first resets the quest fields and result,
        /// shows the UI, and runs the one-time tutorial, notices and quest-open checks. It then
        /// loops on m_Press each frame. On exit it fades out and waits for the accessory panel and
        /// any pending loads. Only then does it release the actors, voice, cue sheet and atlases.
        /// </summary>
        public IEnumerator Execute()
        {
            cLoadCheck lc = new cLoadCheck(eTTY.UI);
            lc.TimeLog("samurai detail load start!");
			
			GenericUI.SetDebugTextCallback( this.DebugCallback );
            
            QuestID = 0;
            QuestStageID = 0;
            QuestStageDifficulty = eQuestDifficulty.Normal;

            this.m_DetailResult = eDetailResult.None;
            m_IsDialogPhase = false;

            // In full mode the scene's phase request is reset to List at the start of each run;
            // the Equipment branch below overwrites it to switch phase.
            if (!m_isSimple)
            {
                // フェイズ開始時のリクエストを武器モードのシーンに同期
                cSceneControllerHomeUnitGrowthDetail.Prop.PhaseRequest = cSceneControllerHomeUnitGrowthDetail.ePhase.List;
            }

            this.Show(0);
            this.ShowItems();
            
            showSamurai3DAndBackSamurai(true);

            lc.TimeLog("samurai detail load end");
            GenericUI.FadeIn(0);

			// Runs only in full mode and only while the tutorial's flag is unset. The accessory
			// panel is applied first so the tutorial sees it filled in.
			if( !m_isSimple && !cPrefabControllerCommonUITutorial.checkPartTutorialFlag( ePartTutorial.No007 ) )
			{
				m_Accessory.Apply();
				yield return cGameManager.StartCoroutine( cPrefabControllerCommonUITutorial.execute( ParentScene, ePartTutorial.No007 ) );
			}	
            
            if(GameManager.Notice.Check()) 
            {
                yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
            }

            if (GameManager.ParamManager.CheckNeedQuestOpenExec)
            {
                yield return cGameManager.StartCoroutine( GameManager.ParamManager.QuestOpenExec(this.ParentScene) );
            }

			// Only a few branches end the loop: Back, a confirming Menu, swipes, PowerUp,
			// WeaponTap, a confirmed evolution, or a quest request after the craft-tree or
			// fragment dialogs. Every other branch returns to polling.
			m_DetailResult = eDetailResult.None;
            bool loop = true;
            while (loop)
            {
                // The generic menu's result decides the loop: when CheckMenu reports true, the
                // screen closes.
                if (m_Press == ePress.Menu && m_GrowthDetailScene != null)
                {
                    yield return m_GrowthDetailScene.ExecuteGenericMenu();
                    loop = !m_GrowthDetailScene.CheckMenu();
                }
                else if (this.m_Press == ePress.Back)
                {
                    loop = false;
                }
                else if (this.m_Press == ePress.Lock)
                {
                    yield return cGameManager.StartCoroutine(executeLockChange());
                }
                else if (this.m_Press == ePress.NextSamurai)
                {
                    m_DetailResult = eDetailResult.ChangeSamuraiNext;
                    loop = false;
                }
                else if (this.m_Press == ePress.PrevSamurai)
                {
                    m_DetailResult = eDetailResult.ChangeSamuraiPrev;
                    loop = false;
                }
                else if (this.m_Press == ePress.AccessoryTap)
                {
                    // After the craft tree closes, the equip-all button is refreshed because the
                    // accessory state may have changed. A non-zero QuestID from the dialog then
                    // ends the loop.
                    yield return cGameManager.StartCoroutine(execCraftTreeDialog());
                    this.m_Accessory.UpdateAllEquipButton();
					// クエストの起動要求がある場合はここで離脱する
                    loop = QuestID == 0;
                }
                else if ((m_Press == ePress.FigureSmall) && (this.m_CurrentPage == ePage.Profile))
                {
                    // A small-figure tap opens the full figure only while the profile page is
                    // centred.
                    yield return cGameManager.StartCoroutine(executeProfileFull());
                }
                else if (this.m_Press == ePress.PowerUp)
                {
                    // The upgrade itself is left to the parent scene; this screen only records the
                    // request and closes.
                    cSceneControllerHomeUnitGrowthDetail.Prop.RequestUpgrade(m_Samurai);
                    loop = false;
                }
                else if (this.m_Press == ePress.Evolve)
                {
                    yield return cGameManager.StartCoroutine(executeEvolution());
                    // EvolveEnd means the evolution was confirmed and requested, so the screen
                    // closes; a cancelled dialog leaves m_Press at None and the loop continues.
                    if (this.m_Press == ePress.EvolveEnd)
                    {
                        this.m_Press = ePress.None;
                        loop         = false;
                    }
                }
                else if (this.m_Press == ePress.GradeUp)
                {
                    yield return cGameManager.StartCoroutine(executeGradeUp());
                }
                else if (this.m_Press == ePress.WeaponTap)
                {
                    // The scene switches to its Equipment phase once this screen closes.
                    cSceneControllerHomeUnitGrowthDetail.Prop.PhaseRequest = cSceneControllerHomeUnitGrowthDetail.ePhase.Equipment;
                    loop = false;
                }
                else if (this.m_Press == ePress.WeaponHold)
                {
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup(this.ParentScene, this.m_Samurai.getWeapon(), eLayer.UI_Over));
                }
                else if (this.m_Press == ePress.FragAdd)
                {
                    // As with the craft tree, a quest chosen from the rank-up dialog ends the
                    // loop.
                    yield return cGameManager.StartCoroutine(executeFragAdd());
					// クエストの起動要求がある場合はここで離脱する
                    loop = QuestID == 0;
                }
				else if( this.m_Press == ePress.EquipAll )
				{
					yield return cGameManager.StartCoroutine( this.EquipAllAccessory() );
				}
                // Yielding here gives Update a frame to replace m_Press, so a press is not handled
                // twice in a row.
                yield return null;
            }

            UnityEngine.Debug.Log("GrowthDetail Close");

            StopVoice();
            GenericUI.FadeOut(0);
            while (GenericUI.IsFadePlaying) { yield return null; }
			
			if( m_Accessory != null )
			{
				m_Accessory.RequestExit();
			}
            
            showSamurai3DAndBackSamurai(false);
			
            this.HideItems();
            this.Hide(0.0f);

            
            while (!m_Accessory.ExecOver) yield return null;
            
            while (IsLoadingResource) yield return null;
            
            // Waiting for IsLoadingResource first means no atlas or actor load can finish after
            // this release.
            ReleaseActor();
            // A load that finished during the fade may have started a new greeting voice after the
            // first StopVoice, so it is stopped again.
            StopVoice();

            if (m_Samurai.Data.FeedType == eFeedType.Samurai)
            {
                // 音声キューシートが開放可能であれば開放
                SoundManager.ReleaseCueSheetImmediate(m_Samurai.Data.CueSheetName);
            }
			
			// Awaited before the thumbnails are released, so the accessory atlases are released
			// before the samurai atlas.
			yield return cGameManager.StartCoroutine( m_Accessory.ReleaseAtlas() );

            ReleaseThumb();

			GenericUI.ClearDebugTextCallback();
        }
        
        /// <summary>
        /// Scrolls to the status page if needed and waits 0.45 s before opening the confirm dialog.
        /// A confirmation requests the evolution from the scene and sets EvolveEnd so Execute
        /// closes; otherwise m_Press is reset to None.
        /// </summary>
        private IEnumerator executeEvolution()
        {
            m_IsDialogPhase = true;

            if (this.m_CurrentPage != ePage.Status)
            {
                this.m_mbPageScroll.ChangePage((int)ePage.Status, false);
                yield return new WaitForSeconds(0.45f);
            }
            
            cPrefabControllerHomeUIEvolutionConfirmDlg dialog = new cPrefabControllerHomeUIEvolutionConfirmDlg(this.ParentScene);
            {
                yield return cGameManager.StartCoroutine(dialog.Create(this.m_Samurai));
                yield return cGameManager.StartCoroutine(dialog.Execute());
            }
            if (dialog.IsEvolution)
            {
                cSceneControllerHomeUnitGrowthDetail.Prop.RequestEvolve(m_Samurai);
                
                this.m_Press = ePress.EvolveEnd;
            }
            else
            {
                this.m_Press = ePress.None;
            }
            
            dialog.Destroy();
            dialog = null;
            m_IsDialogPhase = false;
        }
		
        /// <summary>
        /// StartFragAdd prepares the synthesis helper. The confirm dialog then stores its answer
        /// there, and only a yes runs the rank-up and refreshes the accessory and status panels.
        /// Pending notices are shown either way before input is re-enabled.
        /// </summary>
        private IEnumerator executeFragAdd()
        {
            m_IsDialogPhase = true;

            m_GrowthDetailScene.SynthUtil.StartFragAdd(this.m_Samurai);
			
			bool result = false;
			
			yield return cGameManager.StartCoroutine( executeFragAddDialog() );

			// ここで m_SynthUtil に値が入っている
			result = m_GrowthDetailScene.SynthUtil.FragAddConfirmYes;
			
			if( result )
			{
				yield return cGameManager.StartCoroutine( executeFragAddResult(true) );
				
				// 装備枠のセット情報更新
				m_Accessory.Apply();
				// 固有のステータス上昇を表示
				m_Status.Apply();
			}
			
            cGameManager gameMng = cGameManager.GetInstance();
            if (gameMng.Notice.Check())
            {
                yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
            }
			
			m_IsDialogPhase = false;
        }
        
        /// <summary>
        /// Reads the fragments left and the three fragment kinds from the synthesis helper. It
        /// computes the samurai before and after ranking up with those fragments and shows both in
        /// the confirm dialog. The answer is written back to the helper, and the quest fields are
        /// overwritten only when the dialog returned a non-zero quest ID.
        /// </summary>
        private IEnumerator executeFragAddDialog()
        {
            if (m_GrowthDetailScene == null)
                yield break;
            
            // 前提条件初期化
            int remain = m_GrowthDetailScene.SynthUtil.FragRemain;
            cItem item1 = m_GrowthDetailScene.SynthUtil.FragItem;
            cItem item2 = m_GrowthDetailScene.SynthUtil.ElementFragItem;
            cItem item3 = m_GrowthDetailScene.SynthUtil.AlmightyFragItem;
            
            cSamurai sam_before;
            cSamurai sam_after;
            m_GrowthDetailScene.SynthUtil.calcSamuraiRankUp(m_Samurai, remain, out sam_before, out sam_after);
            
            cPrefabControllerHomeUIRankUpConfirmDlg rankUpDlg = new cPrefabControllerHomeUIRankUpConfirmDlg(this.ParentScene);
            {
                yield return cGameManager.StartCoroutine(rankUpDlg.Create(remain, item1, item2, item3, sam_before, sam_after));
                yield return cGameManager.StartCoroutine(rankUpDlg.Execute());
            }
            m_GrowthDetailScene.SynthUtil.FragAddConfirmYes = rankUpDlg.Yes;
            if (rankUpDlg.QuestID != 0)
            {
                QuestID = rankUpDlg.QuestID;
                QuestStageID = rankUpDlg.QuestStageID;
                QuestStageDifficulty = rankUpDlg.Difficulty;
            }

            rankUpDlg.Destroy();
            rankUpDlg = null;
        }
        
        /// <summary>
        /// When a rank-up is possible, the current samurai is set as the old one so the panels can
        /// show differences. It then ranks up, shows the diff, plays the rank-up presentation, and
        /// clears the old samurai and the change markers. Otherwise a failure dialog is shown and
        /// awaited.
        /// </summary>
        private IEnumerator executeFragAddResult(bool force = false)
        {
            if (m_GrowthDetailScene == null)
                yield break;
            
            cSynthUtil util = m_GrowthDetailScene.SynthUtil;
            
            if( util.CanRankup )
            {
                SetSamuraiOld( m_Samurai );
                
                yield return cGameManager.StartCoroutine( util.Rankup() );
                
                this.ApplyStatus(false, true);

                m_Status.SetRankupEffectEnable(false);
                
                yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIRankUp.ExecRankUp(ParentScene, m_Samurai) );
				
                SetSamuraiOld( null );
				this.ApplyStatus(false, false);
				this.ClearStatusChange();
				
				this.applyFragCount();
            }
            else
            {
                string text = "魂の欠片が不足しています。\nランクアップできませんでした";
                
                GenericUI.ShowOkDialog("ランクアップ失敗(仮)", text);
                
                while (GenericUI.IsShowDialog) yield return null;
            }
        }
        
        /// <summary>
        /// Turning the lock off needs a yes in a confirm dialog whose cursor starts on index 1;
        /// turning it on needs no confirmation. On a change, Favo is flipped locally and the sprite
        /// and sound are updated. The new state (1 or 0) is then sent to the server, and the
        /// coroutine waits for the callback.
        /// </summary>
        private IEnumerator executeLockChange()
        {
            if (m_GrowthDetailScene == null)
                yield break;
            
			
			bool old = m_Samurai.Favo;
            bool is_pressYes = false;

            if (old)
			{
				GenericUI.ShowYesNoDialog(
                    Text.Get("HomeCommonCancelFavoConfirmDlgTitle"),
                    Text.Get("HomeCommonCancelFavoConfirmDlgMes"),
                    (yes) =>{ is_pressYes = yes; },
                    /* initial_cursor="no(false)" */1);
				// ダイアログ表示待ち
				while (GenericUI.IsShowDialog) yield return null;
			}
			
			if (!old || is_pressYes)
			{
	             m_Samurai.Favo = !old;
                applyLockButton();
				
				SoundManager.PlaySE("se026");

				bool chk = false;
                    m_GrowthDetailScene.DetailServer.connectionOrder_TeamChange(m_Samurai, m_Samurai.Favo ? 1 : 0, res =>{chk=true;});
				while( chk == false ) yield return null;
				
			}

        }
        
        /// <summary>
        /// Reads m_Samurai.Favo, so m_Samurai must be set before Awake and before every call.
        /// </summary>
        private void applyLockButton()
        {
            m_LockSprite.spriteName = m_Samurai.Favo ? "co_k_rock" : "co_k_unrock";
        }

        /// <summary>
        /// プロフィールのフルビュー
        /// </summary>
        private IEnumerator executeProfileFull()
        {
            // m_IsDialogPhase is not set here, so checkButton keeps polling; that is how the
            // FigureFull or Back press that ends the loop below is detected.
            showSamuraiFig2DProfile(false);
            showSamuraiFull(true);
            m_UIOver.Hide(0);

            while (true)
            {
                yield return null;

                if ((m_Press == ePress.FigureFull) || (this.m_Press == ePress.Back))
                {
                    break;
                }
            }

            m_UIOver.Show(0);
            showSamuraiFull(false);
            // The small figure comes back only if the profile page is still centred.
            showSamuraiFig2DProfile(this.m_CurrentPage == ePage.Profile);
        }

        /// <summary>
        /// Plays a sound and shows the grade-up confirmation; isSelectedYes starts true and is
        /// replaced by the dialog's callback. On yes, the detail base is blocked for the length of
        /// the presentation. Notices are shown before the dialog phase ends.
        /// </summary>
        private IEnumerator executeGradeUp()
        {
            if (m_GrowthDetailScene == null)
            {
                yield break;
            }

            this.m_IsDialogPhase = true;

            SoundManager.PlaySE("se009");

            bool isSelectedYes = true;
            yield return cGameManager.StartCoroutine(
                cPrefabControllerHomeUIUnitGradeUpConfirmDlg.ExecConfirm(this.ParentScene,
                    (ret) =>{isSelectedYes = ret;},
                    this.m_GrowthDetailScene.SynthUtil, this.m_Samurai)
            );

            // はいが選択されて、ゼニーを支払える場合は直ぐに GradeUp
            if (isSelectedYes)
            {
                this.m_DetailBase.Block(true);

                yield return cGameManager.StartCoroutine(executeGradeUpDemo());

                this.m_DetailBase.Block(false);
            }

            cGameManager gameMng = cGameManager.GetInstance();
            if (gameMng.Notice.Check())
            {
                yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
            }

            this.m_IsDialogPhase = false;
        }

        /// <summary>
        /// Builds the equip-item presentation and takes a snapshot of the samurai before grading
        /// up. It loads a second actor for the cut-in and sends the grade-up while the cut-in
        /// bundle loads. It then plays the item effect and cut-in, refreshes the skill page when a
        /// compared skill changed, and finally clears the diff state and destroys the extra actor
        /// and bundle.
        /// </summary>
        private IEnumerator executeGradeUpDemo()
        {
            if (m_GrowthDetailScene == null)
            {
                yield break;
            }

            //装備アイテムのグレードアップ演出
            this.m_UIGradeUpEquipItems = new cPrefabControllerHomeUIGradeUpEquipItems(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_UIGradeUpEquipItems.Create(this.m_Samurai));

            // Built from the current samurai before gradeUp runs, so the skill comparison below
            // sees the values from before the grade-up.
            cSamurai samurai_old = new cSamurai(this.m_Samurai); //比較用に更新する前のSamuraiを保持する
            while (!m_UIGradeUpEquipItems.IsInitialize) yield return null;

            //武士アクターのグレードアップ演出
			yield return cGameManager.StartCoroutine( loadActor_GradeUp(this.m_Samurai) );
            this.m_UIGradeUpEquipItems.SamuraiActor = this.m_SamuraiActor_GradeUp;
            // Both actors restart "Idle" from normalized time 0 so the original and grade-up
            // actors start in the same pose.
            this.m_SamuraiActor.Anim.Play("Idle", -1, 0.0f);
            this.m_SamuraiActor_GradeUp.Anim.Play("Idle", -1, 0.0f);
            this.m_SamuraiActor.ResetAutoBone();
            this.m_SamuraiActor_GradeUp.ResetAutoBone();


            // Set before gradeUp so the status and accessory panels can show the difference once
            // ApplyStatus(true, true) runs.
            SetSamuraiOld( this.m_Samurai );

            // Starts the cut-in bundle load without waiting, so it loads while the grade-up
            // request and item presentation run.
            cAssetBundle CutInAssetBundle = this.ParentScene.ResourceManager.Load("UI/Home/UIGradeUp", false);
            yield return cGameManager.StartCoroutine(this.m_GrowthDetailScene.SynthUtil.gradeUp(this.m_Samurai));

            //装備アイテム演出の開始
            yield return cGameManager.StartCoroutine(this.m_UIGradeUpEquipItems.Exec());

            //カットイン演出の開始
            while (CutInAssetBundle.IsLoading)
            {
                yield return null;
            }

            if (this.m_CurrentPage != ePage.Status)
            {
                this.m_mbPageScroll.ChangePage((int)ePage.Status, false);
                yield return new WaitForSeconds(0.45f);
            }            

            this.m_UIGradeUpEquipItems.StartCutIn();
            this.ApplyStatus(true, true);

            // The skill page is refreshed when the leader skill changed. It is also refreshed when
            // the first subordinate skill went from None to a skill; other skill changes leave the
            // page as it was.
            if (this.m_Samurai.getLeaderSkill() != samurai_old.getLeaderSkill())
            {
                //リーダースキル比較対象は配下スキル(cSamurai.ePosition.CMD_1)
                //武装時はスキル効果が発動しない措置がされているため常にCMD_1を取得
                m_Skill.SetSamurai(this.m_Samurai);
            }
            else if ((eSamuraiSkill.None != this.m_Samurai.getSamuraiSkill(1, false)) &&
                    (eSamuraiSkill.None == samurai_old.getSamuraiSkill(1, false)))
            {
                //侍スキル比較対象は配下1枠目(cSamurai.ePosition.CMD_2) で None → None以外 の場合
                m_Skill.SetSamurai(this.m_Samurai);
            }

            yield return cGameManager.StartCoroutine(this.m_UIGradeUpEquipItems.WaitEndCutIn());

            SetSamuraiOld( null );
            this.ApplyStatus(false, false);
			this.ClearStatusChange();
			
            this.m_UIGradeUpEquipItems.SamuraiActor = null;
            this.m_UIGradeUpEquipItems.Destroy();
            this.m_UIGradeUpEquipItems                  = null;

            // The grade-up actor is detached from the presentation above before it is destroyed.
            this.DestroyActor_GradeUp();

            CutInAssetBundle.Unload(false);
        }
        
        /// <summary>
        /// Sets the exit flag that stops input polling and asks the profile, skill and status pages
        /// to exit. The accessory panel is asked to exit later by Execute.
        /// </summary>
        public void RequestExit()
        {
            this.m_RqExit = true;

            if (m_Profile != null)
            {
                m_Profile.RequestExit();
            }
            if (m_Skill != null)
            {
                m_Skill.RequestExit();
            }
            if (m_Status != null)
            {
                m_Status.RequestExit();
            }
        }

        /// <summary>
        /// Only swaps the samurai reference in the sub-controllers that exist; unlike SetupSamurai,
        /// it reloads no atlas or actor and refreshes no labels.
        /// </summary>
        public void SyncSamurai(cSamurai sam)
        {
            m_Samurai = sam;
            if (m_Profile != null)
            {
                m_Profile.SetSamurai(m_Samurai);
            }
            if (m_Status != null)
            {
                m_Status.SetSamurai(m_Samurai);
            }
            if (m_Skill != null)
            {
                m_Skill.SetSamurai(m_Samurai);
            }
            if (m_Accessory != null)
            {
                m_Accessory.SetSamurai(m_Samurai);
            }
        }

        // アイテムを表示する
        private void ShowItems( int page=0)
        {
            // All pages are shown before Reposition, and the jump to the requested page (Status by
            // default) is immediate.
            m_UIOver.Show(0);
            m_Status.Show(0);
            m_Skill.Show(0);
            m_Profile.Show(0);
            
            this.m_mbPageScroll.Reposition();
            
            this.m_mbPageScroll.ChangePage( page, true );
        }

        // アイテムを見えなくする
        private void HideItems()
        {
            // Hides the page contents and the overlay; the accessory panel and 3D view are hidden
            // separately by showSamurai3DAndBackSamurai.
            m_Status.Hide(0);
            m_Skill.Hide(0);
            m_Profile.Hide(0);
            m_UIOver.Hide(0);
        }
		

        /// <summary>
        /// Shows or hides the whole 3D view: accessory panel, fading background, actor camera and
        /// stand object. The accessory panel is toggled only when its state differs.
        /// </summary>
        private void showSamurai3DAndBackSamurai(bool sw)
        {
            if (sw)
            {
				// Bodyの武装とAccessoryの装備アイテムは同じ表示/非表示処理をするので、整合性を保つために枠を出す前に非表示処理は行わない
				// かわりにここでAccessoryの方のみを表示(非表示処理は上位でBodyと合わせて行われる)
                if (m_Accessory.IsHide)
                {
                    m_Accessory.Show(0);
                }
                m_BackgroundSamurai.StartFadeIn();
            }
            else
            {
                if (!m_Accessory.IsHide)
                {
                    m_Accessory.Hide(0);
                }
                m_BackgroundSamurai.StartFadeOut();
            }
            
            // m_SamuraiActor.IsShow = sw;の場合、次三号でキャラが消えてて、直後にBackSamuraiで復活する。
            m_ActorDetailCamera.enabled = sw;
            // The stand follows the camera so both appear and disappear together.
            m_Stand.SetSafeActive(sw);
        }

        /// <summary>
        /// Fades the small 2D figure in or out rather than switching it instantly.
        /// </summary>
        private void showSamuraiFig2DProfile(bool sw)
        {
            //まずは、ちかちかの原因になっているのでアルファブレンドする
            cMbUISimpleFade fig2d = m_Fig2D.GetComponent<cMbUISimpleFade>();
            if (sw)
            {
                fig2d.Show();
            }
            else
            {
                fig2d.Hide();
            }
        }

        /// <summary>
        /// Swaps the full figure against the detail base panel, so the panel from setDetailBase
        /// must be set before this runs.
        /// </summary>
        private void showSamuraiFull(bool sw = true)
        {
            //まずは、ちかちかの原因になっているのでアルファブレンドする
            cMbUISimpleFade figFull = m_FigFull;
            cMbUISimpleFade detailBase = m_DetailBasePanel.GetComponent<cMbUISimpleFade>();
            if (sw)
            {
                figFull.Show();
                detailBase.Hide();
            }
            else
            {
                figFull.Hide();
                detailBase.Show();
            }
        }

        /// <summary>
        /// Points both figure sprites and the background at the atlas of the samurai that was
        /// loaded. It does nothing when ReleaseThumb has already cleared that samurai.
        /// </summary>
        private void applySamuraiSprite()
        {
            if (this.m_LoadAtlasTargetSamurai == null)
            {
                return;
            }

            this.m_SpFig2D.atlas     = this.m_LoadAtlasTargetSamurai.getAtlas();
            this.m_SpFigFull.atlas   = this.m_LoadAtlasTargetSamurai.getAtlas();
            m_BackgroundSamurai.setAtlas(this.m_LoadAtlasTargetSamurai.getAtlas());
            m_BackgroundSamurai.Show(0);
        }

        /// <summary>
        /// Shows the synthesis helper's current fragment item count.
        /// </summary>
        private void applyFragCount()
        {
            if (m_FragCount != null)
            {
                m_FragCount.text = this.m_GrowthDetailScene.SynthUtil.FragItem.Count.ToString();
            }
        }

		/// <summary>
		/// Removes the change markers from the status and accessory panels, whichever of them
		/// exist.
		/// </summary>
		public void ClearStatusChange()
		{
            if (m_Status != null)
            {
                m_Status.ClearStatusChange();
            }
            if (m_Accessory != null)
            {
                m_Accessory.ClearStatusChange();
            }
		}
		
        /// <summary>
        /// The delayed form is started without being awaited by attachAccessory and
        /// EquipAllAccessory, so the markers stay visible for sec seconds first.
        /// </summary>
        public IEnumerator ClearStatusChange( float sec )
		{
			yield return new WaitForSeconds( sec );
            ClearStatusChange();
		}
        
        /// <summary>
        /// With diff true, the panels show changes against the samurai given to SetSamuraiOld. With
        /// gradeup true, the accessory data is requested again before it is applied.
        /// </summary>
        public void ApplyStatus( bool gradeup = false, bool diff = false)
        {
			m_Status.Apply( diff );
			
			if( gradeup )
			{
				// グレードアップしたので、装備情報を更新する必要がある
				m_Accessory.ReqAccessory();
			}
			
			m_Accessory.Apply( diff );
        }
		
        /// <summary>
        /// The accessory panel is updated only when the status panel exists; passing null ends the
        /// diff display.
        /// </summary>
        public void SetSamuraiOld(cSamurai sam )
		{
			if( m_Status != null)
			{
				m_Status.SetSamuraiOld( sam );
				if( this.m_Accessory != null)
				{
					m_Accessory.SetSamuraiOld( sam );
				}
			}
		}
		
		/// <summary>
		/// The craft tree dialog is created once and reused for later taps; it opens on the tapped
		/// slot. Afterwards, the quest fields are taken from the dialog whether or not it chose a
		/// quest. Then either the synthesised item is equipped or the dialog's view is refreshed
		/// and any leftover equip request cleared.
		/// </summary>
		private IEnumerator execCraftTreeDialog()
		{
			m_IsDialogPhase = true;

			if( this.m_CraftTree == null)
			{
				m_CraftTree = new cPrefabControllerHomeUIUnitCraftTreeDlg( this.ParentScene, this.m_GrowthDetailScene.SynthUtil );

				yield return cGameManager.StartCoroutine( this.m_CraftTree.Create() );
				m_CraftTree.SetSamurai( this.m_Samurai );
				while( !this.m_CraftTree.IsInitialize ) yield return null;
			}
			
			yield return cGameManager.StartCoroutine( this.m_CraftTree.Execute( m_AccessorySelectSlot ) );
			
			// 合成が呼ばれたらクエスト出撃処理をして終わる
			bool attached = m_CraftTree.Attached;
			// Copied even when zero, so a craft tree session without a quest clears any earlier
			// quest ID.
			QuestID = m_CraftTree.questID;
			QuestStageID = m_CraftTree.stageQuestID;
			QuestStageDifficulty = m_CraftTree.difficulty;
			
			// 合成して帰ってきた場合、アイテムの着脱などを同期する
			if( attached )
			{
				yield return cGameManager.StartCoroutine( attachAccessory() );
			}
			else
			{
				// 合成画面の表示を更新する
				this.m_CraftTree.ShowUpdate();
				//装備ボタンの押下情報が万が一残っていれば消しておく
                m_Accessory.RequestApplyAccessoryItem();
			}
			
			m_IsDialogPhase = false;
		}

        /// <summary>
        /// Equips the item from the last accessory tap into its slot and waits for the server call
        /// before anything else. It then refreshes the craft tree, moves to the status page and
        /// shows the diff. After one frame it plays the slot effect and clears the markers 1.5 s
        /// later.
        /// </summary>
        private IEnumerator attachAccessory()
        {
            // 抜いたり刺したりしたので、古いサムライを設定する
            SetSamuraiOld( this.m_Samurai );
            
            // 装備セット実行
			#region ドキュメント
			/*
              	・★waitを挟まずにapplyStatusをすると gauge が変化しない問題の対策★
				通信を行うメソッドを同じオブジェクトに対して呼ぶことは出来ない運用が保証されているので、
				yield return で待つように対策した。
				元々は setEquipItem() を二回呼んでいて WebAPIの保障外の挙動になっていた為。
			*/
			#endregion
            yield return cGameManager.StartCoroutine( m_GrowthDetailScene.SynthUtil.setEquipItem(m_Samurai, m_AccessorySelectSlot, (eEquipItem)m_AccessorySelect.ID) );
			
			// 合成画面の表示を更新する
			this.m_CraftTree.ShowUpdate();
			
			// Page changes are followed by a 0.45 s wait before the status diff is applied.
			if( this.m_CurrentPage != ePage.Status )
			{
				this.m_mbPageScroll.ChangePage( (int)ePage.Status, false);
				yield return new WaitForSeconds(0.45f);
			}
			
			// 固有のステータス上昇を表示
			ApplyStatus( false, true );
			
			yield return null;
			
			// Played one frame after ApplyStatus, which was given a frame to update the panel
			// first.
			m_Accessory.PlayItemEffect( m_AccessorySelectSlot );

			// 再表示されるのを防ぐために、クリアを遅延させる
			cGameManager.StartCoroutine( ClearStatusChange( 1.5f ) );
        }

		/// <summary>
		/// Opens the equip-all dialog with the required zeny and the player's money. On equip, slot
		/// states are recorded before the request, and the effect is later played only for slots
		/// that were empty. On a zeny purchase, the store opens when a money item exists and the
		/// dialog is then reopened.
		/// </summary>
		private IEnumerator EquipAllAccessory()
		{
			cPlayer player = GameManager.ParamManager.Player;
			m_EquipAllDialog.Initialize( m_Accessory.NeedZeny, player.Money );
			
			yield return cGameManager.StartCoroutine( m_EquipAllDialog.Execute() );
			
			if( m_EquipAllDialog.PressEquipAll )
			{
				
				// 抜いたり刺したりしたので、古いサムライを設定する
				SetSamuraiOld( this.m_Samurai );
				// Records for each of the six slots whether an item was equipped, so an effect can
				// later be played only for slots filled by this equip-all.
				bool[] beforeEquip = Enumerable.Range(0, 6).Select( (x) => m_Samurai.getEquipItem(x, equip_check: true) != eEquipItem.None).ToArray();

	            // SynthUtil.setEquipItemAll所属のm_ResultフィールドはAPIを投げていないので、ダイアログ表示は行わず行われなくてもOKなものとする
				yield return cGameManager.StartCoroutine( m_GrowthDetailScene.SynthUtil.setEquipItemAll(
                    m_Samurai, 
					false/* 不足金アイテムはAPIから取得するのでダイアログ表示無し */, 
					m_Accessory.NeedZeny/* コストはAPIから取得するので使われない*/ ) 
				);
				
				// The page change, diff display and effects run only when the synthesis helper
				// reports that the equip succeeded.
				if (m_GrowthDetailScene.SynthUtil.EquipResult) 
				{
					if (this.m_CurrentPage != ePage.Status) 
					{
						this.m_mbPageScroll.ChangePage( (int)ePage.Status, false);
						yield return new WaitForSeconds(0.45f);
					}
					
					// 固有のステータス上昇を表示
					ApplyStatus( false, true );
					
					yield return null;
					
					// Example: if slots 0 and 3 were empty before, only those two play the item
					// effect.
					for( int i=0; i< beforeEquip.Length; i++ )
					{
						// 装備していなかった枠に関して、エフェクトを表示する
						if(!beforeEquip[i]) m_Accessory.PlayItemEffect( i );
					}

					// 再表示されるのを防ぐために、クリアを遅延させる
					cGameManager.StartCoroutine( ClearStatusChange( 1.5f ) );
				}
			}
			else if( m_EquipAllDialog.PressZenyBuy )
			{
				// The store is synced before asking it for the money item, and the purchase dialog
				// opens only when one exists.
				cMyPageStoreUtil store_util = new cMyPageStoreUtil();
				
				yield return cGameManager.StartCoroutine( store_util.Sync() );

				cShopItemData itemdata = store_util.getMoneyAddItem();

				if( itemdata != null )
				{
					yield
					return cGameManager.StartCoroutine( 
						cMyPageStoreDialog.Execute(
							this.ParentScene,
							itemdata,
							store_util
						)
					);
					
				}
				
				// 購入後に再度一括装備ダイアログを表示する
				yield return cGameManager.StartCoroutine( EquipAllAccessory() );
			}
		}

        /// <summary>
        /// リソースのロード中か調べる 真ならロード中
        /// </summary>
        public bool IsLoadingResource
        {
            // True while any queued atlas or actor load coroutine remains in the list.
            get { return m_ResourceLoadCoroutine.Count > 0; }
        }



        /// <summary>
        /// 3D 背景の初期化
        /// </summary>
        void initialize3D()
        {
            // Loads the environment settings used for the light and for the actor's rim and
            // outline colours. The camera is placed and then left disabled, and a directional
            // light is added once per root.
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            m_Env = pm.UIEnvironmentTable.get(eUIEnvironment.P04_Unit_UnitGrowthDetailStatus);

            eLayer layer3D = eLayer.Detail3D;
            GameObject root = cUtility.GetRoot(layer3D);
            Camera cam = cUtility.GetRootCamera(layer3D);
            

            // カメラの初期化
            if (cam != null)
            {
                cam.transform.position = ActorCameraPosition;
                // Resetting to identity before Rotate means repeated calls land on the same
                // orientation instead of adding rotations.
                cam.transform.rotation = Quaternion.identity;
                cam.transform.Rotate(ActorCameraEulerAngle);
                
                cam.nearClipPlane = ActorCameraNearClip;
                cam.farClipPlane = ActorCameraFarClip;
                
                cam.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
                
                // Stays off until showSamurai3DAndBackSamurai(true) enables it.
                cam.enabled = false;
            }
            m_ActorDetailCamera = cam;

            //ライトの配置
            if (root.transform.Find("light") == null)
            {
                // Created only when the root has no "light" child, so repeated calls add no more
                // lights. Its culling mask is limited to the Detail3D layer.
                GameObject lightObj = new GameObject("light");
                Light light = lightObj.AddComponent<Light>();
                lightObj.name = "light";
                
                lightObj.SetParentNoChangeLocalTransform(root, true);
                light.type = LightType.Directional;
                light.cullingMask = LayerMask.GetMask(layer3D.ToString());
                light.transform.position = ActorLightPosition; 
                m_Env.apply(light);
            }
        }
        /// <summary>
        /// 3D の Actor の読み込み開始
		/// </summary>
        private IEnumerator loadActor(cSamurai samurai)
        {
			
			// もし先行したリクエストがあればキャンセルする
			m_RqLoadSamurai = samurai;
			while( this.m_actorLoading ) yield return null;
			
			// Latest request wins, as in loadSamuraiAtlas: a call superseded while waiting exits
			// before touching the current actor.
			bool cancelLoad = samurai != m_RqLoadSamurai;
			
			if( cancelLoad ) yield break;
			
			
            // 前回出力したアクターがあれば、消去しておく
            if( this.m_SamuraiActor != null )
            {
                GameObject.Destroy( this.m_SamuraiActor.gameObject );
                this.m_SamuraiActor = null;
            }
			
			this.m_actorLoading = true;

			
			// もし load 中にキャンセルがかかったら、 loader を使わないために cSideStory～ は使わずにがんばることにする
			cSamuraiResourceLoader loader = new cSamuraiResourceLoader( this.ParentScene, eLayer.Detail3D );
			// Actors are spawned at y = 100 and moved to ActorPosition only when the load is kept.
			loader.Position = new Vector3( 0.0f, 100f, 0.0f );
			
			// Example: Scale 1.0 gives sc = 0.75 and passes 0.75 × 1.35 / 1.0 = 1.0125; Scale 2.0
			// gives sc = 1.25 and passes 1.25 × 1.35 / 2.0 = 0.84375.
			float sc = (samurai.Scale + 0.5f ) * 0.5f;
			// Started rather than awaited, so the loop below can watch for a newer request while
			// loading.
			cGameManager.StartCoroutine( loader.Load( samurai, 0, null, sc * ActorScale / samurai.Scale ) );
			
			while( loader.IsLoading )
			{
				// On a newer request, the loading flag is cleared at once so the newer call can
				// start; this load still runs to the end, but its actor is not adopted.
				if( !cancelLoad && samurai != m_RqLoadSamurai )
				{
					// 次のリクエストがあったので、キャンセルを有効化する
					cancelLoad = true;
					this.m_actorLoading = false;
				}
				yield return null;
			}

            if( !cancelLoad )
            {
                cMbActorControllerCommonSamurai samactor = loader.getLastLoadSamuraiActor();
                this.m_SamuraiActor = samactor;
                if (samactor != null)
                {
                    // Actorの位置
                    samactor.gameObject.transform.position = ActorPosition;
                    samactor.gameObject.transform.Rotate(new Vector3(0, samurai.Data.RotateY, 0));
                    samactor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
                    samactor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);
                    // The actor is faded to 0 and hidden, shown again a frame later, and then
                    // faded to full over 0.125 s.
                    samactor.changeAlpha(0, 100 /* 秒なので十分長い時間 */);
                    samactor.Hide();
                    yield return null;
                    // カメラをアクティブにするまで消えてないとだめっぽい
                    samactor.Show();
                    samactor.changeAlpha(1, 0.125f  /* 画面遷移完了までの時間 */);
                }

                m_actorLoading = false;
            }
			
			// Released in both the kept and cancelled cases.
			loader.Release();

			if( cancelLoad ) yield break;

            // ボイスキューシートの読み込み
            if (m_Samurai.Data.FeedType == eFeedType.Samurai)
            {
                // The cue sheet must be loaded before PlayVoice can start a voice from it.
                yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(m_Samurai.Data.CueSheetName, false));
            }

            this.StopVoice();
            this.PlayVoice();
        }

        /// <summary>
        /// 3D の Actor の読み込み開始
        /// </summary>
		private IEnumerator loadActor_GradeUp(cSamurai samurai)
        {
			while( this.m_gradupActorLoading ) yield return null;
			
			// Unlike loadActor, this load has no cancellation: it waits for any previous grade-up
			// load and then for its own load to finish.
			this.m_gradupActorLoading = true;
			
			cSamuraiResourceLoader loader = new cSamuraiResourceLoader( this.ParentScene, eLayer.Detail3D );
			loader.Position = new Vector3( 0.0f, 100f, 0.0f );
			float sc = (samurai.Scale + 0.5f ) * 0.5f;
			yield return cGameManager.StartCoroutine( loader.Load( samurai, 0, null, sc * ActorScale / samurai.Scale ) );
			
			this.m_SamuraiActor_GradeUp = loader.getLastLoadSamuraiActor();

			loader.Release();
			
            if (this.m_SamuraiActor_GradeUp != null)
            {
                // Actorの位置
                this.m_SamuraiActor_GradeUp.gameObject.transform.position = ActorPosition;
                this.m_SamuraiActor_GradeUp.gameObject.transform.Rotate(new Vector3(0, samurai.Data.RotateY, 0));
                this.m_SamuraiActor_GradeUp.setRimLightParam(this.m_Env.RimColor, this.m_Env.RimPower);
                this.m_SamuraiActor_GradeUp.setOutlineParam(this.m_Env.OutlineColor, this.m_Env.OutlinePower);
                // Starts fully transparent; the grade-up presentation that receives this actor
                // controls when it appears.
                this.m_SamuraiActor_GradeUp.changeAlpha(0, 0);
            }
			this.m_gradupActorLoading = false;

            this.m_SamuraiActor_GradeUp.Hide();
        }

        /// <summary>
        /// アクターを開放する
        /// </summary>
        private void DestroyActor_GradeUp()
        {
            // Destroys the grade-up actor's GameObject and forgets it; does nothing when none is
            // loaded.
            if (this.m_SamuraiActor_GradeUp != null)
            {
                GameObject.Destroy(this.m_SamuraiActor_GradeUp.gameObject);
                this.m_SamuraiActor_GradeUp = null;
            }
        }
        
        /// <summary>
        /// アクターを開放する
        /// </summary>
        public void ReleaseActor()
        {
            // Destroys both actors, then asks the engine to unload assets no longer referenced.
            if (this.m_SamuraiActor != null)
            {
                GameObject.Destroy(this.m_SamuraiActor.gameObject);
                this.m_SamuraiActor = null;
            }

            this.DestroyActor_GradeUp();

			cGameManager.UnloadUnusedAssets();
        }

        /// <summary>
        /// ボイスを再生
        /// </summary>
        private void PlayVoice()
        {
            // Only samurai-type units get a greeting, chosen by the game server's hour.
            if (m_Samurai.Data.FeedType == eFeedType.Samurai)
            {
                // 時刻で挨拶をかえる
                int h = GameManager.ParamManager.GameServer.Time.Hour;

                // Hours 0 to 6 pick 0005, 7 to 11 pick 0002, 12 to 18 pick 0003 and later hours
                // pick 0004; for example hour 15 plays 0003.
                if (h <= 6)
                {
                    // おやすみなさい
                    m_Voice = SoundManager.PlayVoice(m_Samurai.Data.CueSheetName, "samurai_kyara_0005");
                }
                else if (h <= 11)
                {
                    // おはようございます
                    m_Voice = SoundManager.PlayVoice(m_Samurai.Data.CueSheetName, "samurai_kyara_0002");
                }
                else if (h <= 18)
                {
                    // こんにちわ
                    m_Voice = SoundManager.PlayVoice(m_Samurai.Data.CueSheetName, "samurai_kyara_0003");
                }
                else
                {
                    // こんばんわ
                    m_Voice = SoundManager.PlayVoice(m_Samurai.Data.CueSheetName, "samurai_kyara_0004");
                }

                if (m_Voice != null)
                {
                    // Auto-destroy is turned off so the source stays alive until StopVoice fades
                    // it out.
                    m_Voice.AutoDestroy = false;
                }
            }
        }

        /// <summary>
        /// ボイスを停止
        /// </summary>
        private void StopVoice()
        {
            // Fades the voice out, hands it back to auto-destroy and drops the reference, so
            // repeated calls do nothing.
            if (m_Voice != null)
            {
                m_Voice.StopFade();
                m_Voice.AutoDestroy = true;
                m_Voice = null;
            }
        }
        
        /// <summary>
        /// Supplies the detail base used for the exit and menu buttons and input blocking, and the
        /// panel that showSamuraiFull fades. The current simple-mode flag is applied at once.
        /// </summary>
        public void setDetailBase(cPrefabControllerHomeUIUnitGrowthDetailBase detail, UIPanel panel)
        {
            m_DetailBase = detail;
            m_DetailBasePanel = panel;
            
            if (m_DetailBase != null)
            {
                m_DetailBase.SetSimpleMode(m_isSimple);
            }
        }
    }
}
