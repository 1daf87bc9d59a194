/*
 * Leader skill data built on the shared samurai skill base. The base's integer m_ID is shown as
 * the eLeaderSkill enum. Name and flavor are fetched as text on every read, using keys built from
 * that ID. load sets the ID first and then passes the reader to the base load.
 */
using System;

namespace Samurai.App.Common {
	/// <summary>
	/// リーダースキルデータ.
	/// </summary>
	public class cLeaderSkillData : cBaseSamuraiSkillData {
		#region プロパティ

		/// <summary>
		/// IDの取得／設定.
		/// </summary>
		public eLeaderSkill LeaderSkillID
		{
			get { return (eLeaderSkill)m_ID; }
			set { m_ID = (int)value; }
		}

		public override string Name
		{
			get { return Text.Get(String.Format("CommonLeaderSkillName{0:000}", m_ID)); }
		}

		public override string Flavor
		{
			get { return Text.Get(String.Format("CommonLeaderSkillFlavor{0:000}", m_ID)); }
		}
		#endregion

		#region 生成、破棄
		public cLeaderSkillData() {
		}
		public cLeaderSkillData(cLeaderSkillData data) : base(data)
		{
		}
		#endregion

		/// <summary>
		/// ロード.
		/// </summary>
		/// <param name="id">ID.</param>
		/// <param name="reader">Reader.</param>
		public void load(eLeaderSkill id, cBinaryReader reader)
		{
			// The ID is set before base.load runs, so it comes from the caller and not from the
			// stream.
			this.m_ID = (int)id;
			base.load(reader);
		}
	}
}
