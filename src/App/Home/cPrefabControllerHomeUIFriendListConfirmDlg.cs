/*
 * Shows a modal confirmation with one friend row and yes and no buttons. Create must run first: it
 * builds a thumbnail, then a standalone row from the item prefab, then the dialog prefab. Exec
 * waits for initialization, fills the dialog through SetUp and shows it, then checks once per
 * frame for yes, no or the back button. After a choice it hides the dialog, waits for the hide to
 * finish and releases the thumbnail atlas, and the caller reads isSelectYes to learn the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Common;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>フレンド一覧 UI : 確認ダイアログ</summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class	cPrefabControllerHomeUIFriendListConfirmDlg : aPrefabController {
		private cMbUIControlIndexer						m_Indexer			= null;
		private cMbUIControlButton						m_YesButton			= null;
		private bool									m_pressYes			= false;
		private cMbUIControlButton						m_NoButton			= null;
		private bool									m_pressNo			= false;
		private cFriend									m_Friend			= null;
		/// <summary>
		/// Result of the last Exec: true only when the yes button ended it.
		/// </summary>
		private bool									m_isYes				= false;
		private cPrefabControllerHomeUIFriendListItem	m_CellItem			= null;
		private cPrefabControllerCommonSamuraiThumb		m_Thumbnail			= null;
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ。</summary>
		public cPrefabControllerHomeUIFriendListConfirmDlg(aSceneController parentScene) : base(parentScene) {
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public IEnumerator	Create() {
			// The thumbnail must exist before SetUp, which attaches it to the row.
			m_Thumbnail = new cPrefabControllerCommonSamuraiThumb(this.ParentScene);
			yield return cGameManager.StartCoroutine (m_Thumbnail.create(eLayer.UI, 1.0f));

			cResourceManager	rm	= this.ParentScene.ResourceManager;
			cAssetBundle        ab = rm.Load("UI/Home/UIFriendListItem", false);
			while (ab.IsLoading) {
				yield return null;
			}
			// The row is built directly from the item prefab rather than through CreateArray.
			m_CellItem			= new cPrefabControllerHomeUIFriendListItem(this.ParentScene);
			rm.InstantiatePrefabUI(ab.Object, m_CellItem, eLayer.UI, string.Empty);
			ab.Unload(false);
			
			ab = rm.Load("UI/Home/UIFriendListConfirmDlg", false);
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}
		public void	SetUp(eHomeFriendListConfirmDlgMode mode, cFriend friend) {
			m_Friend = friend;
			// Clears any press left over from an earlier showing, so that Exec does not end at
			// once.
			m_pressYes = m_pressNo = false;
			string mes = string.Empty;
			switch (mode) {
			case eHomeFriendListConfirmDlgMode.RemoveConfirm:
				mes = "FriendListRemoveFriendMes";
				break;
			case eHomeFriendListConfirmDlgMode.AgreeConfirm:
				mes = "FriendListAgreeFriendMes";
				break;
			case eHomeFriendListConfirmDlgMode.RejectConfirm:
				mes = "FriendListRejectFriendMes";
				break;
			case eHomeFriendListConfirmDlgMode.RequestConfirm:
				mes = "FriendListConfirmRequest";
				break;
			}
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "DlgMes", delegate(UILabel lbl) {
				lbl.text = Text.Get(mes);
			});

			// The thumbnail goes into the row, and the row becomes a child of the dialog and is
			// moved onto the Thumb anchor at zero local position.
			m_CellItem.SetChild(m_Thumbnail);
			base.AddChildPrefabController(m_CellItem);
			
			GameObject Thumb = m_Indexer.getGameObject("Thumb");
			m_CellItem.setRootObject(Thumb, false);
			m_CellItem.Object.transform.localPosition = Vector3.zero;
			
			// Search mode makes the row hide both its Friend and Request parts and use the
			// narrower dialog width.
			eFriendListMode	friend_mode	= eFriendListMode.Search;
			m_CellItem.SetUp(friend_mode, m_Friend);

			m_Thumbnail.setSamurai(this.m_Friend.Samurai, eSamuraiThumbType.None);
			m_Thumbnail.setButtonMode(eBtnInputMode.HoldOnly);
			// The atlas load is started but not awaited.
			cGameManager.StartCoroutine(m_Thumbnail.loadAtlas());
		}
		public IEnumerator	Exec(eHomeFriendListConfirmDlgMode mode, cFriend friend) {
			while (!this.IsInitialize) {
				yield return null;
			}
			SetUp(mode, friend);
			this.Show(0.0f);
			// The loop yields before each check, so the first check happens one frame after Show.
			while (true) {
				yield return null;
				if (PressYes) {
					m_isYes = true;
					break;
				}
				if (PressNo) {
					m_isYes = false;
					break;
				}
			}
			// The atlas is released only after the hide has finished playing.
			this.Hide(0.0f);
			while (this.IsPlaying) {
				yield return null;
			}
			yield return cGameManager.StartCoroutine(releaseThumb());
		}
		public IEnumerator	releaseThumb() {
			yield return cGameManager.StartCoroutine(m_Thumbnail.releaseAtlas());
		}
		
		public bool PressYes {
			get { return m_pressYes; }
		}
		public bool PressNo {
			// The back button counts as choosing no.
			get { return m_pressNo || this.BackButton; }
		}
		
		public bool isSelectYes {
			get { return m_isYes; }
		}
		
		// オーバーライド system
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void	Awake() {
			m_Indexer			= this.Object.GetComponent<cMbUIControlIndexer>();
			m_YesButton			= m_Indexer.getUIController<cMbUIControlButton>("YesButton");
			m_NoButton			= m_Indexer.getUIController<cMbUIControlButton>("NoButton");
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
			if (!this.IsInitialize) {
				return;
			}
			if (this.IsPlaying) {
				return;
			}
			
			// Release sets each flag, Normal clears it, and any other state leaves it unchanged.
			if (m_YesButton.State == eBtnState.Release) {
				m_pressYes = true;
			}
			if (m_YesButton.State == eBtnState.Normal) {
				m_pressYes = false;
			}
			if (m_NoButton.State == eBtnState.Release) {
				m_pressNo = true;
			}
			if (m_NoButton.State == eBtnState.Normal) {
				m_pressNo = false;
			}
		}
	}
}
