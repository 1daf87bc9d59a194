/*
 * Shows or hides a tab's effect object, replaying an optional show tween from its start each time
 * the tab is enabled.
 */
using UnityEngine;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/TabEffect")]
    public class cMbUICommonTabEffect : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_BaseObject;
        [SerializeField]
        private UITweener m_ShowTween;

        public void SetEnable(bool enable)
        {
            if (m_BaseObject == null)
            {
                return;
            }
            
            if (enable)
            {
                CSTransform.SetSafeActive(m_BaseObject, true);
                
                if (m_ShowTween != null)
                {
                    // ResetToBeginningして、enableしないとTween開始されないので
                    m_ShowTween.ResetToBeginning();
                    m_ShowTween.enabled = true;
                }
            }
            else
            {
                // Hiding only deactivates the base object and does not touch the tween.
                CSTransform.SetSafeActive(m_BaseObject, false);
            }
        }
    }
}
