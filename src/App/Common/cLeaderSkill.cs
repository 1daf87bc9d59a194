using UnityEngine;

namespace Samurai.App.Common {
	/// <summary>
	/// リーダースキル.
	/// </summary>
	public class cLeaderSkill {
		private cLeaderSkillData	m_Data = null;
		private int					m_Turn = 0;
		private int					m_Count = 0;
		private bool				m_Active = false;

		/// <summary>
		/// リーダースキルデータ.
		/// </summary>
		public cLeaderSkillData Data {
			get { return this.m_Data; }
			set { this.m_Data = value; }
		}

		/// <summary>
		/// 効果が発動する戦闘ターン.
		/// </summary>
		public int Turn {
			get { return this.m_Turn; }
			set { this.m_Turn = value; }
		}

		/// <summary>
		/// 効果が発動できるかカウント.
		/// </summary>
		public int Count {
			get { return this.m_Count; }
			set { this.m_Count = value; }
		}

		/// <summary>
		/// 起動中かどうか.
		/// </summary>
		public bool Active {
			get { return this.m_Active; }
			set { this.m_Active = value; }
		}


		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="skill">リーダースキル.</param>
		public cLeaderSkill(cLeaderSkill skill = null) {
			// With no source skill or no data, the instance is left empty with Data null and zero
			// counters.
			if (skill == null) {
				return;
			}
			if (skill.Data == null) {
				return;
			}
			this.initialize(skill.Data);
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="data">データ.</param>
		public cLeaderSkill(cLeaderSkillData data) {
			if (data == null) {
				return;
			}
			this.initialize(data);
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="data">データ.</param>
		private void initialize(cLeaderSkillData data) {
			if (data == null) {
				return;
			}
			// A copy is taken so per-battle changes to Turn and Count never touch the shared
			// master data.
			this.m_Data = new cLeaderSkillData(data);
			this.m_Turn = this.m_Data.Turn;
			this.m_Count = this.m_Data.Count;
			// A table count of zero means unlimited uses, stored as -1 so a decrement-to-zero
			// check never ends it.
			if (this.m_Count == 0) {
				this.m_Count = -1;	// 無限.
			}
		}
	}
}
