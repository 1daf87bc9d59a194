/*
 * Keeps the scene's global ambient light and a separate battle-field ambient, each with a default
 * colour, and runs optional timed curve controllers for both and for motion blur. Setting
 * QuestEnvironment replaces both defaults and applies them at once. Immediate setters cancel the
 * matching curve controller. Update advances each active controller and drops it once it reports
 * finished. Field colours reach the scene through _SetFieldAmbientColor, which records the colour
 * and pushes it to the 3D root's component.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.ThreeD;
using Samurai.App.Common;

namespace Samurai.ThreeD
{
    public class cMbBattleEnvironment : aMb
    {
        private cQuestEnvironment m_QuestEnvironment = null;
        /// <summary>
        /// Starting value only; the QuestEnvironment setter replaces it with the quest's colour.
        /// </summary>
        public Color m_DefaultAmbient = new Color( 0.972549f, 0.9843137f, 0.93333334f );
        private cBattleEnvironmentControllerGlobalAmbient m_GlobalAmbient = null;

        public Color m_DefaultFieldAmbient = Color.white;
        /// <summary>
        /// Last field colour applied; field curves take it as their start value.
        /// </summary>
        public Color m_CurrentFieldAmbient = Color.white;
        private cBattleEnvironmentControllerGlobalAmbient m_FieldAmbient = null;

        // MotionBlur
        private cBattleEnvironmentControllerMotionBlur m_MotionBlur = null;
        private cMbBattlePoint m_BattlePoint = null;
        ////////////////////////////////////= define parameter =////////////////////////////////////

        public cQuestEnvironment QuestEnvironment
        {
            set
            {
                m_QuestEnvironment = value;

                // The value is dereferenced here, so a null assignment throws before any colour
                // changes.
                SetDefaultAmbientColor( m_QuestEnvironment.AmbientColor );
                SetDefaultFieldAmbientColor( m_QuestEnvironment.BattleFieldAmbientColor );
            }

            get
            {
                return m_QuestEnvironment;
            }
        }

        public cMbBattlePoint BattlePoint
        {
            set { m_BattlePoint = value; }
            get { return m_BattlePoint; }
        }
        ////////////////////////////////////= interface =////////////////////////////////////

        public void Initialize()
        {
            // Applies only the global default; the field ambient and any running controllers are
            // left as they are.
            RenderSettings.ambientLight = m_DefaultAmbient;			
        }

        public void SetDefaultAmbientColor( Color col )
        {
            m_DefaultAmbient = col;

            ResetGlobalAmbientColor();
        }

        public void SetGlobalAmbientColor( Color col )
        {
            RenderSettings.ambientLight = col;
            // Cancels any running global curve, so Update stops advancing it after a direct set.
            m_GlobalAmbient = null;
        }

        public void ResetGlobalAmbientColor()
        {
            SetGlobalAmbientColor( m_DefaultAmbient );
        }

        public void SetGlobalAmbientColorCurve( Color ambient, float time, AnimationCurve curve)
        {
            m_GlobalAmbient = new cBattleEnvironmentControllerGlobalAmbient( ambient, time, curve );
        }

        public void SetGlobalAmbientColorCurveDefault(float time, AnimationCurve curve)
        {
            m_GlobalAmbient = new cBattleEnvironmentControllerGlobalAmbient( m_DefaultAmbient, time, curve );
        }

        public void SetDefaultFieldAmbientColor( Color col )
        {
            m_DefaultFieldAmbient = col;

            ResetFieldAmbientColor();
        }

        public void SetFieldAmbientColor( Color col )
        {
            _SetFieldAmbientColor( col );
            // Cleared after applying, so a direct set also stops any running field curve.
            m_FieldAmbient = null;
        }

        public void ResetFieldAmbientColor()
        {
            SetFieldAmbientColor( m_DefaultFieldAmbient );
        }

        public void SetFieldAmbientColorCurve( Color ambient, float time, AnimationCurve curve )
        {
            // Unity's Color multiply is per component, so the target is a tint of the default: a
            // default of (1,1,1,1) times (0.5,0.5,0.5,1) gives (0.5,0.5,0.5,1).
            m_FieldAmbient = new cBattleEnvironmentControllerGlobalAmbient( m_DefaultFieldAmbient*ambient, m_CurrentFieldAmbient, time, curve, _SetFieldAmbientColor );
        }

        public void SetFieldAmbientColorCurveDefault( float time, AnimationCurve curve )
        {
            // Same controller form as above, but the target is the untinted default field colour.
            m_FieldAmbient = new cBattleEnvironmentControllerGlobalAmbient( m_DefaultFieldAmbient, m_CurrentFieldAmbient, time, curve, _SetFieldAmbientColor );
        }

        void _SetFieldAmbientColor( Color col )
        {
            // Recorded even when no root exists, so later curves still start from this colour.
            m_CurrentFieldAmbient = col;
            GameObject root = cUtility.GetRoot( eLayer.Action3D );
            if ( root != null )
            {
                cMb3DRoot mb3dRoot = root.GetComponent<cMb3DRoot>();
                mb3dRoot.FieldAmbient = m_CurrentFieldAmbient;
                mb3dRoot.UpdateFieldAmbient();
            }
        }

        public void SetMotionBlurCurve( float time, AnimationCurve curve )
        {
            // The controller receives the battle point at construction, so BattlePoint must be
            // assigned first for it to be used.
            m_MotionBlur = new cBattleEnvironmentControllerMotionBlur( m_BattlePoint, time, curve );
        }
        ////////////////////////////////////= interface =////////////////////////////////////

        public void Update()
        {
            // A controller is set to null as soon as it reports finished, so it is not updated
            // again.
            if ( m_GlobalAmbient != null )
            {
                m_GlobalAmbient.Update();
                if ( m_GlobalAmbient.isFinished() )
                {
                    m_GlobalAmbient = null;
                }
            }

            if ( m_FieldAmbient != null )
            {
                m_FieldAmbient.Update();
                if ( m_FieldAmbient.isFinished() )
                {
                    m_FieldAmbient = null;
                }
            }

            if ( m_MotionBlur != null )
            {
                m_MotionBlur.Update();
                if ( m_MotionBlur.isFinished() )
                {
                    m_MotionBlur = null;
                }
            }
        }
    }
}
