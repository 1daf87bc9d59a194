using UnityEngine;

namespace Samurai.ThreeD
{
    /// <summary>
    /// Keeps a 3D camera's horizontal view the same on screens taller than the base aspect:
    /// the camera's field of view is widened from BaseFieldOfView by the ratio of the aspects.
    /// </summary>
    [AddComponentMenu("Samurai/3D/Adjust Vertical Aspect")]
    public class cMb3DAdjustVerticalAspect : MonoBehaviour
    {
        /// <summary>
        /// Screen aspect (width / height) the field of view is made for.
        /// </summary>
        [SerializeField]
        private float m_BaseAspect = 640.0f / 1136.0f;

        [SerializeField]
        private float m_BaseFieldOfView = 60.0f;

        private Camera m_Camera;

        public float BaseFieldOfView
        {
            get { return m_BaseFieldOfView; }
            set { m_BaseFieldOfView = value; Adjust(); }
        }

        void Awake()
        {
            m_Camera = GetComponent<Camera>();
        }

        void Start()
        {
            Adjust();
        }

        void LateUpdate()
        {
            Adjust();
        }

        private void Adjust()
        {
            if (m_Camera == null) {
                m_Camera = GetComponent<Camera>();
                if (m_Camera == null) {
                    return;
                }
            }
            float aspect = (Screen.height > 0) ? (float)Screen.width / (float)Screen.height : m_BaseAspect;
            if (aspect >= m_BaseAspect) {
                m_Camera.fieldOfView = m_BaseFieldOfView;
                return;
            }
            // Same horizontal view: tan(v/2) * aspect stays constant.
            float half = Mathf.Tan(m_BaseFieldOfView * 0.5f * Mathf.Deg2Rad) * m_BaseAspect / aspect;
            m_Camera.fieldOfView = Mathf.Atan(half) * 2.0f * Mathf.Rad2Deg;
        }
    }
}
