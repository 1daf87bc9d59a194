/*
 * Result dialog for friend-list actions. Create instantiates the prefab. Exec waits for
 * initialization, then turns on only the child named after the mode. For a failed search or
 * request, it also turns on the child named "Search" or "Request" plus the error's name. Exec then
 * shows the dialog, waits until Update sees OK or the device back key, hides it and waits for the
 * hide animation to finish. Update accepts a press only while the dialog is shown and not
 * animating.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// フレンド一覧 UI : 結果ダイアログ。モードの名前の子 (RemoveResult, NotFound ...) と,
	/// 検索・申請の失敗なら "Search" / "Request" + 理由の名前の子を出し, OK で閉じる。
	/// </summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class	cPrefabControllerHomeUIFriendListResultDlg : aPrefabController {
		private cMbUIControlIndexer	m_Indexer	= null;
		private cMbUIControlButton	m_OkButton	= null;
		private bool				m_PressOk	= false;
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ。</summary>
		public cPrefabControllerHomeUIFriendListResultDlg(aSceneController parentScene) : base(parentScene) {
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public IEnumerator	Create() {
			cResourceManager	rm	= this.ParentScene.ResourceManager;
			cAssetBundle		ab	= rm.Load("UI/Home/UIFriendListResultDlg", false);
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}
		/// <summary>結果を出して OK を待ち, 閉じる</summary>
		public IEnumerator	Exec(eHomeFriendListResultDlgMode mode, eSearchFriendError search, eRequestFriendError request) {
			while (!this.IsInitialize) {
				yield return null;
			}
			// Every mode's child is set, not only the chosen one, so children left on by an
			// earlier Exec are turned off.
			foreach (eHomeFriendListResultDlgMode m in System.Enum.GetValues(typeof(eHomeFriendListResultDlgMode))) {
				CSTransform.SetSafeActive(m_Indexer.getGameObject(m.ToString()), m == mode);
			}
			foreach (eSearchFriendError e in System.Enum.GetValues(typeof(eSearchFriendError))) {
				// OK never has a visible child. Passing OK for the search error therefore hides
				// every "Search" child, and the request loop below works the same way.
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Search" + e.ToString()), e == search && e != eSearchFriendError.OK);
			}
			foreach (eRequestFriendError e in System.Enum.GetValues(typeof(eRequestFriendError))) {
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Request" + e.ToString()), e == request && e != eRequestFriendError.OK);
			}
			// Cleared before Show so that a press from an earlier Exec does not end this call at
			// once.
			m_PressOk = false;
			this.Show(0.0f);
			while (!m_PressOk) {
				yield return null;
			}
			this.Hide(0.0f);
			while (this.IsPlaying) {
				yield return null;
			}
		}
		// オーバーライド system
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void	Awake() {
			m_Indexer	= this.Object.GetComponent<cMbUIControlIndexer>();
			m_OkButton	= m_Indexer.getUIController<cMbUIControlButton>("OkButton");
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
			// The IsShow check keeps presses made while the dialog is hidden from being counted.
			if (!this.IsInitialize || this.IsPlaying || !this.IsShow) {
				return;
			}
			// The flag is only ever set here, never cleared. Exec clears it before each showing.
			if ((m_OkButton != null && m_OkButton.State == eBtnState.Release) || this.BackButton) {
				m_PressOk = true;
			}
		}
	}
}
