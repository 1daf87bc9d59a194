using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App {

//------------------------------------------------------------------------------
/// <summary>
/// UI system-component-system control class (plain class model).
/// Wraps one instantiated prefab (Object). cMbPrefabController is its MonoBehaviour twin and
/// behaves the same. The controller registers with its parent scene, which calls Start once
/// after Awake and Update every frame.
/// </summary>
public abstract class aPrefabController
{
	/// <summary>
	/// Every live prefab controller (cleared by DeleteInstance at abort).
	/// </summary>
	private static List<aPrefabController> g_list = new List<aPrefabController>();

	//----------------------------------------------------------------------------
	private aSceneController	m_ParentScene;
	private GameObject			m_object;

	private bool	m_initializeEnded;
	private bool	m_initialize;
	private bool	m_awakeend;
	private bool	m_started;
	private bool	m_destroyed;

	/// <summary>
	/// Animation controller (all included in this controll)
	/// </summary>
	private List<aMbUIInOutAnimation> m_inOutAnimeList = new List<aMbUIInOutAnimation>();

	/// <summary>
	/// Child element list
	/// </summary>
	private List<aPrefabController> m_childList = new List<aPrefabController>();

	/// <summary>
	/// Backup position Z value
	/// </summary>
	private float m_backupPosZ;

	/// <summary>
	/// Hide flag
	/// </summary>
	protected bool m_Hide;

	/// <summary>
	/// Child element display/non-display neglect setting
	/// </summary>
	protected bool m_childHideOff;

	/// <summary>
	/// Frame of the last Hide of a prefab without in/out animations
	/// </summary>
	private int m_hideFrame = -1;

	//----------------------------------------------------------------------------
	public aPrefabController( aSceneController parentScene )
	{
		m_ParentScene = parentScene;
		if( parentScene != null ) {
			parentScene.AddPrefabController( this );
		}
		g_list.Add( this );
	}

	//----------------------------------------------------------------------------
	// Lifecycle

	/// <summary>
	/// Called right after the prefab was instantiated and bound (SetObject).
	/// </summary>
	public virtual void Awake() {}

	/// <summary>
	/// Called once by the parent scene after Awake.
	/// </summary>
	public virtual void Start() {}

	/// <summary>
	/// Called every frame by the parent scene.
	/// </summary>
	public virtual void Update() {}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public virtual void OnDestroy() {}

	/// <summary>
	/// Frame step run by the parent scene: Start once, then Update.
	/// </summary>
	public void UpdateFromScene()
	{
		if( m_destroyed || !m_awakeend ) {
			return;
		}
		if( !m_started ) {
			m_started = true;
			Start();
			if( m_destroyed ) {
				return;
			}
		}
		// Latches IsInitializeEnded as soon as everything is ready, whether or not the
		// controller polls IsInitialize itself.
		if( !m_initializeEnded ) {
			bool dummy = IsInitialize;
		}
		Update();
	}

	/// <summary>
	/// Binds the instantiated prefab.
	/// </summary>
	public void SetObject( UnityEngine.Object obj )
	{
		m_object = obj as GameObject;
	}

	/// <summary>
	/// Called awake the end of the event.
	/// </summary>
	public void SetAwakeEnd()
	{
		m_awakeend = true;
	}

	public bool AwakeEnd { get { return m_awakeend; } }

	/// <summary>
	/// Awake end
	/// </summary>
	public void InitializeEnd()
	{
		m_initialize = true;
	}

	/// <summary>
	/// Destroys the prefab.
	/// </summary>
	/// <param name="used">Unload immediately.</param>
	public void Destroy( bool used = false )
	{
		if( m_destroyed ) {
			return;
		}
		m_destroyed = true;
		OnDestroy();
		if( m_object != null ) {
			UnityEngine.Object.Destroy( m_object );
		}
		if( m_ParentScene != null ) {
			m_ParentScene.RemovePrefabController( this );
		}
		g_list.Remove( this );
	}

	/// <summary>
	/// Destroys a game object.
	/// </summary>
	protected void Destroy( GameObject obj )
	{
		UnityEngine.Object.Destroy( obj );
	}

	public bool IsDestroyed { get { return m_destroyed; } }

	//----------------------------------------------------------------------------
	// State

	public bool IsInitizlizeStartEnd { get { return m_initialize; } }

	public bool IsInitializeEnded { get { return m_initializeEnded; } }

	/// <summary>
	/// All in/out animations and children are initialised and InitializeEnd was called.
	/// The first time it is true, the object is deactivated (hidden until Show).
	/// </summary>
	public bool IsInitialize {
		get {
			if( m_initializeEnded ) { return true; }
			bool allend = true;
			foreach( aMbUIInOutAnimation controller in m_inOutAnimeList ) {
				if( controller != null && controller.IsInitialize == false ) {
					allend = false;
					break;
				}
			}
			foreach( aPrefabController child in m_childList ) {
				if( child.IsInitialize == false ) {
					return false;
				}
			}
			if( m_initialize ) {
				if( allend ) {
					// Ready: a prefab not shown yet stays hidden until Show.
					m_initializeEnded = true;
					if( m_Hide ) {
						CSTransform.SetSafeActive( m_object, false );
					}
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Any in/out animation is playing. A hidden object is deactivated once they are done.
	/// </summary>
	public bool IsPlaying {
		get {
			bool flag = false;
			foreach( aMbUIInOutAnimation controller in m_inOutAnimeList ) {
				if( controller != null && controller.IsPlaying && controller.enabled ) {
					flag = true;
					break;
				}
			}
			if( m_Hide && flag == false && m_object != null && m_object.activeSelf ) {
				CSTransform.SetSafeActive( m_object, false );
			}
			return flag;
		}
	}

	/// <summary>
	/// Shown: active, and not hidden or still playing its hide animation.
	/// </summary>
	public virtual bool IsShow {
		get {
			if( m_object == null || !m_object.activeSelf ) {
				return false;
			}
			if( !m_Hide ) {
				return true;
			}
			// Without in/out animations the hide still takes the frame it was asked in, so the
			// scene sees what was chosen on the prefab before it went (the global menu's scene).
			if( m_hideFrame == UnityEngine.Time.frameCount ) {
				return true;
			}
			foreach( aMbUIInOutAnimation controller in m_inOutAnimeList ) {
				if( (bool)controller && ( controller.IsPlaying || controller.IsShow ) ) {
					return true;
				}
			}
			return false;
		}
	}

	public bool IsHide {
		get { return m_Hide; }
	}

	//----------------------------------------------------------------------------
	// Show / Hide

	/// <summary>
	/// Collects the in/out animations and makes the prefab ready to show.
	/// </summary>
	public void ShowInit()
	{
		m_initializeEnded = false;
		m_inOutAnimeList.Clear();
		if( m_object != null ) {
			cUtility.InOutAnimationRecursiveProcessFromParent( m_object, delegate( aMbUIInOutAnimation anim ) {
				if( anim.enabled ) {
					m_inOutAnimeList.Add( anim );
					anim.Initialize();
				}
			});
			if( m_inOutAnimeList.Count == 0 ) {
				m_backupPosZ = m_object.transform.localPosition.z;
				CSTransform.SetLocalZ( m_object.transform, -10000.0f );
			}
		}
		m_Hide = true;
	}

	public virtual void Show( float delay = 0.0f )
	{
		m_Hide = false;
		foreach( aMbUIInOutAnimation controller in m_inOutAnimeList ) {
			if( !(bool)controller ) {
				continue;
			}
			controller.Show( delay );
		}
		if( m_object != null ) {
			if( m_inOutAnimeList.Count == 0 ) {
				CSTransform.SetLocalZ( m_object.transform, m_backupPosZ );
			}
			CSTransform.SetSafeActive( m_object, true );
		}
		foreach( aPrefabController child in m_childList.ToArray() ) {
			child.Show( delay );
		}
	}

	public virtual void Hide( float delay = 0.0f )
	{
		if( m_Hide ) {
			return;
		}
		m_Hide = true;
		foreach( aMbUIInOutAnimation controller in m_inOutAnimeList ) {
			if( !(bool)controller ) {
				continue;
			}
			controller.Hide( delay );
		}
		if( m_object != null && m_inOutAnimeList.Count == 0 ) {
			CSTransform.SetLocalZ( m_object.transform, -10000.0f );
			m_hideFrame = UnityEngine.Time.frameCount;
		}
		if( m_childHideOff == false ) {
			foreach( aPrefabController child in m_childList.ToArray() ) {
				child.Hide( delay );
			}
		}
	}

	//----------------------------------------------------------------------------
	// Children

	public void AddChildPrefabController( aPrefabController child )
	{
		RemoveChildPrefabController( child );
		m_childList.Add( child );
	}

	/// <summary>
	/// Adds a child; with parent the child's object is also put under this object.
	/// </summary>
	public void AddChildPrefabController( aPrefabController child, bool parent )
	{
		AddChildPrefabController( child );
		if( parent && child.Object != null && m_object != null ) {
			child.Object.transform.parent = m_object.transform;
		}
	}

	public void RemoveChildPrefabController( aPrefabController child )
	{
		for( int i = 0; i < m_childList.Count; ++i ) {
			if( m_childList[i] == child ) {
				m_childList.RemoveAt( i );
				return;
			}
		}
	}

	//----------------------------------------------------------------------------
	// Object access

	public GameObject Object { get { return m_object; } }

	public GameObject gameObject { get { return m_object; } }

	public T GetComponent<T>() where T : Component
	{
		return m_object != null ? m_object.GetComponent<T>() : null;
	}

	public GameObject SearchObjectFromName( string name )
	{
		return cUtility.SearchObjectFromNameFromPath( name, m_object, true );
	}

	public T SearchComponent<T>( string name ) where T : Component
	{
		GameObject obj = SearchObjectFromName( name );
		if( obj == null ) {
			return null;
		}
		return CSTransform.GetSafeComponent<T>( obj );
	}

	public T SearchUIController<T>( string name ) where T : aMbUIControl
	{
		return SearchComponent<T>( name );
	}

	/// <summary>
	/// Sets the parent.
	/// </summary>
	public void setRootObject( GameObject root_obj, bool flag = true )
	{
		CSTransform.SetParentNoChangeLocalTransform( m_object, root_obj, flag );
	}

	public void SetSafeActive( bool flag )
	{
		CSTransform.SetSafeActive( m_object, flag );
	}

	public bool SetAnchorRoot( eLayer layer )
	{
		return cUtility.SetAnchorRoot( layer, m_object );
	}

	public bool SetAnchor( string path )
	{
		return cUtility.SetAnchor( path, m_object );
	}

	/// <summary>
	/// Back button (keyboard ESC)
	/// </summary>
	public bool BackButton {
		get { return Input.GetKeyDown( KeyCode.Escape ); }
	}

	//----------------------------------------------------------------------------
	// Accessors

	public aSceneController ParentScene { get { return m_ParentScene; } }

	public cGameManager GameManager { get { return cGameManager.GetInstance(); } }

	public cResourceManager ResourceManager {
		get {
			cGameManager gm = GameManager;
			return ( gm != null ) ? gm.ResourceManager : cResourceManager.GetInstance();
		}
	}

	public cSceneManager SceneManager { get { return GameManager.SceneManager; } }

	public cGameParamManager ParamManager { get { return GameManager.ParamManager; } }

	public Samurai.Sound.cSoundManager SoundManager { get { return GameManager.SoundManager; } }

	public Samurai.App.Generic.cSceneControllerGenericMain GenericUI {
		get {
			cGameManager gm = GameManager;
			return ( gm != null ) ? gm.GenericUI : Samurai.App.Generic.cSceneControllerGenericMain.GetInstance();
		}
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// Forgets every prefab controller (abort).
	/// </summary>
	public static void DeleteInstance()
	{
		g_list.Clear();
	}
}

}
