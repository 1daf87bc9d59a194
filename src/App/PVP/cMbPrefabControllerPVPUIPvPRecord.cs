/*
 * Shows a player's PvP battle record as a scrolling list of title and value rows, and removes
 * itself when closed. Create builds five rows from a cPvPGenericInfo, cloning the row template for
 * every row but the last, which uses the template itself. Execute then shows the rows and waits
 * for the back button or OnClose, then hides, waits for the hide to finish and destroys its own
 * game object. Create must run before Execute for any rows to appear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.PVP
{
    /// <summary>
    /// PvPランキング対戦記録制御
    /// </summary>
    public class cMbPrefabControllerPVPUIPvPRecord : cMbPrefabController
    {
        #region Serialize

        [SerializeField]
        private UIGrid m_Grid;
        
        [SerializeField]
        private UIScrollView m_ScrollView;

        [SerializeField]
        private GameObject m_ScrollItem;

        #endregion

        #region Member
        
        /// <summary>
        /// Set by OnClose and polled each frame in Execute.
        /// </summary>
        private bool m_IsClose;

        // アイテムリスト
        private readonly List<cMbPrefabControllerPVPUIPvPRecordItem> m_RecordItems =
            new List<cMbPrefabControllerPVPUIPvPRecordItem>();
        
        // 表示するテーブル
        private Dictionary<string, string> m_RecordTable = new Dictionary<string, string>();
        
        #endregion

        #region Public
        public override void Awake()
        {
            base.Awake();

            // Starts hidden; Execute shows it.
            ShowInit();
        }

        /// <summary>
        /// The total and join rows use WinCount and LoseCount, so 12 wins and 8 losses give a join
        /// count of 20. The win, streak and lose rows use the Standard counts instead.
        /// </summary>
        public void Create(cPvPGenericInfo info)
        {
            // 総参加勝敗
            string totalVoteRate = string.Format(Text.Get("PvPRankingRecordWinLose"), info.WinCount, info.LoseCount);
            
            // 総参加数
            uint totalVoteCount = info.WinCount + info.LoseCount;

            // 表示するテーブル作成
            this.m_RecordTable = new Dictionary<string, string>()
            {
                {"PvPRankingRecordTotal", totalVoteRate},
                {"PvPRankingRecordJoin", totalVoteCount.ToString()},
                {"PvPRankingRecordWin", info.StandardWinCount.ToString()},
                {"PvPRankingRecordSuccessiveWin", info.StandardMaxWinningStreakCount.ToString()},
                {"PvPRankingRecordLose", info.StandardLoseCount.ToString()},
            };

            // テーブルからアイテム作成
            int i = 0;
            foreach (KeyValuePair<string, string> pair in m_RecordTable)
            {
                ++i;
                // Only the last entry reuses the template, so five entries give four clones plus
                // the template.
                bool isClone = i != m_RecordTable.Count;
                CreateRecodeItem(pair.Key, pair.Value, isClone);
            }

            // Runs after all rows are parented, so the layout and scroll position cover the full
            // list.
            m_Grid.Reposition();
            m_ScrollView.ResetPosition();
        }

        #endregion
        
        #region Method

        // 表示から終了まで
        public IEnumerator Execute()
        {
            // 表示
            Show(0f);

            // UIを表示
            foreach (cMbPrefabControllerPVPUIPvPRecordItem item in m_RecordItems)
            {
                item.Show(0f);
            }

            // The only way out is the back button or OnClose.
            while (true)
            {
                if (BackButton || m_IsClose)
                {
                    Hide(0f);
                    
                    // Waits for the hide to finish playing before destroying this object, which
                    // also ends the coroutine.
                    while (IsPlaying)
                    {
                        yield return null;
                    }

                    Destroy(gameObject);
                    yield break;
                }
                yield return null;
            }
        }
        
        public void OnClose()
        {
            this.m_IsClose = true;
        }
        
        #endregion
        
        #region Private

        private void CreateRecodeItem(string titleTag, string value, bool isClone)
        {
            // クローン取得
            cMbPrefabControllerPVPUIPvPRecordItem controller = this.CloneAndGetItemComponent(isClone);

            // コントローラーに値を設定
            controller.SetRecordLabel(Text.Get(titleTag), value);

            // リストに追加
            m_RecordItems.Add(controller);
        }

        private cMbPrefabControllerPVPUIPvPRecordItem CloneAndGetItemComponent(bool isClone)
        {
            // Without cloning, the template itself becomes the row.
            GameObject rankingItem = m_ScrollItem;
            
            // 複製
            if (isClone)
            {
                rankingItem = Instantiate(m_ScrollItem);
            }
            
            // 親変更
            CSTransform.SetParentNoChangeLocalTransform(rankingItem, m_Grid.gameObject);

            // In both cases the row is moved under the grid with its local transform kept.
            return rankingItem.GetComponent<cMbPrefabControllerPVPUIPvPRecordItem>();
        }

        #endregion
        
    }
}
