/*
 * Runs the title screen: it loads and starts the title BGM, fades in, then loops a phase machine
 * until a phase sets Exit. Update turns each button's Release state and the back button into
 * per-frame flags, and the Main phase reads them after yielding a frame, moving to terms and
 * sign-up, sign-in, account migration or data clearing. Exit tells the owning scene whether the
 * player chose to quit, and the name input and dialog controllers must be assigned through their
 * properties before execute runs. After the loop it stops and releases the BGM, fades out, hides
 * the panel and destroys the title effect.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;
using Samurai.Sound;
using Samurai.UI;

namespace Samurai.App.Title {
	/// <summary>
	/// メイン
	/// </summary>
	public class cPrefabControllerTitleUIMain : aPrefabController {
		private cNetworkManager m_Network;
		private const string BgmName = "BGM_0001";
		private const string BgmSkipName = "BGM_0001_NoDelay";
		/// <summary>
		/// A migration code is sent to the server only when it has exactly this many characters;
		/// any other length is reported as a failure without a request.
		/// </summary>
		private const int InheritCodeLength = 8;
		private const string PlayerIDKey = "PLAYER_ID";
		private readonly FgGID fggid = FgGID.GetInstance();

		/// <summary>
		/// Main polls input; Clear and Migrate always return to Main; Commit goes to SingIn when
		/// terms are accepted or not needed; SingIn and a confirmed quit go to Exit, which ends the
		/// loop in execute.
		/// </summary>
		enum ePhase {
			Main,		// メイン
			Commit,		// フェイトクロニクル参加
			SingIn,		// サインイン
			Migrate,	// 引き継ぎ
			Clear,		// データ消去
			Exit,		// 終了
		}

		/// <summary>
		/// Set only when a migration succeeds; read in the SingIn phase to re-initialize the game
		/// server and reload local notification and option data after sign-in.
		/// </summary>
		private bool m_MigrateFlag;
		
		private UIButton m_FgGIDUIButton;
		private cMbUIControlButton m_FgGIDButton;
		private cMbUIControlButton m_StartButton;
		private cMbUIControlButton m_ClearButton;
		private cMbUIControlButton m_InheritButton;

		// プッシュ履歴
		private bool	m_FgGIDTap;
		private bool	m_StartTap;
		private bool	m_ClearTap;
		private bool	m_InheritTap;

		private UILabel m_Version;
		
		private ePhase	m_Phase;
		private bool	m_RequestExit;
		private bool	m_Exit;
		
		private cTitleEffectController	m_EffectController;

		private GameObject		m_Collider;

		//----------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene"></param>
		public cPrefabControllerTitleUIMain(aSceneController parentScene) : base(parentScene) {
			m_Network   = cNetworkManager.GetInstance();
		}

		private cPrefabControllerTitleUINameInput	m_UINameInput;
		
		public cPrefabControllerTitleUINameInput UINameInput {
			set { m_UINameInput = value; }
			get { return m_UINameInput; }
		}
		
		private cPrefabControllerTitleUIDialog	m_UIDialog;
		
		public cPrefabControllerTitleUIDialog UIDialog {
			set { m_UIDialog = value; }
			get { return m_UIDialog; }
		}

		public bool Exit {
			get { return m_Exit; }
			set { m_Exit = value; }
		}
		
		//====================================================================================================
		//
		//
		//	パブリック関数
		//
		//
		//====================================================================================================
		//----------------------------------------------------------------------
		/// <summary>
		/// 実行
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator execute() {
			while (!IsInitialize) {
				yield return null;
			}
			
			// Button visibility and sprite are set from the FgGID status before the panel is
			// shown.
			fggidSetup();
			yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(BgmName));
			
			SoundManager.PlayBGM(BgmName, true);

			Show();

			// フェードイン
			GenericUI.FadeIn();

			m_Phase = ePhase.Main;
			// Clears any previous quit result and back-button request before the loop starts.
			m_Exit = m_RequestExit = false;
			
			// Records that the title effect was already skipped, so the skip sounds and EffectSkip
			// run only on the first Start tap during the animation; it is never reset.
			bool skipTap = false;
			while (m_Phase!= ePhase.Exit) {
					
				switch (m_Phase) {
					// メイン
					case ePhase.Main:
						// Yielding first lets Update refresh the tap flags for this frame; the
						// checks below act on one flag per pass, in the order inherit, clear,
						// FgGID, start, back.
						yield return null;
						
						// 引き継ぎ
						if (m_InheritTap) {
							m_Phase = ePhase.Migrate;
							break;
						}
							
						// データ削除
						if (m_ClearTap) {
							m_Phase = ePhase.Clear;
							break;
						}
						
						// FgGの引き継ぎ
						if(m_FgGIDTap){
							yield return null;
							// The phase stays Main, so after the FgGID screen closes the loop
							// resumes polling.
							yield return cGameManager.StartCoroutine(fggid.Open());
							break;
						}

						// ゲームスタート
						if (m_StartTap) {
							// While the effect animation plays, a Start tap skips it instead of
							// starting; only a tap after the animation has finished enters Commit.
							if(m_EffectController.IsAnimation()){
								if(!skipTap){
									cSoundManager.GetInstance().PlaySE("se1015_stop");
									SoundManager.PlayBGM(BgmSkipName, false);
									cSoundManager.GetInstance().PlaySE("kunoichi_title_0005_R");
									m_EffectController.EffectSkip();
								}
								skipTap = true;
							} else {
								cSoundManager.GetInstance().PlaySE(ePermanentlySE.se013_TitleTap);
								// The collider is activated when leaving Main for Commit and
								// deactivated again if the terms are declined.
								CSTransform.SetSafeActive(m_Collider, true);
								m_Phase = ePhase.Commit;
							}
							break;
						}
						
						// 終了
						if (m_RequestExit) {
							bool ok = false;
							// The callback stores the choice; the loop below waits until the
							// dialog closes before reading it, so ok stays false unless Yes was
							// picked.
							GenericUI.ShowYesNoDialog(Text.Get("TitleExitTitle"), Text.Get("TitleExitMain"), (yes) =>{
								ok = yes;
								return;
							});
							while (GenericUI.IsShowDialog) {
								yield return null;
							}
							
							if (ok) {
								m_Exit = true;
								m_Phase = ePhase.Exit;
								break;
							} else {
								m_Exit = false;
							}
						}
						break;
					
					// 製品版で開始
					case ePhase.Commit:
						// Terms are shown when the server flags them or the player has no account
						// yet; an existing account with no terms flag goes straight to sign-in.
						if (m_Network.isTerms || !m_Network.isSignup) {
							yield return cGameManager.StartCoroutine(m_UIDialog.execute(cPrefabControllerTitleUIDialog.eType.Terms));
							if (m_UIDialog.Result) {
								// Only a new player enters a name and signs up; an existing player
								// who accepted updated terms goes straight to sign-in.
								if (!m_Network.isSignup) {
									// 名前入力
									yield return cGameManager.StartCoroutine(m_UINameInput.execute());
									
									// サインアップ
									GenericUI.ShowLoading(true);
									yield return cGameManager.StartCoroutine(m_Network.RequestSignUp(m_UINameInput.Name));
									GenericUI.ShowLoading(false);
									cLocalNotification.clearAll();
								}
								
								m_Phase = ePhase.SingIn;
							}
							else {
								// Declining shows a second terms dialog and returns to Main.
								yield return cGameManager.StartCoroutine(m_UIDialog.execute(cPrefabControllerTitleUIDialog.eType.Terms2));
								m_Phase = ePhase.Main;
								CSTransform.SetSafeActive(m_Collider, false);
							}
						}
						else {
							m_Phase = ePhase.SingIn;
						}
						break;

					// サインイン
					case ePhase.SingIn:
						GenericUI.ShowLoading(true);
						// Sign-in always finishes the loop with m_Exit false, which the scene
						// controller treats as continuing rather than quitting.
						yield return cGameManager.StartCoroutine(m_Network.RequestSignIn());
						if (m_MigrateFlag) {
							cGameServer gameServer = GameManager.ParamManager.GameServer;

							gameServer.initialize();

							//ローカル保存などをRAM上に復元（特に設定情報）
							yield return cGameManager.StartCoroutine(gameServer.getLocalNotification());
							yield return cGameManager.StartCoroutine(gameServer.getOptionParam());
						}
						GenericUI.ShowLoading(false);
						m_Phase = ePhase.Exit;

						break;

					// 引き継ぎ
					case ePhase.Migrate:
						// 注意
						yield return cGameManager.StartCoroutine(m_UIDialog.execute(cPrefabControllerTitleUIDialog.eType.Inherit));
						if (m_UIDialog.Result) {
							// 選択
							yield return cGameManager.StartCoroutine(m_UIDialog.execute(cPrefabControllerTitleUIDialog.eType.InheritSelect));
							if(m_UIDialog.CodeInheritTap){
								// 引き継ぎコード入力
								yield return cGameManager.StartCoroutine(m_UIDialog.execute(cPrefabControllerTitleUIDialog.eType.InheritInput));
								if (m_UIDialog.Result) {
									// Example: an 8-character code goes to RequestMigrate and its
									// Result decides the outcome; a 7-character code gives false
									// directly.
									bool result = (m_UIDialog.Code.Length == InheritCodeLength);
									if (result) {
										// 引き継ぎ開始
										yield return cGameManager.StartCoroutine(m_Network.RequestMigrate(m_UIDialog.Code));
										result = m_Network.Result;
									}
									
									yield return cGameManager.StartCoroutine(ExecMigrateResult(result));
								}
							}else if(m_UIDialog.FgGInheritTap){
								// FgGの引き継ぎ
								yield return cGameManager.StartCoroutine(m_UIDialog.execute(cPrefabControllerTitleUIDialog.eType.FgGInheritInput));
								
								if (m_UIDialog.Result) {
									// 引き継ぎ開始
									yield return cGameManager.StartCoroutine(m_Network.RequestFgGIDMigrate(m_UIDialog.MailAddress,m_UIDialog.Password));
									yield return cGameManager.StartCoroutine(ExecMigrateResult(m_Network.Result));
								}
							}
						}
						// Every migration path, including cancelled dialogs and failures, returns
						// to Main, so the player still starts the game through Start.
						m_Phase = ePhase.Main;
						break;

					// データ消去
					case ePhase.Clear:
						yield return cGameManager.StartCoroutine(m_UIDialog.execute(cPrefabControllerTitleUIDialog.eType.Clear));
						// The caches and documents are removed only after the player confirms,
						// followed by a completion dialog.
						if (m_UIDialog.Result) {
							//キャッシュ削除
							cResourceManager.CleanCache();

							//UnityEngine.Cachingクリーン
							cResourceManager.CleanUnityCache();

							//ドキュメント削除
							cResourceManager.CleanDocuments();
							
							// 消去完了
							yield return cGameManager.StartCoroutine(m_UIDialog.execute(cPrefabControllerTitleUIDialog.eType.Clear2));
						}
						m_Phase = ePhase.Main;
						break;
				}
			}

			// BGM 停止
			SoundManager.StopBGM();

			// フェイド
			GenericUI.FadeOut();
			while (GenericUI.IsFadePlaying) {
				yield return null;
			}

			Hide();

			// Waits for the BGM still playing to finish before its cue sheet is released.
			if(SoundManager.IsPlayLastBGM){
				while(SoundManager.IsPlayLastBGM){
					yield return null;
				}
			}
			SoundManager.ReleaseCueSheet(BgmName);
			m_EffectController.Destroy();
			yield return cGameManager.StartCoroutine(SoundManager.initializeRegister());
		}
		
		//----------------------------------------------------------------------
		/// <summary>
		/// 生成
		/// </summary>
		public override void Awake() {
			Samurai.UI.cMbUIControlIndexer cUIControlIndexer = gameObject.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_FgGIDButton = cUIControlIndexer.getGameObject("FgGIDButton").GetComponent<Samurai.UI.cMbUIControlButton>();
			m_FgGIDUIButton = m_FgGIDButton.GetComponent<UIButton>();
			m_StartButton   = cUIControlIndexer.getGameObject("StartButton").GetComponent<Samurai.UI.cMbUIControlButton>();
			m_ClearButton   = cUIControlIndexer.getGameObject("ClearButton").GetComponent<Samurai.UI.cMbUIControlButton>();
			m_InheritButton = cUIControlIndexer.getGameObject("InheritButton").GetComponent<Samurai.UI.cMbUIControlButton>();

			m_EffectController = cUIControlIndexer.getGameObject("EffectRoot").GetComponent<cTitleEffectController>();

			m_Collider = cUIControlIndexer.getGameObject("Collider");
			CSTransform.SetSafeActive(m_Collider, false);
			
			m_Version   = cUIControlIndexer.getGameObject("Version").GetComponent<UILabel>();
			m_Version.text = string.Format(Text.Get("TitleVersion"), m_Network.BundleVersion);

			ShowInit();
		}
		
		//----------------------------------------------------------------------
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start() {
			InitializeEnd();
		}
		
		//----------------------------------------------------------------------
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update() {
			if (!IsInitialize) return; 
			if (IsPlaying) return;

			// Each flag is true only on a frame whose button state is Release, and none are
			// refreshed while IsPlaying is true.
			m_FgGIDTap	     = (m_FgGIDButton.State == eBtnState.Release);
			m_StartTap       = (m_StartButton.State == eBtnState.Release);
			m_ClearTap       = (m_ClearButton.State == eBtnState.Release);
			m_InheritTap     = (m_InheritButton.State == eBtnState.Release);
			// The back button feeds the quit confirmation in the Main phase.
			m_RequestExit    = BackButton;
		}
		
		/// <summary>
		/// Hide deactivates the button; Tie and Untie activate it with the linked or unlinked
		/// sprite; any other status is only logged as an error.
		/// </summary>
		private void fggidSetup(){
			FgGIDStatus status = fggid.Status();
			switch(status){
			case FgGIDStatus.Hide:
				CSTransform.SetSafeActive(m_FgGIDUIButton.gameObject, false);
				break;
			case FgGIDStatus.Tie:
				CSTransform.SetSafeActive(m_FgGIDUIButton.gameObject, true);
				m_FgGIDUIButton.normalSprite = "btn_fgid_linked";
				break;
			case FgGIDStatus.Untie:
				CSTransform.SetSafeActive(m_FgGIDUIButton.gameObject, true);
				m_FgGIDUIButton.normalSprite = "btn_fgid_unlinked";
				break;
			default:
				Debug.LogError("invalid route fggidSetup");
				break;
			}
		}

		private void playeridSetup(){
		}
		//====================================================================================================
		//
		//
		//	プライベート関数
		//
		//
		//====================================================================================================
		//----------------------------------------------------------------------
		/// <summary>
		/// 引き継ぎ結果実行
		/// </summary>
		/// <param name="result"></param>
		/// <returns></returns>
		private IEnumerator ExecMigrateResult(bool result) {
			// 引き継ぎ結果
			if (result) {
				// On success the flag for sign-in is set and the locally held tutorial, state,
				// present box, field and PvP result data are cleared around the success dialog; on
				// failure only the failure dialog is shown.
				m_MigrateFlag = true;

				// ローカル
				cTutorialTable.clear();
				cNewState.Delete();
				cPresentBox.Delete();
				cFieldData.DeleteLocalStrage(true);
				cFieldData.DeleteLocalStrageForMultiplay();

				GenericUI.ShowCommonDialog(Text.Get("TitleInheritResultTitle"), Text.Get("TitleInheritSuccess"), 3, false);
				cPvPResultData.DeleteCache();
			}
			else {
				GenericUI.ShowCommonDialog(Text.Get("TitleInheritResultTitle"), Text.Get("TitleInheritFailure"), 3, false);
			}
			
			// The coroutine ends only after the result dialog closes, so the Migrate phase does
			// not move on early.
			while (GenericUI.IsShowDialog) {
				yield return null;
			}
		}
	}
}
