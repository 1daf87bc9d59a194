/*
 * Watches the two buttons of a signup test menu and reports, one frame at a time, whether signup
 * or account reset was released. Awake binds the buttons by child name and calls ShowInit, and
 * Start calls InitializeEnd. Update clears both flags every frame before testing the buttons
 * again, so a caller polling from its own loop sees each release once.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Test
{
	//---------------------------------------------------------------------------
	/// <summary>
	/// サインアップテスト メニューPrefabコントローラ
	/// ボタンは離したフレームだけ押下扱いになる。
	/// </summary>
	///---------------------------------------------------------------------------
	public class cPrefabControllerTestUISignupMenu : aPrefabController
	{
		private cMbUIControlButton	m_SignupButton;			// サインアップ（サインイン）
		private cMbUIControlButton	m_AccountResetButton;	// アカウントリセット

		/// <summary>
		/// Per-frame flags read through pressSignup and pressAccountReset; both stay false until
		/// InitializeEnd has run and while IsPlaying is true.
		/// </summary>
		private bool	m_PressSignup;
		private bool	m_PressAccountReset;

		///---------------------------------------------------------------------------
		/// <summary>
		/// サインアップボタン押下
		/// </summary>
		///---------------------------------------------------------------------------
		public bool pressSignup
		{
			get { return m_PressSignup; }
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// アカウントリセットボタン押下
		/// </summary>
		///---------------------------------------------------------------------------
		public bool pressAccountReset
		{
			get { return m_PressAccountReset; }
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		///---------------------------------------------------------------------------
		public cPrefabControllerTestUISignupMenu( aSceneController parentScene ) : base( parentScene )
		{
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 生成
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Awake()
		{
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_SignupButton			= indexer.getGameObject( "Signup" ).GetComponent<cMbUIControlButton>();
			m_AccountResetButton	= indexer.getGameObject( "AccountReset" ).GetComponent<cMbUIControlButton>();

			ShowInit();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 開始
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Start()
		{
			InitializeEnd();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 更新
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Update()
		{
			// Cleared before the early returns so a flag set in one frame cannot persist while the
			// menu is initializing or animating.
			m_PressSignup		= false;
			m_PressAccountReset	= false;

			if( IsInitialize == false ) return;
			// Only IsPlaying blocks input here; unlike the multiplay menus there is no IsHide
			// check.
			if( IsPlaying == true ) return;

			// The flags are computed independently rather than in an else-if chain, so both can be
			// true in the same frame.
			m_PressSignup		= ( m_SignupButton.State == eBtnState.Release );
			m_PressAccountReset	= ( m_AccountResetButton.State == eBtnState.Release );
		}
	}
}
