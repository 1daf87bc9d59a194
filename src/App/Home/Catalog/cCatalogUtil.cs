/*
 * Builds the catalog lists from the game's parameter tables and from the player's book fetched
 * from the game server. Init has to run first: it syncs the book, notes whether the reply was OK,
 * and then fills every list, so the list properties return null until it completes. An entry is
 * open only when the book loaded and holds that entry. Quest lists keep one entry per story with
 * its quests as variations, while getPartList, getStageList and getEventStage filter the stored
 * quests anew on every call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home.Catalog {
	/// <summary>
	/// 図鑑の一覧作り: サーバーの書庫 (cBook) を取り, サムライ・武器・くノ一の武器・敵・アイテムと
	/// クエスト (ストーリー・キャラ・イベント) の一覧を作る. 書庫に載ったものが開いている.
	/// </summary>
	public class cCatalogUtil {
		/// <summary>
		/// クエスト ID の範囲 (クエストテーブルは u16 で持つ).
		/// </summary>
		public const int QuestIDMax = 0xFFFF;

		/// <summary>アイテムの一覧の数 (携行品, 素材, 装備品, 侍パーツ, 強化・武器素材)</summary>
		public const int ItemListMax = 5;

		private cBook m_Book;
		/// <summary>
		/// This flag gates every Open check below, so m_Book is not consulted when the sync did not
		/// return OK.
		/// </summary>
		private bool m_BookLoaded;
		private cCatalogList m_SamuraiList;
		private cCatalogList m_WeaponList;
		private cCatalogList m_KunoichiWeaponList;
		private cCatalogList m_EnemyList;
		private cCatalogList[] m_ItemList = new cCatalogList[ ItemListMax ];
		private cCatalogList m_StoryQuestList;
		private cCatalogList m_CharaQuestList;
		private cCatalogList m_EventQuestList;
		private List<cQuestInfomation> m_Scenario;
		private List<cQuestInfomation> m_Chara;
		private List<cQuestInfomation> m_Event;

		/// <summary>
		/// genre のクエストを ID 順に.
		/// </summary>
		public static List<cQuestInfomation> ListQuest( eQuestGenre genre ) {
			List<cQuestInfomation> list = new List<cQuestInfomation>();
			cQuestTable table = cGameManager.GetInstance().ParamManager.QuestTable;
			// Looks up every ID from 1 to QuestIDMax, which is 65535 lookups per call, so the list
			// comes out in ascending ID order and ID 0 is never included.
			for( int id = 1; id <= QuestIDMax; id++ ) {
				cQuestInfomation q = table.get( id );
				if( q != null && q.Genre == genre ) {
					list.Add( q );
				}
			}
			return list;
		}

		/// <summary>書庫を取って一覧を作る</summary>
		public IEnumerator Init() {
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			m_Book = new cBook();
			yield return cGameManager.StartCoroutine( pm.GameServer.syncBook( m_Book ) );
			// Only an OK reply counts. Otherwise every Open check returns false, but all lists are
			// still built, so the catalog shows each entry closed.
			m_BookLoaded = pm.GameServer.ResponseCode == eApiResponseCode.OK;

			CreateSamuraiList( pm );
			CreateWeaponLists( pm );
			CreateEnemyList( pm );
			CreateItemLists( pm );
			m_Scenario = ListQuest( eQuestGenre.Scenario );
			m_Chara = ListQuest( eQuestGenre.Chara );
			m_Event = ListQuest( eQuestGenre.Event );
			m_StoryQuestList = CreateStoryList( eCatalogType.StoryQuest, m_Scenario );
			m_CharaQuestList = CreateStoryList( eCatalogType.CharaQuest, m_Chara );
			m_EventQuestList = CreateStoryList( eCatalogType.EventQuest, m_Event );
		}

		//------------------------------------------------------------------
		// 開いているか (書庫が取れなければすべて閉じている)
		//------------------------------------------------------------------
		private bool OpenSamurai( eSamurai id ) { return m_BookLoaded && m_Book.getSamurai( id ) != null; }
		private bool OpenWeapon( eWeapon id ) { return m_BookLoaded && m_Book.getWeapon( id ) != null; }
		private bool OpenEnemy( eEnemy id ) { return m_BookLoaded && m_Book.getEnemy( id ) != null; }
		private bool OpenQuest( cQuestInfomation q ) { return m_BookLoaded && m_Book.getQuest( q.ID ) != null; }

		private bool OpenItem( eItemCategory category, uint id ) {
			if( !m_BookLoaded ) {
				return false;
			}
			switch( category ) {
			case eItemCategory.Mobile:			return m_Book.getMobileItemData( (eMobileItem)id ) != null;
			case eItemCategory.Material:		return m_Book.getMaterialItemData( (eMaterialItem)id ) != null;
			case eItemCategory.Equip:			return m_Book.getEquipItemData( (eEquipItem)id ) != null;
			case eItemCategory.Parts:			return m_Book.getSamuraiPartsData( (eSamuraiParts)id ) != null;
			case eItemCategory.Boost:			return m_Book.getBoostItemData( (eBoostItem)id ) != null;
			case eItemCategory.WeaponProgress:	return m_Book.getWeaponProgressItemData( (eWeaponProgressItem)id ) != null;
			}
			// Any other category counts as closed.
			return false;
		}

		//------------------------------------------------------------------
		// 一覧作り
		//------------------------------------------------------------------
		/// <summary>サムライ: 名前のあるデータを ID 順に. 変化は進化先をたどったもの</summary>
		private void CreateSamuraiList( cGameParamManager pm ) {
			m_SamuraiList = new cCatalogList( eCatalogType.Samurai );
			// Index 0 is skipped, and so are IDs with no data or an empty name.
			for( int i = 1; i < cSamuraiData.Count; i++ ) {
				cSamuraiData data = pm.getSamuraiData( (eSamurai)i );
				if( data == null || string.IsNullOrEmpty( data.Name ) ) {
					continue;
				}
				cCatalogVariationList variation = new cCatalogVariationList( eCatalogType.Samurai );
				cSamuraiData v = data;
				// The walk starts at the entry itself, so the first variation is the entry. n caps
				// the walk at cSamuraiData.Count steps, so a NextId cycle cannot loop forever.
				// Example: A to B, with B.NextId None, gives [A, B], and B also gets its own entry
				// with [B].
				for( int n = 0; v != null && n < cSamuraiData.Count; n++ ) {
					variation.Add( v, OpenSamurai( v.ID ) );
					v = ( v.NextId != eSamurai.None ) ? pm.getSamuraiData( v.NextId ) : null;
				}
				m_SamuraiList.Add( data, OpenSamurai( data.ID ), variation );
			}
		}

		/// <summary>武器: サムライの武器とくノ一の武器に分ける. 変化は進化先をたどったもの</summary>
		private void CreateWeaponLists( cGameParamManager pm ) {
			m_WeaponList = new cCatalogList( eCatalogType.Weapon );
			m_KunoichiWeaponList = new cCatalogList( eCatalogType.KunoichiWeapon );
			for( int i = 1; i < cWeaponData.Count; i++ ) {
				cWeaponData data = pm.getWeaponData( (eWeapon)i );
				if( data == null || string.IsNullOrEmpty( data.Name ) ) {
					continue;
				}
				// Weapons of character type No001 go to the kunoichi list and all others go to the
				// main weapon list, with the variation typed to match.
				bool kunoichi = data.CharacterType == eCharacterType.No001;
				eCatalogType type = kunoichi ? eCatalogType.KunoichiWeapon : eCatalogType.Weapon;
				cCatalogVariationList variation = new cCatalogVariationList( type );
				cWeaponData v = data;
				for( int n = 0; v != null && n < cWeaponData.Count; n++ ) {
					variation.Add( v, OpenWeapon( v.ID ) );
					// This is the same capped walk as for samurai, following ProgressWeapon.
					v = ( v.ProgressWeapon != eWeapon.None ) ? pm.getWeaponData( v.ProgressWeapon ) : null;
				}
				( kunoichi ? m_KunoichiWeaponList : m_WeaponList ).Add( data, OpenWeapon( data.ID ), variation );
			}
		}

		private void CreateEnemyList( cGameParamManager pm ) {
			m_EnemyList = new cCatalogList( eCatalogType.Enemy );
			for( int i = 1; i < cEnemyData.Count; i++ ) {
				cEnemyData data = pm.getEnemyData( (eEnemy)i );
				if( data == null || string.IsNullOrEmpty( data.Name ) ) {
					continue;
				}
				// Enemies get the default one-entry variation from cCatalogList.Add.
				m_EnemyList.Add( data, OpenEnemy( data.ID ) );
			}
		}

		private void AddItems( cCatalogList list, eItemCategory category, int count ) {
			for( int i = 1; i < count; i++ ) {
				// A cItem is built for each ID only to read its name. IDs whose name is empty are
				// skipped, and ID 0 is never tried.
				cItem item = new cItem( category, (uint)i, 0 );
				if( string.IsNullOrEmpty( item.Name ) ) {
					continue;
				}
				list.Add( item, OpenItem( category, (uint)i ) );
			}
		}

		private void CreateItemLists( cGameParamManager pm ) {
			for( int i = 0; i < ItemListMax; i++ ) {
				m_ItemList[ i ] = new cCatalogList( eCatalogType.Item );
			}
			AddItems( m_ItemList[ 0 ], eItemCategory.Mobile, cMobileItemData.Count );
			AddItems( m_ItemList[ 1 ], eItemCategory.Material, cMaterialItemData.Count );
			AddItems( m_ItemList[ 2 ], eItemCategory.Equip, cEquipItemData.Count );
			AddItems( m_ItemList[ 3 ], eItemCategory.Parts, cSamuraiPartsData.Count );
			AddItems( m_ItemList[ 4 ], eItemCategory.Boost, cBoostItemData.Count );
			// Boost and weapon-progress items share list 4, with boost items first, so indices in
			// that list do not map to a single category.
			AddItems( m_ItemList[ 4 ], eItemCategory.WeaponProgress, cWeaponProgressItemData.Count );
		}

		/// <summary>章ごとに一項目 (章の先頭のクエスト). 章のどこかが開いていれば開いている. 変化は章のクエスト</summary>
		private cCatalogList CreateStoryList( eCatalogType type, List<cQuestInfomation> quests ) {
			cCatalogList list = new cCatalogList( type );
			// Groups are ordered by story number, and within a group GroupBy keeps the incoming ID
			// order.
			foreach( IGrouping<int, cQuestInfomation> story in quests.GroupBy( q => q.Story ).OrderBy( g => g.Key ) ) {
				cCatalogVariationList variation = new cCatalogVariationList( type );
				bool open = false;
				foreach( cQuestInfomation q in story ) {
					bool o = OpenQuest( q );
					variation.Add( q, o );
					// The story is open if any one of its quests is in the book.
					open |= o;
				}
				// The story's entry is its lowest-ID quest, even when that quest is closed and a
				// later one is open.
				list.Add( story.First(), open, variation );
			}
			return list;
		}

		//------------------------------------------------------------------
		// 一覧
		//------------------------------------------------------------------
		public cCatalogList SamuraiList { get { return m_SamuraiList; } }
		public cCatalogList WeaponList { get { return m_WeaponList; } }
		public cCatalogList KunoichiWeaponList { get { return m_KunoichiWeaponList; } }
		public cCatalogList EnemyList { get { return m_EnemyList; } }
		public cCatalogList StoryQuestList { get { return m_StoryQuestList; } }
		public cCatalogList CharaQuestList { get { return m_CharaQuestList; } }
		public cCatalogList EventQuestList { get { return m_EventQuestList; } }

		/// <summary>アイテムの一覧 (filter: 0 携行品, 1 素材, 2 装備品, 3 侍パーツ, 4 強化・武器素材)</summary>
		public cCatalogList getItemList( int filter ) {
			// A filter outside 0..4 falls back to list 0 instead of throwing.
			return m_ItemList[ ( filter >= 0 && filter < ItemListMax ) ? filter : 0 ];
		}

		/// <summary>キャラクエストの一覧の index 番目の章のステージ</summary>
		public cCatalogVariationList getCharaVariation( int index ) {
			cCatalogVariationList variation = m_CharaQuestList.getVariationList( index );
			// An out-of-range index gives an empty CharaQuest list rather than null.
			return variation ?? new cCatalogVariationList( eCatalogType.CharaQuest );
		}

		/// <summary>ストーリーの story 章の部 (部ごとに先頭のステージ, 開いているものだけ)</summary>
		public cQuestInfomation[] getPartList( int story ) {
			// Closed quests are dropped before grouping, so a part is listed only if one of its
			// quests is open. That part is represented by its lowest-ID open quest, and parts come
			// out in part order.
			return m_Scenario.Where( q => q.Story == story && OpenQuest( q ) ).GroupBy( q => q.Part ).OrderBy( g => g.Key ).Select( g => g.First() ).ToArray();
		}

		/// <summary>ストーリーの story 章 part 部のステージ (開いているものだけ)</summary>
		public cQuestInfomation[] getStageList( int story, int part ) {
			// OrderBy is stable, so quests with equal Stage keep their ID order.
			return m_Scenario.Where( q => q.Story == story && q.Part == part && OpenQuest( q ) ).OrderBy( q => q.Stage ).ToArray();
		}

		/// <summary>イベントの story 章のステージ (開いているものだけ)</summary>
		public cQuestInfomation[] getEventStage( int story ) {
			// As with the stage list, closed quests are dropped, and equal Stage values keep
			// ascending ID order.
			return m_Event.Where( q => q.Story == story && OpenQuest( q ) ).OrderBy( q => q.Stage ).ToArray();
		}
	}
}
