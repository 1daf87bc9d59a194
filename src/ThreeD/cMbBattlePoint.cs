/*
 * Manages a single battle stage that registers itself in a static field on Awake. It looks up
 * stage nodes by transform path below itself, and GetTargetNode attaches a node component on
 * demand. Cameras go through ActiveCamera, which wraps the child "GlobalCamera" or else the main
 * camera. Every pose set through applyCamera also runs the registered camera-change callbacks.
 * LateUpdate advances the wrapper's zoom each frame. Node names, remembered player positions and
 * remembered overview indices are all state shared between calls, so calls that record
 * (calcDefaultPositionListPlayer, SetActiveEntireCamera) must come before the calls that reuse
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.ThreeD
{
    /// <summary>
    /// The battle stage: the nodes where the actors stand (found by path, e.g. "Player/Samurai0"),
    /// the fixed overview ("entire") camera positions ("Camera/Entire00".."), the global camera
    /// that the battle moves between them, and the stage lights. Camera moves are applied at once;
    /// MoveGlobalCamera reports a move in progress.
    /// </summary>
    [AddComponentMenu("Samurai/3D/Battle Point")]
    public class cMbBattlePoint : aMb
    {
        public enum eCameraMoveType
        {
            Lenear,
            EaseIn,
            EaseOut,
        }

        private const string GlobalCameraName = "GlobalCamera";
        /// <summary>
        /// "{0:00}" pads the index to two digits, so index 3 finds "Camera/Entire03". Index 123
        /// gives "Camera/Entire123".
        /// </summary>
        private const string EntireCameraFormat = "Camera/Entire{0:00}";
        private const string SamuraiEntireCameraFormat = "Camera/SamuraiEntire{0:00}";
        private const string KunoichiEntireCameraName = "Camera/KunoichiEntire";

        private static cMbBattlePoint s_Instance;

        private cCamera m_ActiveCamera;
        private int m_LastEntireCameraIndex;
        private int m_LastSamuraiEntireCameraIndex;
        private bool m_MoveGlobalCamera;
        private float m_MotionBlur;
        /// <summary>
        /// Keyed by owner, so each key holds at most one callback, and registering the same key
        /// again replaces it.
        /// </summary>
        private Dictionary<object, Action<Camera>> m_CameraChangeProcess = new Dictionary<object, Action<Camera>>();
        /// <summary>
        /// Local positions keyed by node name, filled by calcDefaultPositionListPlayer.
        /// </summary>
        private Dictionary<string, Vector3> m_DefaultPositionPlayer = new Dictionary<string, Vector3>();

        /// <summary>
        /// Set by the battle when an enemy overview move should not happen.
        /// </summary>
        public bool isCancelMoveGlobalCameraToEnemyEntire;

        public static cMbBattlePoint GetInstance()
        {
            return s_Instance;
        }

        public override void Awake()
        {
            base.Awake();
            // The instance that wakes last becomes the one GetInstance returns.
            s_Instance = this;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // This guard keeps the destruction of an older instance from clearing a newer one that
            // has already registered.
            if ( s_Instance == this )
            {
                s_Instance = null;
            }
        }

        void LateUpdate()
        {
            // This reads the field, not ActiveCamera, so no wrapper is created here. A zoom only
            // runs once some camera call has built one.
            if ( m_ActiveCamera != null )
            {
                m_ActiveCamera.cameraTransform.Update( Time.deltaTime );
            }
        }

        //------------------------------------------------------------------
        // Nodes

        /// <summary>
        /// The node at path, or null.
        /// </summary>
        public cMbBattlePointNode GetTargetNode( string path )
        {
            // Find takes a '/'-separated path relative to this transform and returns null when any
            // part is missing.
            Transform t = transform.Find( path );
            if ( t == null )
            {
                return null;
            }
            cMbBattlePointNode node = t.GetComponent<cMbBattlePointNode>();
            if ( node == null )
            {
                // Looking a node up therefore attaches the component as a side effect. From then
                // on the object also appears in Nodes() and the other searches by component.
                node = t.gameObject.AddComponent<cMbBattlePointNode>();
            }
            return node;
        }

        /// <summary>
        /// Whether a node is at path (under root, or under the battle point when root is null).
        /// </summary>
        public bool HasTargetNode( string path, GameObject root )
        {
            // A null root means the search starts at the battle point itself.
            Transform parent = ( root != null ) ? root.transform : transform;
            return parent.Find( path ) != null;
        }

        /// <summary>
        /// Swaps the names of two nodes under prefix (so their places change roles).
        /// </summary>
        public void swapBattlePointNodeName( string prefix, string nameA, string nameB )
        {
            Transform a = transform.Find( prefix + nameA );
            Transform b = transform.Find( prefix + nameB );
            if ( a == null || b == null )
            {
                return;
            }
            // Only the names change, not positions. After swapping "Samurai0" and "Samurai1", a
            // lookup of prefix + "Samurai0" returns the object that was Samurai1. If either object
            // is missing, neither name changes.
            a.name = nameB;
            b.name = nameA;
        }

        /// <summary>
        /// Matches on the immediate parent's name only, not the full path, and includes inactive
        /// objects. The sequence is lazy, so it re-reads the hierarchy each time it is enumerated.
        /// </summary>
        private IEnumerable<cMbBattlePointNode> Nodes( string prefix )
        {
            foreach ( cMbBattlePointNode node in gameObject.GetComponentsInChildren<cMbBattlePointNode>( true ) )
            {
                Transform parent = node.transform.parent;
                if ( parent != null && parent.name == prefix )
                {
                    yield return node;
                }
            }
        }

        /// <summary>
        /// Remembers where the player's nodes stand now.
        /// </summary>
        public void calcDefaultPositionListPlayer()
        {
            // The old record is cleared first. If two player nodes share a name, the later one
            // overwrites the earlier.
            m_DefaultPositionPlayer.Clear();
            foreach ( cMbBattlePointNode node in Nodes( "Player" ) )
            {
                m_DefaultPositionPlayer[node.name] = node.transform.localPosition;
            }
        }

        /// <summary>
        /// Puts the player's nodes back where calcDefaultPositionListPlayer found them.
        /// </summary>
        public void resetDefaultPositionPlayer()
        {
            foreach ( cMbBattlePointNode node in Nodes( "Player" ) )
            {
                Vector3 p;
                // Nodes that were not recorded, such as ones added since, keep their current
                // positions.
                if ( m_DefaultPositionPlayer.TryGetValue( node.name, out p ) )
                {
                    node.transform.localPosition = p;
                }
            }
        }

        private void setTargetActive( string prefix, bool active )
        {
            foreach ( cMbBattlePointNode node in Nodes( prefix ) )
            {
                if ( node.Actor != null )
                {
                    // Only a direct child named "ActorTarget" is toggled. Actors without one are
                    // skipped.
                    Transform target = node.Actor.transform.Find( "ActorTarget" );
                    if ( target != null )
                    {
                        target.gameObject.SetActive( active );
                    }
                }
            }
        }

        /// <summary>
        /// Hides the target marks of every actor.
        /// </summary>
        public void hideTargetAll()
        {
            setTargetActive( "Player", false );
            // Only the "Enemy0" team group is covered.
            setTargetActive( "Enemy0", false );
        }

        public void showTargetAllEnemy()
        {
            setTargetActive( "Enemy0", true );
        }

        public void showTargetAllPlayer()
        {
            setTargetActive( "Player", true );
        }

        /// <summary>
        /// One-on-one: the owner and target teams stand at the given distances from the centre.
        /// </summary>
        public void SetBattlePointOneOnOnePosition( float ownerDist, float targetDist )
        {
            Transform player = transform.Find( "Player" );
            Transform enemy = transform.Find( "Enemy0" );
            if ( player != null )
            {
                // The teams are placed on the local z axis and their x and y are reset to 0.
                // Calling this with (3, 2) puts the team roots 5 units apart.
                player.localPosition = new Vector3( 0f, 0f, -ownerDist );
            }
            if ( enemy != null )
            {
                enemy.localPosition = new Vector3( 0f, 0f, targetDist );
            }
        }

        /// <summary>
        /// One-on-one for the executing actor, spaced by its scale.
        /// </summary>
        public void SetExecuterOneOnOnePosition( float scale )
        {
            // The same scale is used for both sides, so they stand symmetrically about the centre.
            SetBattlePointOneOnOnePosition( scale, scale );
        }

        //------------------------------------------------------------------
        // Cameras

        /// <summary>
        /// The global camera (the battle point's own, or the main camera).
        /// </summary>
        public cCamera ActiveCamera
        {
            get
            {
                // The wrapper is rebuilt when it is missing or its Camera has been destroyed.
                // Rebuilding also makes a new cTransform, which drops any running zoom. While no
                // camera can be found, each access builds another wrapper with a null camera.
                if ( m_ActiveCamera == null || m_ActiveCamera.camera == null )
                {
                    Transform t = transform.Find( GlobalCameraName );
                    Camera cam = ( t != null ) ? t.GetComponent<Camera>() : null;
                    if ( cam == null )
                    {
                        cam = Camera.main;
                    }
                    m_ActiveCamera = new cCamera( cam );
                }
                return m_ActiveCamera;
            }
        }

        private void applyCamera( Vector3 position, Quaternion rotation )
        {
            Camera cam = ActiveCamera.camera;
            if ( cam == null )
            {
                return;
            }
            cam.transform.position = position;
            cam.transform.rotation = rotation;
            // Callbacks run after the pose is set, so they see the new position. Dictionary order
            // is not defined, so no callback should rely on running before another. Adding or
            // removing an entry from inside a callback would make the enumeration throw.
            foreach ( Action<Camera> process in m_CameraChangeProcess.Values )
            {
                process( cam );
            }
        }

        private void applyCamera( Transform node )
        {
            // A missing node leaves the camera and the callbacks untouched.
            if ( node != null )
            {
                applyCamera( node.position, node.rotation );
            }
        }

        public void AddCameraChangeProcess( object key, Action<Camera> process )
        {
            m_CameraChangeProcess[key] = process;
        }

        public void RemoveCameraChangeProcess( object key )
        {
            m_CameraChangeProcess.Remove( key );
        }

        public int LastEntireCameraIndex { get { return m_LastEntireCameraIndex; } }
        public int LastSamuraiEntireCameraIndex { get { return m_LastSamuraiEntireCameraIndex; } }
        public bool MoveGlobalCamera { get { return m_MoveGlobalCamera; } }

        public void setLastEntireCameraIndex( int index )
        {
            m_LastEntireCameraIndex = index;
        }

        public void SetActiveEntireCamera( int index )
        {
            // The index is stored even when no such node exists, so SetActiveLastEntireCamera
            // retries the same index.
            m_LastEntireCameraIndex = index;
            applyCamera( transform.Find( string.Format( EntireCameraFormat, index ) ) );
        }

        public void SetActiveLastEntireCamera()
        {
            SetActiveEntireCamera( m_LastEntireCameraIndex );
        }

        public void moveGlobalCameraToEntire( int index, float sec, float dist, bool isRateControl )
        {
            SetActiveEntireCamera( index );
            Camera cam = ActiveCamera.camera;
            if ( cam != null && dist != 0f )
            {
                // The camera is pulled back along its view direction. dist 2 moves it 2 units
                // backward, and a negative dist moves it forward.
                cam.transform.position -= cam.transform.forward * dist;
            }
        }

        /// <summary>
        /// Overview with the samurai positions offset by the kunoichi's place.
        /// </summary>
        public void moveGlobalCameraToEntire( int index, Vector3 kunoichiPos, Vector3 centerPos, int attackIndex, float sec, float dist, bool isRateControl )
        {
            moveGlobalCameraToEntire( index, sec, dist, isRateControl );
            // Stores attackIndex, which moveGlobalCameraToLastSamuraiEntire later uses to pick
            // "Camera/SamuraiEntireNN".
            m_LastSamuraiEntireCameraIndex = attackIndex;
        }

        public void moveGlobalCameraToLastEntire( float sec )
        {
            // dist 0 means the camera ends exactly at the stored overview node.
            moveGlobalCameraToEntire( m_LastEntireCameraIndex, sec, 0f, false );
        }

        public void moveGlobalCameraToLastSamuraiEntire( float sec )
        {
            applyCamera( transform.Find( string.Format( SamuraiEntireCameraFormat, m_LastSamuraiEntireCameraIndex ) ) );
        }

        /// <summary>
        /// The camera of a samurai's node (by the node's name). False when there is none.
        /// </summary>
        public bool moveGlobalCameraSamuraiNodeName( string nodeName, eBattlePointSamuraiEntireCameraType type, float sec )
        {
            // The first node with this name in hierarchy order decides the result. If it has no
            // "Camera/<type name>" and no "Camera" child, the method returns false without trying
            // later nodes of the same name.
            foreach ( cMbBattlePointNode node in gameObject.GetComponentsInChildren<cMbBattlePointNode>( true ) )
            {
                if ( node.name != nodeName )
                {
                    continue;
                }
                Transform cam = node.transform.Find( "Camera/" + type.ToString() );
                if ( cam == null )
                {
                    cam = node.transform.Find( "Camera" );
                }
                if ( cam == null )
                {
                    return false;
                }
                applyCamera( cam );
                return true;
            }
            return false;
        }

        public void moveGlobalCameraTransform( Vector3 position, Quaternion rotation, float fov, float scale, float speed, float accel, eCameraMoveType type )
        {
            applyCamera( position, rotation );
            Camera cam = ActiveCamera.camera;
            if ( cam != null )
            {
                // The field of view changes after applyCamera has run, so callbacks see the
                // previous field of view.
                cam.fieldOfView = fov;
            }
        }

        /// <summary>
        /// Keeps the current rotation and moves the camera so that target sits on its view axis at
        /// distance. With forward (0,0,1), target (0,1,5) and distance 6, the camera goes to
        /// (0,1,-1).
        /// </summary>
        private void lookAt( Vector3 target, float distance )
        {
            Camera cam = ActiveCamera.camera;
            if ( cam == null )
            {
                return;
            }
            Vector3 dir = cam.transform.forward;
            applyCamera( target - dir * distance, cam.transform.rotation );
        }

        public void moveGlobalCameraTransformToPositionForNormalAttack( Vector3 position )
        {
            lookAt( position, 6f );
        }

        public void moveGlobalCameraTransformForDemoEventNormalAttack( Vector3 position, float speed, AnimationCurve accel, float secMax, float backSecMax )
        {
            lookAt( position, 6f );
        }

        public void moveGlobalCameraTransformToPositionForNormalMagic( Vector3 position )
        {
            lookAt( position, 9f );
        }

        public void moveGlobalCameraTransformForDemoEventNormalMagic( Vector3 position, float speed, AnimationCurve accel, float secMax, float backSecMax )
        {
            lookAt( position, 9f );
        }

        /// <summary>
        /// Ends a camera move at once.
        /// </summary>
        public void skipCamera()
        {
            m_MoveGlobalCamera = false;
            // Stop also discards the zoom's end callback, so the onEnd given to SetupZoom is not
            // called.
            ActiveCamera.cameraTransform.Stop();
        }

        public void stopCameraTransform()
        {
            ActiveCamera.cameraTransform.Stop();
        }

        /// <summary>
        /// The current camera becomes the global camera's place.
        /// </summary>
        public void copyCurrentToGlobal()
        {
            Camera cam = ActiveCamera.camera;
            Transform global = transform.Find( GlobalCameraName );
            // When the active camera is the GlobalCamera object itself, there is nothing to copy.
            if ( cam != null && global != null && global != cam.transform )
            {
                global.position = cam.transform.position;
                global.rotation = cam.transform.rotation;
            }
        }

        /// <summary>
        /// Weapon-skill camera animations (fixed or following) between two labels.
        /// </summary>
        public void StartFixationCameraAnimation( string fromLabel, string toLabel )
        {
            // The pose comes from the "Camera/<toLabel>" node.
            applyCamera( transform.Find( "Camera/" + toLabel ) );
        }

        public void StartFollowupCameraAnimation( string fromLabel, string toLabel )
        {
            applyCamera( transform.Find( "Camera/" + toLabel ) );
        }

        public void SetPositionFBXCamera( Vector3 position )
        {
            // Unlike applyCamera, these setters do not run the camera-change callbacks.
            Camera cam = ActiveCamera.camera;
            if ( cam != null ) cam.transform.position = position;
        }

        public void SetRotationFBXCamera( Quaternion rotation )
        {
            Camera cam = ActiveCamera.camera;
            if ( cam != null ) cam.transform.rotation = rotation;
        }

        public void SetScaleFBXCamera( Vector3 scale )
        {
            Camera cam = ActiveCamera.camera;
            if ( cam != null ) cam.transform.localScale = scale;
        }

        public void SetColorBackground( Color color )
        {
            Camera cam = ActiveCamera.camera;
            if ( cam != null ) cam.backgroundColor = color;
        }

        /// <summary>
        /// Places the overview camera of a samurai node by the actor's scale and floating height.
        /// </summary>
        public void SetSamuraiEntireCameraPosition( int index, float scale, float uki )
        {
            Transform cam = transform.Find( string.Format( SamuraiEntireCameraFormat, index ) );
            if ( cam != null )
            {
                // The scale is uniform and only the local y is replaced by uki, so x and z keep
                // their authored values.
                cam.localScale = new Vector3( scale, scale, scale );
                Vector3 p = cam.localPosition;
                cam.localPosition = new Vector3( p.x, uki, p.z );
            }
        }

        public void SetKunoichiEntireCameraPosition( float scale, float uki )
        {
            Transform cam = transform.Find( KunoichiEntireCameraName );
            if ( cam != null )
            {
                cam.localScale = new Vector3( scale, scale, scale );
                Vector3 p = cam.localPosition;
                cam.localPosition = new Vector3( p.x, uki, p.z );
            }
        }

        public float MotionBlur
        {
            // Only stored here. cBattleEnvironmentControllerMotionBlur writes it each frame and
            // sets it to 0 when its blend ends.
            get { return m_MotionBlur; }
            set { m_MotionBlur = value; }
        }

        //------------------------------------------------------------------
        // Lights

        public Light getActiveLight()
        {
            // Searches this object and its active children, and returns the first Light found, or
            // null.
            return gameObject.GetComponentInChildren<Light>();
        }

        public void SetAllDirectionalLightSetting( Color color, float intensity, Vector3 angleEuler )
        {
            foreach ( Light light in gameObject.GetComponentsInChildren<Light>( true ) )
            {
                if ( light.type != LightType.Directional )
                {
                    continue;
                }
                light.color = color;
                light.intensity = intensity;
                // Euler angles set the world rotation, and inactive directional lights are changed
                // too.
                light.transform.rotation = Quaternion.Euler( angleEuler );
            }
        }
    }
}
