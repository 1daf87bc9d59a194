/*
 * Wraps a reference to enemy skill data; the copy constructor makes a new wrapper that shares the
 * same data object, and a null source gives null Data.
 */
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 戦闘中に登録された敵スキル. 元のスキル表 (cEnemySkillData) を指し、
	/// 登録ごとに別のインスタンスを持つ.
	/// </summary>
	public class cEnemySkill
	{
		private cEnemySkillData m_Data;

		public cEnemySkill( cEnemySkillData data )
		{
			m_Data = data;
		}

		public cEnemySkill( cEnemySkill src )
		{
			m_Data = ( src != null ) ? src.m_Data : null;
		}

		public cEnemySkillData Data { get { return m_Data; } }
	}
}
