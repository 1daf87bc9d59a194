using System;
using System.Collections.Generic;

namespace Samurai.App.Common {
/// <summary>
/// プレイヤー所持アイテムリスト.
/// </summary>
public class cItemList
{
	List<cItem>	m_List = new List<cItem>();

	//-----------------------------
	// 取得系API.
	//-----------------------------
	public int Count{
		get{ return this.m_List.Count; }
	}

	/// <summary>
	/// そのまま加算できる数値型.
	/// </summary>
	public bool add( cItem item ) {
		// Stackable items are merged into an existing entry; the merged count goes through the
		// Count setter and is capped.
		if( checkCategory( item.Category ) ){
			cItem entried = getEntried( item.Category , item.ID );
			if( entried != null ){
				entried.Count += item.Count;
				return true;
			}
			// Adds a copy, so later changes to the argument do not affect the list.
			this.m_List.Add( new cItem( item.Category , item.ID , item.Count ) );
			return true;
		}
		return false;
	}

	/// <summary>
	/// 追加できるか.
	/// </summary>
	public bool	checkAddition( eItemCategory category , uint ID , int count )
	{
		if( checkCategory( category ) ){
			return true;
		}
		return false;
	}
	

	/// <summary>
	/// そのまま減算できる数値型.
	/// </summary>
	public void	remove( cItem item ) {
		if( checkCategory( item.Category ) ){
			cItem entried = getEntried( item.Category , item.ID );
			if( entried != null ){
				// The result can go below zero; cleanUp below removes entries that are
				// zero or below.
				entried.Count -= item.Count;
			}
		}
		this.cleanUp();
	}

	/// <summary>
	/// Values that have become zero in Count are deleted.
	/// </summary>
	public void cleanUp(){
		// Counts of zero or below are removed, so no negative entry remains in the list.
		this.m_List.RemoveAll( x => x.Count <= 0 );
	}

	/// <summary>
	/// アイテムの個数を変更 成功したらtrue 失敗したらfalseを返す
	/// </summary>
	public bool	updateCount( cItem item )
	{
		bool ret = false;
		cItem entried = getEntried( item.Category , item.ID );
		bool hasEntry = ( entried != null );
		if( hasEntry ) {
			// Unknown items are not added; the call only updates entries already in the list.
			entried.Count = item.Count;
			ret = true;
		}
		this.cleanUp();
		return ret;
	}


	/// <summary>
	/// 所持対象添え字の参照子.
	/// </summary>
	public cItem get( int index ) {
		return this.m_List[ index ];
	}

	/// <summary>
	/// カテゴリと管理IDで、所持アイテムを検索.
	/// </summary>
	private cItem getEntried( eItemCategory category , uint id ) {
		return this.m_List.Find( x => x.Category == category && x.ID == id );
	}

	/// <summary>
	/// カテゴリと管理IDで、所持アイテムを検索.
	/// </summary>
	public cItem find( eItemCategory category , uint id ) {
		return this.m_List.Find( x => x.Category == category && x.ID == id && x.Count > 0 );
	}

	/// <summary>
	/// カテゴリと管理IDで、所持アイテムを検索.
	/// </summary>
	public cItem find( int serial ) {
		// This serial uses a 16-bit split, unlike cItem.Serial's 20-bit split, so the two
		// encodings are not interchangeable.
		eItemCategory category	= (eItemCategory)( serial >> 16 );
		int id					= (int)( serial & 0xFFFF );
		return this.m_List.Find( x => x.Category == category && x.ID == (uint)id && x.Count > 0 );
	}

	/// <summary>
	/// 各アイテムの管理IDで、所持アイテムを検索.
	/// </summary>
	public cItem find( eBoostItem id ) {
		return find( eItemCategory.Boost , (uint)id );
	}
	public cItem find( eMobileItem id ) {
		return find( eItemCategory.Mobile , (uint)id );
	}
	public cItem find( eEquipItem id ) {
		return find( eItemCategory.Equip , (uint)id );
	}
	public cItem find( eMaterialItem id ) {
		return find( eItemCategory.Material , (uint)id );
	}
	public cItem find( eSamuraiParts id ) {
		return find( eItemCategory.Parts , (uint)id );
	}
	public cItem find( eGachaTicket id ) {
		return find( eItemCategory.Ticket , (uint)id );
	}
	public cItem find( eSkipTicket id ) {
		return find( eItemCategory.SkipTicket , (uint)id );
	}
	public cItem find( eEventItem id ) {
		return find( eItemCategory.Event , (uint)id );
	}
	public cItem find( eCasinoItem id ) {
		return find( eItemCategory.Casino , (uint)id );
	}
	public cItem find( eMarkItem id ) {
		return find( eItemCategory.Mark , (uint)id );
	}
	public cItem find( eWeaponProgressItem id ) {
		return find( eItemCategory.WeaponProgress , (uint)id );
	}
	public cItem find( eKeyItem id ) {
		return find( eItemCategory.Key , (uint)id );
	}


	/// <summary>
	/// 追加を行います.リストの厳密さよりもスピードを重視してください.
	/// </summary>
	public void addFast( cItem item ) {
		if( checkCategory( item.Category ) ){
			// Skips the merge lookup and stores the caller's instance itself, so duplicates of the
			// same item can coexist and outside changes show through.
			this.m_List.Add( item );
		}
	}
	
	/// <summary>
	/// リストを空にします.
	/// </summary>
	public void	clear() {
		this.m_List.Clear();
	}
	
	/// <summary>
	/// カテゴリで昇順ソートを行います.
	/// </summary>
	public void	sortCategory() {
		// Sort is not stable, so items within the same category may change order.
		this.m_List.Sort( (a,b) => (int)a.Category - (int)b.Category );
	}

	/// <summary>
	/// カテゴリの一覧取得.
	/// </summary>
	public List<cItem>	getCategoryList( eItemCategory category ){
		return m_List.FindAll( x => x.Category == category && x.Count > 0 );
	}




	//--------------------
	// 内部処理.
	//--------------------

	/// <summary>
	/// ひとつのリストに収まるカテゴリか.
	/// </summary>
	private bool checkCategory( eItemCategory category )
	{
		// 数字型のアイテムは除外
		if( cItem.checkNumerical( category ) ) {
			return false;
		}

		// ユニークなアイテムは除外
		if( cItem.checkUnique( category ) ) {
			return false;
		}

		return true;
	}
}

}
