/*
 * Keeps the player's present list: update merges server presents that are not yet received, sorted
 * by time, with the locally cached history of received ones, up to 500 entries. reserveAll then
 * marks which pending presents fit the player's remaining capacity, ReserveGUIDList gives their
 * GUIDs, and receive marks them got and caches up to 100 received entries for the next update.
 * Reservation state lives on the shared cPresentItem objects, so clearReserve undoes it between
 * attempts.
 */
using UnityEngine;

namespace Samurai.App.Common
{

	[System.Serializable]
	public class cPresentBox
	{
		/// <summary>
		/// Most presents reserveAll will mark in one pass.
		/// </summary>
		private const int GetLimit = 100;

		/// <summary>
		/// Most received entries kept in the local history cache.
		/// </summary>
		private const int GotLimit = 100;

		private const int Max = 500;

		/// <summary>
		/// Cache key under which the received history is saved, loaded and deleted.
		/// </summary>
		private const string KeyName = "8ddbe8d4c7537d71c5c1a199e7c50eeb";

		private cPresentItem[] m_List = null;

		public cPresentBox() {
		}
		
		public void update( Samurai.Network.cPresentParam[] param )
		{
			m_List = null;

			cPresentItem[] all = new cPresentItem[ Max ];

			int get = 0;
			{
				// Only presents the server reports as not received are taken here; received ones
				// come from the local cache instead. For example, 3 pending presents and 2 cached
				// ones give a list of 5, with the first 3 sorted by time.
				foreach( var p in param ) {
					if( p.Received == false ) {
						all[ get++ ] = new cPresentItem( p );

						if( get >= Max ) {
							break;
						}
					}
				}
			}

			// 時間でソート
			System.Array.Sort( all, 0, get, new cPresentItemComparer() );

			// Cached history only fills room left after pending presents, in cached order and
			// unsorted, so pending presents always come first.
			if( get < Max ) {
				cPresentBox presentBox = Load();
				if( presentBox != null ) {

					int count = presentBox.Count;
					for( int i = 0; i < count; i++ ) {
						
						all[ get++ ] = presentBox.get( i );

						if( get >= Max ) {
							break;
						}
					}
				}
				presentBox = null;
			}
			
			// A full array is kept as is; otherwise it is trimmed to the used length so Count
			// equals the number of entries.
			if( get == Max ) {
				this.m_List = all;
			} else {
				this.m_List = new cPresentItem[get];

				System.Array.Copy( all, 0, this.m_List, 0, get );
			}
		}

		/// <summary>
		/// Returns null for an out-of-range index or an empty box rather than throwing.
		/// </summary>
		public cPresentItem get( int index )
		{
			if(     this.m_List != null
				&&  index >= 0 && index < this.m_List.Length
			) {
				return this.m_List[ index ];
			}

			return( null );
		}

		public int Count {
			get {
				return ( this.m_List != null ) ? this.m_List.Length : 0;
			}
		}

		public void clear()
		{
			this.m_List = null;
		}

		/// <summary>
		/// Works on local headroom copies: free slot counts, and max minus current for each capped
		/// resource. These are deducted as presents are reserved in list order, so an earlier
		/// present can use up room a later one needed. For example, with money headroom 1000 and
		/// two 600 gifts, only the first is reserved. Received entries are skipped, material
		/// samurai need no slot, PlayerExp always fits, and Event and other categories defer to the
		/// player's item lists. Returns how many were reserved, at most GetLimit.
		/// </summary>
		public int reserveAll()
		{
			if( this.Count == 0 ) {
				return 0;
			}

			int successCount = 0;

			cPlayer player = cGameManager.GetInstance().ParamManager.Player;

			int samuraiSlot = (int)player.FreeSamuraiSlotCount;
			int weaponSlot = (int)player.FreeWeaponSlotCount;
			
			int money = cPlayer.MoneyMax - (int)player.Money;
			int point = cPlayer.GachaPointMax - (int)player.GachaPoint;

			int ap = (int)cGameManager.GetInstance().ParamManager.ApLimit - (int)player.Ap;

			int multicontinue = cPlayer.MultiPlayContinueItemMax - (int)player.MultiPlayContinueItem;
			int gem = cPlayer.GemMax - (int)player.FreeGem;

			int medal = cPlayer.MedalMax - (int)player.Medal;

			foreach( var p in this.m_List ) {
				if( p.Got ) {
					continue;
				}
				
				switch( p.Category ) {
				case eItemCategory.Samurai:
					{
						if( p.IsMaterialSamurai ) {
							p.Reserve = true;
							++successCount;	
						} else if( samuraiSlot > 0 ) {
							p.Reserve = true;
							--samuraiSlot;	
							++successCount;	
						}
						break;
					}
				case eItemCategory.Weapon:
					if( weaponSlot > 0 ) {
						p.Reserve = true;
						--weaponSlot;
						++successCount;	
					}
					break;
		
				case eItemCategory.Money:
					if( money >= p.Count ) {
						p.Reserve = true;
						money -= (int)p.Count;
						++successCount;	
					}
					break;
			
				case eItemCategory.Point:
					if( point >= p.Count ) {
						p.Reserve = true;
						point -= (int)p.Count;
						++successCount;	
					}
					break;

				case eItemCategory.MultiContinue:
					if( multicontinue >= p.Count ) {
						p.Reserve = true;
						multicontinue -= (int)p.Count;
						++successCount;	
					}
					break;

				case eItemCategory.Gem:
					if( gem >= p.Count ) {
						p.Reserve = true;
						gem -= (int)p.Count;
						++successCount;	
					}
					break;

				case eItemCategory.PlayerExp:
					{
						p.Reserve = true;
						++successCount;
						break;
					}

				case eItemCategory.Medal:
					if( medal >= p.Count ) {
						p.Reserve = true;
						medal -= (int)p.Count;
						++successCount;	
					}
					break;

				case eItemCategory.Mark:
				case eItemCategory.Kunoichi:
					Debug.LogError( "BAD GIFT !!" );
					break;

				case eItemCategory.PlayerLife:
					{
						p.Reserve = ( ap - (int)p.Count >= 0 );
						if( p.Reserve ) {
							++successCount;
							ap -= (int)p.Count;
						}
						break;
					}

				case eItemCategory.Event:
					{
						p.Reserve = player.EventItemList.checkAddition( p.Category, p.ID, p.Count );
						if( p.Reserve ) {
							++successCount;
						}
						break;
					}

				default:
					{
						p.Reserve = player.ItemList.checkAddition( p.Category, p.ID, p.Count );
						if( p.Reserve ) {
							++successCount;
						}
						break;
					}
				}

				// Stops once GetLimit presents are reserved.
				if( successCount >= GetLimit ) {
					break;
				}
			}

			return( successCount );
		}

		/// <summary>
		/// Setting Got clears each entry's Reserve flag, so ReserveGUIDList must be read before
		/// this call to still list them. The history is rebuilt from the got entries in this list
		/// and saved over the previous cache.
		/// </summary>
		public void receive()
		{
			foreach( var p in this.m_List ) {
				if( p.Reserve ) {
					p.Got = true;
				}
			}

			cPresentBox got = new cPresentBox();
			got.setReceivedList( this.m_List );
			got.Save();
		}

		public void clearReserve()
		{
			foreach( var p in this.m_List ) {
				p.Reserve = false;
			}
		}

		public int ReserveCount {
			get {
				if( this.m_List == null ) {
					return 0;
				}

				int count = 0;

				foreach( var p in this.m_List ) {
					if( p.Reserve ) {
						count++;
					}
				}

				return count;
			}
		}

		/// <summary>
		/// Null, not an empty array, when nothing is reserved.
		/// </summary>
		public string[] ReserveGUIDList {
			get {
				int count = this.ReserveCount;
				if( count == 0 ) {
					return null;
				}

				string[] list = new string[ count ];

				int index = 0;

				foreach( var p in this.m_List ) {
					if( p.Reserve ) {
						list[ index ] = p.GUID;
						index++;
					}
				}

				return list;
			}
		}

		/// <summary>
		/// Two passes: the first counts got entries up to GotLimit, the second copies those same
		/// first ones in order, so the array is exactly sized.
		/// </summary>
		private void setReceivedList( cPresentItem[] list )
		{
			int count = 0;

			foreach( var item in list ) {
				if( item.Got ) {
					count++;
					if( count >= GotLimit ) {
						break;
					}
				}
			}

			this.m_List = new cPresentItem[ count ];

			count = 0;

			foreach( var item in list ) {
				if( item.Got ) {
					this.m_List[ count ] = item;
					count++;
					if( count >= GotLimit ) {
						break;
					}
				}
			}
		}

		private void Save()
		{
			cDataCache cache = new cDataCache( KeyName );
			cache.Serialize( this );
		}

		private cPresentBox Load()
		{
			cDataCache cache = new cDataCache( KeyName );

            if (cache.Exists())
            {
                return(cache.Deserialize<cPresentBox>());
            }

			return( null );
		}

		/// <summary>
		/// Removes the cached received history, if any.
		/// </summary>
		public static void Delete()
		{
			cDataCache cache = new cDataCache( KeyName );

			if( cache.Exists() ) {
				cache.Delete();
			}
		}

		public class cPresentItemComparer  : System.Collections.IComparer
		{
			public cPresentItemComparer () {
				
			}
			/// <summary>
			/// Null entries sort after any present; others are ordered by cTime.compare.
			/// </summary>
			public int Compare( object x, object y ) {
				if( x == null ) {
					return( 1 );
				} else if ( y == null ) {
					return( -1 );
				} else {
					return( ( (cPresentItem)x ).Time.compare( ( (cPresentItem)y ).Time ) );
				}
			}
		}
	}
}
