/*
 * Builds and runs the home inventory screen. The player's items are split into five filter tabs
 * and shown as thumbnails in a virtual grid, which reuses a fixed pool of thumb controllers. The
 * player can re-sort the list, open an item's details and sell from there. create must finish
 * before execute: it fills m_CategoryList, loads the prefab and builds the thumb pool, and Update
 * latches button presses only after m_CreateEnd is set. execute polls those flags each frame,
 * rebuilds m_ThumbParam through startList when the tab changes, opens the item detail popup for a
 * pressed thumb, and on exit fades out and tears the list down through destroyList.
 */
namespace Samurai.App.Home {

using System.Collections.Generic;
using App.Common;
using App.UICommon;
using Samurai.UI;

public class cPrefabControllerHomeUIInventry : aPrefabController {
	/// <summary>
	/// Allocates one button, tab effect, press flag and category list per filter; m_Filter stays -1
	/// until create selects tab 0.
	/// </summary>
	public cPrefabControllerHomeUIInventry(aSceneController parentScene) : base(parentScene) {
		m_FilterButton = new cMbUIControlButton[FilterMax];
		m_FilterButtonEffect = new cMbUICommonTabEffect[FilterMax];
		m_FilterPress = new bool[FilterMax];
		m_Filter = -1;

		m_CategoryList = new List<cItem>[FilterMax];
		for (var i = 0; i < FilterMax; i++) {
			m_CategoryList[i] = new List<cItem>();
		}
	}

	/// <summary>
	/// Counts every entry of the active category list, including items whose Count is 0.
	/// </summary>
	private int ItemCount { get { return m_CategoryList[m_Filter].Count; } }

	public string NextScene { get { return m_NextScene; } }

	const int FilterMax = 5;
	const int SortMax = 3;

	/// <summary>
	/// Coroutine that must complete before execute. Besides building the category lists, it sizes
	/// the thumb pool and hands it to the grid.
	/// </summary>
	public System.Collections.IEnumerator create() {
		m_ItemList = GameManager.ParamManager.Player.ItemList;
		m_ItemList.cleanUp();
		m_EventItemList = GameManager.ParamManager.Player.EventItemList;
		m_EventItemList.cleanUp();

		// 各カテゴリを分ける.
		m_CategoryList[0] = m_ItemList.getCategoryList(eItemCategory.Material);
		// Comparer b - a puts higher rarity first, e.g. Rare 3 sorts before Rare 1; the first four
		// tabs each use this order.
		m_CategoryList[0].Sort((a, b) => { return (int)b.Rare - (int)a.Rare; });
		m_CategoryList[1] = m_ItemList.getCategoryList(eItemCategory.Mobile);
		m_CategoryList[1].Sort((a, b) => { return (int)b.Rare - (int)a.Rare; });
		m_CategoryList[2] = m_ItemList.getCategoryList(eItemCategory.Equip);
		m_CategoryList[2].Sort((a, b) => { return (int)b.Rare - (int)a.Rare; });
		m_CategoryList[3] = m_ItemList.getCategoryList(eItemCategory.Parts);
		m_CategoryList[3].Sort((a, b) => { return (int)b.Rare - (int)a.Rare; });

		// イベントアイテム、ブーストアイテム、クオリティアップアイテムそしてスキップチケットを足す.
		m_CategoryList[4] = m_ItemList.getCategoryList(eItemCategory.Boost);
		// Tab 4 mixes several categories and one list from the event item list, then orders them
		// by category value, highest first.
		m_CategoryList[4].AddRange(m_ItemList.getCategoryList(eItemCategory.WeaponProgress));
		m_CategoryList[4].AddRange(m_ItemList.getCategoryList(eItemCategory.Ticket));
		m_CategoryList[4].AddRange(m_EventItemList.getCategoryList(eItemCategory.Event));
		m_CategoryList[4].AddRange(m_ItemList.getCategoryList(eItemCategory.SkipTicket));
		m_CategoryList[4].Sort((a, b) => { return (int)b.Category - (int)a.Category; });

		// 素材の表示でスタート.
		m_Filter = 0;

		m_ThumbManager = new cThumbAtlasManager();

		m_ThumbParam.Clear();

		cResourceManager rm = ParentScene.ResourceManager;
		// Waits frame by frame for the bundle; the prefab instantiation below triggers this
		// controller's Awake lookups, so m_VGrid is used only after it.
		cAssetBundle ab = rm.Load("UI/Home/UIInventry", false);
		while (ab.IsLoading) {
			yield return null;
		}
		rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
		ab.Unload(false);

		// Takes the largest category size. Example: counts 12, 40, 3, 0, 7 with GridItemMax 30
		// give 30 thumbs, and with GridItemMax 60 give 40.
		var itemCountMax = m_CategoryList[0].Count;
		for (var i = 1; i < FilterMax; ++i) {
			if (m_CategoryList[i].Count > itemCountMax) {
				itemCountMax = m_CategoryList[i].Count;
			}
		}
		var thumbCreateNum = m_VGrid.GridItemMax;
		if (itemCountMax < thumbCreateNum) {
			thumbCreateNum = itemCountMax;
		}
		m_Thumb = new cPrefabControllerCommonItemThumb[thumbCreateNum];
		if (thumbCreateNum > 0) {
			// Thumbs are created and registered with the atlas manager only when at least one is
			// needed; an empty array is still assigned so later null checks pass.
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_Thumb, eLayer.UI, 0.9f));
			m_ThumbManager.add(m_Thumb);
		}
		// Each thumb becomes a child controller and a grid cell; the virtual grid later binds
		// cells to entries of m_ThumbParam.
		for (var i = 0; i < m_Thumb.Length; i++) {
			var thumb = m_Thumb[i];
			AddChildPrefabController(thumb);
			var item = cMbUICommonItemThumbGridItem.AddComponentToItemThumb(thumb);
			m_VGrid.AddItem(item);
		}

		m_VGrid.SetParam(m_ThumbParam);
		// Opens the gate in Update so button states start being read.
		m_CreateEnd = true;
	}
	// サムネイルリストの構築開始.
	private void startList() {
		m_VGrid.Clear();
		m_ThumbParam.Clear();

		if (m_Thumb != null) {
			foreach (var item in m_CategoryList[m_Filter]) {
				if (item.Count == 0) {
					continue;
				}
				var param = new cItemThumbGridItemParam(item);
				// SortKey records the position in the category list, which the comparers use as
				// the last tie-breaker, keeping the list's own order.
				param.SortKey = m_ThumbParam.Count;
				m_ThumbParam.Add(param);
			}
		}
		// Zero-count items were skipped above, so the grid shows only items the player holds.
		m_ThumbParam.Sort(new cComparer(m_Sort)); // 自前で作るやつ.

		resetGrid();
	}
	// サムネイルリストの構築終了.
	private System.Collections.IEnumerator destroyList() {
		if (m_VGrid != null) {
			m_VGrid.Clear();
		}
		if (m_ThumbParam != null) {
			m_ThumbParam.Clear();
		}
		if (m_ThumbManager != null) {
			// Waits for the atlas manager to finish before the thumbs it serves are destroyed.
			yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
			m_ThumbManager = null;
		}
		// Each thumb is detached from this controller and from the grid before being destroyed.
		if (m_Thumb != null) {
			foreach (var thumb in m_Thumb) {
				RemoveChildPrefabController(thumb);
				m_VGrid.RemoveItem(thumb.Object);
				thumb.Destroy();
			}
			m_Thumb = null;
		}
	}
	// サムネイルリストの表示.
	private void showList() {
		if (m_Thumb == null) {
			return;
		}
		// Shows every pooled thumb, then resets the grid so cells are rebound and the scroll view
		// starts at the top.
		foreach (var thumb in m_Thumb) {
			thumb.Show();
		}
		resetGrid();
	}
	// サムネイルリストの非表示.
	private void hideList() {
		if (m_Thumb == null) {
			return;
		}
		foreach (var thumb in m_Thumb) {
			thumb.Hide();
		}
	}

	public override void OnDestroy() {
	}

	//------------------------------------------------------------
	// 実行.
	//------------------------------------------------------------
	public System.Collections.IEnumerator execute() {
		// The atlas manager coroutine is started without waiting and runs alongside the input
		// loop.
		cGameManager.StartCoroutine(m_ThumbManager.execute());
		updateFilter();
		Show();
		startList();
		// フェードイン開始.
		GenericUI.FadeIn();
		// Each pass waits one frame, then acts on the flags Update latched for that frame.
		while (m_Quest == null) {
			yield return null;
			// 共通メニュー表示中.
			if (GenericUI.IsGenericMenuShow) {
				// While the common menu is open, only a chosen scene name ends the loop; an empty
				// name keeps polling.
				m_NextScene = GenericUI.GetNextSceneName();
				if (m_NextScene != string.Empty) {
					break;
				}
				continue;
			}
			// もどるボタンが押された場合.
			if (m_BackPress || BackButton) {
				// A null m_NextScene tells the caller the back button was used rather than a scene
				// picked from the menu.
				m_NextScene = null;
				break;
			}
			// メニューボタンが押された場合.
			if (m_MenuPress) {
				GenericUI.ShowGenericMenu();
				continue;
			} else if (m_SortPress) {
				// Advances the sort mode; setSort wraps 3 back to 0, so presses cycle 0, 1, 2, 0.
				setSort(m_Sort + 1);
				continue;
			}
			{
				// サムネイルリストでキーがきれた場合.
				int i;
				// The first pressed tab wins; pressing the tab already shown rebuilds nothing.
				for (i = 0; i < FilterMax; i++) {
					if (m_FilterPress[i]) {
						if (m_Filter != i) {
							m_Filter = i;
							updateFilter();
							startList();
						}
						break;
					}
				}
				if (m_Thumb != null) {
					// Only the first visible pressed thumb is handled per frame, and the loop
					// waits for the detail popup to close before continuing.
					foreach (var thumb in m_Thumb) {
						if (thumb.IsShow && thumb.Press) {
							// 	決定音を鳴らす.
							SoundManager.PlaySE("se009");

							cItem item = thumb.Item;
							// まず買えるか.
							cPrefabControllerHomeUIItemDetail.eMode mode = cPrefabControllerHomeUIItemDetail.eMode.WithSale;
							// Items that cannot be sold open the popup without the sell option.
							if (!item.IsSalable) {
								mode = cPrefabControllerHomeUIItemDetail.eMode.Simple;
							}
							yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIItemDetail.ShowDetail(item, this, eLayer.UI, mode));
							thumb.setItem(item);
							updateCount();
							// 売却で数が0になった時の処理.
							if (item.Count <= 0) {
								// After a sale empties the stack, the item leaves the category
								// list and its grid entry, found through the cell's ParamIndex, is
								// removed before the grid is rebuilt.
								m_CategoryList[m_Filter].Remove(item);
								var thumbParam = thumb.Object.GetComponent<cMbUIVirtualGridItem>();
								if (thumbParam != null) {
									var index = thumbParam.ParamIndex;
									// アイテムを消す.
									m_ThumbParam.RemoveAt(index);
								}
								m_VGrid.Clear();
								// 作り直し.
								resetGrid();
							}
							break;
						}
					}
				}
			}
		}

		// フェードアウト開始.
		GenericUI.FadeOut();
		// The screen is hidden and the list destroyed only after the fade-out completes.
		while (GenericUI.IsFadePlaying) {
			yield return null;
		}

		Hide();
		hideList();
		yield return cGameManager.StartCoroutine(destroyList());
	}

	public override void Awake() {
		// 各ボタンなどの設定.
		var indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_VGrid = indexer.getComponent<cMbUIVirtualGrid>("Grid");
		m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
		m_MenuButton = indexer.getGameObject("Menu").GetComponent<Samurai.UI.cMbUIControlButton>();
		m_BackButton = indexer.getGameObject("Back").GetComponent<Samurai.UI.cMbUIControlButton>();
		m_SortButton = indexer.getGameObject("Sort").GetComponent<Samurai.UI.cMbUIControlButton>();
		m_MoneyCount = indexer.getGameObject("Money/Label").GetComponent<UILabel>();
		m_SortName = indexer.getGameObject("Sort/Label").GetComponent<UILabel>();
		// Buttons are looked up as Filter1 to Filter5 and stored at indexes 0 to 4; all tab
		// highlights start off.
		for (var i = 0; i < FilterMax; i++) {
			var no = i + 1;
			var obj = indexer.getGameObject("Filter" + no);
			m_FilterButton[i] = obj.GetComponent<Samurai.UI.cMbUIControlButton>();
			m_FilterButtonEffect[i] = obj.GetComponent<cMbUICommonTabEffect>();
			m_FilterButtonEffect[i].SetEnable(false);
		}
		m_SortName.text = Text.Get("HomeInventrySort0");
		m_Sort = 0;

		m_NoItemObj = indexer.getGameObject("NoItem");
		m_NoItemText = indexer.getComponent<UILabel>("NoItemText");

		updateCount();

		ShowInit();
	}
	public override void Start() {
		InitializeEnd();
	}

	//------------------------------------------------------------
	public override void Update() {
		if (!m_CreateEnd) {
			return;
		}
		// Input is ignored until creation ends, initialization completes and no show or hide
		// animation is playing.
		if (!IsInitialize) {
			return;
		}
		if (IsPlaying) {
			return;
		}
		// Each flag is true only on frames where its button reports Release, so execute sees one
		// press per release.
		m_MenuPress = (m_MenuButton.State == eBtnState.Release);
		m_BackPress = (m_BackButton.State == eBtnState.Release);
		m_SortPress = (m_SortButton.State == eBtnState.Release);
		for (var i = 0; i < FilterMax; i++) {
			m_FilterPress[i] = (m_FilterButton[i].State == eBtnState.Release);
		}
	}

	/// <summary>
	/// Highlights only the active tab; missing tab effects are skipped.
	/// </summary>
	private void updateFilter() {
		for (var i = 0; i < FilterMax; i++) {
			if (m_FilterButtonEffect[i] != null) {
				m_FilterButtonEffect[i].SetEnable(i == m_Filter);
			}
		}
	}
	private void resetGrid() {
		// The empty-list message key is chosen per tab, e.g. filter 2 reads HomeInventryNoItem2.
		m_NoItemText.text = Text.Get("HomeInventryNoItem" + m_Filter);
		// The NoItem object appears only when the active category list is empty.
		CSTransform.SetSafeActive(m_NoItemObj, ItemCount == 0);
		m_VGrid.Refresh();
		m_ScrollView.ResetPosition();
		m_ScrollView.InitScrollBounds(false);
	}

	// 所持数などの表示を更新.
	private void updateCount() {
		var money = GameManager.ParamManager.Player.Money;
		m_MoneyCount.text = string.Format(Text.Get("HomeInventryMoney"), money);
	}

	// カテゴリでソートする（SortByCustomでこのメソッドを登録する）.
	public int sortCustomCategory(UnityEngine.Transform a, UnityEngine.Transform b) {
		// Transform names must parse as integers, otherwise int.Parse throws; a lower number sorts
		// first.
		var no_a = int.Parse(a.name);
		var no_b = int.Parse(b.name);
		return no_a - no_b;
	}
	// 優先度でソートする（SortByCustomでこのメソッドを登録する）.
	public int sortCustomRarity(UnityEngine.Transform a, UnityEngine.Transform b) {
		// The parsed name is used as an index into m_Thumb, so it must be within the pool size;
		// higher rarity sorts first.
		var thumb_a = m_Thumb[int.Parse(a.name)];
		var thumb_b = m_Thumb[int.Parse(b.name)];
		return (int)thumb_b.Item.Rare - (int)thumb_a.Item.Rare;
	}
	// 価格でソートする（SortByCustomでこのメソッドを登録する）.
	public int sortCustomPrice(UnityEngine.Transform a, UnityEngine.Transform b) {
		var thumb_a = m_Thumb[int.Parse(a.name)];
		var thumb_b = m_Thumb[int.Parse(b.name)];
		return thumb_b.Item.Price - thumb_a.Item.Price;
	}
	/// <summary>
	/// Clears the grid before the early return, then wraps values of SortMax or more to 0, re-sorts
	/// the params, updates the label and rebuilds the grid.
	/// </summary>
	private void setSort(int no) {
		m_VGrid.Clear();
		if (m_Sort == no) {
			return;
		}
		m_Sort = no;
		if (m_Sort >= SortMax) {
			m_Sort = 0;
		}
		m_ThumbParam.Sort(new cComparer(m_Sort)); // 自前で作るやつ.
		switch(m_Sort) {
			case 0: {
				// 入手順.
				m_SortName.text = Text.Get("HomeInventrySort0");
				break;
			}
			case 1: {
				// レア度順.
				m_SortName.text = Text.Get("HomeInventrySort1");
				break;
			}
			default: {
				// 価格順.
				m_SortName.text = Text.Get("HomeInventrySort2");
				break;
			}
		}
		resetGrid();
	}

	/// <summary>
	/// Non-generic comparer because m_ThumbParam is an ArrayList of cItemThumbGridItemParam. Each
	/// sort mode compares one key after another and falls through to the next on a tie.
	/// </summary>
	private class cComparer : System.Collections.IComparer {
		private delegate int dCompare(cItemThumbGridItemParam x, cItemThumbGridItemParam y);

		private delegate int dGetValue(cItemThumbGridItemParam x);

		private int m_SortType;

		public cComparer(int sortType) {
			m_SortType = sortType;
		}

		/// <summary>
		/// Unknown sort types fall back to the default order.
		/// </summary>
		int System.Collections.IComparer.Compare(object objx, object objy) {
			cItemThumbGridItemParam x = (cItemThumbGridItemParam)objx;
			cItemThumbGridItemParam y = (cItemThumbGridItemParam)objy;

			switch (m_SortType) {
				case 0:
					return CompareDefault(x, y);
				case 1:
					return CompareRare(x, y);
				case 2:
					return ComparePrice(x, y);
			}
			return CompareDefault(x, y);
		}

		/// <summary>
		/// With CompareSub's sign rule and the negated getters, this orders by category ascending,
		/// then SortNo ascending, then original list position.
		/// </summary>
		private int CompareDefault(cItemThumbGridItemParam x, cItemThumbGridItemParam y) {
			int result = 0;

			if (CompareSub(x, y, out result, GetValueCategory)) {
				return result;
			}
			if (CompareSub(x, y, out result, GetValueSortNo)) {
				return result;
			}
			if (CompareSub(x, y, out result, GetValueDefault)) {
				return result;
			}
			return result;
		}

		/// <summary>
		/// Rarity descending, then the same keys as the default order.
		/// </summary>
		private int CompareRare(cItemThumbGridItemParam x, cItemThumbGridItemParam y) {
			int result = 0;

			if (CompareSub(x, y, out result, GetValueRare)) {
				return result;
			}
			if (CompareSub(x, y, out result, GetValueCategory)) {
				return result;
			}
			if (CompareSub(x, y, out result, GetValueSortNo)) {
				return result;
			}
			if (CompareSub(x, y, out result, GetValueDefault)) {
				return result;
			}
			return result;
		}

		/// <summary>
		/// Price descending, then the same keys as the default order.
		/// </summary>
		private int ComparePrice(cItemThumbGridItemParam x, cItemThumbGridItemParam y) {
			int result = 0;

			if (CompareSub(x, y, out result, GetValuePrice)) {
				return result;
			}
			if (CompareSub(x, y, out result, GetValueCategory)) {
				return result;
			}
			if (CompareSub(x, y, out result, GetValueSortNo)) {
				return result;
			}
			if (CompareSub(x, y, out result, GetValueDefault)) {
				return result;
			}
			return result;
		}

		private int GetValueDefault(cItemThumbGridItemParam x) {
			return(-x.SortKey);
		}

		/// <summary>
		/// Negating the value makes the lower category number sort first.
		/// </summary>
		private int GetValueCategory(cItemThumbGridItemParam x) {
			// カテゴリーをアイテム優先に変更。
			return(-(int)x.Item.Category);
		}

		private int GetValueSortNo(cItemThumbGridItemParam x) {
			return(-x.Item.ItemData.SortNo);
		}

		private int GetValueRare(cItemThumbGridItemParam x) {
			return((int)x.Item.Rare);
		}

		private int GetValuePrice(cItemThumbGridItemParam x) {
			return(x.Item.Price);
		}

		/// <summary>
		/// Returns f(y) - f(x), so a larger value sorts first. Example: x price 500 and y price 200
		/// give -300, placing x before y; zero means a tie and the caller tries the next key.
		/// </summary>
		private bool CompareSub(cItemThumbGridItemParam x, cItemThumbGridItemParam y, out int result, dGetValue func) {
			result = func(y) - func(x);
			return (result != 0);
		}
	}




	//------------------------------------------------------------
	// メンバ変数
	//------------------------------------------------------------

	// フィルタ.
	private int m_Filter;
	// ソート順.
	private int m_Sort;

	// アイテムのカテゴリ別の登録.
	private List<cItem>[] m_CategoryList;

	/// <summary>
	/// Set at the end of create; Update ignores input until then.
	/// </summary>
	private bool m_CreateEnd;

	/// <summary>
	/// Grid entries for the active tab in display order; startList and setSort rebuild and re-sort
	/// it.
	/// </summary>
	private System.Collections.ArrayList m_ThumbParam = new System.Collections.ArrayList();
	// アイテムサムネイル.
	private cPrefabControllerCommonItemThumb[] m_Thumb;
	// サムネイルアトラスの管理.
	private cThumbAtlasManager m_ThumbManager;

	private cItemList m_ItemList;
	private cItemList m_EventItemList;

	// リスト.
	private cMbUIVirtualGrid m_VGrid;

	private UIScrollView m_ScrollView;

	// 使うもの.

	private cQuestInfomation m_Quest;
	private eQuestCommonResult m_Result;
	/// <summary>
	/// Scene chosen from the common menu, or null when the screen was closed with back.
	/// </summary>
	private string m_NextScene;

	// メニューパーツ.

	private cMbUIControlButton m_MenuButton;
	private cMbUIControlButton m_BackButton;
	private cMbUIControlButton m_SortButton;
	private bool m_MenuPress;
	private bool m_BackPress;
	private bool m_SortPress;

	private UILabel m_MoneyCount;

	private UILabel m_SortName;

	private UnityEngine.GameObject m_NoItemObj;
	private UILabel m_NoItemText;

	// フィルタ.
	private cMbUIControlButton[] m_FilterButton;
	private cMbUICommonTabEffect[] m_FilterButtonEffect;
	/// <summary>
	/// Per-tab press flags written by Update and read by execute.
	/// </summary>
	private bool[] m_FilterPress;
}

}
