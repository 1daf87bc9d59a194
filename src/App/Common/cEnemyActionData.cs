/*
 * Holds one enemy action record read from binary data: element, range, attack type, icon, effect,
 * power, five target slots, an added status and a set of flags. load fills every field in a fixed
 * read order. The rest of the class exposes these values read-only, plus two derived checks,
 * checkInterrupt and isHealCommand.
 */
namespace Samurai.App.Common
{
	public class cEnemyActionData
	{
		/// <summary>
		/// Sets the size of the target array and the bound in getSelectTarget; load reads exactly
		/// this many target values.
		/// </summary>
		private static int SelectTargetMax = 5; // 選択ターゲットの数
		
		private eEnemyAction m_ID; // ID
		private string m_Name; // 名称
		private eElement m_Element; // 属性
		private eAttackRange m_Range; // 攻撃範囲
		private eAttackType m_AttackType; // 攻撃タイプ
		private eCommandActionIcon m_CommandActionIcon; // アイコン
		private eEnemyActionEffect m_EnemyActionEffect; // 演出タイプ
		private ushort m_Param; // パラメータ
		private ushort m_Power; // 攻撃威力(アルゴ用)
		private eSelectTarget[] m_SelectTarget = new eSelectTarget[SelectTargetMax]; // ターゲットの選択
		private eBattleStatus m_AddStatus; // 付加状態
		private ushort m_AddStatusParam; // 付加状態のパラメータ
		private ushort m_AddStatusTurn; // 付加状態のターン数
		private bool m_ExclusionDemo; // 会心などを発動させない
		private ushort m_EffectLevel; // エフェクトLV
		private bool m_EnableResistElement; //属性耐性を適応する
		private bool m_EnableBuff; // バフ・デバフを適応する
		private bool m_EnableInvalidDamage;
		private bool m_EnableInvalidPhysical;
		private bool m_EnableInvalidMagic;
		private bool m_EnableInvalidDebuff;
		private bool m_EnableInvalidBadStatus;
		private bool m_Slip;
		
		// ID
		public eEnemyAction ID {
			get {
				return m_ID;
			}
		}
		
		// 名称
		public string Name {
			get {
				return m_Name;
			}
		}
		
		// 属性
		public eElement Element {
			get {
				return m_Element;
			}
		}
		
		// 攻撃範囲
		public eAttackRange Range {
			get {
				return m_Range;
			}
		}
		
		// 攻撃タイプ
		public eAttackType AttackType {
			get {
				return m_AttackType;
			}
		}
		
		// アイコン
		public eCommandActionIcon Icon {
			get {
				return m_CommandActionIcon;
			}
		}
		
		// 演出タイプ
		public eEnemyActionEffect EnemyActionEffect {
			get {
				return m_EnemyActionEffect;
			}
		}
		
		// パラメーター
		public ushort Param {
			get {
				return m_Param;
			}
		}
		
		// 攻撃威力(アルゴ用)
		public ushort Power {
			get {
				return m_Power;
			}
		}

		// 付加状態
		public eBattleStatus AddStatus {
			get {
				return m_AddStatus;
			}
		}
		
		// 付加状態のパラメータ
		public ushort AddStatusParam {
			get {
				return m_AddStatusParam;
			}
		}
		
		// 付加状態のターン数
		public ushort AddStatusTurn {
			get {
				return m_AddStatusTurn;
			}
		}

		// 会心などを発動させない
		public bool ExclusionDemo {
			get {
				return m_ExclusionDemo;
			}
		}

		// エフェクトレベル
		public ushort EffectLevel {
			get {
				return m_EffectLevel;
			}
		}

		// 属性耐性を適応する
		public bool EnableResistElement {
			get {
				return m_EnableResistElement;
			}
		}

		// バフ・デバフを適応する
		public bool EnableBuff {
			get {
				return m_EnableBuff;
			}
		}

		public bool EnableInvalidDamage {
			get {
				return m_EnableInvalidDamage;
			}
		}

		public bool EnableInvalidPhysical {
			get {
				return m_EnableInvalidPhysical;
			}
		}

		public bool EnableInvalidMagic {
			get {
				return m_EnableInvalidMagic;
			}
		}

		public bool EnableInvalidDebuff {
			get {
				return m_EnableInvalidDebuff;
			}
		}

		public bool EnableInvalidBadStatus {
			get {
				return m_EnableInvalidBadStatus;
			}
		}

		public bool EnableDown
		{
			get {
				// Returns true for every action and reads no loaded field.
				return true;
			}
		}
		
		public bool Slip
		{
			get {
				return m_Slip;
			}
		}

		// 選択ターゲットを取得する
		public eSelectTarget getSelectTarget(int index)
		{
			// An index outside the target array returns None instead of throwing.
			if (index < 0 || index >= SelectTargetMax) return eSelectTarget.None;
			return m_SelectTarget[index];
		}
		
		// 割り込み処理をするかどうかの確認
		public bool checkInterrupt()
		{
			// 全体を対象とした技から割り込みを外す
			if (m_Range != eAttackRange.EnemySingle) return false;
			// 物理以外の技から割り込みを外す
			if (m_AttackType != eAttackType.Physical) return false;
			// バランスの普通の攻撃・SPのない攻撃から割り込みを外す
			if (m_CommandActionIcon == eCommandActionIcon.Typical) return false;
			if (m_CommandActionIcon == eCommandActionIcon.Typical2) return false;
			// Only single-target physical actions whose icon is neither Typical nor Typical2 can
			// be interrupted.
			return true;
		}
		
		// 回復アクションかどうか
		public bool isHealCommand {
			get {
				if(Icon == eCommandActionIcon.Heal) return true;
				return false;
			}
		}

		/// <summary>
		/// Reads seven ushorts, five target ushorts, four more ushorts and then nine flag bytes.
		/// The order must match the data exactly, and EffectLevel is read before ExclusionDemo even
		/// though it is declared after it.
		/// </summary>
		public void load(eEnemyAction id, cBinaryReader reader)
		{
			m_ID = id;
			// The name comes from the text table, keyed by the id padded to three digits: id 7
			// gives CommonEnemyActionName007, and larger ids are not cut.
			m_Name = Text.Get( string.Format( "CommonEnemyActionName{0:000}", (int)m_ID ) ); // 名称
			m_Element = (eElement)reader.getUShort(); // 属性
			m_Range = (eAttackRange)reader.getUShort(); // 攻撃範囲
			m_AttackType = (eAttackType)reader.getUShort(); // 攻撃タイプ
			m_CommandActionIcon = (eCommandActionIcon)reader.getUShort(); // アイコン
			m_EnemyActionEffect = (eEnemyActionEffect)reader.getUShort(); // 演出タイプ
			m_Param = reader.getUShort(); // パラメーター
			m_Power = reader.getUShort(); // 攻撃威力
			// ターゲットの選択
			for (int i = 0; i < SelectTargetMax; ++i)
			{
				m_SelectTarget[i] = (eSelectTarget)reader.getUShort();
			}
			m_AddStatus = (eBattleStatus)reader.getUShort(); // 付加状態
			m_AddStatusParam = reader.getUShort(); // 付加状態のパラメータ
			m_AddStatusTurn = reader.getUShort(); // 付加状態のターン数
			m_EffectLevel = reader.getUShort(); // エフェクトLV
			// Any nonzero byte turns this flag on, while the flags below are on only for exactly
			// 1, so a stored 2 reads as false for them.
			m_ExclusionDemo = reader.getByte() == 0 ? false : true; // 会心などを発動させない
			m_EnableResistElement = reader.getByte() == 1 ? true : false; // 属性耐性を適応する
			m_EnableBuff = reader.getByte() == 1 ? true : false; // バフ・デバフを適応する
			m_EnableInvalidDamage = reader.getByte() == 1 ? true : false;
			m_EnableInvalidPhysical = reader.getByte() == 1 ? true : false;
			m_EnableInvalidMagic = reader.getByte() == 1 ? true : false;
			m_EnableInvalidDebuff = reader.getByte() == 1 ? true : false;
			m_EnableInvalidBadStatus = reader.getByte() == 1 ? true : false;
			m_Slip = reader.getByte() == 1 ? true : false;
		}
	}
}
