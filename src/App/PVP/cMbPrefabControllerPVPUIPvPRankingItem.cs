/*
 * Fills one ranking row's labels and attaches a thumbnail handed in by the ranking screen.
 * ShowThumb does nothing until SetRankingData has run, because the thumbnail field is set only
 * there.
 */
using UnityEngine;

namespace Samurai.App.PVP
{
    /// <summary>
    /// PvPランキングアイテム制御
    /// </summary>
    public class cMbPrefabControllerPVPUIPvPRankingItem : cMbPrefabController
    {
        #region Serialize

        [SerializeField]
        private GameObject m_thumParent;

        [SerializeField]
        private UILabel m_Ranking;

        [SerializeField]
        private UILabel m_TitleName;
        
        [SerializeField]
        private UILabel m_UserName;
        
        [SerializeField]
        private UILabel m_PlayerLevel;

        [SerializeField]
        private UILabel m_RankPoint;

        [SerializeField]
        private UILabel m_Combat;

        [SerializeField]
        private GameObject m_frameMyRank;

        #endregion

        #region Members

        private Common.cPrefabControllerCommonSamuraiThumb m_SamuraiThumb;

        #endregion

        /// <summary>
        /// Read by the ranking screen to register this thumbnail with the atlas manager, or to load
        /// and release its atlas.
        /// </summary>
        public Common.cPrefabControllerCommonSamuraiThumb SamuraiThumb
        {
            get
            {
                return m_SamuraiThumb;
            }
        }

        public void SetRankingData(Common.cPrefabControllerCommonSamuraiThumb samuraiThum, Common.cSamurai leaderSamurai, string userName,
            int level, uint ranking, uint rankPoint, uint combat, bool isMyRank, bool wasFought)
        {
            m_UserName.text = userName;
            m_PlayerLevel.text = string.Format(Text.Get("PvPRankingUserLevel"), level);
            m_Combat.text = combat.ToString();

            // Without any fights, rank and points both show the "none" text inside the same suffix
            // formats, and the title falls back to title data id 1 instead of being looked up from
            // the points.
            if (wasFought)
            {
                m_Ranking.text = string.Format(Text.Get("PvPCommonRankingSuffix"), ranking);
                m_RankPoint.text = string.Format(Text.Get("PvPCommonPointSuffix"), rankPoint);
                m_TitleName.text = cGameManager.GetInstance().ParamManager.PvPData.GetTitle(rankPoint);
            }
            else
            {
                m_Ranking.text = string.Format(Text.Get("PvPCommonRankingSuffix"), Text.Get("PvPRankingNone"));
                m_RankPoint.text = string.Format(Text.Get("PvPCommonPointSuffix"), Text.Get("PvPRankingNone"));
                m_TitleName.text = cGameManager.GetInstance().ParamManager.PvPData.GetTitleDataId(1).Title; 
            }

            // The highlight frame is shown only on the player's own row.
            CSTransform.SetSafeActive(m_frameMyRank, isMyRank);

            // リーダーサムライ割当
            m_SamuraiThumb = samuraiThum;
            // leaderSamurai may be null here for the player's row; in that case the ranking screen
            // blanks the thumbnail afterwards.
            m_SamuraiThumb.setSamurai(leaderSamurai, Common.eSamuraiThumbType.None);
            // The thumbnail is then moved under m_thumParent with its local transform kept, so it
            // moves together with this row.
            m_SamuraiThumb.setButtonMode(eBtnInputMode.NoInput2);
            
            // サムらちゃんにランキングスクロール登録
            CSTransform.SetParentNoChangeLocalTransform(m_SamuraiThumb.Object, m_thumParent);
        }

        #region Public Method

        public void ShowThumb()
        {
            // Stays null until SetRankingData has run.
            if (m_SamuraiThumb != null)
            {
                m_SamuraiThumb.Show(0f);
            }
        }
        
        #endregion
        
    }
}
