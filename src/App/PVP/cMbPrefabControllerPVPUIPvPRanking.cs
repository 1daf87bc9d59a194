/*
 * Builds the PvP ranking screen. Reload creates one thumbnail for each standard ranking entry and
 * one more for the player, clones a ranking row for each entry into the scroll grid, and then
 * turns the row template itself into the player's own row. Scroll-row thumbnails go to a thumbnail
 * atlas manager bound to the scroll area, while the player's thumbnail loads its atlas directly.
 * Exec shows every row, starts the manager, and polls the back and menu flags that OnBack and
 * OnMenu set. Later reloads rebuild only the player's row and reuse the last thumbnail.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.PVP
{
    /// <summary>
    /// PvPランキング画面制御
    /// </summary>
    public class cMbPrefabControllerPVPUIPvPRanking : cMbPrefabControllerPvPBase
    {
        #region Serialize

        [SerializeField]
        private UIGrid m_Grid;

        [SerializeField]
        private Collider m_ScrollArea;

        [SerializeField]
        private GameObject m_RankingItem;

        [SerializeField]
        private GameObject m_ParentMyRank;

        #endregion

        #region Members

        /// <summary>
        /// The player's own row; it is the serialized template object itself, not a clone.
        /// </summary>
        private cMbPrefabControllerPVPUIPvPRankingItem m_MyRank;

        private Common.cThumbAtlasManager m_ThumbManager;
        /// <summary>
        /// Holds StandardRankings.Length + 1 thumbnails: indices 0 to Length-1 match the ranking
        /// entries and index Length belongs to the player. With 10 entries the array has 11 slots
        /// and the player uses index 10.
        /// </summary>
        private Common.cPrefabControllerCommonSamuraiThumb[] m_ThumbArray;
        private aSceneController m_SceneController;

        private bool m_IsBack;
        private bool m_IsMenu;
        /// <summary>
        /// Set only after the first full build; after that, Reload refreshes only the player's row.
        /// </summary>
        private bool m_IsLoad;

        // UIのアイテム
        private readonly System.Collections.Generic.List<cMbPrefabControllerPVPUIPvPRankingItem> m_ScrollItems =
            new System.Collections.Generic.List<cMbPrefabControllerPVPUIPvPRankingItem>();

        #endregion


        /// <summary>
        /// Only stores the scene controller, which Reload needs later to create the thumbnails.
        /// </summary>
        public override IEnumerator Load(cAssetBundle ab, aSceneController sc)
        {
            m_SceneController = sc;
            yield break;
        }

        // ページ送り時はLoad呼ばないので、リロードのみ行う
        protected override IEnumerator Reload()
        {
            // On later reloads the scroll rows stay as they are; the player's thumbnail atlas is
            // released before UpdateMyRankItem sets it up again from the same last slot.
            if( m_IsLoad ){
                // 総サムの差替え
                yield return StartCoroutine( m_MyRank.SamuraiThumb.releaseAtlas() );
                yield return StartCoroutine( this.UpdateMyRankItem(m_ThumbArray[ApiInfo.StandardRankings.Length]) );
                yield break;
            }
            
            // サムライサムネの作成
            m_ThumbManager = new Common.cThumbAtlasManager();
            // The extra slot at the end is for the player's row.
            m_ThumbArray = new Common.cPrefabControllerCommonSamuraiThumb[ApiInfo.StandardRankings.Length + 1];

            // サムを作っていく
            yield return StartCoroutine( Common.cPrefabControllerCommonSamuraiThumb.createArray(m_SceneController, m_ThumbArray, eLayer.UI, 1) );
            
            // Keeps each scroll row paired with the thumbnail at its ranking entry's index; after
            // the loop it equals StandardRankings.Length, which is the player's slot.
            int samuraiThumCount = 0;
            
            // Scroll部分のランキングを作成
            foreach( Network.cPvpRankingParam param in ApiInfo.StandardRankings)
            {
                // サムらいサム
                Common.cPrefabControllerCommonSamuraiThumb samuraiThum = m_ThumbArray[samuraiThumCount];
                
                // ランキングアイテム
                this.CreateScrollItem(samuraiThum, param);

                ++samuraiThumCount;
            }

            // Lays out the grid once all clones are parented to it. Every scroll row is cloned
            // from the template before the template is made into the player's row below.
            m_Grid.Reposition();
			
            // MyRankにアイテム追加
            yield return StartCoroutine( this.UpdateMyRankItem(m_ThumbArray[samuraiThumCount]) );

            m_IsLoad = true;
        }

        public override void OnBack()
        {
            // Input outside Exec is ignored; Exec's loop is what consumes this flag.
            if( IsExecute == false ) return;

            m_IsBack = true;
        }

        // ジェネリック起動
        public override void OnMenu()
        {
            if( IsExecute == false ) return;

            m_IsMenu = true;
        }

        // オープン前
        protected override void Begin()
        {
            // ジェネリック表示
            SetGenericActive(GenericItem.Menu, true);
            SetGenericActive(GenericItem.Back, true);
            SetGenericActive(GenericItem.Bp, false);
            ChangeTitle(cMbPrefabControllerPVPUIPvPGeneric.TitlePattern.Ranking);

            // Clears flags left from an earlier opening, so Exec does not exit or open the menu
            // straight away.
            m_IsBack = false;
            m_IsMenu = false;

            base.Begin();
        }

        // 実行
        protected override IEnumerator Exec()
        {
            // Not yielded, so the thumbnail manager runs alongside the loop below.
            StartCoroutine( m_ThumbManager.execute() );
            
            foreach( cMbPrefabControllerPVPUIPvPRankingItem item in m_ScrollItems)
            {
                // UIアイテム表示
                item.Show(0f);
                
                // サムらちらし
                item.ShowThumb();
            }
            
            // 自分のをまず表示
            m_MyRank.Show(0f);
            
            // サムらちらし
            m_MyRank.ShowThumb();
            
            // Back takes priority over menu in the same frame; setting IsExecute false ends the
            // loop with the screen moving to BackState.
            while (IsExecute)
            {
                // 戻るボタンか、UI操作からの戻る
                if (BackButton || m_IsBack)
                {
                    NextState = BackState;
                    IsExecute = false;
                }
                // ジェネリック表示
                else if (m_IsMenu)
                {
                    // Cleared before the menu runs, so one press opens it once; the loop waits
                    // until GenericMenu finishes.
                    m_IsMenu = false;
                    yield return StartCoroutine(GenericMenu());
                }

                yield return null;
            }
        }
        
        /// <summary>
        /// Scroll rows are never the player's, so isMyRank is false and wasFought keeps its default
        /// of true, which shows the real rank and points.
        /// </summary>
        private void CreateScrollItem(Common.cPrefabControllerCommonSamuraiThumb samuraiThum, Network.cPvpRankingParam param)
        {
            // サムサムなとこ
            Common.cSamurai leaderSamurai = new Common.cSamurai(param.SamuraiData, false ,false);

            // ランキングアイテム
            this.CreateRankingItem(samuraiThum, leaderSamurai, param.Name, param.Level, param.Rank, 
                param.StandardRankPoint, param.CombatPower, false);
        }
        
        private IEnumerator UpdateMyRankItem(Common.cPrefabControllerCommonSamuraiThumb samuraiThum)
        {
            // プレイヤー
            Common.cPlayer player = cGameManager.GetInstance().ParamManager.Player;
            
            // デッキ
            Common.cDeck deck = GameManager.ParamManager.Player.PvPDeck;
            // Slot 0 is the leader and may be null; in that case the thumbnail is blanked instead
            // of loaded.
            Common.cSamurai leaderSamurai = deck.getSamurai(0);

            // 戦力
            uint combat = 0;
                
            // 戦力計算
            for (int i = 0; i < 5; ++i)
            {
                // Sums TotalPower over slots 0 to 4 and skips empty ones; powers of 1200, 800,
                // empty, 500 and empty give 2500.
                Common.cSamurai deckSamurai = deck.getSamurai(i);
                if (deckSamurai != null)
                {
                    combat += (uint)deckSamurai.TotalPower;
                }
            }

            // 戦ってる（ランキングポイント増えてる可能性アリ）
            bool wasFought = (ApiInfo.WinCount + ApiInfo.LoseCount) != 0;
            
            // wasFought is false when the player has no wins and no losses, which makes the row
            // show the "none" text instead of rank and points.
            CreateRankingItem(samuraiThum, leaderSamurai, player.Name, player.Level, ApiInfo.Rank, 
                ApiInfo.RankingPoint, combat, true, wasFought);
            
            // リーダーサムライ割当
            if (leaderSamurai != null)
            {
                yield return StartCoroutine(m_MyRank.SamuraiThumb.loadAtlas());
            }
            else
            {
                m_MyRank.SamuraiThumb.setBlank();
            }
        }

        /// <summary>
        /// isMyRank chooses between reusing the template under m_ParentMyRank and cloning it under
        /// the grid; only clones are added to m_ScrollItems and the thumbnail manager.
        /// </summary>
        private void CreateRankingItem(Common.cPrefabControllerCommonSamuraiThumb samuraiThum, Common.cSamurai leaderSamurai, string userName,
            int level, uint ranking, uint rankPoint, uint combat, bool isMyRank, bool wasFought = true)
        {
            // マイランクは開始位置で持っているのを使う
            GameObject rankingItem = isMyRank ? m_RankingItem : Instantiate(m_RankingItem);

            // 親変更
            CSTransform.SetParentNoChangeLocalTransform(rankingItem, isMyRank ? m_ParentMyRank : m_Grid.gameObject);
            
            // 表示
            CSTransform.SetSafeActive(rankingItem, true);

            cMbPrefabControllerPVPUIPvPRankingItem rankingItemController =
                rankingItem.GetComponent<cMbPrefabControllerPVPUIPvPRankingItem>();            

            // ランキングアイテムにデータ流し込み
            rankingItemController.SetRankingData(samuraiThum, leaderSamurai, userName, level, ranking, rankPoint, combat, isMyRank, wasFought);

            if (isMyRank)
            {
                // 自分のリストとして保持
                m_MyRank = rankingItemController;
            }
            else
            {
                // リストに追加
                m_ScrollItems.Add(rankingItemController);

                // サムリストに追加
                m_ThumbManager.add(rankingItemController.SamuraiThumb, m_ScrollArea);
            }
        }
    }
}
