/*
 * Runs the chat button strip, the text input and the one-line notice of new messages. Taps and
 * submitted text are latched for the scene to poll. Taps set flags that stay until ResetButton,
 * and submitted text waits in m_InputText until getInputText takes it. New lines enter a queue
 * through AddText and AddStamp. ExecShowText keeps running until Exit and shows them one at a time
 * while ActiveNewLog is in effect. SetPostLimit blocks both stamps and submits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// マルチプレイのチャットのボタン列(ログ表示切り替え、スタンプ、文字入力)と新着の一行表示.
/// "UI/Common/UIChat3Buttons"。入力欄で送られた文字は getInputText で一度だけ取れる。
/// ボタンが押されると isPressChat / isPressStamp が立ち、ResetButton で戻す。
/// </summary>
public class cPrefabControllerCommonUIChat3Buttons : aPrefabController {

	private const string PrefabPath = "UI/Common/UIChat3Buttons";

	/// <summary>
	/// 新着の一行を出しておく時間(秒).
	/// </summary>
	private const float NewLogTime = 3.0f;

	private cMbUIControlIndexer m_Indexer;
	private cMbUIControlButton m_ChatButton;
	private cMbUIControlButton m_StampButton;
	private UIInput m_Input;
	private GameObject m_ButtonList;
	private GameObject m_ChatOn;
	private GameObject m_ChatOff;
	private GameObject m_NewLog;
	private UILabel m_NewLogText;

	private bool m_PressChat = false;
	private bool m_PressStamp = false;
	private string m_InputText = null;
	private bool m_PostLimit = false;
	private bool m_NewLogActive = false;
	private bool m_Exit = false;
	private bool m_ShowTextRunning = false;
	private Queue<string> m_NewLogs = new Queue<string>();

	public cPrefabControllerCommonUIChat3Buttons( aSceneController parentScene ) : base( parentScene ) {}

	public bool isPressChat {
		get { return m_PressChat; }
	}

	public bool isPressStamp {
		get { return m_PressStamp; }
	}

	/// <summary>
	/// 送られた文字(なければ null). 取ると消える.
	/// </summary>
	public string getInputText {
		// Reading clears the text, so a second read in the same frame gets null. Only the latest
		// submit is held; one not read before the next submit is lost.
		get {
			string text = m_InputText;
			m_InputText = null;
			return text;
		}
	}

	public IEnumerator Create( bool isBattle ) {
		eLayer layer = isBattle ? eLayer.UI_Over : eLayer.UI;
		if( cUtility.GetRoot( layer ) == null ) {
			yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layer ) );
		}
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load( PrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, layer );
		ab.Unload( false );
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_ChatButton = m_Indexer.getComponent<cMbUIControlButton>( "ChatButton" );
		m_StampButton = m_Indexer.getComponent<cMbUIControlButton>( "StampButton" );
		m_Input = m_Indexer.getComponent<UIInput>( "Input" );
		m_ButtonList = m_Indexer.getGameObject( "ButtonList" );
		m_ChatOn = m_Indexer.getGameObject( "ChatOn" );
		m_ChatOff = m_Indexer.getGameObject( "ChatOff" );
		m_NewLog = m_Indexer.getGameObject( "NewLog" );
		m_NewLogText = m_Indexer.getComponent<UILabel>( "NewLogText" );
		if( m_Input != null ) {
			m_Input.onSubmit.Add( new EventDelegate( OnSubmit ) );
		}
		CSTransform.SetSafeActive( m_NewLog, false );
		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		if( this.IsInitialize == false ) return;
		if( this.IsPlaying == true ) return;
		// Flags are only set here, never cleared, so a tap stays reported until ResetButton.
		if( m_ChatButton != null && m_ChatButton.SafeCheckTap() ) {
			m_PressChat = true;
		}
		if( !m_PostLimit && m_StampButton != null && m_StampButton.SafeCheckTap() ) {
			m_PressStamp = true;
		}
	}

	private void OnSubmit() {
		// While posting is limited the typed text stays in the input instead of being cleared.
		if( m_Input == null || m_PostLimit ) {
			return;
		}
		string text = m_Input.value;
		if( !string.IsNullOrEmpty( text ) ) {
			m_InputText = text;
		}
		m_Input.value = string.Empty;
	}

	public void ResetButton() {
		m_PressChat = false;
		m_PressStamp = false;
		if( m_ChatButton != null ) m_ChatButton.Reset();
		if( m_StampButton != null ) m_StampButton.Reset();
	}

	/// <summary>
	/// 投稿の制限(連投の間は送れない).
	/// </summary>
	public void SetPostLimit( bool limit ) {
		m_PostLimit = limit;
		if( m_StampButton != null ) {
			m_StampButton.Mode = limit ? eBtnInputMode.Grayout : eBtnInputMode.Enable;
		}
	}

	/// <summary>
	/// ログを閉じている間、新着を一行で出す.
	/// </summary>
	public void ActiveNewLog() {
		m_NewLogActive = true;
	}

	/// <summary>
	/// 新着の一行をやめる.
	/// </summary>
	public IEnumerator InactiveNewLog() {
		m_NewLogActive = false;
		// Drops waiting lines, so they are not shown when the notice is turned on again.
		m_NewLogs.Clear();
		CSTransform.SetSafeActive( m_NewLog, false );
		yield return null;
	}

	/// <summary>
	/// 新着の文字.
	/// </summary>
	public void AddText( string message, string name ) {
		// Lines queue even while the notice is off and are shown once ActiveNewLog is called,
		// unless InactiveNewLog clears them first.
		m_NewLogs.Enqueue( name + " : " + message );
	}

	/// <summary>
	/// 新着のスタンプ.
	/// </summary>
	public void AddStamp( string name ) {
		// The name is filled into the localized text looked up with Text.Get.
		m_NewLogs.Enqueue( string.Format( Text.Get( "CommonChatStampPosted" ), name ) );
	}

	/// <summary>
	/// 新着を順に一行で出す(Exit まで回る).
	/// </summary>
	public IEnumerator ExecShowText() {
		m_ShowTextRunning = true;
		while( !m_Exit ) {
			// Only one line is on screen at a time. For example, three queued lines show one after
			// another for about 3 seconds each, with a frame between them.
			if( m_NewLogActive && m_NewLogs.Count > 0 ) {
				if( m_NewLogText != null ) {
					m_NewLogText.text = m_NewLogs.Dequeue();
				}else {
					m_NewLogs.Dequeue();
				}
				CSTransform.SetSafeActive( m_NewLog, true );
				float time = NewLogTime;
				while( time > 0.0f && !m_Exit && m_NewLogActive ) {
					// Unscaled time keeps the 3 seconds in real time even when the game's time
					// scale changes. The wait ends early on Exit or InactiveNewLog.
					time -= UnityEngine.Time.unscaledDeltaTime;
					yield return null;
				}
				CSTransform.SetSafeActive( m_NewLog, false );
			}
			yield return null;
		}
		m_ShowTextRunning = false;
	}

	/// <summary>
	/// ログの表示中かでチャットボタンの絵を替える.
	/// </summary>
	public void ToggleChatButtonImage( bool logActive ) {
		CSTransform.SetSafeActive( m_ChatOn, logActive );
		CSTransform.SetSafeActive( m_ChatOff, !logActive );
	}

	public void HideButtonList() {
		CSTransform.SetSafeActive( m_ButtonList, false );
	}

	/// <summary>
	/// 終わる(新着の表示を止める).
	/// </summary>
	public IEnumerator Exit() {
		m_Exit = true;
		// If ExecShowText was never started the flag is false and this returns at once. m_Exit is
		// not cleared here, so a later ExecShowText ends at its first check.
		while( m_ShowTextRunning ) {
			yield return null;
		}
		CSTransform.SetSafeActive( m_NewLog, false );
	}
}

}
