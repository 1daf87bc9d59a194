using UnityEngine;

namespace Samurai.App.UICommon
{
    /// <summary>
    /// A one-line message that scrolls from right to left across its width and starts again
    /// (while the component is enabled).
    /// </summary>
    [AddComponentMenu("Samurai/UI/CommonLineMessage")]
    public class cMbUICommonLineMessage : aMb
    {
        [SerializeField]
        private UILabel m_Label;
        [SerializeField]
        private float m_Width = 400f;
        [SerializeField]
        private float m_Speed = 100f;

        private float m_Offset;

        void OnEnable()
        {
            m_Offset = 0f;
        }

        void Update()
        {
            if (m_Label == null)
            {
                return;
            }
            m_Offset += m_Speed * Time.deltaTime;
            if (m_Offset > m_Width * 2f)
            {
                m_Offset = 0f;
            }
            Vector3 p = m_Label.transform.localPosition;
            m_Label.transform.localPosition = new Vector3(m_Width - m_Offset, p.y, p.z);
        }
    }
}
