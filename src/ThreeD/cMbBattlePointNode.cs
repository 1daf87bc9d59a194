using System.Collections.Generic;
using UnityEngine;
using Samurai.App;

namespace Samurai.ThreeD
{
    /// <summary>
    /// A named place of the battle point ("Player/Samurai0", "Enemy0/Kunoichi", "Player/Team"...):
    /// the actor standing there, the node's animator (demo camera animation) and its camera node.
    /// </summary>
    [AddComponentMenu("Samurai/3D/Battle Point Node")]
    public class cMbBattlePointNode : aMb
    {
        private const string CameraNodeName = "Camera";

        private aMbActorController m_Actor;
        private Vector3 m_DefaultLocalPosition;
        private Quaternion m_DefaultLocalRotation;
        private Vector3 m_DefaultLocalScale;
        private bool m_DefaultSaved;
        private float m_DefaultCameraHeight;
        private bool m_CameraHeightSaved;

        public override void Awake()
        {
            base.Awake();
            SaveDefault();
        }

        private void SaveDefault()
        {
            if ( m_DefaultSaved )
            {
                return;
            }
            m_DefaultSaved = true;
            m_DefaultLocalPosition = transform.localPosition;
            m_DefaultLocalRotation = transform.localRotation;
            m_DefaultLocalScale = transform.localScale;
        }

        /// <summary>
        /// Puts the actor on this node (as its child, at the node's origin).
        /// </summary>
        public void AttachActor( aMbActorController actor )
        {
            m_Actor = actor;
            if ( actor == null )
            {
                return;
            }
            actor.transform.parent = transform;
            actor.transform.localPosition = Vector3.zero;
            actor.transform.localRotation = Quaternion.identity;
        }

        public void DetachActor()
        {
            m_Actor = null;
        }

        /// <summary>
        /// Puts the node back where the battle point placed it.
        /// </summary>
        public void ResetTransform()
        {
            SaveDefault();
            transform.localPosition = m_DefaultLocalPosition;
            transform.localRotation = m_DefaultLocalRotation;
            transform.localScale = m_DefaultLocalScale;
        }

        /// <summary>
        /// Turns the node back to the battle point's rotation (kept position).
        /// </summary>
        public void ResetRotationDelay()
        {
            SaveDefault();
            transform.localRotation = m_DefaultLocalRotation;
        }

        /// <summary>
        /// Puts the node's animator back to its first state.
        /// </summary>
        public void ResetAnimation()
        {
            Animator anim = GetComponent<Animator>();
            if ( anim != null )
            {
                anim.Rebind();
            }
        }

        private Transform CameraNode
        {
            get { return transform.Find( CameraNodeName ); }
        }

        /// <summary>
        /// Raises the node's camera node to a height (for tall actors).
        /// </summary>
        public void setCameraNodeHeight( float height )
        {
            Transform cam = CameraNode;
            if ( cam == null )
            {
                return;
            }
            if ( !m_CameraHeightSaved )
            {
                m_CameraHeightSaved = true;
                m_DefaultCameraHeight = cam.localPosition.y;
            }
            Vector3 p = cam.localPosition;
            cam.localPosition = new Vector3( p.x, height, p.z );
        }

        public void resetCameraNodeHeight()
        {
            Transform cam = CameraNode;
            if ( cam == null || !m_CameraHeightSaved )
            {
                return;
            }
            Vector3 p = cam.localPosition;
            cam.localPosition = new Vector3( p.x, m_DefaultCameraHeight, p.z );
        }

        public aMbActorController Actor
        {
            get { return m_Actor; }
            set { m_Actor = value; }
        }

        /// <summary>
        /// The node's animator (plays the demo's node animations).
        /// </summary>
        public Animator AnimatorNode
        {
            get
            {
                Animator anim = GetComponent<Animator>();
                if ( anim == null )
                {
                    anim = gameObject.AddComponent<Animator>();
                }
                return anim;
            }
        }
    }
}
