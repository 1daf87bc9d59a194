/*
 * Runs a sort selection dialog for either samurai or weapon lists. Create first builds one item
 * for each entry in the manager's SortTypeList, then loads and instantiates the dialog prefab and
 * adds each item's transform to its grid. Start shows or hides each item for the current mode and
 * sort scene and asks the grid to reposition. Each Update clears ClosePress, records the sort type
 * of any pressed item and sets ClosePress. It also sets ClosePress when either close button is
 * released or the back button is used, so the caller reads ClosePress and the chosen sort type in
 * the same frame. Show and Hide reset the buttons and the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common {

	/// <summary>
	/// 並び替えダイアログ制御.
	/// </summary>
	public class cPrefabControllerCommonUISortDialog : aPrefabController {

		/// <summary>
		/// モード.
		/// </summary>
		private enum eSortMode {
			Samurai,	// 侍.
			Weapon,		// 武器.
		}
		/// <summary>
		/// Selects which item visibility rule and which sort type field ShowDialogItem and
		/// CheckSortType act on. It is set by ChangeSamuraiSortScene or by the weapon Create.
		/// </summary>
		private eSortMode m_Mode = eSortMode.Samurai;

		/// <summary>
		/// 閉じるかチェック用.
		/// </summary>
		public bool ClosePress {
			get { return this.m_ClosePress; }
		}

		/// <summary>
		/// 並び替えタイプ(侍).
		/// </summary>
		public eSamuraiSort SortSamuraiType {
			get { return this.m_SortSamuraiType; }
		}

		/// <summary>
		/// 並び替えタイプ(武器).
		/// </summary>
		public eWeaponSort SortWeaponType {
			get { return this.m_SortWeaponType; }
		}

		// 並び替えの種類
		cSamuraiSortComparer.eSortScene m_SortScene = cSamuraiSortComparer.eSortScene.SamuraiList;

		//項目
		cPrefabControllerCommonUISortDialogItem[] m_SortDialogItem;

		/// <summary>
		/// UIインデクス.
		/// </summary>
		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		/// <summary>
		/// UIグリッド.
		/// </summary>
		private UIGrid m_Grid;

		/// <summary>
		/// 閉じるボタン.
		/// </summary>
		private Samurai.UI.cMbUIControlButton m_Close;

		/// <summary>
		/// A second close control; Update treats a release of either m_Close or this button the
		/// same way.
		/// </summary>
		private Samurai.UI.cMbUIControlButton m_CloseButton;
		private bool m_ClosePress = false;

		/// <summary>
		/// 並び替えリスト.
		/// </summary>
		private List<string> m_SortList;

		// コンストラクタ.
		public cPrefabControllerCommonUISortDialog(aSceneController parentScene) : base(parentScene) { }

		// 生成.
		public override void Awake() {
			// UIインデクス取得.
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Grid	= m_Indexer.getComponent<UIGrid>("Grid");

			m_Close = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("Close");

			m_CloseButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("CloseButton");

			this.ShowInit();
		}

		/// <summary>
		/// ダイアログ生成
		/// </summary>
		public System.Collections.IEnumerator Create(Samurai.App.Home.cSamuraiSortManager samuraiSortManager, eSamuraiSort sortType, eLayer layer = eLayer.UI) {

			// 侍の並び替えかチェック.
			this.ChangeSamuraiSortScene(samuraiSortManager: samuraiSortManager, sortType: sortType, layer: layer);

		    // Sized from SortTypeList so that CreateArray can fill index i with the item for
		    // SortTypeList[i].
		    m_SortDialogItem = new cPrefabControllerCommonUISortDialogItem[samuraiSortManager.SortTypeList.Length];
 			// The items are created before the dialog prefab. They are added to the grid only
 			// after the dialog exists and m_Grid has been looked up.
 			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUISortDialogItem.CreateArray(this.ParentScene, m_SortDialogItem, samuraiSortManager, layer));


			// 親オブジェクト生成
			var resMng = this.ParentScene.ResourceManager;
			var asset = resMng.Load ("UI/Common/UISortDialog", false);
			while (asset.IsLoading) yield return null;

			resMng.InstantiatePrefabUI (asset.Object, this, layer);
			asset.Unload(false);

			// 子オブジェクトをグリッドに登録.
			foreach (var itemChild in m_SortDialogItem) {
				m_Grid.AddChild(itemChild.Object.transform);
			}
		}

		/// <summary>
		/// ダイアログ生成.
		/// </summary>
		/// <returns>The create.</returns>
		public System.Collections.IEnumerator Create(Samurai.App.Home.cWeaponSortManager weapnoSortManager, eWeaponSort sortType, eLayer layer = eLayer.UI) {

			this.m_Mode = eSortMode.Weapon;

		    m_SortDialogItem = new cPrefabControllerCommonUISortDialogItem[weapnoSortManager.SortTypeList.Length];
 			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUISortDialogItem.CreateArray(this.ParentScene, m_SortDialogItem, weapnoSortManager, layer));

			// Unlike the samurai overload, this overload stores the starting sort type directly
			// rather than through ChangeSamuraiSortScene.
			m_SortWeaponType = sortType;

			// 親オブジェクト生成
			var resMng = this.ParentScene.ResourceManager;
			var asset = resMng.Load ("UI/Common/UISortDialog", false);
			while (asset.IsLoading) yield return null;

			resMng.InstantiatePrefabUI (asset.Object, this, layer);
			asset.Unload(false);

			// 子オブジェクトをグリッドに登録.
			foreach (var itemChild in m_SortDialogItem) {
				m_Grid.AddChild(itemChild.Object.transform);
			}
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public IEnumerator Execute() {
			yield return null;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Start() {
			// Applies the per-mode visibility before InitializeEnd, so the first active Update
			// already sees the filtered grid.
			this.ShowDialogItem();
			this.InitializeEnd();
		} 

		/// <summary>
		/// フォーカス更新.
		/// </summary>
		/// <param name="sortType">並び替えタイプ</param>
		public void UpdateFocus(eSamuraiSort sortType) {
			foreach (var sortItem in m_SortDialogItem) {
				sortItem.SetFocus(sortType);
			}
		}

		/// <summary>
		/// フォーカス更新.
		/// </summary>
		/// <param name="sortType">並び替えタイプ</param>
		public void UpdateFocus(eWeaponSort sortType) {
			foreach (var sortItem in m_SortDialogItem) {
				sortItem.SetFocus(sortType);
			}
		}

		/// <summary>
		/// 一時保管.
		/// </summary>
		private eSamuraiSort m_SortSamuraiType;

		/// <summary>
		/// 一時保管.
		/// </summary>
		private eWeaponSort m_SortWeaponType;

		/// <summary>
		/// 侍の並び替えかチェック.
		/// </summary>
		/// <param name="sortType">Sort type.</param>
		public void ChangeSamuraiSortScene(Samurai.App.Home.cSamuraiSortManager samuraiSortManager, eSamuraiSort sortType, eLayer layer = eLayer.UI) {

			// In ShowItemSamurai, the sort scene decides which of the item's allowed lists filters
			// the entries. The layer argument is not used here.
			this.m_SortScene = samuraiSortManager.SortScene;
			this.m_Mode = eSortMode.Samurai;
			this.m_SortSamuraiType = sortType;
		}

		/// <summary>
		/// ダイアログアイテムを表示.
		/// </summary>
		public void ShowDialogItem() {
			foreach (var sortItem in m_SortDialogItem) {
				if (this.m_Mode == eSortMode.Samurai) {
					sortItem.ShowItemSamurai (this.m_SortScene);
				} else if (this.m_Mode == eSortMode.Weapon) {
					sortItem.ShowItemWeapon ();
				}
			}
			// アイテム表示を再配置.
			this.m_Grid.repositionNow = true;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update() {
			// 初期化チェック.
			if( this.IsInitialize == false ) {
				return;
			}

			// 演出中かチェック.
			if( this.IsPlaying == true ) {
				return;
			}

			// 閉じる状態を上書き.
			this.m_ClosePress = false;

			// ClosePress was cleared just before this call, so it is true only in the frame in
			// which an item or close control was released.
			CheckSortType (this.m_Mode);

            // 閉じるボタンをチェック.
            if (this.m_Close.State == eBtnState.Release ||
                this.m_CloseButton.State == eBtnState.Release ||
                this.BackButton) {
            	// The close buttons and the back button close the dialog without changing the
            	// stored sort type.
            	this.m_ClosePress = true;
            }

		}

		/// <summary>
		/// ダイアログ項目内の押下チェック.
		/// </summary>
		void CheckSortType(eSortMode mode){
			// 侍.
			if (mode == eSortMode.Samurai) {
				foreach (var sortItem in m_SortDialogItem) {
					if (sortItem.Press) {
						// If more than one item reports a press in the same frame, the last one in
						// array order wins, because each one overwrites the stored type and focus.
						m_SortSamuraiType = sortItem.SortSamuraiType;
						this.UpdateFocus (m_SortSamuraiType);
						this.m_ClosePress = true;
					}
				}
			} else if (mode == eSortMode.Weapon) {
				foreach (var sortItem in m_SortDialogItem) {
					if (sortItem.Press) {
						m_SortWeaponType = sortItem.SortWeaponType;
						this.UpdateFocus (m_SortWeaponType);
						this.m_ClosePress = true;
					}
				}
			}
		}

		/// <summary>
		/// 表示.
		/// </summary>
		/// <param name="delay">遅延時間.</param>
		public override void Show(float delay = 0.0f) {
			base.Show(delay);

            // Both close buttons are reset on show so that a release left over from an earlier
            // opening does not close the dialog in its first frame.
            SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen, false);
			this.m_Close.Reset ();
			this.m_CloseButton.Reset();
			this.m_ClosePress = false;
		}

		/// <summary>
		/// 非表示.
		/// </summary>
		/// <param name="delay">遅延時間.</param>
		public override void Hide(float delay = 0.0f) {
			base.Hide(delay);

			SoundManager.PlaySE(ePermanentlySE.se003_Cancel, false);
			this.m_Close.Reset ();
		    this.m_CloseButton.Reset();
			this.m_ClosePress = false;
		}

		public override void OnDestroy (){
			foreach (var itemPrefab in m_SortDialogItem) {
				// Destroying the dialog also destroys each item it created in Create.
				itemPrefab.Destroy (true);
			}
		}
	}
}
