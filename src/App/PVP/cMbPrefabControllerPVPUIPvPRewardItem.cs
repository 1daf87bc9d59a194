/*
 * Controls one row of the reward list. create takes the row's title, the player's current title
 * and the highest title, sorts the row into a state, and sets the frame, name and filter from it.
 * Later, createReward fills the reward text and thumbnail, or DisableRewardLabel blanks them for
 * the start rank. The state also sets whether the row takes clicks.
 */
using System;

using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
    /// <summary>
    /// 一覧アイテムのプレハブ記述
    /// </summary>
    public class cMbPrefabControllerPVPUIPvPRewardItem : cMbPrefabController
    {
        /// <summary>
        /// Labels and objects are wired in the inspector, and each method only changes their text
        /// or active state.
        /// </summary>
        [SerializeField] private UILabel m_titleName = null;
        [SerializeField] private UILabel m_titleRewardName = null;
        [SerializeField] private UILabel m_titleStartPoint = null;
        [SerializeField] private GameObject m_thumbParent = null;
        [SerializeField] private GameObject m_rewardObject = null;
        [SerializeField] private GameObject m_frameCurrentRank = null;
        [SerializeField] private GameObject m_disableFilter = null;

        // 称号のデータ
        private cPvPData.sTitleData m_titleData;

        // 現在を表す称号
        private cPvPData.sTitleData m_currentTitle;
        // 最高の称号
        private cPvPData.sTitleData m_highestTitle;

        // 報酬
        private cPvPData.sRewardData m_reward;

        // サムネイル
        private cPrefabControllerCommonItemThumb m_itemThumb = null;

        // 状態管理
        private TitleState state = TitleState.NONE;
        /// <summary>
        /// Rows are classed by title ID against the highest and current titles. No other field is
        /// used.
        /// </summary>
        private enum TitleState
        {
            NONE,       // 未設定
            PAST,       // 手に入れたタイトル
            CURRENT,    // 現在のタイトル
            NEXT,       // 次のタイトル
            UNKNOWN,    // 存在するかどうかわからないタイトル
        }

        /// <summary>
        /// クリック可能な状態かどうか
        /// </summary>
        public bool IsClickEnable
        {
            // PAST, CURRENT and NEXT rows are clickable, so the next title's reward can be opened
            // before it is earned.
            get { return state != TitleState.UNKNOWN && state != TitleState.NONE; }
        }

        /// <summary>
        /// 現在地かどうか
        /// </summary>
        public bool IsCurrentTitle
        {
            get { return state == TitleState.CURRENT; }
        }

        /// <summary>
        /// 得たアイテムのサムネイルを得る
        /// </summary>
        public cPrefabControllerCommonItemThumb ItemThumb
        {
            get { return m_itemThumb; }
        }

        /// <summary>
        /// このアイテムの称号IDを取得
        /// </summary>
        public int TitleID
        {
            // Valid only after create, since it reads the stored title data.
            get { return m_titleData.ID; }
        }

        // 以下はサーバーの値を含むことに注意

        /// <summary>
        /// サーバーのデータでの新規作成
        /// </summary>
        /// <param name="titleData">サーバーから送られてくる称号データ</param>
        /// <param name="currentTitle">サーバーから送られてくる現在の称号データ</param>
        /// <param name="highestTitle">サーバーから送られてくる最高の称号データ</param>
        public void create(cPvPData.sTitleData titleData, cPvPData.sTitleData currentTitle, cPvPData.sTitleData highestTitle)
        {
            // Both reference titles are stored before InitState, which compares against them.
            m_titleData = titleData;
            m_currentTitle = currentTitle;
            m_highestTitle = highestTitle;

            // 称号の状態を保存
            InitState();

            // 一覧の枠を作成
            SetFrame();

            // 称号の名前を作成
            m_titleName.text = state != TitleState.UNKNOWN ? m_titleData.Title : string.Empty;

            // 未知の称号と次の称号にはフィルターをかける
            m_disableFilter.SetSafeActive(state == TitleState.UNKNOWN || state == TitleState.NEXT);
        }

        /// <summary>
        /// 報酬の作成
        /// </summary>
        /// <param name="viewReward">報酬データ</param>
        /// <param name="itemThumb">管理されたサムネイル(サムネイルマネージャー)</param>
        public void createReward(cPvPData.sRewardData viewReward, cPrefabControllerCommonItemThumb itemThumb)
        {
            m_reward = viewReward;

            // 文字列を設定
            SetRewardLabel();

            // アイコンを生成
            InitIconThumb(itemThumb);
        }

        /// <summary>
        /// 報酬を無効にする
        /// </summary>
        public void DisableRewardLabel()
        {
            // Used for the start rank, which has no reward. Its m_itemThumb stays null.
            m_titleRewardName.text = string.Empty;
            m_titleStartPoint.text = string.Empty;
            m_rewardObject.SetSafeActive(false);
        }

        public void ShowThumb()
        {
            // The null check covers rows that never got a thumbnail, such as the start rank.
            if (m_itemThumb != null)
            {
                m_itemThumb.Show(0f);
            }
        }

        /// <summary>
        /// 自分の称号の状態を判定する
        /// </summary>
        private void InitState()
        {
            // Checks run in order, so NEXT wins over CURRENT. With highest 5 and current 3, ID 7
            // is UNKNOWN, 6 is NEXT, 3 is CURRENT, and 1, 2, 4 and 5 are PAST.
            if (m_titleData.ID >= m_highestTitle.ID + 2)
            {
                state = TitleState.UNKNOWN;
            }
            else if (m_titleData.ID == m_highestTitle.ID + 1)
            {
                state = TitleState.NEXT;
            }
            else if (m_titleData.ID == m_currentTitle.ID)
            {
                state = TitleState.CURRENT;
            }
            else if (m_titleData.ID <= m_highestTitle.ID)
            {
                state = TitleState.PAST;
            }
            else
            {
                Debug.LogError("例外");
                state = TitleState.NONE;
            }
        }

        /// <summary>
        /// 報酬の文言(Item名とポイント)を設定する
        /// </summary>
        private void SetRewardLabel()
        {
            // Reward objects are re-enabled here because DisableRewardLabel may have hidden them.
            m_rewardObject.SetSafeActive(true);
            if (state == TitleState.UNKNOWN)
            {
                // UNKNOWN rows show the same placeholder for the reward name and point text, so
                // neither the item nor the threshold is shown.
                m_titleRewardName.text = Text.Get("PvPRewardUnknown");
                m_titleStartPoint.text = string.Format(Text.Get("PvPCommonPointSuffix"), Text.Get("PvPRewardUnknown"));
            }
            else
            {
                var reward = new cItem(m_reward.ItemCategory, m_reward.ItemID);
                string name = reward.Name;
                // The item count is cast to int for the name suffix, and the point label shows the
                // title's StartPoint.
                m_titleRewardName.text = Utility.getItemNameWithCounterSuffix(m_reward.ItemCategory, name, m_reward.ItemID, (int)m_reward.ItemCount);
                m_titleStartPoint.text = string.Format(Text.Get("PvPCommonPointSuffix"), m_titleData.StartPoint);
            }
        }

        /// <summary>
        /// サムネイルを作成する
        /// </summary>
        private void InitIconThumb(cPrefabControllerCommonItemThumb itemThumb)
        {
            // 管理寄りのクラスをそのまま使うことにした
            m_itemThumb = itemThumb;
            // In the NONE state, the thumbnail is stored but not parented under this row.
            switch (state)
            {
                case TitleState.NONE:
                    break;
                case TitleState.UNKNOWN:
                    // The UNKNOWN state is reparented before its content is set; the default case
                    // sets the item first and then reparents.
                    m_itemThumb.Object.SetParentNoChangeLocalTransform(m_thumbParent);
                    m_itemThumb.setEmpty_noPlus();
                    m_itemThumb.setUnknown(true);
                    break;
                default:
                    var withContentsCountItem = new cItem(m_reward.ItemCategory, m_reward.ItemID);
                    // The count is copied onto the item so the thumbnail shows the reward amount.
                    withContentsCountItem.Count = (int)m_reward.ItemCount;
                    m_itemThumb.setItem(withContentsCountItem, eItemThumbType.Simple);
                    m_itemThumb.Object.SetParentNoChangeLocalTransform(m_thumbParent);
                    break;
            }
        }

        /// <summary>
        /// 一覧の色などをつけて枠を作成する
        /// </summary>
        private void SetFrame()
        {
            // Only the CURRENT row gets the highlight frame, and every other state hides it.
            bool show = state == TitleState.CURRENT;
            m_frameCurrentRank.SetSafeActive(show);
        }
    }
}
