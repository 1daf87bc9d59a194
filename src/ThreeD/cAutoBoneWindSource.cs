/*
 * Computes a world-space wind force from a direction taken from this object's own axes and a power
 * that can oscillate and fade with the time this component has been updating. A caller reads Force
 * whenever it needs the current value. Update only advances the shared clock m_Time, which both
 * the wave and the decay read. setPresetParameter overwrites the tuning fields in one call.
 */
using UnityEngine;

namespace Samurai.ThreeD
{
    /// <summary>
    /// A wind that moves the swinging bones (hair, cloth) of the actors near it: a power along a
    /// direction, optionally waving (amplitude and frequency) and dying down (decay). It removes
    /// itself after its life span (0: lives until destroyed).
    /// </summary>
    public class cAutoBoneWindSource : aMb
    {
        public enum eType
        {
            Constant,
            Wave,
            Burst,
        }

        public enum eDirection
        {
            Forward,
            Back,
            Left,
            Right,
            Up,
            Down,
        }

        public enum ePreset
        {
            Weak,
            Normal,
            Strong,
            Burst,
        }

        /// <summary>
        /// Only Wave changes how Force is computed. Burst and Constant both keep the base power,
        /// and Decay still applies to any type.
        /// </summary>
        public eType Type = eType.Constant;
        public float Power = 1f;
        public float Amp = 0f;
        public float Freq = 1f;
        public float Decay = 0f;
        public eDirection Direction = eDirection.Forward;
        public float LifeSpan = 0f;

        private float m_Time;

        /// <summary>
        /// Direction is always reset to Forward first. A preset value outside the four cases leaves
        /// every other field as it was.
        /// </summary>
        public void setPresetParameter( ePreset preset )
        {
            Direction = eDirection.Forward;
            switch ( preset )
            {
                case ePreset.Weak:
                    Type = eType.Wave; Power = 0.5f; Amp = 0.25f; Freq = 1f; Decay = 0f;
                    break;
                case ePreset.Normal:
                    Type = eType.Wave; Power = 1f; Amp = 0.5f; Freq = 2f; Decay = 0f;
                    break;
                case ePreset.Strong:
                    Type = eType.Wave; Power = 2f; Amp = 1f; Freq = 3f; Decay = 0f;
                    break;
                case ePreset.Burst:
                    // With these values the power is 4 * exp(-4t). At t = 0.5 it is 4 * e^-2,
                    // about 0.54, so the burst is mostly gone within a second.
                    Type = eType.Burst; Power = 4f; Amp = 0f; Freq = 0f; Decay = 4f;
                    break;
            }
        }

        /// <summary>
        /// The wind force now (world space).
        /// </summary>
        public Vector3 Force
        {
            get
            {
                Vector3 dir;
                switch ( Direction )
                {
                    case eDirection.Back: dir = -transform.forward; break;
                    case eDirection.Left: dir = -transform.right; break;
                    case eDirection.Right: dir = transform.right; break;
                    case eDirection.Up: dir = transform.up; break;
                    case eDirection.Down: dir = -transform.up; break;
                    default: dir = transform.forward; break;
                }
                float power = Power;
                if ( Type == eType.Wave )
                {
                    // The wave adds Amp * sin(2π·Freq·t). For the Normal preset at t = 0.125 this
                    // gives 1 + 0.5 * sin(π/2) = 1.5. The Weak preset swings between 0.25 and
                    // 0.75.
                    power += Amp * Mathf.Sin( m_Time * Freq * 2f * Mathf.PI );
                }
                if ( Decay > 0f )
                {
                    power *= Mathf.Exp( -Decay * m_Time );
                }
                return dir * power;
            }
        }

        void Update()
        {
            // Force reads m_Time, so before the first Update it evaluates at t = 0.
            m_Time += Time.deltaTime;
            if ( LifeSpan > 0f && m_Time >= LifeSpan )
            {
                Destroy( gameObject );
            }
        }
    }
}
