/*
 * Shows a loading panel whose icon turns only while the panel is initialised, visible and not
 * animating. ResetAppearance sets the icon back to no rotation and hides the panel.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// 読み込み中表示. 表示中はアイコンを回す。
/// </summary>
public class cPrefabControllerGenericLoading : aPrefabController {

	/// <summary>
	/// アイコンの回転速度(度/秒).
	/// </summary>
	private const float RotateSpeed = 360.0f;

	private cMbUIControlIndexer m_Indexer;
	private GameObject m_Icon;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericLoading( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Icon = m_Indexer.getGameObject( "Icon" );

		this.ShowInit();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Start() {
		this.InitializeEnd();
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update() {
		if( this.IsInitialize == false ) {
			return;
		}
		if( this.IsPlaying == true ) {
			return;
		}
		if( this.IsHide ) {
			return;
		}

		if( m_Icon != null ) {
			// Turns the icon 360 degrees per unscaled second, for example 6 degrees on a 1/60 s
			// frame, so it keeps turning when the time scale is zero.
			m_Icon.transform.Rotate( 0.0f, 0.0f, -RotateSpeed * UnityEngine.Time.unscaledDeltaTime );
		}
	}

	/// <summary>
	/// 表示を初期状態に戻す.
	/// </summary>
	public void ResetAppearance() {
		if( m_Icon != null ) {
			m_Icon.transform.localRotation = Quaternion.identity;
		}
		// Sets the hidden flag and deactivates the object directly instead of going through Hide.
		m_Hide = true;
		this.SetSafeActive( false );
	}
}

}
