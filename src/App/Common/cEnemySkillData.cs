/*
 * Wraps a shared skill record as an enemy skill: the ID is kept as an int in the base class and
 * exposed as eEnemySkill, and Name and Flavor are looked up from text keys built from that ID.
 */
using System;

namespace Samurai.App.Common {
	/// <summary>
	/// 敵スキルデータ.
	/// </summary>
	public class cEnemySkillData : cBaseSamuraiSkillData {
		#region プロパティ

		/// <summary>
		/// IDの取得／設定.
		/// </summary>
		public eEnemySkill EnemySkillID
		{
			get { return (eEnemySkill)m_ID; }
			set { m_ID = (int)value; }
		}

		public override string Name
		{
			// The format {0:000} pads the ID to at least three digits, so ID 5 reads
			// "CommonEnemySkillName005".
			get { return Text.Get(String.Format("CommonEnemySkillName{0:000}", m_ID)); }
		}

		public override string Flavor
		{
			get { return Text.Get(String.Format("CommonEnemySkillFlavor{0:000}", m_ID)); }
		}
		#endregion

		#region 生成、破棄
		public cEnemySkillData() {
		}
		public cEnemySkillData(cEnemySkillData data) : base(data)
		{
		}
		#endregion

		/// <summary>
		/// ロード. レコードは cBaseSamuraiSkillData.load と同じ.
		/// </summary>
		public void load(eEnemySkill id, cBinaryReader reader)
		{
			this.m_ID = (int)id;
			base.load(reader);
		}
	}
}
