/*
 * Loads the friend list's shared header prefab and records presses of its return and menu buttons.
 * After initialization, Update polls both buttons once per frame: Release sets a flag, Normal
 * clears it, and any other state leaves it unchanged. PressReturn also reports true when the base
 * BackButton is set, so callers handle that button and the return button the same way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>ホーム UI : 共通</summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class	cPrefabControllerHomeUIFriendListCommon : aPrefabController {
		private cMbUIControlIndexer						m_Indexer			= null;
		private cMbUIControlButton						m_ReturnButton		= null;
		private bool									m_pressReturn		= false;
		private cMbUIControlButton						m_MenuButton		= null;
		private bool									m_pressMenu			= false;
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ。</summary>
		public cPrefabControllerHomeUIFriendListCommon(aSceneController parentScene) : base(parentScene) {
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public IEnumerator	Create() {
			cResourceManager	rm	= this.ParentScene.ResourceManager;
			
			// The bundle is polled once per frame until it has loaded, then instantiated with this
			// controller as owner and unloaded.
			cAssetBundle    ab = rm.Load("UI/Home/UIFriendListCommon", false);
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		
		}
		public bool PressReturn() {
			return m_pressReturn || this.BackButton;
		}
		public bool PressMenu() {
			return m_pressMenu;
		}
		
		// オーバーライド system
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void	Awake() {
			// Both buttons are found by name through the prefab's indexer before ShowInit runs.
			m_Indexer			= this.Object.GetComponent<cMbUIControlIndexer>();
			m_ReturnButton		= m_Indexer.getUIController<cMbUIControlButton>("ReturnButton");
			m_MenuButton		= m_Indexer.getUIController<cMbUIControlButton>("MenuButton");
			this.ShowInit();
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>開始時</summary>
		public override void	Start() {
			this.InitializeEnd();
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>継続処理</summary>
		public override void	Update() {
			// Until initialization ends, and while IsPlaying is true, both flags keep their
			// previous values.
			if (!this.IsInitialize) {
				return;
			}
			if (this.IsPlaying) {
				return;
			}
			
			if (m_ReturnButton.State == eBtnState.Release) {
				m_pressReturn = true;
			}
			if (m_ReturnButton.State == eBtnState.Normal) {
				m_pressReturn = false;
			}
			if (m_MenuButton.State == eBtnState.Release) {
				m_pressMenu = true;
			}
			if (m_MenuButton.State == eBtnState.Normal) {
				m_pressMenu = false;
			}
		}
	}
}
