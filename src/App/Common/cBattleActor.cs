/*
 * Holds the battle state that every participant shares: a list of cBattleStatus effects plus flags
 * for down, burst, stun and getaway. Effects enter through AddBattleStatus, which replaces any
 * entry with the same Name. They leave when their own Update reports expiry during the per-turn
 * passes, or through the clear methods. The passes split the list: poison and heavy poison,
 * debility and kunoichi-command effects each have their own method, and UpdateBattleStatus ticks
 * everything else. Rate getters multiply the Param percentages of matching entries and clamp the
 * product to the range 0 to 2 with checkBoostLimit.
 */
using UnityEngine;
using System;
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Battle;

// 戦闘に存在するアクター（味方・敵）全般
namespace Samurai.App.Common
{
	/// <summary>
	/// Base actor whose IsDead and resistBattleStatus return false here; they are virtual, so
	/// checkEnableSkill's PvP death check and any resistance logic depend on what a derived actor
	/// returns.
	/// </summary>
	public class cBattleActor
	{
		protected const float c_BoostLimitRate = 2.0f;

		protected int m_HP = 0;
		/// <summary>
		/// Down and AlreadyDown work as a pair: updateDown copies Down into AlreadyDown, so
		/// checkDownThisAction is true only for a down that has not yet been copied.
		/// </summary>
		protected bool m_Down = false;
		protected bool m_AlreadyDown = false;
		protected bool m_Burst = false;
		protected bool m_AlreadyBurst = false;
        /// <summary>
        /// Stun and AlreadyStun form a two-step timer driven by updateStun.
        /// </summary>
        protected bool m_Stun = false;
        protected bool m_AlreadyStun = false;
        protected bool m_Getaway = false;
        /// <summary>
        /// Source of the poison damage, debility MP, fear chances and age and angry percentages
        /// used below.
        /// </summary>
        protected cBattleConstantsData m_Constants = null;

        /// <summary>
        /// Every method casts entries to cBattleStatus, so the list, including one assigned through
        /// the BattleStatus setter, must hold only cBattleStatus objects and must not be null.
        /// </summary>
        protected ArrayList m_BattleStatus = new ArrayList();

		public cBattleActor()
		{
            // The constants object is cached once per actor, so the game manager's parameter data
            // has to be available when an actor is constructed.
            m_Constants = cGameManager.GetInstance().ParamManager.BattleConstantsData;
		}

		// HPが残っているかどうか
		public virtual bool IsDead
		{
			get
			{
				// The base actor never reports death, so checkEnableSkill(true) rejects only
				// actors whose derived type overrides this.
				return false;
			}
		}

		public bool Down
		{
			get{ return m_Down; }
			set{ m_Down = value; }
		}

		public bool AlreadyDown
		{
			get{ return m_AlreadyDown; }
			set{ m_AlreadyDown = value; }
		}

		public bool Burst
		{
			get{ return m_Burst; }
			set{ m_Burst = value; }
		}

		public bool AlreadyBurst
		{
			get{ return m_AlreadyBurst; }
			set{ m_AlreadyBurst = value; }
		}

        public bool Stun
		{
            get { return m_Stun; }
            set { m_Stun = value; }
		}
	
        public bool AlreadyStun
		{
            get { return m_AlreadyStun; }
            set { m_AlreadyStun = value; }
		}
		public ArrayList BattleStatus
		{
			get{ return m_BattleStatus; }
			set{ m_BattleStatus = value; }
		}

		// 防御状態判定
		public bool IsGuard
		{
			get
			{
				return checkBattleStatusGuard();
			}
		}

		public bool Getaway
		{
			get{ return m_Getaway; }
			set{ m_Getaway = value; }
		}

		// 状態を付与する
		public void AddBattleStatus(cBattleStatus st)
		{
			// A null status is ignored without logging.
			if( st == null ) return;

			// Matching is by Name, not ID, so two effects with the same ID but different names
			// coexist, while a repeated name replaces the old entry with a fresh copy built from
			// st; st itself is never stored.
			int index = findBattleStatusIndex( st.Name );
			if (index >= 0) {
				m_BattleStatus [index] = new cBattleStatus (st); // 付与済みの場合は上書き
			} else {
				m_BattleStatus.Add (new cBattleStatus (st)); // 新規
				// Only new additions are logged; overwrites are silent.
				Debug.Log ( eTTY.Battle, "AddBattleStatus:" + st.ID + " name:" + st.Name );
			}
		}

        // 状態の登録位置を返す
		public int findBattleStatusIndex( string Name )
		{
			// Returns the first matching position or -1; because AddBattleStatus keeps names
			// unique, there is at most one match for names added through it.
			int i = 0;
			foreach (cBattleStatus st in m_BattleStatus) {
				if (st.Name == Name) return i;
				i++;
			}
			return -1;
		}

		// 状態を管理する
		public virtual void UpdateBattleStatus( int care = 0 )
		{
			// The index advances only when nothing is removed, because RemoveAt shifts later
			// entries down by one; advancing after a removal would skip the entry that moved into
			// slot i.
			int i = 0;
			while( i<m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[i];

				//ダメージ、HP回復、くの一スキル以外の状態異常は、ここで処理を行う
				if (st.ID == eBattleStatus.Poison ||
				    st.ID == eBattleStatus.HeavyPoison ||
				    st.ID == eBattleStatus.Debility || 
					st.KunoichiCommandFlag )
				{
					++i;
					continue;
				}

				// A true result from Update means the effect has run out and is dropped.
				if( st.Update( care ) ) m_BattleStatus.RemoveAt(i);
				else i++;
			}
		}

		// ターン経過で状態数値を変化させる状態の更新
		public virtual int UpdateBattleStatusPoison( int care = 0 )
		{
			int i = 0;

			// Damage is not summed per stack: every Poison entry overwrites poisonDmg with the
			// same constant, so two Poison entries still give PoisonDamage1 once, while one Poison
			// plus one HeavyPoison gives PoisonDamage1 + PoisonDamage2.
			int poisonDmg = 0;
			int heavyPoisonDmg = 0;

			while (i < m_BattleStatus.Count) {
				cBattleStatus st = (cBattleStatus)m_BattleStatus[i];

				//くの一スキルの状態異常の場合はスルー
				if (st.KunoichiCommandFlag)
				{
					++i;
					continue;
				}

				switch (st.ID)
				{
					case eBattleStatus.Poison:			poisonDmg = m_Constants.PoisonDamage1;		break;
					case eBattleStatus.HeavyPoison:		heavyPoisonDmg = m_Constants.PoisonDamage2;	break;
					// Non-poison entries advance the index without calling Update, leaving them to
					// the other passes.
					default: ++i; continue;
				}

				// The damage is already recorded before Update runs, so a poison that expires on
				// this tick still deals its damage.
				if (st.Update (care)) m_BattleStatus.RemoveAt (i);
				else i++;
			}
			int poiAndHeavyDmg = poisonDmg + heavyPoisonDmg;
			return poiAndHeavyDmg;
		}

		public virtual int UpdateBattleStatusDebility( int care = 0 )
		{
			int i = 0;
			// Returns DebilityMP if at least one non-kunoichi Debility entry is present, otherwise
			// 0, whatever the number of stacks.
			int debilityMP = 0;

			while (i < m_BattleStatus.Count) {
				cBattleStatus st = (cBattleStatus)m_BattleStatus[i];

				//くの一スキルの状態異常の場合はスルー
				if (st.KunoichiCommandFlag)
				{
					++i;
					continue;
				}

				switch (st.ID)
				{
					case eBattleStatus.Debility:		debilityMP = m_Constants.DebilityMP;	break;
					default: ++i; continue;
				}

				if (st.Update (care)) m_BattleStatus.RemoveAt (i);
				else i++;
			}
			return debilityMP;
		}

		//くの一スキルの状態異常のターンメッセージの更新
		public virtual void UpdateBattleStatusKunoichiCommand( int care = 0 )
		{
			// Ticks only kunoichi-command entries, which the other passes skip.
			int i = 0;
			while( i<m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[i];

				//くの一スキルの状態異常でなければスルー
				if (!st.KunoichiCommandFlag)
				{
					++i;
					continue;
				}

				if( st.Update( care ) ) m_BattleStatus.RemoveAt(i);
				else i++;
			}
		}

		// 状態を管理する
		// タイミングパラメーターを参照して判定する
		public virtual void UpdateBattleStatus( eTimingSkillEffectEnd timing, cBattleActor actor )
		{
			// Same filter as the care-based overload, but expiry is decided from the skill-effect
			// timing and the acting actor.
			int i = 0;
			while( i<m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[i];

				//ダメージ、HP回復、くの一スキル以外の状態異常は、ここで処理を行う
				if (st.ID == eBattleStatus.Poison ||
				    st.ID == eBattleStatus.HeavyPoison ||
				    st.ID == eBattleStatus.Debility || 
					st.KunoichiCommandFlag )
				{
					++i;
					continue;
				}

				if( st.Update( timing, actor ) ) m_BattleStatus.RemoveAt(i);
				else i++;
			}
		}

		// 戦闘一回のみ効果が続く状態を解除する
		public void clearOneShotBattleStatus()
		{
			int i=0;
			while( i<m_BattleStatus.Count )
			{
				if( ((cBattleStatus)m_BattleStatus[i]).OneShot ) m_BattleStatus.RemoveAt(i);
				else i++;
			}
		}

		// ある状態の解除
		public void clearAnyBattleStatus(eBattleStatus statusID)
		{
			// Removes every entry with the ID, whatever its name or Data.ResistClear.
			int i=0;
			while(i<m_BattleStatus.Count)
			{
				if(((cBattleStatus)m_BattleStatus[i]).ID == statusID) m_BattleStatus.RemoveAt(i);
				else i++;
			}
		}

		// パラメータ変化の割合を返す
		public static float getBattleStatusBuffRate( eBattleParameter param, ArrayList BattleStatus, float baseRate = 1.0f )
		{
			// A null list returns 1.0 and discards baseRate.
			if( BattleStatus == null ) return 1.0f;

			// Example: baseRate 1.0 with Atk_Up Param 150 and Atk_Down Param 80 gives 1.0 × 1.5 ×
			// 0.8 = 1.2.
			float rate = baseRate;

			switch( param )
			{
			case eBattleParameter.Atk:		rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Atk_Up, eBattleStatus.Atk_Down ); 		break;
			case eBattleParameter.Def:		rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Def_Up, eBattleStatus.Def_Down ); 		break;
			case eBattleParameter.MAtk:		rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.MAtk_Up, eBattleStatus.MAtk_Down ); 	break;
			case eBattleParameter.MDef:		rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.MDef_Up, eBattleStatus.MDef_Down ); 	break;
			case eBattleParameter.Agi:		rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Agi_Up, eBattleStatus.Agi_Down ); 		break;
			case eBattleParameter.Luck:		rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Luck_Up, eBattleStatus.Luck_Down ); 	break;
			case eBattleParameter.Faith: rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Faith_Up, eBattleStatus.Faith_Down );
				break;
			case eBattleParameter.Care:		rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Care_Up, eBattleStatus.Care_Down ); 		break;
			case eBattleParameter.Sp_Atk:	rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.SpAtk_Up, eBattleStatus.SpAtk_Down ); 		break;
			case eBattleParameter.Sp_Def:	rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.SpDef_Up, eBattleStatus.SpDef_Down ); 		break;
			case eBattleParameter.Sp_MAtk:	rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.SpMAtk_Up, eBattleStatus.SpMAtk_Down ); 	break;
			case eBattleParameter.Sp_MDef:	rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.SpMDef_Up, eBattleStatus.SpMDef_Down ); 	break;
			// Any parameter without a case, such as Hp or Mp, gets 1.0, which discards baseRate.
			default:
				rate = 1.0f;
				break;
			}
			// The clamp runs after baseRate is folded in, so age and angry multipliers cannot push
			// the result above 2.0 or below 0.
			checkBoostLimit( ref rate );
			return rate;
		}

		/// <summary>
		/// Params are percentages, with 100 meaning no change; AllParam_Up and AllParam_Down count
		/// toward every parameter. The else-if chain counts each entry at most once, even if its ID
		/// matched several branches.
		/// </summary>
		private static float getBattleStatusBuffRate( ArrayList BattleStatus, eBattleStatus buff, eBattleStatus debuff )
		{
			float buffRate = 1.0f;
			float debuffRate = 1.0f;

			if ( BattleStatus != null )
			{
				for( int i=0; i<BattleStatus.Count; i++ )
				{
					cBattleStatus st = (cBattleStatus)BattleStatus[i];

					if( buff == st.ID )
					{
						float rate = (float)st.Param / 100.0f;
						buffRate *= rate;
					}
					else
						if( debuff == st.ID )
						{
							float rate = (float)st.Param / 100.0f;
							debuffRate *= rate;
						}

					// 全ステが上昇している場合
					else
						if( st.ID == eBattleStatus.AllParam_Up )
						{
							float rate = (float)st.Param / 100.0f;
							buffRate *= rate;
						}
					// 全ステが低下している場合
					else
						if( st.ID == eBattleStatus.AllParam_Down )
						{
							float rate = (float)st.Param / 100.0f;
							debuffRate *= rate;
						}
				}
			}
			float returnValue = buffRate * debuffRate;
			return returnValue;
		}

		/// <summary>
		/// Example: Age with AgeParamRate 80 plus an Atk_Up of 150 gives 0.8 × 1.5 = 1.2 for Atk.
		/// HP and MP are excluded from age; angry uses one rate for Atk and another for Def, MDef
		/// and Luck, and leaves other parameters alone.
		/// </summary>
		public float getBattleStatusBuffRate( eBattleParameter param )
		{
			float baseRate = 1.0f;
			if( checkBattleStatusAge() )
			{
				if( param != eBattleParameter.Hp && param != eBattleParameter.Mp )
				{
					baseRate *= m_Constants.AgeParamRate * 0.01f;
				}
			}
			if( checkBattleStatusAngry() )
			{
				if( param == eBattleParameter.Atk )
				{
					baseRate *= m_Constants.AngryParamAtkRate * 0.01f;
				}
				else
					if( param == eBattleParameter.Def ||
						param == eBattleParameter.MDef ||
						param == eBattleParameter.Luck )
				{
					baseRate *= m_Constants.AngryParamDefRate * 0.01f;
				}
			}
			return getBattleStatusBuffRate( param, m_BattleStatus, baseRate );
		}



		/// <summary>
		/// Linear scan by ID only; names are ignored, so any entry with the ID counts.
		/// </summary>
		public bool checkBattleStatus( eBattleStatus id )
		{
			foreach( cBattleStatus st in m_BattleStatus )
			{
				if( st.ID == id )
				{
					return true;
				}
			}

			return false;
		}

		// 沈黙状態
		public bool checkBattleStatusIncapacitate()
		{
			return checkBattleStatus( eBattleStatus.Incapacitate );
		}

		// 混乱状態
		public bool checkBattleStatusConfuse()
		{
			return checkBattleStatus( eBattleStatus.Confuse );
		}

		// 物理攻撃不能状態
		public bool checkBattleStatusBanPhysical()
		{
			return checkBattleStatus( eBattleStatus.Ban_Physical );
		}

		// 魔法攻撃不能状態
		public bool checkBattleStatusBanMagic()
		{
			return checkBattleStatus( eBattleStatus.Ban_Magic );
		}

		// 直撃状態
		public bool checkBattleStatusDirectHit()
		{
			return checkBattleStatus( eBattleStatus.DirectHit );
		}
		// デバフ付与攻撃必中状態
		public bool checkBattleStatusCritical()
		{
			return checkBattleStatus( eBattleStatus.Critical );
		}

		// 必ず状態異常を直撃させる
		public bool checkBattleStatusDirectHitNegativeStatus()
		{
			return checkBattleStatus( eBattleStatus.DirectHitNegativeStatus );
		}

		// 防御状態
		public bool checkBattleStatusGuard()
		{
			return checkBattleStatus( eBattleStatus.Guard );
		}

		// PT全体の恨み度に影響
		public bool checkBattleStatusGainHate()
		{
			return checkBattleStatus( eBattleStatus.GainHate );
		}

		// 怯え状態判定
		public bool checkBattleStatusFear()
		{
			return checkBattleStatus( eBattleStatus.Fear );
		}

		// 臆病状態による解除フラグ取得0 false 1~100 true
		public bool checkBattleStatusFearBreak()
		{
			// Random.Range with int arguments returns 0 to 99, so FearBreak 0 never triggers, 100
			// always does, and 30 gives a 30% chance; no random number is drawn unless Fear is
			// present.
			if( checkBattleStatus( eBattleStatus.Fear ) && UnityEngine.Random.Range( 0, 100 ) < m_Constants.FearBreak )
			{
				return true;
			}
			return false;
		}
		// 臆病状態による逃げ出し判定0 false 1~100 true
		public bool checkBattleStatusFearGetaway()
		{
			// Same roll as the break check against FearGetaway, drawn separately, so both can
			// succeed in one turn.
			if( checkBattleStatus( eBattleStatus.Fear ) && UnityEngine.Random.Range( 0, 100 ) < m_Constants.FearGetaway )
			{
				return true;
			}
			return false;
		}

		// へばり状態判定
		public bool checkBattleStatusDebility()
		{	
			return checkBattleStatus( eBattleStatus.Debility );
		}
		// 老化状態判定
		public bool checkBattleStatusAge()
		{	
			return checkBattleStatus( eBattleStatus.Age );
		}
		// 激昂状態判定
		public bool checkBattleStatusAngry()
		{	
			return checkBattleStatus( eBattleStatus.Angry );
		}

		// 隊への恨み度加算値を、状態から得る
		public int getBattleStatusGainHate()
		{
			// GainHate Params are summed over all entries and capped at 100; no lower bound is
			// applied to the sum.
			int returnValue = 0;
			foreach( cBattleStatus st in m_BattleStatus )
			{
				if(st.ID == eBattleStatus.GainHate)
				{
					returnValue += st.Param;
				}
			}
			if( returnValue > 100 )
			{
				returnValue = 100;
			}
			return returnValue;
		}

		// ステータス変化の倍率取得
		// 1は100%。1以上か1未満かで判定
		public float getBattleStatusBoostActionRate( eBattleStatus id )
		{
			// With no matching entry the result is 1.0. Two entries of Param 150 give 2.25,
			// clamped to 2.0; a Param of 0 gives 0.
			float returnValue = 1.0f;

			foreach( cBattleStatus st in m_BattleStatus )
			{
				if( st.ID == id )
				{
					float rate = (float)st.Param / 100.0f;
					returnValue *= rate;
				}
			}

			checkBoostLimit( ref returnValue );
			return returnValue;
		}

		// 物理被ダメージ
		public float getBattleStatusAntiPhysicalRate()
		{
			// Each factor is already clamped by getBattleStatusBoostActionRate, and the product is
			// clamped again; Guard's Param is one of the factors.
			float returnValue = 1.0f;

			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.UnderPhysicalDamage_Down );
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.Anti_Physical );

			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.UnderDamage_Down );
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.Guard );

			checkBoostLimit( ref returnValue );
			return returnValue;
		}

		// 魔法被ダメージ
		public float getBattleStatusAntiMagicRate()
		{
			float returnValue = 1.0f;

			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.UnderMagicDamage_Down );
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.Anti_Magic );

			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.UnderDamage_Down );
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.Guard );

			checkBoostLimit( ref returnValue );
			return returnValue;
		}

		// 悪い状態があるかどうか
		public bool checkBattleStatusNegative()
		{
			foreach( cBattleStatus st in m_BattleStatus )
			{
				if( st.checkNegativeStatus() )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Counts entries for which checkNegativeStatus is true, of any type.
		/// </summary>
		public int checkCountBattleStatusNegative()
		{
			int negativeCount = 0;
			foreach( cBattleStatus st in m_BattleStatus )
			{
				if( st.checkNegativeStatus() )
				{
					++negativeCount;
				}
			}
			return negativeCount;
		}

		public int checkCountBattleStatusNegativeStatus()
		{
			int negativeCount = 0;
			foreach( cBattleStatus st in m_BattleStatus )
			{
				if( st.checkNegativeStatus() && st.getBattleStatusType() == eBattleStatusType.Status )
				{
					++negativeCount;
				}
			}
			return negativeCount;
		}
		public int checkCountBattleStatusNegativeParameter()
		{
			int negativeCount = 0;
			foreach( cBattleStatus st in m_BattleStatus )
			{
				if( st.checkNegativeStatus() && st.getBattleStatusType() == eBattleStatusType.Parameter )
				{
					++negativeCount;
				}
			}
			return negativeCount;
		}

		// 解除できないものは除いて、状態異常状態をクリアする
		public bool clearBattleStatusNegative()
		{
			// Removal here is decided by checkNegativeStatus alone; Data.ResistClear is not
			// consulted. Returns true if at least one entry was removed.
			int i = 0;
			bool valueReturn = false;
			while( i<m_BattleStatus.Count )
			{
				if( ((cBattleStatus)m_BattleStatus[i]).checkNegativeStatus() )
				{
					m_BattleStatus.RemoveAt(i);
					valueReturn = true;
				}
				else i++;
			}
			return valueReturn;
		}


		// 指定の状態異常状態をクリアする
		public bool clearBattleStatus( eBattleStatus id, string name = "" )
		{
			int i = 0;
			bool valueReturn = false;
			while( i<m_BattleStatus.Count )
			{
				// 状態IDが等しく、状態の名称が空か同じであれば
				if( ((cBattleStatus)m_BattleStatus[i]).ID == id )
				{
					// An empty name matches every entry with the ID; otherwise both ID and name
					// must match.
					if( name == string.Empty || name == ((cBattleStatus)m_BattleStatus[i]).Name )
					{
						m_BattleStatus.RemoveAt(i);
						valueReturn = true;
					}
					// 状態IDが等しいが名称が違う場合はスルー
					else i++;
				}
				else i++;
			}
			return valueReturn;
		}

		// 状態を条件に沿って解除する
		private void clearBattleStatusConditionally( bool notKeepKunoichiSkill, bool notKeepPassiveStatus )
		{
			// With notKeepKunoichiSkill false, entries with KunoichiSkillFlag stay; with
			// notKeepPassiveStatus false, entries with ActiveTurn of 0 or less stay; all others
			// are removed.
			int i = 0;
			while( i<m_BattleStatus.Count )
			{
				// 解除条件として、くの一スキル耐性をもつ効果で、くの一スキルが耐性あり
				if( !notKeepKunoichiSkill && ((cBattleStatus)m_BattleStatus[i]).KunoichiSkillFlag )
				{
					++i;
					continue;
				}

				// 解除条件としてパッシブ耐性がある効果で、パッシブ
				if( !notKeepPassiveStatus && ((cBattleStatus)m_BattleStatus[i]).ActiveTurn <= 0 )
				{
					++i;
					continue;
				}

				// 残る条件でなければ、処理続行
				m_BattleStatus.RemoveAt(i);
			}
		}

		// 混乱状態解除問わず解除
		public bool clearBattleStatusConfuse()
		{
			return clearBattleStatus( eBattleStatus.Confuse, string.Empty );
		}
		// 防御状態解除の問わず解除
		public bool clearBattleStatusGuard()
		{
			return clearBattleStatus( eBattleStatus.Guard, string.Empty );
		}

		// 物理与ダメージ
		public float getBattleStatusPhysicalDamageRate()
		{
			// Up, Down and the general Damage_Up factors are multiplied, so a 150 Up and an 80
			// Down give 1.2 before Damage_Up.
			float returnValue = 1.0f;

			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.PhysicalDamage_Up );
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.PhysicalDamage_Down );
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.Damage_Up );

			checkBoostLimit( ref returnValue );
			return returnValue;
		}

		// 魔法与ダメージ
		public float getBattleStatusMagicDamageRate()
		{
			float returnValue = 1.0f;

			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.MagicDamage_Up );
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.MagicDamage_Down );
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.Damage_Up );

			checkBoostLimit( ref returnValue );
			return returnValue;
		}


		// 耐性攻撃の攻撃補正取得
		public float getBattleStatusElementRate( eElement element )
		{
			float returnValue = 1.0f;
			eBattleStatus buff = eBattleStatus.None;
			eBattleStatus debuff = eBattleStatus.None;

			// Elements without a case return 1.0 immediately, with no lookup.
			switch( element )
			{
			case eElement.Fire:		buff = eBattleStatus.Fire_Up;		debuff = eBattleStatus.Fire_Down;		break;
			case eElement.Water:	buff = eBattleStatus.Water_Up;		debuff = eBattleStatus.Water_Down;		break;
			case eElement.Thunder:	buff = eBattleStatus.Thunder_Up;	debuff = eBattleStatus.Thunder_Down;	break;
			case eElement.Wind:		buff = eBattleStatus.Wind_Up;		debuff = eBattleStatus.Wind_Down;		break;
			case eElement.Light:	buff = eBattleStatus.Light_Up;		debuff = eBattleStatus.Light_Down;		break;
			case eElement.Dark:		buff = eBattleStatus.Dark_Up;		debuff = eBattleStatus.Dark_Down;		break;
			default: return returnValue;
			}

			returnValue *= getBattleStatusBoostActionRate( buff );
			returnValue *= getBattleStatusBoostActionRate( debuff );

			checkBoostLimit( ref returnValue );
			return returnValue;
		}

		// 耐性攻撃の攻撃被ダメージ取得
		public float getBattleStatusAntiElementRate( eElement element )
		{
			float returnValue = 1.0f;
			eBattleStatus statusID = eBattleStatus.None;

			switch( element )
			{
			case eElement.Fire:		statusID = eBattleStatus.Fire_Reduce;		break;
			case eElement.Water:	statusID = eBattleStatus.Water_Reduce;		break;
			case eElement.Thunder:	statusID = eBattleStatus.Thunder_Reduce;	break;
			case eElement.Wind:		statusID = eBattleStatus.Wind_Reduce;		break;
			case eElement.Light:	statusID = eBattleStatus.Light_Reduce;		break;
			case eElement.Dark:		statusID = eBattleStatus.Dark_Reduce;		break;
			default: return returnValue;
			}

			returnValue *= getBattleStatusBoostActionRate( statusID );

			checkBoostLimit( ref returnValue );
			return returnValue;
		}

		// 回復スキル補正取得
		public float getBattleStatusHealRate()
		{
			float returnValue = 1.0f;
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.BoostHeal );
			checkBoostLimit( ref returnValue );
			return returnValue;
		}

		// 武士スキル補正取得
		public float getBattleStatusSamuraiSkillRate()
		{
			float returnValue = 1.0f;
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.BoostSamuraiSkillRate );
			checkBoostLimit( ref returnValue );
			return returnValue;
		}

		// 状態異常を解除する
        public void ClearBattleStatus( bool notKeepKunoichiSkill = true, bool notKeepPassiveStatus = true )
		{
			// When both flags are true, the whole list is cleared, including entries whose
			// Data.ResistClear is set.
			if( notKeepKunoichiSkill && notKeepPassiveStatus)
			{
				// 全部解除
				m_BattleStatus.Clear();
			}
			else
			{
				// 条件をつけて解除
				clearBattleStatusConditionally( notKeepKunoichiSkill, notKeepPassiveStatus );
			}
		}

		// 状態異常を条件に沿って解除する
		// 解除されれば真を返す
		public bool ClearBattleStatus( eStatusTrend trend, eBattleStatusType type )
		{
			Debug.Log(eTTY.Battle,
				string.Format("ClearBattleStatus: {0}, {1}", trend, type));

			int i = 0;
			bool valueReturn = false;
			while( i<m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[i];

				// 解除不可能属性であれば次へ
				if( st.Data.ResistClear )
				{
					i++;
					continue;
				}

				// 変種が一致しているか
				if( st.getStatusTrend() == trend )
				{
					bool remove = false;

					// 状態種が全てなら全削除
					if( type == eBattleStatusType.All )
					{
						remove = true;
					}
				
					else
						// 状態種と状態の種類が一致しているか
					if( st.getBattleStatusType() == type )
					{
						remove = true;
					}

					// 削除
					if( remove == true )
					{
						Debug.Log(eTTY.Battle, "ClearBattleStatus:" + st.Name );
						m_BattleStatus.RemoveAt(i);
						valueReturn = true;
					}
					// 削除できねえから次へ行く
					else
					{
						i++;
					}
				}
				else i++;
			}

			return valueReturn;
		}


		// ダウン済み状態を更新
		public void updateDown()
		{
			// After this runs, checkDownThisAction stays false until Down is set again from false,
			// or after clearDown.
			m_AlreadyDown = m_Down;
		}

		// ダウン解除
		public void clearDown()
		{
			m_Down = m_AlreadyDown = false;
		}

		// 今ダウンしたかどうか
		public bool checkDownThisAction()
		{
			// True only between Down being set and the next updateDown.
			if( m_Down && !m_AlreadyDown ) return true;
			return false;
		}

		// バフ回数リミット調整
		private static void checkBoostLimit(ref float rate )
		{
			// 2倍以上なら2倍に
			if( rate >= 2.0f ) rate = 2.0f;

			// 0%以下なら0%に
			if( rate <= 0f ) rate = 0f;
		}



		// 良い状態数取得
		public int checkCountBattleStatusPositive()
		{
			// Counts entries for which checkPositiveStatus is true, of any type.
			int positiveCount = 0;
			foreach( cBattleStatus st in m_BattleStatus )
			{
				// 先に数を数えておく
				if( st.checkPositiveStatus() )
				{
					++positiveCount;
				}
			}
			return positiveCount;
		}

		// 状態数取得
		public int checkCountBattleStatusPositiveStatus()
		{
			int positiveCount = 0;
			foreach( cBattleStatus st in m_BattleStatus )
			{
				// 先に数を数えておく
				if( st.checkPositiveStatus() && st.getBattleStatusType() == eBattleStatusType.Status )
				{
					++positiveCount;
				}
			}
			return positiveCount;
		}

		// パラメータ変化状態数取得
		public int checkCountBattleStatusPositiveParameter()
		{
			int positiveCount = 0;
			foreach( cBattleStatus st in m_BattleStatus )
			{
				// 先に数を数えておく
				if( st.checkPositiveStatus() && st.getBattleStatusType() == eBattleStatusType.Parameter )
				{
					++positiveCount;
				}
			}
			return positiveCount;
		}

		// ダウンを回避してターンを終了する
		public bool checkBattleStatusAvoidDown()
		{
			return checkBattleStatus( eBattleStatus.AvoidDown );
		}

		// 物理も魔法もダメージ無効
		public bool checkBattleStatusInvalidDamage()
		{
			return checkBattleStatus( eBattleStatus.InvalidDamage );
		}

		// 物理ダメージ無効
		public bool checkBattleStatusInvalidPhysical()
		{
			return checkBattleStatus( eBattleStatus.InvalidPhysical );
		}

		// 魔法ダメージ無効
		public bool checkBattleStatusInvalidMagic()
		{
			return checkBattleStatus( eBattleStatus.InvalidMagic );
		}

		// 物理ダメージ無効状態判定
		public bool checkInvalidPhysicalDamage()
		{
			if(		checkBattleStatusInvalidDamage() ||
					checkBattleStatusInvalidPhysical() )
			{
				return true;
			}
			return false;
		}

		// 魔法ダメージ無効状態判定
		public bool checkInvalidMagicDamage()
		{
			if(		checkBattleStatusInvalidDamage() ||
					checkBattleStatusInvalidMagic() )
			{
				return true;
			}
			return false;
		}

		// アクション可能状態判定
		// 対人だと死亡時にアクション不可を追加する
		public bool checkEnableSkill( bool isPvp = false )
		{
			// A dead actor is rejected only in PvP; down, incapacitate or confuse blocks skills in
			// every mode, while Ban_Physical and Ban_Magic are not checked here.
			if( isPvp && IsDead ) { return false; }

			if( Down ) { return false; }
			if( checkBattleStatusIncapacitate() ) { return false; }
			if( checkBattleStatusConfuse() ) { return false; }
			return true;
		}

		// スタンとして取得判定
		public bool enableStun()
		{
            // Stun can be applied only to a down actor that is not already stunned.
            return m_Down && !m_Stun;
		}

		// スタン状態を更新してターンを経ると解除
		public void updateStun()
		{
            // Example: Stun set on turn N; that turn's updateStun copies it into AlreadyStun, and
            // the next call sees AlreadyStun and clears stun and down together.
            if (m_AlreadyStun)
			{
				clearStun();
			}
            else if (m_Stun)
			{
				m_AlreadyStun = m_Stun;
			}
		}

		// スタン状態解除
		public void clearStun()
		{
            m_AlreadyStun = m_Stun = false;
			// Clearing stun also clears both down flags, so the actor can act again.
			clearDown();
		}

		// 状態変化耐性所持かどうか
		public virtual bool resistBattleStatus( eBattleStatus id )
		{
			// The base actor resists nothing; derived actors override this.
			return false;
		}

		// 特技ＣＰ減少量の倍率取得
		// 1は100%。1以上か1未満かで判定
		public float getBattleStatusReduceCPRate()
		{
			float returnValue = 1.0f;

			// A Param below 100 shrinks the CP reduction rate and one above 100 grows it, up to
			// 2.0.
			returnValue *= getBattleStatusBoostActionRate( eBattleStatus.ReduceCP );

			checkBoostLimit( ref returnValue );
			return returnValue;
		}

		// ラウンド間に於けるＨＰ回復の割合計測
		// 1＝100％とする
		// 数値は包括的に扱い、誰からの回復かで装飾しない
		public float getReGenerateHPRate()
		{
			// Example: HpRegenerate entries of 10 and 15 give 0.25. The sum is not passed through
			// checkBoostLimit, so it can exceed 2.0 or go negative.
			int regenerateRate = 0;
			foreach( cBattleStatus st in m_BattleStatus )
			{
				if( st.ID == eBattleStatus.HpRegenerate )
				{
					regenerateRate += st.Param;
				}
			}
			float returnValue = regenerateRate * 0.01f;
			return returnValue;

		}

	}
}
