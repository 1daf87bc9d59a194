/*
 * Drives the options top screen. Load creates the top panel and the common control set from the
 * UI/Home and UI/Common bundles. Exec shows them, releases the binders, fades in and polls input
 * once per frame. Top-panel buttons either pick a destination scene and leave the loop, or run a
 * dialog coroutine in place and keep looping; the common controls provide the generic menu and a
 * return button. A credits view is created and destroyed inside the same loop, and while
 * m_UICredit is non-null the return button closes credits instead of leaving. After the loop the
 * screen fades out, hides the panels and queues the chosen scene with its load mode.
 */
using System.Collections;

using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.App.Title;


using Samurai.Sound;

using System.Collections.Generic;
using System;

namespace Samurai.App.Home
{
	public class cSceneControllerHomeOptionTop : aSceneController
	{
		private cPrefabControllerHomeUIOptionTop m_UITop;
		private cPrefabControllerHomeUIOptionTopCommon m_UICommon;
		/// <summary>
		/// Non-null only while the credits view is open; Exec's return handling tests it to decide
		/// what the return button does.
		/// </summary>
		private cPrefabControllerHomeUIOptionCredit m_UICredit;

		private cAssetBundleBinder m_Binder;				//!< アセットバンドルのバインドデータ
		private cAssetBundleBinder m_BinderCommon;				//!< アセットバンドルのバインドデータ

        /// <summary>
        /// Singleton fetched when the controller is constructed and opened by the FgGID button.
        /// </summary>
        FgGID fggid = FgGID.GetInstance();

        public cSceneControllerHomeOptionTop() : base() { }

		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			// The base update runs only once execution is allowed.
			if( ! this.ExecWait ) return;
			base.Update();
		}
		
		public override IEnumerator Load()
		{	
			GenericUI.ShowLoading(true);

			// アセットバンドルの読み込みが完了するのを待つ
			while( ! this.LoadWait ) yield return 0;

			m_Binder = ResourceManager.LoadBinder( "UI/Home", new string[] { "UIOptionCredit", "UIOptionTop", "UIOptionTopCommon" } );
			m_BinderCommon = ResourceManager.LoadBinder( "UI/Common", new string[] { "Background" } );
			// リソースの読み込みが完了するのを待つ
			while ( m_Binder.IsLoading ) yield return 0;
			while ( m_BinderCommon.IsLoading ) yield return 0;			

			m_UITop = new cPrefabControllerHomeUIOptionTop( this );
			yield return cGameManager.StartCoroutine( m_UITop.Create() );

			m_UICommon =  new cPrefabControllerHomeUIOptionTopCommon(this);
			yield return cGameManager.StartCoroutine( m_UICommon.Create() );
			
			GenericUI.ShowLoading(false);
			this.LoadEnd();
		}

        /// <summary>
        /// Reload refreshes only the top panel, keeps the prefabs built by Load, and reports
        /// loading finished at once.
        /// </summary>
        public override IEnumerator Reload()
        {
            m_UITop.reload();
            this.LoadEnd();
            yield break;
        }

		public override IEnumerator Exec()
		{
			// 実行処理準備が完了するのを待つ
			while( ! this.ExecWait ) yield return 0;
			while( ! m_UITop.IsInitialize ) yield return 0;
			while (!m_UICommon.IsInitialize) yield return 0;
			
			// コンポーネント作成完了

			// プロフィールを表示開始
			m_UITop.Show();
			m_UICommon.Show();

			// The destination mode defaults to Single; buttons that open their screen on top of
			// this one switch it to Additive.
			string NextScene = string.Empty;
			eSceneMode sceneMode = eSceneMode.Single;


			// ロード完了後に開放してもよいアセットバンドル
			if (m_Binder != null)
			{
				m_Binder.Release();
				m_Binder = null;
			}
			if (m_BinderCommon != null)
			{
				m_BinderCommon.Release();
				m_BinderCommon = null;
			}
			
			// フレームの表示開始が完了するのを待つ
			// プロフィールの表示開始が完了するのを待つ
			while( IsFirstShowWait() ) yield return 0;

			// フェードイン開始
			GenericUI.FadeIn();

			// Each frame checks input in priority order: a top-panel button first, then the menu,
			// then the return button. Leaving with break carries the current NextScene and
			// sceneMode to the transition below.
			while( ! IsDestroy )
			{


				// タッチチェック

				if (m_UITop.isPressed)
				{
					// isBreak starts true so that scene-choosing cases end the loop. Dialog-style
					// cases clear it, and the loop continues on the same screen.
					bool isBreak = true;
					switch (m_UITop.PressedButton)
					{
						case cPrefabControllerHomeUIOptionTop.Button.Profile:
							NextScene = "HomePlayerProfile";
							sceneMode = eSceneMode.Additive;
							break;
						case cPrefabControllerHomeUIOptionTop.Button.Help:
							NextScene = "CommonHelp";
							sceneMode = eSceneMode.Additive;
							break;
						case cPrefabControllerHomeUIOptionTop.Button.Friend:
							NextScene = "HomeFriendList";
							sceneMode = eSceneMode.Additive;
							break;
                        // Catalog leaves sceneMode at Single, unlike the other scene buttons,
                        // which set Additive.
                        case cPrefabControllerHomeUIOptionTop.Button.Catalog:
							NextScene = "HomeCatalog";
                            break;
						case cPrefabControllerHomeUIOptionTop.Button.Settings:
							NextScene = "HomeSettings";
							sceneMode = eSceneMode.Additive;
							break;
						case cPrefabControllerHomeUIOptionTop.Button.Migration:
							NextScene = "HomeMigrate";
							sceneMode = eSceneMode.Additive;
							break;
						case cPrefabControllerHomeUIOptionTop.Button.PurchaseLogDlg:
							yield return cGameManager.StartCoroutine( executeGem() );
							isBreak = false;
							break;
						case cPrefabControllerHomeUIOptionTop.Button.TermsOfUseDlg:
							yield return cGameManager.StartCoroutine( cPrefabControllerTitleUIDialog.TermsOfUse(this) );
							isBreak = false;
							break;	
						case cPrefabControllerHomeUIOptionTop.Button.PrivacyPolicyDlg:
							yield return cGameManager.StartCoroutine( executePrivacyPolicy() );
							isBreak = false;
							break;	
						case cPrefabControllerHomeUIOptionTop.Button.SCTLegalNoticeDlg:
							yield return cGameManager.StartCoroutine( executeLegalSCT() );
							isBreak = false;
							break;	
						case cPrefabControllerHomeUIOptionTop.Button.SOFLegalNoticeDlg:
							yield return cGameManager.StartCoroutine( executeLegalSOF() );
							isBreak = false;
							break;	
						case cPrefabControllerHomeUIOptionTop.Button.Copyright:
							yield return cGameManager.StartCoroutine( executeCopyRight() );
							isBreak = false;
							break;
						case cPrefabControllerHomeUIOptionTop.Button.Credits:
							yield return cGameManager.StartCoroutine( ShowCredit() );
							isBreak = false;
							break;
						case cPrefabControllerHomeUIOptionTop.Button.Lisence:
							yield return cGameManager.StartCoroutine( executeLisence() );
							isBreak = false;
							break;
							case cPrefabControllerHomeUIOptionTop.Button.Achieves:
								// The GameCenter instance is tested through its bool conversion
								// before use; when the test fails, the press has no effect beyond
								// keeping the loop running.
								cMbGameCenter gameCenter1 = cMbGameCenter.GetInstance();
								if(gameCenter1){
									gameCenter1.ShowAchivementsUI();
								}
								isBreak = false;
								break;
							case cPrefabControllerHomeUIOptionTop.Button.LeaderBoard:
								cMbGameCenter gameCenter2 = cMbGameCenter.GetInstance();
								if(gameCenter2){
									gameCenter2.ShowLeaderboardUI();
								}
								isBreak = false;
								break;
							case cPrefabControllerHomeUIOptionTop.Button.Lobi:
								yield return null;
								cLobiCommunityBridge.officialCommunityHandler();
								isBreak = false;
								break;
						case cPrefabControllerHomeUIOptionTop.Button.OfficialSite:
							yield return null;
							// Opens the URL stored under the WWW_Official text key through Unity's
							// Application.OpenURL.
							UnityEngine.Application.OpenURL( Text.Get("WWW_Official") );
							isBreak = false;
							break;
						case cPrefabControllerHomeUIOptionTop.Button.FgGID:
							yield return null;
							yield return cGameManager.StartCoroutine( fggid.Open());
						    isBreak = false;
						    break;
						case cPrefabControllerHomeUIOptionTop.Button.FetchDLC:
                            // The dialog callback writes the user's answer into this local. The
                            // loop below waits until the dialog closes before the answer is read.
                            var fetchDLCOK = false;
						    
							dYesNoDialogSubmitProcess FetchDLCOKCallBack = delegate(bool a)
							{
                                fetchDLCOK = a;
							};
							
							
							GenericUI.ShowOkCancelDialog( Text.Get("OptionTopFetchDLC1"), Text.Get("OptionTopFetchDLC2"), FetchDLCOKCallBack);
							while ( GenericUI.IsShowDialog ) yield return 0;
							
							// Confirming moves to TitleDataDownloadMain in Single mode; cancelling
							// keeps the options screen.
							if(fetchDLCOK){
                                NextScene = "TitleDataDownloadMain";	
							}else{
								isBreak = false;
							}
							
							break;
						default:
							// Buttons with no case do nothing and keep the loop running.
							isBreak = false;
							break;
					}

					if( isBreak ) break;
				}else if( m_UICommon.PressMenu() )
				{
					// NextScene is taken from the common controls only when it is non-empty;
					// otherwise the screen stays.
					yield return cGameManager.StartCoroutine(m_UICommon.executeMenu());
					if (m_UICommon.NextScene != string.Empty)
					{
						NextScene = m_UICommon.NextScene;
						break;
					}
				}else if( m_UICommon.PressReturn() )
				{
					// While credits are shown, the return button closes them; otherwise it leaves
					// for HomeMain.
					if( m_UICredit != null )
					{
						yield return cGameManager.StartCoroutine( HideCredit() );
					}else
					{
						NextScene = "HomeMain";
						break;
					}
				}

				// Cleared after every frame's check so that a single press is handled once.
				m_UITop.resetButton();
				
				yield return 0;
			}

			// フェードアウト開始
			GenericUI.FadeOut();

			// フェードアウト開始が終了するのを待つ
			while( GenericUI.IsFadePlaying ) yield return 0;

			// プロフィールの表示終了処理
			m_UITop.Hide();
			m_UICommon.Hide();
	
			// プロフィールの表示終了処理が完了するのを待つ
			// フレームの表示終了処理が完了するのを待つ
			while( IsLastHideWait() ) yield return 0;

			// 次のシーンを予約する
			SceneManager.NextScene( NextScene ,sceneMode);
		}
		
		// フレームの表示開始完了待ち
		// プロフィールの表示開始完了待ちは必要ない
		// 下からのポップアップ中だけ必要
		protected override bool IsFirstShowWait(){ return false; }
		
		// フレームの表示終了完了待ち
		// プロフィールの表示終了完了待ちは必要ない
		// 下からのポップアップ中だけ必要
		protected override bool IsLastHideWait(){ return false; }








		/// <summary>
		/// A new gem shop controller is created behind the loading indicator, and its RunLegalSCT
		/// coroutine then runs until it ends.
		/// </summary>
		private IEnumerator executeLegalSCT()
		{		
			cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
			GenericUI.ShowLoading(true);
			SoundManager.PlaySE("se009");
			yield return cGameManager.StartCoroutine( GemShop.create() );
			GenericUI.ShowLoading(false);
			yield return cGameManager.StartCoroutine( GemShop.RunLegalSCT() );
		}

		
		/// <summary>
		/// Same sequence as executeLegalSCT, but runs RunLegalSOF instead.
		/// </summary>
		private IEnumerator executeLegalSOF()
		{		
			cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
			GenericUI.ShowLoading(true);
			SoundManager.PlaySE("se009");
			yield return cGameManager.StartCoroutine( GemShop.create() );
			GenericUI.ShowLoading(false);
			yield return cGameManager.StartCoroutine( GemShop.RunLegalSOF() );
		}

		/// <summary>
		/// A failed web text load leaves the dialog body empty. The web text object is released
		/// before the dialog opens, because only its text string is used afterward.
		/// </summary>
		private IEnumerator executeCopyRight()
		{
			string webtxtstr = string.Empty;
			cWebText webtxt = ResourceManager.LoadWebText( Text.Get("WebText3") );
			while( webtxt.IsLoading ) yield return 0;
			if( webtxt.Success )
				webtxtstr = webtxt.text;
			webtxt.Release();
			SoundManager.PlaySE("se009");
			GenericUI.ShowTextDialog( Text.Get("OptionCopyRightTitle"), webtxtstr, true );
			while( GenericUI.IsShowDialog ) yield return 0;
		}

		/// <summary>
		/// Same flow as executeCopyRight, using the WebText4 source and the privacy title.
		/// </summary>
		private IEnumerator executePrivacyPolicy()
		{
			string webtxtstr = string.Empty;
			cWebText webtxt = ResourceManager.LoadWebText( Text.Get("WebText4") );
			while( webtxt.IsLoading ) yield return 0;
			if( webtxt.Success )
				webtxtstr = webtxt.text;
			webtxt.Release();
			SoundManager.PlaySE("se009");
			GenericUI.ShowTextDialog( Text.Get("OptionPrivacyTitle"), webtxtstr, true );
			while( GenericUI.IsShowDialog ) yield return 0;
		}
		
		/// <summary>
		/// FreeGem is subtracted from the total Gem count to get the non-free count. For example,
		/// Gem 120 and FreeGem 20 give 100, passed to the format as {0}, with 20 as {1}.
		/// </summary>
		private IEnumerator executeGem()
		{
			int gem1 = GameManager.ParamManager.Player.FreeGem;
			int gem2 = GameManager.ParamManager.Player.Gem - gem1;
			string str_message_j = Text.Get("OptionGemText1");
			string str_message = String.Format( str_message_j, gem2, gem1 );
			str_message += "\n" + Text.Get("OptionGemText2");

			GenericUI.ShowCloseDialog( Text.Get("OptionGemTitle"), str_message );
			while( GenericUI.IsShowDialog ) yield return 0;
		}

		/// <summary>
		/// The top panel is hidden under a fade-out and the credit text is fetched, staying empty
		/// on failure. The common controls then switch to credit mode, and a new credit panel is
		/// created, filled and shown before fading back in.
		/// </summary>
		private IEnumerator ShowCredit() // クレジットを表示する
		{
			// フェードアウト開始
			GenericUI.FadeOut();

			// フェードアウト開始が終了するのを待つ
			while( GenericUI.IsFadePlaying ) yield return 0;

			// プロフィールの表示終了処理
			m_UITop.Hide();

			string webtxtstr = string.Empty;
			cWebText webtxt = ResourceManager.LoadWebText( Text.Get("WebText5") );
			while( webtxt.IsLoading ) yield return 0;
			if( webtxt.Success )
				webtxtstr = webtxt.text;
			webtxt.Release();

			// プロフィールをモーダルモードへ変更（戻るボタン以外を押せないようにする）
			m_UICommon.changeToCredit();

			m_UICredit = new cPrefabControllerHomeUIOptionCredit( this );
			yield return cGameManager.StartCoroutine( m_UICredit.Create() );

			while( ! m_UICredit.IsInitialize ) yield return 0;
			m_UICredit.SetText(webtxtstr);
			m_UICredit.Show();

			// フェードイン開始
			GenericUI.FadeIn();
		}

		/// <summary>
		/// Reverses ShowCredit. It destroys the credit panel and clears m_UICredit, which sends the
		/// return button back to leaving the screen, then restores the common controls and the top
		/// panel.
		/// </summary>
		private IEnumerator HideCredit() // クレジット画面を非表示にし、通常モードに戻る。
		{
			// フェードアウト開始
			GenericUI.FadeOut();

			// フェードアウト開始が終了するのを待つ
			while( GenericUI.IsFadePlaying ) yield return 0;

			m_UICredit.Destroy();
			m_UICredit = null;
			// プロフィールを通常モードへ戻す
			m_UICommon.changeToDefault();
			// 表示再開
			m_UITop.Show();

			// フェードイン開始
			GenericUI.FadeIn();
		}

		/// <summary>
		/// Shows the text under the Lisence_Android key in a dialog and waits for the dialog to
		/// close.
		/// </summary>
		private IEnumerator executeLisence()
		{
			string lisencestr;
			lisencestr = Text.Get("Lisence_Android");
			GenericUI.ShowTextDialog( Text.Get("OptionLisence"), lisencestr, true );
			while( GenericUI.IsShowDialog ) yield return 0;
			
		}
	}
}
