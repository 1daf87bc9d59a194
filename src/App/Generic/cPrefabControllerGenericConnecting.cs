using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// 通信中表示.
/// Show/Hide は回数を数え、Show した数だけ Hide されると消える(ShowCount)。
/// ShowForcibly/HideForcibly は回数を変えずに出し入れする。
/// 表示中はタッチガードで下の UI への入力を止める。
/// </summary>
public class cPrefabControllerGenericConnecting : aPrefabController {

	/// <summary>
	/// アイコンの回転速度(度/秒).
	/// </summary>
	private const float RotateSpeed = 360.0f;

	private cMbUIControlIndexer m_Indexer;
	private GameObject m_Icon;
	private GameObject m_TouchGuard;
	private int m_ShowCount = 0;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericConnecting( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// Show された回数(Hide で減る).
	/// </summary>
	public int ShowCount {
		get { return m_ShowCount; }
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Icon = m_Indexer.getGameObject( "Icon" );
		m_TouchGuard = m_Indexer.getGameObject( "TouchGuard" );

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
			m_Icon.transform.Rotate( 0.0f, 0.0f, -RotateSpeed * UnityEngine.Time.unscaledDeltaTime );
		}
	}

	/// <summary>
	/// 表示(回数を増やす).
	/// </summary>
	public override void Show( float delay = 0.0f ) {
		m_ShowCount++;
		this.ShowForcibly( delay );
	}

	/// <summary>
	/// 非表示(回数を減らし、0 になったら消す).
	/// </summary>
	public override void Hide( float delay = 0.0f ) {
		if( m_ShowCount > 0 ) {
			m_ShowCount--;
		}
		if( m_ShowCount == 0 ) {
			this.HideForcibly( delay );
		}
	}

	/// <summary>
	/// 回数に関わらず表示.
	/// </summary>
	public void ShowForcibly( float delay ) {
		base.Show( delay );
	}

	/// <summary>
	/// 回数に関わらず非表示.
	/// </summary>
	public void HideForcibly( float delay ) {
		base.Hide( delay );
	}

	/// <summary>
	/// タッチガードの有効・無効.
	/// </summary>
	public void SetActiveTouchGuard( bool flag ) {
		CSTransform.SetSafeActive( m_TouchGuard, flag );
	}
}

}
