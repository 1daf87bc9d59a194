/*
 * Skill record whose name and flavor come from text keys formatted from the integer ID, e.g. ID 7
 * gives "CommonSamuraiSkillName007"; load stores the ID, then leaves the rest of the record to the
 * base reader.
 */
using System;

namespace Samurai.App.Common {
	/// <summary>
	/// さむらいスキルデータ.
	/// </summary>
	public class cSamuraiSkillData : cBaseSamuraiSkillData {
		#region プロパティ

		/// <summary>
		/// IDの取得／設定.
		/// </summary>
		public eSamuraiSkill SamuraiSkillID
		{
			get { return (eSamuraiSkill)m_ID; }
			set { m_ID = (int)value; }
		}

		public override string Name
		{
			get { return Text.Get(String.Format("CommonSamuraiSkillName{0:000}", m_ID)); }
		}

		public override string Flavor
		{
			get { return Text.Get(String.Format("CommonSamuraiSkillFlavor{0:000}", m_ID)); }
		}
		#endregion

		#region 生成、破棄
		public cSamuraiSkillData() {
		}
		public cSamuraiSkillData(cSamuraiSkillData data) : base(data)
		{
		}
		#endregion

		/// <summary>
		/// ロード. レコードは cBaseSamuraiSkillData.load と同じ.
		/// </summary>
		public void load(eSamuraiSkill id, cBinaryReader reader)
		{
			this.m_ID = (int)id;
			base.load(reader);
		}
	}
}
