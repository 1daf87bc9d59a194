/*
 * Displays a numeric stat with its maximum and, when a previous value is known, the signed change
 * beside each. Setting Current or Max rewrites their labels at once through the virtual
 * ApplyCurrent and ApplyMax. Prev and MaxPrev are set before ShowStatusChange, which writes the
 * diff labels, colors them and starts their animation, or otherwise falls back to
 * HideStatusChange. For the Cost type a lower value counts as an improvement, so the up and down
 * colors swap.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/CommonStatusParam")]
    public class cMbUICommonStatusParam : aMb
    {
        [SerializeField]
        private UILabel m_Current;
        [SerializeField]
        private UILabel m_Up;
        [SerializeField]
        private UILabel m_Max;
        [SerializeField]
        private UILabel m_MaxUp;
        /// <summary>
        /// Chooses the no-change styling and, for Cost, reverses the up and down colors.
        /// </summary>
        [SerializeField]
        private eCommonStatusParamType m_ParamType;
        [SerializeField]
        private bool m_ChangeCurrentColor;
        [SerializeField]
        private bool m_ShowSlash = true;
        
        private int m_ParamCurrent = 0;
        private int m_ParamMax = 0;
        
        /// <summary>
        /// -1 means there is no previous value; ShowStatusChange shows no change to the current
        /// value until a value of 0 or more is set.
        /// </summary>
        private int m_ParamPrev = -1;
        /// <summary>
        /// Uses the same sentinel for the maximum; HideStatusChange resets Prev but leaves this one
        /// as it is.
        /// </summary>
        private int m_ParamMaxPrev = -1;
        
        private int m_ParamPrevAdditive = 0;
        private int m_ParamAdditive = 0;
        
        public int Current
        {
            get
            {
                return m_ParamCurrent;
            }
            set
            {
                m_ParamCurrent = value;

                ApplyCurrent();
            }
        }
        public int Prev
        {
            get
            {
                return m_ParamPrev;
            }
            set
            {
                m_ParamPrev = value;
            }
        }

        public int Max
        {
            get
            {
                return m_ParamMax;
            }
            set
            {
                m_ParamMax = value;

                ApplyMax();
            }
        }
        public int MaxPrev
        {
            get
            {
                return m_ParamMaxPrev;
            }
            set
            {
                m_ParamMaxPrev = value;
            }
        }
        
        public bool ReverseUpDownColor
        {
            get
            {
                return (m_ParamType == eCommonStatusParamType.Cost);
            }
        }

        // -------------------------------
        // implement

        // 強化や売却時に現在のステータスに反映されるパラメータ値を表示するとき
        public virtual void ShowStatusChange()
        {
            if (m_ParamPrev >= 0 && m_ParamPrev != m_ParamCurrent)
            {
                // The signed diff is written first. For example, Prev 120 and Current 150 give
                // "+30". For a Cost stat that drops from 12 to 10 the text is "-2", but it gets
                // the up color.
                ApplyUp();
                
                bool isUp = ( m_ParamCurrent > m_ParamPrev );
                if (this.ReverseUpDownColor) { isUp = !isUp; }

                if (m_Up != null)
                {
                    CSTransform.SetSafeActive(m_Up.gameObject, true);
                
                    if( isUp ) {
                        Utility.setupLabel_ParamUp( m_Up );
                    }
                    else {
                        Utility.setupLabel_ParamDown( m_Up );
                    }
                    
                    Utility.setupParamChangeObjAnimation(m_Up.gameObject);
                }
                
                // The current value's label is recolored only when m_ChangeCurrentColor is set in
                // the inspector.
                if ((m_Current != null) && m_ChangeCurrentColor)
                {
                    if(isUp) {
                        Utility.setupLabel_ParamUp(m_Current);
                    }
                    else {
                        Utility.setupLabel_ParamDown(m_Current);
                    }
                }
            }
            else
            {
                HideStatusChange();
            }

            // This runs after the branch above, so m_MaxUp may be shown again here after
            // HideStatusChange has hidden it, if the maximum rose.
            if( m_MaxUp != null ) {
                if( m_ParamMaxPrev >= 0 && m_ParamMaxPrev != m_ParamMax ) {
                    ApplyMax();
                    
                    bool isUp = (m_ParamMax > m_ParamMaxPrev);
                    
                    // Only an increase of the maximum is shown; a decrease hides the label, and
                    // the reversed Cost colors are not applied here.
                    CSTransform.SetSafeActive(m_MaxUp.gameObject, isUp);
                    
                    if( isUp ) {
                        Utility.setupLabel_ParamUp( m_MaxUp );
                        
                        Utility.setupParamChangeObjAnimation(m_MaxUp.gameObject);
                    }
                }
                else {
                    CSTransform.SetSafeActive(m_MaxUp.gameObject, false);
                }
            }
        }

        // 強化や売却時に現在のステータスに反映されるパラメータ値の表示をクリアするとき
        public virtual void HideStatusChange()
        {
            // Resets only the current-value sentinel and restores the no-change style on the
            // current label; the max label keeps any color set by ChangeMaxColor until
            // ClearMaxColor.
            m_ParamPrev = -1;

            if (m_Up != null)
            {
                CSTransform.SetSafeActive(m_Up.gameObject, false);
            }

            if (m_MaxUp != null)
            {
                CSTransform.SetSafeActive(m_MaxUp.gameObject, false);
            }

            if (m_Current != null)
            {
                Utility.setupLabel_ParamNoChange(m_Current, m_ParamType);
            }
        }

        // -------------------------------
        // protected virtual

        protected virtual void ApplyCurrent()
        {
            if (m_Current == null)
            {
                return;
            }

            m_Current.text = m_ParamCurrent.ToString();
        }

        private void ApplyUp()
        {
            if (m_Up == null)
            {
                return;
            }

            // ShowStatusChange calls this only when the values differ, so one of the two branches
            // writes the text; a zero diff would leave the old text in place.
            int diff = m_ParamCurrent - m_ParamPrev;

            if (diff > 0)
            {
                m_Up.text = "+" + diff;
            }
            else if (diff < 0)
            {
                m_Up.text = "" + diff;
            }
        }

        protected virtual void ApplyMax()
        {
            if (m_Max == null)
            {
                return;
            }

            // With m_ShowSlash set, a max of 200 reads "/200"; otherwise it reads "200".
            if (m_ShowSlash)
            {
                m_Max.text = "/" + m_ParamMax;
            }
            else
            {
                m_Max.text = "" + m_ParamMax;
            }

            if (m_MaxUp == null)
            {
                return;
            }

            // The diff text is refreshed on every Max set, but its visibility is decided only in
            // ShowStatusChange.
            int diff = m_ParamMax - m_ParamMaxPrev;

            if (diff > 0)
            {
                m_MaxUp.text = "+" + diff;
            }
            else if (diff < 0)
            {
                m_MaxUp.text = "" + diff;
            }
        }

        /// <summary>
        /// Compares against the caller's prevMax rather than MaxPrev; a negative or equal prevMax
        /// resets the max label to the no-change style.
        /// </summary>
        public virtual void ChangeMaxColor(int prevMax)
        {
            if (m_Max == null)
            {
                return;
            }

            if (m_ParamMax != prevMax && prevMax >= 0)
            {
                bool isUp = (m_ParamMax > prevMax);
                if (this.ReverseUpDownColor) { isUp = !isUp; }

                if (isUp)
                {
                    Utility.setupLabel_ParamUp(m_Max);
                }
                else
                {
                    Utility.setupLabel_ParamDown(m_Max);
                }
            }
            else
            {
                ClearMaxColor();
            }
        }

        public virtual void ClearMaxColor()
        {
            if (m_Max == null)
            {
                return;
            }

            Utility.setupLabel_ParamNoChange(m_Max, m_ParamType);
        }
    }
}
