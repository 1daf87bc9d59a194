/*
 * Maps each field type and difficulty pair to a battle environment read from the table. load
 * replaces all rows and remembers the first one read. getEnvironment tries the exact pair, then
 * the same field at Normal difficulty, then that first row.
 */
using System.Collections.Generic;

namespace Samurai.App.Common
{
	/// <summary>
	/// 戦闘の環境 (ライト, 輪郭など) テーブル.
	/// Param/QuestEnvironment: int N, N x { u16 eFieldType, u8 eQuestDifficulty, cQuestEnvironment.load(reader) }.
	/// The row with eFieldType.NONE is the PvP environment.
	/// </summary>
	public class cQuestEnvironmentTable
	{
		private Dictionary<int, cQuestEnvironment> m_Data = new Dictionary<int, cQuestEnvironment>();
		private cQuestEnvironment m_First = null;

		public cQuestEnvironmentTable()
		{
		}

		private static int makeKey(eFieldType field, eQuestDifficulty difficulty)
		{
			// The field goes in the bits above the low 8 and the difficulty in the low 8 bits,
			// since it is read as a single byte; field 3 with difficulty 1 gives 0x301, which is
			// 769.
			return ((int)field << 8) | (int)difficulty;
		}

		public void load(cBinaryReader reader)
		{
			m_Data.Clear();
			m_First = null;
			int num = reader.getInt();
			for (int i = 0; i < num; i++)
			{
				eFieldType field = (eFieldType)reader.getUShort();
				eQuestDifficulty difficulty = (eQuestDifficulty)reader.getByte();
				cQuestEnvironment env = new cQuestEnvironment();
				env.load(reader);
				// A later row with the same pair overwrites the earlier one, but m_First keeps the
				// first row read even if it is overwritten.
				m_Data[makeKey(field, difficulty)] = env;
				if (m_First == null) m_First = env;
			}
		}

		/// <summary>
		/// フィールドと難易度の環境. 無ければその通常難易度, それも無ければ先頭の行.
		/// </summary>
		public cQuestEnvironment getEnvironment(eFieldType field, eQuestDifficulty difficulty)
		{
			cQuestEnvironment env;
			if (m_Data.TryGetValue(makeKey(field, difficulty), out env)) return env;
			if (m_Data.TryGetValue(makeKey(field, eQuestDifficulty.Normal), out env)) return env;
			// This is null when the table is empty or has not been loaded.
			return m_First;
		}

		public cQuestEnvironment getEnvironmentPVP()
		{
			return getEnvironment(eFieldType.NONE, eQuestDifficulty.Normal);
		}
	}
}
