/*
 * Holds the per-step records of a PvP battle. Each cPvpActionQueue entry is either an action, with
 * actor and target slots, result flags, the conditions of up to four player and four rival slots
 * and any support-skill entries, or a turn announcement or start-of-battle skill entry chosen by
 * eQueueType. cSamuraiActionCondition keeps one samurai's before and after HP and hate with the
 * damage, heal and skill results of a step, and its rollback methods reset those results before a
 * recalculation. cPvpSupportSkillQueue names a support skill and whether it affects the actor or
 * the target. The ToString methods build console text, looking names up through ParamManager.
 */
using System.Collections;

namespace Samurai.App.Battle{
	/// <summary>
	/// アクションをする人.
	/// </summary>
	public class cPvpActionQueue{
		/// <summary>
		/// Selects how the entry is read: Action uses the actor and target fields, AnnounceTurn
		/// prints m_Num, and StartBattleSamuraiSkill prints the skills held in the condition
		/// arrays.
		/// </summary>
		public enum eQueueType : int{
			Action = 0,
			AnnounceTurn,
			StartBattleSamuraiSkill
		}

		eQueueType				m_QueueType		= eQueueType.Action;
		eActorSide				m_ActorSide		= eActorSide.Player;
		/// <summary>
		/// -1 means no actor slot, which is what the (type, number) constructor leaves.
		/// </summary>
		int						m_ActorIndex	= -1;
		eActorSide				m_TargetSide	= eActorSide.Player;
		/// <summary>
		/// -1 means no single target: ToString then omits TIndex and skips the per-target
		/// condition.
		/// </summary>
		int						m_TargetIndex	= -1;
		/// <summary>
		/// When true, the long form prints every non-null slot of the target side instead of one.
		/// </summary>
		bool					m_ForAll		= false;
		/// <summary>
		/// Printed only when above zero.
		/// </summary>
		int						m_ActCycle		= 0;
		/// <summary>
		/// In the long form with a Player target, prints the actor's condition under "Counter:" in
		/// place of a slot.
		/// </summary>
		bool					m_Counter		= false;
		int						m_Num			= 0;
		/// <summary>
		/// With None, both string forms leave out the CommandAction field.
		/// </summary>
		Samurai.App.Common.eCommandAction	m_CommandAction	= Samurai.App.Common.eCommandAction.None;
		cSamuraiActionCondition	m_ActorCondition  = null;
		/// <summary>
		/// One slot per party position, 0 to 3; ToString loops over exactly four and indexes by
		/// m_TargetIndex, so a target index other than -1 must stay within that range.
		/// </summary>
		cSamuraiActionCondition	[] m_PlayerCondition = new cSamuraiActionCondition[4];
		cSamuraiActionCondition	[] m_RivalCondition = new cSamuraiActionCondition[4];
		cBattleCalcSpecialAction m_SpecialAction = null;
		bool m_OneMore = false;
		bool m_Stunned = false;
		bool m_Absorption = false;
		bool m_Reflex = false;
		/// <summary>
		/// Holds cPvpSupportSkillQueue entries in order of adding; addPvpSupportSkillQueue drops
		/// null, and ToString also skips null.
		/// </summary>
		ArrayList m_PvpSupportSkillQueueList = new ArrayList();

		public cPvpActionQueue(){
		}

		public cPvpActionQueue( eActorSide side, int index ){
			m_ActorSide = side;
			m_ActorIndex = index;
		}

		/// <summary>
		/// Chains to the side-and-index constructor, then sets the cycle.
		/// </summary>
		public cPvpActionQueue( eActorSide side, int index, int actCycle ) : this( side, index ){
			m_ActCycle = actCycle;
		}

		/// <summary>
		/// Used for non-action entries; actor and target keep their defaults of Player and -1.
		/// </summary>
		public cPvpActionQueue( eQueueType type, int number ){
			m_QueueType = type;
			m_Num = number;
		}

		public eQueueType QueueType		{	get{ return m_QueueType;	} }
		public eActorSide ActorSide
		{
			get{ return m_ActorSide;
			}
			set{ m_ActorSide = value;}
		}
		public int ActorIndex
		{
			get{ return m_ActorIndex;}
			set{ m_ActorIndex = value;
			}
		}
		public eActorSide TargetSide
		{
			get{ return m_TargetSide;}
			set{ m_TargetSide = value;}
		}
		public int TargetIndex
		{
			get{ return m_TargetIndex;}
			set{ m_TargetIndex = value;}
		}
		public bool ForAll
		{
			get{ return m_ForAll;}
			set{ m_ForAll = value;}
		}
		public Samurai.App.Common.eCommandAction CommandAction
		{
			get{ return m_CommandAction;}
			set{ m_CommandAction = value;}
		}
		public int ActCycle
		{
			get{ return m_ActCycle;		}
			set{ m_ActCycle = value;	}
		}

		public bool Counter
		{
			get{ return m_Counter;}
			set{ m_Counter = value;
			}
		}

		/// <summary>
		/// Only set by the (type, number) constructor; AnnounceTurn prints it.
		/// </summary>
		public int Num                  { get{ return m_Num; } }
		public cSamuraiActionCondition ActorCondition{ get{ return m_ActorCondition; } set{ m_ActorCondition = value;} }
		public cSamuraiActionCondition[] PlayerCondition{ get{ return m_PlayerCondition; } }
		public cSamuraiActionCondition[] RivalCondition{ get{ return m_RivalCondition; } }
		public bool ForParty{
			// True when actor and target are on the same side, e.g. a Player actor with a Player
			// target; compares the sides only, not the indices.
			get{
				bool flag = false;
				if( m_ActorSide == m_TargetSide ){
					flag = true;
				}
				return flag;
			}
		}
		public cBattleCalcSpecialAction SpecialAction{ get{ return m_SpecialAction; } set{ m_SpecialAction = value; } }
		public bool OneMore
		{
			get{ return m_OneMore;}
			set{ m_OneMore = value;}
		}
		public bool Stunned
		{
			get{ return m_Stunned;}
			set{ m_Stunned = value;}
		}
        public bool Absorption
        {
            get { return m_Absorption; }
            set { m_Absorption = value; }
        }
        public bool Reflex
        {
            get { return m_Reflex; }
            set { m_Reflex = value; }
        }

		public ArrayList PvpSupportSkillQueueList
		{
			get{ return m_PvpSupportSkillQueueList; }
		}

		public void SetTargetSide( bool flag ){
			// flag true picks the opposing side, false the actor's own: an Enemy actor with flag
			// true targets Player, with false targets Enemy.
			m_TargetSide = (m_ActorSide == eActorSide.Player) ? ((flag) ? eActorSide.Enemy : eActorSide.Player) : ((flag) ? eActorSide.Player : eActorSide.Enemy);
		}

		public bool actorIsPlayer(){
			return ( m_ActorSide == eActorSide.Player ) ? true : false;
		}

		public bool targetIsPlayer(){
			return ( m_TargetSide == eActorSide.Player ) ? true : false;
		}

		public void addPvpSupportSkillQueue( cPvpSupportSkillQueue queue ){
			if( queue == null ) return;
			m_PvpSupportSkillQueueList.Add( queue );
		}

		// コンソールに出力.
		public string ToString(bool shortly){
			string str = string.Empty;
			if( m_QueueType == eQueueType.Action ){
				if( shortly ){
					// Sides print as P or E; any side other than Player prints as E.
					str = string.Format("ASide:{0}",( m_ActorSide == eActorSide.Player ) ? "P" : "E");
					str += string.Format(",AIndex:{0}",m_ActorIndex);
					str += string.Format(",TSide:{0}", ( m_TargetSide == eActorSide.Player) ? "P" : "E");
					if( m_TargetIndex != -1 ){
						str += string.Format(",TIndex:{0}",m_TargetIndex);
					}
					if( m_CommandAction != Samurai.App.Common.eCommandAction.None ){
						str += string.Format(",CommandAction:{0}", m_CommandAction );
					}
					// The name lookup runs even when the action is None; a name is appended only
					// if data comes back.
					Samurai.App.Common.cCommandActionData cad = Samurai.App.cGameManager.GetInstance().ParamManager.getCommandActionData( m_CommandAction );
					if( cad != null ){
						str += string.Format(":{0}", cad.Name );
					}
					if( m_ActCycle > 0 ){
						str += string.Format(",ActCycle:{0}",m_ActCycle);
					}
					if( m_OneMore ){
						str += string.Format(",OneMore");
					}
					if( m_Stunned ){
						str += string.Format(",Stunned");
					}
                    if (m_Absorption)
                    {
                        str += string.Format(",Absorption");
                    }
                    if (m_Reflex)
                    {
                        str += string.Format(",Reflex");
                    }
				}
				else{
					// The long form adds ForAll and, after the flags, the condition text of the
					// affected slots.
					str = string.Format("ASide:{0}",( m_ActorSide == eActorSide.Player ) ? "P" : "E");
					str += string.Format(",AIndex:{0}",m_ActorIndex);
					str += string.Format(",TSide:{0}", ( m_TargetSide == eActorSide.Player) ? "P" : "E");
					if( m_TargetIndex != -1 ){
						str += string.Format(",TIndex:{0}",m_TargetIndex);
					}
					if( m_ActCycle > 0 ){
						str += string.Format(",ActCycle:{0}",m_ActCycle);
					}
					if( ForAll ){
						str += string.Format(",ForAll");
					}
					if( m_CommandAction != Samurai.App.Common.eCommandAction.None ){
						str += string.Format(",CommandAction:{0}", m_CommandAction );
						Samurai.App.Common.cCommandActionData cad = Samurai.App.cGameManager.GetInstance().ParamManager.getCommandActionData( m_CommandAction );
						if( cad != null ){
							str += string.Format(":{0}", cad.Name );
						}
						if( m_ActCycle > 0 ){
							str += string.Format(",ActCycle:{0}",m_ActCycle);
						}
						if( m_OneMore ){
							str += string.Format(",OneMore");
						}
						if( m_Stunned ){
							str += string.Format(",Stunned");
						}
					}
                    if (m_Absorption)
                    {
                        str += string.Format(",Absorption");
                    }
                    if (m_Reflex)
                    {
                        str += string.Format(",Reflex");
                    }

					// For a Player target: all four player slots when ForAll, the actor's
					// condition when Counter, otherwise the targeted slot; a rival target follows
					// the same pattern without the Counter case.
					str += ",";
					if( TargetSide == eActorSide.Player ){
						if( ForAll ){
							for( int i=0; i < 4; i++ ){
								if( m_PlayerCondition[i] == null ) continue;
								str += string.Format( "Player{0}:", i ) + m_PlayerCondition[i].ToString();
							}
						}
						else{
							if( m_Counter ){
								str += string.Format( "Counter:" ) + m_ActorCondition.ToString();								
							}
							else{
								if( m_TargetIndex != -1 && m_PlayerCondition[m_TargetIndex] != null ){
									str += string.Format( "Player{0}:", m_TargetIndex ) + m_PlayerCondition[m_TargetIndex].ToString();
								}
							}
						}
					}
					else{
						if( ForAll ){
							for( int i=0; i < 4; i++ ){
								if( m_RivalCondition[i] == null ) continue;
								str += string.Format( "Rival{0}:", i ) + m_RivalCondition[i].ToString();
							}
						}
						else{
							if( m_TargetIndex != -1 && m_RivalCondition[m_TargetIndex] != null ){
								str += string.Format( "Rival{0}:", m_TargetIndex ) + m_RivalCondition[m_TargetIndex].ToString();
							}
						}
					}
					// Appended whenever set, even if the Counter branch already printed it.
					if( m_ActorCondition != null ){
						str += string.Format( "Actor:" ) + m_ActorCondition.ToString();
					}
				}
				// Both forms end the action text with a period followed by each support-skill
				// entry's text.
				str += ".";
				foreach( cPvpSupportSkillQueue queue in m_PvpSupportSkillQueueList){
					if( queue == null ) continue;
					str += queue.ToString();
				}
			}
			else if( m_QueueType == eQueueType.AnnounceTurn ){
				str += string.Format("AnnounceTurn:{0}",m_Num);
			}
			else if( m_QueueType == eQueueType.StartBattleSamuraiSkill ){
				// Eight slots: 0 to 3 map to player slots, 4 to 7 to rival slots 0 to 3, so i = 6
				// prints as "Rival2:".
				for( int i = 0; i < 8; i++ ){
					string playerOrRival = string.Empty;
					cSamuraiActionCondition condition;
					if( i < 4 ){
						condition = m_PlayerCondition[i];
						playerOrRival = string.Format("Player{0}:", i);
					}
					else{
						int rivalIndex = i - 4;
						condition = m_RivalCondition[rivalIndex];
						playerOrRival = string.Format("Rival{0}:",rivalIndex);
					}
					// Null slots are skipped; a slot with no skills prints nothing.
					if( condition == null ) continue;
					if( condition.SamuraiSkillList.Count > 0 )
					{
						foreach( Samurai.App.Common.eSamuraiSkill skill in condition.SamuraiSkillList ){
							str += playerOrRival;
							Samurai.App.Common.cSamuraiSkillData data = Samurai.App.cGameManager.GetInstance().ParamManager.getSamuraiSkillData( skill );
							str += string.Format( "{0}:{1},", skill, data.Name );
						}
					}
				}
			}
			return str;
		}

		/// <summary>
		/// Declared without override, so it hides object.ToString: only calls made through a
		/// cPvpActionQueue reference reach it, and they give the long form.
		/// </summary>
		public string ToString(){
			return this.ToString(false);
		}

		public string ToStringShortly(){
			return this.ToString(true);
		}
	}

	/// <summary>
	/// 補助スキルによる状態変化のキュー.
	/// </summary>
	public class cPvpSupportSkillQueue
	{
		Samurai.App.Common.eSamuraiSkill m_SamuraiSkill = Samurai.App.Common.eSamuraiSkill.None;
		eActorSide m_ActorSide = eActorSide.Player;
		int m_ActorIndex = -1;
		bool m_IsActorSide = true; // ActorかTarget,true:Actor,false:Target.

		public cPvpSupportSkillQueue( Samurai.App.Common.eSamuraiSkill id, eActorSide actorSide, int actorIndex, bool isActorSide ){
			m_SamuraiSkill = id;
			m_ActorSide = actorSide;
			m_ActorIndex = actorIndex;
			m_IsActorSide = isActorSide;
		}

		public Samurai.App.Common.eSamuraiSkill SamuraiSkill{ get{ return m_SamuraiSkill; } set{ m_SamuraiSkill = value; } }
		public eActorSide ActorSide{ get{ return m_ActorSide; } set{ m_ActorSide = value; } }
		public int ActorIndex{ get{ return m_ActorIndex; } set{ m_ActorIndex = value; } }
		public bool IsActorSide{ get{ return m_IsActorSide; } set{ m_IsActorSide = value; } }

		/// <summary>
		/// Looks the skill up through ParamManager to add its name alongside the id, side, index
		/// and actor-or-target flag.
		/// </summary>
		public override string ToString(){
			string str = "SupportSkill:";
			Samurai.App.Common.cSamuraiSkillData data = Samurai.App.cGameManager.GetInstance().ParamManager.getSamuraiSkillData( m_SamuraiSkill );
			str += string.Format("id:{0},",m_SamuraiSkill);
			str += string.Format("name:{0},",data.Name);
			str += string.Format("ActorSide:{0},",m_ActorSide);
			str += string.Format("ActorIndex:{0},",m_ActorIndex);
			str += string.Format("IsActorSide:{0}.",m_IsActorSide);
			return str;
		}
	}
	

	/// <summary>
	/// 侍アクションで取るべきアクション.
	/// </summary>
	public class cSamuraiActionCondition{
		/// <summary>
		/// Before and after values start equal in the constructors; rollbackDamage copies the
		/// before values back into the after ones.
		/// </summary>
		int m_BeforeHP			= 0;
		int m_AfterHP			= 0;
		int m_BeforeHate		= 0;
		int m_AfterHate			= 0;
		int m_Damage			= 0;
		int m_PoisonDamage		= 0;
		int m_DebilityDamage	= 0;
		int	m_Heal				= 0;
		bool m_Hit				= false;
		bool m_SupportHit		= false;
		bool m_WeaponSupportHit = false;
		bool m_Critical			= false;
		bool m_ElementCritical	= false;
		bool m_Down				= false;
		bool m_Stun				= false;
		bool m_Slip				= false;
		/// <summary>
		/// Skills that fired for this samurai; addSamuraiSkill keeps each at most once.
		/// </summary>
		ArrayList m_SamuraiSkillList = new ArrayList();
		bool m_SupportActivateSkill = false;
		float m_AbsorptionRate = 0f; // 吸収スキルの発動確率.
		int m_Absorption = 0; // 吸収スキルによる回復値.
		float m_ReflexRate = 0.0f; // 反撃スキルの発動確率.
        int m_ReflexDamage = 0; // 反撃スキルによるダメージ.
        float m_ReflexToAbsorptionRate = 0.0f; // 反撃した時の吸収の発動率.
        int m_ReflexToAbsorption = 0; // 反撃した時の吸収スキルによる回復値.
        bool m_ReflexToInvalid = false; // 反撃されて、スキル無効になるかどうか.

		public cSamuraiActionCondition(){
		}

		/// <summary>
		/// Sets both before and after HP to hp, so a fresh condition shows no change.
		/// </summary>
		public cSamuraiActionCondition(int hp) {
			m_BeforeHP = m_AfterHP = hp;
		}

		/// <summary>
		/// Chains to the HP constructor, then sets both hate values to hate.
		/// </summary>
		public cSamuraiActionCondition( int hp, int hate ) : this(hp) {
			m_BeforeHate = m_AfterHate = hate;
		}

		public int BeforeHP{
			get{ return m_BeforeHP; }
			set{ m_BeforeHP = value; }
		}

		public int AfterHP{
			get{ return m_AfterHP; }
			set{ m_AfterHP = value; }
		}

		public int BeforeHate{
			get{ return m_BeforeHate; }
			set{ m_BeforeHate = value; }
		}

		public int AfterHate{
			get{ return m_AfterHate; }
			set{ m_AfterHate = value; }
		}

		public int Damage{
			get{ return m_Damage; }
			set{ m_Damage = value; }
		}
		public int PoisonDamage		{	get{ return m_PoisonDamage;		}	set{ m_PoisonDamage = value;	}	}
		public int DebilityDamage	{	get{ return m_DebilityDamage;	}	set{ m_DebilityDamage = value;	}	}
		public int Heal				{	get{ return m_Heal;				}	set{ m_Heal = value;			}	}

		public bool Hit{
			get{ return m_Hit; }
			set{ m_Hit = value; }
		}

		public bool SupportHit{
			get{ return m_SupportHit; }
			set{ m_SupportHit = value; }
		}

		public bool WeaponSupportHit{
			get{ return m_WeaponSupportHit; }
			set{ m_WeaponSupportHit = value; }
		}

		public bool Critical{
			get{ return m_Critical; }
			set{ m_Critical = value; }
		}

		public bool ElementCritical{
			get{ return m_ElementCritical; }
			set{ m_ElementCritical = value; }
		}

		public bool Down{
			get{ return m_Down; }
			set{ m_Down = value; }
		}

		public bool Stun{
			get{ return m_Stun; }
			set{ m_Stun = value; }
		}

		public bool Slip{
			get{ return m_Slip; }
			set{ m_Slip = value; }
		}

		public ArrayList SamuraiSkillList{ get{ return m_SamuraiSkillList; } }

		public bool SupportActivateSkill{ get{ return m_SupportActivateSkill; } set{ m_SupportActivateSkill = value; } }

		public float AbsorptionRate{ get{ return m_AbsorptionRate; } set{ m_AbsorptionRate = value; } }
		public int Absorption{ get{ return m_Absorption; } set{ m_Absorption = value; } }
        public float ReflexRate { get { return m_ReflexRate; } set { m_ReflexRate = value; } }
        public int ReflexDamage { get { return m_ReflexDamage; } set { m_ReflexDamage = value; } }
        public float ReflexToAbsorptionRate { get { return m_ReflexToAbsorptionRate; } set { m_ReflexToAbsorptionRate = value; } }
        public int ReflexToAbsorption { get { return m_ReflexToAbsorption; } set { m_ReflexToAbsorption = value; } }
        public bool ReflexToInvalid { get { return m_ReflexToInvalid; } set { m_ReflexToInvalid = value; } }

		/// <summary>
		/// 計算された値をすべてクリアする.
		/// </summary>
		public void rollbackDamage( bool recalc = false ){
			m_AfterHP		= m_BeforeHP;
			m_AfterHate		= m_BeforeHate;
			m_Damage		= 0;
			m_Heal			= 0;
			m_SupportHit	= false;
			m_Critical		= false;
			m_ElementCritical = false;
			m_Down			= false;
			m_Stun			= false;
			m_Slip			= false;
			m_AbsorptionRate = 0f;
			m_Absorption	= 0;
			m_ReflexRate	= 0f;
			m_ReflexDamage	= 0;
			m_ReflexToAbsorptionRate = 0f;
			if( !recalc ){
				m_Hit			= false;
			}
		}
		
		/// <summary>
		/// 再計算の直前に呼ぶ.
		/// </summary>
		public void rollbackBeforeRecalc()
		{
			// Same reset, but keeps Hit so the earlier hit outcome survives the recalculation.
			rollbackDamage( true );
		}
		
		/// <summary>
		/// 補助行動の直前で呼ぶ.
		/// </summary>
		public void rollbackSupportAction()
		{
			// Clears only SupportHit; all other results stay.
			m_SupportHit	= false;
		}

		/// <summary>
		/// 侍スキルを重複なしで追加する.
		/// </summary>
		public void addSamuraiSkill( Samurai.App.Common.eSamuraiSkill skill ){
			// Compares by enum value, so adding a skill already in the list leaves a single entry;
			// the scan is linear in the list length.
			foreach( Samurai.App.Common.eSamuraiSkill registered in m_SamuraiSkillList ){
				if( registered == skill ) return;
			}
			m_SamuraiSkillList.Add( skill );
		}
		
		/// <summary>
		/// コンソールに出力.
		/// </summary>
		public override string ToString(){
			// Begins with a comma and closes the flags with a period; callers put a slot label
			// such as "Rival1:" in front.
			string str = string.Format(",HP:{0}",m_AfterHP);
			str += string.Format(",Damage:{0}",m_Damage);
			if( m_Hit ){
				str += string.Format(",Hit");
			} 
			if( m_SupportHit ){
				str += string.Format(",SupportHit");
			}
			if( m_Critical ){
				str += string.Format(",Critical");
			}
			if( m_ElementCritical ){
				str += string.Format(",ElementCritical");
			}
			if( m_Down ){
				str += string.Format(",Down");
			}
			if( m_Stun ){
				str += string.Format(",Stun");
			}
			if( m_Slip ){
				str += string.Format(",Slip");
			}
			str += ".";
			// Each skill is printed, with its name when ParamManager returns data for it.
			foreach( Samurai.App.Common.eSamuraiSkill skill in m_SamuraiSkillList ){
				str += string.Format("SamuraiSkill! {0}",skill);
				Samurai.App.Common.cSamuraiSkillData data = Samurai.App.cGameManager.GetInstance().ParamManager.getSamuraiSkillData( skill );
				if( data != null ){
					str += string.Format(":{0}",data.Name);
				}
			}
			// Zero rates and values are left out, so only effects that occurred appear.
			if( m_AbsorptionRate != 0f ){
				str += string.Format(",AbsorptionRate:{0}",m_AbsorptionRate);
			}
			if( m_Absorption != 0 ){
				str += string.Format(",Absorption:{0}",m_Absorption);
			}
			if( m_ReflexRate != 0f ){
				str += string.Format(",ReflexRate:{0}",m_ReflexRate);
			}
			if( m_ReflexDamage != 0 ){
				str += string.Format(",ReflexDamage:{0}",m_ReflexDamage);
			}
			if( m_ReflexToAbsorptionRate != 0f ){
				str += string.Format(",ReflexToAbsorptionRate:{0}",m_ReflexToAbsorptionRate);
			}
			if( m_ReflexToAbsorption != 0 ){
				str += string.Format(",ReflexToAbsorption:{0}",m_ReflexToAbsorption);
			}
			if( m_ReflexToInvalid ){
				str += string.Format(",ReflexToInvalid");
			}
			return str;
		}
	}
}
