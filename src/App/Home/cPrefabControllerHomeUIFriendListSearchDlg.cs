/*
 * ID search dialog for the friend list. It shows the player's own ID and exposes the typed ID text
 * along with one-frame copy and search presses. The copying and searching themselves are left to
 * the caller. Create loads the prefab, Awake finds the controls, and SetUp refreshes the own-ID
 * label and empties the input before each use. Update recomputes the press flags every frame.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>フレンド一覧 UI : ID 検索ダイアログ (自分の ID とコピー, 相手の ID の入力と検索)</summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class	cPrefabControllerHomeUIFriendListSearchDlg : aPrefabController {
		private cMbUIControlIndexer	m_Indexer		= null;
		private cMbUIControlButton	m_CopyButton	= null;
		private cMbUIControlButton	m_SearchButton	= null;
		private UIInput				m_Input			= null;
		private bool				m_PressCopy		= false;
		private bool				m_PressSearch	= false;
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ。</summary>
		public cPrefabControllerHomeUIFriendListSearchDlg(aSceneController parentScene) : base(parentScene) {
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public IEnumerator	Create() {
			cResourceManager	rm	= this.ParentScene.ResourceManager;
			cAssetBundle		ab	= rm.Load("UI/Home/UIFriendListSearchDlg", false);
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}
		/// <summary>自分の ID を出し, 入力を空にする</summary>
		public void	SetUp() {
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "MyID", delegate(UILabel lbl) {
				// The player's ID is shown through ToString, with no formatting.
				lbl.text = GameManager.ParamManager.Player.ID.ToString();
			});
			if (m_Input != null) {
				m_Input.value = string.Empty;
			}
			// Cleared so that a press from a previous opening is not seen right after SetUp.
			m_PressCopy = m_PressSearch = false;
		}
		/// <summary>入力された ID (文字列のまま)</summary>
		public string	GetInputID() {
			// Returns the raw text exactly as typed, with no parsing or trimming. The result is
			// null only when the prefab has no Input component.
			return (m_Input != null) ? m_Input.value : null;
		}
		public bool	PressCopy() {
			return m_PressCopy;
		}
		public bool	PressSearch() {
			return m_PressSearch;
		}
		// オーバーライド system
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void	Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_CopyButton	= m_Indexer.getUIController<cMbUIControlButton>("CopyButton");
			m_SearchButton	= m_Indexer.getUIController<cMbUIControlButton>("SearchButton");
			m_Input			= m_Indexer.getComponent<UIInput>("Input");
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
			// Cleared at the start of every Update, so the flags are true only on the frame a
			// button reports Release. They are always false while the dialog is hidden, animating
			// or not yet initialized.
			m_PressCopy = m_PressSearch = false;
			if (!this.IsInitialize || this.IsPlaying || !this.IsShow) {
				return;
			}
			m_PressCopy		= m_CopyButton != null && m_CopyButton.State == eBtnState.Release;
			m_PressSearch	= m_SearchButton != null && m_SearchButton.State == eBtnState.Release;
		}
	}
}
