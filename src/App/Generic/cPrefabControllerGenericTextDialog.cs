/*
 * Displays a title and long body text, and hides itself when the close button is tapped or the
 * back button is pressed. The body can be kept as one block or split at line breaks into blocks
 * exposed through Blocks. A click listener on the body label can be given a callback.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// 長文テキストダイアログ(規約、ライセンスなど). 閉じるボタンで閉じる。
/// 本文中のリンクを押すと SetLinkCallback で登録した処理が呼ばれる。
/// </summary>
public class cPrefabControllerGenericTextDialog : aPrefabController {

	/// <summary>
	/// 自動分割の1ブロックの最大文字数.
	/// </summary>
	private const int DivideLength = 1000;

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Title;
	private UILabel m_Text;
	private cMbUIControlButton m_CloseButton;
	private cMbOnClickListener m_Link;

	/// <summary>
	/// 分割した本文(自動分割時).
	/// </summary>
	private string[] m_Blocks = new string[ 0 ];

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericTextDialog( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 分割した本文.
	/// </summary>
	public string[] Blocks {
		get { return m_Blocks; }
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Title = m_Indexer.getComponent<UILabel>( "Title" );
		m_Text = m_Indexer.getComponent<UILabel>( "Text" );
		m_CloseButton = m_Indexer.getUIController<cMbUIControlButton>( "CloseButton" );
		// The listener is looked up on the same "Text" object as the body label.
		m_Link = m_Indexer.getComponent<cMbOnClickListener>( "Text" );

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

		if( ( m_CloseButton != null && m_CloseButton.SafeCheckTap() ) || this.BackButton ) {
			this.Hide( 0.0f );
		}
	}

	/// <summary>
	/// タイトルと本文を設定.
	/// </summary>
	public void SetText( string title, string text ) {
		m_Blocks = new string[] { text };
		this.SetLabel( title, text );
	}

	/// <summary>
	/// タイトルと本文を設定(本文は行の区切りで一定の長さごとのブロックに分ける).
	/// </summary>
	public void SetText_AutoDivide( string title, string text ) {
		var blocks = new System.Collections.Generic.List<string>();
		var block = new System.Text.StringBuilder();
		foreach( string line in ( text ?? string.Empty ).Split( '\n' ) ) {
			// A block closes only when it already has text and the next line would take it past
			// DivideLength, so a single line longer than DivideLength becomes one oversized block.
			// Example: a 900-character block and a 200-character line give 1100 > 1000, so the 900
			// characters become a block and a new block starts with that line.
			if( block.Length > 0 && block.Length + line.Length > DivideLength ) {
				blocks.Add( block.ToString() );
				block.Length = 0;
			}
			if( block.Length > 0 ) block.Append( '\n' );
			block.Append( line );
		}
		// The last block is always added, so null or empty text gives one empty block.
		blocks.Add( block.ToString() );
		m_Blocks = blocks.ToArray();

		// Joining with '\n' restores the input text, so the label shows it unchanged and the split
		// only shapes Blocks.
		this.SetLabel( title, string.Join( "\n", m_Blocks ) );
	}

	/// <summary>
	/// 本文のリンクを押したときの処理.
	/// </summary>
	public void SetLinkCallback( cMbOnClickListener.Callback func ) {
		if( m_Link != null ) {
			m_Link.callback = func;
		}
	}

	private void SetLabel( string title, string text ) {
		if( m_Title != null ) m_Title.text = title;
		if( m_Text != null ) m_Text.text = text;
		if( m_CloseButton != null ) m_CloseButton.Reset();
	}
}

}
