/*
 * Loads the growth detail frame prefab onto the UI_Over layer, creating that layer's root first if
 * it does not exist, and reports presses of its return and menu buttons. It also hides or shows
 * those buttons and toggles an input blocker. BtnExit accepts either a release of the return
 * button or the back input while no generic menu is open. Both are ignored while the scene's
 * detail-dialog callback returns true.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitGrowthDetailBase : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer = null;
		private cMbUIControlButton m_Exit = null;
		private cMbUIControlButton m_Menu = null;
		private GameObject m_ExiteObj = null;
		private GameObject m_MenuObj = null;
		private GameObject m_Blocker = null;

		/// <summary>
		/// Set by the owning scene; while unset, IsDetailDialog is false and exits are not
		/// suppressed.
		/// </summary>
		public System.Func<bool> IsDetailDialogPhaseFunc { private get; set; }

		public cPrefabControllerHomeUIUnitGrowthDetailBase(aSceneController parentScene) : base( parentScene )
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_Menu = m_Indexer.getComponent<cMbUIControlButton>("BtMenu");
			m_Exit = m_Indexer.getComponent<cMbUIControlButton>("BtReturn");
			m_MenuObj = m_Indexer.getGameObject("BtMenuObj");
			// Looked up with the same key as the return button, so ShowBtn toggles the object
			// found under "BtReturn".
			m_ExiteObj = m_Indexer.getGameObject("BtReturn");
			m_Blocker = m_Indexer.getGameObject("Blocker");

			// The blocker starts hidden; Block turns it on and off afterwards.
			CSTransform.SetSafeActive(m_Blocker, false);

			ShowInit();
		}

		/// <summary>
		/// 開始時処理.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム処理.
		/// </summary>
		public override void Update()
		{
			if( IsInitialize == false ) return;
			if( IsPlaying ) return;
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator Create()
		{
			{
				if( cUtility.GetRoot( eLayer.UI_Over ) == null ) yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );

				cResourceManager rm = ParentScene.ResourceManager;
				cAssetBundle ab = null;

				ab = rm.Load( "UI/Home/UIUnitGrowthDetailBase" );
				while( ab.IsLoading ) yield return null;

				rm.InstantiatePrefabUI( ab.Object , this , eLayer.UI_Over , string.Empty );
				ab.Unload();

			}
		}

		/// <summary>
		/// 削除.
		/// </summary>
		public override void OnDestroy()
		{
		}

		public bool BtnExit
		{
			get
			{
				if (this.m_Exit == null) return false;

				// For example, a released return button while the detail-dialog callback returns
				// true gives false.
				return (this.m_Exit.State == eBtnState.Release || (!GenericUI.IsGenericMenuShow && this.BackButton)) && this.IsDetailDialog() == false;
			}
			 
		}

		public bool BtnMenu
		{
			get
			{
				if (this.m_Menu == null) return false;
				if( this.m_Menu.State == eBtnState.Release ) return true;
				return false;
			}

		}

		public void ShowBtn(bool show)
		{
            // 簡易表示（お遣いをできるだけ編成しているときなど）のときには
            // .Object と m_MenuObj がnullになっているので
            // 連続発生している場合には無効化しておく
            if (this.m_ExiteObj != null) CSTransform.SetSafeActive(m_ExiteObj, show);
            if (this.m_MenuObj != null) CSTransform.SetSafeActive(m_MenuObj, show);
        }

		public bool IsDetailDialog()
		{
			if (this.IsDetailDialogPhaseFunc == null) return false;

			return this.IsDetailDialogPhaseFunc();
		}


		public void SetSimpleMode(bool isSimpleMode)
		{
			// Only the menu button is hidden in simple mode; the return button is left as it is.
			if (this.m_MenuObj != null) CSTransform.SetSafeActive(m_MenuObj, !isSimpleMode);
		}

		public void Block(bool flag)
		{
			CSTransform.SetSafeActive(m_Blocker, flag);
		}
	}
}
