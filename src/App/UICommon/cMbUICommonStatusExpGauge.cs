/*
 * Draws an experience gauge and a "remaining to next level" label, either from raw counts or from
 * a ratio and remainder computed by the caller.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/CommonStatusExpGauge")]
    public class cMbUICommonStatusExpGauge : aMb
    {
        [SerializeField]
        private cMbUIParallelogramSprite m_Gauge;
        [SerializeField]
        private UILabel m_Next;

        public void SetParam(int current, int max)
        {
            if (m_Gauge != null)
            {
                // Fill ratio: equal values or a max of 0 give a full gauge, current 30 of max 120
                // gives 0.25, and a current of 0 or below leaves the gauge empty.
                float p = 0f;
                
                if (max == current)
                {
                    p = 1f;
                }
                else if (max == 0)
                {
                    p = 1f;
                }
                else if (current > 0)
                {
                    p = (float)current / (float)max;
                }
                
                m_Gauge.power = p;
            }
            
            if (m_Next != null)
            {
                // The remainder is max minus current, so 30 of 120 formats 90 into the localized
                // text.
                m_Next.text = string.Format( Text.Get("CommonLevelRemain"), (max - current) );
            }
        }

        public void SetParamForGrowthDetail( float ratio, int remain )
        {
            if( m_Gauge != null ) {
                m_Gauge.power = ratio;
            }
            if( m_Next != null ) {
                m_Next.text = string.Format( Text.Get("CommonLevelRemain"), remain );
            }
        }
    }
}
