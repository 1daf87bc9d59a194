/*
 * Loads a tower's floor table from a binary stream and returns floors by number. Each cFloor reads
 * a fixed header and then one cEnemyParty per wave. The stream is therefore consumed strictly in
 * sequence, and the field order in the constructors must match the data. cTower looks floors up by
 * EnterableFloor to learn how many waves a floor has.
 */
using System.Collections;

namespace Samurai.App.Common {
	public class cTowerData {
		/// <summary>
		/// Every enemy party holds exactly this many enemy and level slots, and all of them are
		/// read from the stream.
		/// </summary>
		public const int ENEMY_MAX = 5;

		private ArrayList				m_Floor	= new ArrayList();

		public cTowerData() {}

		public int					FloorNum { get { return m_Floor.Count; } }

		/// <summary>
		/// Returns null for out-of-range indexes and for index 0, which holds the placeholder.
		/// </summary>
		public cFloor	getFloorInfo(int index) {
			if(index < 0 || m_Floor.Count <= index) {
				return null;
			}
			return (cFloor)m_Floor[index];
		}

		public void	load(cBinaryReader reader) {
			//読み込んだ順序でＩＤを設定するため、無効な０番目を生成しておく
			m_Floor.Add(null);
			// Reads floors until the stream position reaches its length. Because of the
			// placeholder at index 0, the first floor read is found as floor 1.
			while(reader.Reader.BaseStream.Position < reader.Reader.BaseStream.Length) {
				m_Floor.Add(new cFloor(reader));
			}
		}

		public class cEnemyParty {
			private ushort					m_BGM;
			private eEnemy[]				m_Enemy			= new eEnemy[ENEMY_MAX];
			private ushort[]				m_Level			= new ushort[ENEMY_MAX];

			/// <summary>
			/// Reads one ushort BGM id and then five enemy/level ushort pairs. At the 2 bytes per
			/// ushort noted in cFloor, that is 22 bytes.
			/// </summary>
			public cEnemyParty(cBinaryReader reader) {
				m_BGM = reader.getUShort();

				for(int i = 0; i < ENEMY_MAX; i++) {
					m_Enemy[i] = (eEnemy)reader.getUShort();
					m_Level[i] = reader.getUShort();
				}
			}

			public ushort			BGM { get { return m_BGM; } }
			public eEnemy[]			Enemy { get { return m_Enemy; } }
			public ushort[]			Level { get { return m_Level; } }
		}

		public class cFloor {


			private ushort					m_No;
			private ushort					m_BG;
			private short					m_Life;
			private short					m_HandiRate;
			private ushort					m_Difficulty;
			private eItemCategory			m_RewardCategory;
			private int						m_RewardID;
			private int						m_RewardNum;
			private int						m_PlayerExp;
			private ushort					m_WaveCount;
			private cEnemyParty[]		m_EnemyParty;
			/// <summary>
			/// The header is 26 bytes, three ints followed by seven 2-byte values, and it is
			/// followed by WaveCount parties. For example, WaveCount 3 makes the floor 26 + 3×22 =
			/// 92 bytes.
			/// </summary>
			public cFloor(cBinaryReader reader) {
				m_RewardID = reader.getInt(); //4
				m_RewardNum = reader.getInt(); // 4
				m_PlayerExp = reader.getInt(); // 4
				
				m_No = reader.getUShort(); //2
				m_BG = reader.getUShort(); // 2
				m_Life = reader.getShort(); // 2
				m_HandiRate = reader.getShort(); // 2
				m_Difficulty = reader.getUShort(); // 2
				m_RewardCategory = (eItemCategory)reader.getUShort(); //2
				m_WaveCount = reader.getUShort(); // 2

				// A WaveCount of 0 gives an empty party array, so getEnemyParty then returns null
				// for every index.
				m_EnemyParty = new cEnemyParty[m_WaveCount];
				for(int i = 0; i < m_WaveCount; i++) {
					m_EnemyParty[i] = new cEnemyParty(reader);
				}
			}

			public ushort			No { get { return m_No; } }
			public ushort			BG { get { return m_BG; } }
			public short			Life { get { return m_Life; } }
			public short			HandiRate { get { return m_HandiRate; } }
			public ushort			Difficulty { get { return m_Difficulty; } }
			public eItemCategory	RewardCategory { get { return m_RewardCategory; } }
			public int				RewardID { get { return m_RewardID; } }
			public int				RewardNum { get { return m_RewardNum; } }
			public int				PlayerExp { get { return m_PlayerExp; } }

			public ushort			WaveCount { get { return m_WaveCount; } }
			public cEnemyParty[]	EnemyParty { get { return m_EnemyParty; } }
			
			/// <summary>
			/// Returns null for any index outside 0 to WaveCount-1.
			/// </summary>
			public cEnemyParty	getEnemyParty(int index) {
				if(index < 0 || m_EnemyParty.Length <= index) {
					return null;
				}
				if(this.EnemyParty == null) {
					return null;
				}
				return this.EnemyParty[index];
			}
		}
	}
}
