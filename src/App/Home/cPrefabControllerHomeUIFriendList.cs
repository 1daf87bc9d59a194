/*
 * Builds the friend list screen: Create loads and instantiates its prefab, Awake caches the tab,
 * deny-all and counter controls, and Update turns button states into flags once per frame. For
 * each list phase the caller runs CreateItem, which discards old rows, sorts the chosen friends
 * and builds one row and one thumbnail per friend under the grid. SetUp then fills those rows, the
 * request badge and the thumbnails. m_FriendList, m_CellItem and m_ThumbList share indexes, so an
 * index returned by PressRemove, PressAgree or PressReject names an entry of the sorted list, and
 * the tab Press methods switch m_Mode and recolor the tabs through SetUpButton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Common;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>フレンド一覧 UI</summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class cPrefabControllerHomeUIFriendList : aPrefabController {
		//--------------------------------
		///<summary>定数</summary>
		private const float		NO_SELECT_BUTTON	= 0.5f;
		private const int FilterMax = 3;
		private cMbUIControlIndexer					m_Indexer = null;
		private cMbUIControlButton					m_FriendListButton = null;
		private cMbUICommonTabEffect				m_FriendListButtonEffect = null;
		/// <summary>
		/// Update sets this when the button reports Release and clears it only on Normal, so any
		/// other state keeps the last value; the requested and search flags follow the same rule.
		/// </summary>
		private bool								m_pressFriendList = false;
		private cMbUIControlButton					m_RequestedListButton = null;
		private cMbUICommonTabEffect				m_RequestedListButtonEffect = null;
		private bool								m_pressRequestedList = false;
		private cMbUIControlButton					m_SearchButton = null;
		private cMbUICommonTabEffect				m_SearchButtonEffect = null;
		private bool								m_pressSearch = false;
		private cThumbAtlasManager					m_ThumbManager		= null;
		private cMbUIControlButton					m_DenyAllButton = null;
		private bool								m_pressDenyAll		= false;
		private UILabel								m_Count				= null;
		private UILabel								m_CountMax			= null;
		private UIGrid								m_Grid				= null;
		/// <summary>
		/// After CreateItem this holds the list on screen in sorted order, and its index i matches
		/// m_CellItem[i] and m_ThumbList[i].
		/// </summary>
		private List<cFriend>						m_FriendList		= new List<cFriend>();
		/// <summary>
		/// Holds the enum's default value until reload or a tab press sets it; it decides which tab
		/// is highlighted, how rows lay out and which row buttons the Press methods check.
		/// </summary>
		private eFriendListMode						m_Mode;
		private cPrefabControllerHomeUIFriendListItem[]						m_CellItem;
		private cPrefabControllerCommonSamuraiThumb[]						m_ThumbList;
		/// <summary>
		/// Orders friends by calling compare on their LoginTime values, so the order follows
		/// whatever sign convention compare uses.
		/// </summary>
		private class cFriendComparer : IComparer<cFriend> {
			public cFriendComparer () {}
			public int Compare(cFriend x, cFriend y) {
				return x.LoginTime.compare(y.LoginTime);
			}
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ</summary>
		public cPrefabControllerHomeUIFriendList(aSceneController parentScene)
			: base(parentScene) {
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>呼出元が呼ぶ</summary>
		public IEnumerator Create() {
			cResourceManager	rm	= this.ParentScene.ResourceManager;

			// The bundle is polled once per frame until it has loaded, instantiated with this
			// controller as owner, then unloaded with false.
			cAssetBundle    ab = rm.Load("UI/Home/UIFriendList", false);
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);

		}
		//--------------------------------------------------------
		public void reload() {
			// Returns to the friend-list tab and recolors the tabs, but does not rebuild rows, so
			// CreateItem and SetUp must follow for the content to match.
			m_Mode = eFriendListMode.FriendList;
			SetUpButton();
		}

		/// <summary>
		/// Rebuilds every row for one phase; it must run before SetUp, ShowItems and
		/// StartThumbManager, which all use the arrays and the thumbnail manager it creates.
		/// </summary>
		public IEnumerator CreateItem(eHomeFriendListPhase phase, List<cFriend> friend_list, List<cFriend> requested_list) {
			ClearCellItem();
			if (phase == eHomeFriendListPhase.RequestedList) {
				// A null requested list becomes an empty one, so the Requested tab shows its empty
				// message.
				this.m_FriendList = requested_list ?? new List<cFriend>();
				// Deny-all accepts input only when at least one request exists; SetUpButton
				// disables it on every tab change, so this line is what turns it back on.
				m_DenyAllButton.Mode = (this.m_FriendList == null || m_FriendList.Count <= 0) ? eBtnInputMode.Disable : eBtnInputMode.Hold;
			} else {
				this.m_FriendList = friend_list;
			}
			cFriendComparer comparer = new cFriendComparer();
			// List.Sort works in place, so the list object the caller passed in is reordered as
			// well, unless it was the new empty list made above.
			this.m_FriendList.Sort(comparer);
			
			// Both arrays are sized to the friend count; with zero friends they are empty and the
			// creation coroutines are still started.
			m_CellItem			= new cPrefabControllerHomeUIFriendListItem[m_FriendList.Count];
			yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIFriendListItem.CreateArray(this.ParentScene, m_CellItem));
			m_ThumbList 		= new cPrefabControllerCommonSamuraiThumb[m_FriendList.Count];
			yield return cGameManager.StartCoroutine (cPrefabControllerCommonSamuraiThumb.createArray (this.ParentScene, m_ThumbList, eLayer.UI, 1.0f));

			// The thumbnail manager receives every thumbnail together with the BoxCollider of the
			// Draggable object.
			BoxCollider			collider 	= m_Indexer.getGameObject("Draggable").GetComponent<BoxCollider>();
			m_ThumbManager	= new cThumbAtlasManager();
			m_ThumbManager.add(m_ThumbList, collider);

			// Row i hosts thumbnail i, which keeps the shared index intact.
			for (int i = 0; i < m_CellItem.Length; i++) {
				m_CellItem[i].SetChild(m_ThumbList[i]);
			}

			GameObject scrollview = m_Indexer.getGameObject("ScrollView");
			// Each row is initialised against the scroll view, registered as a child controller
			// and parented under the grid, which is where ClearCellItem looks for it later.
			for (int i = 0; i < m_CellItem.Length; i++) {
				cPrefabControllerHomeUIFriendListItem	panel = m_CellItem[i];
				cListPanelUtility.Initialize(scrollview, panel.Object);
				base.AddChildPrefabController(panel);
				panel.Object.transform.parent = m_Grid.transform;
			}

			// The empty message depends on the phase: one text for no requests, another for no
			// friends.
			bool noitem = m_ThumbList.Length == 0;
			if (noitem) {
				if (phase == eHomeFriendListPhase.RequestedList) {
					m_Indexer.getComponent<UILabel>("NoItemLabel").text = Text.Get("FriendListNoRequested");
				} else {
					m_Indexer.getComponent<UILabel>("NoItemLabel").text = Text.Get("FriendListNoFriend");
				}
			}
			CSTransform.SetSafeActive(m_Indexer.getGameObject("NoItem"), noitem);
		}

		/// <summary>
		/// Counts come from the player's own friend list and slot count, not from the list on
		/// screen; with 52 friends and 50 slots the numerator uses the CommonNumeratorOver format
		/// instead of CommonNumerator.
		/// </summary>
		public void UpdateFriendNum() {
			int CurFriend = GameManager.ParamManager.Player.FriendList.Count;
			int MaxFriend = GameManager.ParamManager.Player.FriendSlotCount;
			
			if(CurFriend <= MaxFriend) 
				m_Count.text = string.Format(Text.Get("CommonNumerator"), CurFriend);
			else 
				m_Count.text = string.Format(Text.Get("CommonNumeratorOver"), CurFriend);
			
			m_CountMax.text = string.Format(Text.Get("CommonDenominator"), MaxFriend);
		}

		/// <summary>
		/// Destroys only rows whose parent is still the Grid object, after removing them from the
		/// UIGrid; the array itself is kept, and the thumbnail manager is dropped, so a new one
		/// must come from CreateItem.
		/// </summary>
		public void ClearCellItem() {
			if (m_CellItem == null) {
				return;
			}
			GameObject grid = m_Indexer.getGameObject("Grid");
			for (int i = 0; i < m_CellItem.Length; i++) {
				cPrefabControllerHomeUIFriendListItem	panel = m_CellItem[i];
				if (panel != null) {
					if (CSTransform.GetParent(panel.Object) == grid) {
						grid.GetComponent<UIGrid>().RemoveChild(panel.Object.transform);
						panel.Destroy(true);
					}
				}
			}
			m_ThumbManager = null;
		}
		
		/// <summary>
		/// Call after rows are added or removed: the grid lays out its children again, and the
		/// scroll view returns to its start and recomputes its bounds.
		/// </summary>
		public void RepositionItem() {
			UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
			UIScrollView scrollview = m_Indexer.getComponent<UIScrollView>("ScrollView");
			grid.Reposition();
			scrollview.ResetPosition();
			scrollview.InitScrollBounds(false, true);
		}

		/// <summary>
		/// Depends on CreateItem having run for the current list; every row gets the current m_Mode
		/// and the friend at its own index.
		/// </summary>
		public void SetUp(int RequestedCount) {
			for (int i = 0; i < m_CellItem.Length; i++) {
				m_CellItem[i].SetUp(this.m_Mode, this.m_FriendList[i]);
			}
			
			UISprite spr = m_Indexer.getComponent<UISprite>("Badge");
			// The badge appears only when there is at least one request; a count below 10 selects
			// st_badge02, so 9 gets st_badge02 and 12 gets st_badge03, and MakePixelPerfect then
			// sizes the sprite to the chosen image.
			CSTransform.SetSafeActive(spr.gameObject, RequestedCount > 0);
			spr.spriteName = (RequestedCount < 10) ? "st_badge02" : "st_badge03";
			spr.MakePixelPerfect();
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "RequestedCount", delegate(UILabel lbl) {
				lbl.text = RequestedCount.ToString();
			});

			// Each thumbnail shows the friend at the same index and responds only to hold input.
			for (int i = 0; i < m_ThumbList.Length; i++) {
				m_ThumbList[i].setSamurai(this.m_FriendList[i].Samurai, eSamuraiThumbType.None);
				m_ThumbList[i].setButtonMode(eBtnInputMode.HoldOnly);
			}

			UpdateFriendNum();
		}
		
		/// <summary>
		/// Starts the manager's execute coroutine without waiting for it, while FinishThumbManager
		/// waits for finish; both need the manager that CreateItem sets and ClearCellItem clears.
		/// </summary>
		public void StartThumbManager() {
			cGameManager.StartCoroutine (m_ThumbManager.execute());
		}
		public IEnumerator FinishThumbManager() {
			yield return cGameManager.StartCoroutine (m_ThumbManager.finish());
		}
		
		public void ShowList(bool active) {
			CSTransform.SetSafeActive(m_Indexer.getGameObject("List"), active);
		}
		public void ShowItems() {
			if (m_CellItem == null) {
				return;
			}
			// Loops over m_ThumbList's length, which CreateItem makes equal to m_CellItem's
			// length.
			for (int i = 0; i < m_ThumbList.Length; i++) {
				m_CellItem[i].Show(0f);
			}
		}

		/// <summary>
		/// Recolors the three tabs so only the tab for m_Mode keeps its default color and tab
		/// effect; deny-all is disabled on every call.
		/// </summary>
		public void SetUpButton () {
			m_DenyAllButton.Mode = eBtnInputMode.Disable;

			Color NoSelectColor = new Color(NO_SELECT_BUTTON, NO_SELECT_BUTTON, NO_SELECT_BUTTON);
			switch (m_Mode) {
			case eFriendListMode.FriendList:
				cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "FriendListButton", delegate(UIButton btn) {
					btn.ResetDefaultColor();
				});
				cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "RequestedButton", delegate(UIButton btn) {
					btn.defaultColor = NoSelectColor;
				});
				cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "SearchButton", delegate(UIButton btn) {
					btn.defaultColor = NoSelectColor;
				});
				m_FriendListButtonEffect.SetEnable(true);
				m_RequestedListButtonEffect.SetEnable(false);
				m_SearchButtonEffect.SetEnable(false);
				break;
			case eFriendListMode.Requested:
				cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "FriendListButton", delegate(UIButton btn) {
					btn.defaultColor = NoSelectColor;
				});
				cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "RequestedButton", delegate(UIButton btn) {
					btn.ResetDefaultColor();
				});
				cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "SearchButton", delegate(UIButton btn) {
					btn.defaultColor = NoSelectColor;
				});
				m_FriendListButtonEffect.SetEnable(false);
				m_RequestedListButtonEffect.SetEnable(true);
				m_SearchButtonEffect.SetEnable(false);
				break;
			case eFriendListMode.Search:
				cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "FriendListButton", delegate(UIButton btn) {
					btn.defaultColor = NoSelectColor;
				});
				cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "RequestedButton", delegate(UIButton btn) {
					btn.defaultColor = NoSelectColor;
				});
				cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "SearchButton", delegate(UIButton btn) {
					btn.ResetDefaultColor();
				});
				m_FriendListButtonEffect.SetEnable(false);
				m_RequestedListButtonEffect.SetEnable(false);
				m_SearchButtonEffect.SetEnable(true);
				break;
			}
		}

		/// <summary>
		/// Returns the index of the first row whose remove flag is set, or -1 when none is set or
		/// the friend-list tab is not active.
		/// </summary>
		public int PressRemove() {
			int remove_index = -1;
			if (m_Mode == eFriendListMode.FriendList) {
				for (int i = 0; i < m_CellItem.Length; i++) {
					if (m_CellItem[i].PressRemove()) {
						remove_index = i;
						break;
					}
				}
			}
			return remove_index;
		}
		/// <summary>
		/// Same scan for the agree flag, which counts only on the requested tab.
		/// </summary>
		public int PressAgree() {
			int agree_index = -1;
			if (m_Mode == eFriendListMode.Requested) {
				for (int i = 0; i < m_CellItem.Length; i++) {
					if (m_CellItem[i].PressAgree()) {
						agree_index = i;
						break;
					}
				}
			}
			return agree_index;
		}
		public int PressReject() {
			int reject_index = -1;
			if (m_Mode == eFriendListMode.Requested) {
				for (int i = 0; i < m_CellItem.Length; i++) {
					if (m_CellItem[i].PressReject()) {
						reject_index = i;
						break;
					}
				}
			}
			return reject_index;
		}

		/// <summary>
		/// Always returns false when this tab is already active. Otherwise it returns the polled
		/// flag and, when that flag is true, switches m_Mode and recolors the tabs, so a caller
		/// sees true once per switch.
		/// </summary>
		public bool PressFriendList() {
			if (m_Mode != eFriendListMode.FriendList) {
				if (m_pressFriendList) {
					m_Mode = eFriendListMode.FriendList;
					SetUpButton();
				}
				return m_pressFriendList;
			}
			return false;
		}
		public bool PressRequestedList() {
			if (m_Mode != eFriendListMode.Requested) {
				if (m_pressRequestedList) {
					m_Mode = eFriendListMode.Requested;
					SetUpButton();
				}
				return m_pressRequestedList;
			}
			return false;
		}
		public bool PressSearch() {
			if (m_Mode != eFriendListMode.Search) {
				if (m_pressSearch) {
					m_Mode = eFriendListMode.Search;
					SetUpButton();
				}
				return m_pressSearch;
			}
			return false;
		}
		/// <summary>
		/// Reports the deny-all flag only while the requested tab is active.
		/// </summary>
		public bool PressDenyAll() {
			if (m_Mode == eFriendListMode.Requested) {
				return m_pressDenyAll;
			}
			return false;
		}
		
		//---------------------------------------------
		//monobehaviour
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void Awake() {
			// Controls are found by name through the indexer; the counters and tab colors are set
			// here so they are correct before any list is built.
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_FriendListButton = m_Indexer.getUIController<cMbUIControlButton>("FriendListButton");
			m_RequestedListButton = m_Indexer.getUIController<cMbUIControlButton>("RequestedButton");
			m_SearchButton = m_Indexer.getUIController<cMbUIControlButton>("SearchButton");
			m_FriendListButtonEffect = m_FriendListButton.GetComponent<cMbUICommonTabEffect>();
			m_RequestedListButtonEffect = m_RequestedListButton.GetComponent<cMbUICommonTabEffect>();
			m_SearchButtonEffect = m_SearchButton.GetComponent<cMbUICommonTabEffect>();
			m_Grid = m_Indexer.getComponent<UIGrid>("Grid");
			m_DenyAllButton = m_Indexer.getUIController<cMbUIControlButton>("DenyAll");
			m_Count = m_Indexer.getGameObject("Count").GetComponent<UILabel>();
			m_CountMax = m_Indexer.getGameObject("CountMax").GetComponent<UILabel>();
			UpdateFriendNum();
			SetUpButton();
			this.ShowInit();
		}

		///////////////////////////////////////////////////////////////////////////////
		/// <summary>開始時</summary>
		public override void Start() {
			this.InitializeEnd();
		}

		///////////////////////////////////////////////////////////////////////////////
		/// <summary>継続処理</summary>
		public override void Update() {

			// Until initialization ends, and while IsPlaying is true, every flag keeps its
			// previous value.
			if (!this.IsInitialize) {
				return;
			}
			if (this.IsPlaying) {
				return;
			}

			if (m_FriendListButton.State == eBtnState.Release) {
				m_pressFriendList = true;
			}
			if (m_FriendListButton.State == eBtnState.Normal) {
				m_pressFriendList = false;
			}
			
			if (m_RequestedListButton.State == eBtnState.Release) {
				m_pressRequestedList = true;
			}
			if (m_RequestedListButton.State == eBtnState.Normal) {
				m_pressRequestedList = false;
			}

			if (m_SearchButton.State == eBtnState.Release) {
				m_pressSearch = true;
			}
			if (m_SearchButton.State == eBtnState.Normal) {
				m_pressSearch = false;
			}
			
			// Unlike the tab flags, the deny-all flag is cleared by any state other than Release.
			if (m_DenyAllButton.State == eBtnState.Release) {
				m_pressDenyAll = true;
			} else {
				m_pressDenyAll = false;
			}
		}
	}

}
