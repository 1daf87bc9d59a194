/*
 * Runs a debug sign-up flow. Load builds a menu UI and a name-input UI from two asset bundles and
 * caches the network manager. Exec then fades in, shows the menu and polls both UIs once per
 * frame. A sign-up press either signs in directly, when the manager already reports a sign-up, or
 * opens the name input, whose own press sends a sign-up request with the typed name. Either
 * request ends the loop, and the scene then fades out and moves to the title data download scene;
 * an account-reset press keeps the loop running.
 */
using System.Collections;
using Samurai.Network;
using UnityEngine;

namespace Samurai.App.Test
{
	//---------------------------------------------------------------------------
	/// <summary>
	/// サインアップテストメインシーン管理クラス
	/// </summary>
	///---------------------------------------------------------------------------
	public class cSceneControllerTestSignupMain : aSceneController
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// 遷移内容
		/// </summary>
		///---------------------------------------------------------------------------
		private cPrefabControllerTestUISignupMenu m_UIMenu;
		private cPrefabControllerTestUISignupNameInput m_UINameInput;

		private cNetworkManager m_nmng;

		///---------------------------------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Awake()
		{
			base.Awake();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 更新
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Update()
		{
			// The base per-frame update is skipped until the scene has been cleared to execute.
			if( ExecWait == false ) return;

			base.Update();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 読み込み
		/// </summary>
		///---------------------------------------------------------------------------
		public override IEnumerator Load()
		{
			while( LoadWait == false ) yield return null;

			// アセットバンドルのロード
			cAssetBundle ab;

			// Each bundle is only needed until its prefab is instantiated, so it is unloaded right
			// after, and the second bundle is requested only once the first is done.
			ab = ResourceManager.Load( "UI/Test/UISignupMenu" );
			while( ab.IsLoading == true ) yield return ab;

			// UIの初期参加
			m_UIMenu = new cPrefabControllerTestUISignupMenu( this );
			ResourceManager.InstantiatePrefabUI( ab.Object, m_UIMenu, eLayer.UI, "" );
			ab.Unload();


			// アセットバンドルのロード
			ab = ResourceManager.Load( "UI/Test/UISignupNameInput" );
			while( ab.IsLoading == true ) yield return ab;

			// UIの初期参加
			m_UINameInput = new cPrefabControllerTestUISignupNameInput( this );
			ResourceManager.InstantiatePrefabUI( ab.Object, m_UINameInput, eLayer.UI, "" );
			ab.Unload();


			// Cached before LoadEnd so that Exec can use it directly.
			m_nmng = cNetworkManager.GetInstance();

			LoadEnd();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 実行
		/// </summary>
		///---------------------------------------------------------------------------
		public override IEnumerator Exec()
		{
			while( ExecWait == false ) yield return null;
			while( m_UIMenu.IsInitialize == false ) yield return null;
			while( m_UINameInput.IsInitialize == false ) yield return null;

			GenericUI.FadeIn( 0.0f );// フェードインの開始
			while( GenericUI.IsFadePlaying == true ) yield return null;

			m_UIMenu.Show( 0.0f );// 初回表示開始
			while( IsFirstShowWait() == true ) yield return null;

			// Repeats once per frame until the scene is destroyed or a sign-in or sign-up request
			// has finished; if destruction ends the loop, the code below still fades out and
			// changes scene.
			while( IsDestroy == false )
			{
				// アプリ情報表示
				GameManager.AddDebugScreenText( "Game Server URL : " + cNetworkManager.GetInstance().gameURL );
				GameManager.AddDebugScreenText( "CDN  Server URL : " + cNetworkManager.GetInstance().cdnURL );
				GameManager.AddDebugScreenText( string.Empty );
				// The stored identifiers are read again on every pass, with an empty default when
				// nothing is stored under the key.
				GameManager.AddDebugScreenText( "UDID       : " + Security.cKeyChain.Get( "PLAYERPREFS_UUID", string.Empty ) );
				GameManager.AddDebugScreenText( "SECRET KEY : " + PlayerPrefs.GetString( "PLAYERPREFS_SECRET_KEY", string.Empty ) );
				GameManager.AddDebugScreenText( "DEVICE ID  : " + PlayerPrefs.GetString( "PLAYERPREFS_DEVICE_ID", string.Empty ) );
				GameManager.AddDebugScreenText( "NAME       : " + PlayerPrefs.GetString( "PLAYERPREFS_PLAYER_NAME", string.Empty ) );
				if( m_UIMenu.IsShow == true )
				{
					if( m_UIMenu.pressSignup == true )
					{
						m_UIMenu.Hide( 0.0f );
						// An account that already reports a sign-up skips the name input and signs
						// in; the break then leaves the loop and leads to the scene change.
						if( m_nmng.isSignup == true )
						{
							yield return Mb.StartCoroutine( m_nmng.RequestSignIn() );
							break;
						}
						else
						{
							// Without a sign-up, the name input is opened and is watched through
							// the else branch once the menu no longer reports itself as shown.
							m_UINameInput.Show( 0.0f );
						}
					}
					else if( m_UIMenu.pressAccountReset == true )
					{
						// The menu stays shown and the loop continues after the reset.
						m_nmng.AccountReset();
					}
				}
				else
				{
					if( m_UINameInput.IsShow == true &&
						m_UINameInput.pressSignup == true )
					{
						// The sign-up request with the typed name is awaited before the input is
						// hidden and the loop ends.
						yield return Mb.StartCoroutine( m_nmng.RequestSignUp( m_UINameInput.nameInput ) );
						m_UINameInput.Hide( 0.0f );
						break;
					}
				}
				yield return null;
			}

			// ロード終了待ち
			while( IsLastHideWait() == true ) yield return null;

			// IsLastHideWait always returns false here, so the fade-out starts as soon as the loop
			// ends.
			GenericUI.FadeOut( 0.0f );// フェードアウトの開始
			while( GenericUI.IsFadePlaying == true ) yield return null;

			// 次のシーンへ
			SceneManager.NextScene( "TitleDataDownloadMain" );
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 初回表示終了待ってるかどうか
		/// </summary>
		///---------------------------------------------------------------------------
		protected override bool IsFirstShowWait()
		{
			// No first-show animation is awaited, so Exec goes on right after showing the menu.
			return false;
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 最終非表示終了待ってるかどうか
		/// </summary>
		///---------------------------------------------------------------------------
		protected override bool IsLastHideWait()
		{
			return false;
		}
	}
}
