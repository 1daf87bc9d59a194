/*
 * Builds and plays the result screen shown after quest skip tickets are used. Create loads and
 * instantiates the prefab, CreateItem builds one reward row per quest record and fills it with
 * item thumbnails, and Execute plays the rows one by one and then waits for the OK button. Execute
 * reads the rows and result parameter that CreateItem stores, so CreateItem must finish first.
 * Update lets a tap put every row into skip mode once the rows exist. The detail methods forward
 * to delegates supplied by the caller.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Field;

namespace Samurai.App.Home
{
    /// <summary>
    /// スキップチケット使用結果
    /// </summary>
    public class cPrefabControllerHomeUIQuestSkipResultReward : aPrefabController
    {
        /// <summary>
        /// Rows that fit before scrolling is needed; executeOpenQuestOne moves the scroll view only
        /// for rows after this count.
        /// </summary>
        private const int MaxRow = 3;
        /// <summary>
        /// Pause between rows in normal and skip mode; both are 0.2, so the choice in Execute does
        /// not change the wait length.
        /// </summary>
        private const float IntervalTime = 0.2f;
        private const float SkipIntervalTime = 0.2f;

        /// <summary>
        /// Captured in Start and used as the fixed base for every scroll target, so scroll offsets
        /// never accumulate.
        /// </summary>
        private Vector3 m_ScrollViewDefaultPosition;
        /// <summary>
        /// Receives every thumbnail and the clip collider in CreateItem; Execute starts it and
        /// waits for its finish at the end.
        /// </summary>
        private Common.cThumbAtlasManager m_ThumbManager = new Common.cThumbAtlasManager();
        private cFieldData m_FieldData;
        private cSkipTicketResultParam m_ResultParam;
        /// <summary>
        /// One thumbnail per entry of RewardAll, handed out in order across all quest rows through
        /// a running index.
        /// </summary>
        private Samurai.App.Common.cPrefabControllerCommonItemThumb[] m_ItemThumb;
        
        private cMbHomeUIQuestSkipTicketResultRewardItem m_mbRewardItemBase;
        /// <summary>
        /// One row per quest record, indexed by quest position; null until CreateItem runs.
        /// </summary>
        private cMbHomeUIQuestSkipTicketResultRewardItem[] m_mbRewardItem;

        // 閉じるボタン.
        private cMbUIControlButton m_BtnOK;
        // OKボタン.
        private GameObject m_BtnOKObj;

        // スクロールビューをリポジショニングするオブジェクトを保持しているもの.
        private UIGrid m_Grid;
        // スクロールビュー.
        private UIScrollView m_ScrollView;
        // スクロールビューをスプリングパネルで移動させるために必要.
        private SpringPanel m_SpringPanel;
        // リストのクリップ範囲.
        private BoxCollider m_Collider;
        // リストをタップした際に反応したくないので、判定処理を入れているゲームオブジェクト.
        private GameObject m_TapGuard;

        /// <summary>
        /// Set by the first tap during playback and never reset, so later taps have no effect.
        /// </summary>
        private bool m_Skip;
        /// <summary>
        /// Keeps Update from reading rows before CreateItem has built them.
        /// </summary>
        private bool m_Created;

        private cTapChecker m_TapChecker = new cTapChecker();

        public cPrefabControllerHomeUIQuestSkipResultReward( aSceneController parentScene )
            : base( parentScene )
        {

        }

        /// <summary>
        /// Invoked by ExecuteUnitDetail and ExecuteWeaponDetail; if left null, those requests end
        /// at once.
        /// </summary>
        public System.Func<List<aPrefabController>, cSamurai, IEnumerator> UnitDetailFunc { get; set; }
        public System.Func<List<aPrefabController>, cWeapon, IEnumerator> WeaponDetailFunc { get; set; }

        public override void Awake()
        {
            m_Created = false;

            m_childHideOff = true;

            // Each name must exist in the prefab's indexer, because every later step uses these
            // references.
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_mbRewardItemBase = indexer.getComponent<cMbHomeUIQuestSkipTicketResultRewardItem>("mbRewardItem");
            m_BtnOK = indexer.getComponent<cMbUIControlButton>("OkBtn");
            m_BtnOKObj = indexer.getGameObject("OkBtnObj");
            m_Grid = indexer.getComponent<UIGrid>("QuestGrid");
            m_ScrollView = indexer.getComponent<UIScrollView>("ScrollView");
            m_SpringPanel = indexer.getComponent<SpringPanel>("SpringPanel");
            m_Collider = indexer.getGameObject("Collider").GetComponent<BoxCollider>();
            m_TapGuard = indexer.getGameObject("TapGuard");
            
            this.ShowInit();
        }

        public override void Start()
        {
            // Read after Awake, so scroll targets come from the view's initial layout.
            m_ScrollViewDefaultPosition = m_ScrollView.transform.localPosition;
            this.InitializeEnd();
        }

        public override void OnDestroy()
        {
        }

        public override void Update()
        {
            if (!this.IsInitialize)
            {
                return;
            }

            if (this.IsPlaying)
            {
                return;
            }

            if (!m_Created)
            {
                return;
            }

            //タップスキップ
            if (m_mbRewardItem != null && m_TapChecker.Tap && !m_Skip)
            {
                foreach (var item in m_mbRewardItem)
                {
                    item.Skip();
                }
                m_Skip = true;
            }
            m_TapChecker.Update();
        }

        public IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIQuestSkipTicketResultReward");
            //ロードが終わるまで待つ 
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload(false);
        }

        public IEnumerator CreateItem(cSkipTicketResultParam param)
        {
            m_ResultParam = param;

            // Thumbnails are counted from RewardAll, but the loop takes one per item of each quest
            // record. For example, quests with 2 and 3 items use thumbnails 0–1 and 2–4, so
            // RewardAll must hold at least 5 entries.
            var questCount = param.QuestRecord.Length;
            var itemCount = param.RewardAll.Count;

            //Item配置用リスト作成
            m_mbRewardItem = new cMbHomeUIQuestSkipTicketResultRewardItem[questCount];
            //サムネ生成
            m_ItemThumb = new Common.cPrefabControllerCommonItemThumb[itemCount];

            yield return Common.cPrefabControllerCommonItemThumb.createArray(
                ParentScene,
                m_ItemThumb,
                eLayer.UI_Over,
                0.6f
                );

            UIPanel panel = m_ScrollView.GetComponent<UIPanel>();
            var nextThumb = 0;

            // 各クエストごとに
            for (var questIndex = 0; questIndex < questCount; ++questIndex)
            {
                var rewardItem = GameObject.Instantiate(m_mbRewardItemBase);
                m_mbRewardItem[questIndex] = rewardItem;
                // Each row follows the scroll panel's clip movement.
                panel.onClipMove += rewardItem.OnClipMove;

                var reward = param.QuestRecord[questIndex];

                for (var itemIndex = 0; itemIndex < reward.Item.Length; ++itemIndex)
                {
                    var thumb = m_ItemThumb[nextThumb++];

                    var item = reward.Item[itemIndex];

                    //表示物を追加
                    AddChildPrefabController(thumb);

                    thumb.setItem(item);
					thumb.setNew(true,false);

                    //サムネリスト側のNEWは非表示とすることで、確認済とする.
                    if (item.Category == eItemCategory.Samurai)
                    {
                        var itemData = GameManager.ParamManager.getSamuraiData((eSamurai)item.ID);
                        itemData.IsNew = false;
                    }
                    else if (item.Category == eItemCategory.Weapon)
                    {
                        var itemData = GameManager.ParamManager.getWeaponData((eWeapon)item.ID);
                        itemData.IsNew = false;
                    }

                    var mbListItemRoot = thumb.Object.GetComponent<cMbUIListItemRoot>();
                    mbListItemRoot.CheckHorizontal = true;
                    // The thumbnail is linked to the scroll view's panel and told to check
                    // horizontally.
                    mbListItemRoot.ParentPanel = panel;

                    thumb.setButtonMode(eBtnInputMode.NoInput2);
					thumb.Show(0f);

                    //リスト側に追加
					rewardItem.AddChild(thumb.Object);

					Transform thumbTrans = thumb.Object.transform;
					// Resets the transform after reparenting, so the thumbnail sits at the row's
					// origin at unit scale.
					thumbTrans.localPosition = Vector3.zero;
					thumbTrans.localRotation = Quaternion.identity;
					thumbTrans.localScale = Vector3.one;

					//一度見えなくしておく
					CSTransform.SetSafeActive(thumb.Object, false);
                }

                //Gridに追加
                m_Grid.AddChild(rewardItem.transform);
                // Same reset for the row after it joins the grid.
                var trans = rewardItem.transform;
                trans.localPosition = Vector3.zero;
                trans.localRotation = Quaternion.identity;
                trans.localScale = Vector3.one;

                rewardItem.Setup(questIndex);
            }
            // Rows are laid out after all are added, or later if the grid is inactive.
            this.reposition();

            m_ThumbManager.add(m_ItemThumb, m_Collider);
            
            m_Created = true;
        }
        
        public IEnumerator Execute()
        {
            // Started without waiting, so the thumbnail manager runs alongside the row animations.
            cGameManager.StartCoroutine(m_ThumbManager.execute());

            // The OK button stays hidden and the tap guard stays on while rows play; both are
            // swapped once every row has played.
            CSTransform.SetSafeActive(m_BtnOKObj, false);
            CSTransform.SetSafeActive(m_TapGuard, true);

            // 開始音.
            SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);

            this.Show();

            //リポジショニング
            m_Grid.Reposition();

            //一度表示を初期化しておく
            foreach (var item in m_mbRewardItem)
            {
                // Rows are deactivated before the panel's show animation, then wait until their
                // own turn to play.
                CSTransform.SetSafeActive(item.gameObject, false);
            }
            
            //表示が終わるまで待機
            while (this.IsPlaying)
            {
                yield return null;
            }

            var questCount = m_ResultParam.QuestRecord.Length;

            // 各クエストの報酬開始演出
            for (var i = 0; i < questCount; ++i)
            {
                // Each row finishes before the next starts, which keeps the scroll position in
                // step with the row that is playing.
                yield return cGameManager.StartCoroutine(executeOpenQuestOne(i));

                //スキップの状態に応じて、ウェイトを考慮
                if (i + 1 < questCount)
                {
                    yield return new WaitForSeconds(m_Skip ? SkipIntervalTime :IntervalTime);
                }
            }

            CSTransform.SetSafeActive(m_BtnOKObj, true);
            CSTransform.SetSafeActive(m_TapGuard, false);

            //OKボタン待機
            while (m_BtnOK.State != eBtnState.Release)
            {
                yield return null;
            }

            this.Hide();
            while (this.IsPlaying)
            {
                yield return null;
            }
            // Finishes the thumbnail manager only after the hide animation ends.
            yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
        }
        /// <summary>
        /// Scrolls if needed, then plays one row and waits for it. Example: index 4 gives next 5,
        /// so the target is the default y plus 2 cell heights; indexes 0 to 2 do not scroll.
        /// </summary>
        public IEnumerator executeOpenQuestOne(int index)
        {
            var rewardItem = m_mbRewardItem[index];

            var next = index + 1;
            //3つ行が超えた時からスクロールさせる
            if (next > MaxRow)
            {
                
                var moveY = (next - MaxRow) * m_Grid.cellHeight;
                var vec = m_ScrollViewDefaultPosition;
                vec.y += moveY;
                m_SpringPanel.target = vec;
                m_SpringPanel.enabled = true;
            }

            rewardItem.Play();

            //アイテム一つ終わるまで待機
            while (rewardItem.IsPlaying)
            {
                yield return null;
            }
        }
        /// <summary>
        /// An inactive grid cannot lay out now, so repositionNow asks NGUI's UIGrid to do it on a
        /// later update.
        /// </summary>
        private void reposition()
        {
            if (m_Grid.gameObject.activeInHierarchy)
            {
                m_Grid.Reposition();
            }
            else
            {
                m_Grid.repositionNow = true;
            }
        }

        /// <summary>
        /// The caller list holds only this controller; the weapon version below works the same way.
        /// </summary>
        public IEnumerator ExecuteUnitDetail(cSamurai samurai)
        {
            var caller = new List<aPrefabController>();
            caller.Add(this);
            //武将詳細処理
            if (this.UnitDetailFunc != null)
            {
                yield return cGameManager.StartCoroutine(this.UnitDetailFunc(caller, samurai));
            }
        }

        public IEnumerator ExecuteWeaponDetail(cWeapon weapon)
        {
            var caller = new List<aPrefabController>();
            caller.Add(this);
            //武器詳細処理
            if (this.WeaponDetailFunc != null)
            {
                yield return cGameManager.StartCoroutine(this.WeaponDetailFunc(caller, weapon));
            }
        }
    }
}
