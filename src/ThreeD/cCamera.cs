using System;
using UnityEngine;

namespace Samurai.ThreeD
{
    /// <summary>
    /// A camera of the battle point: the Unity camera and its transform controller (zoom).
    /// </summary>
    public class cCamera
    {
        /// <summary>
        /// Moves the camera along its forward axis (zoom) for a time.
        /// </summary>
        public class cTransform
        {
            private cCamera m_Owner;
            private float m_Speed;
            private AnimationCurve m_Accel;
            private float m_Duration;
            private float m_Time;
            private Action m_OnEnd;

            public cTransform( cCamera owner )
            {
                m_Owner = owner;
            }

            /// <summary>
            /// Starts a zoom: the camera moves forward at speed (units a second) scaled by the
            /// accel curve over the zoom's progress (0..1) for time seconds, then onEnd is called.
            /// </summary>
            public void SetupZoom( float speed, AnimationCurve accel, float time, Action onEnd )
            {
                m_Speed = speed;
                m_Accel = accel;
                m_Time = time;
                m_Duration = time;
                m_OnEnd = onEnd;
            }

            public void Stop()
            {
                m_Time = 0f;
                m_OnEnd = null;
            }

            public void Update( float delta )
            {
                if ( m_Time <= 0f )
                {
                    return;
                }
                float step = Mathf.Min( delta, m_Time );
                m_Time -= step;
                float progress = ( m_Duration > 0f ) ? 1f - m_Time / m_Duration : 1f;
                float rate = ( m_Accel != null ) ? m_Accel.Evaluate( progress ) : 1f;
                if ( m_Owner.camera != null )
                {
                    Transform t = m_Owner.camera.transform;
                    t.position += t.forward * ( m_Speed * rate * step );
                }
                if ( m_Time <= 0f && m_OnEnd != null )
                {
                    Action end = m_OnEnd;
                    m_OnEnd = null;
                    end();
                }
            }

            public bool IsMoving { get { return m_Time > 0f; } }
        }

        private Camera m_Camera;
        private cTransform m_Transform;

        public cCamera( Camera camera )
        {
            m_Camera = camera;
            m_Transform = new cTransform( this );
        }

        public Camera camera { get { return m_Camera; } }
        public cTransform cameraTransform { get { return m_Transform; } }
    }
}
