/*
 * Looks up the Kunoichi0, Komainu and Camera child objects of the home main actor in Awake and
 * exposes them through read-only properties. The other MonoBehaviour hooks only call the base
 * class.
 */
using UnityEngine;
using Samurai.App.Home;

namespace Samurai.App.Home
{
[AddComponentMenu("Samurai/Actor Controller/Home/HomeMain")]
public class cMbActorControllerHomeHomeMain : aMbActorController {

	/*
	 *	インスタンス
	 */
	private GameObject m_Kunoichi;
	private GameObject m_Komainu;
	private GameObject m_Camera;

	public GameObject Kunoichi
	{
		get { return m_Kunoichi; }
	}

	public GameObject Komainu
	{
		get { return m_Komainu; }
	}

	public GameObject Camera
	{
		get { return m_Camera; }
	}

	#region MonoBehaviour派生メソッド

	/*
	 *	初期化
	 */
	public override void Awake ()
	{
		base.Awake ();	// 親のを呼ぶ

		// Looked up by name, so these children must keep these names for the properties to find
		// them.
		m_Kunoichi = CSTransform.SearchObjectFromName(this.gameObject,"Kunoichi0");
		m_Komainu = CSTransform.SearchObjectFromName(this.gameObject, "Komainu");
		m_Camera = CSTransform.SearchObjectFromName(this.gameObject, "Camera");
	}

	/**
	 * 初期処理
	 */
	public override void Start ()
	{
		base.Start ();
	}

	// アップデート
	public override void Update ()
	{
		base.Update ();
	}
	
	public override void FixedUpdate ()
	{
		base.FixedUpdate ();
	}

	#endregion
}
}
