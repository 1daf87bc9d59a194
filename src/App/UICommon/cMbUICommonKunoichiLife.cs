using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
    /// <summary>
    /// くノ一の体力 (Life) の表示. Kunoichi を入れると現在値と最大値、ゲージを更新する.
    /// </summary>
    [AddComponentMenu("Samurai/UI/CommonKunoichiLife")]
    public class cMbUICommonKunoichiLife : aMb
    {
        [SerializeField]
        private UILabel m_Life;
        [SerializeField]
        private UILabel m_LifeMax;
        [SerializeField]
        private UIProgressBar m_Gauge;

        private cKunoichi m_Kunoichi;

        public cKunoichi Kunoichi
        {
            get { return m_Kunoichi; }
            set
            {
                m_Kunoichi = value;
                Refresh();
            }
        }

        /// <summary>
        /// Shows the kunoichi's life now; nothing when no kunoichi is set.
        /// </summary>
        public void Refresh()
        {
            if (m_Kunoichi == null)
            {
                return;
            }
            int life = m_Kunoichi.Life;
            int max = m_Kunoichi.LifeMax;
            if (m_Life != null)
            {
                m_Life.text = life.ToString();
            }
            if (m_LifeMax != null)
            {
                m_LifeMax.text = max.ToString();
            }
            if (m_Gauge != null)
            {
                m_Gauge.value = (max > 0) ? (float)life / (float)max : 0f;
            }
        }

        void Update()
        {
            Refresh();
        }
    }
}
