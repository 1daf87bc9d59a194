/*
 * Immutable record of one command's level change: the command id, its slot index, and the levels
 * before and after. All values are set in the constructor and exposed read-only.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// コマンドのレベルアップ前後の差分.
	/// </summary>
	public class cCommandSkillDiffData
	{
		private eCommandAction m_CommandID;
		private int m_CommandIndex;
		private int m_BeforeLevel;
		private int m_AfterLevel;

		public cCommandSkillDiffData(eCommandAction commandID, int commandIndex, int beforeLevel, int afterLevel)
		{
			m_CommandID = commandID;
			m_CommandIndex = commandIndex;
			m_BeforeLevel = beforeLevel;
			m_AfterLevel = afterLevel;
		}

		public eCommandAction CommandID { get { return m_CommandID; } }
		public int CommandIndex { get { return m_CommandIndex; } }
		public int BeforeLevel { get { return m_BeforeLevel; } }
		public int AfterLevel { get { return m_AfterLevel; } }
	}
}
