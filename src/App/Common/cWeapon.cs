/*
 * Represents one owned weapon: per-item state such as serial, level, experience, effect, break,
 * team and equip flag, layered over master weapon data and drill-set data looked up through the
 * game manager's parameter manager. Each stat getter takes the master value plus the drill value
 * and scales it by the level-growth factor from the experience table in FixedParam. It then adds
 * an unscaled bonus from special data, which is attached only while a matching samurai has the
 * weapon equipped. Level and effect ratio are held xor'd with a process-wide random mask, so they
 * must go through their properties. convertToAtom and the atom constructor translate to and from a
 * serializable plain-value record.
 */
using UnityEngine;

using System;

/// <summary>
/// 武器クラス
/// </summary>
namespace Samurai.App.Common
{
	public class cWeapon
	{
		/// <summary>
		/// A team value equal to this constant means "not a favorite"; Favo compares against it.
		/// </summary>
		private const int TeamStart = 0;

		/// <summary>
		/// Static, so one mask serves every instance in the process; in the editor it is 0, which
		/// makes the stored values equal the plain values.
		/// </summary>
		public static int XorMask = Application.isEditor ? 0 : (new System.Random()).Next();
		
		/// <summary>
		/// Every stat, type and rarity getter dereferences this, so each constructor must set it
		/// before any of them is read.
		/// </summary>
		private cWeaponData m_Data;	// データ
		/// <summary>
		/// Stat getters add its values unconditionally, so it needs a non-null object; the
		/// master-id constructor uses the "None" drill-set entry for that.
		/// </summary>
		private cDrillSetData m_DrillSetData; // ドリル武装
		
		private uint m_Serial;		// 武器シリアル
		/// <summary>
		/// Holds the level xor'd with XorMask; only the copy constructor reads it raw, and all
		/// other code goes through Level.
		/// </summary>
		private int m_Level = 0;	// レベル
		/// <summary>
		/// Cumulative experience, compared in addExp against the total needed for each level, not
		/// experience within the current level.
		/// </summary>
		private int m_Exp;			// 経験値
		
		private eWeaponEffect m_Effect;					// 付与された武器効果
		/// <summary>
		/// Stored xor'd with XorMask, like m_Level.
		/// </summary>
		private int m_EffectRatio = 0;					// 武器効果の発動確率
		/// <summary>
		/// Any nonzero value counts as favorite, so FavoValue can store values other than the 1
		/// that Favo writes.
		/// </summary>
		private int m_Team = TeamStart;				// お気に入り
		private bool m_Equip;							// 装備してるかフラグ
		private bool m_Break = false;					// 破損
		/// <summary>
		/// Set only by SetEquipmentSamurai and cleared whenever Equip becomes false; while set, its
		/// stats, effect and ratio take part in the getters.
		/// </summary>
		private cWeaponSpecialData m_SpecialData = null;		// 特別付加データ

		/// <summary>
		/// マスター武器からインスタンス化
		/// </summary>
		public cWeapon(eWeapon id, uint serial)
		{
			m_Serial = serial;
			// Goes through the setter so the stored value is masked.
			Level = 1;
			
			m_Data = cGameManager.GetInstance().ParamManager.getWeaponData(id);
			// No drill set yet, but the "None" entry keeps the stat getters from dereferencing
			// null.
			m_DrillSetData = cGameManager.GetInstance().ParamManager.getDrillSetData(eDrillSet.None);
			m_Effect = m_Data.Effect;
			EffectRatio = m_Data.EffectRatio;

			m_Team = TeamStart;
		}

		/// <summary>
		/// 別の武器のコピー
		/// </summary>
		public cWeapon(cWeapon src)
		{
			// Raw masked fields are copied as they are; this is valid because XorMask is static
			// and shared by source and copy.
			m_Serial = src.m_Serial;
			m_Level = src.m_Level;
			m_Data = src.m_Data;
			m_DrillSetData = src.m_DrillSetData;
			m_Effect = src.m_Effect;
			m_EffectRatio = src.m_EffectRatio;
			m_Equip = src.m_Equip;
			m_Team = src.m_Team;
			m_Exp = src.m_Exp;
			m_Break = src.Break;
			m_SpecialData = src.m_SpecialData;
		}
		
		/// <summary>
		/// 武器からインスタンス化
		/// </summary>
		public cWeapon(Samurai.Network.cWeaponParam param)
		{
			// Must be assigned before update, which refuses any param whose serial differs from
			// m_Serial.
			m_Serial = param.Serial;
			m_Data = cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)param.ID);
			m_DrillSetData = cGameManager.GetInstance().ParamManager.getDrillSetData((eDrillSet)param.DrillSet);
			
			// update fills level, effect, ratio, break, team and experience, and sets m_Data and
			// m_DrillSetData again from the same ids.
			update( param );
		}
		
		/// <summary>
		/// アトムからインスタンス化
		/// </summary>
		public cWeapon(cWeaponAtom atom)
		{
			// Atoms hold plain values, so Level and EffectRatio are assigned through their setters
			// to mask them again.
			m_Serial = atom.m_Serial;

			m_Data = cGameManager.GetInstance().ParamManager.getWeaponData(atom.m_ID);
			this.Level = atom.m_Level;
			m_Effect = atom.m_Effect;
			EffectRatio = atom.m_EffectRatio;
			m_Break = atom.m_Break;
			m_Team = atom.m_Team;
			Exp = atom.m_Exp;
			DrillSetData = cGameManager.GetInstance().ParamManager.getDrillSetData(atom.m_DrillSet);
		}

		// Local method
		private int Xor(int count)
		{
			// Xor is its own inverse. With mask 6, a level of 3 is stored as 5, and reading gives
			// 5 ^ 6 = 3.
			return count ^ XorMask;
		}

		// Static property
		private static cExpTable ExpTable
		{
			get
			{
				// Read on every FixedParam call, so each stat getter goes through the game
				// manager.
				cGameParamManager PramMgr = cGameManager.GetInstance().ParamManager;
				return PramMgr.ExpTable;
			}
		}

		// Propeties
		public uint Serial
		{
			get { return this.m_Serial; }
		}

		public cWeaponData Data
		{
			set { this.m_Data = value; }
			get { return this.m_Data; }
		}

		public cDrillSetData DrillSetData
		{
			set { this.m_DrillSetData = value; }
			get { return this.m_DrillSetData; }
		}
		
		public cSamuraiParam Param
		{
			get
			{
				// Built from the combined getters, so it includes level growth, drill values and
				// any special-data bonus.
				cSamuraiParam param = new cSamuraiParam(
					HP, MP, Atk, Def, MAtk, MDef, Agi,
					Luck, Faith, Care,
					Sp_Atk, Sp_Def, Sp_MAtk, Sp_MDef);
				return param;
			}
		}
		
		public int Level
		{
			// Both directions pass through Xor, so callers always see and set the plain level.
			set { this.m_Level = Xor(value); }
			get { return this.Xor(this.m_Level); }
		}
		
		public eWeapon ID
		{
			get { return this.m_Data.ID; }
		}
		
		public eElement Element
		{
			// A broken weapon reports no element; ElementTrue ignores the break flag.
			get { return (this.m_Break == false ? this.m_Data.Element : eElement.None); }
		}
		
		public eElement ElementTrue
		{
			get { return (this.m_Data.Element); }
		}
		
		public eRare Rare
		{
			get { return this.m_Data.Rare; }
		}
		
		public eWeaponType Type
		{
			get { return this.m_Data.Type; }
		}
		
		public eSex Sex
		{
			get { return this.m_Data.Sex; }
		}
		
		public int HP
		{
			get
			{
				// Master and drill are summed before scaling, and the special bonus is not scaled.
				// With master 100, drill 20 and growth 0.5, FixedParam gives (int)(120 * 1.5) =
				// 180; a special bonus of 10 makes 190.
				return this.FixedParam(eBattleParameter.Hp,
				                       this.m_Data.HP + this.m_DrillSetData.HP) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.HP);
			}
		}

		public int MP
		{
			get
			{
				return this.FixedParam(eBattleParameter.Mp,
				                       this.m_Data.MP + this.m_DrillSetData.MP) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.MP);
			}
		}

		public int Atk
		{
			get
			{
				return this.FixedParam(eBattleParameter.Atk,
				                       this.m_Data.Atk + this.m_DrillSetData.Atk) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Atk);
			}
		}

		public int Def
		{
			get
			{
				return this.FixedParam(eBattleParameter.Def,
				                       this.m_Data.Def + this.m_DrillSetData.Def) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Def);
			}
		}

		public int MAtk
		{
			get
			{
				return this.FixedParam(eBattleParameter.MAtk,
				                       this.m_Data.MAtk + this.m_DrillSetData.MAtk) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.MAtk);
			}
		}

		public int MDef
		{
			get
			{
				return this.FixedParam(eBattleParameter.MDef,
				                       this.m_Data.MDef + this.m_DrillSetData.MDef) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.MDef);
			}
		}

		public int Agi
		{
			get
			{
				return this.FixedParam(eBattleParameter.Agi,
				                       this.m_Data.Agi + this.m_DrillSetData.Agi) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Agi);
			}
		}

		public int Luck
		{
			get
			{
				return this.FixedParam(eBattleParameter.Luck,
				                       this.m_Data.Luck + this.m_DrillSetData.Luck) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Luck);
			}
		}
		
		public int Faith
		{
			get
			{
				return this.FixedParam(eBattleParameter.Faith,
				                       this.m_Data.Faith + this.m_DrillSetData.Faith) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Faith);
			}
		}
		
		public int Care
		{
			get
			{
				return this.FixedParam(eBattleParameter.Care,
				                       this.m_Data.Care + this.m_DrillSetData.Care) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Care);
			}
		}

		public int Sp_Atk
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_Atk,
				                       this.m_Data.Sp_Atk + this.m_DrillSetData.Sp_Atk) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Sp_Atk);
			}
		}

		public int Sp_Def
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_Def,
				                       this.m_Data.Sp_Def + this.m_DrillSetData.Sp_Def) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Sp_Def);
			}
		}
		
		public int Sp_MAtk
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_MAtk,
				                       this.m_Data.Sp_MAtk + this.m_DrillSetData.Sp_MAtk) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Sp_MAtk);
			}
		}

		public int Sp_MDef
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_MDef,
				                       this.m_Data.Sp_MDef + this.m_DrillSetData.Sp_MDef) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Sp_MDef);
			}
		}
		
		public int Sp_Atk_Disp
		{
			// Integer division truncates toward zero, so 157 shows as 15.
			get { return this.Sp_Atk / 10; }
		}
		
		public int Sp_Def_Disp
		{
			get { return this.Sp_Def / 10; }
		}
		
		public int Sp_MAtk_Disp
		{
			get { return this.Sp_MAtk / 10; }
		}
		
		public int Sp_MDef_Disp
		{
			get { return this.Sp_MDef / 10; }
		}

		public float HP_Permil
		{
			get
			{
				// Unlike HP, this leaves out special data and keeps one decimal: 120 scaled by 1.5
				// gives 180 / 10f = 18.0.
				return this.FixedParam(eBattleParameter.Hp,
				                       this.m_Data.HP + this.m_DrillSetData.HP) / 10f;
			}
		}
		
		public float MP_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Mp,
				                       this.m_Data.MP + this.m_DrillSetData.MP) / 10f;
			}
		}
		
		public float Atk_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Atk,
				                        this.m_Data.Atk + this.m_DrillSetData.Atk) / 10f;
			}
		}

		public float Def_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Def,
				                       this.m_Data.Def + this.m_DrillSetData.Def) / 10f;
			}
		}
		
		public float MAtk_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.MAtk,
				                       this.m_Data.MAtk + this.m_DrillSetData.MAtk) / 10f;
			}
		}
		
		public float MDef_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.MDef,
				                       this.m_Data.MDef + this.m_DrillSetData.MDef) / 10f;
			}
		}
		
		public float Agi_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Agi,
				                       this.m_Data.Agi + this.m_DrillSetData.Agi) / 10f;
			}
		}
		
		public float Luck_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Luck,
				                       this.m_Data.Luck + this.m_DrillSetData.Luck) / 10f;
			}
		}

		public float Faith_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Faith,
				                       this.m_Data.Faith + this.m_DrillSetData.Faith) / 10f;
			}
		}
		
		public float Care_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Care,
				                       this.m_Data.Care + this.m_DrillSetData.Care) / 10f;
			}
		}
		
		public float Sp_Atk_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_Atk,
				                       this.m_Data.Sp_Atk + this.m_DrillSetData.Sp_Atk) / 10f;
			}
		}

		public float Sp_Def_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_Def,
				                       this.m_Data.Sp_Def + this.m_DrillSetData.Sp_Def) / 10f;
			}
		}
		
		public float Sp_MAtk_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_MAtk,
				                       this.m_Data.Sp_MAtk + this.m_DrillSetData.Sp_MAtk) / 10f;
			}
		}
		
		public float Sp_MDef_Permil
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_MDef,
				                       this.m_Data.Sp_MDef + this.m_DrillSetData.Sp_MDef) / 10f;
			}
		}

		public int Base_HP
		{
			get
			{
				// Master value only, without drill, but still plus the special bonus.
				return this.FixedParam(eBattleParameter.Hp, this.m_Data.HP) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.HP);
			}
		}
		
		public int Base_Atk
		{
			get
			{
				return this.FixedParam(eBattleParameter.Atk, this.m_Data.Atk) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Atk);
			}
		}
		
		public int Base_Def
		{
			get
			{
				return this.FixedParam(eBattleParameter.Def, this.m_Data.Def) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Def);
			}
		}
		
		public int Base_MAtk
		{
			get
			{
				return this.FixedParam(eBattleParameter.MAtk, this.m_Data.MAtk) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.MAtk);
			}
		}
		
		public int Base_MDef
		{
			get
			{
				return this.FixedParam(eBattleParameter.MDef, this.m_Data.MDef) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.MDef);
			}
		}
		
		public int Base_Agi
		{
			get
			{
				return this.FixedParam(eBattleParameter.Agi, this.m_Data.Agi) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Agi);
			}
		}
		
		public int Base_Luck
		{
			get
			{
				return this.FixedParam(eBattleParameter.Luck, this.m_Data.Luck) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Luck);
			}
		}
		
		public int Base_Faith
		{
			get
			{
				return this.FixedParam(eBattleParameter.Faith, this.m_Data.Faith) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Faith);
			}
		}
		
		public int Base_Care
		{
			get
			{
				return this.FixedParam(eBattleParameter.Care, this.m_Data.Care) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Care);
			}
		}

		public int Base_Sp_Atk
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_Atk, this.m_Data.Sp_Atk) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Sp_Atk);
			}
		}
		
		public int Base_Sp_Def
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_Def, this.m_Data.Sp_Def) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Sp_Def);
			}
		}
		
		public int Base_Sp_MAtk
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_MAtk, this.m_Data.Sp_MAtk) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Sp_MAtk);
			}
		}
		
		public int Base_Sp_MDef
		{
			get
			{
				return this.FixedParam(eBattleParameter.Sp_MDef, this.m_Data.Sp_MDef) +
					(this.m_SpecialData == null ? 0 : this.m_SpecialData.Sp_MDef);
			}
		}

		public int Base_Sp_Atk_Disp
		{
			get { return this.Base_Sp_Atk / 10; }
		}
		
		public int Base_Sp_Def_Disp
		{
			get { return this.Base_Sp_Def / 10; }
		}
		
		public int Base_Sp_MAtk_Disp
		{
			get { return this.Base_Sp_MAtk / 10; }
		}
		
		public int Base_Sp_MDef_Disp
		{
			get { return this.Base_Sp_MDef / 10; }
		}
		
		public int Drill_HP
		{
			// Scaled on its own, so Base plus Drill can differ from the combined stat. With growth
			// 0.5, master 1 and drill 1, the combined value is (int)3.0 = 3, while each part is
			// (int)1.5 = 1, summing to 2.
			get { return this.FixedParam(eBattleParameter.Hp, this.m_DrillSetData.HP); }
		}
		
		public int Drill_Atk
		{
			get { return this.FixedParam(eBattleParameter.Atk, this.m_DrillSetData.Atk); }
		}
		
		public int Drill_Def
		{
			get { return this.FixedParam(eBattleParameter.Def, this.m_DrillSetData.Def); }
		}
		
		public int Drill_MAtk
		{
			get { return this.FixedParam(eBattleParameter.MAtk, this.m_DrillSetData.MAtk); }
		}
		
		public int Drill_MDef
		{
			get { return this.FixedParam(eBattleParameter.MDef, this.m_DrillSetData.MDef); }
		}
		
		public int Drill_Agi
		{
			get { return this.FixedParam(eBattleParameter.Agi, this.m_DrillSetData.Agi); }
		}
		
		public int Drill_Luck
		{
			get { return this.FixedParam(eBattleParameter.Luck, this.m_DrillSetData.Luck); }
		}
		
		public int Drill_Faith
		{
			get { return this.FixedParam(eBattleParameter.Faith, this.m_DrillSetData.Faith); }
		}
		
		public int Drill_Care
		{
			get { return this.FixedParam(eBattleParameter.Care, this.m_DrillSetData.Care); }
		}
		
		public int Drill_Sp_Atk
		{
			get { return this.FixedParam(eBattleParameter.Sp_Atk, this.m_DrillSetData.Sp_Atk); }
		}
		
		public int Drill_Sp_Def
		{
			get { return this.FixedParam(eBattleParameter.Sp_Def, this.m_DrillSetData.Sp_Def); }
		}
		
		public int Drill_Sp_MAtk
		{
			get { return this.FixedParam(eBattleParameter.Sp_MAtk, this.m_DrillSetData.Sp_MAtk); }
		}
		
		public int Drill_Sp_MDef
		{
			get { return this.FixedParam(eBattleParameter.Sp_MDef, this.m_DrillSetData.Sp_MDef); }
		}
		
		public int Drill_Sp_Atk_Disp
		{
			get { return this.Drill_Sp_Atk / 10; }
		}
		
		public int Drill_Sp_Def_Disp
		{
			get { return this.Drill_Sp_Def / 10; }
		}
		
		public int Drill_Sp_MAtk_Disp
		{
			get { return this.Drill_Sp_MAtk / 10; }
		}
		
		public int Drill_Sp_MDef_Disp
		{
			get { return this.Drill_Sp_MDef / 10; }
		}

		public eWeaponEffect Effect
		{
			get
			{
				// Special data replaces the stored effect only when its effect is not None; the
				// break flag is not checked here, unlike getEffect.
				return (this.m_SpecialData == null || this.m_SpecialData.Effect == eWeaponEffect.None ?
					this.m_Effect : this.m_SpecialData.Effect);
			}
		}
		
		public int EffectRatio
		{
			set { this.m_EffectRatio = Xor(value); }
			get
			{
				// Yields 0 when broken. Otherwise it yields the special ratio when one is attached
				// and positive, else the unmasked stored ratio.
				return (this.m_Break == false ? (this.m_SpecialData == null || this.m_SpecialData.EffectRatio <= 0 ?
					this.Xor(this.m_EffectRatio) : this.m_SpecialData.EffectRatio) : 0);
			}
		}
		
		public int MixValue
		{
			get { return this.m_Data.MixValue; }
		}
		
		public int Exp
		{
			set { this.m_Exp = value; }
			get { return this.m_Exp; }
		}

		public bool Equip
		{
			set
			{
				// Unequipping also detaches special data, so its bonuses stop at once.
				this.m_Equip = value;
				if (this.m_Equip == false)
				{
					this.m_SpecialData = null;
				}
			}
			get { return this.m_Equip; }
		}
		
		public bool Break
		{
			set { this.m_Break = value; }
			get { return this.m_Break; }
		}
		
		public bool Favo
		{
			// Writes only 1 or 0, while the getter treats any nonzero value as favorite.
			set { this.m_Team = value ? 1 : 0; }
			get { return this.m_Team != TeamStart; }
		}

		public int FavoValue
		{
			set { this.m_Team = value; }
			get { return this.m_Team; }
		}

		public int LevelMax
		{
			get { return this.m_Data.LevelMax; }
		}

		/// <summary>
		/// 装備した侍を直接指定
		/// </summary>
		public void SetEquipmentSamurai(cSamurai sam)
		{
			// Cleared first so a previous samurai's special data never stays on. It is attached
			// only when the master data has special data and its check accepts this samurai's id.
			this.m_SpecialData = null;
			if (sam != null)
			{
				if (this.m_Data.SpecialData != null && this.m_Data.SpecialData.check(sam.ID))
				{
					this.m_SpecialData = this.m_Data.SpecialData;
				}
				this.Equip = true;
			}
			else
			{
				this.Equip = false;
			}
		}

		/// <summary>
		/// レベルが最大値に達しているか
		/// </summary>
		public bool CheckLevelMax()
		{
			bool bln = false;
			
			// True at or above LevelMax; a level above the maximum also counts as maxed.
			if( this.Level < this.m_Data.LevelMax )
			{
				bln = false;
			}
			else
			{
				bln = true;
			}
			
			return bln;
		}

		/// <summary>
		/// レベルを適用してパラメータ最適化
		/// </summary>
		private int FixedParam(eBattleParameter bp, int param)
		{
			// The growth entry for the current level and parameter is a fraction added to 1. The
			// float product is truncated to int, so 0.5 turns 101 into (int)151.5 = 151.
			float add = 1.0f + ExpTable.getWeaponGrowthParam(this.Level, bp);

			return (int)((float)param * add);
		}

		/// <summary>
		/// 武器が持つ追加効果のセット
		/// </summary>
		public void setEffect(eWeaponEffect eff, int ratio)
		{
			this.m_Effect = eff;
			this.EffectRatio = ratio;
		}
		
		/// <summary>
		/// 武器が持つ追加効果の取得
		/// </summary>
		public eWeaponEffect getEffect()
		{
			// Ignores special data, unlike Effect, and returns None for a broken weapon.
			return this.m_Break == false ? this.m_Effect : eWeaponEffect.None;
		}

		/// <summary>
		/// 装備判定
		/// </summary>
		public bool checkEquip(cSamurai obj, bool ignore_equiped = false)
		{
			//素材武器は弾く
			if( this.Data.IsMaterial )
			{
				return false;
			}
			
			//装備してたら弾く
			if( this.m_Equip && !ignore_equiped)
			{
				// From here on obj is dereferenced, so it must be non-null whenever the weapon is
				// not material and not rejected as equipped.
				return false;
			}
			
			//武器種
			if( this.m_Data.Type == obj.Data.WeaponType )
			{
				//個人武器
				if( this.m_Data.IsPersonal )
				{
					//個人武器とIDがあってない場合は弾く
					if( this.m_Data.checkPersonal(obj.ID) == false )
					{
						// A personal weapon of the right type still fails for any samurai its
						// check does not accept.
						return false;
					}
				}
				
				//性別なし
				if( this.m_Data.Sex == eSex.None )
				{
					// A weapon with no sex restriction fits every samurai of the matching type.
					return true;
				}
				
				//性別
				if( this.m_Data.Sex == obj.Sex )
				{
					return true;
				}
			}
			
			// Reached on a type mismatch or a sex mismatch.
			return false;
		}
		
		/// <summary>
		/// 武器の更新
		/// </summary>
		public bool update(Samurai.Network.cWeaponParam param)
		{
			//シリアルが違ってたら見送る
			if( this.m_Serial != param.Serial )
			{
				// On a serial mismatch nothing is changed.
				return false;
			}
			
			this.m_Data = cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)param.ID);
			this.m_DrillSetData = cGameManager.GetInstance().ParamManager.getDrillSetData((eDrillSet)param.DrillSet);
			
			this.Level = param.Level;
			this.m_Effect = (eWeaponEffect)param.Effect;
			this.EffectRatio = param.EffectRatio;
			// An update from the network always clears the break flag; special data and the equip
			// flag are left as they were.
			this.m_Break = false;
			this.m_Team = param.Team;
			// Cast to int without a range check.
			this.m_Exp = (int)param.Exp;
			
			return true;
		}

		/// <summary>
		/// 武器の売却価格計算結果
		/// </summary>
		public int SellPrice
		{
			get
			{
				// Both formulas come from weapon constants as text. Placeholders are replaced by
				// plain string substitution, then cMath.EvaluateInteger computes the result.
				cConstantsWeapon cst = cGameManager.GetInstance().ParamManager.ConstantsWeapon;
				string str = cst.SellLevelParamEval;
				str = str.Replace( "Level", this.Level.ToString() );
				int levelParam = cMath.EvaluateInteger( str );
				// These use the master element and effect, not the broken-adjusted getters; a
				// broken weapon is priced through brokenParam instead.
				int elementParam = (this.m_Data.Element != eElement.None ? cst.SellElementParamExist: cst.SellElementParamNone );
				int effectParam = (this.m_Data.Effect != eWeaponEffect.None ? cst.SellEffectParamExist: cst.SellEffectParamNone );
				int brokenParam = (this.m_Break == false ? cst.SellBrokenNone: cst.SellBrokenExist );
				
				// The same string variable is reused for the second formula, now that levelParam
				// is computed.
				str = cst.SellPriceEval;
				str = str.Replace( "Price", this.m_Data.Price.ToString() );
				str = str.Replace( "LevelParam", levelParam.ToString() );
				str = str.Replace( "ElementParam", elementParam.ToString() );
				str = str.Replace( "EffectParam", effectParam.ToString() );
				str = str.Replace( "BrokenParam", brokenParam.ToString() );
				
				return cMath.EvaluateInteger( str );
			}
		}
		
		/// <summary>
		/// IsNew.
		/// </summary>
		private bool m_IsNewSerial = false;
		/// <summary>
		/// Per-instance "new" flag, separate from the IsNew flag on the master data.
		/// </summary>
		public bool IsNewSerial
		{
			set { this.m_IsNewSerial = value; }
			get { return this.m_IsNewSerial; }
		}
		public bool IsNew
		{
			set {
				if (value == true) {
					this.m_IsNewSerial = true;
				} else {
					// Clearing also resets IsNew on the referenced weapon data object, not just
					// this instance's flag.
					this.m_Data.IsNew = this.m_IsNewSerial = false;
				}
			}
			// True if either the master data or this instance is marked new.
			get { return this.m_Data.IsNew || this.m_IsNewSerial; }
		}

		/// <summary>
		/// 経験値の追加
		/// </summary>
		public int addExp(int exp)
		{
			// Returns how many levels were gained; 0 also when already at LevelMax, in which case
			// experience is not added.
			int levelup = 0;
			
			int max = this.m_Data.LevelMax;
			if (this.Level < max)
			{
				// 経験値テーブル取得
				cExpTable expTable = cGameManager.GetInstance().ParamManager.ExpTable;

				// 最大経験値計算
				int expMax = expTable.getWeaponExpFromLevel(max, this.Rare);
				
				// 経験値を加算
				exp += this.m_Exp;

				// 最大経験値以上の場合は格納
				if (exp > expMax)
				{
					// Experience is capped at the total needed for LevelMax, so extra gain past
					// that is dropped.
					exp = expMax;
				}
				this.m_Exp = exp;
				
				// レベルを上げる
				while (this.Level < max && exp >= expTable.getWeaponExpFromLevel(this.Level+1, this.Rare))
				{
					// Levels rise while the total reaches the next threshold. At level 1 with
					// thresholds of 100 for level 2 and 250 for level 3, a stored 50 plus 220
					// gives 270. That reaches level 3 and returns 2.
					this.Level += 1;
					levelup++;
				}
			}
			
			return levelup;
		}
		
		/// <summary>
		/// 最高レア度取得
		/// </summary>
		public eRare getRareMax()
		{
			return GetRareMax(m_Data);
		}

		/// <summary>
		/// 最高レア度取得
		/// </summary>
		public static eRare GetRareMax(cWeaponData _data)
		{
			cWeaponData data = _data;
			if (data == null)
			{
				// Null data yields the lowest rarity instead of throwing.
				return eRare.Level1;
			}
			// Follows the ProgressWeapon chain to its last reachable entry and returns that
			// entry's rarity.
			while (data.ProgressWeapon != eWeapon.None)
			{
				cWeaponData next = cGameManager.GetInstance().ParamManager.getWeaponData(data.ProgressWeapon);
				if (next == null)
				{
					// A missing next entry stops the walk at the last entry found.
					break;
				}
				data = next;
			}
			return data.Rare;
		}

		/// <summary>
		/// レベルをマックスにする
		/// </summary>
		public void setMax()
		{
			// Experience is reset before adding the full total needed for LevelMax, so the result
			// is exactly that total. If Level is already at LevelMax, addExp does nothing and Exp
			// stays 0.
			this.m_Exp = 0;
			
			cExpTable expTable = cGameManager.GetInstance().ParamManager.ExpTable;
			this.addExp(expTable.getWeaponExpFromLevel(this.m_Data.LevelMax, this.Rare) );
		}

		/// <summary>
		/// アトムへ変換
		/// </summary>
		public cWeaponAtom convertToAtom()
		{
			cWeaponAtom atom = new cWeaponAtom();

			atom.m_Serial = this.m_Serial;

			atom.m_ID = this.m_Data.ID;
			// The getter unmasks, so the atom stores the plain level.
			atom.m_Level = this.Level;
			// The stored base effect and ratio are saved here, unmasked, without special data or
			// the broken state.
			atom.m_Effect = this.m_Effect;
			// Unmasked by hand because the EffectRatio getter would apply the break and
			// special-data rules.
			atom.m_EffectRatio = this.Xor(this.m_EffectRatio);
			atom.m_Break = this.Break;
			atom.m_Team = this.m_Team;
			atom.m_Equip = this.m_Equip;
			atom.m_Exp = this.m_Exp;
			// A null drill set is saved as None.
			atom.m_DrillSet = (this.DrillSetData != null ? this.DrillSetData.ID : eDrillSet.None);

			return atom;
		}

	}

	/// <summary>
	/// Plain serializable record with unmasked values; cWeapon's atom constructor reads it back and
	/// masks level and ratio again through its setters.
	/// </summary>
	[Serializable]
	public class cWeaponAtom
	{
		public uint m_Serial;

		public eWeapon m_ID;
		public int m_Level;
		public eWeaponEffect m_Effect;
		public int m_EffectRatio;
		public int m_Team;
		public bool m_Break;

		public bool m_Equip;
		public int m_Exp;

		public eDrillSet m_DrillSet;
	}

}
