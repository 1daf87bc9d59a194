/*
 * Shows a confirmation dialog for a rank-up that spends up to three kinds of item. It lists how
 * many of each item will be used, how each stat changes between the before and after samurai, and
 * a thumbnail for each item. Create builds the thumbnails and the dialog prefab, places each
 * thumbnail under its slot, then runs SetUp to fill the labels and load the thumbnail atlases.
 * Execute must follow: it shows the dialog and waits for Yes, Cancel or a thumbnail press, which
 * Update records in m_SelectItem. A thumbnail press opens a quest list dialog for that item, and
 * the caller reads Yes, or QuestID, QuestStageID and Difficulty when a quest was picked.
 */
namespace Samurai.App.Home {
    using Samurai.App.Common;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Samurai.UI;

    public class cPrefabControllerHomeUIRankUpConfirmDlg : aPrefabController {
        public cPrefabControllerHomeUIRankUpConfirmDlg(aSceneController parentScene) : base(parentScene) {
        }

        /// <summary>
        /// True only on a frame where the Yes button reports Release; SetUp gives the button MOVE
        /// mode instead of RELEASE when too few items are held.
        /// </summary>
        private bool PressYes {
            get { return this.m_YesButton.State == eBtnState.Release; }
        }

        /// <summary>
        /// Written only by Execute: true after Yes, false after Cancel, and left as it was when
        /// Execute ends because a quest was chosen.
        /// </summary>
        public bool Yes { get; private set; }

        /// <summary>
        /// Also true while the back button is pressed, so back behaves like Cancel.
        /// </summary>
        private bool PressCancel {
            get { return this.m_CancelButton.State == eBtnState.Release || this.BackButton; }
        }

        /// <summary>
        /// Reset to 0 in Create and copied from the quest list dialog in Execute; a nonzero value
        /// ends Execute with a quest selected.
        /// </summary>
        public int QuestID { get; private set; }

        public int QuestStageID { get; private set; }

        public eQuestDifficulty Difficulty { get; private set; }

        public IEnumerator Create(int remain, cItem item1, cItem item2, cItem item3, cSamurai sam_before, cSamurai sam_after) {
            // Clearing the quest result here means Execute's caller sees only a quest picked
            // during this run.
            this.QuestID = 0;
            this.QuestStageID = 0;
            this.Difficulty = eQuestDifficulty.Normal;
            this.m_ItemThumb = new cPrefabControllerCommonItemThumb[ItemMax];

            // The three thumbnails are built before the dialog prefab; they are moved into the
            // dialog once its slot objects exist.
            yield return (cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(this.ParentScene, this.m_ItemThumb, eLayer.UI_Over, 0.8f)));
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIRankUpConfirmDlg");
            while (ab.IsLoading) yield return (null);
            // m_ThumbRoot and the labels used below are bound in Awake from this prefab's indexer,
            // so the prefab must be instantiated before the loop and before SetUp.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload();

            // チャイルドの座標を親の子に移す
            for (int i = 0; i < ItemMax; i++) {
                this.m_ItemThumb[i].setRootObject(this.m_ThumbRoot[i]);
                // Zeroing the local position after reparenting puts the thumbnail exactly on its
                // slot's origin.
                this.m_ItemThumb[i].Object.transform.localPosition = Vector3.zero;
                this.AddChildPrefabController(this.m_ItemThumb[i]);
            }

            // SetUp runs last because it writes to the labels and thumbnails that the steps above
            // put in place.
            yield return (cGameManager.StartCoroutine(this.SetUp(remain, item1, item2, item3, sam_before, sam_after)));
        }

        public IEnumerator Execute() {
            this.Show();
            this.m_PartsItemInfoGrid.Reposition();

            while (this.IsPlaying) yield return (null);
            // The sound plays only after the opening animation has finished.
            SoundManager.PlaySE("se009");

            // Polled once per frame: Yes is checked before Cancel, and both before an item
            // selection, so if several happen in the same frame the earlier check wins.
            while (true) {
                if (this.PressYes) {
                    // はいボタンを押す
                    this.Yes = true;
                    break;
                }

                if (this.PressCancel) {
                    // キャンセルボタンを押す
                    this.Yes = false;
                    break;
                }

                // m_SelectItem is set by Update when a thumbnail is pressed; the nested quest list
                // dialog runs to completion here while this loop waits.
                if (m_SelectItem != null) {
                    // アイテムが選択された
                    cPrefabControllerHomeUIPartsQuestListDialog dialog = new cPrefabControllerHomeUIPartsQuestListDialog(this.ParentScene);
                    yield return (cGameManager.StartCoroutine(dialog.Create(m_SelectItem)));
                    yield return (cGameManager.StartCoroutine(dialog.Execute()));
                    QuestID = dialog.QuestID;
                    QuestStageID = dialog.QuestStageID;
                    Difficulty = dialog.Difficulty;
                    dialog.Destroy(true);
                    // Clearing the selection lets another thumbnail press open the list again;
                    // with QuestID 0 (no quest chosen) the loop keeps waiting.
                    m_SelectItem = null;

                    if (QuestID != 0)
                        break;
                }
                yield return (null);
            }

            // The closing animation must finish before the atlases loaded in SetUp are released.
            this.Hide();
            while (this.IsPlaying) yield return (null);

            // Threadの解放
            yield return (cGameManager.StartCoroutine(this.releaseAtlas()));
        }
		
        /// <summary>
        /// Fills the labels from the three item stacks and the two samurai, then loads the
        /// thumbnail atlases. The atlas for item1 is always loaded; the atlases for item2 and item3
        /// are loaded only when that item's count is nonzero.
        /// </summary>
        private IEnumerator SetUp(int remain, cItem item1, cItem item2, cItem item3, cSamurai sam_before, cSamurai sam_after) {
            // 魂2、魂3がStackされる所持数が0なら表示しない
            m_Enable_item2 = item2.Count != 0;
            // The same flags decide which atlases are loaded at the end of SetUp and which are
            // released in releaseAtlas, which keeps the two in step.
            m_Enable_item3 = item3.Count != 0;

            // 所有数
            int count_sum = item1.Count + item2.Count + item3.Count;
            // Example: remain 10 with counts 4, 3 and 8 gives a sum of 15, so is_enough is true.
            bool is_enough = count_sum >= remain;
            // remain is used up by the calculation below, so the original need is kept here for
            // the label.
            int temp_remain = remain;
            m_YesButton.Mode = (is_enough) ? eBtnInputMode.RELEASE : eBtnInputMode.MOVE;

            // 消費個数計算
            int usecount_fragitem = 0;
            int usecount_elefragitem = 0;
            int usecount_almfragitem = 0;

            // Items are spent greedily in the order item1, item2, item3. With remain 10 and counts
            // 4, 3 and 8 this uses 4, 3 and 3. When the total is short, every stack is used up in
            // full.
            usecount_fragitem = Mathf.Min(item1.Count, remain);
            remain -= usecount_fragitem;
            usecount_elefragitem = Mathf.Min(item2.Count, remain);
            remain -= usecount_elefragitem;
            usecount_almfragitem = Mathf.Min(item3.Count, remain);

            // 非表示設定
            CSTransform.SetSafeActive(this.m_PartsItemInfoRoot2, this.m_Enable_item2 && usecount_elefragitem > 0);
            CSTransform.SetSafeActive(this.m_PartsItemInfoRoot3, this.m_Enable_item3 && usecount_almfragitem > 0);
            // Rows 2 and 3 show only when their item is held and at least one will be used. For
            // example, remain 3 with an item1 count of 5 uses 3, 0 and 0 and hides both rows, so
            // the grid is laid out again after they are toggled.
            this.m_PartsItemInfoGrid.Reposition();

            ///
            /// 値のセットアップ
            /// 
            string s_color = (is_enough) ? "[FFFFFF]" : "[FF0000]";

            // [FFFFFF] or [FF0000] colours the needed amount white or red, and [-] ends that
            // colour in NGUI label markup.
            this.m_SoulNecessaryAmount.text = string.Format("{0}{1}[-]", s_color, temp_remain);
            // Each row shows the amount to be used next to the amount held.
            this.m_Value[0].text = usecount_fragitem.ToString();
            this.m_MaxValue[0].text = item1.Count.ToString();
            this.m_Value[1].text = usecount_elefragitem.ToString();
            this.m_MaxValue[1].text = item2.Count.ToString();
            this.m_Value[2].text = usecount_almfragitem.ToString();
            this.m_MaxValue[2].text = item3.Count.ToString();

            this.SetUpSamuraiParam(sam_before, sam_after);
            // Rank shows the before level as plain text, and the after level with its maximum in
            // the status widget.
            this.m_Rank_Before.text = sam_before.SamuraiPartsLevel.ToString();
            this.m_mbStatusParam_Rank.Current = sam_after.SamuraiPartsLevel;
            this.m_mbStatusParam_Rank.Max = sam_after.PrivateSamuraiPartsLevelMax;

            this.m_ItemThumb[0].setItem(item1, eItemThumbType.Simple);
            this.m_ItemThumb[1].setItem(item2, eItemThumbType.Simple);
            this.m_ItemThumb[2].setItem(item3, eItemThumbType.Simple);

            cItem[] items = new[] { item1, item2, item3 };
            for (int i = 0; i < ItemMax; i++) {
                bool enable = cGameManager.GetInstance().ParamManager.PartsQuestTable.isPartsList(items[i]);
                // Items found in the parts quest table get RELEASE-mode buttons with detail shown;
                // all other items get SCRATCH | PRESS mode with detail off.
                this.m_ItemThumb[i].setButtonMode((enable) ? eBtnInputMode.RELEASE : eBtnInputMode.SCRATCH | eBtnInputMode.PRESS);
                this.m_ItemThumb[i].setDetail(enable);
            }

            // ThreadImageの設定
            ArrayList corList = new ArrayList();
            // All pooled atlas loads run together, and SetUp waits while cCoroutine.Run keeps
            // returning true.
            cCoroutine.Pool(this.m_ItemThumb[0].loadAtlas(), corList);
            if (this.m_Enable_item2) cCoroutine.Pool(this.m_ItemThumb[1].loadAtlas(), corList);
            if (this.m_Enable_item3) cCoroutine.Pool(this.m_ItemThumb[2].loadAtlas(), corList);
            while (cCoroutine.Run(corList)) yield return (null);
        }

        /// <summary>
        /// Each label gets after minus before for one stat: Lv uses the change in PrivateLevelMax,
        /// and Cost is passed with reverse set.
        /// </summary>
        private void SetUpSamuraiParam(cSamurai sam_before, cSamurai sam_after) {

            // 取得パラメータセットアップ
            this.setupParamLabel(this.m_Lv, sam_after.PrivateLevelMax - sam_before.PrivateLevelMax);
            this.setupParamLabel(this.m_Power, sam_after.TotalPower - sam_before.TotalPower);
            this.setupParamLabel(this.m_HP, sam_after.HPMax - sam_before.HPMax);
            this.setupParamLabel(this.m_MP, sam_after.MPMax - sam_before.MPMax);
            this.setupParamLabel(this.m_ATK, sam_after.Atk - sam_before.Atk);
            this.setupParamLabel(this.m_ATK_Crt, sam_after.Sp_Atk_Disp - sam_before.Sp_Atk_Disp);
            this.setupParamLabel(this.m_MATK, sam_after.MAtk - sam_before.MAtk);
            this.setupParamLabel(this.m_MATK_Crt, sam_after.Sp_MAtk_Disp - sam_before.Sp_MAtk_Disp);
            this.setupParamLabel(this.m_Def, sam_after.Def - sam_before.Def);
            this.setupParamLabel(this.m_Def_Crt, sam_after.Sp_Def_Disp - sam_before.Sp_Def_Disp);
            this.setupParamLabel(this.m_MDef, sam_after.MDef - sam_before.MDef);
            this.setupParamLabel(this.m_MDef_Crt, sam_after.Sp_MDef_Disp - sam_before.Sp_MDef_Disp);
            this.setupParamLabel(this.m_Agi, sam_after.Agi - sam_before.Agi);
            this.setupParamLabel(this.m_Luck, sam_after.Luck - sam_before.Luck);
            this.setupParamLabel(this.m_Faith, sam_after.Faith - sam_before.Faith);
            this.setupParamLabel(this.m_Care, sam_after.Care - sam_before.Care);
            this.setupParamLabel(this.m_Sam_Luck, sam_after.SamuraiLuck - sam_before.SamuraiLuck);
            this.setupParamLabel(this.m_Cost, sam_after.DeckCost - sam_before.DeckCost, true);
        }

        private void setupParamLabel(UILabel label, int diff, bool reverse = false) {
            // reverse flips only the sign used to choose styling and visibility; the text is still
            // chosen and formatted from the raw diff. Example: a Cost diff of 2 with reverse gives
            // a = -2, so the label gets ParamDown styling but shows the StatusUp text formatted
            // with 2.
            int a = (reverse) ? diff * -1 : diff;
            // A diff of 0 would pick the Down text, but a zero diff hides the label below anyway.
            string n = (diff <= 0) ? Text.Get("RankUpConfirmDlgStatusDown") : Text.Get("RankUpConfirmDlgStatusUp");

            if (0 < a) {
                CSTransform.SetSafeActive(label.gameObject, true);
                Samurai.App.Common.Utility.setupLabel_ParamUp(label);
                label.text = string.Format(n, diff);
            } else if (0 > a) {
                CSTransform.SetSafeActive(label.gameObject, true);
                Samurai.App.Common.Utility.setupLabel_ParamDown(label);
                label.text = string.Format(n, diff);
            } else {
                // When there is no change the label is hidden rather than showing zero.
                CSTransform.SetSafeActive(label.gameObject, false);
            }
        }

        // ThreadImageの解放
        public IEnumerator releaseAtlas() {
            // Releases exactly the atlases SetUp loaded, using the same m_Enable flags, so it must
            // run only after SetUp; Execute calls it once the dialog is hidden.
            ArrayList corList = new ArrayList();
            cCoroutine.Pool(this.m_ItemThumb[0].releaseAtlas(), corList);
            if (this.m_Enable_item2) cCoroutine.Pool(this.m_ItemThumb[1].releaseAtlas(), corList);
            if (this.m_Enable_item3) cCoroutine.Pool(this.m_ItemThumb[2].releaseAtlas(), corList);
            while (cCoroutine.Run(corList)) yield return (null);
        }

        private const int ItemMax = 3;
        private cPrefabControllerCommonItemThumb[] m_ItemThumb;
        private cMbUIControlButton m_YesButton;
        private cMbUIControlButton m_CancelButton;
        private UILabel             m_Rank_Before;
        private Samurai.App.UICommon.cMbUICommonStatusParam m_mbStatusParam_Rank;
        private UILabel[]           m_Value = new UILabel[ItemMax];
        private UILabel[]           m_MaxValue = new UILabel[ItemMax];
        private UILabel             m_Lv;
        private UILabel             m_Power;
        private UILabel             m_HP;
        private UILabel             m_MP;
        private UILabel             m_ATK;
        private UILabel             m_ATK_Crt;
        private UILabel             m_MATK;
        private UILabel             m_MATK_Crt;
        private UILabel             m_Def;
        private UILabel             m_Def_Crt;
        private UILabel             m_MDef;
        private UILabel             m_MDef_Crt;
        private UILabel             m_Agi;
        private UILabel             m_Luck;
        private UILabel             m_Faith;
        private UILabel             m_Care;
        private UILabel             m_Sam_Luck;
        private UILabel             m_Cost;
        private GameObject[]        m_ThumbRoot = new GameObject[ItemMax];
        private bool                m_Enable_item2;
        private bool                m_Enable_item3;
        private GameObject          m_PartsItemInfoRoot2;
        private GameObject          m_PartsItemInfoRoot3;
        private UIGrid              m_PartsItemInfoGrid;
        private UILabel             m_SoulNecessaryAmount;

        ///
        /// 選択したアイテム
        /// 
        private cItem       m_SelectItem;
        
        public override void Awake() {
            // Binds every control by its key in the prefab's indexer; Create, SetUp and Execute
            // all rely on these fields.
            cMbUIControlIndexer mb_indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            // ボタンのセットアップ
            this.m_YesButton = mb_indexer.getComponent<cMbUIControlButton>("YesButton");
            this.m_CancelButton = mb_indexer.getComponent<cMbUIControlButton>("CancelButton");

            // 値のセットアップ
            m_Rank_Before = mb_indexer.getComponent<UILabel>("Rank_Before");
            for (int i = 0; i < ItemMax; ++i) {
                this.m_ThumbRoot[i] = mb_indexer.getGameObject("ThumbRoot" + i);
                this.m_Value[i] = mb_indexer.getComponent<UILabel>("LabelValue" + i);
                this.m_MaxValue[i] = mb_indexer.getComponent<UILabel>("LabelMacValue" + i);
            }
            m_mbStatusParam_Rank = mb_indexer.getComponent<Samurai.App.UICommon.cMbUICommonStatusParam>("mbStatusParam_Rank");
            this.m_Lv = mb_indexer.getComponent<UILabel>("Lv");
            this.m_Power = mb_indexer.getComponent<UILabel>("Power");
            this.m_HP = mb_indexer.getComponent<UILabel>("HP");
            this.m_MP = mb_indexer.getComponent<UILabel>("MP");
            this.m_ATK = mb_indexer.getComponent<UILabel>("ATK");
            this.m_ATK_Crt = mb_indexer.getComponent<UILabel>("ATK_Crt");
            this.m_MATK = mb_indexer.getComponent<UILabel>("MATK");
            this.m_MATK_Crt = mb_indexer.getComponent<UILabel>("MATK_Crt");
            this.m_Def = mb_indexer.getComponent<UILabel>("Def");
            this.m_Def_Crt = mb_indexer.getComponent<UILabel>("Def_Crt");
            this.m_MDef = mb_indexer.getComponent<UILabel>("MDef");
            this.m_MDef_Crt = mb_indexer.getComponent<UILabel>("MDef_Crt");
            this.m_Agi = mb_indexer.getComponent<UILabel>("Agi");
            this.m_Luck = mb_indexer.getComponent<UILabel>("Luck");
            this.m_Faith = mb_indexer.getComponent<UILabel>("Faith");
            this.m_Care = mb_indexer.getComponent<UILabel>("Care");
            this.m_Sam_Luck = mb_indexer.getComponent<UILabel>("Sam_Luck");
            this.m_Cost = mb_indexer.getComponent<UILabel>("Cost");
            // The fields ending in 2 and 3 are bound to the keys ending in 1 and 2; these are the
            // rows SetUp hides for item2 and item3.
            this.m_PartsItemInfoRoot2 = mb_indexer.getGameObject("PartsItemInfoRoot1");
            this.m_PartsItemInfoRoot3 = mb_indexer.getGameObject("PartsItemInfoRoot2");
            this.m_PartsItemInfoGrid = mb_indexer.getComponent<UIGrid>("PartsItemInfoGrid");
            this.m_SoulNecessaryAmount = mb_indexer.getComponent<UILabel>("SoulNecessaryAmount");

            this.ShowInit();
        }

        public override void Start() {
            this.InitializeEnd();
        }

        public override void Update() {
            // Input is ignored until InitializeEnd has run in Start, and while a show or hide
            // animation is playing.
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;

            // こだわり表示
            foreach (cPrefabControllerCommonItemThumb itemThumb in m_ItemThumb) {
                if (itemThumb == null) continue;
                // Only the first pressed thumbnail is recorded each frame; Execute consumes
                // m_SelectItem and clears it.
                if (itemThumb.Press) {
                    m_SelectItem = itemThumb.Item;
                    break;
                }
            }
        }
    }
}
