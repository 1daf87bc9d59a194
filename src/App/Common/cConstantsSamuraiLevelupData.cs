/*
 * Holds samurai levelup constants that load reads once from a binary record and the getters then
 * serve. The four expression strings are returned raw. Bonus getters choose between a "same" value
 * at index 0 and an "other" value at index 1, and the five feed bonus types map to rows 0 to 4.
 * Pair and row getters return zero before load. Table getters throw before load, or when the index
 * goes past the loaded length.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// 定数: 侍の強化 (経験値, 費用, ボーナス).
	/// Record: 4 x getString(1024) (Exp, Cost1, Cost2, CommandExp expressions);
	/// 5 x (i32 same, i32 other) bonus (Element, Weapon, CommandID, CommandElement, CommandType);
	/// 5 x (i32 same, i32 other) levelup feed bonus; 5 x (i32 same, i32 other) command levelup feed bonus;
	/// tables (i32 n + n x i32): PartsBonus[eRare], RarityUpCost[eRare], CommandExpRarityBonus[eRare], EquipCompCost[count];
	/// i32 rare count, i32 feed type count, rare x feed type x i32 CompositeCost.
	/// </summary>
	public class cConstantsSamuraiLevelupData
	{
		public const int ExpressionLength = 1024;
		public const int FeedBonusTypeMax = 5;

		private string m_ExpExpression;
		private string m_CostExpression1;
		private string m_CostExpression2;
		private string m_CommandExpExpression;
		/// <summary>
		/// Fixed two-slot arrays filled in place by loadPair, so their length never depends on the
		/// record.
		/// </summary>
		private int[] m_ElementBonus = new int[2];
		private int[] m_WeaponBonus = new int[2];
		private int[] m_CommandIDBonus = new int[2];
		private int[] m_CommandElementBonus = new int[2];
		private int[] m_CommandTypeBonus = new int[2];
		/// <summary>
		/// Rows are feed bonus types 0..4 and columns are same/other; e.g.
		/// getLevelupFeedBonusType3(false) reads [2,1].
		/// </summary>
		private int[,] m_LevelupFeedBonus = new int[FeedBonusTypeMax, 2];
		private int[,] m_CommandLevelupFeedBonus = new int[FeedBonusTypeMax, 2];
		private int[] m_PartsBonus;
		private int[] m_RarityUpCost;
		private int[] m_CommandExpRarityBonus;
		private int[] m_EquipCompCost;
		private int[,] m_CompositeCost;

		public string ExpExpression { get { return m_ExpExpression; } }
		public string CostExpression1 { get { return m_CostExpression1; } }
		public string CostExpression2 { get { return m_CostExpression2; } }
		public string CommandExpExpression { get { return m_CommandExpExpression; } }
		/// <summary>eRare で引く.</summary>
		public int[] CommandExpRarityBonus { get { return m_CommandExpRarityBonus; } }

		// same = true は添字 0.
		private static int pick(int[] table, bool same) { return table[same ? 0 : 1]; }
		/// <summary>
		/// In the two-dimensional form, type picks the row and same picks the column.
		/// </summary>
		private static int pick(int[,] table, int type, bool same) { return table[type, same ? 0 : 1]; }

		public int getElementBonus(bool same) { return pick(m_ElementBonus, same); }
		public int getWeaponBonus(bool same) { return pick(m_WeaponBonus, same); }
		public int getCommandIDBonus(bool same) { return pick(m_CommandIDBonus, same); }
		public int getCommandElementBonus(bool same) { return pick(m_CommandElementBonus, same); }
		public int getCommandTypeBonus(bool same) { return pick(m_CommandTypeBonus, same); }

		public int getLevelupFeedBonusType1(bool same) { return pick(m_LevelupFeedBonus, 0, same); }
		public int getLevelupFeedBonusType2(bool same) { return pick(m_LevelupFeedBonus, 1, same); }
		public int getLevelupFeedBonusType3(bool same) { return pick(m_LevelupFeedBonus, 2, same); }
		public int getLevelupFeedBonusType4(bool same) { return pick(m_LevelupFeedBonus, 3, same); }
		public int getLevelupFeedBonusType5(bool same) { return pick(m_LevelupFeedBonus, 4, same); }

		public int getCommandLevelupFeedBonusType1(bool same) { return pick(m_CommandLevelupFeedBonus, 0, same); }
		public int getCommandLevelupFeedBonusType2(bool same) { return pick(m_CommandLevelupFeedBonus, 1, same); }
		public int getCommandLevelupFeedBonusType3(bool same) { return pick(m_CommandLevelupFeedBonus, 2, same); }
		public int getCommandLevelupFeedBonusType4(bool same) { return pick(m_CommandLevelupFeedBonus, 3, same); }
		public int getCommandLevelupFeedBonusType5(bool same) { return pick(m_CommandLevelupFeedBonus, 4, same); }

		/// <summary>
		/// Indexed by the enum's integer value, so the record must hold at least that many entries.
		/// </summary>
		public int getPartsBonus(eRare rare) { return m_PartsBonus[(int)rare]; }
		public int getRarityUpCost(eRare rare) { return m_RarityUpCost[(int)rare]; }
		public int getEquipCompCost(int count) { return m_EquipCompCost[count]; }
		public int getCompositeCost(eRare rare, eFeedType type) { return m_CompositeCost[(int)rare, (int)type]; }

		/// <summary>
		/// Reads an i32 count, then that many i32 values. A count of zero gives an empty array, and
		/// a negative count makes the allocation throw.
		/// </summary>
		private static int[] loadTable(cBinaryReader reader)
		{
			int num = reader.getInt();
			int[] table = new int[num];
			for (int i = 0; i < num; i++) table[i] = reader.getInt();
			return table;
		}

		private static void loadPair(cBinaryReader reader, int[] table)
		{
			table[0] = reader.getInt();
			table[1] = reader.getInt();
		}

		/// <summary>
		/// Reads must follow the record's field order exactly; each read advances the reader, so
		/// moving any line shifts every later value.
		/// </summary>
		public void load(cBinaryReader reader)
		{
			m_ExpExpression = reader.getString(ExpressionLength);
			m_CostExpression1 = reader.getString(ExpressionLength);
			m_CostExpression2 = reader.getString(ExpressionLength);
			m_CommandExpExpression = reader.getString(ExpressionLength);
			loadPair(reader, m_ElementBonus);
			loadPair(reader, m_WeaponBonus);
			loadPair(reader, m_CommandIDBonus);
			loadPair(reader, m_CommandElementBonus);
			loadPair(reader, m_CommandTypeBonus);
			for (int i = 0; i < FeedBonusTypeMax; i++)
			{
				m_LevelupFeedBonus[i, 0] = reader.getInt();
				m_LevelupFeedBonus[i, 1] = reader.getInt();
			}
			for (int i = 0; i < FeedBonusTypeMax; i++)
			{
				m_CommandLevelupFeedBonus[i, 0] = reader.getInt();
				m_CommandLevelupFeedBonus[i, 1] = reader.getInt();
			}
			m_PartsBonus = loadTable(reader);
			m_RarityUpCost = loadTable(reader);
			m_CommandExpRarityBonus = loadTable(reader);
			m_EquipCompCost = loadTable(reader);
			// The grid's sizes come from the record, not from enum counts. Values are read row by
			// row, rarity outer and feed type inner; e.g. 2 x 3 reads [0,0],[0,1],[0,2],[1,0] and
			// so on.
			int rare_num = reader.getInt();
			int type_num = reader.getInt();
			m_CompositeCost = new int[rare_num, type_num];
			for (int i = 0; i < rare_num; i++)
			{
				for (int j = 0; j < type_num; j++)
				{
					m_CompositeCost[i, j] = reader.getInt();
				}
			}
		}
	}
}
