/*
 * Runs a one-button dialog. Awake finds the title and text labels and each button named in
 * ButtonNames, and SetButton activates only the chosen one. Update watches for that button's tap
 * or the back button while the dialog is shown and not in transition. Submit takes the stored
 * process, clears it, starts hiding, then calls it with true for Ok or Retry and false otherwise,
 * so each SetSubmitProcess fires at most once.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// 共通ダイアログ(ボタン1つ、またはボタンなし).
/// ボタンが押されると登録された処理を呼んで閉じる。閉じ終わると IsShow が false になる。
/// </summary>
public class cPrefabControllerGenericCommonDialog : aPrefabController {

	/// <summary>
	/// ボタンの種類.
	/// </summary>
	public enum eType {
		Ok,
		Close,
		Cancel,
		Retry,
		Return,
		/// <summary>
		/// NoButton has no entry in ButtonNames; Update returns before indexing with it, and
		/// SetButton deactivates every button for it.
		/// </summary>
		NoButton,
	}

	/// <summary>
	/// ボタンの名前(eType の順).
	/// </summary>
	private static readonly string[] ButtonNames = {
		"OKButton",
		"CloseButton",
		"CancelButton",
		"RetryButton",
		"ReturnButton",
	};

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Title;
	private UILabel m_Text;
	/// <summary>
	/// Indexed by (int)eType, so the enum order must match ButtonNames; a button the prefab lacks
	/// stays null.
	/// </summary>
	private cMbUIControlButton[] m_Buttons = new cMbUIControlButton[ ButtonNames.Length ];

	private eType m_Type = eType.Ok;
	private dCommonDialogSubmitProcess m_Process = null;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericCommonDialog( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Title = m_Indexer.getComponent<UILabel>( "Title" );
		m_Text = m_Indexer.getComponent<UILabel>( "Text" );
		for( int i = 0; i < ButtonNames.Length; i++ ) {
			m_Buttons[ i ] = m_Indexer.getUIController<cMbUIControlButton>( ButtonNames[ i ] );
		}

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
		if( m_Type == eType.NoButton ) {
			return;
		}

		cMbUIControlButton button = m_Buttons[ (int)m_Type ];
		// The back button also submits, passing the current type's answer.
		if( ( button != null && button.SafeCheckTap() ) || this.BackButton ) {
			this.Submit();
		}
	}

	/// <summary>
	/// タイトルと本文を設定.
	/// </summary>
	public void SetText( string title, string text ) {
		if( m_Title != null ) m_Title.text = title;
		if( m_Text != null ) m_Text.text = text;
	}

	/// <summary>
	/// ボタンの種類を設定(その種類のボタンだけを出す).
	/// </summary>
	public void SetButton( eType type ) {
		m_Type = type;
		for( int i = 0; i < m_Buttons.Length; i++ ) {
			if( m_Buttons[ i ] == null ) continue;
			m_Buttons[ i ].Reset();
			CSTransform.SetSafeActive( m_Buttons[ i ].gameObject, i == (int)type );
		}
	}

	/// <summary>
	/// ボタンを押したときの処理を設定(一度呼ぶと外れる).
	/// </summary>
	public void SetSubmitProcess( dCommonDialogSubmitProcess process ) {
		m_Process = process;
	}

	/// <summary>
	/// ボタン押下: 処理を呼んで閉じる.
	/// </summary>
	private void Submit() {
		dCommonDialogSubmitProcess process = m_Process;
		// Cleared before the call, so a process that sets a new process on this dialog keeps it.
		m_Process = null;

		this.Hide( 0.0f );

		if( process != null ) {
			// OK と リトライ を Yes として渡す
			process( m_Type == eType.Ok || m_Type == eType.Retry );
		}
	}
}

}
