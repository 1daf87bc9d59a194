using System;
using UnityEngine;

namespace Samurai.ThreeD
{
    /// <summary>
    /// Blends an ambient colour from a start colour to a target over a time along a curve (the
    /// curve's value 0..1 is the blend at that point of the time). Without a setter it drives
    /// RenderSettings.ambientLight and starts from the ambient light of the moment.
    /// </summary>
    public class cBattleEnvironmentControllerGlobalAmbient
    {
        private Color m_From;
        private Color m_To;
        private float m_Time;
        private float m_Elapsed;
        private AnimationCurve m_Curve;
        private Action<Color> m_Setter;
        private bool m_Finished;

        public cBattleEnvironmentControllerGlobalAmbient( Color to, float time, AnimationCurve curve )
            : this( to, RenderSettings.ambientLight, time, curve, null )
        {
        }

        public cBattleEnvironmentControllerGlobalAmbient( Color to, Color from, float time, AnimationCurve curve, Action<Color> setter )
        {
            m_To = to;
            m_From = from;
            m_Time = time;
            m_Curve = curve;
            m_Setter = setter;
        }

        private void apply( Color col )
        {
            if ( m_Setter != null )
            {
                m_Setter( col );
            }
            else
            {
                RenderSettings.ambientLight = col;
            }
        }

        public void Update()
        {
            if ( m_Finished )
            {
                return;
            }
            m_Elapsed += Time.deltaTime;
            if ( m_Time <= 0f || m_Elapsed >= m_Time )
            {
                apply( m_To );
                m_Finished = true;
                return;
            }
            float t = m_Elapsed / m_Time;
            float rate = ( m_Curve != null ) ? m_Curve.Evaluate( t ) : t;
            apply( Color.Lerp( m_From, m_To, rate ) );
        }

        public bool isFinished()
        {
            return m_Finished;
        }
    }
}
