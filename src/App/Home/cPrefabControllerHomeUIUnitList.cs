/*
 * Runs the whole unit list screen in Execute. It loads the prefab, waits for initialization,
 * creates the sell panel as a child and builds one thumbnail per owned samurai. It then checks
 * input each frame in this order: parent menu, return, sort, sell toggle, clear, execute sale,
 * thumbnail press. m_List and m_Thumbs share indexes, so thumbnail i always shows m_List[i], and
 * m_SellList holds samurai from m_List in the order they were chosen. ExecSell shows the confirm
 * and result dialogs, sets m_DialogPhase while they are open, and rebuilds the list after a
 * successful sale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// ユニット一覧 UI : 所持サムライをサムネイルで並べ (並び替えボタンで並びを替える),
	/// 押されたサムライ (Samurai) を返す。戻る / RequestExit / メニューの行き先 (シーンの CheckMenu) では Samurai は null のまま終わる。
	/// 売却ボタンで売却モードに入り, 押したサムライを売却に選ぶ・外す。実行で確認ダイアログ,
	/// はいならサーバーで売って結果を出す (ダイアログの間は IsDialogPhase)。
	/// </summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class	cPrefabControllerHomeUIUnitList : aPrefabController {
		/// <summary>一覧で選ぶ対象</summary>
		public enum eSelectType {
			Samurai,
		}

		private cMbUIControlIndexer						m_Indexer		= null;
		private cMbUIControlButton						m_ReturnButton	= null;
		private cMbUIControlButton						m_SortButton	= null;
		private UIScrollView							m_ScrollView	= null;
		private UIGrid									m_Grid			= null;
		/// <summary>
		/// Always the same length as m_List, and index i shows m_List[i].
		/// </summary>
		private cPrefabControllerCommonSamuraiThumb[]	m_Thumbs		= new cPrefabControllerCommonSamuraiThumb[ 0 ];
		private List<cSamurai>							m_List			= new List<cSamurai>();
		private cSamuraiSortManager						m_SortManager	= null;
		private cPrefabControllerHomeUIUnitSamuraiSell	m_Sell			= null;
		/// <summary>
		/// Selection order decides the number shown on each sell mark.
		/// </summary>
		private List<cSamurai>							m_SellList		= new List<cSamurai>();
		private bool									m_SellMode		= false;
		private cSamurai								m_Samurai		= null;
		private bool									m_RequestExit	= false;
		/// <summary>
		/// While this is true, PressReturn ignores return and back.
		/// </summary>
		private bool									m_DialogPhase	= false;
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ。</summary>
		public cPrefabControllerHomeUIUnitList(aSceneController parentScene) : base(parentScene) {
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>生成から選択まで: 一覧を出し、サムライが押されるか閉じられるまで待つ</summary>
		public IEnumerator	Execute() {
			m_Samurai = null;
			m_RequestExit = false;

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIUnitList", false);
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
			// Waits for initialization because Awake fills the grid, the scroll view and the
			// buttons that CreateThumbs and the loop use.
			while (!this.IsInitialize) {
				yield return null;
			}
			m_SortManager = new cSamuraiSortManager(cSamuraiSortComparer.eSortScene.SamuraiList);
			m_Sell = new cPrefabControllerHomeUIUnitSamuraiSell(ParentScene);
			yield return cGameManager.StartCoroutine(m_Sell.Create());
			m_Sell.setUIUnitList = this;
			this.AddChildPrefabController(m_Sell);
			yield return cGameManager.StartCoroutine(CreateThumbs());

			this.Show(0.0f);
			// Comes after the panel and the thumbnails exist, because UpdateSell writes to both.
			SetSellMode(false);
			while (this.IsPlaying) {
				yield return null;
			}

			while (!m_RequestExit) {
				yield return null;
				// The parent scene must be a cSceneControllerHomeUnitGrowthDetail. When its menu
				// check succeeds, the list closes with no samurai chosen.
				if (((cSceneControllerHomeUnitGrowthDetail)ParentScene).CheckMenu()) {
					break;
				}
				if (PressReturn) {
					// In sell mode, return only leaves sell mode and does not close the list.
					if (m_SellMode) {
						SetSellMode(false);
						continue;
					}
					break;
				}
				if (m_SortButton != null && m_SortButton.State == eBtnState.Release) {
					m_SortManager.ChangeSort();
					// The thumbnails are rebuilt in the new order, and the sell selection is kept.
					yield return cGameManager.StartCoroutine(CreateThumbs());
					continue;
				}
				if (m_Sell.BtnSell) {
					SetSellMode(!m_SellMode);
					continue;
				}
				if (m_SellMode && m_Sell.BtnClear) {
					m_SellList.Clear();
					UpdateSell();
					continue;
				}
				if (m_SellMode && m_Sell.BtnExec) {
					yield return cGameManager.StartCoroutine(ExecSell());
					continue;
				}
				cSamurai pressed = null;
				// The first pressed thumbnail by index wins.
				for (int i = 0; i < m_Thumbs.Length; i++) {
					if (m_Thumbs[i].Press) {
						pressed = m_List[i];
						break;
					}
				}
				if (pressed == null) {
					continue;
				}
				if (!m_SellMode) {
					m_Samurai = pressed;
					break;
				}
				// Pressing toggles the selection, and samurai that are not Removable cannot be
				// added. For example, choosing A and then B marks them 1 and 2. Pressing A again
				// removes it, and B becomes 1.
				if (m_SellList.Contains(pressed)) {
					m_SellList.Remove(pressed);
				} else if (pressed.Removable) {
					m_SellList.Add(pressed);
				}
				UpdateSell();
			}

			this.Hide(0.0f);
			m_Sell.Hide(0.0f);
			while (this.IsPlaying) {
				yield return null;
			}
			// Only atlases are released here. The thumbnails stay as children.
			yield return cGameManager.StartCoroutine(ReleaseThumbs());
		}
		/// <summary>所持サムライを今の並びでサムネイルにする</summary>
		private IEnumerator	CreateThumbs() {
			// Old thumbnails lose their atlases, are detached and are destroyed before the list is
			// rebuilt.
			yield return cGameManager.StartCoroutine(ReleaseThumbs());
			foreach (cPrefabControllerCommonSamuraiThumb thumb in m_Thumbs) {
				this.RemoveChildPrefabController(thumb);
				thumb.Destroy(true);
			}
			m_List = new List<cSamurai>(ParamManager.Player.SamuraiList);
			m_List.Sort(m_SortManager.Compare);
			// Samurai the player no longer owns, for example ones just sold, are dropped from the
			// selection.
			m_SellList.RemoveAll(x => !m_List.Contains(x));
			m_Thumbs = new cPrefabControllerCommonSamuraiThumb[m_List.Count];
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, m_Thumbs, eLayer.UI));
			for (int i = 0; i < m_Thumbs.Length; i++) {
				// Each thumbnail is waited on until its Awake has run, before it is placed or
				// filled in.
				while (!m_Thumbs[i].AwakeEnd) {
					yield return null;
				}
				this.AddChildPrefabController(m_Thumbs[i]);
				m_Thumbs[i].addTo(m_ScrollView, m_Grid);
				m_Thumbs[i].setSamurai(m_List[i], eSamuraiThumbType.None);
				m_Thumbs[i].SortType = m_SortManager.SortType;
				m_Thumbs[i].Show(0.0f);
				// Atlas loads are started but not awaited, so images may appear a few frames
				// later.
				cGameManager.StartCoroutine(m_Thumbs[i].loadAtlas());
			}
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "SortText", delegate(UILabel lbl) {
				lbl.text = m_SortManager.SortText;
			});
			if (m_Grid != null) {
				m_Grid.Reposition();
			}
			if (m_ScrollView != null) {
				m_ScrollView.ResetPosition();
			}
			UpdateSell();
		}
		private IEnumerator	ReleaseThumbs() {
			foreach (cPrefabControllerCommonSamuraiThumb thumb in m_Thumbs) {
				if (thumb.checkState()) {
					yield return cGameManager.StartCoroutine(thumb.releaseAtlas());
				}
			}
		}
		/// <summary>売却モードの切り替え (Main: 売却ボタン, Sub: 実行・解除)</summary>
		private void	SetSellMode(bool sell) {
			m_SellMode = sell;
			m_SellList.Clear();
			m_Sell.SetSellMode(!sell);
			UpdateSell();
		}
		/// <summary>売却に選んだ印, 数と売値の合計</summary>
		private void	UpdateSell() {
			int money = 0;
			foreach (cSamurai s in m_SellList) {
				money += s.SellPrice;
			}
			m_Sell.Count = m_SellList.Count;
			m_Sell.Money = money;
			for (int i = 0; i < m_Thumbs.Length; i++) {
				// The mark number is the position in the sell list plus one, or 0 when the samurai
				// is not chosen. For example, the third samurai chosen shows 3.
				m_Thumbs[i].check(m_SellList.IndexOf(m_List[i]) + 1);
			}
		}
		/// <summary>確認のうえ選んだサムライを売る</summary>
		private IEnumerator	ExecSell() {
			// With nothing chosen, no dialog is shown.
			if (m_SellList.Count == 0) {
				yield break;
			}
			m_DialogPhase = true;
			int money = 0;
			bool rare = false;
			uint[] serials = new uint[m_SellList.Count];
			for (int i = 0; i < m_SellList.Count; i++) {
				money += m_SellList[i].SellPrice;
				// The dialog is told about rarity if any chosen samurai is Rare4 or higher.
				rare |= m_SellList[i].Rare >= eRare.Rare4;
				serials[i] = m_SellList[i].Serial;
			}
			cPrefabControllerHomeUISamuraiSellDialog dialog = new cPrefabControllerHomeUISamuraiSellDialog(ParentScene);
			yield return cGameManager.StartCoroutine(dialog.Create());
			while (!dialog.IsInitialize) {
				yield return null;
			}
			dialog.SetInit(rare, money);
			dialog.Show(0.0f);
			bool yes = false;
			// Waits as long as needed until Yes or No is pressed.
			while (true) {
				yield return null;
				if (dialog.PressYes) {
					yes = true;
					break;
				}
				if (dialog.PressNo) {
					break;
				}
			}
			dialog.Hide(0.0f);
			while (dialog.IsPlaying) {
				yield return null;
			}
			dialog.Destroy(true);
			if (yes) {
				cGameServer server = ParamManager.GameServer;
				GenericUI.ShowConnecting(true);
				// The connecting indicator stays up while the serials and the expected total are
				// sent.
				yield return cGameManager.StartCoroutine(server.sellSamurai(serials, money));
				GenericUI.ShowConnecting(false);
				// On any response other than OK, no result is shown, and the selection and the
				// thumbnails stay as they were.
				if (server.ResponseCode == eApiResponseCode.OK) {
					cPrefabControllerHomeUISamuraiSellResultDialog result = new cPrefabControllerHomeUISamuraiSellResultDialog(ParentScene);
					yield return cGameManager.StartCoroutine(result.Create());
					while (!result.IsInitialize) {
						yield return null;
					}
					result.SetResult(server.MoneyIncome);
					result.Show(0.0f);
					while (!result.PressOK) {
						yield return null;
					}
					result.Hide(0.0f);
					while (result.IsPlaying) {
						yield return null;
					}
					result.Destroy(true);
					m_SellList.Clear();
					// The list is rebuilt from the player's updated samurai list.
					yield return cGameManager.StartCoroutine(CreateThumbs());
				}
			}
			m_DialogPhase = false;
		}
		/// <summary>一覧を閉じさせる (選択なし)</summary>
		public void	RequestExit() {
			m_RequestExit = true;
		}
		/// <summary>一覧の上にダイアログが出ている間 true</summary>
		public bool	IsDialogPhase() {
			return m_DialogPhase;
		}
		/// <summary>選ばれたサムライ (閉じられたら null)</summary>
		public cSamurai	Samurai {
			get { return m_Samurai; }
		}
		private bool	PressReturn {
			get {
				// Return and back are ignored while a dialog is over the list.
				if (m_DialogPhase) {
					return false;
				}
				if (m_ReturnButton != null && m_ReturnButton.State == eBtnState.Release) {
					return true;
				}
				return this.BackButton;
			}
		}
		// オーバーライド system
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void	Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_ReturnButton	= m_Indexer.getUIController<cMbUIControlButton>("ReturnButton");
			m_SortButton	= m_Indexer.getUIController<cMbUIControlButton>("SortButton");
			m_ScrollView	= m_Indexer.getComponent<UIScrollView>("ScrollView");
			m_Grid			= m_Indexer.getComponent<UIGrid>("Grid");
			// 親シーンが子に足す土台 (戻る・メニュー) は一覧の後の詳細でも使うので, 一覧と一緒には隠さない
			m_childHideOff	= true;
			this.ShowInit();
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>開始時</summary>
		public override void	Start() {
			this.InitializeEnd();
		}
	}
}
