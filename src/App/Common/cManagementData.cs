/*
 * Keeps server-side management tables: shop item lists for three currencies, rare weapon gem
 * costs, login and campaign bonuses, module release flags, labelled gem costs, campaign
 * definitions and campaign information banners. The constructor sizes the fixed arrays from each
 * enum's Num value. load then fills them from one binary stream in a fixed order.
 * loadCampaignBonus and loadCampaign fill the campaign arrays separately, so the campaign lookups
 * need those calls first. The update methods then apply network parameters on top: each first
 * resets every shop entry, so an item the server leaves out ends up closed.
 */
using System;
using System.Collections;

namespace Samurai.App.Common {
	/// <summary>
	/// マネジメントデータ.
	/// </summary>
	public class cManagementData {
		// 定数.
		private const int		CampaignBonusMax = 3;
		/// <summary>
		/// The number of minutes CheckUpdateCampaignInfomation waits after the last sync before it
		/// asks for a refresh.
		/// </summary>
		private const int		CampaignInfomationUpdateMinute = 30;	// CampaignInfomationを取得する間隔.

		// マネジメントデータ.
		private cCampaignData[] m_CampaignData = null;
		/// <summary>
		/// With no access modifier this field is private, like the others.
		/// </summary>
		cModuleRelease[]		m_ModuleRelease = null;
		cGemCost[]				m_GemCost = null;

		// ショップアイテムデータ.
		private cShopItemData[] m_PurchaseShopItemData = null;
		private cShopItemData[] m_GemShopItemData = null;
		private cShopItemData[] m_MoneyShopItemData = null;
		// すれ違い保障狙われ対策.
		private uint[]			m_SpecialBonusEnableList = null;
		// レア武器宝石購入コスト.
		private Int16[]			m_RareWeaponGemCost = null;
		// ログインボーナス.
		private sBonus			m_LoginBonus;
		// キャンペーンボーナス.
		private sBonus[]		m_CampaignBonus = null;
		// キャンペーン情報.
		private ArrayList		m_CampaignInfomation = null;
		// キャンペーン情報更新時刻.
		private cTime			m_CampaignInfomationSyncTime = null;

		/// <summary>
		/// コンストラクタ.
		/// クラスを生成する.
		/// </summary>
		public cManagementData() {
			// m_CampaignData and m_CampaignBonus are not allocated here; they stay null until
			// loadCampaign and loadCampaignBonus run. The elements of these arrays stay null until
			// load.
			this.m_ModuleRelease = new cModuleRelease[(int)eModuleRelease.Num];
			this.m_PurchaseShopItemData = new cShopItemData[(int)ePurchaseShopItem.Num];
			this.m_GemShopItemData = new cShopItemData[(int)eGemShopItem.Num];
			this.m_MoneyShopItemData = new cShopItemData[(int)eMoneyShopItem.Num];
			this.m_RareWeaponGemCost = new Int16[(int)eRare.Num];
			this.m_GemCost = new cGemCost[(int)eGemCost.Num];
		}

		/// <summary>
		/// キャンペーンデータをインデックスで参照する.
		/// </summary>
		/// <returns>キャンペーンデータ.</returns>
		/// <param name="id">ID.</param>
		public cCampaignData getCampaignData(int id) {
			// An out-of-range id returns null; m_CampaignData must already be filled by
			// loadCampaign.
			if (id >= 0 && id < this.m_CampaignData.Length) {
				return this.m_CampaignData[id];
			}
			return null;
		}
		/// <summary>
		/// 開催中のキャンペーンデータ.
		/// </summary>
		/// <returns>The campaign data.</returns>
		/// <param name="type">Type.</param>
		public cCampaignData getOpenCampaignData(eCampaignType type) {
			// Returns the first in-service campaign of that type in array order, or null if there
			// is none.
			foreach (cCampaignData data in this.m_CampaignData) {
				if (data.Type == type && data.InService) {
					return data;
				}
			}
			return null;
		}
		/// <summary>
		/// イベントクエストキャンペーンリストを初期化.
		/// </summary>
		public void CloseEventCampaignList() 
		{
			// Only types No015, No016 and No007 are marked closed; all other campaigns keep their
			// IsOpen state. UpdateEventQuest calls this first, so event campaigns the server no
			// longer lists stay closed.
			foreach (cCampaignData data in this.m_CampaignData) {
				switch (data.Type) {
					case eCampaignType.No015:
					case eCampaignType.No016:
					case eCampaignType.No007:
						data.IsOpen = false;
						break;
				}
				continue;
			}
		}

		public uint[] SpecialBonusEnableList{
			get{return this.m_SpecialBonusEnableList;}

			set{this.m_SpecialBonusEnableList = value;}

		}
		/// <summary>
		/// ゲームサーバーから購入ショップアイテムデータリストを得て更新する.
		/// </summary>
		/// <param name="list">List.</param>
		public void updatePurchaseShopItem(Network.cShopPurchaseParam[] list) {
			// Every entry is closed and its bonus limit cleared first, so only items present in
			// the server list reopen. The entries must already exist from load.
			foreach (cShopItemData item in this.m_PurchaseShopItemData) {
				item.isOpened = false;
				item.BonusLimit = 0;
			}
			foreach (Network.cShopPurchaseParam param in list) {
				Int32 id = (Int32)param.ID;
				// IDs outside the table are skipped rather than indexed.
				if (id < 0 || id >= this.m_PurchaseShopItemData.Length) {
					continue;
				}
				this.m_PurchaseShopItemData[id].PurchaseCategory = (ePurchaseCategory)param.Category;
				this.m_PurchaseShopItemData[id].Unit = (Int32)param.Number;
				this.m_PurchaseShopItemData[id].ExtraUnit = (Int32)param.Addition;
				this.m_PurchaseShopItemData[id].isOpened = true;
				this.m_PurchaseShopItemData[id].RealMoneyCost = (Int32)param.Price;
				this.m_PurchaseShopItemData[id].BonusLimit = (Int32)param.Bonus;
			}
		}

		/// <summary>
		/// ゲームサーバーからジェムショップデータリストを得て更新する.
		/// </summary>
		/// <param name="list">List.</param>
		public void updateGemShopItem(Network.cShopItemParam[] list) {
			// The same reset as for purchase items: unlisted gem shop items end up closed with no
			// bonus limit.
			foreach (cShopItemData item in this.m_GemShopItemData) {
				item.isOpened = false;
				item.BonusLimit = 0;
			}
			foreach (Network.cShopItemParam param in list) {
				Int32 id = (Int32)param.ID;
				this.m_GemShopItemData[id].ItemCategory = (eItemCategory)param.ItemCategory;
				this.m_GemShopItemData[id].ItemID = param.ItemID;
				this.m_GemShopItemData[id].Unit = (Int32)param.Unit;
				this.m_GemShopItemData[id].Limit = param.Count;
				this.m_GemShopItemData[id].isOpened = true;
				this.m_GemShopItemData[id].GemCost = param.Price;
				// 激レア武器のリネーム対応.
				if (this.m_GemShopItemData[id].needsRename) {
					this.m_GemShopItemData[id].rename();
				}
			}
		}

		/// <summary>
		/// ゲームサーバーから購入ショップアイテムデータリストを得て更新する.
		/// </summary>
		/// <param name="list">List.</param>
		public void updateMoneyShopItem(Network.cShopItemParam[] list) {
			foreach (cShopItemData item in this.m_MoneyShopItemData) {
				item.isOpened = false;
				item.BonusLimit = 0;
			}
			foreach (Network.cShopItemParam param in list) {
				Int32 id = (Int32)param.ID;
				this.m_MoneyShopItemData[id].ItemCategory = (eItemCategory)param.ItemCategory;
				this.m_MoneyShopItemData[id].ItemID = param.ItemID;
				this.m_MoneyShopItemData[id].Unit = (Int32)param.Unit;
				this.m_MoneyShopItemData[id].Limit = param.Count;
				this.m_MoneyShopItemData[id].isOpened = true;
				// Same flow as the gem shop, except the price goes into GameMoneyCost instead of
				// GemCost.
				this.m_MoneyShopItemData[id].GameMoneyCost = param.Price;
				// 激レア武器のリネーム対応.
				this.m_MoneyShopItemData[id].rename();
			}
		}

		/// <summary>
		/// 宝石購入価格.
		/// </summary>
		/// <returns>宝石コスト.</returns>
		/// <param name="param">ゲーム通信タイトルデータ.</param>
		private Int32 getRareWeaponGemCost(Network.cShopItemParam param) {
			cWeaponData weapon = cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)param.ItemID);
			return this.m_RareWeaponGemCost[(Int32)weapon.Rare];
		}

		/// <summary>
		/// 購入ショップアイテムデータリストを得る.
		/// </summary>
		/// <returns>ショップアイテムデータ.</returns>
		/// <param name="id">ID.</param>
		public cShopItemData getPurchaseShopItemData(ePurchaseShopItem id) {
			return this.m_PurchaseShopItemData[(Int32)id];
		}

		/// <summary>
		/// 開催中の購入ショップアイテムリスト(ゲームサーバーから取得したもの)を得る.
		/// </summary>
		/// <returns>予約リスト<ePurchaseShopItem>.</returns>
		public ArrayList getPurchaseShopItemOpened() {
			ArrayList list = new ArrayList();
			// Walks every ID from None up to, but not including, Num, so the result is in enum
			// order and holds boxed ePurchaseShopItem values.
			for (ePurchaseShopItem i = ePurchaseShopItem.None; i < ePurchaseShopItem.Num; i++) {
				cShopItemData data = this.getPurchaseShopItemData(i);
				if (!data.isOpened) {
					continue;
				}
				// 購入ショップアイテムに購入上限100%アップアイテムは必要ない.
				if (data.PurchaseCategory == ePurchaseCategory.SpecialBonus && 
					this.m_SpecialBonusEnableList != null && 
					this.m_SpecialBonusEnableList.Length > 0)
				{
					// A SpecialBonus item is dropped whenever SpecialBonusEnableList is non-null
					// and non-empty. It is kept when that list is null or empty.
					continue;
				}
				list.Add( i );
			}
			return list;
		}

		/// <summary>
		/// 一時的に設定された宝石増加分.
		/// </summary>
		/// <returns>宝石ID.</returns>
		/// <param name="productid">お買い物シミュレート用のプロダクトID.</param>
		public Int32 getTemporaryGemCount(string productid) {
			// The first item whose ProductID matches decides the result. It returns Unit only when
			// that item is opened and is a SpecialBonus item; otherwise it returns 0. No match
			// also gives 0.
			for (ePurchaseShopItem i = ePurchaseShopItem.None; i < ePurchaseShopItem.Num; i++) {
				cShopItemData data = this.getPurchaseShopItemData(i);
				if (data.ProductID == productid) {
					if (!data.isOpened) {
						return 0;
					}
					if (data.PurchaseCategory != ePurchaseCategory.SpecialBonus) {
						return 0;
					}
					return data.Unit;
				}
			}
			return 0;
		}

		/// <summary>
		/// ジェムショップデータリストを得る.
		/// </summary>
		/// <returns>The gem shop item data.</returns>
		/// <param name="id">ID.</param>
		public cShopItemData getGemShopItemData(eGemShopItem id) {
			return this.m_GemShopItemData[(Int32)id];
		}

		/// <summary>
		/// 購入ショップアイテムデータリストを得る.
		/// </summary>
		/// <returns>ショップアイテムデータ.</returns>
		/// <param name="id">ID.</param>
		public cShopItemData getMoneyShopItemData(eMoneyShopItem id) {
			return this.m_MoneyShopItemData[(Int32)id];
		}

		/// <summary>
		/// 購入限界を減らす.
		/// </summary>
		/// <param name="id">ID.</param>
		public void decPurchaseShopItemCount(ePurchaseShopItem id) {
			// The limit drops only while it is positive, so it never goes below zero through this
			// call. The gem and money variants follow the same rule.
			if (this.m_PurchaseShopItemData[(Int32)id].Limit > 0) {
				this.m_PurchaseShopItemData[(Int32)id].Limit--;
			}
		}

		/// <summary>
		/// ジェムショップの購入限界を減らす.
		/// </summary>
		/// <param name="id">ID.</param>
		public void decGemShopItemCount(eGemShopItem id) {
			if (this.m_GemShopItemData[(Int32)id].Limit > 0) {
				this.m_GemShopItemData[(Int32)id].Limit--;
			}
		}

		/// <summary>
		/// ゲームマネーショップアイテムの購入限界を減らす.
		/// </summary>
		/// <param name="id">ID.</param>
		public void decMoneyShopItemCount(eMoneyShopItem id) {
			if (this.m_MoneyShopItemData[(Int32)id].Limit > 0) {
				this.m_MoneyShopItemData[(Int32)id].Limit--;
			}
		}

		/// <summary>
		/// ログインボーナスアイテム.
		/// </summary>
		/// <returns>アイテム.</returns>
		/// <param name="index">インデックス.</param>
		public cItem getLoginBonus(int index) {
			// The index is bounds-checked. A slot can still hold null when its item ID was zero in
			// the stream.
			if (index >= 0 && index < this.m_LoginBonus.BonusItem.Length) {
				return this.m_LoginBonus.BonusItem[index];
			}
			return null;
		}

		/// <summary>
		/// 現在のくノ一選択日より後ろでまたがる日の抜き場所を検出.
		/// </summary>
		/// <returns>くノ一がいない位置.</returns>
		/// <param name="current_index">現在のくノ一位置.</param>
		public int getNextMedamaDay_LoginBonus(int current_index) {
			// Scans from current_index inclusive for the first true flag. With Medama [false,
			// false, true, false], index 1 gives 2 and index 3 gives -1; an out-of-range index
			// also gives -1.
			bool[] medama = this.m_LoginBonus.Medama;
			if (current_index >= 0 && current_index < medama.Length) {
				for (int i = current_index; i < medama.Length; i++) {
					if (medama[i] == true) {
						return i;
					}
				}
				return -1;
			}
			return -1;
		}

		/// <summary>
		/// 開催中のキャンペーンボーナスアイテム.
		/// </summary>
		/// <returns>アイテム.</returns>
		/// <param name="index">配置順.</param>
		/// <param name="id">キャンペーンID.</param>
		public cItem getCampaignBonus(int index, uint id) {
			cItem[] items = null;
			// Uses the first campaign bonus slot whose ID matches. With no match, items stays null
			// and the method returns null; loadCampaignBonus must have run first.
			for (int i = 0; i < cManagementData.CampaignBonusMax; i++) {
				if (this.m_CampaignBonus[i].ID == id) {
					items = this.m_CampaignBonus[i].BonusItem;
					break;
				}
			}
			if (items != null && index >= 0 && index < items.Length) {
				return items[index];
			}
			return null;
		}

		/// <summary>
		/// 現在のくノ一選択日より後ろでまたがる日の抜き場所を検出.
		/// </summary>
		/// <returns>くノ一がいない位置.</returns>
		/// <param name="current_index">現在のくノ一位置.</param>
		/// <param name="id">対象キャンペーンのID.</param>
		public int getNextMedamaDay_CampaignBonus(int current_index, uint id) {
			bool[] medama = null;
			// Same scan as the login bonus version, but over the matching campaign slot; an
			// unknown id gives -1.
			for (int i = 0; i < cManagementData.CampaignBonusMax; i++) {
				if (this.m_CampaignBonus[i].ID == id) {
					medama = this.m_CampaignBonus[i].Medama;
					break;
				}
			}
			if (medama != null && current_index >= 0 && current_index < medama.Length) {
				for (int i = current_index; i < medama.Length; i++) {
					if (medama[i] == true) {
						return i;
					}
				}
				return -1;
			}
			return -1;
		}

		/// <summary>
		/// モジュール開放フラグを取得.
		/// </summary>
		/// <returns>モジュールフラグ.</returns>
		/// <param name="id">ID.</param>
		public bool checkModuleRelease(eModuleRelease id) {
			// IDs below TalkChara or at or above Num return false without touching the array.
			if (id < eModuleRelease.TalkChara || id >= eModuleRelease.Num) {
				return false;
			}
			return (this.m_ModuleRelease[(Int32)id].InService);
		}

		/// <summary>
		/// ラベルから宝石コストを得る.
		/// </summary>
		/// <param name="label">ラベル.</param>
		public UInt16 getGemCost(string label) 
		{
			// Takes the first entry whose Label equals the argument. An unknown label gives 0,
			// which looks the same as a real cost of zero.
			int index = Array.FindIndex(m_GemCost, x => x.Label == label);
			if (index >= 0)
			{
				return m_GemCost[index].Cost;
			}

			return 0;
		}

		/// <summary>
		/// ロード.
		/// </summary>
		/// <param name="reader">Reader.</param>
		public void load(cBinaryReader reader) {
			// The stream layout is: purchase, gem and money shop items; one short per rarity; the
			// login bonus; module release entries; then gem costs. Each sub-load consumes its own
			// bytes, so this order must match the data.
			for (Int32 i = 0; i < (int)ePurchaseShopItem.Num; i++) {
				this.m_PurchaseShopItemData[i] = new cShopItemData();
				this.m_PurchaseShopItemData[i].loadPurchaseShopData((ePurchaseShopItem)i, reader);
			}
			for (Int32 i = 0; i < (int)eGemShopItem.Num; i++) {
				this.m_GemShopItemData[i] = new cShopItemData();
				this.m_GemShopItemData[i].loadGemShopData((eGemShopItem)i, reader);
			}
			for (Int32 i = 0; i < (int)eMoneyShopItem.Num; i++) {
				this.m_MoneyShopItemData[i] = new cShopItemData();
				this.m_MoneyShopItemData[i].loadMoneyShopData((eMoneyShopItem)i, reader);
			}
			for (Int32 i = 0; i < (int)eRare.Num; i++) {
				this.m_RareWeaponGemCost[i] = reader.getShort();
			}
			this.m_LoginBonus = this.loadBonus(reader, false);
			for (Int32 i = 0; i < (int)eModuleRelease.Num; i++) {
				this.m_ModuleRelease[i] = new cModuleRelease();
				this.m_ModuleRelease[i].load((eModuleRelease)i, reader);
			}
			for (Int32 i = 0; i < (int)eGemCost.Num; i++) {
				this.m_GemCost[i] = new cGemCost();
				this.m_GemCost[i].load((eGemCost)i, reader);
			}
		}
		/// <summary>
		/// キャンペーン用の追加データをロード.
		/// </summary>
		/// <param name="reader">Reader.</param>
		public void loadCampaignBonus(cBinaryReader reader) {
			// Each call replaces the whole array and reads exactly CampaignBonusMax bonus blocks,
			// each with its own ID.
			this.m_CampaignBonus = new sBonus[cManagementData.CampaignBonusMax];
			for (Int32 i = 0; i < cManagementData.CampaignBonusMax; i++) {
				this.m_CampaignBonus[i] = this.loadBonus(reader, true);
			}
		}
		/// <summary>
		/// ボーナス用のロード.
		/// </summary>
		/// <returns>The bonus.</returns>
		/// <param name="reader">Reader.</param>
		/// <param name="campaign">If set to <c>true</c> Campaign.</param>
		private cManagementData.sBonus loadBonus(cBinaryReader reader, Boolean campaign) {
			// Only campaign blocks start with a 16-bit ID; the login bonus gets ID 0. Next comes a
			// short count, then three values per entry, so a count of 2 means six more reads.
			UInt32 id = campaign ? reader.getUShort() : 0u;
			Int32 len = reader.getShort();
			sBonus bonus = new sBonus();
			bonus.ID = id;
			bonus.BonusItem = new cItem[len];
			bonus.Medama = new Boolean[len];
			for (Int32 i = 0; i < len; i++) {
				eItemCategory itemCategory = (eItemCategory)reader.getShort();
				UInt32 itemID = reader.getUShort();
				Boolean medama = (reader.getUShort() != 0u);
				// An item ID of zero leaves a null slot, but the Medama flag for that slot is
				// still recorded.
				bonus.BonusItem[i] = ((itemID == 0u) ? null : (new cItem(itemCategory, itemID)));
				bonus.Medama[i] = medama;
			}
			return bonus;
		}
		/// <summary>
		/// キャンペーン情報の本データをロード.
		/// </summary>
		/// <param name="reader">Reader.</param>
		public void loadCampaign(cBinaryReader reader) {
			// The count is a 32-bit int, and each campaign receives its array index as its ID,
			// which is what getCampaignData indexes by.
			Int32 len = reader.getInt();
			this.m_CampaignData = new cCampaignData[len];
			for (Int32 i = 0; i < len; i++) {
				this.m_CampaignData[i] = new cCampaignData();
				this.m_CampaignData[i].load(i, reader);
			}
		}
		/// <summary>
		/// キャンペーン配列から川にチェックする.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="proc">Proc.</param>
		public cCampaignData checkOpenCampaignData(eCampaignType type, dCampaignDataProc proc) {
			// A campaign matches only if proc is non-null and returns true for it. With a null
			// proc no entry matches and the result is null.
			foreach (cCampaignData data in this.m_CampaignData) {
				if (data.Type == type && data.InService && proc != null && proc(data)) {
					return data;
				}
			}
			return null;
		}

		public Int32 CampaignMax {
			get {
				// Needs loadCampaign to have run; before that m_CampaignData is null.
				return this.m_CampaignData.Length;
			}
		}

		/// <summary>
		/// キャンペーン配列から川にチェックする.
		/// </summary>
		/// <param name="type">Type.</param>
		public Boolean checkOpenCampaignData(eCampaignType type) {
			// Uses the same test as getOpenCampaignData but reports only whether a match exists.
			foreach (cCampaignData data in this.m_CampaignData) {
				if (data.Type == type && data.InService) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// キャンペーンボーナス定義.
		/// </summary>
		public delegate bool dCampaignDataProc(cCampaignData data);
		/// <summary>
		/// キャンペーンボーナス構造体.
		/// </summary>
		private struct sBonus {
			public UInt32	ID;
			public cItem[]	BonusItem;
			public Boolean[]	Medama;
		}

		/// <summary>
		/// キャンペーン情報リスト.
		/// </summary>
		public ArrayList CampaignInfomation {
			get { return this.m_CampaignInfomation; }
		}
		/// <summary>
		/// キャンペーン情報の更新.
		/// </summary>
		/// <param name="param">キャンペーン情報生データ.</param>
		/// <param name="synctime">サーバー時刻.</param>
		public void UpdateCampaignInfomation(Network.cCampaignParam[] param, cTime synctime) {
			// Keeps only entries with a non-empty Banner and sorts them by ascending Priority. It
			// replaces the stored list and sync time as a whole.
			ArrayList list = new ArrayList();
			foreach (Network.cCampaignParam p in param) {
				if (! string.IsNullOrEmpty(p.Banner))
				{
					list.Add(new cCampaignInfomation(p));
				}
			}
			list.Sort(new cCampaignInfomationComparer());
			this.m_CampaignInfomation = list;
			this.m_CampaignInfomationSyncTime = new cTime(synctime);
		}

		private class cCampaignInfomationComparer : IComparer {
			public int Compare(object x, object y) {
				// The subtraction puts lower Priority values first. ArrayList.Sort is not stable,
				// so entries with equal priority may come back in any order.
				return ((cCampaignInfomation)x).Priority - ((cCampaignInfomation)y).Priority;
			}
		}

		/// <summary>
		/// キャンペーン情報を更新するかどうか.
		/// </summary>
		public Boolean CheckUpdateCampaignInfomation() {
			// Returns true if no sync has happened yet. Otherwise it returns false while the span
			// from cTime.diff against server time is under 30 minutes; at 29.5 minutes it returns
			// false, at 30 it returns true.
			if (this.m_CampaignInfomationSyncTime != null) {
				Network.cGameServer gameserver = cGameManager.GetInstance().ParamManager.GameServer;
				TimeSpan diff = this.m_CampaignInfomationSyncTime.diff(gameserver.Time);
				if (diff.TotalMinutes < cManagementData.CampaignInfomationUpdateMinute) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// イベントクエストの更新.
		/// </summary>
		/// <param name="param">キャンペーン情報生データ.</param>
		public void UpdateEventQuest(Network.cEventQuestParam[] param) {
			// A null array leaves everything as it was, including the open state of event
			// campaigns.
			if (param == null) {
				return;
			}
			// Closes the event campaigns before applying the server data, so only campaigns the
			// server lists reopen.
			this.CloseEventCampaignList();
			// データ更新.
			foreach (Network.cEventQuestParam p in param) {
				// IDs with no loaded campaign are skipped.
				cCampaignData data = this.getCampaignData(p.ID);
				if (data == null) {
					continue;
				}
				data.IsOpen = p.Publish;
				data.StartTime = new cTime(p.StartTime);
				data.EndTime = new cTime(p.EndTime);
				// Only a positive priority is applied. The quest ID comes from campaign parameter
				// slot 0 for No015 and No017, and from slot 2 for No016.
				if (p.Priority > 0) {
					switch (data.Type) {
					case eCampaignType.No015:
						this.updateQuestPriority(data.getParam(0), p.Priority);
						break;
					case eCampaignType.No016:
						this.updateQuestPriority(data.getParam(2), p.Priority);
						break;
					case eCampaignType.No017:
						this.updateQuestPriority(data.getParam(0), p.Priority);
						break;
					}
				}
			}
		}

		private void updateQuestPriority(int id, int prio) {
			// A quest ID missing from the quest table is ignored.
			cQuestInfomation data = cGameManager.GetInstance().ParamManager.QuestTable.get(id);
			if (data != null) {
				data.Priority = prio;
			}
		}

	}
}
