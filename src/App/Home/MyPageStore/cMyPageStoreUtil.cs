/*
 * Classifies shop items by comparing them with the management data's gem and money shop entries,
 * and routes a purchase to the matching server call. Sync and buy both copy the server's response
 * code into ResponseCode once their calls finish, so it reflects only the latest of those
 * operations. Slot counts are read from the player data at each call rather than stored here.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home.MyPageStore {
	/// <summary>
	/// マイページストアの品物: ジェムで買う品 (スロット拡張, お金への交換) と金貨で買う品.
	/// Sync でサーバーから品揃えを取り, buy で買う.
	/// </summary>
	public class cMyPageStoreUtil {
		/// <summary>
		/// Starts as OK, so ResponseCode reads OK before any Sync or buy.
		/// </summary>
		private eApiResponseCode m_ResponseCode = eApiResponseCode.OK;

		private cManagementData Management {
			get { return cGameManager.GetInstance().ParamManager.ManagementData; }
		}
		private cPlayer Player {
			get { return cGameManager.GetInstance().ParamManager.Player; }
		}

		/// <summary>
		/// ジェムと金貨の品揃えを取る.
		/// </summary>
		public IEnumerator Sync() {
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.syncGemShopItem() );
			yield return cGameManager.StartCoroutine( server.syncMoneyShopItem() );
			// Only the server's code after the second sync is kept.
			m_ResponseCode = server.ResponseCode;
		}

		/// <summary>
		/// data を買う. 結果は ResponseCode.
		/// </summary>
		public IEnumerator buy( cShopItemData data ) {
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			// Order matters: slot items and the money exchange are gem items too, so they are
			// checked before the general gem purchase. Anything that is not a gem item is bought
			// as a money shop item.
			if( isSamuraiSlotItem( data ) || isWeaponSlotItem( data ) ) {
				yield return cGameManager.StartCoroutine( server.extendSlot( data ) );
			} else if( isMoneyAddItem( data ) ) {
				yield return cGameManager.StartCoroutine( server.exchangeFreeGemToMoney( data ) );
			} else if( isGemItem( data ) ) {
				yield return cGameManager.StartCoroutine( server.buyGemShopItem( data ) );
			} else {
				yield return cGameManager.StartCoroutine( server.buyMoneyShopItem( data ) );
			}
			m_ResponseCode = server.ResponseCode;
		}

		public eApiResponseCode ResponseCode {
			get { return m_ResponseCode; }
		}

		//------------------------------------------------------------------
		// 品物
		//------------------------------------------------------------------
		private cShopItemData getOpenedGemItem( eGemShopItem id ) {
			cShopItemData data = Management.getGemShopItemData( id );
			// A missing or unopened item yields null, so the slot getters return null when that
			// item is not on sale.
			return ( data != null && data.isOpened ) ? data : null;
		}

		public cShopItemData getSamuraiSlotItem() {
			return getOpenedGemItem( eGemShopItem.SamuraiSlot );
		}

		public cShopItemData getWeaponSlotItem() {
			return getOpenedGemItem( eGemShopItem.WeaponSlot );
		}

		/// <summary>
		/// お金を増やす品 (ジェムをお金に交換). 無ければ null.
		/// </summary>
		public cShopItemData getMoneyAddItem() {
			// Scans every gem item ID in order and returns the first opened one whose category is
			// Money.
			for( int i = 0; i < (int)eGemShopItem.Num; i++ ) {
				cShopItemData data = getOpenedGemItem( (eGemShopItem)i );
				if( data != null && isMoneyAddItem( data ) ) {
					return data;
				}
			}
			return null;
		}

		//------------------------------------------------------------------
		// 品物の種類
		//------------------------------------------------------------------
		/// <summary>ジェムで買う品</summary>
		public bool isGemItem( cShopItemData data ) {
			for( int i = 0; i < (int)eGemShopItem.Num; i++ ) {
				// Matches by reference against the management entry for each gem item ID.
				if( Management.getGemShopItemData( (eGemShopItem)i ) == data ) {
					return true;
				}
			}
			return false;
		}

		/// <summary>金貨で買う品</summary>
		public bool isMoneyItem( cShopItemData data ) {
			for( int i = 0; i < (int)eMoneyShopItem.Num; i++ ) {
				if( Management.getMoneyShopItemData( (eMoneyShopItem)i ) == data ) {
					return true;
				}
			}
			return false;
		}

		/// <summary>ジェムでお金を買う品</summary>
		public bool isMoneyAddItem( cShopItemData data ) {
			return isGemItem( data ) && data.ItemCategory == eItemCategory.Money;
		}

		public bool isSamuraiSlotItem( cShopItemData data ) {
			return data != null && data == Management.getGemShopItemData( eGemShopItem.SamuraiSlot );
		}

		public bool isWeaponSlotItem( cShopItemData data ) {
			return data != null && data == Management.getGemShopItemData( eGemShopItem.WeaponSlot );
		}

		/// <summary>サムネイルを出す品 (アイテムが付く)</summary>
		public bool hasThumb( cShopItemData data ) {
			// data must not be null here, unlike the slot checks.
			return data.ItemCategory != eItemCategory.None;
		}

		/// <summary>値段 (ジェムの品はジェム, ほかは金貨)</summary>
		public int getPrice( cShopItemData data ) {
			// Example: a gem item with GemCost 100 returns 100 whatever its GameMoneyCost.
			return isGemItem( data ) ? data.GemCost : data.GameMoneyCost;
		}

		//------------------------------------------------------------------
		// スロット拡張
		//------------------------------------------------------------------
		/// <summary>この品で増える数</summary>
		public int getCount( cShopItemData data ) {
			return data.Unit + data.ExtraUnit;
		}

		/// <summary>今のスロット数</summary>
		public int getSlotCount( cShopItemData data ) {
			// Any item that is not the samurai slot item falls back to the weapon slot count.
			return isSamuraiSlotItem( data ) ? Player.SamuraiSlotCount : Player.WeaponSlotCount;
		}

		/// <summary>買った後のスロット数</summary>
		public int getAfterCount( cShopItemData data ) {
			// Example: a samurai slot count of 50 and an item with Unit 5 and ExtraUnit 2 give 57.
			return getSlotCount( data ) + getCount( data );
		}
	}
}
