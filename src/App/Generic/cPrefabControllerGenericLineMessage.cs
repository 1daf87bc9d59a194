using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// 1行メッセージ. Open で文言を出し、表示時間が過ぎるか Hide で消える。
/// </summary>
public class cPrefabControllerGenericLineMessage : aPrefabController {

	/// <summary>
	/// 表示時間(秒).
	/// </summary>
	private const float ShowTime = 2.0f;

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Text;
	private float m_Count = 0.0f;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericLineMessage( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Text = m_Indexer.getComponent<UILabel>( "Text" );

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

		m_Count -= UnityEngine.Time.unscaledDeltaTime;
		if( m_Count <= 0.0f ) {
			this.Hide( 0.0f );
		}
	}

	/// <summary>
	/// メッセージを出す.
	/// </summary>
	public void Open( string text ) {
		if( m_Text != null ) {
			m_Text.text = text;
		}
		m_Count = ShowTime;
		this.Show( 0.0f );
	}
}

}
