/*
 * Represents one owned item as a category, a management ID and a count, and looks up its master
 * data on demand through cGameManager's ParamManager. The category decides everything: each typed
 * property and Price, Name, Flavor, Flag, Rare and ItemData switch on it, and categories they do
 * not handle get null, zero, an empty string or a default. Currency-like categories keep their
 * amount in Count with ID fixed at 1, which checkNumerical identifies, and cItemList refuses them
 * along with the unique ones. cItemDropQuest and cItemDropQuestTable read binary records that map
 * a category and ID to the quests that drop it. The table is searched by linear scan after load.
 */
using UnityEngine;
using System;

namespace Samurai.App.Common {
/// <summary>
/// アイテムデータ。
/// </summary>
[Serializable]
public class cItem {
	/// <summary>
	/// Upper bound the Count setter applies to every category except Event and PlayerLife.
	/// </summary>
	static public int CountMax = 999;			//!< 通常アイテムの所持数制限.
	/// <summary>
	/// Upper bound the Count setter uses when the category is Event.
	/// </summary>
	static public int EventItemCountMax = 99999999;	//!< イベントアイテムの所持数制限.

	/// <summary>
	/// Percentage of Price paid on sale; at 20, an item priced 150 sells for 30 (see SellPrice).
	/// </summary>
	public static int SaleRate									= 20;	// 売却率

	private eItemCategory m_Category;						//!< アイテム カテゴリ.
	private uint m_ID;										//!< アイテム 管理ID.
	private int m_Count;									//!< アイテム 所持数.

	/// <summary>
	/// 内部ID. Category と ID を意識しないクラスで扱いたい場合に使用を推奨.
	/// </summary>
	public uint	Serial
	{
		// Splits a packed serial: the bits above the lowest 20 become the category, and the lowest
		// 20 become the ID. Example: 0x300005 gives category 3 and ID 5.
		set{
			this.m_Category = (eItemCategory)(value >> 20);
			this.m_ID 		= value & 0xFFFFF;
		}

		// Packs the category above 20 bits of ID, so category 3 with ID 5 gives 0x300005. The
		// round trip only holds while the ID fits in 20 bits (at most 0xFFFFF), since a larger ID
		// would overlap the category bits.
		get{
			return (uint)m_Category << 20 | m_ID;
		}
	}

    /// <summary>
    /// For numerical categories the second argument is an amount, not an ID: new cItem(Money, 500)
    /// stores ID 1 and Count 500. For other categories it is the ID, and Count starts at 1. Count
    /// is written directly here, so the Count setter's limit is not applied.
    /// </summary>
    public cItem(eItemCategory category, uint id) {
		this.m_Category =  category;
		if( checkNumerical(category) ){
			this.m_ID = 1;
			this.m_Count = (int)id;
		}else{
			this.m_ID = id;
			this.m_Count = 1;
		}
	}

	/// <summary>
	/// Stores all three values as given, with no limit on count and no special handling of
	/// numerical categories.
	/// </summary>
	public cItem(eItemCategory category, uint id, int count) {
		this.m_Category =  category;
		this.m_ID = id;
		this.m_Count = count;
	}
	
	/// <summary>
	/// Copies a network item parameter, casting its Count to int; as with the other constructors,
	/// the count is not clamped.
	/// </summary>
	public cItem(Samurai.Network.cItemParam param)
	{
		this.m_Category = (eItemCategory)param.Category;
		this.m_ID = param.ID;
		this.m_Count = (int)param.Count;
	}

	/// <summary>
	/// アイテム カテゴリ.
	/// </summary>
	public eItemCategory Category{
		get{
			return this.m_Category;
		}

		set{
			this.m_Category =  value;
		}
	}

	/// <summary>
	/// アイテム 管理ID.
	/// </summary>
	public uint ID
	{
		get{
			return this.m_ID;
		}
		set{
			this.m_ID = value;
		}
	}

	/// <summary>
	/// アイテム 所持数.
	/// </summary>
	public int Count
	{
		get{
			return this.m_Count;
		}
		
		set{
			// Chooses the limit by category: Event uses EventItemCountMax, PlayerLife uses the
			// current ApLimit from ParamManager, and everything else uses CountMax.
			int limit = cItem.CountMax;
			if(m_Category == eItemCategory.Event)
			{
				limit = EventItemCountMax;
			}else if(m_Category == eItemCategory.PlayerLife)
			{
				limit = cGameManager.GetInstance().ParamManager.ApLimit;
			}
			// Only the upper end is clamped: setting 1200 on a normal item stores 999, while zero
			// or negative values are stored unchanged. cItemList.cleanUp later drops entries at
			// zero or below.
			this.m_Count = ( value >= limit )? limit:value;
		}
	}

	/// <summary>
	/// itemをconsume分消費 成功したらtrue 失敗したらfalseを返す
	/// </summary>
	public bool consume()
	{
		// Takes away exactly one unit. At zero it leaves the count unchanged and returns false, so
		// this method never makes the count negative.
		if(m_Count > 0) {
			m_Count--;
			return true;
		}
		return false;
	}
	

	/// <summary>
	/// ブーストアイテムデータを取得.
	/// </summary>
	public cBoostItemData BoostItem
	{
		// Looks up boost master data only for the Boost category; any other category returns null
		// without touching ParamManager. Each typed property below does the same for its own
		// category.
		get{
			return (	m_Category == eItemCategory.Boost
					)?	cGameManager.GetInstance().ParamManager.getBoostItemData( (eBoostItem)m_ID ):null;
		}
	}

	/// <summary>
	/// モバイルアイテムデータを取得.
	/// </summary>
	public cMobileItemData MobileItem
	{
		get{
			return (	m_Category == eItemCategory.Mobile
					)?	cGameManager.GetInstance().ParamManager.getMobileItemData( (eMobileItem)m_ID ):null;
		}
	}

	/// <summary>
	/// 装備アイテムデータを取得.
	/// </summary>
	public cEquipItemData EquipItem
	{
		get{
			return (	m_Category == eItemCategory.Equip
					)?	cGameManager.GetInstance().ParamManager.getEquipItemData( (eEquipItem)m_ID ):null;
		}
	}

	/// <summary>
	/// マテリアルアイテムデータを取得.
	/// </summary>
	public cMaterialItemData MaterialItem
	{
		get{
			return (	m_Category == eItemCategory.Material
					)?	cGameManager.GetInstance().ParamManager.getMaterialItemData( (eMaterialItem)m_ID ):null;
		}
	}

	/// <summary>
	/// アイテムパック情報を取得
	/// </summary>
	public cItemPackItemData ItemPackItem
	{
		// Passes m_ID straight through, because item pack data is looked up by number rather than
		// by an enum.
		get{
			return ( m_Category == eItemCategory.ItemPack
					)? cGameManager.GetInstance().ParamManager.getItemPackItemData(m_ID) : null;
		}
	}

	/// <summary>
	/// サムライパーツデータを取得.
	/// </summary>
	public cSamuraiPartsData SamuraiParts
	{
		get{
			return (	m_Category == eItemCategory.Parts
					)?	cGameManager.GetInstance().ParamManager.getSamuraiPartsData( (eSamuraiParts)m_ID ):null;
		}
	}

	/// <summary>
	/// 召喚チケットデータを取得.
	/// </summary>
	public cGachaTicketData TicketItem
	{
		get{
			return (	m_Category == eItemCategory.Ticket
					)?	cGameManager.GetInstance().ParamManager.getGachaTicketData( (eGachaTicket)m_ID ):null;
		}
	}

	/// <summary>
	/// イベントアイテムデータを取得.
	/// </summary>
	public cEventItemData EventItem
	{
		get{
			return (	m_Category == eItemCategory.Event
					)?	cGameManager.GetInstance().ParamManager.getEventItemData( (eEventItem)m_ID ):null;
		}
	}

	/// <summary>
	/// カジノアイテムデータを取得.
	/// </summary>
	public cCasinoItemData CasinoItem
	{
		get{
			return (	m_Category == eItemCategory.Casino
					)?	cGameManager.GetInstance().ParamManager.getCasinoItemData( (eCasinoItem)m_ID ):null;
		}
	}

	/// <summary>
	/// マークアイテムデータを取得.
	/// </summary>
	public cMarkItemData MarkItem
	{
		get{
			return (	m_Category == eItemCategory.Mark
					)?	cGameManager.GetInstance().ParamManager.getMarkItemData( (eMarkItem)m_ID ):null;
		}
	}

	/// <summary>
	/// 武器強化アイテムデータを取得.
	/// </summary>
	public cWeaponProgressItemData WeaponProgressItem
	{
		get{
			return (	m_Category == eItemCategory.WeaponProgress
					)?	cGameManager.GetInstance().ParamManager.getWeaponProgressItemData( (eWeaponProgressItem)m_ID ):null;
		}
	}

	/// <summary>
	/// 武器データを取得.
	/// </summary>
	public cWeaponData WeaponData
	{
		get{
			return (	m_Category == eItemCategory.Weapon
					)?	cGameManager.GetInstance().ParamManager.getWeaponData( (eWeapon)m_ID ):null;
		}
	}

	/// <summary>
	/// サムライデータを取得.
	/// </summary>
	public cSamuraiData SamuraiData
	{
		get{
			return (	m_Category == eItemCategory.Samurai
					)?	cGameManager.GetInstance().ParamManager.getSamuraiData( (eSamurai)m_ID ):null;
		}
	}

	/// <summary>
	/// スキップチケットデータを取得.
	/// </summary>
	public cSkipTicketData SkipTicket
	{
		get{
			return (	m_Category == eItemCategory.SkipTicket
					)?	cGameManager.GetInstance().ParamManager.getSkipTicketData( (eSkipTicket)m_ID ):null;
		}
	}

	/// <summary>
	/// 値段.
	/// </summary>
	public int Price
	{
		get{
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			// Categories without a case here, plus Rune and BattleCure, which break out of the
			// switch, all end at the return of 0 below.
			switch( m_Category ){
			case eItemCategory.ItemPack:
				return param.getItemPackItemData(ID).Price;
			case eItemCategory.Mobile:
				return param.getMobileItemData( (eMobileItem)m_ID ).Price;
			case eItemCategory.Equip:
				return param.getEquipItemData( (eEquipItem)m_ID ).Price;
			case eItemCategory.Material:
				return param.getMaterialItemData( (eMaterialItem)m_ID ).Price;
			case eItemCategory.WeaponProgress:
				return param.getWeaponProgressItemData( (eWeaponProgressItem)m_ID ).Price;
			case eItemCategory.Rune:
				break;
			case eItemCategory.Weapon:
				return param.getWeaponData( (eWeapon)m_ID ).Price;
			case eItemCategory.BattleCure:
				break;
			case eItemCategory.SkipTicket:
				return param.getSkipTicketData( (eSkipTicket)m_ID ).Price;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// 名称を取得する.
	/// </summary>
	public string	Name
	{
		// Categories with master data take the name from their data record. The currency-like
		// categories use fixed localized text keys through Text.Get, and anything unlisted yields
		// an empty string.
		get{
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			switch( m_Category ){
			case eItemCategory.Mobile:
				return param.getMobileItemData( (eMobileItem)m_ID ).Name;
			case eItemCategory.Equip:
				return param.getEquipItemData( (eEquipItem)m_ID ).Name;
			case eItemCategory.Material:
				return param.getMaterialItemData( (eMaterialItem)m_ID ).Name;
			case eItemCategory.WeaponProgress:
				return param.getWeaponProgressItemData( (eWeaponProgressItem)m_ID ).Name;
			case eItemCategory.Boost:
				return param.getBoostItemData( (eBoostItem)m_ID ).Name;
			case eItemCategory.Parts:
				return param.getSamuraiPartsData( (eSamuraiParts)m_ID ).Name;
			case eItemCategory.Ticket:
				return param.getGachaTicketData( (eGachaTicket)m_ID ).Name;
			case eItemCategory.Casino:
				return param.getCasinoItemData( (eCasinoItem)m_ID ).Name;
			case eItemCategory.Event:
				return param.getEventItemData( (eEventItem)m_ID ).Name;
			case eItemCategory.Kunoichi:
				return param.getKunoichiData( (eKunoichi)m_ID ).Name;
			case eItemCategory.Samurai:
				return param.getSamuraiData( (eSamurai)m_ID ).Name;
			case eItemCategory.Weapon:
				return param.getWeaponData( (eWeapon)m_ID ).Name;
			case eItemCategory.SkipTicket:
				return param.getSkipTicketData( (eSkipTicket)m_ID ).Name;
			case eItemCategory.ItemPack:
				return param.getItemPackItemData( ID ).Name;

			// From Money through PlayerLife, each category uses one text key whatever the ID,
			// except Key and BattleCure, which still read their data records.
			case eItemCategory.Money:
				return Text.Get("CommonItmCate11");
			case eItemCategory.Gem:
				return Text.Get("CommonItmCate14");
			case eItemCategory.Point:
				return Text.Get("CommonItmCate15");
			case eItemCategory.MultiContinue:
				return Text.Get("CommonItmCate17");
			case eItemCategory.PlayerExp:
				return Text.Get("CommonItmCate19");
			case eItemCategory.Medal:
				return Text.Get("CommonItmCate20");
			case eItemCategory.Key:
				return param.getKeyItemData((eKeyItem)m_ID).Name;
			case eItemCategory.PlayerLife:
				return Text.Get("CommonItmCate22");
			case eItemCategory.BattleCure:
				return param.getBattleCureItemData( (eBattleCure)m_ID ).Name;
			}
			return string.Empty;
		}
	}

	public string	Flavor
	{
		// Mixes per-ID flavor text from data with one shared text key per category for Material,
		// WeaponProgress, Parts, Ticket, Equip and BattleCure. Other categories give an empty
		// string.
		get{
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			switch( m_Category ){
			case eItemCategory.Mobile:
				return param.getMobileItemData( (eMobileItem)m_ID ).Flavor;
			case eItemCategory.Boost:
				return param.getBoostItemData( (eBoostItem)m_ID ).Flavor;
			case eItemCategory.Kunoichi:
				return param.getKunoichiData( (eKunoichi)m_ID ).Flavor;
			case eItemCategory.Samurai:
				return param.getSamuraiData( (eSamurai)m_ID ).Flavor;
			case eItemCategory.Event:
				return param.getEventItemData( (eEventItem)m_ID ).Flavor;
			case eItemCategory.ItemPack:
				return param.getItemPackItemData( ID ).Flavor;
			case eItemCategory.SkipTicket:
				return param.getSkipTicketData( (eSkipTicket)m_ID ).Flavor;
			

			case eItemCategory.Material:
				return Text.Get("CommonItemFlavor_Material");
			case eItemCategory.WeaponProgress:
				return Text.Get("CommonItemFlavor_WeaponProgress");
			case eItemCategory.Parts:
				return Text.Get("CommonItemFlavor_Parts");
			case eItemCategory.Ticket:
				return Text.Get("CommonItemFlavor_Ticket");
			case eItemCategory.Equip:
				return Text.Get("CommonItemFlavor_Equip");
			case eItemCategory.BattleCure:
				return Text.Get("CommonItemFlavor_BattleCure");
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// このアイテムが持つ効果のフラグ, iItemData.Flagを参照する.
	/// </summary>
	public uint Flag
	{
		// Effect flags are read only for the six categories listed; every other category reports
		// 0.
		get{
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			switch( m_Category ){
			case eItemCategory.Mobile:
				return param.getMobileItemData( (eMobileItem)m_ID ).Flag;
			case eItemCategory.Equip:
				return param.getEquipItemData( (eEquipItem)m_ID ).Flag;
			case eItemCategory.Material:
				return param.getMaterialItemData( (eMaterialItem)m_ID ).Flag;
			case eItemCategory.WeaponProgress:
				return param.getWeaponProgressItemData( (eWeaponProgressItem)m_ID ).Flag;
			case eItemCategory.Parts:
				return param.getSamuraiPartsData( (eSamuraiParts)m_ID ).Flag;
			case eItemCategory.Boost:
				return param.getBoostItemData( (eBoostItem)m_ID ).Flag;
			}
			return 0;
		}
	}

	/// <summary>
	/// アイテムのレアリティ.
	/// </summary>
	public eRare Rare
	{
		get{
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			switch( m_Category ){
			case eItemCategory.Mobile:
				return param.getMobileItemData( (eMobileItem)m_ID ).Rare;
			case eItemCategory.Equip:
				return param.getEquipItemData( (eEquipItem)m_ID ).Rare;
			case eItemCategory.Material:
				return param.getMaterialItemData( (eMaterialItem)m_ID ).Rare;
			case eItemCategory.WeaponProgress:
				return param.getWeaponProgressItemData( (eWeaponProgressItem)m_ID ).Rare;
			case eItemCategory.Parts:
				return param.getSamuraiPartsData( (eSamuraiParts)m_ID ).Rare;
			case eItemCategory.Boost:
				return param.getBoostItemData( (eBoostItem)m_ID ).Rare;
			case eItemCategory.Ticket:
				return param.getGachaTicketData( (eGachaTicket)m_ID ).Rare;
			case eItemCategory.SkipTicket:
				return param.getSkipTicketData( (eSkipTicket)m_ID ).Rare;
			case eItemCategory.Event:
				return param.getEventItemData( (eEventItem)m_ID ).Rare;
			case eItemCategory.Samurai:
				return param.getSamuraiData( (eSamurai)m_ID ).Rare;
			case eItemCategory.Weapon:
				return param.getWeaponData( (eWeapon)m_ID ).Rare;
			}
			// Categories without a rarity case fall back to eRare.Level1.
			return eRare.Level1;
		}
	}
	
	//編成可能なモバイルのマックス値
	public int MobileMax
	{
		// Mobile takes its limit from data, Boost is fixed at 1, and every other category gives 0.
		get{
			if(m_Category == eItemCategory.Mobile)
			{
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				return param.getMobileItemData( (eMobileItem)m_ID ).MobileMax;
			}
			if(m_Category == eItemCategory.Boost)
			{
				return 1;
			}
			return 0;
		}
	}
	//売却可能かどうか
	public bool IsSalable
	{
		get{
			// Only Mobile, Material and Equip can be sold; SellPrice reports 0 for everything
			// else.
			return (m_Category == eItemCategory.Mobile || m_Category == eItemCategory.Material || m_Category == eItemCategory.Equip);
		}
	}
	//売却価格 小数点以下切り上げ
	public int SellPrice
	{
		get{
			if(IsSalable)
			{
				// Computed in float and rounded up. With SaleRate 20, Price 101 gives 20.2, which
				// becomes 21, while Price 100 gives exactly 20.
				return (int)Math.Ceiling( (float)SaleRate * Price / 100.0f );
			}
			return 0;
		}
	}
	
	/// <summary>
	/// 数値型のアイテムか.
	/// </summary>
	static public bool checkNumerical( eItemCategory cate ) 
	{
		// These categories keep their amount in Count rather than being individual entries. The
		// two-argument constructor uses this check to treat its id argument as an amount, and
		// cItemList rejects these categories.
		switch( cate ){
		case eItemCategory.Money:		// enzeni
		case eItemCategory.Gem:			// a-gem
		case eItemCategory.Point:		// sutamina
		case eItemCategory.MultiContinue:
		case eItemCategory.Enemy:
		case eItemCategory.PlayerExp:
		case eItemCategory.Medal:
		case eItemCategory.PlayerLife:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// ユニーク(唯一)型のアイテムか.
	/// </summary>
	static public bool checkUnique( eItemCategory cate ) 
	{
		// These categories are held as individual unique entries, and cItemList rejects them as
		// well.
		switch( cate ){
		case eItemCategory.Weapon:
		case eItemCategory.Samurai:
		case eItemCategory.Kunoichi:
			return true;
		
		default:
			return false;
		}
	}
	/// <summary>
	/// Equals and GetHashCode stay with the base behaviour, while the == operator below compares
	/// category and ID.
	/// </summary>
	public override bool Equals(object obj)
	{
		return base.Equals(obj);
	}
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	
	/// <summary>
	/// 対応iItemDataを取得
	/// </summary>
	public iItemData	ItemData
	{
		// Returns the common iItemData view of the record. Currency-like categories use
		// parameterless getters, since their record does not depend on the ID, and Mark reuses
		// MarkItem. Categories without a case, such as Kunoichi, Rune and BattleCure, return null.
		get{
			switch( m_Category )
			{
			case eItemCategory.Boost:		return cGameManager.GetInstance().ParamManager.getBoostItemData((eBoostItem)m_ID);
			case eItemCategory.Mobile:		return cGameManager.GetInstance().ParamManager.getMobileItemData((eMobileItem)m_ID);
			case eItemCategory.Equip:		return cGameManager.GetInstance().ParamManager.getEquipItemData((eEquipItem)m_ID);
			case eItemCategory.Material:	return cGameManager.GetInstance().ParamManager.getMaterialItemData((eMaterialItem)m_ID);
			case eItemCategory.Parts:		return cGameManager.GetInstance().ParamManager.getSamuraiPartsData((eSamuraiParts)m_ID);
			case eItemCategory.Ticket:		return cGameManager.GetInstance().ParamManager.getGachaTicketData((eGachaTicket)m_ID);
			case eItemCategory.SkipTicket:	return cGameManager.GetInstance().ParamManager.getSkipTicketData((eSkipTicket)m_ID);
			case eItemCategory.Event:		return cGameManager.GetInstance().ParamManager.getEventItemData((eEventItem)m_ID);
			case eItemCategory.Casino:		return cGameManager.GetInstance().ParamManager.getCasinoItemData((eCasinoItem)m_ID);
			case eItemCategory.WeaponProgress:return cGameManager.GetInstance().ParamManager.getWeaponProgressItemData((eWeaponProgressItem)m_ID);
			case eItemCategory.Weapon:		return cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)m_ID);
			case eItemCategory.Money:		return cGameManager.GetInstance().ParamManager.getMoneyItemData();
			case eItemCategory.Gem:			return cGameManager.GetInstance().ParamManager.getGemItemData();
			case eItemCategory.Point:		return cGameManager.GetInstance().ParamManager.getPointItemData();
			case eItemCategory.MultiContinue:return cGameManager.GetInstance().ParamManager.getMultiContinueItemData();
			case eItemCategory.PlayerExp:	return cGameManager.GetInstance().ParamManager.getPlayerExpItemData();
			case eItemCategory.Medal:		return cGameManager.GetInstance().ParamManager.getMedalItemData();
			case eItemCategory.Key:			return cGameManager.GetInstance().ParamManager.getKeyItemData((eKeyItem)m_ID);
			case eItemCategory.PlayerLife:	return cGameManager.GetInstance().ParamManager.getPlayerLifeItemData();
			case eItemCategory.Mark:		return MarkItem;
			case eItemCategory.ItemPack:	return cGameManager.GetInstance().ParamManager.getItemPackItemData(m_ID);
			default:						return null;
			}
		}
	}

	//-------------------
	//operators
	public static bool operator == ( cItem a , cItem b )
	{
		// The same reference, including both being null, counts as equal; because this runs before
		// the null test, null == null gives true.
		if(object.ReferenceEquals(a, b)) return true;
		// The casts to object keep these comparisons from calling this operator again recursively.
		if (((object)a == null) || ((object)b == null)) return false;
		// Count is ignored: two items with the same category and ID but different counts compare
		// equal.
		return a.Category == b.Category && a.ID == b.ID;
	}
	
	public static bool operator != ( cItem c1 , cItem c2 )
	{
		// Defined as the negation of == so the two operators cannot disagree.
		return !(c1 == c2);
	}
}


/// <summary>
/// アイテム入手クエスト設定のデータ構造.
/// </summary>
public class cItemDropQuest
{
	/// <summary>
	/// Key this record is matched on by check.
	/// </summary>
	private eItemCategory m_Category;
	private uint m_ID;
	private sItemDropQuest[] m_Quest;

	public cItemDropQuest()
	{
	}

	public sItemDropQuest[] QuestArray
	{
		get{
			return m_Quest;
		}
	}
	
	/// <summary>
	/// True only when both category and ID equal the loaded values.
	/// </summary>
	public bool check( eItemCategory category, uint id )
	{
		return ( category == m_Category && m_ID == id );
	}

	/// <summary>
	/// Reads one record: category, ID and quest count as unsigned shorts, then that many pairs of
	/// quest ID and difficulty. Reading in another order would misalign every later field and
	/// record.
	/// </summary>
	public void	load( cBinaryReader reader )
	{
		m_Category = (eItemCategory)reader.getUShort();
		m_ID = reader.getUShort();
		// A count of 0 leaves an empty array, so QuestArray is empty rather than null after load.
		int count = reader.getUShort();
		m_Quest = new sItemDropQuest[ count ];
		for( int i = 0; i < count; i++ )
		{
			m_Quest[i].ID = reader.getUShort();
			m_Quest[i].Difficulty = (eQuestDifficulty)reader.getUShort();
		}
	}
}


/// <summary>
/// 全種類をひとつで集めた、アイテム入手クエスト設定リスト.
/// </summary>
public class cItemDropQuestTable
{
	private cItemDropQuest[] m_Table;

	public cItemDropQuestTable()
	{
	}

	/// <summary>
	/// 設定を取り込む.
	/// </summary>
	public void load( cBinaryReader reader )
	{
		// Reads an int record count, followed by that many cItemDropQuest records back to back,
		// each of its own length.
		int count = reader.getInt();
		m_Table = new cItemDropQuest[ count ];
		for( int i = 0; i < count; i++ )
		{
			m_Table[i] = new cItemDropQuest();
			m_Table[i].load( reader );
		}
	}

	
	/// <summary>
	/// cItemに対応する出現クエスト情報を返す.
	/// </summary>
	public cItemDropQuest	getItemDropQuest( cItem item )
	{
		// Linear scan that returns the first matching record, or null when none matches. load must
		// have run first, since m_Table stays null until then.
		int index = Array.FindIndex( m_Table , obj => obj.check( item.Category , item.ID ) );
		return ( index < 0 )? null : m_Table[ index ];
	}
	/// <summary>
	/// アイテムに対応する出現クエスト情報を返す.
	/// </summary>
	public cItemDropQuest getItemDropQuest( eItemCategory category , uint id)
	{
		// Same lookup with an explicit category and ID instead of a cItem.
		int index = Array.FindIndex( m_Table , obj => obj.check( category , id ) );
		return ( index < 0 )? null : m_Table[ index ];
	}
}

}
