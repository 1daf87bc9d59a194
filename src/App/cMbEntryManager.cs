using System.Collections;
using UnityEngine;
using Samurai.Network;

namespace Samurai.App {
/// <summary>
/// Entry manager.
/// </summary>
[AddComponentMenu("Samurai/EntryManager")]
public class cMbEntryManager : aMbManager
{
	private static cMbEntryManager	g_instance;
	
	// Time
	private Time						m_Time;
	private cResourceManager			m_resourceManager;
	private cSceneManager				m_sceneManager;
	
	//Initialize completion flag
	private bool						m_initialize;
	private Samurai.App.Generic.cSceneControllerGenericMain m_GenericMain;

	public cMbEntryManager(): base()
	{
	}

	static cMbEntryManager()
	{
	}

	public cSceneManager SceneManager {
		get {
			return this.m_sceneManager;
		}
	}

	//------------------------------------------------------------------------
	//	Initialize
	//------------------------------------------------------------------------
	private IEnumerator Initialize()
	{
		//Initialize completion flag clear
		m_initialize = false;

		//30fps
		Application.targetFrameRate = 30;

		//max disk-size is 1024MB
		Caching.maximumAvailableDiskSpace = 1024*1024*1024;

		//generic scene controller generation.
		m_GenericMain = Samurai.App.Generic.cSceneControllerGenericMain.GetInstance();
		// Reuses an existing generic controller instance and creates one only when none is
		// present.
		if (m_GenericMain == null) {
			m_GenericMain = new Samurai.App.Generic.cSceneControllerGenericMain();
		}

		//generic mechanism initialize.
		m_GenericMain.Awake(this);
		// Both waits must pass before the first scene is set up, since the scene relies on the
		// generic UI being built.
		while(m_GenericMain.IsInitialize == false){
			yield return null;
		}

		//waiting from upper part/lower part of UI generation by scene transition processing.
		while(m_GenericMain.ExecWait == false){
			yield return null;
		}

		//first transition!
		m_sceneManager.Init(this);
		// m_initialize is set only after the first scene is awake, which gates Update.
		m_sceneManager.CurrentSceneController.Awake(this);

		//Initialize completion flag setting
		m_initialize = true;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake()
	{
		g_instance = this;		

		// Generation singleton management
		m_Time = Time.GetInstance();
		m_resourceManager = cResourceManager.GetInstance();
		// Creates the resource manager here if none exists yet, before Initialize runs.
		if (m_resourceManager == null) {
			m_resourceManager = new cResourceManager(false, null);
		}
		m_sceneManager = cSceneManager.GetInstance();
		
		//Initialize
		this.StartCoroutine(Initialize());

		//Default Japanese
		Localization.language = "Japanese";		
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public override void OnDestroy()
	{
		//Network
		cNetworkManager.DeleteInstance();
		base.OnDestroy ();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{
		//module update
		if(m_GenericMain != null){
			// Generic UI updates even during initialization because Initialize waits on its
			// progress.
			m_GenericMain.Update();
		}

		//Initialize incompletion
		if( m_initialize == false ) { return; }

		//Time update
		this.m_Time.Update();
		
		//Scene update
		if( m_sceneManager != null ) {
			// Time and scene updates begin only after Initialize finishes; LateUpdate runs the
			// scene regardless.
			m_sceneManager.Update();
		}
	}

	/// <summary>
	/// Update at the last execution this instance.
	/// </summary>
	public void LateUpdate()
	{
		//Scene lateUpdate
		if( m_sceneManager != null ) {
			m_sceneManager.LateUpdate();
		}
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	public static cMbEntryManager GetInstance()
	{
		return cMbEntryManager.g_instance;
	}
}

}
