/*
 * Holds the level tables for the player, samurai, samurai commands, samurai parts, weapons and
 * enemies, and answers the lookups between level, exp and parts count. loadExpData replaces every
 * empty starting array in one sequential pass over the resource, so every getter must run after
 * it. Most indexes go through clamp, so a level past either end reads the first or last row
 * instead of throwing. "At a level" lookups read row level-1, "next level" lookups read row level,
 * and the exp-to-level lookups climb rows until the stored total exceeds the given amount.
 */
using System;
using System.Collections.Generic;

using Samurai.App.Common;

namespace Samurai.App
{
	/// <summary>
	/// 経験値テーブル. cGameParamManager.load が Param/ を読み込んだあとに呼ぶ loadExpData が Param/Exp を開く.
	/// Param/Exp, in this order:
	///   int N, N x cSamuraiExpData (row i = level i + 1; Exp = total exp at that level)
	///   int N, N x cWeaponExpData (row i = level i + 1)
	///   int N, N x player level { i32 Exp, i32 ApMax, i32 DeckCost, i32 FriendCount, i32 SpaExp } (row i = level i + 1)
	///   int N, N x i32 command exp (row i = level i + 1)
	///   int N, N x samurai parts level { RareMax x i32 Count (total parts at that level), u16 Mag, u16 AgiMag, u16 CareMag (/1000) } (row i = level i)
	///   int N, N x cGrowParam enemy growth (row i = level i + 1)
	///   int N, N x cGrowParam weapon growth (row i = level i + 1)
	///   int R, int P, R x P x i32 samurai level limit [rare, parts level]
	///   int R, R x i32 samurai parts level limit [rare]
	///   int R, R x i32 weapon level limit [rare]
	/// "Total exp at a level" is the exp needed to reach it, so row 0 is 0.
	/// </summary>
	public class cExpTable
	{
		/// <summary>
		/// Each parts-level row holds exactly this many counts, one per rarity, and a rarity is
		/// clamped into this range before it indexes them.
		/// </summary>
		public const int RareMax = cSamuraiExpData.RareLevelMax;

		private struct sPlayerLevel
		{
			public int Exp;
			public int ApMax;
			public int DeckCost;
			public int FriendCount;
			public int SpaExp;
		}

		/// <summary>
		/// Count is indexed by rarity. The three multipliers are stored as thousandths and divided
		/// on load, so 1500 becomes 1.5.
		/// </summary>
		private struct sPartsLevel
		{
			public int[] Count;
			public float Mag;
			public float AgiMag;
			public float CareMag;
		}

		/// <summary>
		/// The arrays stay empty until loadExpData replaces them.
		/// </summary>
		private cSamuraiExpData[] m_Samurai = new cSamuraiExpData[0];
		private cWeaponExpData[] m_Weapon = new cWeaponExpData[0];
		private sPlayerLevel[] m_Player = new sPlayerLevel[0];
		private int[] m_Command = new int[0];
		private sPartsLevel[] m_Parts = new sPartsLevel[0];
		private cGrowParam[] m_EnemyGrowth = new cGrowParam[0];
		private cGrowParam[] m_WeaponGrowth = new cGrowParam[0];
		private int[,] m_SamuraiLevelLimit = new int[0, 0];
		private int[] m_SamuraiPartsLevelLimit = new int[0];
		private int[] m_WeaponLevelLimit = new int[0];

		public cExpTable()
		{
		}

		/// <summary>
		/// Keeps an index inside 0..length-1: -3 becomes 0, and 12 with length 10 becomes 9.
		/// </summary>
		private static int clamp(int value, int length)
		{
			if (value < 0) return 0;
			return (value < length) ? value : length - 1;
		}

		//--------------------------------------------------------------------
		// 読み込み
		//--------------------------------------------------------------------
		public void loadExpData(cBinaryReader reader)
		{
			// The sections are read strictly in sequence with no markers. Any change to the data
			// layout needs the same change in this order, or every later section is read from the
			// wrong offset.
			reader.open("Exp");

			int num = reader.getInt();
			m_Samurai = new cSamuraiExpData[num];
			for (int i = 0; i < num; i++)
			{
				m_Samurai[i] = new cSamuraiExpData();
				m_Samurai[i].load(reader);
			}

			num = reader.getInt();
			m_Weapon = new cWeaponExpData[num];
			for (int i = 0; i < num; i++)
			{
				m_Weapon[i] = new cWeaponExpData();
				m_Weapon[i].load(reader);
			}

			num = reader.getInt();
			m_Player = new sPlayerLevel[num];
			for (int i = 0; i < num; i++)
			{
				m_Player[i].Exp = reader.getInt();
				m_Player[i].ApMax = reader.getInt();
				m_Player[i].DeckCost = reader.getInt();
				m_Player[i].FriendCount = reader.getInt();
				m_Player[i].SpaExp = reader.getInt();
			}

			num = reader.getInt();
			m_Command = new int[num];
			for (int i = 0; i < num; i++)
			{
				m_Command[i] = reader.getInt();
			}

			num = reader.getInt();
			m_Parts = new sPartsLevel[num];
			for (int i = 0; i < num; i++)
			{
				// Exactly RareMax ints are read per row, whatever the rarity limit tables hold.
				m_Parts[i].Count = new int[RareMax];
				for (int r = 0; r < RareMax; r++)
				{
					m_Parts[i].Count[r] = reader.getInt();
				}
				// A ushort divided by 1000 gives multipliers from 0 to 65.535.
				m_Parts[i].Mag = reader.getUShort() / 1000f;
				m_Parts[i].AgiMag = reader.getUShort() / 1000f;
				m_Parts[i].CareMag = reader.getUShort() / 1000f;
			}

			// Both growth tables share one layout: a count, then that many cGrowParam entries.
			m_EnemyGrowth = loadGrowParam(reader);
			m_WeaponGrowth = loadGrowParam(reader);

			// The level limit grid is read row by row, rarity outer and parts level inner, after
			// its two dimensions.
			int rare_num = reader.getInt();
			int parts_num = reader.getInt();
			m_SamuraiLevelLimit = new int[rare_num, parts_num];
			for (int r = 0; r < rare_num; r++)
			{
				for (int p = 0; p < parts_num; p++)
				{
					m_SamuraiLevelLimit[r, p] = reader.getInt();
				}
			}
			m_SamuraiPartsLevelLimit = loadTable(reader);
			m_WeaponLevelLimit = loadTable(reader);

			reader.close();
		}

		private static cGrowParam[] loadGrowParam(cBinaryReader reader)
		{
			int num = reader.getInt();
			cGrowParam[] table = new cGrowParam[num];
			for (int i = 0; i < num; i++)
			{
				table[i] = new cGrowParam();
				table[i].load(reader);
			}
			return table;
		}

		private static int[] loadTable(cBinaryReader reader)
		{
			int num = reader.getInt();
			int[] table = new int[num];
			for (int i = 0; i < num; i++)
			{
				table[i] = reader.getInt();
			}
			return table;
		}

		//--------------------------------------------------------------------
		// プレイヤー
		//--------------------------------------------------------------------
		public int PlayerLevelMax { get { return m_Player.Length; } }
		/// <summary>
		/// Reads the last row without clamping, so it gives the total exp of the highest level.
		/// </summary>
		public int PlayerExpMax { get { return m_Player[m_Player.Length - 1].Exp; } }

		/// <summary>
		/// 次のレベルになる累計経験値.
		/// </summary>
		public int getPlayerExpCurrentMax(int level)
		{
			// Reads row level, not level-1, so level 3 gives the total needed for level 4. At the
			// top level clamp returns the last row again.
			return m_Player[clamp(level, m_Player.Length)].Exp;
		}

		/// <summary>
		/// These stats read row level-1, which is the row of the level itself.
		/// </summary>
		public int getPlayerApMax(int level) { return m_Player[clamp(level - 1, m_Player.Length)].ApMax; }
		public int getPlayerDeckCost(int level) { return m_Player[clamp(level - 1, m_Player.Length)].DeckCost; }
		public int getPlayerFriendCount(int level) { return m_Player[clamp(level - 1, m_Player.Length)].FriendCount; }
		/// <summary>
		/// 温泉で友達のくノ一を帰したときの経験値 (友達のレベルで引く).
		/// </summary>
		public int getPlayerSpaExp(int level) { return m_Player[clamp(level - 1, m_Player.Length)].SpaExp; }

		//--------------------------------------------------------------------
		// 侍
		//--------------------------------------------------------------------
		public int SamuraiLevelMax { get { return m_Samurai.Length; } }
		public int SamuraiExpMax { get { return m_Samurai[m_Samurai.Length - 1].Exp; } }

		public int getSamuraiLevelLimit(eRare rare, int partsLevel)
		{
			// Each index is clamped on its own axis. For example, parts level 7 on a grid with 6
			// columns reads column 5.
			return m_SamuraiLevelLimit[clamp((int)rare, m_SamuraiLevelLimit.GetLength(0)), clamp(partsLevel, m_SamuraiLevelLimit.GetLength(1))];
		}

		public bool isSamuraiLevelMax(int level, eRare rare, int partsLevel)
		{
			// Also true when level is above the limit.
			return level >= getSamuraiLevelLimit(rare, partsLevel);
		}

		/// <summary>
		/// そのレベルになる累計経験値.
		/// </summary>
		public int getSamuraiExpFromLevel(int level, eRare rare, int partsLevel)
		{
			// The row depends only on the level: level 1 reads row 0, which holds 0.
			return m_Samurai[clamp(level - 1, m_Samurai.Length)].Exp;
		}

		public int getSamuraiLevelFromExp(int exp, eRare rare, int partsLevel)
		{
			int limit = getSamuraiLevelLimit(rare, partsLevel);
			int level = 1;
			// Climbs while the next row's total is at most exp, stopping at the rarity limit or
			// the table end. With totals 0, 100, 250 and exp 180: row 1 (100) passes, giving level
			// 2; row 2 (250) fails, so the result is 2.
			while (level < limit && level < m_Samurai.Length && m_Samurai[level].Exp <= exp)
			{
				level++;
			}
			return level;
		}

		/// <summary>
		/// 今のレベルから次のレベルまでの経験値.
		/// </summary>
		public int getSamuraiExpCurrentMax(cSamurai sam)
		{
			// Difference of consecutive totals. Level 2 with the totals above gives 250 - 100 =
			// 150. At the last table level both calls clamp to the same row, which gives 0.
			return getSamuraiExpFromLevel(sam.Level + 1, sam.Rare, sam.SamuraiPartsLevel) - getSamuraiExpFromLevel(sam.Level, sam.Rare, sam.SamuraiPartsLevel);
		}

		/// <summary>
		/// 今のレベルになってから得た経験値.
		/// </summary>
		public int getSamuraiExpCurrent(cSamurai sam)
		{
			// Exp 180 at level 2 gives 180 - 100 = 80.
			return sam.Exp - getSamuraiExpFromLevel(sam.Level, sam.Rare, sam.SamuraiPartsLevel);
		}

		public float getSamuraiGrowthParam(int level, eRare rare, eGrowthType grow)
		{
			return m_Samurai[clamp(level - 1, m_Samurai.Length)].getGrowthParam(rare, grow);
		}

		public float getSamuraiAgilityGrowthParam(int level, eRare rare)
		{
			return m_Samurai[clamp(level - 1, m_Samurai.Length)].getAgilityGrowthParam(rare);
		}

		public float getSamuraiCareGrowthParam(int level, eRare rare)
		{
			return m_Samurai[clamp(level - 1, m_Samurai.Length)].getCareGrowthParam(rare);
		}

		//--------------------------------------------------------------------
		// 侍のコマンド
		//--------------------------------------------------------------------
		public int SamuraiCommandLevelMax { get { return m_Command.Length; } }
		public int SamuraiCommandExpMax { get { return m_Command[m_Command.Length - 1]; } }

		public int getCommandLevelFromExp(int exp)
		{
			// The same upward scan as for samurai, but capped only by the table length, with no
			// rarity limit.
			int level = 1;
			while (level < m_Command.Length && m_Command[level] <= exp)
			{
				level++;
			}
			return level;
		}

		/// <summary>
		/// 今のレベルから次のレベルまでの経験値.
		/// </summary>
		public int getSamuraiCommandExpCurrentMax(int level)
		{
			// Both rows are clamped, so at the top level this returns 0.
			return m_Command[clamp(level, m_Command.Length)] - m_Command[clamp(level - 1, m_Command.Length)];
		}

		public int getSamuraiCommandExpCurrent(cSamuraiCommand command)
		{
			return command.Exp - m_Command[clamp(command.Level - 1, m_Command.Length)];
		}

		//--------------------------------------------------------------------
		// 侍の欠片
		//--------------------------------------------------------------------
		public int SamuraiPartsLevelMax { get { return m_Parts.Length - 1; } }

		/// <summary>
		/// The largest count over all rarities in the last row, which is the most parts any rarity
		/// needs for the top parts level.
		/// </summary>
		public int SamuraiPartsCountMax
		{
			get
			{
				int max = 0;
				foreach (int count in m_Parts[m_Parts.Length - 1].Count)
				{
					if (count > max) max = count;
				}
				return max;
			}
		}

		public int getSamuraiPartsLevelLimit(eRare rare)
		{
			return m_SamuraiPartsLevelLimit[clamp((int)rare, m_SamuraiPartsLevelLimit.Length)];
		}

		public int getSamuraiPartsCountFromLevel(int level, eRare rare)
		{
			// Unlike the other tables, the row is the level itself (row 0 is level 0). Rarity is
			// clamped to RareMax.
			return m_Parts[clamp(level, m_Parts.Length)].Count[clamp((int)rare, RareMax)];
		}

		public int getSamuraiPartsLevelFromCount(int count, eRare rare)
		{
			int limit = getSamuraiPartsLevelLimit(rare);
			int level = 0;
			// Starts at parts level 0 and climbs while the next level's count is at most count.
			// With counts 0, 10, 30, a count of 15 gives level 1. The rarity's limit caps the
			// result.
			while (level < limit && level + 1 < m_Parts.Length && getSamuraiPartsCountFromLevel(level + 1, rare) <= count)
			{
				level++;
			}
			return level;
		}

		public int getPrivateSamuraiPartsCountMax(cSamurai sam)
		{
			// The total parts at the rarity's level limit. No further parts level is gained beyond
			// this count.
			return getSamuraiPartsCountFromLevel(getSamuraiPartsLevelLimit(sam.Rare), sam.Rare);
		}

		/// <summary>
		/// 今の欠片レベルから次のレベルまでの数.
		/// </summary>
		public int getSamuraiPartsCountCurrentMax(cSamurai sam)
		{
			// At the end of the table both lookups clamp to the last row, which gives 0.
			return getSamuraiPartsCountFromLevel(sam.SamuraiPartsLevel + 1, sam.Rare) - getSamuraiPartsCountFromLevel(sam.SamuraiPartsLevel, sam.Rare);
		}

		/// <summary>
		/// 今の欠片レベルになってから得た数.
		/// </summary>
		public int getSamuraiPartsCountCurrent(cSamurai sam)
		{
			return sam.SamuraiPartsCount - getSamuraiPartsCountFromLevel(sam.SamuraiPartsLevel, sam.Rare);
		}

		/// <summary>
		/// These multipliers are indexed by the parts level directly, like the counts.
		/// </summary>
		public float getSamuraiPartsLevelMag(int level) { return m_Parts[clamp(level, m_Parts.Length)].Mag; }
		public float getSamuraiPartsLevelAgilityMag(int level) { return m_Parts[clamp(level, m_Parts.Length)].AgiMag; }
		public float getSamuraiPartsLevelCareMag(int level) { return m_Parts[clamp(level, m_Parts.Length)].CareMag; }

		//--------------------------------------------------------------------
		// 武器
		//--------------------------------------------------------------------
		public int WeaponLevelMax { get { return m_Weapon.Length; } }
		public int WeaponExpMax { get { return m_Weapon[m_Weapon.Length - 1].Exp; } }

		public int getWeaponLevelLimit(eRare rare)
		{
			return m_WeaponLevelLimit[clamp((int)rare, m_WeaponLevelLimit.Length)];
		}

		/// <summary>
		/// そのレベルになる累計経験値.
		/// </summary>
		public int getWeaponExpFromLevel(int level, eRare rare)
		{
			// Reads row level-1. getWeaponExpCurrentMax below reads row level instead, giving the
			// total for the next level, as the player table does.
			return m_Weapon[clamp(level - 1, m_Weapon.Length)].Exp;
		}

		/// <summary>
		/// 次のレベルになる累計経験値.
		/// </summary>
		public int getWeaponExpCurrentMax(int level)
		{
			return m_Weapon[clamp(level, m_Weapon.Length)].Exp;
		}

		public float getWeaponGrowthParam(int level, eBattleParameter bp)
		{
			// Growth rows follow the level-1 convention. Enemy growth below is read the same way.
			return m_WeaponGrowth[clamp(level - 1, m_WeaponGrowth.Length)].getParam(bp);
		}

		//--------------------------------------------------------------------
		// 敵
		//--------------------------------------------------------------------
		public float getEnemyGrowthParam(int level, eBattleParameter bp)
		{
			return m_EnemyGrowth[clamp(level - 1, m_EnemyGrowth.Length)].getParam(bp);
		}
	}
}
