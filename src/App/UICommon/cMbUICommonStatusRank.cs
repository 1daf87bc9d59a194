/*
 * Extends the stat display with rows of sprites for a rank. Icons are lit for the current rank,
 * frames for the maximum, and up effects for the ranks gained since Prev. The base class's setters
 * and ShowStatusChange call into these overrides, so the numeric labels and the sprite rows stay
 * in step.
 */
using UnityEngine;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/CommonStatusRank")]
    public class cMbUICommonStatusRank : cMbUICommonStatusParam
    {
        [SerializeField]
        private UISprite[] m_RankIcon;
        [SerializeField]
        private UISprite[] m_RankFrame;
        [SerializeField]
        private UISprite[] m_RankUpEffect;
        
        protected override void ApplyCurrent()
        {
            base.ApplyCurrent();
            
            if (m_RankIcon == null)
            {
                return;
            }

            int current = Current;
            for (int i = 0; i < m_RankIcon.Length; i++)
            {
                UISprite sprite = m_RankIcon[i];
                if (sprite == null)
                {
                    continue;
                }
                
                // Index i is lit while i is below the rank, so rank 3 shows icons 0 to 2 and rank
                // 0 shows none.
                CSTransform.SetSafeActive(sprite.gameObject, (i < current));
            }
            
        }
        
        protected override void ApplyMax()
        {
            base.ApplyMax();

            if (m_RankFrame == null)
            {
                return;
            }
            
            int max = Max;
            for (int i = 0; i < m_RankFrame.Length; i++)
            {
                UISprite sprite = m_RankFrame[i];
                if( sprite == null )
                {
                    continue;
                }

                CSTransform.SetSafeActive(sprite.gameObject, (i < max));
            }
        }
        
        public override void ShowStatusChange()
        {
            base.ShowStatusChange();
            
            int s = -1;
            int e = -1;
            
            // Example: Prev 2 and Current 4 give the range 2 to 3, which lights the effects at
            // indices 2 and 3. When there is no rise, both bounds stay at -1 and no index falls in
            // the range.
            if(Prev >= 0 && Current > Prev) {
                s = Prev;
                e = Current - 1;
            }
            
            for( int i = 0; i < m_RankUpEffect.Length; i++ ) {
                UISprite up = m_RankUpEffect[i];
                
                if( up == null ) {
                    continue;
                }
                
                bool isUp = ( s <= i && i <= e );
                CSTransform.SetSafeActive( up.gameObject, isUp );
            }
        }
        
        public override void HideStatusChange()
        {
            base.HideStatusChange();
            
            // Hides every up effect after the base class has hidden the labels and reset Prev.
            foreach( UISprite up in m_RankUpEffect ) {
                
                if( up == null ) {
                    continue;
                }
                
                CSTransform.SetSafeActive( up.gameObject, false );
            }
        }
    }
}
