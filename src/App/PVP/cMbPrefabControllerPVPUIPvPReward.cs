/*
 * Builds and runs the PvP title reward list. Load reads the title list, the current title and the
 * highest title from the PvP data and fills the grid with one row per title, in reverse order,
 * each with a reward thumbnail from a preloaded array. Exec scrolls the list so the current title
 * is in view and starts the thumbnail atlas coroutine. It then polls each frame for a row click,
 * back or menu. Clicks only store a title ID in m_ClickScrollItemId, and the loop opens the reward
 * dialog for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
    /// <summary>
    /// 報酬一覧メニュー
    /// </summary>
    public class cMbPrefabControllerPVPUIPvPReward : cMbPrefabControllerPvPBase
    {
        // ダイアログオブジェクト名
        public static readonly string DialogPrefabName = "UIPvPRewardDialog";

        [SerializeField]
        private UIGrid m_Grid = null;
        [SerializeField]
        private UIScrollView m_ScrollView = null;
        [SerializeField]
        private SpringPanel m_SpringPanel = null;
        [SerializeField]
        private Collider m_ScrollArea = null;
        [SerializeField]
        private GameObject m_ListObject = null;

        // 称号の開始ランク
        private readonly int START_RANK = 1;

        /// <summary>
        /// Kept from Load so the reward dialog can be created with the same scene controller.
        /// </summary>
        private aSceneController m_ParentScene = null;

        // ダイアログ用のプレハブオブジェクト
        GameObject m_RewardDialogPrefab = null;

        /// <summary>
        /// Set by OnBack and OnMenu and consumed by Exec's loop, so button presses are handled
        /// inside the coroutine rather than in the callbacks.
        /// </summary>
        private bool m_IsBack = false;
        private bool m_IsMenu = false;

        // 称号の現在位置
        private int m_CurrentTitlePos = -1;

        // 一覧のプレハブの配列
        private cPrefabControllerCommonItemThumb[] m_ThumbArray = null;
        // ボヤけないようにサムネイル管理クラスを利用する
        private cThumbAtlasManager m_ThumbManager = null;

        // 初期値 or クリック時に更新されるスクロールリストの添字
        private int m_ClickScrollItemId = -1;

        // スクロールリストのプレハブ用オブジェクト一覧
        private List<cMbPrefabControllerPVPUIPvPRewardItem> m_ScrollItems = new List<cMbPrefabControllerPVPUIPvPRewardItem>();

        /// <summary>
        /// リソースのロードをします
        /// </summary>
        public override IEnumerator Load(cAssetBundle ab, aSceneController sc)
        {
            // 親のシーンを記録
            m_ParentScene = sc;

            // サムネイル管理クラスを作成
            m_ThumbManager = new cThumbAtlasManager();

            // ダイアログ用のオブジェクトを読み込む
            m_RewardDialogPrefab = ab.GetObjectFromName(DialogPrefabName) as GameObject;

            // サーバーから返ってくる得称号情報一覧
            List<cPvPData.sTitleData> titleInfos = cGameManager.GetInstance().ParamManager.PvPData.TitleInfos;

            // 現在の称号を取得
            cPvPData.sTitleData currentTitle = cGameManager.GetInstance().ParamManager.PvPData.GetTitleDataPoint(ApiInfo.RankingPoint);
            // 獲得した称号の最高ランク
            cPvPData.sTitleData highestTitle = cGameManager.GetInstance().ParamManager.PvPData.GetTitleDataPoint(ApiInfo.RankingPointMax);

            // プレハブを共通のスクロールアイテムを用意
            yield return StartCoroutine(LoadAllRewardThumbs(sc, titleInfos.Count));

            // スクロールビューのプレハブがスクロールビューと逆さなので、調整する必要がある
            for (int i = titleInfos.Count - 1; i >= 0; i--)
            {
                // サーバーから送られてきたステータスの称号情報
                cPvPData.sTitleData titleInfo = titleInfos[i];

                // アイテムを作成
                var item = CreateAndGetScrollItemComponent(i != 0);
                // create must run before createReward or DisableRewardLabel, because the item's
                // state decides the labels and the thumbnail.
                item.create(titleInfo, currentTitle, highestTitle);

                // 開始ランク以外は報酬がある
                if (titleInfo.ID != START_RANK)
                {
                    // リワード情報は称号一つにつき１つしかない
                    // 現状プロデューサーにも確認して問題がないとの判断
                    cPvPData.sRewardData pickupReward = cGameManager.GetInstance().ParamManager.PvPData.GetTitleRewardInfos(titleInfo.ID)[0];
                    // Thumbnails are indexed like titleInfos, not like m_ScrollItems. The slot for
                    // the start rank is created but never attached to a row.
                    item.createReward(pickupReward, m_ThumbArray[i]);
                    // サムネイル管理クラスに登録する
                    m_ThumbManager.add(item.ItemThumb, m_ScrollArea);
                }
                else
                {
                    item.DisableRewardLabel(); // 全く表示がない初期ランク
                }
                // 現在地を取得しておく
                if (item.IsCurrentTitle)
                {
                    // Taken before Add, so it is this row's index in m_ScrollItems, which runs in
                    // reverse of titleInfos. With 5 titles and the current one at titleInfos[3],
                    // it is the second row built, so the value is 1.
                    m_CurrentTitlePos = m_ScrollItems.Count;
                }
                // リストに登録する
                m_ScrollItems.Add(item);

                // 称号の詳細ダイアログを呼ぶための処理
                SetButtonEvent(item, titleInfo.ID);
            }

            // Lays out the rows just parented to the grid, so their local positions are ready when
            // setSpringPanel reads them.
            m_Grid.Reposition();
        }

        // クリック呼ぶためのコールバックメソッド
        public void OnScrollItemClick(int id)
        {
            // Receives a title ID, not a row index. Exec picks it up on its next pass and -1 means
            // nothing pending.
            m_ClickScrollItemId = id;
        }

        /// <summary>
        /// 戻るボタン処理
        /// </summary>
        public override void OnBack()
        {
            // Ignores presses outside the main loop, so a stale flag cannot carry into the next
            // run; Begin also clears it.
            if (IsExecute == false)
            {
                return;
            }
            m_IsBack = true;
        }

        /// <summary>
        /// メニューボタン処理
        /// </summary>
        public override void OnMenu()
        {
            if (IsExecute == false)
            {
                return;
            }
            m_IsMenu = true;
        }

        /// <summary>
        /// シーン初期化処理
        /// </summary>
        protected override void Begin()
        {
            // 表示状態を更新
            this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Menu, true);
            // Back is shown here, but Exec hides it while a reward dialog is open.
            this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, true);
            this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, false);
            this.ChangeTitle(cMbPrefabControllerPVPUIPvPGeneric.TitlePattern.Title);

            m_IsBack = false;
            m_IsMenu = false;
            // Clears input left over from an earlier visit before the loop starts.
            m_ClickScrollItemId = -1;

            // 見た目を制御する
            foreach (var item in m_ScrollItems)
            {
                // Each row and its thumbnail are shown with a zero argument. ShowThumb skips rows
                // that have no thumbnail, such as the start rank.
                item.Show(0.0f);
                item.ShowThumb();
            }
            base.Begin();
        }

        /// <summary>
        /// メインループ
        /// </summary>
        protected override IEnumerator Exec()
        {
            // Sets the spring target first and then enables the panel, so it springs toward the
            // current title.
            setSpringPanel();

            m_SpringPanel.enabled = true;

            // サムネイルのアトラス管理開始
            StartCoroutine(m_ThumbManager.execute());

            // Only one branch is handled per frame. A pending click wins over back and menu, and
            // back ends the loop by clearing IsExecute after setting NextState.
            while (IsExecute)
            {
                if (m_ClickScrollItemId != -1)
                {
                    // Back is hidden for the whole dialog and restored afterwards, then the click
                    // is cleared so the dialog opens once per click.
                    this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, false);
                    yield return StartCoroutine(ExecRewardDialog());
                    this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, true);
                    m_ClickScrollItemId = -1;
                }
                else if (BackButton || m_IsBack)
                {
                    NextState = BackState;
                    IsExecute = false;
                }
                else if (m_IsMenu)
                {
                    m_IsMenu = false;
                    // The flag is cleared before the menu coroutine, so one press opens the menu
                    // once.
                    yield return StartCoroutine(GenericMenu());
                }
                yield return null;
            }
        }

        /// <summary>
        /// 全ての報酬のサムネイルを作成する
        /// </summary>
        /// <param name="sc">親のシーンコントローラー</param>
        /// <param name="rewardCount">報酬の数</param>
        private IEnumerator LoadAllRewardThumbs(aSceneController sc, int rewardCount)
        {
            // プレハブを共通のスクロールアイテムを用意
            m_ThumbArray = new cPrefabControllerCommonItemThumb[rewardCount];
            // Fills the array in place with rewardCount thumbnails on the UI layer before any row
            // takes one.
            yield return StartCoroutine(cPrefabControllerCommonItemThumb.createArray(sc, m_ThumbArray, eLayer.UI, 1f, 0));
        }
        
        /// <summary>
        /// 称号のクリックイベントを登録する
        /// </summary>
        private void SetButtonEvent(cMbPrefabControllerPVPUIPvPRewardItem item, int titleId)
        {
            // Only clickable, non-start-rank rows get a handler. All others lose their
            // BoxCollider, so taps on them do nothing.
            if (item.IsClickEnable && titleId != START_RANK)
            {
                var button = item.gameObject.GetComponentInChildren<UIButton>();
                if (button != null)
                {
                    EventDelegate.Set(button.onClick, click(titleId));
                }
            }
            else  // クリックしても反応をさせない
            {
                var collider = item.gameObject.GetComponentInChildren<BoxCollider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
            }
        }
        // このやり方しか知らない
        private EventDelegate click(int id)
        {
            // Each row's lambda captures its own id, so a click forwards that row's title ID to
            // OnScrollItemClick.
            return new EventDelegate(() =>
            {
                OnScrollItemClick(id);
            });
        }

        /// <summary>
        /// クローンしてプレハブ化されたアイテムを取得する
        /// </summary>
        private cMbPrefabControllerPVPUIPvPRewardItem CreateAndGetScrollItemComponent(bool clone)
        {
            // When clone is false, the scene object itself is used as the row. Load passes false
            // only for index 0, its last pass, so every clone is copied from the object before it
            // gets filled in.
            var obj = m_ListObject;
            if (clone)
            {
                obj = UnityEngine.Object.Instantiate(m_ListObject);
            }
            // The row is attached under the grid with its local transform kept, and activated in
            // case the source object was inactive.
            obj.SetParentNoChangeLocalTransform(m_Grid.gameObject);
            obj.SetSafeActive(true);
            return obj.GetComponent<cMbPrefabControllerPVPUIPvPRewardItem>();
        }

        /// <summary>
        /// 報酬ダイアログ表示
        /// </summary>
        private IEnumerator ExecRewardDialog()
        {
            // The dialog goes under the UI_Over root so it draws above the list. Create and
            // Execute are awaited in turn, so Exec resumes only once the dialog's Execute
            // coroutine has finished.
            var obj = UnityEngine.Object.Instantiate(m_RewardDialogPrefab);
            obj.SetParentNoChangeLocalTransform(cUtility.GetRoot(eLayer.UI_Over));

            cMBPrefabControllerPVPUIPvPRewardDialog rewardDialog = obj.GetComponent<cMBPrefabControllerPVPUIPvPRewardDialog>();
            yield return StartCoroutine(rewardDialog.Create(m_ClickScrollItemId, m_ParentScene));
            yield return StartCoroutine(rewardDialog.Execute());
        }
        
        /// <summary>
        /// 自分の称号が見える場所までスクロールする
        /// </summary>
        private void setSpringPanel()
        {
            // Computes a scroll target on the panel's y axis and keeps x and z unchanged. It uses
            // the absolute y of rows laid out downward by the grid.
            Vector3 pos = new Vector3();
            pos.x = m_ScrollView.transform.localPosition.x;
            pos.z = m_ScrollView.transform.localPosition.z;
            float protLocalY = m_ScrollView.transform.localPosition.y;
            float viewSizeY = m_ScrollView.GetComponent<UIPanel>().GetViewSize().y;
            float halfViewSizeY = viewSizeY / 2;
            float currentRankAbsY = Mathf.Abs(m_ScrollItems[m_CurrentTitlePos].transform.localPosition.y);
            float itemCellHeight = m_Grid.cellHeight;

            // どうしてもスクロール途中で止まるため、どうしようもない調整
            bool necessaryToAdjust = halfViewSizeY <= currentRankAbsY + (itemCellHeight / 2);
            if (necessaryToAdjust == false)
            {
                pos.y = protLocalY;
            }
            else
            {
                // 一番隅にいるかどうか
                var lastY = Mathf.Abs(m_ScrollItems[m_ScrollItems.Count - 1].transform.localPosition.y);
                var lastYAbs = lastY + itemCellHeight;
                // Near the end of the list, the last row is aligned to the view's bottom edge;
                // otherwise the current row is centred. With view 600, cell 100, current at 500
                // and last at 1900, lastYAbs is 2000. Since 500 is not above 2000 − 300 = 1700,
                // the target is y + 500 + 50 − 300 = y + 250.
                if (currentRankAbsY > lastYAbs - halfViewSizeY)
                {
                    // For a current row at 1800, which is past 1700, this gives y + 2000 + 50 −
                    // 600 = y + 1450, so the list stops at its end.
                    pos.y = protLocalY + lastYAbs + (itemCellHeight / 2) - viewSizeY;
                }
                else
                {
                    pos.y = protLocalY + currentRankAbsY + (itemCellHeight / 2) - halfViewSizeY;
                }
            }
            m_SpringPanel.target = pos;
        }
    }
}
