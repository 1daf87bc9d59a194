/*
 * Shows a two-choice dialog in which eType picks the visible button pair, and records which button
 * closed it. Update reads taps only while State is Active. Submit records Yes or No, hides the
 * dialog, then calls the registered process once. Show always sets Active and Hide turns only
 * Active back to None, so after closing, State tells whether a button was pressed.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// 二択ダイアログ(はい/いいえ、OK/キャンセル、リトライ/戻る).
/// 押されたボタンを State に残し、登録された処理に Yes かどうかを渡して閉じる。
/// </summary>
public class cPrefabControllerGenericYesNoDialog : aPrefabController {

	/// <summary>
	/// ボタンの組み合わせ.
	/// </summary>
	public enum eType {
		/// <summary>
		/// The enum values index YesButtonNames and NoButtonNames, so both tables must list their
		/// names in this order.
		/// </summary>
		YesNo,
		OkCancel,
		RetryReturn,
	}

	/// <summary>
	/// Yes 側・No 側のボタン名(eType の順).
	/// </summary>
	private static readonly string[] YesButtonNames = { "YesButton", "OKButton", "RetryButton" };
	private static readonly string[] NoButtonNames = { "NoButton", "CancelButton", "ReturnButton" };

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Title;
	private UILabel m_Text;
	/// <summary>
	/// Awake fills both arrays in one loop over YesButtonNames.Length, so both name tables must be
	/// the same length.
	/// </summary>
	private cMbUIControlButton[] m_YesButtons = new cMbUIControlButton[ YesButtonNames.Length ];
	private cMbUIControlButton[] m_NoButtons = new cMbUIControlButton[ NoButtonNames.Length ];

	private eType m_Type = eType.YesNo;
	private dYesNoDialogSubmitProcess m_Process = null;
	private eYesNoDialogState m_State = eYesNoDialogState.None;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericYesNoDialog( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 状態(表示中、押されたボタン).
	/// </summary>
	public eYesNoDialogState State {
		get { return m_State; }
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Title = m_Indexer.getComponent<UILabel>( "Title" );
		m_Text = m_Indexer.getComponent<UILabel>( "Text" );
		for( int i = 0; i < YesButtonNames.Length; i++ ) {
			m_YesButtons[ i ] = m_Indexer.getUIController<cMbUIControlButton>( YesButtonNames[ i ] );
			m_NoButtons[ i ] = m_Indexer.getUIController<cMbUIControlButton>( NoButtonNames[ i ] );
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
		if( m_State != eYesNoDialogState.Active ) {
			return;
		}

		// Only the current pair is polled; for example, OkCancel (1) reads OKButton and
		// CancelButton.
		cMbUIControlButton yes = m_YesButtons[ (int)m_Type ];
		cMbUIControlButton no = m_NoButtons[ (int)m_Type ];
		// Yes is tested first, so if a Yes tap and the back button both fire in one frame, Yes
		// wins.
		if( yes != null && yes.SafeCheckTap() ) {
			this.Submit( true );
		}else if( ( no != null && no.SafeCheckTap() ) || this.BackButton ) {
			// 戻るボタンは No 扱い
			this.Submit( false );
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
	/// ボタンの組み合わせを設定.
	/// </summary>
	public void SetButton( eType type ) {
		m_Type = type;
		for( int i = 0; i < m_YesButtons.Length; i++ ) {
			if( m_YesButtons[ i ] != null ) {
				m_YesButtons[ i ].Reset();
				// Only the pair at index type stays active, and every other pair is hidden.
				CSTransform.SetSafeActive( m_YesButtons[ i ].gameObject, i == (int)type );
			}
			if( m_NoButtons[ i ] != null ) {
				m_NoButtons[ i ].Reset();
				CSTransform.SetSafeActive( m_NoButtons[ i ].gameObject, i == (int)type );
			}
		}
	}

	/// <summary>
	/// ボタンを押したときの処理を設定.
	/// </summary>
	public void SetSubmitProcess( dYesNoDialogSubmitProcess process ) {
		m_Process = process;
	}

	/// <summary>
	/// 表示.
	/// </summary>
	public override void Show( float delay = 0.0f ) {
		m_State = eYesNoDialogState.Active;
		base.Show( delay );
	}

	/// <summary>
	/// 非表示(ボタンを押さずに閉じた場合は None に戻す).
	/// </summary>
	public override void Hide( float delay = 0.0f ) {
		// Submit sets Yes or No before it calls Hide, so the result survives this check.
		if( m_State == eYesNoDialogState.Active ) {
			m_State = eYesNoDialogState.None;
		}
		base.Hide( delay );
	}

	/// <summary>
	/// ボタン押下: 処理を呼んで閉じる.
	/// </summary>
	private void Submit( bool yes ) {
		dYesNoDialogSubmitProcess process = m_Process;
		// The process is cleared before it runs, so it fires once per SetSubmitProcess, and a
		// process that registers a new one does not have it wiped.
		m_Process = null;
		m_State = yes ? eYesNoDialogState.Yes : eYesNoDialogState.No;

		// Hiding first means the process runs with State already set to Yes or No.
		this.Hide( 0.0f );

		if( process != null ) {
			process( yes );
		}
	}
}

}
