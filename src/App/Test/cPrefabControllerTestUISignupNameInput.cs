/*
 * Binds a name input field and a signup button from the instantiated prefab. It reports the typed
 * name and, for one frame, a release of the signup button. Awake finds both widgets by child name
 * and calls ShowInit, Start calls InitializeEnd, and Update recomputes pressSignup every frame. A
 * caller that sees pressSignup true can read nameInput in that same frame to get the text as it
 * was at the release.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Test
{
	//---------------------------------------------------------------------------
	/// <summary>
	/// サインアップテスト 名前入力Prefabコントローラ
	/// </summary>
	///---------------------------------------------------------------------------
	public class cPrefabControllerTestUISignupNameInput : aPrefabController
	{
		private UIInput				m_Input;			// 名前入力
		private cMbUIControlButton	m_SignupButton;		// サインアップ

		private bool	m_PressSignup;

		///---------------------------------------------------------------------------
		/// <summary>
		/// 入力された名前
		/// </summary>
		///---------------------------------------------------------------------------
		public string nameInput
		{
			// Returns the field's current text directly, with no trimming or checks, so it can be
			// empty.
			get { return m_Input.value; }
		}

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
		/// コンストラクタ
		/// </summary>
		///---------------------------------------------------------------------------
		public cPrefabControllerTestUISignupNameInput( aSceneController parentScene ) : base( parentScene )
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
			m_Input			= indexer.getGameObject( "Input" ).GetComponent<UIInput>();
			m_SignupButton	= indexer.getGameObject( "Signup" ).GetComponent<cMbUIControlButton>();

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
			// Cleared before the early returns, so the flag never stays true across frames and is
			// false until initialization ends.
			m_PressSignup = false;

			if( IsInitialize == false ) return;
			// Only IsPlaying suppresses the button after initialization; IsHide is not checked
			// here.
			if( IsPlaying == true ) return;

			m_PressSignup = ( m_SignupButton.State == eBtnState.Release );
		}
	}
}
