using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// デバッグ文字表示. 表示中は毎フレーム登録された処理を呼び、処理が SetText で文字を書く。
/// </summary>
public class cPrefabControllerGenericUIDebug : aPrefabController {

	/// <summary>
	/// 表示内容を書く処理.
	/// </summary>
	public delegate void Callback( cPrefabControllerGenericUIDebug pc );

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Text;
	private Callback m_Callback = null;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericUIDebug( aSceneController parentScene ) : base( parentScene ) {}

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

		if( m_Callback != null ) {
			m_Callback( this );
		}
	}

	/// <summary>
	/// 表示内容を書く処理を登録(null で解除して文字を消す).
	/// </summary>
	public void SetCallback( Callback cb ) {
		m_Callback = cb;
		if( cb == null ) {
			this.SetText( string.Empty );
		}
	}

	/// <summary>
	/// 文字を設定.
	/// </summary>
	public void SetText( string text ) {
		if( m_Text != null ) {
			m_Text.text = text;
		}
	}
}

}
