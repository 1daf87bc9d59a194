/*
 * Stores twelve stat multipliers that start at 1.0 and can be lowered by percentage debuffs. Every
 * setter clamps at zero. The dec methods subtract through those setters, so repeated debuffs stop
 * at 0 instead of going negative.
 */
using System;

namespace Samurai.App.Common {

	[System.Serializable]
	public class cTrapStatus {
		//////////////////////////////////////////////
		// 属性 /////////////////////////////////////
		//////////////////////////////////////////////
		private float							m_Atk;//無属性攻撃力
		private float							m_Def;//無属性防御力
		private float							m_MAtk;//無属性魔法攻撃力
		private float							m_MDef;//無属性魔法防御力
		private float							m_Agi;//回避力
		private float							m_Luck;//運
		private float							m_Faith;//信仰
		private float							m_Care;//思いやり
		private float							m_Sp_Atk;//属性攻撃力
		private float							m_Sp_Def;//属性防御力
		private float							m_Sp_MAtk;//属性魔法攻撃力
		private float							m_Sp_MDef;//属性魔法防御力

		public	cTrapStatus() {
			Reset();
		}

		/// <summary>
		/// 1.0 is the neutral multiplier for every stat.
		/// </summary>
		public void								Reset() {
			m_Atk = 1.0f;
			m_Def = 1.0f;
			m_MAtk = 1.0f;
			m_MDef = 1.0f;
			m_Agi = 1.0f;
			m_Luck = 1.0f;
			m_Faith = 1.0f;
			m_Care = 1.0f;
			m_Sp_Atk = 1.0f;
			m_Sp_Def = 1.0f;
			m_Sp_MAtk = 1.0f;
			m_Sp_MDef = 1.0f;
		}

		//
		//      プロパティ
		//
		public float							Atk							{
			get { return m_Atk; }
			set {
				// Negative, zero and NaN inputs all store 0. There is no upper limit.
				m_Atk = (value > 0)? value : 0;
			}
		}
		public float							Def							{
			get { return m_Def; }
			set {
				m_Def = (value > 0)? value : 0;
			}
		}
		public float							MAtk						{
			get { return m_MAtk; }
			set {
				m_MAtk = (value > 0)? value : 0;
			}
		}
		public float							MDef						{
			get { return m_MDef; }
			set {
				m_MDef = (value > 0)? value : 0;
			}
		}
		public float							Agi							{
			get { return m_Agi; }
			set {
				m_Agi = (value > 0)? value : 0;
			}
		}
		public float							Luck						{
			get { return m_Luck; }
			set {
				m_Luck = (value > 0)? value : 0;
			}
		} 
		public float							Faith						{
			get { return m_Faith; }
			set {
				m_Faith = (value > 0)? value : 0;
			}
		}
		public float							Care						{
			get { return m_Care; }
			set {
				m_Care = (value > 0)? value : 0;
			}
		}
		public float							Sp_Atk						{
			get { return m_Sp_Atk; }
			set {
				m_Sp_Atk = (value > 0)? value : 0;
			}
		}
		public float							Sp_Def						{
			get { return m_Sp_Def; }
			set {
				m_Sp_Def = (value > 0)? value : 0;
			}
		}
		public float							Sp_MAtk						{
			get { return m_Sp_MAtk; }
			set {
				m_Sp_MAtk = (value > 0)? value : 0;
			}
		}
		public float							Sp_MDef						{
			get { return m_Sp_MDef; }
			set {
				m_Sp_MDef = (value > 0)? value : 0;
			}
		}

		// パラメータダウン
		public void					decAttack(int percent) {
			// The percent is subtracted from the multiplier, not applied as a scale. Starting at
			// 1.0, a 30 drop gives 0.7, a second 30 gives 0.4, and a further 50 gives 0 after
			// clamping. Both the plain and the attribute attack stats drop. A negative percent
			// raises them.
			float p = percent * 0.01f;
			Atk -= p;
			Sp_Atk -= p;
		}

		public void					decMagicAttack(int percent) {
			float p = percent * 0.01f;
			MAtk -= p;
			Sp_MAtk -= p;
		}

		public void					decAgility(int percent) {
			float p = percent * 0.01f;
			Agi -= p;
		}
		/// <summary>
		/// Applies the same drop to all twelve stats, each clamped separately.
		/// </summary>
		public void					decAll(int percent) {
			float p = percent * 0.01f;
			Atk -= p;
			Def -= p;
			MAtk -= p;
			MDef -= p;
			Agi -= p;
			Luck -= p;
			Faith -= p;
			Care -= p;
			Sp_Atk -= p;
			Sp_Def -= p;
			Sp_MAtk -= p;
			Sp_MDef -= p;
		}
		
		/// <summary>
		/// A null source resets every stat to neutral. Otherwise the fields are copied directly,
		/// without going through the setters.
		/// </summary>
		public	void	copy(cTrapStatus src) {
			if(src == null ) {
				Reset();
			} else {
				m_Atk = src.m_Atk;
				m_Def = src.m_Def;
				m_MAtk = src.m_MAtk;
				m_MDef = src.m_MDef;
				m_Agi = src.m_Agi;
				m_Luck = src.m_Luck;
				m_Faith = src.m_Faith;
				m_Care = src.m_Care;
				m_Sp_Atk = src.m_Sp_Atk;
				m_Sp_Def = src.m_Sp_Def;
				m_Sp_MAtk = src.m_Sp_MAtk;
				m_Sp_MDef = src.m_Sp_MDef;
			}
		}
	}
}
