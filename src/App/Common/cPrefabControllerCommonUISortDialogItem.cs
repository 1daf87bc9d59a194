using System.Collections;
using UnityEngine;

namespace Samurai.App.Common {

	/// <summary>
	/// 並び替えダイアログ項目制御.
	/// </summary>
	public class cPrefabControllerCommonUISortDialogItem : aPrefabController {
		/// <summary>
		/// UIインデクス.
		/// </summary>
		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		/// <summary>
		/// テキスト.
		/// </summary>
		private UILabel m_Text;

		/// <summary>
		/// ボタン.
		/// </summary>
		private Samurai.UI.cMbUIControlButton m_Button;
		/// <summary>
		/// チェックマーク.
		/// </summary>
		private UISprite m_Focus;

		/// <summary>
		/// 並び替え名.
		/// </summary>
		private string m_SortName;

		/// <summary>
		/// 並び替えタイプ(侍).
		/// </summary>
		private eSamuraiSort m_SortSamuraiType;

		/// <summary>
		/// 並び替えタイプ(武器).
		/// </summary>
		private eWeaponSort m_SortWeaponType;

		/// <summary>
		/// 押下チェック用.
		/// </summary>
		private bool m_Press = false;

		/// <summary>
		/// 侍の表示判定リスト.
		/// </summary>
		eSamuraiSort[] m_EnebaleList_SamuraiList = new eSamuraiSort[]{
			eSamuraiSort.Rare							// レアリティ順
			,eSamuraiSort.Level							// レベル順
			,eSamuraiSort.Rank							// ランク順
			,eSamuraiSort.Grade							// 限界突破
			,eSamuraiSort.Element						// 適応力
			,eSamuraiSort.SLuck							// Sラック
			,eSamuraiSort.Cost							// コスト
			,eSamuraiSort.WeaponType					// 武器タイプ
			,eSamuraiSort.HP							// HP
			,eSamuraiSort.Power							// 武力
			,eSamuraiSort.Atk							// 攻撃力
			,eSamuraiSort.Def							// 守備力
			,eSamuraiSort.MAtk							// 魔力
			,eSamuraiSort.MDef							// 魔防
			,eSamuraiSort.Agi							// 敏捷
			,eSamuraiSort.Luck							// 運
			,eSamuraiSort.Faith							// 信心
			,eSamuraiSort.Care							// 配慮
			,eSamuraiSort.SamuraiType					// 侍タイプ
			,eSamuraiSort.Favorite						// お気に入り
			,eSamuraiSort.Serial						// NO.順

		};

		/// <summary>
		/// Ｅ素材の表示判定リスト.
		/// </summary>
		eSamuraiSort[] m_EnebaleList_MaterialList = new eSamuraiSort[]{
			eSamuraiSort.Rare							// レアリティ順
			,eSamuraiSort.Element						// 適応力
			,eSamuraiSort.Type							// タイプ
			,eSamuraiSort.Count							// COUNT（※統率費没収数）
		};

		/// <summary>
		/// Ｄ素材侍の表示判定リスト.
		/// </summary>
		eSamuraiSort[] m_EnebaleList_CompositeMaterialList = new eSamuraiSort[]{
			eSamuraiSort.Rare							// レアリティ順
			,eSamuraiSort.Level							// レベル順
			,eSamuraiSort.Rank							// ランク順
			,eSamuraiSort.Grade							// 限界突破
			,eSamuraiSort.Element						// 適応力
			,eSamuraiSort.SLuck							// Sラック
			,eSamuraiSort.Cost							// コスト
			,eSamuraiSort.WeaponType					// 武器タイプ
			,eSamuraiSort.HP							// HP
			,eSamuraiSort.Power							// 武力
			,eSamuraiSort.Atk							// 攻撃力
			,eSamuraiSort.Def							// 守備力
			,eSamuraiSort.MAtk							// 魔力
			,eSamuraiSort.MDef							// 魔防
			,eSamuraiSort.Agi							// 敏捷
			,eSamuraiSort.Luck							// 運
			,eSamuraiSort.Faith							// 信心
			,eSamuraiSort.Care							// 配慮
			,eSamuraiSort.SamuraiType					// 侍タイプ
			,eSamuraiSort.Favorite						// お気に入り
			,eSamuraiSort.Serial						// NO.順
			,eSamuraiSort.Material						// 素材順
		};

		// コンストラクタ.
		public cPrefabControllerCommonUISortDialogItem(aSceneController parentScene) : base(parentScene) { }

		/// <summary>
		/// 押下チェック用.
		/// </summary>
		public bool Press {
			// True only on the frame the button reports Release; the dialog polls it in its own
			// Update.
			get { return this.m_Press; }
		}

		/// <summary>
		/// 並び替えタイプ(侍).
		/// </summary>
		public eSamuraiSort SortSamuraiType {
			get { return m_SortSamuraiType; }
		}

		/// <summary>
		/// 並び替えタイプ(武器).
		/// </summary>
		public eWeaponSort SortWeaponType {
			get { return m_SortWeaponType; }
		}

		// インスタンスを作成.
		public static System.Collections.IEnumerator CreateArray(
			aSceneController parentScene
			,cPrefabControllerCommonUISortDialogItem[] array, Samurai.App.Home.cSamuraiSortManager sortManager
			,eLayer layer = eLayer.UI
		) {
			// パラメータチェック.
			if (array == null) {
				// Null or empty arrays stop the coroutine, and the items are then left uncreated.
				yield break;
			}
			if (array.Length == 0) {
				yield break;
			}

			// アイテム生成.
			cResourceManager resManager = parentScene.ResourceManager;
			var asset = resManager.Load ("UI/Common/UISortDialogItem", false);
			while (asset.IsLoading) yield return null;

			// One inactive template copy is cloned for every item and destroyed afterwards; the
			// weapon overload instantiates the loaded asset directly.
			var gb = (GameObject)UnityEngine.Object.Instantiate(asset.Object);
			CSTransform.SetSafeActive(gb, false);

			for (int i = 0; i < array.Length; i++) {
				// The array must not be longer than the manager's SortTypeList, because index i
				// reads from both.
				eSamuraiSort sortType = sortManager.SortTypeList[i];
				string sortName = sortManager.GetSortName(sortType);

				// インスタンス作成.
				array[i] = new cPrefabControllerCommonUISortDialogItem(parentScene);
				// 項目名を設定.
				array[i].SetSortSamurai(sortType: sortType, sortName: sortName);

				// プレハブ生成.
				resManager.InstantiatePrefabUI (gb, array[i], layer);
			}
			asset.Unload(false);

			UnityEngine.Object.Destroy(gb);
		}

		/// <summary>
		/// 項目名を設定(侍のソート).
		/// </summary>
		public void SetSortSamurai(eSamuraiSort sortType, string sortName) {
			this.m_SortSamuraiType = sortType;
			this.m_SortName = sortName;
		}

		/// <summary>
		/// 項目名を設定(武器のソート).
		/// </summary>
		public void SetSortWeapon(eWeaponSort sortType, string sortName) {
			this.m_SortWeaponType = sortType;
			this.m_SortName = sortName;
		}

		/// <summary>
		/// インスタンスを作成.
		/// </summary>
		/// <returns>The instance.</returns>
		public static System.Collections.IEnumerator CreateArray(
			aSceneController parentScene
			,cPrefabControllerCommonUISortDialogItem[] array, Samurai.App.Home.cWeaponSortManager sortManager
			,eLayer layer = eLayer.UI
		) {
			// パラメータチェック.
			if (array == null) {
				yield break;
			}
			if (array.Length == 0) {
				yield break;
			}

			// アイテム生成.
			cResourceManager resManager = parentScene.ResourceManager;
			var itemPrefab = resManager.Load ("UI/Common/UISortDialogItem", false);
			while (itemPrefab.IsLoading) yield return null;

			for (int i = 0; i < array.Length; i++) {
				eWeaponSort sortType = sortManager.SortTypeList[i];
				string sortName = sortManager.GetSortName(sortType);

				// インスタンス作成.
				array[i] = new cPrefabControllerCommonUISortDialogItem(parentScene);
				// 項目名を設定.
				array[i].SetSortWeapon(sortType: sortType, sortName: sortName);

				// プレハブ生成.
				resManager.InstantiatePrefabUI (itemPrefab.Object, array[i], layer);
			}
			itemPrefab.Unload(false);
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public override void Awake() {
			// UIインデクス取得.
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			// The label is written in Awake, so changing the sort name later does not update the
			// text.
			m_Text = m_Indexer.getComponent<UILabel>("Text");
			m_Button = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("Button");
			m_Focus	= m_Indexer.getComponent<UISprite>("Focus");

			// テキストを更新.
			m_Text.text = m_SortName;

			this.ShowInit();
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

			this.InitializeEnd();
		}

		/// <summary>
		/// ダイアログ項目の表示.
		/// </summary>
		public void ShowItemSamurai(cSamuraiSortComparer.eSortScene sort_scene) {

			// 並び替えのタイプが有り得ない場合は早期終了.
			if (m_SortSamuraiType == eSamuraiSort.Non || m_SortSamuraiType == eSamuraiSort.Max) {
				// 非表示.
				this.Hide(0);
				return;
			}

			// An unlisted sort scene leaves the item's visibility as it was.
			switch (sort_scene) {
			// 汎用.
			case cSamuraiSortComparer.eSortScene.SamuraiList:
				for (int i=0; i<m_EnebaleList_SamuraiList.Length; i++) {

					// 並び替えの条件.
					if (m_SortSamuraiType == m_EnebaleList_SamuraiList [i]) {
						// 表示から抜ける.
						this.Show (0);
						return;
					}
				}

				// 該当しない場合はオフ.
				this.Hide (0);
				break;
			case cSamuraiSortComparer.eSortScene.MaterialSamuraiList:

				// The material scene allows only four keys, one of them Type, which the general
				// list does not include.
				for (int i=0; i<m_EnebaleList_MaterialList.Length; i++) {

					// 並び替えの条件.
					if (m_SortSamuraiType == m_EnebaleList_MaterialList [i]) {
						// 表示から抜ける.
						this.Show (0);
						return;
					}
				}

				// 該当しない場合はオフ.
				this.Hide (0);
				break;
				// 合成素材.
			case cSamuraiSortComparer.eSortScene.CompositeMaterialList:
				// Same as the general list plus Material.
				for (int i=0; i<m_EnebaleList_CompositeMaterialList.Length; i++) {

					// 並び替えの条件.
					if (m_SortSamuraiType == m_EnebaleList_CompositeMaterialList [i]) {
						// 表示から抜ける.
						this.Show (0);
						return;
					}
				}

				// 該当しない場合はオフ.
				this.Hide (0);
				break;
		
			}
			return;
		}

		/// <summary>
		/// ダイアログ項目の表示.
		/// </summary>
		public void ShowItemWeapon() {

			// 並び替えのタイプが有り得ない場合は早期終了.
			if (m_SortWeaponType == eWeaponSort.Non || m_SortWeaponType == eWeaponSort.Max) {
				// 非表示.
				this.Hide(0);
				return;
			}

			// Every weapon sort key other than Non and Max is shown; no list per scene applies.
			this.Show(0);
		} 

		/// <summary>
		/// フォーカス設定.
		/// </summary>
		/// <param name="sortType">並び替えタイプ</param>
		public void SetFocus(eSamuraiSort sortType) {

			// チェックマーク ON.
			if (m_SortSamuraiType == sortType) {
				CSTransform.SetSafeActive(m_Focus.gameObject, true);
				return;
			}

			// チェックマーク OFF.
			CSTransform.SetSafeActive(m_Focus.gameObject, false);
		}

		/// <summary>
		/// フォーカス設定.
		/// </summary>
		/// <param name="sortType">並び替えタイプ</param>
		public void SetFocus(eWeaponSort sortType) {

			// チェックマーク ON.
			if (m_SortWeaponType == sortType) {
				CSTransform.SetSafeActive(m_Focus.gameObject, true);
				return;
			}

			// チェックマーク OFF.
			CSTransform.SetSafeActive(m_Focus.gameObject, false);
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

			// 押下.
			this.m_Press = false;

			// 項目を押したかチェック.
			if (m_Button.State == eBtnState.Release) {
				this.m_Press = true;
			}

		}

	}
}
