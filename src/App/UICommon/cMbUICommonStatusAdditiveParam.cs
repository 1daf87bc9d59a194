/*
 * Shows a bonus value as a "+N" label that is hidden whenever the value is zero or below, and
 * styles that label when a change is presented. Setting Current, either directly or through
 * SetCurrent, updates the text at once; SetCurrent also stores a limit flag. The caller sets Prev
 * before calling ShowStatusChange. ShowStatusChange compares Prev with Current and then applies
 * the limit style, applies the up style, or resets through HideStatusChange.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/CommonStatusAdditiveParam")]
    public class cMbUICommonStatusAdditiveParam : aMb
    {
        [SerializeField]
        private UILabel m_Current;
        [SerializeField]
        private GameObject m_UpEffect;

        private int m_ParamCurrent = 0;
        /// <summary>
        /// -1 means no previous value is known, and ShowStatusChange then treats the value as
        /// unchanged.
        /// </summary>
        private int m_ParamPrev = -1;
        private bool m_IsLimitOver = false;

        public void SetCurrent(int current, bool isLimitOver = false)
        {
            m_IsLimitOver = isLimitOver;
            Current = current;
        }
        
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

        // 強化や売却時に現在のステータスに反映されるパラメータ値を表示するとき
        public void ShowStatusChange()
        {
            bool limit = m_IsLimitOver;
            // A change is shown only when a non-negative previous value differs from the current
            // one, for example Prev 3 and Current 5.
            if (m_ParamPrev >= 0 && m_ParamPrev != m_ParamCurrent)
            {
                bool reverse = false;
                bool isUp = (m_ParamCurrent > m_ParamPrev);
                if (reverse) { isUp = !isUp; }

                if (m_Current != null)
                {
                    // The limit style takes precedence over the up style.
                    if (limit)
                    {
                        setupLabel_Limit(m_Current);
                    }
                    else if (isUp)
                    {
                        setupLabel_Up(m_Current);
                    }
                    else
                    {
                        setupLabel_Up(m_Current);
                    }
                    
                    // Whenever a change is shown, the effect object is turned on, but only if the
                    // label exists.
                    if (m_UpEffect != null)
                    {
                        CSTransform.SetSafeActive(m_UpEffect, true);
                    }
                }
            }
            else if (limit)
            {
                if (m_Current != null)
                {
                    setupLabel_Limit(m_Current);
                }
                
                if (m_UpEffect != null)
                {
                    CSTransform.SetSafeActive(m_UpEffect, false);
                }
            }
            else
            {
                HideStatusChange();
            }
        }

        // 強化や売却時に現在のステータスに反映されるパラメータ値の表示をクリアするとき
        public void HideStatusChange()
        {
            // With Prev cleared, a later ShowStatusChange shows no change until the caller sets
            // Prev again.
            m_ParamPrev = -1;

            if (m_Current != null)
            {
                setupLabel_NoChange(m_Current);
            }
            
            if (m_UpEffect != null)
            {
                CSTransform.SetSafeActive(m_UpEffect, false);
            }
        }

        private void setupLabel_NoChange(UILabel label)
        {
			// Uses the same main color as the up style but removes the outline effect.
			Color color = Utility.calcHexColorRGBA( 0xfff100ff );
			label.color = color;
            label.effectStyle = UILabel.Effect.None;
        }
        
        private void setupLabel_Up(UILabel label)
        {
			Color color = Utility.calcHexColorRGBA( 0xfff100ff );
			Color shadow = Utility.calcHexColorRGBA( 0xfff10018 );
            label.color = color;
            label.effectColor = shadow;
            label.effectDistance = new Vector2(2f, 2f);
            label.effectStyle = UILabel.Effect.Outline8;
        }
        
        private void setupLabel_Limit(UILabel label)
        {
            // Uses its own colors with the same outline distance and style as the up style.
            Color color = Utility.calcHexColorRGBA(0xff0000ff);
            Color shadow = Utility.calcHexColorRGBA(0xff000018);
            label.color = color;
            label.effectColor = shadow;
            label.effectDistance = new Vector2(2f, 2f);
            label.effectStyle = UILabel.Effect.Outline8;
        }
        
        protected virtual void ApplyCurrent()
        {
            if (m_Current == null)
            {
                return;
            }
            
            // Example: a value of 5 shows "+5"; a value of 0 or -2 hides the label's object
            // instead of printing a sign.
            if (m_ParamCurrent > 0)
            {
                m_Current.text = "+" + m_ParamCurrent;
                
                // 表示
                CSTransform.SetSafeActive(m_Current.cachedGameObject, true);
            }
            else
            {
                // 非表示
                CSTransform.SetSafeActive(m_Current.cachedGameObject, false);
            }
        }
    }
}
