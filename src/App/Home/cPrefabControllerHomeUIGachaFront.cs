/*
 * Runs the gacha front screen: a banner carousel with page dots and arrows, the single and multi
 * draw buttons with their cost, ticket and step displays, and a detail panel that shows either a
 * samurai's command and skill text or a weapon's stats over two four-slot pages. Create or
 * Recreate makes one banner item per list entry, and each banner's list position is its index in
 * m_Banners, in OnCenter and in the arrows. Awake resolves every eObj slot by child name into
 * m_Obj, and the banner setup after instantiation reads those slots. checkButton and checkArrow
 * take the current banner index from their caller and turn presses into phases or carousel moves.
 * Centering is reported back through OnCenter to the parent's SetModeIndex. Flags such as
 * m_SkipCenterOn, m_InitCenterOn and m_SelectBanner coordinate centering done in code with the
 * user's drags.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.Sound;

namespace Samurai.App.Home
{
    /// <summary>
    /// UIGachaFront
    /// </summary>
    public class cPrefabControllerHomeUIGachaFront : aPrefabController
    {

        /// <summary>
        /// Every nonzero weapon stat built by SetWeapon, in the order SetWeaponParamList adds them.
        /// It stays null until the first SetWeapon call with data, and ShowGachaWeaponParamList
        /// dereferences it, so that call must come first.
        /// </summary>
        private List<cWeaponParam> m_WeaponParamList = null;
        /// <summary>
        /// Slots per weapon-stat page: entries 0 to 3 fill WpnParam1 to WpnParam4, and entries from
        /// 4 onward fill WpnParam5 to WpnParam8.
        /// </summary>
        const int c_WeaponParamMax = 4;


        /// <summary>
        /// True when the stat list overflows the first page, so a second page exists. For example,
        /// 6 entries gives 6 &gt; 4, which is true. It is false before any weapon with data has
        /// been shown.
        /// </summary>
        public bool IsSwitchWeaponStatus 
        { get { return ((m_WeaponParamList == null) ? false : (m_WeaponParamList.Count > c_WeaponParamMax)); } }
        

        /// <summary>
        /// Each value indexes both m_Obj and m_tblname, so the enum order and the name table must
        /// stay aligned. None (0) has no object, and Max (43) sizes m_Obj.
        /// </summary>
        public enum eObj
        {
            None,
            BtnG01 = 1,
            BtnG10,
            BtnGObj01,
            BtnGObj10,
            Gacha01Txt,
            Gacha10Txt,
            Gacha01Spr,
            Gacha10Spr,
            Gacha10Count,
            CmSamuraiFront,
            CmComTxt,
            CmComIcon,
            CmSkillTxt,
            CmSkillName,
            BannerView,
            BannerGrid,
            BannerCenter,
            BtnGem,
            BtnDetail,
            BtnRight,
            BtnLeft,
            BtnRightObj,
            BtnLeftObj,
            CmSamuraiFront2,
            WpnAttack,
            WpnEffIcon,
            WpnEffTitle,
            WpnParam1,
            WpnParam2,
            WpnParam3,
            WpnParam4,
            SkillTitle,
            WpnParamGrid1,
            WpnParam5,
            WpnParam6,
            WpnParam7,
            WpnParam8,
            WpnParamGrid2,
            TicketNumTxt,
            TicketNumRoot,
            /// <summary>
            /// The explicit 41 equals the value the sequence already reaches after TicketNumRoot
            /// (40). Inserting a member above it would give two members the value 41 instead of
            /// shifting DetailBase.
            /// </summary>
            DetailBase = 41,
            Return,
            Max,

            /// <summary>
            /// Aliases for the first real slot and for the first slot of each weapon-stat page;
            /// they add no new indices.
            /// </summary>
            FrontTop = BtnG01,
            WeaponParamTop = WpnParam1,
            WeaponParam2Top = WpnParam5,
        }


        /// <summary>
        /// Child names looked up in Awake, one per eObj value at the same index. Entry 0 is null
        /// because Awake starts at 1 and skips eObj.None.
        /// </summary>
        private string[] m_tblname =
        {
            null,
            "BtnG01",
            "BtnG10",
            "BtnGObj01",
            "BtnGObj10",
            "Gacha01Txt",
            "Gacha10Txt",
            "Gacha01Spr",
            "Gacha10Spr",
            "Gacha10Count",
            "CmSamuraiFront",
            "CmComTxt",
            "CmComIcon",
            "CmSkillTxt",
            "CmSkillName",
            "BannerView",
            "BannerGrid",
            "BannerCenter",
            "BtnGem",
            "BtnDetail",
            "BtnRight",
            "BtnLeft",
            "BtnRightObj",
            "BtnLeftObj",
            "CmSamuraiFront2",
            //武器ステータスのオブジェクト
            "WpnAttack",
            "WpnEffIcon",
            "WpnEffTitle",
            "WpnParam1",
            "WpnParam2",
            "WpnParam3",
            "WpnParam4",
            "SkillTitle",
            "WpnParamGrid1",
            "WpnParam5",
            "WpnParam6",
            "WpnParam7",
            "WpnParam8",
            "WpnParamGrid2",
            "TicketNumTxt",
            "TicketNumRoot",
            "DetailBase",
            "Return",
        };

        //------------------------------------------------------------
        private GameObject[] m_Obj = new GameObject[(int)eObj.Max];

        //------------------------------------------------------------
        private ArrayList m_Banners = new ArrayList();


        //------------------------------------------------------------
        private const int TWEENGROUP_SWITCH = 500;
        

        //------------------------------------------------------------
        private UICenterOnChild m_CenterOnChild;

        /// <summary>
        /// Parent gacha controller. OnCenter passes it the centered banner's index through
        /// SetModeIndex.
        /// </summary>
        cPrefabControllerHomeUIGacha m_UIGacha;

        //------------------------------------------------------------
        private bool m_InitCenterOn = true;

        //------------------------------------------------------------
        private cMbUIInOutAnimationTween m_WeaponStatusAnim;

        //------------------------------------------------------------
        private cPrefabControllerCommonUIHexIcon m_UICommandIcon;
        /// <summary>
        /// コマンドアクションの画像参照関連
        /// </summary>
        private GameObject m_LastCenterBannerObject = null;
        /// <summary>
        /// Set by OnCenter when a banner settles in the center. checkButton consumes it and turns
        /// it into one BannerSelect phase.
        /// </summary>
        private bool m_SelectBanner = false;
        /// <summary>
        /// Mutes the page-change sound in OnCenter. It is true from construction and after
        /// Recreate, and SetBanner clears it, so centering caused by building the list is silent.
        /// </summary>
        private bool m_NoCenterBannerSe = true;
        /// <summary>
        /// Set after each CenterOn issued from this class. While set, SetRecenter does not snap the
        /// view and checkButton starts no arrow hold. SetRecenter clears it only once
        /// m_InitCenterOn is false.
        /// </summary>
        private bool m_SkipCenterOn = false;
        /// <summary>
        /// The hold flags make checkArrow step one banner per call. They are cleared on release,
        /// when the arrow becomes inactive, or by a release handled in checkButton.
        /// </summary>
        private bool m_HoldArrowRight = false;
        private bool m_HoldArrowLeft = false;
        private cUIAtlas m_CommandActionAtlas = null;
        /// <summary>
        /// While true, checkButton leaves m_SelectBanner pending instead of returning BannerSelect.
        /// </summary>
        private bool m_DesableBannerSelect = false;

        private int m_RequestCommandActionIcon = 0;

        /// <summary>
        /// ガチャ数
        /// </summary>
        private int m_GachaCount = 0;
        /// <summary>
        /// PointGridオブジェクト.
        /// </summary>
        private UIGrid m_PointGrid = null;
        /// <summary>
        /// Grid that holds the visible draw-button roots, so its Reposition lays out only those
        /// buttons.
        /// </summary>
        private UIGrid m_ButtonGrid = null;
        /// <summary>
        /// Template cloned by UpdatePointGrid for each missing page dot.
        /// </summary>
        private GameObject m_PointObject = null;
        /// <summary>
        /// ステップオブジェクト
        /// </summary>
        private GameObject m_StepObjBtnG01 = null;
        /// <summary>
        /// Step-draw counters for the single (G01) and multi (G10) buttons. SetBet activates at
        /// most one of the two groups when step data is given.
        /// </summary>
        private GameObject m_StepObjBtnG10 = null;
        private UISprite  m_StepSpriteG01 = null;
        private UISprite  m_StepSpriteG10 = null;
        private UISprite  m_StepMaxSpriteG01 = null;
        private UISprite  m_StepMaxSpriteG10 = null;
        /// <param name="parentScene"></param>
        public cPrefabControllerHomeUIGachaFront(aSceneController parentScene, cPrefabControllerHomeUIGacha ui) : base(parentScene) 
        {
            // Kept so that OnCenter can report the centered banner index back to the parent.
            m_UIGacha = ui;
        }

        public bool DesableBannerSelect
        {
            set { m_DesableBannerSelect = value; }
            get { return m_DesableBannerSelect; }
        }

        //------------------------------------------------------------
        #region バナー制御
        //------------------------------------------------------------
        //--------------------------------------------------
        /// <summary>
        /// 作成
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public IEnumerator Create(List<cGachaOperationData.cGachaListData> list)
        {
            // Loads the front prefab, waits until the bundle finishes loading, instantiates it as
            // this controller's UI, then unloads the bundle.
            cResourceManager rm = ParentScene.ResourceManager;
         
            cAssetBundle ab = rm.Load("UI/Home/UIGachaFront", false);
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);

            // The banner bundle stays loaded until every banner coroutine has ended, because each
            // banner is built from it.
            ab = rm.Load("UI/Home/UIGachaBannerItem", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            int idx = 0;
            ArrayList corList = new ArrayList();
            // Builds one banner per list entry, created with its list position idx. m_Banners
            // keeps the same order as list, and the later loops rely on that when they read
            // list[i].
            foreach (cGachaOperationData.cGachaListData para in list)
            {
                cPrefabControllerHomeUIGachaBannerItem banner = new cPrefabControllerHomeUIGachaBannerItem(ParentScene);
                cCoroutine.Pool(banner.Create(para.Banner, ab, idx), corList);
                idx++;
                m_Banners.Add(banner);
            }
            // Polled once per frame while cCoroutine.Run reports pooled work left. All banners are
            // started before this wait.
            while (cCoroutine.Run(corList))
            {
                yield return null;
            }

            // Each banner's Object is read only after the coroutines above have ended. A banner
            // without cMbGachaBanner simply gets no new marker.
            for (int i = 0; i < m_Banners.Count; i++)
            {
                cPrefabControllerHomeUIGachaBannerItem ho = (cPrefabControllerHomeUIGachaBannerItem)m_Banners[i];
                cMbGachaBanner go = ho.Object.GetComponent<cMbGachaBanner>();
                if (go != null)
                {
                    go.SetNewEnable(list[i].IsNew);
                }
            }
            ab.Unload(false);

            // Total is static and shared by every banner item, so each Create or Recreate
            // overwrites it for all of them.
            cPrefabControllerHomeUIGachaBannerItem.Total = m_Banners.Count;
            foreach (cPrefabControllerHomeUIGachaBannerItem p in m_Banners)
            {
                // Reads m_Obj slots, so it relies on Awake having filled them after the prefab was
                // instantiated above.
                p.setScrollView(m_Obj[(int)eObj.BannerView], m_Obj[(int)eObj.BannerGrid]);
            }

            for (int i = 0; i < m_Banners.Count; i++)
            {
                cPrefabControllerHomeUIGachaBannerItem ho = (cPrefabControllerHomeUIGachaBannerItem)m_Banners[i];
                        
                ho.EndTime = list[i].End;
            }
            // m_GachaCount drives the arrow clamping, the last-index check in SetBet and the
            // number of active page dots.
            m_GachaCount = list.Count;
            UpdatePointGrid(m_GachaCount);
        }
        public IEnumerator Recreate(List<cGachaOperationData.cGachaListData> list)
        {
            // Mutes the page-change sound again, so the centering caused by the rebuild is silent
            // until SetBanner runs.
            m_NoCenterBannerSe = true;
           
            // The grid's child list is emptied and repositioned before the old banners are
            // destroyed, and one frame is yielded before any new banner is created.
            UIGrid grid = m_Obj[(int)eObj.BannerGrid].GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.GetChildList().Clear();
                grid.Reposition();
            }
            foreach (cPrefabControllerHomeUIGachaBannerItem item in m_Banners)
            {
                item.Destroy(true);
            }
            m_Banners.Clear();
            yield return null;

            // The count is set before the rebuild so that the arrow logic sees the new list size.
            m_GachaCount = list.Count;
            // Repeats Create's banner loading, marker and end-time setup, but the front prefab is
            // not reloaded.
            cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Home/UIGachaBannerItem", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            int idx = 0;
            ArrayList corList = new ArrayList();
            foreach (cGachaOperationData.cGachaListData para in list)
            {
                cPrefabControllerHomeUIGachaBannerItem banner = new cPrefabControllerHomeUIGachaBannerItem(ParentScene);
                cCoroutine.Pool(banner.Create(para.Banner, ab, idx), corList);
                idx++;
                m_Banners.Add(banner);
            }
            while (cCoroutine.Run(corList))
            {
                yield return null;
            }

            for (int i = 0; i < m_Banners.Count; i++)
            {
                cPrefabControllerHomeUIGachaBannerItem ho = (cPrefabControllerHomeUIGachaBannerItem)m_Banners[i];
                cMbGachaBanner go = ho.Object.GetComponent<cMbGachaBanner>();
                if (go != null)
                {
                    go.SetNewEnable(list[i].IsNew);
                }
            }
            ab.Unload(false);

            cPrefabControllerHomeUIGachaBannerItem.Total = m_Banners.Count;
            foreach (cPrefabControllerHomeUIGachaBannerItem item in m_Banners)
            {
                item.setScrollView(m_Obj[(int)eObj.BannerView], m_Obj[(int)eObj.BannerGrid]);
            }

            for (int i = 0; i < m_Banners.Count; i++)
            {
                cPrefabControllerHomeUIGachaBannerItem item = (cPrefabControllerHomeUIGachaBannerItem)m_Banners[i];
                item.EndTime = list[i].End;
            }
            // Adds dots if the new count exceeds the existing ones, and hides any dot beyond the
            // count.
            UpdatePointGrid(m_GachaCount);
        }

        //--------------------------------------------------
        public override void Awake()
        {
            // Resolves each slot from 1 to Max-1 by child name through the indexer.
            cMbUIControlIndexer ctrl = Object.GetComponent<cMbUIControlIndexer>();

            for (int i = 1; i < (int)eObj.Max; i++)
            {
                m_Obj[i] = ctrl.getGameObject(m_tblname[i]);
            }

            // From here on, every centering of the carousel calls OnCenter.
            m_CenterOnChild = m_Obj[(int)eObj.BannerCenter].GetComponent<UICenterOnChild>();
            m_CenterOnChild.onCenter = OnCenter;

            // Both detail panels and their base start hidden until SetCommand or SetWeapon picks
            // one.
            CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamuraiFront], false);
            CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamuraiFront2], false);
            CSTransform.SetSafeActive(m_Obj[(int)eObj.DetailBase], false);

            //アニメーションコンポーネントをゲット
            m_WeaponStatusAnim = Object.GetComponent<cMbUIInOutAnimationTween>();
            
            //UIGridProfile
            m_PointGrid = ctrl.getComponent<UIGrid>("PointGrid");
            m_ButtonGrid = ctrl.getComponent<UIGrid>("ButtonGrid");
            m_PointObject = ctrl.getGameObject("Point");

            // Step groups and their number sprites, which SetBet toggles and renames.
            m_StepObjBtnG01 = ctrl.getGameObject("StepSingleObj");
            m_StepObjBtnG10 = ctrl.getGameObject("StepMultiObj");
            m_StepSpriteG01 = ctrl.getComponent<UISprite>("StepSingleNowCount");
            m_StepSpriteG10 = ctrl.getComponent<UISprite>("StepMultiNowCount");
            m_StepMaxSpriteG01 = ctrl.getComponent<UISprite>("StepSingleMaxCount");
            m_StepMaxSpriteG10 = ctrl.getComponent<UISprite>("StepMultiMaxCount");

            ShowInit();
        }
        //--------------------------------------------------
        public override void Start()
        {
            InitializeEnd();
        }
        //--------------------------------------------------
        public override void Update()
        {
            // Past its guards Update does nothing. Input handling lives in checkButton and
            // checkArrow.
            if (!IsInitialize)
            {
                return;
            }

            if (IsPlaying)
            {
                return;
            }
        }

        #endregion
        //------------------------------------------------------------
        /// <summary>
        /// ボタンイベントチェック
        /// </summary>
        /// <param name="phase"></param>
        public cPrefabControllerHomeUIGacha.ePhase checkButton(cPrefabControllerHomeUIGacha.ePhase phase, int index)
        {
            // A released banner is centered by the index parsed from its object name, so each
            // banner object must be named with its position in m_Banners. This step runs even when
            // a phase is already set.
            foreach (cPrefabControllerHomeUIGachaBannerItem item in m_Banners)
            {
                if (item.ReleaseBtn)
                {
                    int index2 = int.Parse(item.Object.name);
                    m_CenterOnChild.CenterOn(((aPrefabController)m_Banners[index2]).Object.transform);
                    m_SkipCenterOn = true;
                }
            }
            // If the caller already has a phase, it is returned unchanged and only banner clicks
            // are handled in this call.
            if (phase != cPrefabControllerHomeUIGacha.ePhase.None)
            {
                return phase;
            }

            //全オブジェクトを走査する
            eObj rlsobj = eObj.None;
            eObj holdobj = eObj.None;
            // Scans the slots in enum order and stops at the first button that is released or
            // held. GetButton returns null for None and for slots without a button.
            for (eObj obj = eObj.None; obj < eObj.Max; obj++)
            {
                //ボタンを取る
                cMbUIControlButton btn = GetButton(obj);
                if (btn == null)
                {
                    continue;
                }

                //エネイブルじゃなかったらスルー
                if (!btn.isActiveAndEnabled)
                {
                    continue;
                }

                // Either state ends the scan, so a held BtnRight (20) hides a release of BtnLeft
                // (21) or Return (42) in the same call.
                if (btn.State == eBtnState.Release)
                {
                    rlsobj = obj;
                    break;
                }
                else if ((btn.State == eBtnState.Hold) || (btn.State == eBtnState.HoldOn))
                {
                    holdobj = obj;
                    break;
                }
            }

            switch (rlsobj)
            {
                case eObj.BtnG01:
                    return cPrefabControllerHomeUIGacha.ePhase.Confirm01;
                case eObj.BtnG10:
                    return cPrefabControllerHomeUIGacha.ePhase.Confirm10;
                case eObj.BtnGem:
                    return cPrefabControllerHomeUIGacha.ePhase.Gem;
                case eObj.BtnDetail:
                    return cPrefabControllerHomeUIGacha.ePhase.Detail;
                case eObj.BtnRight:
                    // Steps one banner right of index, clamped to the last one. With 5 banners and
                    // index 4, i becomes 5 and is clamped to 4, so the last banner is only
                    // re-centered.
                    if (m_GachaCount > 0)
                    {
                        int i = index + 1;
                        if (i >= m_GachaCount)
                            i = m_GachaCount - 1;
                        m_CenterOnChild.CenterOn(((aPrefabController)m_Banners[i]).Object.transform);
                        m_SkipCenterOn = true;
                    }
                    // A release ends any hold that checkArrow was repeating.
                    m_HoldArrowRight = false;
                    break;
                case eObj.BtnLeft:
                    if (m_GachaCount > 0)
                    {
                        // Steps one banner left, clamped to the first one: index 0 gives -1, which
                        // becomes 0.
                        int i = index - 1;
                        if (i < 0)
                            i = 0;
                        m_CenterOnChild.CenterOn(((aPrefabController)m_Banners[i]).Object.transform);
                        m_SkipCenterOn = true;
                    }
                    m_HoldArrowLeft = false;
                    break;
                case eObj.Return:
                    // Return leaves the screen except during the first tutorial, where its release
                    // is ignored.
                    if (!GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial)
                    {
                        return cPrefabControllerHomeUIGacha.ePhase.Exit;
                    }
                    break;
                default:
                    //戻れません。
                    if (GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial)
                    {

                    }
                    else
                    {
                        if (this.BackButton)
                        {
                            return cPrefabControllerHomeUIGacha.ePhase.Exit;
                        }
                    }
                    break;
            }

            switch (holdobj)
            {
                case eObj.BtnRight:
                    // A hold starts repeating only if no centering from code is pending. Holding
                    // an arrow right after a move therefore waits until SetRecenter clears
                    // m_SkipCenterOn.
                    if (m_SkipCenterOn == false)
                    {
                        m_HoldArrowRight = true;
                    }
                    break;
                case eObj.BtnLeft:
                    if (m_SkipCenterOn == false)
                    {
                        m_HoldArrowLeft = true;
                    }
                    break;
                default:
                    break;
            }
            //バナーが選択された
            if (m_SelectBanner)
            {
                // Reached only when no case above returned. While DesableBannerSelect is true the
                // selection stays pending and is reported by a later call.
                if ((phase == cPrefabControllerHomeUIGacha.ePhase.None) && (!m_DesableBannerSelect))
                {
                   m_SelectBanner = false;
                   return cPrefabControllerHomeUIGacha.ePhase.BannerSelect;
                }
            }

            return cPrefabControllerHomeUIGacha.ePhase.None;
        }

        public void checkArrow(int index)
        {
            // Clears each hold flag when its arrow is released or inactive. This covers SetBet
            // hiding the edge arrow while it is held.
            if (GetButton(eObj.BtnRight).State == eBtnState.Release)
            {
                m_HoldArrowRight = false;
            }
            if (!GetButton(eObj.BtnRight).isActiveAndEnabled)
            {
                m_HoldArrowRight = false;
            }
            if (GetButton(eObj.BtnLeft).State == eBtnState.Release)
            {
                m_HoldArrowLeft = false;
            }
            if (!GetButton(eObj.BtnLeft).isActiveAndEnabled)
            {
                m_HoldArrowLeft = false;
            }
            // While a hold flag stays set, each call centers the banner one step from the caller's
            // index, clamped the same way as in checkButton.
            if (m_HoldArrowRight)
            {
                if (m_GachaCount > 0)
                {
                    int i = index + 1;
                    if (i >= m_GachaCount)
                        i = m_GachaCount - 1;
                    m_CenterOnChild.CenterOn(((aPrefabController)m_Banners[i]).Object.transform);
                    m_SkipCenterOn = true;
                }
            }
            if (m_HoldArrowLeft)
            {
                if (m_GachaCount > 0)
                {
                    int i = index - 1;
                    if (i < 0)
                        i = 0;
                    m_CenterOnChild.CenterOn(((aPrefabController)m_Banners[i]).Object.transform);
                    m_SkipCenterOn = true;
                }
            }
        }

        public void OnCenter(GameObject obj)
        {
            // Callback from UICenterOnChild.onCenter. A null object is ignored.
            if (obj == null)
            {
                return;
            }
            if (obj.transform == null)
            {
                return;
            }

            // Plays the page-change sound only when sound is not muted and the centered banner
            // differs from the previous one, so re-centering the same banner after a short drag is
            // silent.
            if (!m_NoCenterBannerSe)
            {
                if (m_LastCenterBannerObject != obj)
                {
                    cSoundManager.GetInstance().PlaySE(ePermanentlySE.se015_PageChange, false);
                }
            }
            m_LastCenterBannerObject = obj;

            // The banner object's name becomes the parent's mode index, so it must parse as an int
            // or int.Parse throws.
            string objname = obj.transform.name;
            m_UIGacha.SetModeIndex(int.Parse(objname));
            // A selection is flagged only when banners exist. Clearing m_InitCenterOn lets the
            // next SetRecenter release m_SkipCenterOn.
            if (m_GachaCount > 0)
            {
                m_SelectBanner = true;
            }
            m_InitCenterOn = false;



        }

        public void SetRecenter()
        {
            // Snaps the view to the nearest banner unless a move from code is pending. The skip
            // flag is released only after OnCenter has fired since the last SetBanner.
            if (!m_SkipCenterOn)
            {
                m_CenterOnChild.Recenter();
            }
            if (!m_InitCenterOn)
            {
                m_SkipCenterOn = false;
            }
        }



        //-------
        private T Component<T>(eObj obj) where T : MonoBehaviour
        {
            // Returns null for None or for a slot Awake did not resolve. Otherwise it returns
            // whatever GetComponent finds, which can also be null.
            if (obj == eObj.None)
            {
                return null;

            }

            if (m_Obj[(int)obj] == null)
            {
                return null;
            }

            T cpt = m_Obj[(int)obj].GetComponent<T>();
            return cpt;

        }
        public cMbUIControlButton GetButton(eObj obj)
        {
            return Component<cMbUIControlButton>(obj);
        }
        public UISprite GetSprite(eObj obj)
        {
            return Component<UISprite>(obj);
        }
        public UILabel GetLabel(eObj obj)
        {
            return Component<UILabel>(obj);
        }

        #region Bannerのクリアと表示
        public void ReleaseBanner()
        {
            // Destroys and forgets every banner. m_GachaCount and the page dots are left
            // unchanged.
            foreach (cPrefabControllerHomeUIGachaBannerItem ho in m_Banners)
            {
                ho.Destroy(true);  
            }
            m_Banners.Clear(); 
        }

        public void ShowBanner()
        {
            // Shows each banner with the argument 0.
            foreach (cPrefabControllerHomeUIGachaBannerItem ho in m_Banners)
            {
                ho.Show(0);
            }
        }
        #endregion

        #region バナー個別制御

        /// <summary>
        /// バナーのセット
        /// </summary>
        /// <param name="index"></param>
        public void SetBanner(int index, bool quick = false)
        {
            // Does nothing when there are no banners. An out-of-range index falls back to the
            // first banner; for example, 7 with 3 banners centers banner 0.
            if (m_Banners.Count <= 0)
            {
                return;
            }
            if (index < 0 || index >= m_Banners.Count)
            {
                index = 0;
            }
            if (quick)
            {
                // CenterOn is called while springStrength is temporarily 10000, so the move snaps
                // almost at once. The old strength is then restored for later moves.
                float old = m_CenterOnChild.springStrength;
                m_CenterOnChild.springStrength = (float)10000;
                m_CenterOnChild.CenterOn(((aPrefabController)m_Banners[index]).Object.transform);
                m_CenterOnChild.springStrength = old;
            } 
            else 
            {
                m_CenterOnChild.CenterOn(((aPrefabController)m_Banners[index]).Object.transform);
            }
            // Marks the move as coming from code and keeps m_SkipCenterOn held until OnCenter
            // arrives. It also unmutes the page-change sound for later changes.
            m_SkipCenterOn = true;
            m_InitCenterOn = true;
            m_NoCenterBannerSe = false;
            Debug.Log("SetBanner:" + index);
        }

        public bool CheckBannerLoading()
        {
            // True while at least one banner still reports loading; false for an empty list.
            foreach (cPrefabControllerHomeUIGachaBannerItem ho in m_Banners)
            {
                if (ho.IsLoading)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion


        //--------------------------------------------------
        /// <summary>
        /// 詳細ボタンのセット
        /// </summary>
        /// <param name="mode"></param>
        public void SetDetailButton(eBtnInputMode mode)
        {
            // Sets the input mode and the visibility together; any mode other than Enable hides
            // the button.
            GetButton(eObj.BtnDetail).Mode = mode;
            CSTransform.SetSafeActive(m_Obj[(int)eObj.BtnDetail], mode == eBtnInputMode.Enable);
        }

        private void SetCenterGachaIcon(UIWidget txt, UIWidget spr)
        {
            // Places the icon and label as one row around x = 0, using integer halves. For a
            // sprite 40 wide and a label 100 wide, the sprite x is 20 - 70 = -50 and the label x
            // is -50 + 20 = -30.
            spr.transform.localPosition = new Vector3(spr.width / 2 - ((spr.width + txt.width) / 2), spr.transform.localPosition.y);
            txt.transform.localPosition = new Vector3(spr.transform.localPosition.x + spr.width / 2, txt.transform.localPosition.y);
        }

        /// <summary>
        /// チケットの所持数取得
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        private int GetTicketCount(eGachaTicket ticket)
        {
            // Count of the matching ticket item the player holds, or 0 when the item list has
            // none.
            cItem item = GameManager.ParamManager.Player.ItemList.find(ticket);
            if (item != null)
            {
                return item.Count;
            }
            return 0;
        }
        /// <param name="isTicket"></param>
        /// <param name="param"></param>
        private void SetTicketNum(bool isTicket, cGachaParam param)
        {
            // The ticket-count root is visible only for ticket draws. The label shows the held
            // count followed by the localized suffix, and it is left unchanged when param is null.
            CSTransform.SetSafeActive(m_Obj[(int)eObj.TicketNumRoot], isTicket);
            if (!isTicket)
            {
                return;
            }

            if (param == null)
            {
                return;
            }
            GetLabel(eObj.TicketNumTxt).text = GetTicketCount(param.Ticket).ToString() + Text.Get("CommonTicketValue");
            
        }
        //--------------------------------------------------
        /// <summary>
        /// ベット画面の記述
        /// </summary>
        /// <param name="bet"></param>
        public void SetBet(eGachaBet bet, int costA, int costB, int index, cGachaParam paramA, cGachaParam paramB, uint stepNum, uint maxStepNum, int getCount)
        {

            // Icon name per bet, indexed by the bet's integer value, so this table's order must
            // follow eGachaBet. Entry 0 is null.
            string[] req_icon = 
			{
				null,
				//石
				"co_i_moneystone",

				//プレチ
				"co_i_gatya_p",

				//チケット
				"ic_gc_ticket",
			};

            //ボタンラベル備定
            GetLabel(eObj.Gacha01Txt).text = string.Format(Text.Get("HomeGachaExeA"), costA);
            // Both cost strings are formatted before centering, because SetCenterGachaIcon uses
            // the label widths.
            GetLabel(eObj.Gacha10Txt).text = string.Format(Text.Get("HomeGachaExeB"), costB);

            GetSprite(eObj.Gacha01Spr).spriteName = req_icon[(int)bet];
            GetSprite(eObj.Gacha10Spr).spriteName = req_icon[(int)bet];

            SetCenterGachaIcon(GetLabel(eObj.Gacha01Txt).GetComponent<UIWidget>(), GetSprite(eObj.Gacha01Spr).GetComponent<UIWidget>());
            SetCenterGachaIcon(GetLabel(eObj.Gacha10Txt).GetComponent<UIWidget>(), GetSprite(eObj.Gacha10Spr).GetComponent<UIWidget>());
            // The ticket count is read from the multi-draw parameters.
            SetTicketNum(bet == eGachaBet.Ticket, paramB);

            //ボタン使用可否の設定
            bool isGacha01 = false;
            bool isGacha10 = false;
            // The three listed bets enable both buttons; any other bet value leaves both disabled.
            switch (bet)
            {
                case eGachaBet.Gem:
                    isGacha01 = true;
                    isGacha10 = true;
                    break;
                case eGachaBet.Point:
                    isGacha01 = true;
                    isGacha10 = true;
                    break;
                case eGachaBet.Ticket:
                    isGacha01 = true;
                    isGacha10 = true;
                    break;
            }
            GetButton(eObj.BtnG01).Mode = isGacha01 ? eBtnInputMode.Enable : eBtnInputMode.Disable;
            GetButton(eObj.BtnG10).Mode = isGacha10 ? eBtnInputMode.Enable : eBtnInputMode.Disable;

            //ボタンエネイブルセット
            if (paramB != null)
            {
                // The draw count gets color markup and is written only when the multi draw exists.
                GetLabel(eObj.Gacha10Count).text = "[FFFF00]" + getCount.ToString();
            }

            bool isShowA = !(paramA == null);
            bool isShowB = !(paramB == null);

            //ルートノードが変わっていて、見えなくなるとRECが表示されるので！！
            m_Obj[(int)eObj.BtnGObj01].transform.SetParent(Object.transform);
            // Both button roots are first moved out of ButtonGrid, and only the shown ones are put
            // back. ButtonGrid.Reposition below then spaces just the visible buttons.
            m_Obj[(int)eObj.BtnGObj10].transform.SetParent(Object.transform);
            if (isShowA)
            {
                m_Obj[(int)eObj.BtnGObj01].transform.SetParent(m_ButtonGrid.gameObject.transform);
            }
            CSTransform.SetSafeActive(m_Obj[(int)eObj.BtnGObj01], isShowA);
            if (isShowB)
            {
                m_Obj[(int)eObj.BtnGObj10].transform.SetParent(m_ButtonGrid.gameObject.transform);
            }
            CSTransform.SetSafeActive(m_Obj[(int)eObj.BtnGObj10], isShowB);

            // The left arrow is disabled and hidden on the first banner and the right arrow on the
            // last; with m_GachaCount 1, both are hidden.
            if (index == 0)
            {
                GetButton(eObj.BtnLeft).Mode = eBtnInputMode.Disable;
                CSTransform.SetSafeActive(m_Obj[(int)eObj.BtnLeftObj], false);
            }
            else
            {
                GetButton(eObj.BtnLeft).Mode = eBtnInputMode.Enable;
                CSTransform.SetSafeActive(m_Obj[(int)eObj.BtnLeftObj], true);
            }
            if (index == (m_GachaCount - 1))
            {
                GetButton(eObj.BtnRight).Mode = eBtnInputMode.Disable;
                CSTransform.SetSafeActive(m_Obj[(int)eObj.BtnRightObj], false);
            }
            else
            {
                GetButton(eObj.BtnRight).Mode = eBtnInputMode.Enable;
                CSTransform.SetSafeActive(m_Obj[(int)eObj.BtnRightObj], true);
            }

            if (index == 0)
            {
                // Reset is also called on whichever edge arrow was just disabled.
                GetButton(eObj.BtnLeft).Reset();
            }
            if (index == (m_GachaCount - 1))
            {
                GetButton(eObj.BtnRight).Reset();
            }

            // Highlights the dot at index and skips inactive dots. UpdatePointGrid activates the
            // first m_GachaCount children, so child positions line up with banner indices.
            List<Transform> chldlist = m_PointGrid.GetChildList();
            for (int i = 0; i < chldlist.Count; i++)
            {
                Transform obj = chldlist[i];
                if (!obj.gameObject.activeSelf)
                {
                    continue;
                }

                obj.GetComponent<UISprite>().spriteName = (i == index) ? "page_control02" : "page_control01";

            }

            m_ButtonGrid.Reposition();



            // Step sprites appear only when both numbers are positive, on the single button if it
            // is shown, otherwise on the multi button. The names append the number; stepNum 3 and
            // maxStepNum 5 give "st03" and "ss05".
            if (stepNum > 0 && maxStepNum > 0)
            {
                if (isShowA)
                {
                    CSTransform.SetSafeActive(m_StepObjBtnG01, true);
                    m_StepSpriteG01.spriteName = "st0" + stepNum.ToString();
                    m_StepMaxSpriteG01.spriteName = "ss0" + maxStepNum.ToString();
                }
                else if (isShowB)
                {
                    CSTransform.SetSafeActive(m_StepObjBtnG10, true);
                    m_StepSpriteG10.spriteName = "st0" + stepNum.ToString();
                    m_StepMaxSpriteG10.spriteName = "ss0" + maxStepNum.ToString();
                }
            }
            else
            {
                CSTransform.SetSafeActive(m_StepObjBtnG01, false);
                CSTransform.SetSafeActive(m_StepObjBtnG10, false);
            }
        }


        //--------------------------------------------------
        /// <summary>
        /// コマンドの記述
        /// </summary>
        /// <param name="Opt1Text"></param>
        /// <param name="Opt2Text"></param>
        public void SetCommand(eCommandAction action, cSamurai samurai, string Opt1Text, string Opt2Text, string Opt2Name,bool leaderskill)
        {
          
            // Fills the samurai detail text. The skill title switches between the leader-skill and
            // samurai-skill labels.
            GetLabel(eObj.CmComTxt).text = Opt1Text;

            GetLabel(eObj.SkillTitle).text = leaderskill ? Text.Get("HomeGachaLeaderSkill") : Text.Get("HomeGachaSamuraiSkill");
            GetLabel(eObj.CmSkillTxt).text = Opt2Text;
            GetLabel(eObj.CmSkillName).text = Opt2Name;

            //アイコン
            if(action != eCommandAction.None)
            {
                // The command icon is set up and shown only for an action other than None;
                // otherwise its slot is hidden.
                cCommandActionData d = ParamManager.getCommandActionData(action);
                int index = d.ExtraIcon;
                if(index == 0)
                {
                    index = (int)d.Icon;
                }

                m_UICommandIcon.setIconData(d, samurai, false, true, false);
                m_UICommandIcon.SetDepth(100);
                CSTransform.SetSafeActive(m_Obj[(int)eObj.CmComIcon], true);
            }
            else
            {
                CSTransform.SetSafeActive(m_Obj[(int)eObj.CmComIcon], false);
            }
            // Shows the samurai panel and the detail base, and hides the weapon panel.
            CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamuraiFront], true);
            CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamuraiFront2], false);
            CSTransform.SetSafeActive(m_Obj[(int)eObj.DetailBase], true);
        }
        //--------------------------------------------------
        /// <param name="dat"></param>
        public void SetWeapon(cWeaponData dat)
        {
            if (dat != null)
            {
                // Only with data: the attack number, the effect title (key "CommonWeaponEffect"
                // plus the effect formatted with G) and the effect icon.
                GetLabel(eObj.WpnAttack).text = dat.Atk.ToString();
                GetLabel(eObj.WpnEffTitle).text = Text.Get(string.Format("CommonWeaponEffect{0:G}", dat.Effect));
                GetSprite(eObj.WpnEffIcon).spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(dat.Effect);
            }

            // Shows the weapon panel and the detail base, and hides the samurai panel.
            CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamuraiFront], false);
            CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamuraiFront2], true);
            CSTransform.SetSafeActive(m_Obj[(int)eObj.DetailBase], true);

            if (dat == null)
            {
                // Without data, both stat grids are hidden. The earlier attack and effect labels
                // and m_WeaponParamList are left as they were.
                CSTransform.SetSafeActive(m_Obj[(int)eObj.WpnParamGrid1], false);
                CSTransform.SetSafeActive(m_Obj[(int)eObj.WpnParamGrid2], false);

                return;
            }

            // Builds a fresh list on each call, then shows the first page.
            m_WeaponParamList = new List<cWeaponParam>();
            //登録処理
            SetWeaponParamList(m_WeaponParamList, dat);

            ShowGachaWeaponParamList();

        }

        public void ShowGachaWeaponParamList(bool isSwitch = false)
        {
            List<cWeaponParam> list = new List<cWeaponParam>();
            GameObject[] objList = null;
            if (isSwitch)
            {
                // The second page takes entries from index 4 onward. Call it with isSwitch only
                // when IsSwitchWeaponStatus is true, because GetRange needs a count of zero or
                // more.
                int count = m_WeaponParamList.Count - c_WeaponParamMax;
                list = m_WeaponParamList.GetRange(c_WeaponParamMax, count);
                objList = new GameObject[] 
                {
                    m_Obj[(int)eObj.WpnParam5],
                    m_Obj[(int)eObj.WpnParam6],
                    m_Obj[(int)eObj.WpnParam7],
                    m_Obj[(int)eObj.WpnParam8],
                };
                
            }
            else
            {
                // The first page takes at most 4 entries; a list of 3 fills WpnParam1 to WpnParam3
                // and hides WpnParam4.
                int count = Math.Min(m_WeaponParamList.Count, c_WeaponParamMax);
                list = m_WeaponParamList.GetRange(0, count);
                objList = new GameObject[] 
                {
                    m_Obj[(int)eObj.WpnParam1],
                    m_Obj[(int)eObj.WpnParam2],
                    m_Obj[(int)eObj.WpnParam3],
                    m_Obj[(int)eObj.WpnParam4],
                };
                
            }
            //武器確殺がない場合は、即座に終了
            if (objList == null || list.Count <= 0)
            {
                // With no entries for this page, all four slots are hidden and no animation plays.
                HideWeaponParam(0, objList);
                return;
            }
            
            // The tween coroutine is started and not waited on. The second page plays
            // TWEENGROUP_SWITCH, and the first page plays group 501.
            ShowWeaponParamList(list, objList);
            if (isSwitch)
            {
                cGameManager.StartCoroutine(InOutAnim(TWEENGROUP_SWITCH));
            }
            else
            {
                cGameManager.StartCoroutine(InOutAnim(501));
            }
        }

        #region 武器ステータス

        /// <summary>
        /// カスタム用クラス
        /// </summary>
        private class cWeaponParam
        {
            /// <summary>
            /// One stat row for display: a value, a text key for its title and a critical flag. It
            /// is set only by the constructor.
            /// </summary>
            private int m_Param;
            private string m_Name;
            private bool m_IsCrt;

            public cWeaponParam(int param, string name, bool isCrt)
            {
                m_Param = param;
                m_Name = name;
                m_IsCrt = isCrt;
            }

            public int Param
            {
                get { return m_Param; }
            }

            public string Name
            {
                get { return m_Name; }
            }

            public bool IsCrt
            {
                get { return m_IsCrt; }
            }

        };

        /// <summary>
        /// 武器パラメータをセットする
        /// </summary>
        private void SetWeaponParamList(List<cWeaponParam> paramList, cWeaponData data)
        {
            // Entries with value 0 are skipped, so the list holds only nonzero stats, in the fixed
            // order below.
            Action<int, string, bool> callback = ((target, name, isCrt) =>
            {
                if (target == 0)
                {
                    return;
                }
                cWeaponParam param = new cWeaponParam(target, name, isCrt);
                paramList.Add(param);
                return;
            });

            callback(data.Def, "CommonDefTitle", false);
            callback(data.MAtk, "CommonMAtkTitle", false);
            callback(data.MDef, "CommonMDefTitle", false);
            callback(data.Agi, "CommonAgiTitle", false);
            callback(data.Luck, "CommonLuckTitle", false);
            callback(data.Faith, "CommonFaithTitle", false);
            callback(data.Care, "CommonCareTitle", false);

            //クリティカル数値
            callback(data.Sp_Atk, "CommonAtkTitle", true);
            callback(data.Sp_Def, "CommonDefTitle", true);
            callback(data.Sp_MAtk, "CommonMAtkTitle", true);
            callback(data.Sp_MDef, "CommonMDefTitle", true);

        }

        /// <summary>
        /// 武器パラメータを表示する
        /// </summary>
        private void ShowWeaponParamList(List<cWeaponParam> paramList, GameObject[] objList)
        {
            int index = 0;
            foreach (cWeaponParam param in paramList)
            {
                // Stops when the page's slots run out; any further entries are not shown.
                if (index >= objList.Length)
                {
                    break;
                }

                GameObject obj = objList[index];
                CSTransform.SetSafeActive(obj, true);
                // Each slot must contain Label_name and Label_value, and Label_crt under the name
                // label.
                GameObject objName = obj.transform.FindChild("Label_name").gameObject;
                GameObject objVal = obj.transform.FindChild("Label_value").gameObject;
                GameObject objCrt = objName.transform.FindChild("Label_crt").gameObject;
                UILabel name = objName.GetComponent<UILabel>();
                UILabel value = objVal.GetComponent<UILabel>();

                name.text = Text.Get(param.Name);
                int paramValue = param.Param;
                if (param.IsCrt)
                {
                    // Critical values are divided by 10 with integer division, so 125 is shown as
                    // 12.
                    paramValue = paramValue / 10;
                }
                value.text = string.Format("{0}", paramValue);
                // The critical marker is visible only for critical entries.
                CSTransform.SetSafeActive(objCrt, param.IsCrt);

                index++;
            }
            // Hides the slots after the last filled one, so a page with 2 entries hides slots 3
            // and 4.
            HideWeaponParam(index, objList);

        }

        /// <summary>
        /// 武器パラメータ
        /// </summary>
        private void HideWeaponParam(int index, GameObject[] objList)
        {
            // Deactivates slots from index to the end; an index at or past the array length
            // changes nothing.
            for (int i = index; i < objList.Length; ++i)
            {
                CSTransform.SetSafeActive(objList[i], false);
            }
        }

        #endregion

        public void SetSimpleInfo()
        {
            // Hides both detail panels and their base, leaving only the banner and draw UI.
            CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamuraiFront], false);
            CSTransform.SetSafeActive(m_Obj[(int)eObj.CmSamuraiFront2], false);
            CSTransform.SetSafeActive(m_Obj[(int)eObj.DetailBase], false);
        }
        /// <summary>
        /// 詳細欄のクリア
        /// </summary>
        public void ClearCMText()
        {
            // Clears the command and skill labels; the skill title label is left as it is.
            GetLabel(eObj.CmComTxt).text = null;
            GetLabel(eObj.CmSkillName).text = null;
            GetLabel(eObj.CmSkillTxt).text = null;
        }
        /// <summary>
        /// 詳細アニメ
        /// </summary>
        /// <param name="tweenGroup"></param>
        public IEnumerator InOutAnim(int tweenGroup)
        {
            // Plays the group and ends once the tween reports it has stopped. Callers here start
            // it without waiting.
            m_WeaponStatusAnim.Play(tweenGroup, null, false, true);
            while (m_WeaponStatusAnim.IsPlaying)
            {
                yield return null;
            }
        }

        public void DesableExitButton()
        {
            // Only changes the input mode; the Return object stays visible.
            GetButton(eObj.Return).Mode = eBtnInputMode.Disable;
        }


        #region PointGrid

        private void UpdatePointGrid(int count)
        {
            // Only adds dots and never destroys them. With 3 dots and count 5, two clones are
            // added and all five are activated; a later count of 2 keeps five dots but deactivates
            // the last three.
            int chldCount = m_PointGrid.GetChildList().Count;
            for (int i = chldCount; i < count; ++i)
            {
                GameObject obj = UnityEngine.Object.Instantiate(m_PointObject);
                m_PointGrid.AddChild(obj.transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
            }

            List<Transform> chldlist = m_PointGrid.GetChildList();
            for (int i = 0; i < chldlist.Count; i++)
            {
                CSTransform.SetSafeActive(chldlist[i].gameObject, (i < count));

            }

            m_PointGrid.Reposition();
        }

        #endregion
    }
}
