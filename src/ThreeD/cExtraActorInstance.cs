using UnityEngine;
using Samurai.App;

namespace Samurai.ThreeD
{
    /// <summary>
    /// An extra actor that a demo makes for itself (a summoned creature, a prop): the actor and the
    /// node it stands on, which the demo can use as an executor or particle position.
    /// </summary>
    public class cExtraActorInstance
    {
        private aMbActorController m_Instance;
        private cMbBattlePointNode m_Node;

        public cExtraActorInstance( aMbActorController instance, cMbBattlePointNode node )
        {
            m_Instance = instance;
            m_Node = node;
        }

        public aMbActorController Instance { get { return m_Instance; } }
        public cMbBattlePointNode Node { get { return m_Node; } }

        public void Destroy()
        {
            if ( m_Node != null )
            {
                Object.Destroy( m_Node.gameObject );
            }
            else if ( m_Instance != null )
            {
                Object.Destroy( m_Instance.gameObject );
            }
            m_Node = null;
            m_Instance = null;
        }
    }
}
