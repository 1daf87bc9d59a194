/*
 * A serializable record of one demo step: an enable flag, a step type, who executes it, a general
 * set of value slots, and settings for starting a child demo. It holds no logic, so the meaning of
 * each slot is set by the code that reads it according to m_Type.
 */
using System;
using UnityEngine;

namespace Samurai.ThreeD
{
    /// <summary>
    /// One step of a demo event list (cSoBattleDemoEventParam): its kind (m_Type) and the values
    /// that kind reads.
    /// </summary>
    [Serializable]
    public class cBattleDemoParam
    {
        /// <summary>
        /// A new step starts enabled.
        /// </summary>
        public bool m_Enabled = true;
        public eBattleDemoParamType m_Type;

        // who carries out the step
        public bool m_ChangeExecutor;
        /// <summary>
        /// By default the owner executes the step and the target is the moving node. The index
        /// fields pick among several actors of that kind.
        /// </summary>
        public eBattleDemoExecutor m_Executor = eBattleDemoExecutor.Owner;
        public int m_ExecutorIndex;
        public eBattleDemoExecutor m_MovingTargetNode = eBattleDemoExecutor.Target;
        public int m_MovingTargetNodeIndex;

        // values
        public string m_Name = string.Empty;
        public string m_String = string.Empty;
        public int m_Int;
        public int m_Int2;
        public float m_Float;
        public float m_Float2;
        public bool m_Bool;
        public Vector3 m_Vector3;
        public Vector3 m_Vector3_2;
        public Color m_color = Color.white;
        /// <summary>
        /// The default curve is the identity from (0,0) to (1,1), so a step that reads it gets a
        /// plain linear rate.
        /// </summary>
        public AnimationCurve m_AnimationCurve = AnimationCurve.Linear( 0f, 0f, 1f, 1f );
        public float m_RandomInvokeTime;
        public eBattleDemoDispMode m_DisplayMode = eBattleDemoDispMode.All;
        public eBattleDemoParticlePosition m_ParticlePosition = eBattleDemoParticlePosition.Owner;
        public eBattleDemoSound m_Sound = eBattleDemoSound.None;

        // child demos
        public GameObject m_childDemo;
        public int m_childDemoOwnerIndex;
        public int m_childDemoTargetIndex;
        public string m_childDemoNextLabel = string.Empty;
        public bool m_childDemoAllOut;
    }
}
