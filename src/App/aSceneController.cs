using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Generic;

namespace Samurai.App {

//------------------------------------------------------------------------------
/// <summary>
/// Base of every scene controller.
/// Awake creates the scene's roots, then runs Load (or Reload for a pooled scene) and Exec as
/// coroutines. Exec waits on ExecWait, which turns true once LoadEnd was called and the extra
/// load coroutines (AddLoadCoroutine) have finished. Update drives the prefab controllers that
/// were created with this scene as their parent.
/// </summary>
public abstract class aSceneController
{
	/// <summary>
	/// Extra load process, run after LoadEnd and before ExecWait turns true.
	/// </summary>
	public delegate IEnumerator dLoadCoroutine();

	//----------------------------------------------------------------------------
	/// <summary>
	/// Only the first scene of a session (the first to ask) waits one frame before its first show.
	/// </summary>
	private static bool g_firstShowWaited = false;

	/// <summary>
	/// The layers whose roots every scene has (created in Awake when missing).
	/// </summary>
	private static readonly eLayer[] g_sceneRootLayers = new eLayer[] { eLayer.UI, eLayer.Action3D, eLayer.UIEffect3D };

	//----------------------------------------------------------------------------
	/// <summary>
	/// Prefab controllers registered with this scene (by the aPrefabController constructor).
	/// </summary>
	protected List<aPrefabController> m_arrPrefab = new List<aPrefabController>();

	private List<dLoadCoroutine> m_loadCoroutineList = new List<dLoadCoroutine>();

	private aMb		m_mb;
	private bool	m_loadWait;
	private bool	m_loadEnd;
	private bool	m_loadFinished;
	private bool	m_execWait;
	private bool	m_execEnd;
	private bool	m_isDestroy;
	private bool	m_preload;
	private string	m_sceneName = string.Empty;

	//----------------------------------------------------------------------------
	public aSceneController()
	{
	}

	//----------------------------------------------------------------------------
	// Lifecycle

	/// <summary>
	/// Starts the scene: creates the roots, then Load and Exec.
	/// </summary>
	public virtual void Awake()
	{
		cGameManager gm = cGameManager.GetInstance();
		Awake( gm != null ? (aMb)gm.Mb : (aMb)cMbEntryManager.GetInstance() );
	}

	/// <summary>
	/// Starts the scene on the given coroutine host.
	/// </summary>
	public void Awake( aMb mb )
	{
		m_mb = mb;
		m_loadWait = false;
		m_loadEnd = false;
		m_loadFinished = false;
		m_execWait = false;
		m_execEnd = false;
		m_isDestroy = false;
		StartCoroutine( AwakeProcess( false ) );
	}

	/// <summary>
	/// Re-enters a pooled scene: Reload instead of Load, then Exec again.
	/// </summary>
	public void AwakeReload()
	{
		m_loadWait = false;
		m_loadEnd = false;
		m_loadFinished = false;
		m_execWait = false;
		m_execEnd = false;
		m_isDestroy = false;
		m_preload = false;
		StartCoroutine( AwakeProcess( true ) );
	}

	private IEnumerator AwakeProcess( bool reload )
	{
		// The engine scene requested with this change is in place from the next frame on.
		yield return null;
		// ルートの作成 (HomeSpa waits on LoadWait for this)
		foreach( eLayer layer in g_sceneRootLayers ) {
			if( cUtility.GetRoot( layer ) == null ) {
				yield return StartCoroutine( cUtility.CreateRoot( layer ) );
			}
		}
		m_loadWait = true;

		// A preloaded scene starts its Exec when it is entered.
		if( !m_preload ) {
			StartCoroutine( ExecProcess() );
		}
		if( reload ) {
			yield return StartCoroutine( Reload() );
			// Reload overrides that don't end the loading themselves are ended here.
			if( !m_loadEnd ) {
				LoadEnd();
			}
		} else {
			yield return StartCoroutine( Load() );
		}
	}

	private IEnumerator ExecProcess()
	{
		yield return StartCoroutine( Exec() );
		m_execEnd = true;
	}

	private IEnumerator LoadEndProcess()
	{
		// Registered load coroutines run one after the other, once.
		List<dLoadCoroutine> list = new List<dLoadCoroutine>( m_loadCoroutineList );
		m_loadCoroutineList.Clear();
		foreach( dLoadCoroutine co in list ) {
			yield return StartCoroutine( co() );
		}
		m_loadFinished = true;
		// A preloaded scene does not run until it is entered (AwakeReload).
		if( !m_preload ) {
			m_execWait = true;
		}
	}

	/// <summary>
	/// Load phase: wait LoadWait, load and instantiate, then LoadEnd().
	/// </summary>
	public abstract IEnumerator Load();

	/// <summary>
	/// Run phase: wait ExecWait, run, then SceneManager.NextScene(...).
	/// </summary>
	public abstract IEnumerator Exec();

	/// <summary>
	/// Replaces Load when a pooled scene is entered again.
	/// </summary>
	public virtual IEnumerator Reload()
	{
		LoadEnd();
		yield break;
	}

	/// <summary>
	/// Releases what a background (pooled) scene holds.
	/// </summary>
	public virtual IEnumerator DestroyOnBackground()
	{
		yield break;
	}

	/// <summary>
	/// Per frame: starts and updates the registered prefab controllers.
	/// </summary>
	public virtual void Update()
	{
		if( m_arrPrefab.Count == 0 ) {
			return;
		}
		aPrefabController[] list = m_arrPrefab.ToArray();
		foreach( aPrefabController p in list ) {
			if( p.IsDestroyed ) {
				m_arrPrefab.Remove( p );
				continue;
			}
			p.UpdateFromScene();
		}
	}

	/// <summary>
	/// End of the load (or reload) phase.
	/// </summary>
	public void LoadEnd()
	{
		if( m_loadEnd ) {
			return;
		}
		m_loadEnd = true;
		StartCoroutine( LoadEndProcess() );
	}

	/// <summary>
	/// Registers extra load work that finishes before Exec may run.
	/// </summary>
	public void AddLoadCoroutine( dLoadCoroutine co )
	{
		m_loadCoroutineList.Add( co );
	}

	/// <summary>
	/// Destroys this scene: sets IsDestroy and releases its prefab controllers.
	/// </summary>
	public void Destroy()
	{
		m_isDestroy = true;
	}

	/// <summary>
	/// Called by the scene manager when the scene is left for good.
	/// </summary>
	public void DestroyScene()
	{
		m_isDestroy = true;
		aPrefabController[] list = m_arrPrefab.ToArray();
		foreach( aPrefabController p in list ) {
			if( !p.IsDestroyed ) {
				p.Destroy( true );
			}
		}
		m_arrPrefab.Clear();
	}

	/// <summary>
	/// Wait before the first show. By default only the first scene adds a one-frame wait.
	/// </summary>
	protected virtual bool IsFirstShowWait()
	{
		if( !g_firstShowWaited ) {
			g_firstShowWaited = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Wait for the last hide before NextScene. By default don't wait.
	/// </summary>
	protected virtual bool IsLastHideWait()
	{
		return false;
	}

	//----------------------------------------------------------------------------
	// Prefab controllers

	/// <summary>
	/// Registers a prefab controller with this scene.
	/// </summary>
	public void AddPrefabController( aPrefabController p )
	{
		if( !m_arrPrefab.Contains( p ) ) {
			m_arrPrefab.Add( p );
		}
	}

	/// <summary>
	/// Unregisters a prefab controller.
	/// </summary>
	public void RemovePrefabController( aPrefabController p )
	{
		m_arrPrefab.Remove( p );
	}

	//----------------------------------------------------------------------------
	// State

	public bool LoadWait { get { return m_loadWait; } }

	public IEnumerator IsLoadWait()
	{
		while( !m_loadWait ) {
			yield return null;
		}
	}

	public bool ExecWait { get { return m_execWait; } }

	/// <summary>
	/// Exec has returned.
	/// </summary>
	public bool IsExecEnd { get { return m_execEnd; } }

	/// <summary>
	/// LoadEnd was called and the registered load coroutines have finished.
	/// </summary>
	public bool IsLoadFinished { get { return m_loadFinished; } }

	public bool IsDestroy { get { return m_isDestroy; } }

	/// <summary>
	/// True while this controller is loaded in the background (eSceneMode.Preload).
	/// </summary>
	public bool Preload {
		get { return m_preload; }
		set { m_preload = value; }
	}

	/// <summary>
	/// The scene name this controller was created for.
	/// </summary>
	public string SceneName {
		get { return m_sceneName; }
		set { m_sceneName = value; }
	}

	public Camera GetCamera( eLayer layer )
	{
		return cUtility.GetRootCamera( layer );
	}

	public Coroutine StartCoroutine( IEnumerator routine )
	{
		if( Mb != null ) {
			return Mb.StartCoroutine( routine );
		}
		return cGameManager.StartCoroutine( routine );
	}

	//----------------------------------------------------------------------------
	// Accessors

	public aMb Mb {
		get {
			if( m_mb == null ) {
				cGameManager gm = cGameManager.GetInstance();
				m_mb = ( gm != null ) ? (aMb)gm.Mb : (aMb)cMbEntryManager.GetInstance();
			}
			return m_mb;
		}
	}

	public cGameManager GameManager {
		get { return cGameManager.GetInstance(); }
	}

	public cResourceManager ResourceManager {
		get {
			cGameManager gm = GameManager;
			return ( gm != null ) ? gm.ResourceManager : cResourceManager.GetInstance();
		}
	}

	public cSceneManager SceneManager {
		get {
			cGameManager gm = GameManager;
			return ( gm != null ) ? gm.SceneManager : cSceneManager.GetInstance();
		}
	}

	public cGameParamManager ParamManager {
		get { return GameManager.ParamManager; }
	}

	public Samurai.Sound.cSoundManager SoundManager {
		get { return GameManager.SoundManager; }
	}

	public cSceneControllerGenericMain GenericUI {
		get {
			cGameManager gm = GameManager;
			return ( gm != null ) ? gm.GenericUI : cSceneControllerGenericMain.GetInstance();
		}
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// Clears the static state (abort).
	/// </summary>
	public static void DeleteInstance()
	{
		g_firstShowWaited = false;
	}
}

}
