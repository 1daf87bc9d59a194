/*
 * Wraps one skill data entry. The copy constructor shares the source's data reference, and a null
 * source gives null data.
 */
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 戦闘中に登録されたサムライスキル. 元のスキル表 (cSamuraiSkillData) を指し、
	/// 登録ごとに別のインスタンスを持つ.
	/// </summary>
	public class cSamuraiSkill
	{
		private cSamuraiSkillData m_Data;

		public cSamuraiSkill( cSamuraiSkillData data )
		{
			m_Data = data;
		}

		public cSamuraiSkill( cSamuraiSkill src )
		{
			m_Data = ( src != null ) ? src.m_Data : null;
		}

		public cSamuraiSkillData Data { get { return m_Data; } }
	}
}
