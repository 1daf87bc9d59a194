using System;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Generic;
using Samurai.SDebug;

namespace Samurai.ThreeD
{
    /// <summary>
    /// Base of a battle demo (an attack, skill or cut-in played on the battle point). The battle
    /// gives it the owner and target nodes (and their team nodes), the calculation, the battle
    /// point and camera; Play runs its animation, whose events call the listener's message
    /// methods, and IsPlaying stays true until the animation has run. The base keeps the state
    /// those messages read: the executor node, the particle and sound nodes, the camera to use
    /// (m_Type with its label or overview index), the extra actors and the child demos.
    /// </summary>
    public abstract class aMbBattleDemoCameraAnimationListener : aMbDemo
    {
        /// <summary>
        /// Called for each child demo as it is added, so the battle can choose its nodes.
        /// </summary>
        public delegate void dChildDemoNodeProcess( string label, aMbBattleDemoCameraAnimationListener demo );

        /// <summary>
        /// Reserved particles of the demo's shared settings (CommonActorSettingName).
        /// </summary>
        public class cCommonSettings
        {
            private cSoCommonSettings m_Settings;

            public cCommonSettings( cSoCommonSettings settings )
            {
                m_Settings = settings;
            }

            /// <summary>
            /// Makes the reserved particle label under obj (null when it is not reserved).
            /// </summary>
            public cMbParticleController InstantiateReservedParticle( string label, GameObject obj, App.ActorSettings.cReservedParticle.eLayerParticle layer )
            {
                if ( m_Settings == null || obj == null )
                {
                    return null;
                }
                cMbParticleController particle = m_Settings.InstantiateReservedParticleUI( label, 0.0f, 0.0f, null, true );
                if ( particle != null )
                {
                    CSTransform.SetParentAndResetTransform( particle.gameObject, obj, layer == App.ActorSettings.cReservedParticle.eLayerParticle.Follow );
                }
                return particle;
            }
        }

        #region Serialize
        /// <summary>
        /// Name of the shared settings (reserved particles) this demo uses.
        /// </summary>
        public string m_CommonActorSettingName = string.Empty;

        /// <summary>
        /// The camera type the demo starts with.
        /// </summary>
        public eBattleDemoCamType m_FirstType = eBattleDemoCamType.Global;

        /// <summary>
        /// The demo shows the kunoichi too (her node is added as an owner).
        /// </summary>
        public bool m_WithKunoichi;

        /// <summary>
        /// Hit effects are shown by the targets.
        /// </summary>
        public bool m_EnableHitEffect = true;

        /// <summary>
        /// Colours the demo can fade out to (OnSetFadeOutColor picks one).
        /// </summary>
        public List<Color> m_FadeOutColor = new List<Color>();

        /// <summary>
        /// Prefabs of the extra actors the demo can make.
        /// </summary>
        public List<GameObject> m_ExtraActor = new List<GameObject>();
        #endregion

        // nodes
        protected List<cMbBattlePointNode> m_ownerNodeList = new List<cMbBattlePointNode>();
        protected List<cMbBattlePointNode> m_targetNodeList = new List<cMbBattlePointNode>();
        protected cMbBattlePointNode m_ownerNode;
        protected cMbBattlePointNode m_targetNode;
        protected cMbBattlePointNode m_ownerTeamNode;
        protected cMbBattlePointNode m_targetTeamNode;
        protected cMbBattlePointNode m_ExecutorNode;
        protected cMbBattlePointNode m_MovingTargetNode;
        protected cMbBattlePointNode m_ParticleNode;
        protected cMbBattlePointNode m_SoundNode;

        // camera
        protected cMbBattlePoint m_battlePoint;
        protected eBattleDemoCamType m_Type = eBattleDemoCamType.Global;
        protected string m_saveCameraLabel = string.Empty;
        protected int m_saveEntireCameraIndex;
        protected Transform m_CameraTransform;

        protected List<cExtraActorInstance> m_ExtraActorInstance = new List<cExtraActorInstance>();
        protected float m_TimeScale = 1.0f;
        protected cLoadCheck lc = new cLoadCheck( eTTY.Battle );

        private cBattleCamera m_BattleCamera;
        private aBattleCalcBase m_BattleCalc;
        private cMbFieldSettings m_Field;
        private cMbBattleEnvironment m_Environment;
        private cSceneControllerGenericMain m_GenericUI;
        private cCommonSettings m_CommonSettings;
        private bool m_Skip;
        private bool m_Skipable;
        private bool m_FF;

        // playback
        private bool m_Playing;
        private float m_PlayTime;
        private float m_Length;

        // child demos
        private List<aMbBattleDemoCameraAnimationListener> m_ChildDemo = new List<aMbBattleDemoCameraAnimationListener>();
        private int m_ChildIndex = -1;
        private bool m_ChildAllOut;
        private dChildDemoNodeProcess m_ChildDemoNodeProcess;

        //------------------------------------------------------------------
        #region properties
        public cMbBattlePoint BattlePoint
        {
            get { return m_battlePoint; }
            set { m_battlePoint = value; }
        }

        public cBattleCamera BattleCamera
        {
            get { return m_BattleCamera; }
            set { m_BattleCamera = value; }
        }

        public aBattleCalcBase BattleCalc
        {
            get { return m_BattleCalc; }
            set { m_BattleCalc = value; }
        }

        public cMbFieldSettings Field
        {
            get { return m_Field; }
            set { m_Field = value; }
        }

        public cMbBattleEnvironment Environment
        {
            get { return m_Environment; }
            set { m_Environment = value; }
        }

        public cSceneControllerGenericMain GenericUI
        {
            get { return m_GenericUI; }
            set { m_GenericUI = value; }
        }

        public string CommonActorSettingName
        {
            get { return m_CommonActorSettingName; }
        }

        /// <summary>
        /// The shared settings' reserved particles (set by the battle once they are loaded).
        /// </summary>
        public cCommonSettings CommonSettings
        {
            get { return m_CommonSettings; }
        }

        public void SetCommonSettings( cSoCommonSettings settings )
        {
            m_CommonSettings = ( settings != null ) ? new cCommonSettings( settings ) : null;
        }

        public eBattleDemoCamType FirstType { get { return m_FirstType; } }
        public bool withKunoichi { get { return m_WithKunoichi; } }
        public bool EnableHitEffect { get { return m_EnableHitEffect; } }
        public List<Color> FadeOutColor { get { return m_FadeOutColor; } }

        public bool Skip
        {
            get { return m_Skip; }
            set { m_Skip = value; }
        }

        public bool Skipable
        {
            get { return m_Skipable; }
            set { m_Skipable = value; }
        }

        public bool FF
        {
            get { return m_FF; }
            set { m_FF = value; }
        }

        /// <summary>
        /// The first owner node (setting it makes it the only owner).
        /// </summary>
        public cMbBattlePointNode OwnerNode
        {
            get { return m_ownerNode; }
            set
            {
                m_ownerNodeList.Clear();
                m_ownerNodeList.Add( value );
                m_ownerNode = value;
                m_ExecutorNode = value;
            }
        }

        /// <summary>
        /// The first target node (setting it makes it the only target).
        /// </summary>
        public cMbBattlePointNode TargetNode
        {
            get { return m_targetNode; }
            set
            {
                m_targetNodeList.Clear();
                m_targetNodeList.Add( value );
                m_targetNode = value;
            }
        }

        public cMbBattlePointNode OwnerTeamNode
        {
            get { return m_ownerTeamNode; }
            set { m_ownerTeamNode = value; }
        }

        public cMbBattlePointNode TargetTeamNode
        {
            get { return m_targetTeamNode; }
            set { m_targetTeamNode = value; }
        }

        public cMbBattlePointNode ExecutorNode
        {
            get { return m_ExecutorNode; }
        }

        public List<cMbBattlePointNode> OwnerNodes { get { return m_ownerNodeList; } }
        public List<cMbBattlePointNode> TargetNodes { get { return m_targetNodeList; } }

        public override bool IsPlaying
        {
            get { return m_Playing; }
        }
        #endregion

        //------------------------------------------------------------------
        #region nodes
        public void AddOwnerNode( cMbBattlePointNode node )
        {
            m_ownerNodeList.Add( node );
            if ( m_ownerNode == null )
            {
                m_ownerNode = node;
                if ( m_ExecutorNode == null )
                {
                    m_ExecutorNode = node;
                }
            }
        }

        public void AddTargetNode( cMbBattlePointNode node )
        {
            m_targetNodeList.Add( node );
            if ( m_targetNode == null )
            {
                m_targetNode = node;
            }
        }

        private cMbBattlePointNode extraActorNode( int index )
        {
            if ( index < 0 || index >= m_ExtraActorInstance.Count || m_ExtraActorInstance[index] == null )
            {
                return null;
            }
            return m_ExtraActorInstance[index].Node;
        }

        /// <summary>
        /// The node an executor kind stands for.
        /// </summary>
        protected cMbBattlePointNode GetExecutor( eBattleDemoExecutor executor )
        {
            switch ( executor )
            {
                case eBattleDemoExecutor.Owner: return m_ownerNode;
                case eBattleDemoExecutor.Target: return m_targetNode;
                case eBattleDemoExecutor.OwnerTeam: return m_ownerTeamNode;
                case eBattleDemoExecutor.TargetTeam: return m_targetTeamNode;
                default: return extraActorNode( (int)executor - (int)eBattleDemoExecutor.ExtraActor0 );
            }
        }

        /// <summary>
        /// The node particles come out of (null for the world origin).
        /// </summary>
        protected cMbBattlePointNode GetParticlePosition( eBattleDemoParticlePosition position )
        {
            switch ( position )
            {
                case eBattleDemoParticlePosition.Owner: return m_ownerNode;
                case eBattleDemoParticlePosition.Target: return m_targetNode;
                case eBattleDemoParticlePosition.OwnerTeam: return m_ownerTeamNode;
                case eBattleDemoParticlePosition.TargetTeam: return m_targetTeamNode;
                case eBattleDemoParticlePosition.Zero: return null;
                default: return extraActorNode( (int)position - (int)eBattleDemoParticlePosition.ExtraActor0 );
            }
        }

        /// <summary>
        /// The node whose actor plays the demo's sounds (null: played without an actor).
        /// </summary>
        protected cMbBattlePointNode GetSoundNode( eBattleDemoSound sound )
        {
            switch ( sound )
            {
                case eBattleDemoSound.Owner: return m_ownerNode;
                case eBattleDemoSound.Target: return m_targetNode;
                default: return null;
            }
        }

        /// <summary>
        /// The node exists (logs when it does not).
        /// </summary>
        protected bool NodeCheck( cMbBattlePointNode node )
        {
            if ( node == null )
            {
                Debug.LogWarning( "error : node is not found!" );
                return false;
            }
            return true;
        }

        /// <summary>
        /// The node exists and has an actor.
        /// </summary>
        protected bool ActorCheck( cMbBattlePointNode node )
        {
            if ( !NodeCheck( node ) )
            {
                return false;
            }
            if ( node.Actor == null )
            {
                Debug.LogWarning( "error : actor is not found! node=" + node.name );
                return false;
            }
            return true;
        }

        /// <summary>
        /// The executor has an actor with an animator.
        /// </summary>
        protected bool MechanimCheck()
        {
            return MechanimCheck( m_ExecutorNode );
        }

        protected bool MechanimCheck( cMbBattlePointNode node )
        {
            if ( !ActorCheck( node ) )
            {
                return false;
            }
            return node.Actor.Anim != null;
        }
        #endregion

        //------------------------------------------------------------------
        #region camera
        /// <summary>
        /// This demo is the one that drives the camera (the last one made).
        /// </summary>
        protected bool IsActiveDemo()
        {
            return currentDemo == null || currentDemo == this;
        }

        /// <summary>
        /// Takes the battle point's global camera as the camera this demo moves.
        /// </summary>
        protected void SetCameraTransform()
        {
            if ( m_battlePoint != null && m_battlePoint.ActiveCamera.camera != null )
            {
                m_CameraTransform = m_battlePoint.ActiveCamera.camera.transform;
            }
            else if ( Camera.main != null )
            {
                m_CameraTransform = Camera.main.transform;
            }
        }

        /// <summary>
        /// Puts the camera where m_Type says: an overview index, a fixed or following camera label
        /// on the executor's node, or the global camera as it is.
        /// </summary>
        protected void SetActiveCamera()
        {
            if ( m_battlePoint == null )
            {
                return;
            }
            switch ( m_Type )
            {
                case eBattleDemoCamType.Entire:
                    m_battlePoint.SetActiveEntireCamera( m_saveEntireCameraIndex );
                    break;
                case eBattleDemoCamType.Fixation:
                    m_battlePoint.StartFixationCameraAnimation( m_saveCameraLabel, m_saveCameraLabel );
                    break;
                case eBattleDemoCamType.Followup:
                case eBattleDemoCamType.Demo:
                    m_battlePoint.StartFollowupCameraAnimation( m_saveCameraLabel, m_saveCameraLabel );
                    break;
            }
            SetCameraTransform();
        }

        /// <summary>
        /// Adds a copy of the stage's active light to the camera (lights the demo from the view).
        /// </summary>
        public void createLightOnActiveCamera( Light activeLight )
        {
            SetCameraTransform();
            if ( activeLight == null || m_CameraTransform == null )
            {
                return;
            }
            GameObject obj = new GameObject( "DemoLight" );
            Light light = obj.AddComponent<Light>();
            light.type = activeLight.type;
            light.color = activeLight.color;
            light.intensity = activeLight.intensity;
            obj.transform.parent = transform;
            obj.transform.position = m_CameraTransform.position;
            obj.transform.rotation = m_CameraTransform.rotation;
        }

        protected virtual void LateUpdate()
        {
        }
        #endregion

        //------------------------------------------------------------------
        #region fade
        protected void FadeOut( float duration, Color color )
        {
            if ( m_GenericUI == null )
            {
                return;
            }
            m_GenericUI.SetFadeDuration( duration );
            m_GenericUI.FadeOut();
        }

        protected void FadeIn( float duration )
        {
            if ( m_GenericUI == null )
            {
                return;
            }
            m_GenericUI.SetFadeDuration( duration );
            m_GenericUI.FadeIn();
        }
        #endregion

        //------------------------------------------------------------------
        #region extra actors
        /// <summary>
        /// Makes extra actor index on a node of its own, under attach_node of the executor's actor
        /// (joint: follows it) or at its place.
        /// </summary>
        protected void instantiateExtraActor( int index, string attach_node, bool joint, float scale )
        {
            if ( index < 0 || index >= m_ExtraActor.Count || m_ExtraActor[index] == null )
            {
                Debug.LogWarning( "error : extra actor is not found! index=" + index );
                return;
            }
            destroyExtraActor( index );

            GameObject nodeObj = new GameObject( "ExtraActor" + index );
            cMbBattlePointNode node = nodeObj.AddComponent<cMbBattlePointNode>();
            Transform parent = ( m_ExecutorNode != null ) ? m_ExecutorNode.transform : transform;
            if ( m_ExecutorNode != null && m_ExecutorNode.Actor != null && !string.IsNullOrEmpty( attach_node ) )
            {
                GameObject attach = cUtility.SearchObjectFromName( attach_node, m_ExecutorNode.Actor.gameObject );
                if ( attach != null )
                {
                    parent = attach.transform;
                }
            }
            nodeObj.transform.position = parent.position;
            nodeObj.transform.rotation = parent.rotation;
            if ( joint )
            {
                nodeObj.transform.parent = parent;
            }
            else
            {
                nodeObj.transform.parent = transform;
            }

            GameObject actorObj = (GameObject)UnityEngine.Object.Instantiate( m_ExtraActor[index] );
            actorObj.transform.localScale = new Vector3( scale, scale, scale );
            aMbActorController actor = actorObj.GetComponent<aMbActorController>();
            if ( actor != null )
            {
                node.AttachActor( actor );
            }
            else
            {
                actorObj.transform.parent = nodeObj.transform;
            }

            while ( m_ExtraActorInstance.Count <= index )
            {
                m_ExtraActorInstance.Add( null );
            }
            m_ExtraActorInstance[index] = new cExtraActorInstance( actor, node );
        }

        protected void destroyExtraActor( int index )
        {
            if ( index < 0 || index >= m_ExtraActorInstance.Count || m_ExtraActorInstance[index] == null )
            {
                return;
            }
            m_ExtraActorInstance[index].Destroy();
            m_ExtraActorInstance[index] = null;
        }
        #endregion

        //------------------------------------------------------------------
        #region child demos
        public void SetChildDemoNodeProcess( dChildDemoNodeProcess process )
        {
            m_ChildDemoNodeProcess = process;
        }

        /// <summary>
        /// Makes a child demo from prefab, played later by PlayNextChild. Its owner and target are
        /// this demo's owner ownerIndex and target targetIndex; the node process may change them.
        /// </summary>
        protected void AddToChildDemo( GameObject prefab, string label, int ownerIndex, int targetIndex, string nextLabel )
        {
            if ( prefab == null )
            {
                return;
            }
            GameObject obj = (GameObject)UnityEngine.Object.Instantiate( prefab );
            obj.transform.parent = transform.parent;
            aMbBattleDemoCameraAnimationListener child = obj.GetComponent<aMbBattleDemoCameraAnimationListener>();
            if ( child == null )
            {
                Destroy( obj );
                return;
            }
            child.BattlePoint = m_battlePoint;
            child.BattleCamera = m_BattleCamera;
            child.BattleCalc = m_BattleCalc;
            child.Field = m_Field;
            child.Environment = m_Environment;
            child.GenericUI = m_GenericUI;
            child.FF = m_FF;
            child.m_CommonSettings = m_CommonSettings;
            if ( 0 <= ownerIndex && ownerIndex < m_ownerNodeList.Count )
            {
                child.OwnerNode = m_ownerNodeList[ownerIndex];
            }
            child.OwnerTeamNode = m_ownerTeamNode;
            if ( 0 <= targetIndex && targetIndex < m_targetNodeList.Count )
            {
                child.TargetNode = m_targetNodeList[targetIndex];
            }
            child.TargetTeamNode = m_targetTeamNode;
            if ( m_ChildDemoNodeProcess != null )
            {
                m_ChildDemoNodeProcess( label, child );
            }
            obj.SetActive( false );
            m_ChildDemo.Add( child );
        }

        /// <summary>
        /// With allOut the child demos still playing are stopped when this demo ends.
        /// </summary>
        protected void AddToChildDemoAllOut( bool allOut )
        {
            m_ChildAllOut = allOut;
        }

        /// <summary>
        /// Plays the next child demo (the one playing goes on).
        /// </summary>
        protected void PlayNextChild()
        {
            m_ChildIndex++;
            if ( m_ChildIndex < m_ChildDemo.Count && m_ChildDemo[m_ChildIndex] != null )
            {
                m_ChildDemo[m_ChildIndex].gameObject.SetActive( true );
                m_ChildDemo[m_ChildIndex].Play();
            }
        }

        /// <summary>
        /// Stops the child demo playing and plays the next one.
        /// </summary>
        protected void ChangeNextChild()
        {
            if ( 0 <= m_ChildIndex && m_ChildIndex < m_ChildDemo.Count && m_ChildDemo[m_ChildIndex] != null )
            {
                m_ChildDemo[m_ChildIndex].Stop();
            }
            PlayNextChild();
        }

        private bool ChildrenPlaying
        {
            get
            {
                foreach ( aMbBattleDemoCameraAnimationListener child in m_ChildDemo )
                {
                    if ( child != null && child.IsPlaying )
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        //------------------------------------------------------------------
        #region playback
        /// <summary>
        /// Starts the demo: its animation (the Animation's clip, or the Animator's state) runs and
        /// its events call the message methods.
        /// </summary>
        public void Play()
        {
            gameObject.SetActive( true );
            m_Type = m_FirstType;
            m_PlayTime = 0.0f;
            m_Length = 0.0f;
            m_ChildIndex = -1;

            Animation anim = GetComponent<Animation>();
            if ( anim != null && anim.clip != null )
            {
                anim.Play();
                m_Length = anim.clip.length;
            }
            Animator animator = GetComponent<Animator>();
            if ( animator != null )
            {
                animator.enabled = true;
            }
            m_Playing = true;
            if ( IsActiveDemo() )
            {
                SetCameraTransform();
            }
        }

        /// <summary>
        /// Ends the demo now (its child demos, extra actors and particles too).
        /// </summary>
        public void Stop()
        {
            Animation anim = GetComponent<Animation>();
            if ( anim != null )
            {
                anim.Stop();
            }
            finish();
        }

        private void finish()
        {
            m_Playing = false;
            foreach ( aMbBattleDemoCameraAnimationListener child in m_ChildDemo )
            {
                if ( child != null )
                {
                    child.Stop();
                }
            }
            for ( int i = 0; i < m_ExtraActorInstance.Count; i++ )
            {
                destroyExtraActor( i );
            }
            foreach ( cMbParticleController particle in ParticleControllerList )
            {
                if ( particle != null )
                {
                    particle.StopLoopAll();
                }
            }
            ParticleControllerList.Clear();
            if ( m_TimeScale != 1.0f )
            {
                Time.timeScale = 1.0f;
                m_TimeScale = 1.0f;
            }
        }

        protected virtual void Update()
        {
            if ( !m_Playing )
            {
                return;
            }
            m_PlayTime += Time.deltaTime;
            Animation anim = GetComponent<Animation>();
            bool animPlaying = ( anim != null && anim.isPlaying );
            if ( animPlaying || m_PlayTime < m_Length )
            {
                return;
            }
            if ( !m_ChildAllOut && ChildrenPlaying )
            {
                return;
            }
            finish();
        }

        /// <summary>
        /// Applies an event list (an animation event carrying a cSoBattleDemoEventParam).
        /// </summary>
        protected virtual void ApplyExecutorEvent( UnityEngine.Object so )
        {
        }
        #endregion
    }
}
