/*
 * Holds one kunoichi skill's definition, filled once by load from a binary stream and then exposed
 * through read-only getters. load takes the ID from the caller and looks up the name and flavor
 * text with keys built from that ID. It reads every other field from the stream in a fixed order.
 * The condition slots sit in a fixed array of TermMax structs, read through getTerm and
 * getTermValue, which check the index against the array bounds.
 */
using System;

namespace Samurai.App.Common {
	/// <summary>
	/// くノ一スキルデータ.
	/// </summary>
	public class cKunoichiSkillData {
		/// <summary>
		/// パラメータ.
		/// </summary>
		public const int TermMax = 3;

		/// <summary>
		/// Holds the enum's default value of zero until load assigns the real ID.
		/// </summary>
		private eKunoichiSkill	m_ID = new eKunoichiSkill();
		private string			m_Name;
		private eSkillType		m_Type;
		private eKunoichiSkillTiming	m_Timing;
		/// <summary>
		/// An array of structs, so all TermMax slots exist at once and load writes their fields in
		/// place without allocating.
		/// </summary>
		private sTerm[]			m_Term = new sTerm[TermMax];
		private Int16			m_Ratio = 0;
		private eKunoichiSkillEffect	m_Effect;
		private Int16			m_Param = 0;
		private Int16			m_Count = 0;
		private eAttackRange	m_Range;
		private Int16			m_Turn = 0;
		private string			m_Flavor;
		private Int32			m_Icon = 0;

		/// <summary>
		/// くノ一スキルID.
		/// </summary>
		public eKunoichiSkill ID {
			get { return this.m_ID; }
		}
		/// <summary>
		/// スキル名.
		/// </summary>
		public string Name {
			get { return this.m_Name; }
		}
		/// <summary>
		/// スキルタイプ.
		/// </summary>
		public eSkillType Type {
			get { return this.m_Type; }
		}
		/// <summary>
		/// スキル発動タイミング.
		/// </summary>
		public eKunoichiSkillTiming Timing {
			get { return this.m_Timing; }
		}
		/// <summary>
		/// 確率.
		/// </summary>
		public Int16 Ratio {
			get { return this.m_Ratio; }
		}
		/// <summary>
		/// 効果.
		/// </summary>
		public eKunoichiSkillEffect Effect {
			get { return this.m_Effect; }
		}
		/// <summary>
		/// 効果数値.
		/// </summary>
		public Int16 Param {
			get { return this.m_Param; }
		}
		/// <summary>
		/// 効果回数.
		/// </summary>
		public Int16 Count {
			get { return this.m_Count; }
		}
		/// <summary>
		/// 効果範囲.
		/// </summary>
		public eAttackRange Range {
			get { return this.m_Range; }
		}
		/// <summary>
		/// 効果ターン.
		/// </summary>
		public Int16 Turn {
			get { return this.m_Turn; }
		}
		/// <summary>
		/// 説明.
		/// </summary>
		public string Flavor {
			get { return this.m_Flavor; }
		}
		/// <summary>
		/// アイコン.
		/// </summary>
		public Int32 Icon {
			get { return this.m_Icon; }
		}


		/// <summary>
		/// パラメータのゲット.
		/// </summary>
		/// <param name="index">パラメータスロット.</param>
		/// <returns>パラメータ.</returns>
		public eKunoichiSkillTerm getTerm(Int32 index) {
			// An index outside 0..TermMax-1 yields None rather than throwing; with TermMax 3,
			// index 3 or -1 gives None.
			return (index < 0 || index >= TermMax) ? eKunoichiSkillTerm.None : this.m_Term[index].Term;
		}

		/// <summary>
		/// パラメータ値をゲット.
		/// </summary>
		/// <param name="index">パラメータスロット.</param>
		/// <returns>パラメータ値.</returns>
		public Int32 getTermValue(Int32 index) {
			// Same bounds rule as getTerm: an out-of-range index gives 0.
			return (index < 0 || index >= TermMax) ? 0 : this.m_Term[index].Value;
		}
		
		/// <summary>
		/// ロード.
		/// </summary>
		/// <param name="id">ID.</param>
		/// <param name="reader">Reader.</param>
		public void load(eKunoichiSkill id, cBinaryReader reader)
		{
			this.m_ID = id;
			// The ID is zero-padded to three digits, so ID 7 gives the key
			// CommonKunoichiSkillName007; this lookup reads nothing from the stream.
			this.m_Name = Text.Get(string.Format("CommonKunoichiSkillName{0:000}", (Int32)this.m_ID));
			// The reads run in a fixed order: two bytes, three pairs of unsigned shorts, six
			// shorts, then one unsigned short for the icon. Moving any read shifts every field
			// after it.
			this.m_Type = (eSkillType)reader.getByte();
			this.m_Timing = (eKunoichiSkillTiming)reader.getByte();
			for (Int32 i = 0; i < cKunoichiSkillData.TermMax; i++) {
				// Each slot takes two unsigned 16-bit values, and the value is widened into the
				// Int32 field.
				this.m_Term[i].Term = (eKunoichiSkillTerm)reader.getUShort();
				this.m_Term[i].Value = reader.getUShort();
			}
			this.m_Ratio = reader.getShort();
			this.m_Effect = (eKunoichiSkillEffect)reader.getShort();
			this.m_Param = reader.getShort();
			this.m_Count = reader.getShort();
			this.m_Range = (eAttackRange)reader.getShort();
			this.m_Turn = reader.getShort();
			// Built the same way as the name key and, like it, consumes no stream bytes, so it can
			// sit between the reads.
			this.m_Flavor = Text.Get(string.Format("CommonKunoichiSkillFlavor{0:000}", (Int32)this.m_ID));
			this.m_Icon = reader.getUShort();
		}

		/// <summary>
		/// Indexing an array of structs gives the element itself, which is why load can assign
		/// m_Term[i].Term directly.
		/// </summary>
		public struct sTerm {
			public eKunoichiSkillTerm	Term;
			public Int32				Value;
		}
	}
}
