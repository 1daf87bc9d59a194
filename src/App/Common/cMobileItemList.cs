/*
 * Keeps the SlotMax (five) mobile-item slots taken on a quest as parallel ID and count arrays,
 * checked against the owned items in cItemList. charge refills each count to the owned amount,
 * consume lowers one count, packItem drops empty or unowned slots, and Array builds the item
 * parameters sent to the server. The setters ignore out-of-range slot numbers, and the getters
 * read them as None or 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Samurai.Network;

namespace Samurai.App.Common {

/// <summary>
/// クエストに持っていくモバイルアイテムの枠(SlotMax 枠、枠ごとにアイテムと数).
/// 数は所持品(cItemList)から charge で補充し、使うと consume で減る。
/// Array はサーバへ送る形(cItemParam の並び)。
/// </summary>
public class cMobileItemList {

	/// <summary>
	/// 枠の数.
	/// </summary>
	public const int SlotMax = 5;

	private cItemList m_ItemList;
	private eMobileItem[] m_ID = new eMobileItem[ SlotMax ];
	private int[] m_Count = new int[ SlotMax ];

	/// <param name="itemList">所持品</param>
	public cMobileItemList( cItemList itemList ) {
		m_ItemList = itemList;
		Initialize();
	}

	/// <summary>
	/// 全枠を空にする.
	/// </summary>
	public void Initialize() {
		for( int i = 0; i < SlotMax; i++ ) {
			m_ID[ i ] = eMobileItem.None;
			m_Count[ i ] = 0;
		}
	}

	/// <summary>
	/// 枠にアイテムと数を入れる.
	/// </summary>
	public void set( int slot, eMobileItem id, int count ) {
		if( slot < 0 || slot >= SlotMax ) {
			return;
		}
		m_ID[ slot ] = id;
		m_Count[ slot ] = count;
	}

	/// <summary>
	/// 枠にアイテムを入れる(数は所持数).
	/// </summary>
	public void set( int slot, eMobileItem id ) {
		set( slot, id, getOwnCount( id ) );
	}

	public eMobileItem getID( int slot ) {
		return ( slot >= 0 && slot < SlotMax ) ? m_ID[ slot ] : eMobileItem.None;
	}

	/// <summary>
	/// 枠の数.
	/// </summary>
	public int getCount( int slot ) {
		// An empty slot reads as 0 even if an old count is still stored in it.
		return ( slot >= 0 && slot < SlotMax && m_ID[ slot ] != eMobileItem.None ) ? m_Count[ slot ] : 0;
	}

	/// <summary>
	/// そのアイテムが枠に入っている数の合計.
	/// </summary>
	public int getCount( eMobileItem id ) {
		int count = 0;
		for( int i = 0; i < SlotMax; i++ ) {
			// The same item may sit in several slots, so the counts of all of those slots are
			// added together.
			if( m_ID[ i ] == id ) {
				count += m_Count[ i ];
			}
		}
		return count;
	}

	/// <summary>
	/// そのアイテムの入っている枠(なければ -1).
	/// </summary>
	public int getSlot( eMobileItem id ) {
		if( id == eMobileItem.None ) {
			return -1;
		}
		for( int i = 0; i < SlotMax; i++ ) {
			if( m_ID[ i ] == id ) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// 枠のアイテム(所持品のもの).
	/// </summary>
	public cItem getItem( int slot ) {
		eMobileItem id = getID( slot );
		if( id == eMobileItem.None || m_ItemList == null ) {
			return null;
		}
		return m_ItemList.find( id );
	}

	/// <summary>
	/// 枠のアイテムの一覧(空の枠は除く).
	/// </summary>
	public List<cItem> getItems() {
		List<cItem> list = new List<cItem>();
		for( int i = 0; i < SlotMax; i++ ) {
			cItem item = getItem( i );
			if( item != null ) {
				list.Add( item );
			}
		}
		return list;
	}

	/// <summary>
	/// 枠の数を1つ減らす.
	/// </summary>
	public void consume( int slot ) {
		// Counts never go below zero, and an out-of-range or already empty slot is left unchanged.
		if( slot >= 0 && slot < SlotMax && m_Count[ slot ] > 0 ) {
			m_Count[ slot ]--;
		}
	}

	/// <summary>
	/// 空の枠と所持していないアイテムの枠を詰める.
	/// </summary>
	public void packItem() {
		int dst = 0;
		for( int i = 0; i < SlotMax; i++ ) {
			// Kept slots move forward in order with their counts unchanged, so [A, empty, B (none
			// owned), C, empty] becomes [A, C, empty, empty, empty].
			if( m_ID[ i ] == eMobileItem.None || getOwnCount( m_ID[ i ] ) <= 0 ) {
				continue;
			}
			m_ID[ dst ] = m_ID[ i ];
			m_Count[ dst ] = m_Count[ i ];
			dst++;
		}
		for( ; dst < SlotMax; dst++ ) {
			m_ID[ dst ] = eMobileItem.None;
			m_Count[ dst ] = 0;
		}
	}

	/// <summary>
	/// 枠の数を所持数まで補充する.
	/// </summary>
	public void charge() {
		for( int i = 0; i < SlotMax; i++ ) {
			// Each slot's count is overwritten with the full owned amount, so a count lowered by
			// consume is restored.
			m_Count[ i ] = ( m_ID[ i ] != eMobileItem.None ) ? getOwnCount( m_ID[ i ] ) : 0;
		}
	}

	/// <summary>
	/// サーバへ送る形.
	/// </summary>
	public cItemParam[] Array {
		get {
			List<cItemParam> list = new List<cItemParam>();
			for( int i = 0; i < SlotMax; i++ ) {
				// Empty slots are skipped, so the array can be shorter than SlotMax, and the kept
				// slots stay in order.
				if( m_ID[ i ] == eMobileItem.None ) {
					continue;
				}
				cItemParam p = new cItemParam();
				p.Category = (int)eItemCategory.Mobile;
				p.ID = (uint)m_ID[ i ];
				p.Count = (uint)m_Count[ i ];
				list.Add( p );
			}
			return list.ToArray();
		}
	}

	private int getOwnCount( eMobileItem id ) {
		// Without an item list, or when the item is not owned, the owned count is 0.
		if( m_ItemList == null ) {
			return 0;
		}
		cItem item = m_ItemList.find( id );
		return ( item != null ) ? item.Count : 0;
	}
}

}
