/*
 * Drives one friend row: its name, level, last-play text and comment, plus remove, agree and
 * reject buttons whose presses Update records as flags. Rows are built one at a time by Create or
 * in bulk by CreateArray. SetUp then fills each row, choosing from the mode which button group is
 * visible and how wide the frame is. SetChild attaches a thumbnail to the row's Thumb anchor, and
 * both the list screen and the confirmation dialog place rows this way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.Network;
using Samurai.App.UICommon;
using Samurai.App.Common;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>フレンド一覧 UI : 項目</summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class	cPrefabControllerHomeUIFriendListItem : aPrefabController {
		/// <summary>
		/// Frame widths are 790 for the two list modes and 634 for any other mode; Bg is
		/// SHADOW_WIDTH narrower, giving 787 or 631.
		/// </summary>
		private const int	LISTMODE_WIDTH	= 790;
		private const int	DLGMODE_WIDTH	= 634;
		private const int	SHADOW_WIDTH	= 3;
		
		private cMbUIControlIndexer						m_Indexer			= null;
		private cMbUIControlButton						m_RemoveButton		= null;
		private bool									m_pressRemove		= false;
		private cMbUIControlButton						m_AgreeButton		= null;
		private bool									m_pressAgree		= false;
		private cMbUIControlButton						m_RejectButton		= null;
		private bool									m_pressReject		= false;
		private cFriend									m_Friend			= null;
		private eFriendListMode							m_Mode;
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ。</summary>
		public cPrefabControllerHomeUIFriendListItem(aSceneController parentScene) : base(parentScene) {
		}

		public IEnumerator	Create() {
			cResourceManager	rm	= this.ParentScene.ResourceManager;
			cAssetBundle        ab = rm.Load("UI/Home/UIFriendListItem", false);
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}
		/// <summary>
		/// A null or empty array returns at once without loading the bundle.
		/// </summary>
		public static IEnumerator	CreateArray(aSceneController parentScene, cPrefabControllerHomeUIFriendListItem[] array) {
			if (array == null) {
				yield break;
			}
			if (array.Length == 0) {
				yield break;
			}

			cResourceManager	rm	= parentScene.ResourceManager;
			cAssetBundle        ab = rm.Load("UI/Home/UIFriendListItem", false);
			while (ab.IsLoading) {
				yield return null;
			}
			// A single template copy is made from the bundle and deactivated, every row is
			// instantiated from it, and then the bundle is unloaded and the template destroyed.
			GameObject gb = (GameObject)UnityEngine.Object.Instantiate(ab.Object);
			CSTransform.SetSafeActive(gb, false);
			for (int i = 0; i < array.Length; i++) {
				array[i] = new cPrefabControllerHomeUIFriendListItem(parentScene);
				rm.InstantiatePrefabUI(gb, array[i], eLayer.UI, string.Empty);
			}
			ab.Unload(false);
			UnityEngine.Object.Destroy(gb);
		}
		
		/// <summary>
		/// Friend list shows the Friend part and Requested shows the Request part; any other mode,
		/// such as the dialog's Search mode, hides both and narrows the row.
		/// </summary>
		public void SetUp(eFriendListMode mode, cFriend friend) {
			m_Mode = mode;
			m_Friend = friend;
			int with = LISTMODE_WIDTH;
			switch (m_Mode) {
			case eFriendListMode.FriendList:
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Friend"), true);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Request"), false);
				break;
			case eFriendListMode.Requested:
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Friend"), false);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Request"), true);
				break;
			default:
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Friend"), false);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Request"), false);
				with = DLGMODE_WIDTH;
				break;
			}

			cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Frame", delegate(UISprite spr) {
				spr.width = with;
			});
		
			cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Bg", delegate(UISprite spr) {
				spr.width = with - SHADOW_WIDTH;
			});
		
			SetFriendInfo();
		}
		
		/// <summary>
		/// Reads m_Friend, so SetUp must already have assigned a friend.
		/// </summary>
		public void SetFriendInfo() {
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Name", delegate(UILabel lbl) {
				lbl.text = m_Friend.Name;
			});
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Lv", delegate(UILabel lbl) {
				lbl.text = m_Friend.Level.ToString();
			});
			
			cGameServer GameServer = GameManager.ParamManager.GameServer;
			string LastPlayTime = string.Empty;

			// A missing login time shows the same text as an absence of three days or more.
			if (m_Friend.LoginTime == null) {
				LastPlayTime = string.Format(Text.Get("FriendListLastPlay4"), 3);
			} else {
				// The span from diff picks the text: 1 day 5 hours gives LastPlay3 with 1, 0 days
				// 4 hours gives LastPlay2 with 4, and 45 minutes gives LastPlay1 with 45; if Days
				// and Hours are not positive and Minutes is negative, no branch matches and
				// LastPlayTime keeps its initial value.
				System.TimeSpan BaseTime = GameServer.Time.diff(m_Friend.LoginTime);
				if (BaseTime.Days >= 3) LastPlayTime = string.Format(Text.Get("FriendListLastPlay4"), 3);
				else if (BaseTime.Days > 0) LastPlayTime = string.Format(Text.Get("FriendListLastPlay3"), BaseTime.Days);
				else if (BaseTime.Hours > 0) LastPlayTime = string.Format(Text.Get("FriendListLastPlay2"), BaseTime.Hours);
				else if (BaseTime.Minutes >= 0) LastPlayTime = string.Format(Text.Get("FriendListLastPlay1"), BaseTime.Minutes);
			}
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "LastPlay", delegate(UILabel lbl) {
				lbl.text = LastPlayTime;
			});
			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Appeal", delegate(UILabel lbl) {
				lbl.text = m_Friend.Comment;
			});
		}

		/// <summary>
		/// Registers the thumbnail as a child controller and moves it onto the Thumb anchor at zero
		/// local offset.
		/// </summary>
		public void SetChild(cPrefabControllerCommonSamuraiThumb thumb) {
			base.AddChildPrefabController(thumb);
			GameObject Thumb = m_Indexer.getGameObject("Thumb");
			thumb.setRootObject(Thumb, false);
			thumb.Object.transform.localPosition = Vector3.zero;
		}
		
		/// <summary>
		/// The list screen's PressRemove, PressAgree and PressReject scans read these flags row by
		/// row.
		/// </summary>
		public bool PressRemove() {
			return m_pressRemove;
		}
		public bool PressAgree() {
			return m_pressAgree;
		}
		public bool PressReject() {
			return m_pressReject;
		}
		
		// オーバーライド system
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void	Awake() {
			m_Indexer			= this.Object.GetComponent<cMbUIControlIndexer>();
			m_RemoveButton		= m_Indexer.getUIController<cMbUIControlButton>("RemoveButton");
			m_AgreeButton		= m_Indexer.getUIController<cMbUIControlButton>("AgreeButton");
			m_RejectButton		= m_Indexer.getUIController<cMbUIControlButton>("RejectButton");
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
			if (m_RemoveButton.State == eBtnState.Release) {
				m_pressRemove = true;
			}
			if (m_RemoveButton.State == eBtnState.Normal) {
				m_pressRemove = false;
			}
			if (m_AgreeButton.State == eBtnState.Release) {
				m_pressAgree = true;
			}
			if (m_AgreeButton.State == eBtnState.Normal) {
				m_pressAgree = false;
			}
			if (m_RejectButton.State == eBtnState.Release) {
				m_pressReject = true;
			}
			if (m_RejectButton.State == eBtnState.Normal) {
				m_pressReject = false;
			}
		}
	}
}
