using UnityEngine;

namespace Samurai.ThreeD
{
    /// <summary>
    /// Drives the battle point's motion blur over a time; the curve gives the blur amount at each
    /// point of the time (0..1). The blur is cleared at the end.
    /// </summary>
    public class cBattleEnvironmentControllerMotionBlur
    {
        private cMbBattlePoint m_BattlePoint;
        private float m_Time;
        private float m_Elapsed;
        private AnimationCurve m_Curve;
        private bool m_Finished;

        public cBattleEnvironmentControllerMotionBlur( cMbBattlePoint battlePoint, float time, AnimationCurve curve )
        {
            m_BattlePoint = battlePoint;
            m_Time = time;
            m_Curve = curve;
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
                if ( m_BattlePoint != null )
                {
                    m_BattlePoint.MotionBlur = 0f;
                }
                m_Finished = true;
                return;
            }
            float t = m_Elapsed / m_Time;
            if ( m_BattlePoint != null )
            {
                m_BattlePoint.MotionBlur = ( m_Curve != null ) ? m_Curve.Evaluate( t ) : 0f;
            }
        }

        public bool isFinished()
        {
            return m_Finished;
        }
    }
}
