using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App {

//------------------------------------------------------------------------------
// UI system-component-system control class (MonoBehaviour model)
public class cMbPrefabController : MonoBehaviour
{
	/// <summary>
	/// Linker component
	/// </summary>
	private class cLinkerPrefab
	{
		public aPrefabController controller;
		public string name;
		
		public cLinkerPrefab(aPrefabController _controller, string _name)
		{
			controller = _controller;
			name = _name;
		}
	}
	
	private delegate void dRecursiveGameObjectExec( GameObject obj );

	//----------------------------------------------------------------------------
	/// <summary>
	/// fully It is set when done initialization at once.
	/// </summary>
	private bool	m_initializeEnded;
	
	/// <summary>
	/// Awake complete (for the OnDestroy aftereffect)
	/// </summary>
	private bool	m_initialize;
	
	/// <summary>
	/// Awake event end
	/// </summary>
	private bool	m_awakeend;

	/// <summary>
	/// Animation controller (all included in this controll)
	/// </summary>
	private ArrayList m_inOutAnimeList;
	
	/// <summary>
	/// Component link list
	/// </summary>
	private ArrayList m_linkerList;

	/// <summary>
	/// Child element list
	/// </summary>
	private ArrayList m_childList;

	/// <summary>
	/// Backup position Z value
	/// </summary>
	private float		m_backupPosZ;

	//-----------------------------------------------------------------------------
	// InOut
	// This section in here Moved from InOutAnimation.cs

	/// <summary>
	/// Hide flag
	/// </summary>
	protected bool	m_Hide;


	/// <summary>
	/// Destruction flag (temporary dealing)
	/// </summary>
	protected bool	m_destroyReserved;

	/// <summary>
	/// GameObject destruction flag (temporary dealing)
	/// </summary>
	protected bool	m_destroyReservedWithGameObject;

	/// <summary>
	/// Child element (linker component) display/non-display neglect setting
	/// </summary>
	protected bool	m_childHideOff;
	//-----------------------------------------------------------------------------


	/// <summary>
	/// User parameter
	/// </summary>
	private int m_UserParam;

	/// <summary>
	/// Priority
	/// </summary>
	private int m_Priority;
	public int Priority {
		get {
			return this.m_Priority;
		}
		set {
			this.m_Priority = value;	
		}
	}
	//----------------------------------------------------------------------------
	/// <summary>
	/// To end Awake
	/// </summary>
	public bool IsInitizlizeStartEnd
	{
		get {
			return this.m_initialize;
		}
	}

	/// <summary>
	/// To end fully initialization
	/// </summary>
	public bool IsInitializeEnded
	{
		get {
			return this.m_initializeEnded;
		}
	}



	/// <summary>
	/// initialization gets: initialization has been completed all animations that are subordinates
	/// </summary>
	/// <value><c>true</c> if this instance is initialize; otherwise, <c>false</c>.</value>
	public bool IsInitialize
	{
		get
		{
			// Once set, this stays true until ShowInit clears it.
			if( m_initializeEnded == true ){ return true; }
			bool allend = true;
			//Confirm authority
			foreach( aMbUIInOutAnimation controller in m_inOutAnimeList ) {
				if( controller.IsInitialize == false ) {
					allend = false;
					break;
				}
			}
			//waiting from parent/child generation
			foreach( cLinkerPrefab linker in this.m_childList ) {
				if( linker.controller.IsInitialize == false ) {
					return false;
				}
			}
			foreach( cLinkerPrefab linker in this.m_linkerList ) {
				if( linker.controller.IsInitialize == false ) {
					return false;
				}
			}
			if( this.m_initialize ) {
				if( allend && !this.m_initializeEnded ){
					// On the first pass where everything is ready, the object is deactivated so it
					// starts hidden until Show.
					this.m_initializeEnded = true;
					CSTransform.SetSafeActive( this.gameObject, false );
					return true;
				}
			}
			// Before InitializeEnd is called this is always false.
			return ( this.m_initialize ) ? allend : false;
		}
	}
	
	/// <summary>
	/// Get the game manager.
	/// </summary>
	/// <value>The game manager.</value>
	public cGameManager GameManager {
		get {
			if( m_game_manager == null ) {
				m_game_manager = cGameManager.GetInstance();
			}
			return m_game_manager;
		}
	}
	private cGameManager m_game_manager;

	/// <summary>
	/// Get the resource manager.
	/// </summary>
	/// <value>The resource manager.</value>
	public cResourceManager ResourceManager {
		get {
			return GameManager.ResourceManager;
		}
	}

	/// <summary>
	/// Get the scene manager.
	/// </summary>
	/// <value>The scene manager.</value>
	public cSceneManager SceneManager {
		get {
			return GameManager.SceneManager;
		}
	}


	/// <summary>
	/// Gets the game parameter manager.
	/// </summary>
	/// <value>The parameter manager.</value>
	public cGameParamManager ParamManager {
		get {
			return GameManager.ParamManager;
		}
	}

	/// <summary>
	/// Get the sound manager.
	/// </summary>
	/// <value>The sound manager.</value>
	public Samurai.Sound.cSoundManager SoundManager {
		get {
			return GameManager.SoundManager;
		}
	}

	/// <summary>
	/// Gets the generic UI.
	/// </summary>
	/// <value>The generic UI.</value>
	public Samurai.App.Generic.cSceneControllerGenericMain GenericUI {
		get {
			return GameManager.GenericUI;
		}
	}


	//-----------------------------------------------------------------------------
	// InOut
	// This section in here Moved from InOutAnimation.cs

	/// <summary>
	/// animation is playing?
	/// </summary>
	/// <value>The is playing.</value>
	public bool IsPlaying {
		get {
			bool flag = false;
			foreach( aMbUIInOutAnimation controller in m_inOutAnimeList ) {
				if( controller.IsPlaying && controller.enabled ) {
					flag = true;
					break;
				}
			}
			// Polling this also finishes a hide: once hidden and no enabled animation plays, the
			// object is deactivated.
			if( this.m_Hide && flag == false && this.gameObject.activeSelf ) {
				CSTransform.SetSafeActive( this.gameObject, false );
			}
			return flag;
		}
	}
	
	
	/// <summary>
	/// It gets whether being displayed.
	/// </summary>
	/// <value><c>true</c> if this instance is show; otherwise, <c>false</c>.</value>
	public virtual bool IsShow {
		get {
			return this.gameObject.activeSelf;
		}
	}

	/// <summary>
	/// Gets whether hidden
	/// </summary>
	/// <value><c>true</c> if this instance is hide; otherwise, <c>false</c>.</value>
	public bool IsHide {
		get {
			return this.m_Hide;
		}
	}
	//-----------------------------------------------------------------------------


	/// <summary>
	/// Awake start
	/// </summary>
	public virtual void Awake()
	{
		// The lists must exist before IsInitialize, Show or Hide run, since those iterate them
		// with no null check.
		m_initializeEnded = false;
		m_initialize = false;

		//list array of the new
		m_inOutAnimeList = new ArrayList();
		m_linkerList = new ArrayList();
		m_childList = new ArrayList();
	}
	
	/// <summary>
	/// Awake end
	/// </summary>
	/// (Do not call directly in terms of the loader)
	public void InitializeEnd()
	{
		m_initialize = true;
	}

	/// <summary>
	/// Searches the object from the name.
	/// </summary>
	/// <returns>The object from name.</returns>
	/// <param name="name">Name.</param>
	public GameObject SearchObjectFromName( string name )
	{
		return cUtility.SearchObjectFromNameFromPath( name, this.gameObject, true );
	}
	
	/// <summary>
	/// Searches the UI controller.
	/// </summary>
	/// <returns>The UI controller.</returns>
	/// <param name="name">Name.</param>
	public T SearchUIController<T>(string name) where T : aMbUIControl
	{
		GameObject obj = this.SearchObjectFromName( name );
		if( obj == null ) {
			return null;
		}
		return CSTransform.GetSafeComponent<T>( obj );
	}
	
	/// <summary>
	/// Searches the component.
	/// </summary>
	/// <returns>The component.</returns>
	/// <param name="name">Name.</param>
	public T SearchComponent<T>(string name) where T : MonoBehaviour
	{
		GameObject obj = this.SearchObjectFromName(  name );
		if( obj == null ) {
			return null;
		}
		return CSTransform.GetSafeComponent<T>( obj );
	}
	
	/// <summary>
	/// Set the retrieve and UILabel of the specified object.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="text">Text.</param>
	public bool SearchUILabelAndSetText(string name, string text)
	{
		GameObject obj = this.SearchObjectFromName(  name );
		if( obj != null ) {
			//UILabel search
			UILabel controller = obj.GetComponent<UILabel>();
			if( controller != null ) {
				controller.text = text;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Set the retrieve and UILabel of the specified object(Multilingual support said tID).
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="str_tID">STR t I.</param>
	public bool SearchUILabelAndSetTextID (string name, string str_tID)
	{
		return SearchUILabelAndSetText(name, Text.Get(str_tID));
	}

	/// <summary>
	/// Adds prefab controller link to
	/// </summary>
	/// <param name="child">Child.</param>
	public void AddChildPrefabController( aPrefabController child )
	{
		// Removing first keeps each child in the list at most once.
		RemoveChildPrefabController( child );
		this.m_childList.Add( new cLinkerPrefab( child, child.Object.name ) );
	}
	
	/// <summary>
	/// Removes the prefab controller of link
	/// </summary>
	/// <param name="child">Child.</param>
	public void RemoveChildPrefabController( aPrefabController child )
	{
		cLinkerPrefab link = null;
		foreach( cLinkerPrefab link_element in this.m_childList ) {
			// Reference comparison through object, bypassing any overloaded equality.
			if( (object)link_element.controller == (object)child ) {
				link = link_element;
				break;
			}
		}
		if( link != null ) {
			this.m_childList.Remove( link );
		}
	}

	//-----------------------------------------------------------------------------
	// InOut
	// This section in here Moved from InOutAnimation.cs

	/// <summary>
	/// Shows the initialize.
	/// </summary>
	public void ShowInit() {
		this.m_initializeEnded = false;
		
		// Rebuilds the animation list from this object and its descendants; disabled animations
		// are left out.
		this.m_inOutAnimeList.Clear();
		// Own and child elements of the all-IOAnimation get
		cUtility.InOutAnimationRecursiveProcessFromParent( this.gameObject, delegate ( aMbUIInOutAnimation anim ) {
			if( anim.enabled ) {
				this.m_inOutAnimeList.Add( anim );
				anim.Initialize();
			}
		});

		//IOAnimationがない場合
		if( this.m_inOutAnimeList.Count == 0 ) {
			m_backupPosZ = this.gameObject.transform.localPosition.z;
			// With no animation, the piece is hidden by moving it to local Z -10000, and its Z
			// position is saved for Show.
			CSTransform.SetLocalZ( this.gameObject.transform, -10000.0f );
		}
		this.m_Hide = true;
	}
	
	/// <summary>
	/// Show the specified delay.
	/// </summary>
	/// <param name="delay">Delay.</param>
	public virtual void Show( float delay = 0.0f ) {
		this.m_Hide = false;
		foreach( aMbUIInOutAnimation controller in this.m_inOutAnimeList ) {
			// Skips animations whose Unity object has been destroyed since ShowInit.
			if( !(bool)controller ) {
				continue;
			}
			controller.Show( delay );
		}
		
		//InOutAnimation does not exist
		if( this.m_inOutAnimeList.Count == 0 ) {
			// Restores the saved Z; ShowInit must have run first or the default 0 is used.
			CSTransform.SetLocalZ( this.gameObject.transform, this.m_backupPosZ );
		}
		
		CSTransform.SetSafeActive( this.gameObject, true );

		//Internal processing (linker component control)
		foreach( cLinkerPrefab link in this.m_linkerList ) {
			link.controller.Show( delay );
		}
		foreach( cLinkerPrefab link in this.m_childList ) {
			link.controller.Show( delay );
		}
	}
	
	/// <summary>
	/// Hide the specified delay.
	/// </summary>
	/// <param name="delay">Delay.</param>
	public virtual void Hide( float delay = 0.0f ) {
		// Calling Hide again does nothing while already hidden.
		if( this.m_Hide ) {
			return;
		}
		this.m_Hide = true;
		
		foreach( aMbUIInOutAnimation controller in this.m_inOutAnimeList ) {
			if( !(bool)controller ) {
				continue;
			}
			controller.Hide( delay );
		}
		
		//InOutAnimation does not exist
		if( this.m_inOutAnimeList.Count == 0 ) {
			CSTransform.SetLocalZ( this.gameObject.transform, -10000.0f );
		}

		//Internal processing (linker component control)
		foreach( cLinkerPrefab link in this.m_linkerList ) {
			link.controller.Hide( delay );
		}
		// m_childHideOff keeps children visible when the parent hides; linked prefabs are always
		// hidden.
		if( this.m_childHideOff == false ) {
			foreach( cLinkerPrefab link in this.m_childList ) {
				link.controller.Hide( delay );
			}
		}
	}
	//-----------------------------------------------------------------------------
	
	/// <summary>
	/// Set the root layer of the UI.
	/// </summary>
	/// <param name="layer">Layer.</param>
	public bool SetAnchorRoot( eLayer layer )
	{
		return cUtility.SetAnchorRoot( layer, this.gameObject );
	}
	
	/// <summary>
	/// Set the specified path to the UI panel.
	/// </summary>
	/// <param name="path">Path.</param>
	public bool SetAnchor( string path )
	{
		return cUtility.SetAnchor( path, this.gameObject );
	}
	
	/// <summary>
	/// Called awake the end of the event.
	/// </summary>
	public void SetAwakeEnd()
	{
		this.m_awakeend = true;
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="Samurai.App.cMbPrefabController"/> awake end.
	/// </summary>
	/// <value><c>true</c> if awake end; otherwise, <c>false</c>.</value>
	public bool AwakeEnd {
		get {
			return this.m_awakeend;
		}
	}


	//------------------------------------------------------------------------------
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public virtual void OnDestroy()
	{
	}
	
	/// <summary>
	/// Sets the safeguards are valid
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void SetSafeActive( bool flag )
	{
		CSTransform.SetSafeActive( this.gameObject, flag );
	}






	/// <summary>
	/// Sets the parent.
	/// </summary>
	/// <param name="root_obj">Root object.</param>
	public void setRootObject( GameObject root_obj ) {
		CSTransform.SetParentNoChangeLocalTransform( this.gameObject, root_obj, true );
	}
		

	//------------------------------------------------------------------------------
	/// <summary>
	/// Gets the prefab controller of the link
	/// </summary>
	/// <returns>The prefab controller.</returns>
	/// <param name="name">Name.</param>
	public T GetLinkerUIPrefabController<T>( string name ) where T : aPrefabController
	{
		foreach( cLinkerPrefab link in this.m_linkerList ) {
			// Matches the exact type only; a subclass of T does not match.
			if( link.controller.GetType() == typeof(T) && link.name == name ) {
				return (T)link.controller;
			}
		}
		return null;
	}
	
	/// <summary>
	/// To reserve destruction
	/// </summary>
	/// <param name="destroyGameObject">If set to <c>true</c> destroy game object.</param>
	public void DestroyReserved( bool destroyGameObject )
	{
		this.m_destroyReserved = true;
		this.m_destroyReservedWithGameObject = destroyGameObject;
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="Samurai.App.cMbPrefabController"/> destroy reserved.
	/// </summary>
	/// <value><c>true</c> if destroy reserved; otherwise, <c>false</c>.</value>
	public bool destroyReserved {
		get {
			return this.m_destroyReserved;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="Samurai.App.cMbPrefabController"/> destroy reserved with game object.
	/// </summary>
	/// <value><c>true</c> if destroy reserved with game object; otherwise, <c>false</c>.</value>
	public bool destroyReservedWithGameObject {
		get {
			return this.m_destroyReservedWithGameObject;
		}
	}

	//------------------------------------------------------------------------------
	/// <summary>
	/// User parameter
	/// </summary>
	/// <value>The user parameter.</value>
	public int UserParam {
		get {
			return this.m_UserParam;
		}
		set {
			this.m_UserParam = value;
		}
	}


	//-----------------------------------------------------------------------------
	/// <summary>
	/// Back button setting (keyboard ESC)
	/// </summary>
	/// <value><c>true</c> if back button; otherwise, <c>false</c>.</value>
	public bool BackButton {
		get {
			// True only on the frame the key goes down.
			return Input.GetKeyDown( KeyCode.Escape );
		}
	}

}

}
