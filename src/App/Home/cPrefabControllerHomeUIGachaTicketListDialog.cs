/*
 * Builds and drives a scrollable dialog that lists ticket gachas. Create loads the dialog and row
 * prefabs from asset bundles. It then builds one non-clickable item thumbnail per gacha, wraps
 * each thumbnail in a list row, and adds the rows to the grid before laying out the scroll view.
 * ShowAll, HideAll and the Check methods read m_ListItem, which only Create fills, so Create must
 * finish first. The caller then polls PressBackButton and the two Check methods to learn which
 * button the player released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	/// <summary>
	/// チケットガチャ専用リスト表示
	/// </summary>
	public class cPrefabControllerHomeUIGachaTicketListDialog : aPrefabController {
		private UIGrid m_Grid;
		private UIScrollView m_ScrollView;
		/// <summary>
		/// One row per entry of the gacha list, in the same order as the list; filled by Create and
		/// scanned in that order by the Check methods.
		/// </summary>
		private List<cPrefabControllerHomeUIGachaTicketListItem> m_ListItem;
		private List<cItem> m_TicketList;
		private cMbUIControlButton m_BackButton;
		private cMbUIControlButton m_BackFilter;
		private List<cGachaOperationData.cGachaListData> m_TicketGachaList;
		private GameObject m_NoItemLabel;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerHomeUIGachaTicketListDialog(aSceneController parentScene) : base(parentScene) {
		}
		/// <summary>
		/// True when the generic back input, the close button or the background filter collider is
		/// in the Release state, so tapping outside the dialog also counts as going back.
		/// </summary>
		public bool PressBackButton {
			get {
				return BackButton || m_BackButton.State == eBtnState.Release || m_BackFilter.State == eBtnState.Release;
			}
		}

		public IEnumerator Create(List<cGachaOperationData.cGachaListData> gachas) {
			// 必要なアセットバンドルのロード
			cResourceManager rm = ParentScene.ResourceManager;
			// The binder covers both prefabs used below and is held until every row has been
			// built; it is released near the end of Create.
			cAssetBundleBinder binder = rm.LoadBinder("UI/Home", new string[] {"UIGachaTicketListDialog", "UIGachaTicketListItem"});
			while (binder.IsLoading) yield return null;
			cAssetBundle ab = rm.Load("UI/Home/UIGachaTicketListDialog");
			while (ab.IsLoading) yield return null;
		
			// プレファブを実体化
			GameObject obj = rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			obj.transform.localPosition = Vector3.zero;
			ab.Unload();

			// 子GameObject以下を初期化
			NGUITools.DestroyChildren(m_Grid.transform);

			// チケット
			m_TicketGachaList = gachas;
			int iCount = m_TicketGachaList.Count;
			cPrefabControllerCommonItemThumb[] prefabs = new cPrefabControllerCommonItemThumb[iCount];
			// Thumbnails are created in one batch for the whole array, one slot per gacha, and the
			// loop below then configures each slot.
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, prefabs, eLayer.UI_Over, 1.0f));
			for (int i = 0; i < iCount; i++) {
				// The thumbnail shows the player's own item for the gacha's ticket, found by the
				// id in Param.Ticket.
				prefabs[i].setItem(GameManager.ParamManager.Player.ItemList.find(gachas[i].Param.Ticket), eItemThumbType.None);
				prefabs[i].setVerySimple();
				prefabs[i].setButtonMode(eBtnInputMode.NoInput);	// 押せない
				yield return cGameManager.StartCoroutine(prefabs[i].loadAtlas());
			}

			// アイテム追加
			ab = rm.Load("UI/Home/UIGachaTicketListItem");
			while (ab.IsLoading) yield return null;
			m_ListItem = new List<cPrefabControllerHomeUIGachaTicketListItem>();
			for (int i = 0; i < iCount; ++i) {
				// 各プレハブの実体化
				m_ListItem.Add(new cPrefabControllerHomeUIGachaTicketListItem(ParentScene));
				rm.InstantiatePrefabUI(ab.Object, m_ListItem[i], eLayer.UI_Over);
				// Row i gets thumbnail i and gacha i, so each row pairs a ticket image with its
				// own gacha data.
				m_ListItem[i].SetThumbnail(prefabs[i].Object);
				m_ListItem[i].SetTicketData(gachas[i]);
				prefabs[i].Show(0.0f); // Showしておく(これをNGUIのParent-Childの系列に組み込んでおかないと、画像がない状態になる)
			}
			ab.Unload();

			// 後処理開放
			binder.Release();
			// A frame passes after the rows are built and another after they join the grid, and
			// only then does Reposition lay them out.
			yield return null;

			// Gridに子を追加
			m_ListItem.ForEach(x => {
				m_Grid.AddChild(x.Object.transform);
			});
			yield return null;
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			m_ScrollView.InitScrollBounds(false, true);
			// The NoItem label is shown only when the list is empty; with zero gachas both loops
			// are skipped and the grid stays empty.
			CSTransform.SetSafeActive(m_NoItemLabel, iCount <= 0);
		}

		/// <summary>
		/// Shows the dialog and every row with no delay, plays a sound, then waits until the show
		/// animation stops playing.
		/// </summary>
		public IEnumerator ShowAll() {
			Show(0);
			SoundManager.PlaySE("se009");
			m_ListItem.ForEach(x => {
				x.Show(0);
			});
			while (IsPlaying) yield return null;
		}

		/// <summary>
		/// Only the dialog itself is hidden here; the rows get no Hide call of their own.
		/// </summary>
		public IEnumerator HideAll() {
			Hide(0);
			SoundManager.PlaySE("se003");
			while (IsPlaying) yield return null;
		}

		/// <summary>
		/// Returns the ticket of the first row whose detail button is in the Release state, or null
		/// when no row's button is.
		/// </summary>
		public cItem CheckItemListDetailButton() {
			foreach (var item in m_ListItem) {
				if (item.PressDetail) {
					return item.Ticket;
				}
			}
			return null;
		}
		/// <summary>
		/// Same scan as the detail check, but it returns the row's DispStatus snapshot, which the
		/// summon dialog's Create takes.
		/// </summary>
		public cPrefabControllerHomeUIGachaTicketListItem.DispStatus CheckItemListSummonButton() {
			foreach (var item in m_ListItem) {
				if (item.PressSummon) {
					return item.TicketDispStatus;
				}
			}
			return null;
		}
		//========================================================================================================================================

		public override void Awake() {
			// Create uses m_Grid, m_ScrollView and m_NoItemLabel right after instantiating the
			// prefab, so these lookups must already have run by then.
			cMbUIControlIndexer indexers = Object.GetComponent<cMbUIControlIndexer>();
			m_Grid = indexers.getGameObject("Grid").GetComponent<UIGrid>();
			m_ScrollView = indexers.getGameObject("ScrollView").GetComponent<UIScrollView>();
			m_BackButton = indexers.getComponent<cMbUIControlButton>("BtnConfirmClose");
			m_BackFilter = indexers.getComponent<cMbUIControlButton>("BackFilterCollider");
			m_NoItemLabel = indexers.getGameObject("NoItem");
			ShowInit();
		}
		//========================================================================================================================================
		// Use this for initialization
		public override void Start () {
			InitializeEnd();
		}
		//===========================================================================
		// Update is called once per frame
		public override void Update() {
			// There is no per-frame work here; the owner polls the Press and Check members
			// instead.
			if(!IsInitialize) return;
			if(IsPlaying) return;
		}
	}
}
