/*
 * Shows the detail popup for one quest at a chosen difficulty: the entry condition, recommended
 * power, enemy info, the clear reward, up to three mission rewards and up to ten treasure drops.
 * create must run first. It builds a pool of 14 item thumbnails, instantiates the popup prefab and
 * parents each thumbnail to its slot. execute then waits for initialization, fills the popup
 * through SetUp and shows it. It then waits until Update sets m_Exit from the close button, the
 * backdrop or the back button. finish hides the popup and clear unloads the thumbnail atlases, so
 * the same instance can be executed again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.UI;
using Samurai.Network;

using Samurai.App.Common;
using Samurai.App.Battle;
using Samurai.App.Field;


namespace Samurai.App.Home {

    public class cPrefabControllerHomeUIQuestEntryDetail : aPrefabController {

        /// <summary>
        /// Scale passed to every thumbnail in the shared pool when it is created.
        /// </summary>
        private const float THUMB_SCALE = 0.65f;

        /// <summary>
        /// Widgets for one reward row. The clear reward uses index 0 in Awake and never fills Comp
        /// or Text. Mission rows use indices 1 to 3.
        /// </summary>
        private class cRewardInfo {
            public GameObject Base;
            public GameObject Icon;
            public UISprite Comp;
            public GameObject None;
            public cPrefabControllerCommonItemThumb Thumb;
            public UILabel Name;
            public UILabel Text;
        }

        private int TreasureMax = 10;
        private int MissionMax = 3;
        /// <summary>
        /// Must equal TreasureMax + 1 + MissionMax (10 + 1 + 3). Thumbs 0-9 go to the treasure
        /// grid, 10 to the clear reward and 11-13 to the missions.
        /// </summary>
        private int PrizeMax = 14;
        private cRewardInfo[] m_Mission;
        private cRewardInfo m_ClearReward;
        private cQuestInfomation m_Quest;
        private eQuestDifficulty m_Difficulty;
        private cFieldData m_FieldData;
        private cPrefabControllerCommonItemThumb[] m_PrizeThumb;

        private UIGrid m_TresureGrid;
        private GameObject m_NoPrize;
        private cMbUIControlButton m_CloseButton;
        private cMbUIControlButton m_BackFilter;
        private UILabel m_ConditionText;
        private GameObject m_NoCondition;
        private GameObject m_MissionRoot;
        private cMbHomeUIQuestSelectEnemyInfo m_mbEnemyInfo;

        private UILabel m_Power;

        /// <summary>
        /// Polled by IsFinishPlaying; execute waits while it reports anything running.
        /// </summary>
        ArrayList m_CoroutineFinish = new ArrayList();

        public cPrefabControllerHomeUIQuestEntryDetail(aSceneController parentScene) : base(parentScene) {
            // The row objects exist before Awake so that Awake can store its widget references
            // into them.
            this.m_ClearReward = new cRewardInfo();

            this.m_Mission = new cRewardInfo[this.MissionMax];
            for(int i=0; i < this.MissionMax; i++) {
                this.m_Mission[i] = new cRewardInfo();
            }
        }

        public IEnumerator create() {
            this.m_PrizeThumb = new cPrefabControllerCommonItemThumb[this.PrizeMax];
            // Thumbnails are created before the popup prefab so that they exist when they are
            // reparented below.
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(this.ParentScene, this.m_PrizeThumb, eLayer.UI_Over, THUMB_SCALE));

            {
                cResourceManager rm = this.ParentScene.ResourceManager;
                cAssetBundle ab    = rm.Load("UI/Home/UIQuestEntryDetail");
                while(ab.IsLoading) { yield return null; }
                rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
                ab.Unload(false);
            }

            // Needs m_TresureGrid and the Icon objects, which are only assigned in Awake, so it
            // must come after the prefab is instantiated.
            for(int i=0; i < TreasureMax; i++) {
                this.m_PrizeThumb[i].Object.transform.parent = this.m_TresureGrid.transform;
            }
            this.m_ClearReward.Thumb = this.m_PrizeThumb[this.TreasureMax];
            this.m_ClearReward.Thumb.Object.transform.parent = this.m_ClearReward.Icon.transform;
            this.m_ClearReward.Thumb.Object.transform.localPosition = Vector3.zero;

            for(int i=0; i < this.MissionMax; i++) {
                // The + 1 skips index TreasureMax, which is taken by the clear reward. Mission 0
                // gets thumb 11 and mission 2 gets thumb 13.
                this.m_Mission[i].Thumb = this.m_PrizeThumb[this.TreasureMax + i + 1];
                this.m_Mission[i].Thumb.Object.transform.parent = this.m_Mission[i].Icon.transform;
                this.m_Mission[i].Thumb.Object.transform.localPosition = Vector3.zero;
            }
        }

        public override void OnDestroy() {
            // Entries left null are skipped, in case create did not fill the whole pool.
            for(int i=0; i<PrizeMax; i++){
                if(this.m_PrizeThumb[i] != null) {
                    this.m_PrizeThumb[i].Destroy();
                }
            }
        }

        bool m_Exit = false;
        public IEnumerator execute(int quest_id,  eQuestDifficulty difficulty) {

            // Cleared up front so that an exit request left over from an earlier run cannot end
            // this one immediately.
            this.m_Exit = false;

            while(!this.IsInitialize) {
                yield return null;
            }
            // Waits for a previous finish to complete before reusing the shared thumbnails.
            while(this.IsFinishPlaying) {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(this.SetUp(quest_id, difficulty));

            this.Show(0.0f);
            SoundManager.PlaySE("se009");

            this.m_TresureGrid.Reposition();

            // Polls once per frame; m_Exit is set by Update, which ignores input until
            // initialization and show animations are done.
            while(true) {
                if(this.m_Exit) {
                    yield return cGameManager.StartCoroutine(this.finish());
                    yield break;
                }
                yield return null;
            }
        }

        IEnumerator finish() {
            // Reset so that Update's next evaluation starts from false.
            this.m_Exit = false;

            this.Hide(0.0f);
            
            // Waits for the hide animation before the thumbnails are cleared.
            while(this.IsPlaying) {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(this.clear());
        }
        public bool IsFinishPlaying    { get { return cCoroutine.Run(this.m_CoroutineFinish); } }
        public IEnumerator WaitFinish() { while(this.IsFinishPlaying) { yield return null; } }

        /// <summary>
        /// Every pooled thumbnail is hidden, but only those whose checkState is true release their
        /// atlas. The releases are pooled so they run together, and the loop yields until none
        /// remain.
        /// </summary>
        IEnumerator clear() {
            for(int i=0; i<PrizeMax; i++) {
                this.m_PrizeThumb[i].Hide(0.0f);
            }

            ArrayList coroutineList = new ArrayList();
            for(int i=0; i<PrizeMax; i++) {
                if(this.m_PrizeThumb[i].checkState()) {
                    cCoroutine.Pool(this.m_PrizeThumb[i].releaseAtlas(), coroutineList);
                }
            }

            while(cCoroutine.Run(coroutineList)) {
                yield return null;
            }
        }

        private IEnumerator SetUp(int quest_id, eQuestDifficulty difficulty) {

            cQuestInfomation info = this.GameManager.ParamManager.QuestTable.get(quest_id);

            this.m_Difficulty = difficulty;

            this.m_FieldData = new cFieldData();
            // The field data must finish loading before the rest of SetUp, because every later
            // step reads its QuestData or TreasureList.
            yield return  cGameManager.StartCoroutine(this.GameManager.ParamManager.loadFieldData(this.m_FieldData, quest_id));
            this.m_FieldData.Difficulty = this.m_Difficulty;

            this.m_ConditionText.text = info.getEntryText();

            // Shows the "no condition" placeholder exactly when the quest supplies empty entry
            // text.
            CSTransform.SetSafeActive(this.m_NoCondition, (this.m_ConditionText.text == string.Empty));

            cQuestData.sDifficultyParam param = this.m_FieldData.QuestData.getDifficultyParam((int)this.m_Difficulty);

            // Without a trophy the clear-reward row is swapped for its None placeholder.
            if(param.Trophy != null) {
                cItem item = param.Trophy;
                this.m_ClearReward.Thumb.setItem(item, eItemThumbType.Simple);
                this.m_ClearReward.Thumb.setButtonMode(eBtnInputMode.NoInput);

                // Mark items take their display name from MarkItem; every other category gets the
                // name with a count suffix.
                if(item.Category == eItemCategory.Mark) {
                    this.m_ClearReward.Name.text = item.MarkItem.Name;
                } else {
                    this.m_ClearReward.Name.text = Utility.getItemNameWithCounterSuffix(item.Category, item.Name, item.ID, item.Count);
                }
                CSTransform.SetSafeActive(this.m_ClearReward.Base, true);
                CSTransform.SetSafeActive(this.m_ClearReward.None, false);
                this.m_ClearReward.Thumb.Show();
                // The atlas load is started but not awaited, so the thumbnail can appear before
                // its image is ready.
                cGameManager.StartCoroutine(this.m_ClearReward.Thumb.loadAtlas());
            } else {
                CSTransform.SetSafeActive(this.m_ClearReward.None, true);
                CSTransform.SetSafeActive(this.m_ClearReward.Base, false);
            }

            this.m_mbEnemyInfo.SetFieldData(m_FieldData);

            {
                var power = m_FieldData.QuestData.getDifficultyParam((int)this.m_Difficulty).Power;
                m_Power.text = power.ToString();
            }

            bool no_mission = true;
            for(int i=0; i < this.MissionMax; i++) {
                cQuestData quest_data = this.m_FieldData.QuestData;
                // A mission slot is shown only if its term is not None and its reward is non-null,
                // has a category other than None and has a nonzero ID. Any other slot shows its
                // None placeholder.
                if(quest_data.getMissionParam((int)this.m_Difficulty, i).Term != eMissionTerm.None) {

                    cItem item = quest_data.getMissionReward((int)this.m_Difficulty, i);

                    if(item != null && item.Category != eItemCategory.None && item.ID != 0) {

                        // The completion stamp depends on whether the stored quest info marks this
                        // mission as cleared at the chosen difficulty.
                        this.m_Mission[i].Comp.spriteName = ! info.checkMissionClear(this.m_Difficulty, i) ? "st_mnp_notcomp" : "st_mnp_attain";

                        this.m_Mission[i].Thumb.setItem(item, eItemThumbType.Simple);
                        this.m_Mission[i].Thumb.setButtonMode(eBtnInputMode.NoInput);
                        this.m_Mission[i].Name.text = Utility.getItemNameWithCounterSuffix(item.Category, item.Name, item.ID, item.Count);
                        // m_FieldData.Difficulty was set to m_Difficulty above, so this reads the
                        // same difficulty as the other mission calls.
                        this.m_Mission[i].Text.text = this.m_FieldData.QuestData.getMissionText((int)m_FieldData.Difficulty, i);

                        CSTransform.SetSafeActive(this.m_Mission[i].Base, true);
                        CSTransform.SetSafeActive(this.m_Mission[i].None, false);
                        this.m_Mission[i].Thumb.Show();
                        cGameManager.StartCoroutine(this.m_Mission[i].Thumb.loadAtlas());
                        no_mission = false;
                    } else {
                        CSTransform.SetSafeActive(this.m_Mission[i].None, true);
                        CSTransform.SetSafeActive(this.m_Mission[i].Base, false);
                    }
                } else {
                    CSTransform.SetSafeActive(this.m_Mission[i].None, true);
                    CSTransform.SetSafeActive(this.m_Mission[i].Base, false);
                }
            }
            // The whole mission section is hidden when no slot got a reward.
            CSTransform.SetSafeActive(this.m_MissionRoot, ! no_mission);

            bool isNoPrize = true;
            // The grid stays hidden while the slots are refilled and is shown again only if at
            // least one treasure exists.
            CSTransform.SetSafeActive(this.m_TresureGrid.gameObject, false);

            cRewardList list = this.m_FieldData.TreasureList;
            for(int i=0; i < this.TreasureMax; i++) {

                // Slots past the end of the list get null and are hidden. For example, 3 treasures
                // fill slots 0-2 and hide slots 3-9.
                cItem item = (i < list.Count) ? list.GetItem(i) : null;

                if(item == null) {
                    this.m_PrizeThumb[i].Hide(0.0f);
                } else {
                    isNoPrize = false;
                    this.m_PrizeThumb[i].setItem(item, eItemThumbType.Simple);
                    cGameManager.StartCoroutine(this.m_PrizeThumb[i].loadAtlas());
                    this.m_PrizeThumb[i].setButtonMode(eBtnInputMode.NoInput);
                    this.m_PrizeThumb[i].Show();
                }
            }

            CSTransform.SetSafeActive(this.m_NoPrize, isNoPrize);
            if(! isNoPrize) {
                CSTransform.SetSafeActive(this.m_TresureGrid.gameObject, true);
                this.m_TresureGrid.Reposition();
            }
            // Runs over the whole pool, including the clear-reward and mission thumbnails.
            for(int i=0; i<PrizeMax; i++){
                this.m_PrizeThumb[i].RepositionStar();
            }
        }
        public override void Awake() {
            cMbUIControlIndexer idxUI = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_TresureGrid   = idxUI.getComponent<UIGrid>("TresureGrid");
            // Suffix 0 names the clear-reward widgets. The loop below maps mission i to suffix i +
            // 1.
            this.m_ClearReward.Base   = idxUI.getGameObject("Item" + 0);
            this.m_ClearReward.Icon   = idxUI.getGameObject("Icon" + 0);
            this.m_ClearReward.None   = idxUI.getGameObject("None" + 0);
            this.m_ClearReward.Name   = idxUI.getComponent<UILabel>("Name" + 0);

            for(int i=0; i < this.MissionMax; i++) {
                int j = i + 1;
                this.m_Mission[i].Base = idxUI.getGameObject("Item" + j);
                this.m_Mission[i].Icon = idxUI.getGameObject("Icon" + j);
                this.m_Mission[i].Comp = idxUI.getComponent<UISprite>("Comp" + j);
                this.m_Mission[i].None = idxUI.getGameObject("None" + j);
                this.m_Mission[i].Name = idxUI.getComponent<UILabel>("Name" + j);
                this.m_Mission[i].Text = idxUI.getComponent<UILabel>("Text" + j);
            }
            this.m_NoPrize = idxUI.getGameObject("NoPrize");
            this.m_mbEnemyInfo = idxUI.getComponent<cMbHomeUIQuestSelectEnemyInfo>("mbEnemyInfo");
            this.m_CloseButton = idxUI.getComponent<cMbUIControlButton> ("CloseButton");
            this.m_BackFilter = idxUI.getComponent<cMbUIControlButton> ("BackFilter");
            this.m_ConditionText = idxUI.getComponent<UILabel>("ConditionText");
            this.m_NoCondition = idxUI.getGameObject("NoCondition");
            this.m_MissionRoot = idxUI.getGameObject("MissionRoot");
            this.m_Power = idxUI.getComponent<UILabel>("Power");
            this.ShowInit();
        }

        public override void Start() {
            this.InitializeEnd();
        }

        public override void Update() {
            if(this.IsInitialize == false) {
                return;
            }
            if(this.IsPlaying) {
                return;
            }

            // 終了チェック.
            this.m_Exit = this.m_CloseButton.State == eBtnState.Release || this.m_BackFilter.State == eBtnState.Release;
            if(! this.m_Exit) {
                if(this.BackButton) {
                    this.m_Exit = true;
                    SoundManager.PlaySE("se003");
                }
            }
        }
    }
}
