using System.Collections.Generic;
using Samurai.App.Field;

namespace Samurai.App.Common
{
	/// <summary>
	/// フィールドの敵パーティ (クエストファイルの1件).
	/// Record layout read by load: advantage (byte), move (byte), then EnemyMax pairs of enemy id
	/// and level (ushort each), 22 bytes. The reward list follows it in the file and is read by
	/// cFieldData.
	/// </summary>
	public class cEnemyParty
	{
		public const int EnemyMax = 5;

		/// <summary>
		/// 先制 (どちらが先に行動するか).
		/// </summary>
		public enum eAdvantage {
			None,
			Player,
			Enemy,
		}

		/// <summary>
		/// 敵の状態 (通常、踏破済み、助っ人).
		/// </summary>
		public enum eStat {
			NORMAL,
			TRAVERSED,
			HELP,
			HELP2,
		}

		/// <summary>
		/// パーティの1体 (フィールドの読み込み cResourceLoader が使う). iconIds はアイコンの id
		/// (先頭が本人), level はレベル, deckCpk / deckResourcePath は読み込むパス.
		/// actor2DPath は cResourceLoader が決める2Dのパス.
		/// </summary>
		public class cEnemyMember {
			public eEnemy	id;
			public int[]	iconIds;
			public int		level;
			public string	deckCpk;
			public string	deckResourcePath;
			public string	actor2DPath;
		}

		private bool			m_BossFlag;
		private eAdvantage		m_Advantage	= eAdvantage.None;
		private eEnemyMove		m_Move		= eEnemyMove.None;
		private eStat			m_Stat		= eStat.NORMAL;
		private cEnemyMember[]	m_Members;
		private eEnemy[]		m_Enemy		= new eEnemy[EnemyMax];
		private int[]			m_Level		= new int[EnemyMax];
		private cRewardList		m_RewardList;

		public cEnemyParty( bool boss )
		{
			m_BossFlag = boss;
		}

		public void load( cBinaryReader reader )
		{
			m_Advantage	= (eAdvantage)reader.getByte();
			m_Move		= (eEnemyMove)reader.getByte();
			for ( int i = 0; i < EnemyMax; i++ ) {
				m_Enemy[i] = (eEnemy)reader.getUShort();
				m_Level[i] = reader.getUShort();
			}
		}

		public eEnemy getEnemyID( int index )
		{
			if ( index < 0 || index >= EnemyMax ) return eEnemy.None;
			return m_Enemy[index];
		}

		public int getEnemyLevel( int index )
		{
			if ( index < 0 || index >= EnemyMax ) return 0;
			return m_Level[index];
		}

		public eEnemy[] getEnemies()
		{
			return m_Enemy;
		}

		/// <summary>
		/// 戦闘用の敵を作る. levelRate は敵のレベルに掛ける倍率 (くノ一スキル). 空きならnull.
		/// </summary>
		public cEnemy createEnemy( int index, float levelRate )
		{
			eEnemy id = getEnemyID( index );
			if ( id == eEnemy.None ) return null;
			cEnemyData data = cGameManager.GetInstance().ParamManager.getEnemyData( id );
			if ( data == null ) return null;
			int level = (int)( m_Level[index] * levelRate );
			if ( level < 1 ) level = 1;
			return new cEnemy( data, level );
		}

		/// <summary>
		/// パーティの攻撃力の合計 (マップ上の強さの表示用).
		/// </summary>
		public int getTotalPower()
		{
			int total = 0;
			for ( int i = 0; i < EnemyMax; i++ ) {
				cEnemyData data = getData( i );
				if ( data != null ) total += data.Atk;
			}
			return total;
		}

		/// <summary>
		/// パーティの素早さの合計.
		/// </summary>
		public int getTotalAgility()
		{
			int total = 0;
			for ( int i = 0; i < EnemyMax; i++ ) {
				cEnemyData data = getData( i );
				if ( data != null ) total += data.Agi;
			}
			return total;
		}

		/// <summary>
		/// 主の敵 (空きを除く). 初めて求められたときに作り、以後は同じものを返す.
		/// </summary>
		public cEnemyMember[] IENEMY4 {
			get {
				if ( m_Members == null ) {
					List<cEnemyMember> list = new List<cEnemyMember>();
					for ( int i = 0; i < EnemyMax; i++ ) {
						cEnemyData data = getData( i );
						if ( data == null ) continue;
						cEnemyMember em = new cEnemyMember();
						em.id				= m_Enemy[i];
						em.iconIds			= new int[] { (int)m_Enemy[i] };
						em.level		= m_Level[i];
						em.deckCpk		= data.DeckCpk;
						em.deckResourcePath	= "Actor2D/" + data.PrefabNameActor2DThumbPath;
						list.Add( em );
					}
					m_Members = list.ToArray();
				}
				return m_Members;
			}
		}

		/// <summary>
		/// 助っ人 (クエストのデータに無いので空).
		/// </summary>
		public cEnemyMember[] EHELP1 { get { return new cEnemyMember[0]; } }
		public cEnemyMember[] EHELP2 { get { return new cEnemyMember[0]; } }

		private cEnemyData getData( int index )
		{
			if ( m_Enemy[index] == eEnemy.None ) return null;
			return cGameManager.GetInstance().ParamManager.getEnemyData( m_Enemy[index] );
		}

		public bool BossFlag { get { return m_BossFlag; } }
		public eAdvantage Advantage {
			get { return m_Advantage; }
			set { m_Advantage = value; }
		}
		public eEnemyMove Move { get { return m_Move; } }
		public eStat Stat { get { return m_Stat; } }

		public cRewardList RewardList {
			get { return m_RewardList; }
			set { m_RewardList = value; }
		}
	}
}
