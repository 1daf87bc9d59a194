/*
 * Provides the shared frame of the option screens: a title sprite, a menu button and a return
 * button. Create loads them from one bundle, together with a separate common background controller
 * that Show and Hide drive alongside the frame. Update keeps press flags that turn on when a
 * button is released and turn off when it returns to Init, and callers poll them through PressMenu
 * and PressReturn. executeMenu opens the generic menu and waits until the menu closes or names a
 * scene to move to, which NextScene then exposes. The changeTo methods only swap the title sprite.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIOptionTopCommon : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		
		private cMbUIControlButton m_MenuButton;
		private bool m_PressMenu;
		
		private cMbUIControlButton m_ReturnButton;
		private bool m_PressReturn;
		
		
		private UISprite m_Title;
		private string m_NextScene;

		/// <summary>
		/// Assigned in Create, so Show and Hide must not run before Create has finished.
		/// </summary>
		private cPrefabControllerCommonBackground m_UIBackground;
		
		public cPrefabControllerHomeUIOptionTopCommon(aSceneController parentScene)
			:base(parentScene)
		{
			
		}

		public string NextScene
		{
			get { return m_NextScene;}
		}

        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab   = rm.Load("UI/Home/UIOptionTopCommon", false);
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload(false);

            // 背景を作成する.
            m_UIBackground = new cPrefabControllerCommonBackground(ParentScene);
            // Reuses ab for the second bundle; the first was already unloaded above.
            ab = rm.Load("UI/Common/Background", false);
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, m_UIBackground, eLayer.UI);
            ab.Unload(false);
        }
		
        public bool PressMenu()
        {
			return m_PressMenu;
        }
		
        public bool PressReturn()
        {
			// The back button also counts as a return press.
			return m_PressReturn || BackButton;
        }

		public override void Awake()
        {
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			
			m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>("MenuButton");
			m_ReturnButton = m_Indexer.getUIController<cMbUIControlButton>("ReturnButton");
			
			m_Title = m_Indexer.getComponent<UISprite>("Title");
			
			ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        } 
		
        public override void Update()
        {
			// 初期化前なら何もしない.
			if( !IsInitialize ) return;
			
			// 画面切り替えポップアップで何もしない.
			if( IsPlaying ) return;
			
            // A flag set on Release is kept while the button passes through other states and is
            // cleared only once the button reports Init.
            if (m_MenuButton.State == eBtnState.Release )
            {
				m_PressMenu = true;
            }
			
			if (m_MenuButton.State == eBtnState.Init)
			{
				m_PressMenu = false;
			}
			
            if (m_ReturnButton.State == eBtnState.Release )
            {
				m_PressReturn = true;
            }
			
			if (m_ReturnButton.State == eBtnState.Init)
			{
				m_PressReturn = false;
			}
        }

		public override void Show(float delay = 0.0f)
		{
			base.Show(delay);
			// The background gets the same delay so both appear together.
			m_UIBackground.Show(delay);
		}
		
		public override void Hide(float delay = 0.0f)
		{
			base.Hide(delay);
			m_UIBackground.Hide(delay);
		}
	
		/// <summary>
		/// 設置画面用（設置）、ロゴ変えます。
		/// </summary>
		public void changeToSettings()
		{
			m_Title.spriteName = "mnop_title05";
		}
		
		/// <summary>
		/// 設置画面用（引継ぎ）、ロゴ変えます。
		/// </summary>
		public void changeToMigrare()
		{
			m_Title.spriteName = "mnop_title02";
		}
		
		/// <summary>
		/// 設置画面用（クレジット）、ロゴ変えます。
		/// </summary>
		public void changeToCredit()
		{
			m_Title.spriteName = "mnop_title01";
		}
		
		/// <summary>
		/// 設置画面用（デフォルト）、ロゴ変えます。
		/// </summary>
		public void changeToDefault()
		{
			m_Title.spriteName = "fdf_title02";
		}
		
		/// <summary>
		/// 共通メニュー処理（親を静止する）.
		/// </summary>
		public IEnumerator executeMenu()
		{
			// Cleared first so a scene name from an earlier call is not returned.
			m_NextScene = string.Empty;
			
			GenericUI.ShowGenericMenu();
			
			//メニューより戻るとき
			while(GenericUI.IsGenericMenuShow)
			{
				m_NextScene = GenericUI.GetNextSceneName();
				
				// A non-empty name ends the wait even while the menu may still be showing; if the
				// menu closes without naming a scene, NextScene stays empty.
				if( m_NextScene != string.Empty) break;
				
				yield return null;
			}
		}
		
	}
}
