/*
 * Runs the chat overlay as a small state machine driven by coroutines. SetUp creates the button
 * bar, the log and the stamp list, and loads the thumbnail atlas of every published kunoichi, all
 * pooled together. Execute waits until the three UI parts report IsInitialize, then keeps running
 * the coroutine for the current mode (log shown, log hidden, stamp picker). Each mode polls its
 * buttons once per frame and breaks out after choosing the next mode. Text and stamps leave
 * through chatLogic.Send, and incoming messages come back through the OnNewMessage hook set in
 * SetupChat. ExecFinish sets m_IsFinish, which ends every loop, after which Execute releases the
 * atlases.
 */
namespace Samurai.App.Common {
	using System;
	using System.Collections;
	using UnityEngine;
	
	//========================================================================
	// チャットマネージャー
	//------------------------------------------------------------------------
	public class cChatManager {
		// モード
		private enum eChatMode {
			LogActive	= 0,
			LogInactive,
			StampInput,
		}
		/// <summary>
		/// Starts as LogInactive, so the first pass of Execute hides the log and shows the
		/// collapsed button bar.
		/// </summary>
		private cChatManager.eChatMode m_Mode = cChatManager.eChatMode.LogInactive;

		/// <summary>
		/// Replaced by SetupChat, and only the instance passed there gets the OnNewMessage hook in
		/// this class.
		/// </summary>
		private Chat.ChatClientLogic chatLogic = new Chat.ChatClientLogic();
		/// <summary>
		/// Prefix that marks a stamp message; a stamp is sent as this prefix plus its 1-based
		/// index, so list index 0 goes out as "STAMP\t1".
		/// </summary>
		private const string	stampMagic = "STAMP\t";

		//---------------------------
		// プライベート変数
		//---------------------------
		private cPrefabControllerCommonUIChat3Buttons m_UIChat3Buttons = null;
		private cPrefabControllerCommonUIChatLog m_UIChatLog = null;
		private cPrefabControllerCommonUIChatStampList m_UIChatStampList = null;
		private bool m_LogActive = false;
		private bool m_IsFinish = false;
		private aSceneController m_ParentScene = null;
		private Samurai.Network.cGameServer m_Server;
		/// <summary>
		/// The three most recent post times, oldest at index 0, shifted by SavePostTime; unused
		/// slots stay null until three posts have been made.
		/// </summary>
		private cTime[] m_PostTime = new cTime[3];
		private bool m_isPostLimit = false;

		public cChatManager() {
		}
		/**
		  * チャットロジックを設定
		 **/
		public void SetupChat( Chat.ChatClientLogic chatLogic ) {
			this.chatLogic = chatLogic;
			// Incoming messages are routed to addMessageOnUI, which updates the log and the
			// new-message preview.
			chatLogic.OnNewMessage = new Action<Chat.RpcDefine.ChatMessage>( addMessageOnUI );
		}
		/**
		  * チャットログ表示
		  * コルーチン
		 **/
		private IEnumerator ExecLogActive() {
			// チャットログを表示
			m_UIChatLog.Show( 0.0f );
			m_UIChatLog.RepositionItem();
			// チャットの設定
			while ( ! m_IsFinish ) {
				// Checked every frame before reading input, so an active post limit can lift after
				// its 6 seconds even while the user does nothing.
				ReleasePostLimit();
				string input = m_UIChat3Buttons.getInputText;
				// チャットボタンを押した時の処理
				if ( m_UIChat3Buttons.isPressChat == true ) {
					// The press flag is cleared before breaking so the next mode's loop does not
					// see the same press again.
					m_UIChat3Buttons.ResetButton();
					// In this mode the chat button collapses the log, so the next Execute pass
					// runs ExecLogInactive.
					m_Mode		= eChatMode.LogInactive;
					m_LogActive	= false;
					break;
				}
				// スタンプボタンを押した時の処理
				else if ( m_UIChat3Buttons.isPressStamp == true ) {
					// ボタンの判定を戻す
					m_UIChat3Buttons.ResetButton();

					m_Mode		= eChatMode.StampInput;
					break;
				}
				else if ( input != null ) {
					input = Utility.ReplacementIllegalString( input );
					// A non-null input means text was submitted; it is sanitised, sent, and then
					// counted towards the post limit.
					chatLogic.Send( input );
					SetUpPostLimit();
				}
				yield return null;
			}
			// Skipped when the loop ended because of ExecFinish, so only a button-driven exit
			// restores the collapsed buttons.
			if ( ! m_IsFinish ) {
				// ログ非アクティブ時のボタンを表示
				yield return cGameManager.StartCoroutine( m_UIChat3Buttons.InactiveNewLog() );
			}

		}
		/**
		  * チャットログ非表示
		 **/
		private IEnumerator ExecLogInactive() {
			// チャットログを非表示にする
			m_UIChatLog.Hide( 0.0f );
			m_UIChat3Buttons.ActiveNewLog();
			while ( ! m_IsFinish ) {
				ReleasePostLimit();
				string input = m_UIChat3Buttons.getInputText;
				// チャットボタンを押した時の処理
				if ( m_UIChat3Buttons.isPressChat == true ) {
					m_UIChat3Buttons.ResetButton();
					// The mirror of ExecLogActive: here the chat button opens the log and records
					// that in m_LogActive.
					m_Mode		= eChatMode.LogActive;
					m_LogActive	= true;
					break;
				}
				// スタンプボタンを押した時の処理
				else if ( m_UIChat3Buttons.isPressStamp == true ) {
					// ボタンの判定を戻す
					m_UIChat3Buttons.ResetButton();

					m_Mode		= eChatMode.StampInput;
					break;
				}
				else if ( input != null ) {
					input = Utility.ReplacementIllegalString( input );
					chatLogic.Send( input );
					SetUpPostLimit();
				}
				yield return null;
			}
			if ( ! m_IsFinish ) {
				// ログ非アクティブ時のボタンを表示
				yield return cGameManager.StartCoroutine( m_UIChat3Buttons.InactiveNewLog() );
			}
		}
		// スタンプ入力（表示）
		private IEnumerator ExecStampInput() {
			// スタンプリストを表示
			m_UIChatStampList.Show( 0.0f );
			m_UIChatStampList.RepositionItem();
			m_UIChatStampList.Recenter();
			// スタンプの設定
			int index = -1;
			// PressStamp gives -1 while nothing is pressed, otherwise the 0-based index of the
			// pressed stamp.
			while ( !m_IsFinish ) {
				// スタンプを押した時の処理
				index = m_UIChatStampList.PressStamp();
				// 何もされていなければ
				if ( index == -1 ) {
					// 閉じるボタンを押されているか？
					if ( m_UIChatStampList.isPressClose ) break;
				}
				// 押された時
				else {
					// The stamp index is sent 1-based after the prefix; pressing the third stamp
					// (index 2) sends the prefix followed by "3".
					chatLogic.Send( stampMagic + (index+1).ToString() );
					SetUpPostLimit();
					// 終わり
					break;
				}
				yield return null;
			}
			// The picker returns to whichever log mode was open before it, using m_LogActive,
			// which the stamp picker itself never changes.
			if ( ! m_IsFinish ) {
				// 状態を戻す
				if ( m_LogActive ) m_Mode = eChatMode.LogActive;
				else m_Mode = eChatMode.LogInactive;
				// パネルを非表示
				m_UIChatStampList.Hide( 0.0f );
			}
			if ( ! m_IsFinish ) {
				// ログ非アクティブ時のボタンを表示
				yield return cGameManager.StartCoroutine( m_UIChat3Buttons.InactiveNewLog() );
			}
		}


		/**
		  * 外側から呼び出す初期化メソッド（コルーチン）
		 **/
		public IEnumerator SetUp( aSceneController scene, bool is_battle= false ) {
			// Coroutines collected here run together in the loop at the end instead of one after
			// another.
			var CorList = new ArrayList();
			// 渡された親のSceneControllerを保存
			m_ParentScene = scene;

			// サーバーを保存
			m_Server = m_ParentScene.GameManager.ParamManager.GameServer;

			// UIを作成
			m_UIChat3Buttons = new cPrefabControllerCommonUIChat3Buttons( m_ParentScene );
			cCoroutine.Pool( m_UIChat3Buttons.Create( is_battle ), CorList );
			m_UIChatLog = new cPrefabControllerCommonUIChatLog( m_ParentScene );
			cCoroutine.Pool( m_UIChatLog.Create( is_battle ), CorList );
			// スタンプリスト
			{
				m_UIChatStampList = new cPrefabControllerCommonUIChatStampList( m_ParentScene );
				cCoroutine.Pool( createStampList(), CorList );
			}

			// くのいちアトラスはモブレベル
			for ( int i = 1; i < cKunoichiData.Count; i++ ) {
				eKunoichi id = (eKunoichi)i;
				cKunoichiData kuno_data = m_ParentScene.GameManager.ParamManager.getKunoichiData( id );
				if ( ! kuno_data.IsPublished ) continue;
				cCoroutine.Pool( kuno_data.loadThumbAtlas( false ), CorList );
			}

			// Yields one frame per pass while cCoroutine.Run reports that pooled work remains.
			while( cCoroutine.Run( CorList ) ) {
				yield return null;
			}
		}
		// スタンプリスト作成
		private IEnumerator createStampList() {
			// Items can only be created after Create finishes, so the two steps run in sequence
			// inside one pooled coroutine.
			yield return cGameManager.StartCoroutine( m_UIChatStampList.Create() );
			yield return cGameManager.StartCoroutine( m_UIChatStampList.CreateItem() );
		}
		/**
		 * チャットボタンを非表示
		**/
		public void HideChatButton() {
			m_UIChat3Buttons.HideButtonList();
		}
		/**
		 * アトラス解放
		**/
		private void ReleaseAtlas() {
			// アトラス解放
			m_UIChatLog.ReleaseAtlas();
			m_UIChatStampList.ReleaseAtlas();

			// くのいち用アトラス
			for ( int i = 1; i < cKunoichiData.Count; i++ ) {
				eKunoichi id = (eKunoichi)i;
				cKunoichiData kuno_data = m_ParentScene.GameManager.ParamManager.getKunoichiData( id );
				if ( ! kuno_data.IsPublished ) continue;
				kuno_data.releaseThumbAtlas();
			}
		}
		/**
		  * 外側から呼び出す実行メソッド（コルーチン）
		**/
		public IEnumerator Execute() {
			// すべての初期化処理が終わるまでWAIT
			while ( ! m_UIChat3Buttons.IsInitialize ) {
				// Execute must not drive the UI before all three prefabs finish the creation
				// started in SetUp.
				yield return null;
			};
			while ( ! m_UIChatLog.IsInitialize ) {
				yield return null;
			};
			while ( ! m_UIChatStampList.IsInitialize ) {
				yield return null;
			}
			// チャットボタンを表示
			m_UIChat3Buttons.Show( 0.0f );
			cGameManager.StartCoroutine( m_UIChat3Buttons.ExecShowText() );

			while ( ! m_IsFinish ) {
				// Each mode coroutine sets m_Mode before it returns, so this switch picks the next
				// mode on the following pass.
				switch( m_Mode ) {
				case eChatMode.LogActive :
					yield return cGameManager.StartCoroutine( ExecLogActive() );
					break;
				case eChatMode.LogInactive :
					yield return cGameManager.StartCoroutine( ExecLogInactive() );
					break;
				case eChatMode.StampInput :
					yield return cGameManager.StartCoroutine( ExecStampInput() );
					break;
				}
				// チャットボタンのログ表示切り替え
				m_UIChat3Buttons.ToggleChatButtonImage( m_LogActive );
				yield return null;
			}
			// アトラス解放
			ReleaseAtlas();
		}
		/**
		  * チャットを終了させる
		 **/
		public IEnumerator ExecFinish() {
			// チャットボタン終了
			yield return cGameManager.StartCoroutine( m_UIChat3Buttons.Exit() );
			m_UIChat3Buttons.Hide( 0.0f );
			// チャットログを非表示にする
			m_UIChatLog.Hide( 0.0f );
			// スタンプリストを非表示
			m_UIChatStampList.Hide( 0.0f );
			// Set last, after every panel is hidden; the running loops notice it on their next
			// frame and Execute then releases the atlases.
			m_IsFinish = true;
		}
		/**
		 * メッセージを受け取った時のアクション
		**/
		private void addMessageOnUI( Chat.RpcDefine.ChatMessage message ) {
			// Writes each received message to the debug log, showing null text fields as "(null)".
			Debug.Log( string.Join( " ", new string[] {
				message.DateTime.ToShortTimeString(),
				message.Id.ToString(),
				message.KunoichiId.ToString(),
				message.PlayerId ?? "(null)",
				message.DisplayName ?? "(null)",
				message.Message ?? "(null)"
			} ) );
			// スタンプかどうか
			bool isStamp = message.Message.StartsWith( stampMagic );
			// isStamp is decided before the prefix is stripped, so the UI gets only the stamp
			// number while still knowing it is a stamp.
			int id = 0;
			int.TryParse( message.Message, out id );
			// マジックワードは除いておく
			message.Message = message.Message.Replace( stampMagic, string.Empty );
		
			try {
				// The local player id is compared with the sender's so the log can mark the
				// player's own messages.
				string player_id = cGameManager.GetInstance().ParamManager.MultiplayFieldData.PlayerId;
				eKunoichi kunoichi = (eKunoichi)message.KunoichiId;
				// すでにログが表示されている状態なら
				if( m_LogActive ) {
					// ログテキストを書き換える
					m_UIChatLog.SetText( isStamp, message.Message, message.DateTime, message.DisplayName, message.PlayerId == player_id, kunoichi );
				}
				// まだ非表示なら
				else {
					// ログテキストを追加する
					m_UIChatLog.AddText( isStamp, message.Message, message.DateTime, message.DisplayName, message.PlayerId == player_id, kunoichi );

					// 初回のログ取得が完了していなければ新規ログを表示しない
					if( chatLogic.isPrevLogGet ) {
						// 新規ログを表示
						if ( isStamp ) {
							// The preview under the buttons appears only after
							// chatLogic.isPrevLogGet is set, so older messages loaded at start are
							// added to the log silently.
							m_UIChat3Buttons.AddStamp( message.DisplayName );
						}
						else {
							m_UIChat3Buttons.AddText( message.Message, message.DisplayName );
						}
					}
				}
			} catch ( Exception e ) {
				Debug.LogException( e );
			}

			// Runs even when updating the text threw, since the exception is caught and logged
			// above.
			m_UIChatLog.RepositionItem();
		}
		/**
		  * POST時刻を保存する
		**/
		public void SavePostTime() {
			// Post times use the server clock, so the limit does not depend on the device's clock.
			cTime now = new cTime( m_Server.Time );

			// 後ろにシフト
			m_PostTime[0] = m_PostTime[1];
			m_PostTime[1] = m_PostTime[2];
			// 最新のPOST時刻を格納
			m_PostTime[2] = now;
		}
		// POST制限できるかチェック
		private bool isPostLimit() {
			// No limit is possible until three posts have been recorded.
			if ( m_PostTime[0] == null || m_PostTime[2] == null ) return false;
			// Limits when the oldest and newest of the last three posts are under 6 seconds apart:
			// posts at 0, 2 and 5 seconds give 5 and set the limit, while posts at 0, 3 and 7 give
			// 7 and do not.
			return m_PostTime[0].diff( m_PostTime[2] ).TotalSeconds < 6;
		}
		// POST制限を解除できるかチェック
		private bool isReleasePostLimit() {
			cTime now = new cTime( m_Server.Time );

			if ( m_PostTime[0] == null ) return true;
			// The limit lifts once 6 seconds have passed since the oldest of the three stored
			// posts; if that oldest post was at second 0, it lifts at second 6.
			return m_PostTime[0].diff( now ).TotalSeconds >= 6;
		}
		// POST制限をセットする
		private void setPostLimit( bool limit ) {
			// UIのボタンの形を変更
			m_UIChat3Buttons.SetPostLimit( limit );
			// ONだったらPOST制限でOFFだったら無制限
			m_isPostLimit = limit;
		}
		// POST制限をかける
		private void SetUpPostLimit() {
			// 制限中だったら
			if ( m_isPostLimit ) return;
			// POST時刻を保存
			SavePostTime();
			// Post times are only recorded while no limit is active, because of the early return
			// above.
			if ( isPostLimit() ) setPostLimit( true );
		}

		// POST制限を解除する
		private void ReleasePostLimit() {
			// 制限されていなかったら
			if ( ! m_isPostLimit ) return;
			// Called every frame from the mode loops; it does nothing unless a limit is active.
			if ( isReleasePostLimit() ) setPostLimit( false );
		}

	}
}
