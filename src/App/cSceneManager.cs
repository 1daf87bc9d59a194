using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App {

//------------------------------------------------------------------------------
/// <summary>
/// Scene manager: owns the current scene controller, the pool of kept (Additive/Preload)
/// controllers and the reserved next scene.
/// NextScene only reserves; the change happens in Update once the current scene's Exec has
/// returned. Scene names are the keys of cSceneFactory and are also loaded as engine scenes.
/// Parameters come as "Name?key=value&amp;key2=value2" and/or extra "key=value" strings and are
/// read by the next scene with GetValue/GetValueInt.
/// </summary>
public class cSceneManager
{
	private static cSceneManager g_instance = null;

	/// <summary>
	/// Scene parameter keys used by NextDemoScene.
	/// </summary>
	public const string DEMO_KEY = "Demo";
	public const string DEMO_CUT_KEY = "Cut";
	public const string DEMO_RETURN_SCENE_KEY = "ReturnScene";
	public const string DEMO_RETURN_MODE_KEY = "ReturnMode";
	public const string DEMO_SCENE_NAME = "CommonDemoMain";

	//----------------------------------------------------------------------------
	private cSceneFactory m_factory = new cSceneFactory();
	private aMb m_mb = null;

	private aSceneController m_current = null;
	private string m_currentName = string.Empty;
	private string m_previousName = string.Empty;
	private Dictionary<string, string> m_param = new Dictionary<string, string>();
	private int m_argument = 0;

	// kept controllers (Additive / Preload)
	private List<aSceneController> m_pool = new List<aSceneController>();

	// reservation
	private bool m_reserved = false;
	private string m_nextName = string.Empty;
	private eSceneMode m_nextMode = eSceneMode.Single;
	private Dictionary<string, string> m_nextParam = null;

	// preload
	private aSceneController m_preloadController = null;
	private Dictionary<string, string> m_preloadParam = null;

	//----------------------------------------------------------------------------
	public static cSceneManager GetInstance()
	{
		if( g_instance == null ) {
			g_instance = new cSceneManager();
		}
		return g_instance;
	}

	public static void DeleteInstance()
	{
		g_instance = null;
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// Creates the controller of the boot scene. The caller Awakes it.
	/// </summary>
	public void Init( aMb mb )
	{
		m_mb = mb;
		m_currentName = cSceneFactory.BOOT_SCENE_NAME;
		m_previousName = string.Empty;
		m_param = new Dictionary<string, string>();
		m_current = CreateController( m_currentName );
	}

	/// <summary>
	/// Per frame: runs the current scene and performs a reserved scene change.
	/// </summary>
	public void Update()
	{
		if( m_current != null ) {
			m_current.Update();
		}

		if( m_preloadController != null && m_preloadController.IsLoadFinished ) {
			AddPool( m_preloadController );
			m_preloadController = null;
			m_preloadParam = null;
		}

		if( m_reserved && ( m_current == null || m_current.IsExecEnd ) ) {
			ChangeScene();
		}
	}

	public void LateUpdate()
	{
	}

	//----------------------------------------------------------------------------
	// Transitions

	public void NextScene( string name, params string[] param )
	{
		NextScene( name, eSceneMode.Single, param );
	}

	public void NextScene( string name, eSceneMode mode, params string[] param )
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		string sceneName = ParseSceneName( name, dic );
		if( param != null ) {
			foreach( string p in param ) {
				AddParam( p, dic );
			}
		}

		if( mode == eSceneMode.Preload ) {
			StartPreload( sceneName, dic );
			return;
		}

		m_reserved = true;
		m_nextName = sceneName;
		m_nextMode = mode;
		m_nextParam = dic;
	}

	public void NextDemoScene( string demo, string cut, string returnScene, params string[] param )
	{
		NextDemoScene( demo, cut, returnScene, false, param );
	}

	/// <summary>
	/// Plays a demo scene and then returns to returnScene. With keepReturnScene the current scene
	/// is kept in the pool and the demo returns to it additively.
	/// </summary>
	public void NextDemoScene( string demo, string cut, string returnScene, bool keepReturnScene, params string[] param )
	{
		List<string> list = new List<string>();
		list.Add( DEMO_KEY + "=" + demo );
		list.Add( DEMO_CUT_KEY + "=" + cut );
		list.Add( DEMO_RETURN_SCENE_KEY + "=" + returnScene );
		if( keepReturnScene ) {
			list.Add( DEMO_RETURN_MODE_KEY + "=" + eSceneMode.Additive.ToString() );
		}
		if( param != null ) {
			list.AddRange( param );
		}
		NextScene( DEMO_SCENE_NAME, keepReturnScene ? eSceneMode.Additive : eSceneMode.Single, list.ToArray() );
	}

	private void StartPreload( string sceneName, Dictionary<string, string> dic )
	{
		// A controller already kept for that scene is dropped first.
		aSceneController old = m_pool.Find( s => s.SceneName == sceneName );
		if( old != null ) {
			m_pool.Remove( old );
			DropController( old );
		}
		aSceneController sc = CreateController( sceneName );
		if( sc == null ) {
			return;
		}
		sc.Preload = true;
		m_preloadController = sc;
		m_preloadParam = dic;
		LoadEngineScene( sceneName, true );
		sc.Awake( Mb );
	}

	private void ChangeScene()
	{
		string name = m_nextName;
		eSceneMode mode = m_nextMode;
		Dictionary<string, string> param = m_nextParam ?? new Dictionary<string, string>();
		m_reserved = false;
		m_nextParam = null;

		aSceneController old = m_current;
		m_current = null;
		if( old != null ) {
			if( mode == eSceneMode.Additive && !old.IsDestroy ) {
				AddPool( old );
			} else {
				m_pool.Remove( old );
				old.DestroyScene();
			}
		}

		aSceneController target = null;
		if( mode == eSceneMode.Additive ) {
			target = m_pool.Find( s => s.SceneName == name );
			if( target != null ) {
				m_pool.Remove( target );
			}
		} else {
			// Single: every kept scene is released.
			foreach( aSceneController sc in m_pool.ToArray() ) {
				DropController( sc );
			}
			m_pool.Clear();
		}

		m_previousName = m_currentName;
		m_currentName = name;
		m_param = param;
		string arg;
		if( m_param.TryGetValue( "Argument", out arg ) ) {
			int value;
			if( int.TryParse( arg, out value ) ) {
				m_argument = value;
			}
		}

		if( target != null ) {
			m_current = target;
			target.AwakeReload();
			return;
		}

		target = CreateController( name );
		m_current = target;
		if( target == null ) {
			Debug.LogError( "cSceneManager: no scene controller for " + name );
			return;
		}
		LoadEngineScene( name, mode == eSceneMode.Additive );
		target.Awake();
	}

	private void AddPool( aSceneController sc )
	{
		aSceneController same = m_pool.Find( s => s.SceneName == sc.SceneName && s != sc );
		if( same != null ) {
			m_pool.Remove( same );
			DropController( same );
		}
		if( !m_pool.Contains( sc ) ) {
			m_pool.Add( sc );
		}
	}

	private void DropController( aSceneController sc )
	{
		StartCoroutine( DropProcess( sc ) );
	}

	private IEnumerator DropProcess( aSceneController sc )
	{
		yield return StartCoroutine( sc.DestroyOnBackground() );
		sc.DestroyScene();
	}

	private aSceneController CreateController( string name )
	{
		foreach( cSceneFactory.cContainer c in m_factory.List ) {
			if( c.SceneName == name ) {
				aSceneController sc = c.Factory();
				sc.SceneName = name;
				return sc;
			}
		}
		return null;
	}

	private void LoadEngineScene( string name, bool additive )
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene( name,
			additive ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single );
	}

	private Coroutine StartCoroutine( IEnumerator routine )
	{
		if( Mb != null ) {
			return Mb.StartCoroutine( routine );
		}
		return cGameManager.StartCoroutine( routine );
	}

	private aMb Mb {
		get {
			if( m_mb == null ) {
				cGameManager gm = cGameManager.GetInstance();
				m_mb = ( gm != null ) ? (aMb)gm.Mb : (aMb)cMbEntryManager.GetInstance();
			}
			return m_mb;
		}
	}

	//----------------------------------------------------------------------------
	// Parameters

	private static string ParseSceneName( string name, Dictionary<string, string> dic )
	{
		if( name == null ) {
			return string.Empty;
		}
		int q = name.IndexOf( '?' );
		if( q < 0 ) {
			return name;
		}
		foreach( string p in name.Substring( q + 1 ).Split( '&' ) ) {
			AddParam( p, dic );
		}
		return name.Substring( 0, q );
	}

	private static void AddParam( string p, Dictionary<string, string> dic )
	{
		if( string.IsNullOrEmpty( p ) ) {
			return;
		}
		int eq = p.IndexOf( '=' );
		if( eq < 0 ) {
			// a flag parameter
			dic[p] = string.Empty;
		} else {
			dic[p.Substring( 0, eq )] = p.Substring( eq + 1 );
		}
	}

	/// <summary>
	/// A parameter of the current scene (of the preloading scene while a preload runs), or
	/// string.Empty when absent.
	/// </summary>
	public string GetValue( string key, bool isErrorLog = true )
	{
		string value;
		if( m_preloadParam != null && m_preloadParam.TryGetValue( key, out value ) ) {
			return value;
		}
		if( m_param.TryGetValue( key, out value ) ) {
			return value;
		}
		if( isErrorLog ) {
			Debug.LogWarning( "cSceneManager.GetValue: no parameter " + key + " in " + m_currentName );
		}
		return string.Empty;
	}

	/// <summary>
	/// GetValue as an int, 0 when absent or not a number.
	/// </summary>
	public int GetValueInt( string key, bool isErrorLog = true )
	{
		int value;
		if( int.TryParse( GetValue( key, isErrorLog ), out value ) ) {
			return value;
		}
		return 0;
	}

	/// <summary>
	/// Whether the current scene has the parameter.
	/// </summary>
	public bool HasValue( string key )
	{
		return m_param.ContainsKey( key );
	}

	//----------------------------------------------------------------------------
	// Accessors

	public aSceneController CurrentSceneController { get { return m_current; } }

	public string CurrentSceneName { get { return m_currentName; } }

	public string PreviousSceneName { get { return m_previousName; } }

	public int Argument {
		get { return m_argument; }
		set { m_argument = value; }
	}

	/// <summary>
	/// True while a Preload runs.
	/// </summary>
	public bool Preload { get { return m_preloadController != null; } }

	/// <summary>
	/// True while a scene change is reserved.
	/// </summary>
	public bool IsReserved { get { return m_reserved; } }

	public aSceneController GetPoolSceneController( string name )
	{
		return m_pool.Find( s => s.SceneName == name );
	}
}

}
