/*
 * Gates master-data lookups by what the player has registered. update builds one cFlag per
 * category from a cBookParam. Each get method returns the param manager's data only when that
 * category's flag for the ID's integer value is set, and null otherwise. update must run before
 * any flag-based lookup, since the flag fields start null. Quests are checked differently, through
 * their own open state, genre and clear flag rather than a book flag.
 */
using Samurai.Network;

namespace Samurai.App.Common
{
	/// <summary>
	/// 書庫
	/// </summary>
	public class cBook
	{
		private cGameParamManager			m_ParamManager = null;
		private cFlag						m_SamuraiFlag = null;
		private cFlag						m_WeaponFlag = null;
		private cFlag						m_EnemyFlag = null;
		private cFlag						m_BoostItemFlag = null;
		private cFlag						m_MobileItemFlag = null;
		private cFlag						m_EquipItemFlag = null;
		private cFlag						m_MaterialItemFlag = null;
		private cFlag						m_SamuraiPartsFlag = null;
		private cFlag						m_WeaponProgressItemFlag = null;

		// コンストラクタ
		public cBook()
		{
			// The param manager is captured once at construction and reused by every lookup.
			this.m_ParamManager = cGameManager.GetInstance().ParamManager;
		}

		// 更新
		public void update( cBookParam param )
		{
			// Each call replaces all nine flag sets, so the book reflects only the latest param.
			this.m_SamuraiFlag = new cFlag( param.Samurai );
			this.m_WeaponFlag = new cFlag( param.Weapon );
			this.m_EnemyFlag = new cFlag( param.Enemy );
			this.m_BoostItemFlag = new cFlag( param.BoostItem );
			this.m_MobileItemFlag = new cFlag( param.MobileItem );
			this.m_EquipItemFlag = new cFlag( param.EquipItem );
			this.m_MaterialItemFlag = new cFlag( param.MaterialItem );
			this.m_SamuraiPartsFlag = new cFlag( param.SamuraiParts );
			this.m_WeaponProgressItemFlag = new cFlag( param.WeaponProgressItem );
		}

		// 侍のマスタデータを取得
		public cSamuraiData getSamurai( eSamurai id )
		{
			// The enum value cast to int is the flag index; for example, a samurai ID of 5 passes
			// 5 to check.
			if( !this.m_SamuraiFlag.check( (int)id ) ){ return null; }
			return this.m_ParamManager.getSamuraiData( id );
		}

		// 武器のマスタデータを取得
		public cWeaponData getWeapon( eWeapon id )
		{
			if( !this.m_WeaponFlag.check( (int)id ) ){ return null; }
			return this.m_ParamManager.getWeaponData( id );
		}

		// 敵マスタデータを取得
		public cEnemyData getEnemy( eEnemy id )
		{
			if( !this.m_EnemyFlag.check( (int)id ) ){ return null; }
			return this.m_ParamManager.getEnemyData( id );
		}

		// 強化アイテムのマスタデータを取得
		public cBoostItemData getBoostItemData( eBoostItem id )
		{
			if( !this.m_BoostItemFlag.check( (int)id ) ){ return null; }
			return this.m_ParamManager.getBoostItemData( id );
		}

		// 合成アイテムのマスタデータを取得
		public cMobileItemData getMobileItemData( eMobileItem id )
		{
			if( !this.m_MobileItemFlag.check( (int)id ) ){ return null; }
			return this.m_ParamManager.getMobileItemData( id );
		}

		// 装備品のマスタデータを取得
		public cEquipItemData getEquipItemData( eEquipItem id )
		{
			if( !this.m_EquipItemFlag.check( (int)id ) ){ return null; }
			return this.m_ParamManager.getEquipItemData( id );
		}

		// 素材のマスタデータを取得
		public cMaterialItemData getMaterialItemData( eMaterialItem id )
		{
			if( !this.m_MaterialItemFlag.check( (int)id ) ){ return null; }
			return this.m_ParamManager.getMaterialItemData( id );
		}

		// 侍パーツのマスタデータを取得
		public cSamuraiPartsData getSamuraiPartsData( eSamuraiParts id )
		{
			if( !this.m_SamuraiPartsFlag.check( (int)id ) ){ return null; }
			return this.m_ParamManager.getSamuraiPartsData( id );
		}

		// 武器素材のマスタデータを取得
		public cWeaponProgressItemData getWeaponProgressItemData( eWeaponProgressItem id )
		{
			if( !this.m_WeaponProgressItemFlag.check( (int)id ) ){ return null; }
			return this.m_ParamManager.getWeaponProgressItemData( id );
		}

		// クエストのマスタデータを取得
		public cQuestInfomation getQuest( int id )
		{
			// Null for unknown IDs and for quests not yet opened.
			cQuestInfomation info = this.m_ParamManager.QuestTable.get( id );
			if( info == null ){ return null; }
			if( !info.isOpened ){ return null; }

			// Only these five genres can be returned, and only once ClearLv1 is set; every other
			// genre, or an uncleared quest, falls through to null.
			switch( info.Genre )
			{
			case eQuestGenre.Advent:
			case eQuestGenre.Chara:
			case eQuestGenre.Scenario:
			case eQuestGenre.Kunoichi:
			case eQuestGenre.Event:
				if( info.checkQuestFlag( eQuestClearFlag.ClearLv1 ) )
				{
					return info;
				}
				break;
			}

			return null;
		}
	}
}
