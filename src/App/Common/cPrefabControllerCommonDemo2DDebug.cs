/*
 * Shows a debug panel for entering an id. Create loads the panel's prefab from an asset bundle and
 * instantiates it on the UI layer. Execute shows the panel and waits until an id arrives, then
 * fades out and hides. Update parses the label's text when the button is released. Execute returns
 * once InputID is zero or more, whether Update or another caller set it through the property.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonDemo2DDebug : aPrefabController
	{
		private cMbUIControlButton m_Button;
		private UILabel m_ID;

		/// <summary>
		/// -1 means no id has been entered yet.
		/// </summary>
		private int m_InputID = -1;

        /* ================================================================== */
        /*! 
		 * @brief		コンストラクタ
		 */
        /* ================================================================== */

        public cPrefabControllerCommonDemo2DDebug(aSceneController parentScene) : base(parentScene)
        {
		}

		/* ================================================================== */
		/*! 
		 * @brief		入力されたIDの取得、設定
		 */
		/* ================================================================== */
		
		public int InputID { get { return m_InputID; } set { m_InputID = value; } }

		/* ================================================================== */
		/*! 
		 * @brief		実行
		 */
		/* ================================================================== */
		
		public IEnumerator Execute()
		{
			// Resets to -1 so that an id left from an earlier run doesn't end the wait at once.
			m_InputID = -1;
			Show(0.0f);

			ParentScene.GenericUI.FadeIn(0.0f);
			// Any negative value, including a parsed negative number, keeps this loop waiting.
			while(m_InputID < 0)
			{
				yield return (0);
			}
			ParentScene.GenericUI.FadeOut(0.0f);
			while(ParentScene.GenericUI.IsFadePlaying)
			{
				yield return (0);
			}

			Hide(0.0f);
		}

		/* ================================================================== */
		/*! 
		 * @brief		生成
		 */
		/* ================================================================== */
		
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Test/Demo2DDebug", false);
			// Polls each frame until the asset bundle has loaded, then instantiates the prefab
			// with this controller.
			while(ab.IsLoading)
			{
				yield return (0);
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}

		/* ================================================================== */
		/*! 
		 * @brief		Awake
		 */
		/* ================================================================== */

		public override void Awake()
		{
			// The button lookup goes through GetSafeComponent, while the label is read directly
			// with GetComponent.
			m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>(SearchObjectFromName("Button"));
			m_ID = SearchObjectFromName("ID/Label").GetComponent<UILabel>();

			ShowInit();
		}

		/* ================================================================== */
		/*! 
		 * @brief		Start
		 */
		/* ================================================================== */
		
		public override void Start()
		{
			InitializeEnd();
		}

		/* ================================================================== */
		/*! 
		 * @brief		Update
		 */
		/* ================================================================== */

		public override void Update()
		{
			if(!IsInitialize)
			{
				return;
			}

			if(IsPlaying)
			{
				return;
			}

			if(m_Button.State == eBtnState.Release)
			{
				// Int32.Parse throws on text that isn't an integer.
				m_InputID = System.Int32.Parse(m_ID.text);
			}
		}
	}
}
