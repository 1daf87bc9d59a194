/*
 * Chooses the automatic battle command and its target for the samurai in the battle calculator's
 * actor slot, and writes the result into the parent calculator's CommandActionData and
 * TargetIndex. A confused or angry samurai takes a forced attack and skips the rest of the
 * planning. Otherwise Think runs a fixed priority chain of CalcThinkAction_ helpers, and the first
 * one that returns true decides the command. A typical helper scans the actor's seven command
 * slots for a usable command of one kind, checks the enemies or allies for a reason to use it, and
 * rolls against a percentage from the battle constants. On success it stores the command and
 * passes an ordered list of eActionTarget preferences to CalcThinkAction_Target, which fills in
 * TargetIndex. After the chain, Think maps the chosen command back to the slot index that
 * selectCommandIndex exposes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	///---------------------------------------------------------------------------------------------
	/// <summary>
	///     侍の自動コマンドを決定する.
	///	</summary>
	///---------------------------------------------------------------------------------------------
	public class cBattleCalcSamuraiAutoCommand
	{
		/// <summary>
		/// The parent provides the actor slot, the enemy slots, the boss and PvP flags and the demo
		/// effects. It also receives the chosen command and target index, so every decision in this
		/// class reads from it and writes back into it.
		/// </summary>
		private cBattleCalc m_BattleCalc;									// 親クラス.
		/// <summary>
		/// Slot index from 0 to 6 of the chosen command in the actor's command list. It is -1 when
		/// Think leaves before the mapping step or when no slot holds the chosen command ID. Think
		/// resets it at the start of every call.
		/// </summary>
		private int m_selectCommandIndex = -1;
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		///     コンストラクタ.
		/// </summary>
		///-----------------------------------------------------------------------------------------
		public cBattleCalcSamuraiAutoCommand( cBattleCalc parent )
		{
			// This parent is kept for the object's whole life and supplies all battle state that
			// the helpers read and write.
			m_BattleCalc = parent;
		}

		/// <summary>
		/// Short alias for the parent. The code uses it for ActorIndex, Enemy, TargetIndex,
		/// CommandActionData, BattleDemo and the boss and PvP flags.
		/// </summary>
		private cBattleCalc Calc
		{
			get { return m_BattleCalc; }
		}
		
		/// <summary>
		/// The parameter manager is fetched from the game manager singleton on each access and is
		/// not cached, so each lookup goes through cGameManager.GetInstance().
		/// </summary>
		private cGameParamManager ParamManager
		{
			get { return cGameManager.GetInstance().ParamManager; }
		}
		
		/// <summary>
		/// Battle constants that hold the AI percentages. The integer rolls compare them directly
		/// with a draw from 0 to 99, and the float rolls first scale them by 0.01.
		/// </summary>
		private cBattleConstantsData BC
		{
			get { return ParamManager.BattleConstantsData; }
		}
		
		/// <summary>
		/// The player's deck supplies the actor, the allies scanned for healing and negatives, and
		/// the leader used by the leader target rules.
		/// </summary>
		private Common.cPlayer Player
		{
			get { return ParamManager.Player; }
		}

		///-----------------------------------------------------------------------------------------
		/// <summary>
		///     selectCommandIndex
		///	</summary>
		///-----------------------------------------------------------------------------------------
		public int selectCommandIndex
		{
			// Read this after Think returns. It stays -1 after the confused exit, the angry exit
			// and the physical-ban exits, and when no slot matches the chosen command ID.
			get { return m_selectCommandIndex; }
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		///     Think
		///	</summary>
		///-----------------------------------------------------------------------------------------
		public void Think( bool command )
		{
			//--------------------------------------------------------------------------
			// 自動で使うコマンードを決定する.
			//--------------------------------------------------------------------------
			m_selectCommandIndex = -1;
			//
			cSamurai calcSamurai = Player.Deck.getSamuraiOnReserve( Calc.ActorIndex );
			// my and calcSamurai are two names for the same samurai, and the code below uses both.
			cSamurai my = calcSamurai;
			
			//--------------------------------------------------------------------------
			// 混乱状態だったらヤバい( -_-;)
			//--------------------------------------------------------------------------
			bool flagConfusion = calcSamurai.checkBattleStatusConfuse();
			// A confused samurai skips all planning. It attacks one random living ally other than
			// itself and returns before the slot mapping, so selectCommandIndex stays -1.
			if( flagConfusion == true )
			{
				// The confusion effect plays before the physical-ban check, so it is shown even
				// when the samurai then gets no command.
				Calc.BattleDemo.ConfusionEffectForSamurai( Calc.ActorIndex );
				
				//物理攻撃禁止だったらお終い.
				if( calcSamurai.checkBattleStatusBanPhysical() == true )
				{
					return ;
				}
				
				// とりあえず誰かに攻撃して終わり.
				eCommandAction action = eCommandAction.None;
				
				// The confused action depends only on the equipped weapon type, which
				// cBattleCalcCommon maps to a command action.
				Common.eWeaponType type = calcSamurai.WeaponType;
				action = cBattleCalcCommon.getCommandActionConfuse( type );
				Common.cCommandActionData data = ParamManager.getCommandActionData( action );
				// If no action data exists for that weapon, the confused samurai gets no command
				// from this call, and CommandActionData is left as it was.
				if( data == null )
				{
					//物理攻撃オンリー.
					return ;
				}
				
				// Builds a list of reserve slots 0 to 4 holding an ally that exists, is alive and
				// is not the actor itself. The reference comparison excludes the actor by
				// identity, not by slot number.
				ArrayList list = new ArrayList();
				for( int i = 0; i < 5; i ++ )
				{
					Common.cSamurai targetSamurai = Player.Deck.getSamuraiOnReserve( i );
					if( targetSamurai == null )
					{
						continue;
					}
					if( targetSamurai.IsDead == true )
					{
						continue;
					}
					if( targetSamurai == calcSamurai )
					{
						//自分は対象外.
						continue;
					}
					
					list.Add( i );
				}
				
				// When no other living ally exists, the confused samurai gets no command and no
				// target from this call.
				if( list.Count == 0 )
				{
					return ;
				}
				
				// The ArrayList stores boxed ints, so each entry is cast back to int. With a
				// single candidate, that slot is used without drawing a random number.
				int index = (int)list[ 0 ];
				
				if( (int)list.Count > 1 )
				{
					// Unity's integer Random.Range excludes its upper bound, so each of the Count
					// entries is equally likely. For example, candidates [0, 2, 4] draw an index
					// from 0 to 2.
					index = (int)list[ UnityEngine.Random.Range( 0, list.Count ) ];
				}
				

				// In this branch TargetIndex names a reserve slot in the player's own deck, not an
				// enemy slot.
				Calc.CommandActionData = data;
				Calc.TargetIndex = index;
				

				return ;
			}
			
			
			// 考える.
			bool flagCommand = false;
			
			//--------------------------------------------------------------------------
			// 「怒り」状態だったらヤバい( -_-;)
			//--------------------------------------------------------------------------
			bool flagAngry = false;
			// An angry samurai also bypasses the chain. After the ban check it takes a normal
			// attack at a random living enemy and returns without mapping a slot.
			if( my.checkBattleStatusAngry() == true )
			{
				Calc.BattleDemo.FuryEffectForSamurai( Calc.ActorIndex );
				
				
				//物理攻撃禁止だったらお終い.
				if( calcSamurai.checkBattleStatusBanPhysical() == true )
				{
					return ;
				}
				
				//通常通りに攻撃してそのまま終了する.
				flagAngry = CalcThinkAction_NormalAttackAngry( my );
				// The ban was ruled out just above, and a ban is the helper's only path to false.
				// So the angry branch returns here, leaving selectCommandIndex at -1.
				if( flagAngry == true )
				{
					return ;
				}
			}
			
			//--------------------------------------------------------------------------
			// 優先行動：一人を回復.
			//--------------------------------------------------------------------------
			if( command == true )
			{
				// Each step below runs only while flagCommand is still false, so their order is
				// the priority order. When command is false, only the ungated steps run: the
				// normal down attack, the two wish checks and the four fallbacks.
				if( flagCommand == false )
				{
					// Healing a single ally is tried before any attack is considered.
					flagCommand = CalcThinkAction_HealHP( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// 優先行動：全員回復.
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					// The party-wide heal is tried only after the single heal failed its slot
					// search, its HP check or its roll.
					flagCommand = CalcThinkAction_HealHPAll( my );
				}
			}
			
			
			//--------------------------------------------------------------------------
			// 優先行動通常物理攻撃(ダウン)
			//--------------------------------------------------------------------------
			// 自分が装備している武器を使うだけ.
			if( flagCommand == false )
			{
				// This step is not gated by command. It uses the slot 1 normal attack on an enemy
				// that its element can down.
				flagCommand = CalcThinkAction_NormalDownAttack( my );
			}
			
			//--------------------------------------------------------------------------
			// 優先行動：ダウンを取る( ダウン中の仲間がいたら).
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					// The skill-based down attack picks the cheapest usable non-special command
					// that can down some enemy.
					flagCommand = CalcThinkAction_DownAttack( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// 祈りのかまえダウンチャンス.
			//--------------------------------------------------------------------------
			if( flagCommand == false )
			{
				// Both wish steps are also ungated. Each aims the normal attack at the standing
				// enemy with the best critical rate, but only in the battle situations their
				// checks accept.
				flagCommand = CalcThinkAction_WishDownAttack( my );
			}
			
			//--------------------------------------------------------------------------
			// 祈りのかまえ全体チャンス.
			//--------------------------------------------------------------------------
			if( flagCommand == false )
			{
				flagCommand = CalcThinkAction_WishAllAttack( my );
			}
			
			//--------------------------------------------------------------------------
			// 特技1攻撃(ボス)
			//--------------------------------------------------------------------------
			if( Calc.BossFlag == true || Calc.PvpFlag == true )
			{
				//--------------------------------------------------------------------------
				// 特技2(ボス)
				//--------------------------------------------------------------------------
				if( command == true )
				{
					if( flagCommand == false )
					{
						// In boss and PvP battles the same special-attack logic runs with the Boss
						// rate constants. The second special (slot 5) is tried before the first.
						flagCommand = CalcThinkAction_SpecialAttack2Boss( my );
					}
				}
				
				//--------------------------------------------------------------------------
				//   特技1(ボス)
				//--------------------------------------------------------------------------
				if( command == true )
				{
					if( flagCommand == false )
					{
						flagCommand = CalcThinkAction_SpecialAttackBoss( my );
					}
				}
			}
			else
			{
				//--------------------------------------------------------------------------
				// 特技2
				//--------------------------------------------------------------------------
				if( command == true )
				{
					if( flagCommand == false )
					{
						// In regular battles the second special is tried before the first, using
						// the non-boss rate constants.
						flagCommand = CalcThinkAction_SpecialAttack2( my );
					}
				}
				
				//--------------------------------------------------------------------------
				//   特技1
				//--------------------------------------------------------------------------
				if( command == true )
				{
					if( flagCommand == false )
					{
						flagCommand = CalcThinkAction_SpecialAttack( my );
					}
				}
			}
			
			
			//--------------------------------------------------------------------------
			//   優先行動(ダウン)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					// The skill attacks follow in a fixed order: physical without HP cost, then
					// physical with HP cost, then magic. Each kind tries its down variant before
					// its stun variant.
					flagCommand = CalcThinkAction_PhysicalAttackDown( my );
				}
			}
			
			//--------------------------------------------------------------------------
			//   優先行動(スタン)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_PhysicalAttackStun( my );
				}
			}
			
			//--------------------------------------------------------------------------
			//   優先行動(HP消費→ダウン)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_PhysicalAttackHPCostDown( my );
				}
			}
			
			//--------------------------------------------------------------------------
			//   優先行動(HP消費→スタン)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_PhysicalAttackHPCostStun( my );
				}
			}
			
			//--------------------------------------------------------------------------
			//   優先行動(魔法ダウン)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_MagicAttackDown( my );
				}
			}
			
			//--------------------------------------------------------------------------
			//   優先行動(魔法スタン)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_MagicAttackStun( my );
				}
			}
			
			
			//--------------------------------------------------------------------------
			// テクニック：デバフ回復( パーティー全体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					// The cleansing steps try party-wide commands before single-ally ones. Within
					// each group, a full negative clear comes before a parameter clear, which
					// comes before a status clear.
					flagCommand = CalcThinkAction_ClearNegativeAll( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// テクニック：デメリットパラメーター回復( パーティー全体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_ClearNegativeParameterAll( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// テクニック：デメリット状態回復( パーティー全体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_ClearNegativeStatusAll( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// テクニック：デバフ回復( パーティー1人)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_ClearNegative( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// テクニック：デメリットパラメーター回復( パーティー1人)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_ClearNegativeParameter( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// テクニック：デメリット状態回復( パーティー1人)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_ClearNegativeStatus( my );
				}
			}
			
			
			//--------------------------------------------------------------------------
			// テクニック：バフ回復( 敵全体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					// Removing enemy buffs: all-enemy commands are tried before single-enemy
					// commands.
					flagCommand = CalcThinkAction_ClearPositiveAll( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// テクニック：メリットパラメーター回復( 敵全体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_ClearPositiveParameterAll( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// テクニック：メリット状態回復( 敵全体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_ClearPositiveStatusAll( my );
				}
			}
			
			
			//--------------------------------------------------------------------------
			// テクニック：メリットパラメーター回復( 敵単体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_ClearPositiveParameter( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// テクニック：メリット状態回復( 敵単体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_ClearPositiveStatus( my );
				}
			}
			
			
			//--------------------------------------------------------------------------
			// テクニック：バフ付与( パーティー全体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					// The support order is party buffs first, then enemy debuffs, then the
					// position change.
					flagCommand = CalcThinkAction_SupportPositiveAll( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// テクニック：バフ付与( パーティー1人)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_SupportPositive( my );
				}
			}
			
			
			//--------------------------------------------------------------------------
			// テクニック：デバフ付与( 敵全体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_SupportNegativeAll( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// テクニック：デバフ付与( 敵単体)
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_SupportNegative( my );
				}
			}
			
			
			//--------------------------------------------------------------------------
			// テクニック :ポジションチェンジ
			//--------------------------------------------------------------------------
			if( command == true )
			{
				if( flagCommand == false )
				{
					flagCommand = CalcThinkAction_SpecialMove( my );
				}
			}
			
			//--------------------------------------------------------------------------
			// 保険:通常物理攻撃1(ダウン)
			//--------------------------------------------------------------------------
			// 自分が装備している武器を使うだけ.
			if( flagCommand == false )
			{
				// The fallbacks start here. The chain tries to hit a downed enemy, then a stunned
				// one, then any damageable one, using the normal attack each time.
				flagCommand = CalcThinkAction_NormalAttackDown( my );
			}
			
			//--------------------------------------------------------------------------
			// 保険:通常物理攻撃2(スタン)
			//--------------------------------------------------------------------------
			// 自分が装備している武器を使うだけ.
			if( flagCommand == false )
			{
				flagCommand = CalcThinkAction_NormalAttackStun( my );
			}
			
			//--------------------------------------------------------------------------
			// 保険:通常物理攻撃3(通常)
			//--------------------------------------------------------------------------
			// 自分が装備している武器を使うだけ.
			if( flagCommand == false )
			{
				flagCommand = CalcThinkAction_NormalAttack( my );
			}
			
			//--------------------------------------------------------------------------
			// 保険:ガード
			//--------------------------------------------------------------------------
			if( flagCommand == false )
			{
				// Guard returns true without any check, so flagCommand is true after this step
				// whatever happened before.
				flagCommand = CalcThinkAction_Guard( my );
			}
			
			// CommandActionData holds the data of whichever step succeeded. A null here, for
			// example when the slot 0 action has no data, leaves selectCommandIndex at -1.
			if( Calc.CommandActionData == null )
			{
				return ;
			}

			// Maps the chosen command ID back to its slot. The loop has no break, so when several
			// slots share the ID the highest slot wins. For example, matches at slots 1 and 4 give
			// 4.
			for( int i = 0; i < 7; i ++ )
			{
				eCommandAction action = my.getCommandAction( i, false  );
				if( action == Calc.CommandActionData.ID )
				{
					m_selectCommandIndex = i;
				}
			}
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_HealHP
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_HealHP( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			// Finds the first slot whose command is a plain single-ally heal, meaning a Heal icon,
			// no added status and PartySingle range. An unusable match is skipped, so a later slot
			// can still qualify.
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				// data is overwritten for every non-null slot, so it names the chosen command only
				// when the loop breaks. The None check below covers the case where the loop ends
				// without a break.
				data = command.Data;
				if( data.Icon == Common.eCommandActionIcon.Heal &&
				   data.AddStatus == eBattleStatus.None &&
				   data.Range == eAttackRange.PartySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			// A single heal is considered only when the deck reports a samurai below half HP.
			if( Player.Deck.checkExistUnderHalfHPSamurai() == false )
			{
				return false;
			}
			
			// The draw is an integer from 0 to 99, and the step passes when the draw is at most
			// the constant. A constant of 30 succeeds on 31 of the 100 values, and a constant of 0
			// still succeeds 1 time in 100.
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIHealHPRate )
			{
				return false;
			}
			
			// The command must be stored before targeting, because CalcThinkAction_Target reads
			// the range and element from Calc.CommandActionData.
			Calc.CommandActionData = data;

			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Targets the living reserve ally with the lowest HP.
			tergetList.Add( eActionTarget.LowestHpParty );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_HealHPAll
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_HealHPAll( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				// Uses the same heal match as the single heal, except that the range must be
				// PartyAll.
				if( data.Icon == Common.eCommandActionIcon.Heal &&
				   data.AddStatus == eBattleStatus.None &&
				   data.Range == eAttackRange.PartyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			// A party heal needs the deck's check against 70 percent HP to pass.
			float rateHP = 0.7f;
			if( Player.Deck.checkUnderHPRate( rateHP ) == false )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIHealHPAllRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;

			List<eActionTarget> tergetList = new List<eActionTarget>();
			// The PartyAll entry only confirms the command's range, so TargetIndex keeps its
			// previous value.
			tergetList.Add( eActionTarget.PartyAll );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}

		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_SpecialAttack2Boss
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_SpecialAttack2Boss( cSamurai actor )
		{
			// Slot 5 holds the second special. Nothing more happens unless the actor reports that
			// command as usable.
			if( actor.checkSpecialCommandUsable() == false )
			{
				// まだ特殊技能が使えない.
				return false;
			}
			
			// The data is fetched directly from the slot 5 action, without the icon scan that the
			// first-special helpers use.
			Common.cCommandActionData data = ParamManager.getCommandActionData( actor.getCommandAction( 5, false  ) );
			
			//敵がこの属性に対してダメージを受けない場合は改めて考慮
			if( checkExistEnemyEnableDamage( data.Element ) == false )
			{
				return false;
			}

			// The chance is the MP rate times the slot's usage rate times the constant as a
			// fraction. For example, MP rate 0.5, usage 0.8 and constant 40 give 0.5 × 0.8 × 0.4 =
			// 0.16, so the draw must be at most 0.16.
			float currentMPRate = actor.getMPRate();
			float usageRate = actor.getUsageSamuraiCommandRate( 5 );
			float targetRate = BC.SamuraiAISpecialAttack2BossRate * 0.01f;
			
			float rate = currentMPRate * usageRate * targetRate;
			
			// Unity's float Random.Range includes both ends. A chance of 1 or more therefore
			// always passes, and a chance of 0 passes only on a draw of exactly 0.
			float randomValue = UnityEngine.Random.Range( 0f, 1f );

			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Single-target specials prefer an enemy that can be downed, then one that can be
			// damaged, then the one with the most HP. All-enemy and party-wide ranges only confirm
			// the range, and Myself picks the actor. Any other range leaves the list empty and
			// TargetIndex unchanged.
			if( data.Range == eAttackRange.EnemySingle )
			{
				tergetList.Add( eActionTarget.EnemyEnableDown );
				tergetList.Add( eActionTarget.EnemyEnableDamage );
				tergetList.Add( eActionTarget.HighestHpEnemy );
			}
			else if( data.Range == eAttackRange.EnemyAll )
			{
				tergetList.Add( eActionTarget.EnemyAll );
			}
			else if( data.Range == eAttackRange.PartyAll )
			{
				tergetList.Add( eActionTarget.PartyAll );
			}
			else if( data.Range == eAttackRange.Myself )
			{
				tergetList.Add( eActionTarget.Myself );
			}
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_SpecialAttackBoss
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_SpecialAttackBoss( cSamurai actor )
		{
			// Returns false when checkSpecialCommand reports true. The second-special helpers use
			// checkSpecialCommandUsable instead.
			if( actor.checkSpecialCommand() == true )
			{
				//まだ特殊技能が使えない.
				return false;
			}
			
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			// Only the first slot with a Typical icon counts. If that command is unusable, or no
			// living enemy takes damage from its element, the helper gives up without looking at
			// later slots.
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.Icon == Common.eCommandActionIcon.Typical )
				{
					//まだ特殊技能が使えない.
					if( actor.checkCommandActionUsable( i ) == false )
					{
						return false;
					}

					//敵がこの属性に対してダメージを受けない場合は改めて考慮
					if( checkExistEnemyEnableDamage( data.Element ) == false )
					{
						return false;
					}
					
					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			
			float currentMPRate = actor.getMPRate();
			// The usage rate always comes from slot 4, whichever slot held the Typical command.
			float usageRate = actor.getUsageSamuraiCommandRate( 4 );
			float targetRate = BC.SamuraiAISpecialAttackBossRate * 0.01f;
			
			float rate = currentMPRate * usageRate * targetRate;
			
			float randomValue = UnityEngine.Random.Range( 0f, 1f );
			
			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			if( data.Range == eAttackRange.EnemySingle )
			{
				tergetList.Add( eActionTarget.EnemyEnableDown );
				tergetList.Add( eActionTarget.EnemyEnableDamage );
				tergetList.Add( eActionTarget.HighestHpEnemy );
			}
			else if( data.Range == eAttackRange.EnemyAll )
			{
				tergetList.Add( eActionTarget.EnemyAll );
			}
			else if( data.Range == eAttackRange.PartyAll )
			{
				tergetList.Add( eActionTarget.PartyAll );
			}
			else if( data.Range == eAttackRange.Myself )
			{
				tergetList.Add( eActionTarget.Myself );
			}
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_SpecialAttack2
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_SpecialAttack2( cSamurai actor )
		{
			// Same flow as the boss variant for the second special, but the roll uses
			// SamuraiAISpecialAttack2Rate.
			if( actor.checkSpecialCommandUsable() == false )
			{
				// まだ特殊技能が使えない.
				return false;
			}
			
			Common.cCommandActionData data = ParamManager.getCommandActionData( actor.getCommandAction( 5, false  ) );
			
			//敵がこの属性に対してダメージを受けない場合は改めて考慮
			if( checkExistEnemyEnableDamage( data.Element ) == false )
			{
				return false;
			}

			float currentMPRate = actor.getMPRate();
			float usageRate = actor.getUsageSamuraiCommandRate( 5 );
			// With a full MP rate of 1 and a usage rate of 1, the chance is just the constant over
			// 100. For example, a constant of 25 gives 0.25.
			float targetRate = BC.SamuraiAISpecialAttack2Rate * 0.01f;
			
			float rate = currentMPRate * usageRate * targetRate;
			
			float randomValue = UnityEngine.Random.Range( 0f, 1f );

			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			if( data.Range == eAttackRange.EnemySingle )
			{
				tergetList.Add( eActionTarget.EnemyEnableDown );
				tergetList.Add( eActionTarget.EnemyEnableDamage );
				tergetList.Add( eActionTarget.HighestHpEnemy );
			}
			else if( data.Range == eAttackRange.EnemyAll )
			{
				tergetList.Add( eActionTarget.EnemyAll );
			}
			else if( data.Range == eAttackRange.PartyAll )
			{
				tergetList.Add( eActionTarget.PartyAll );
			}
			else if( data.Range == eAttackRange.Myself )
			{
				tergetList.Add( eActionTarget.Myself );
			}
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_SpecialAttack
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_SpecialAttack( cSamurai actor )
		{
			// Same flow as the boss first-special helper, but the roll uses
			// SamuraiAISpecialAttackRate.
			if( actor.checkSpecialCommand() == true )
			{
				//まだ特殊技能が使えない.
				return false;
			}
			
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.Icon == Common.eCommandActionIcon.Typical )
				{
					//まだ特殊技能が使えない.
					if( actor.checkCommandActionUsable( i ) == false )
					{
						return false;
					}
					
					//敵がこの属性に対してダメージを受けない場合は改めて考慮
					if( checkExistEnemyEnableDamage( data.Element ) == false )
					{
						return false;
					}
					
					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			
			float currentMPRate = actor.getMPRate();
			float usageRate = actor.getUsageSamuraiCommandRate( 4 );
			float targetRate = BC.SamuraiAISpecialAttackRate * 0.01f;
			
			// Example: MP rate 1.0, usage rate 0.5 and constant 100 give a chance of 0.5, so about
			// half the draws pass.
			float rate = currentMPRate * usageRate * targetRate;
			
			float randomValue = UnityEngine.Random.Range( 0f, 1f );
			
			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			if( data.Range == eAttackRange.EnemySingle )
			{
				tergetList.Add( eActionTarget.EnemyEnableDown );
				tergetList.Add( eActionTarget.EnemyEnableDamage );
				tergetList.Add( eActionTarget.HighestHpEnemy );
			}
			else if( data.Range == eAttackRange.EnemyAll )
			{
				tergetList.Add( eActionTarget.EnemyAll );
			}
			else if( data.Range == eAttackRange.PartyAll )
			{
				tergetList.Add( eActionTarget.PartyAll );
			}
			else if( data.Range == eAttackRange.Myself )
			{
				tergetList.Add( eActionTarget.Myself );
			}
			
			CalcThinkAction_Target( tergetList );
			return true;
		}

		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_NormalDownAttack
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_NormalDownAttack( cSamurai actor )
		{
			//--------------------------------------------------------------------------
				// 物理攻撃禁止だったら通常攻撃表示しない.
			//--------------------------------------------------------------------------
			
			// 通常物理攻撃.
			eCommandAction action = actor.getCommandAction( 1, false );
			// Slot 1 is used as the normal weapon attack. Its data is looked up before the ban
			// check but only used after it.
			Common.cCommandActionData data = ParamManager.getCommandActionData( action );
			
			//物理攻撃禁止だったらお終い.
			if( actor.checkBattleStatusBanPhysical() == true )
			{
				return false;
			}

			
			//敵がこの属性に対してダメージを受けない場合は通常攻撃は無い.
			if( checkExistEnemyEnableDown( data.Element ) == false )
			{
				return false;
			}
			
			
			// Stores a fresh lookup of the same slot 1 action, which the target pass then reads.
			Calc.CommandActionData = ParamManager.getCommandActionData( action );
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Picks a random living enemy that the attack's element can down. The existence check
			// above used the same action's element.
			tergetList.Add(  eActionTarget.EnemyEnableDown );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		///     CalcThinkAction_DownAttack
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_DownAttack( cSamurai actor )
		{
			Common.cCommandActionData commandActionData = null;
			List<Common.cCommandActionData> commandList = new List<Common.cCommandActionData>();
			// Scans slots 2 to 6, which skips guard and the normal attack. It collects usable
			// commands without a Typical or Typical2 icon whose element can down some living
			// enemy.
			for( int i = 2; i < 7; i ++ )
			{
				Common.cSamuraiCommand sc = actor.getCommand( i );
				if( sc == null )
				{
					continue;
				}
				
				commandActionData = sc.Data;
				
				if( commandActionData.Icon == Common.eCommandActionIcon.Typical ||
				   commandActionData.Icon == Common.eCommandActionIcon.Typical2  )
				{
					continue;
				}
				
				if( actor.checkCommandActionUsable( i ) == false )
				{
					continue;
				}
				
				if( checkExistEnemyEnableDown( sc.Data.Element ) == false )
				{
					continue;
				}
				
				// An insertion sort by MP cost, in ascending order. Each command goes before the
				// first entry with strictly higher MP, so ties keep slot order. For example, MP
				// 30, 10 and 20 build [30], then [10, 30], then [10, 20, 30].
				bool flagInsert = false;
				for( int j = 0; j < commandList.Count; j ++ )
				{
					if( commandActionData.MP < commandList[ j ].MP )
					{
						commandList.Insert( j, commandActionData );
						flagInsert = true;
						break;
					}
				}
				
				if( flagInsert == false )
				{
					commandList.Add( commandActionData );
				}
			}
			
			if( commandList.Count == 0 )
			{
				return false;
			}
			
			// 一番低いコマンドを目標.
			commandActionData = commandList[ 0 ];
			
			// The chance is fixed and not scaled by MP. A constant of 25 passes when the draw is
			// at most 0.25.
			float targetRate = BC.SamuraiAIDownAttackRate * 0.01f;

			float rate = targetRate;
			
			float randomValue = UnityEngine.Random.Range( 0f, 1f );
			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = commandActionData;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// For all-enemy commands, EnemyAll ends targeting. Single-target commands fall through
			// to a random enemy that can be downed.
			tergetList.Add( eActionTarget.EnemyAll );
			tergetList.Add( eActionTarget.EnemyEnableDown );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_WishDownAttack
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_WishDownAttack( cSamurai actor )
		{
			// 祈りの構え時に使うコマンドGET.
			eCommandAction action = actor.getCommandAction( 1, false );

			
			//--------------------------------------------------------------------------
			// 物理攻撃禁止だったら通常攻撃表示しない.
			//--------------------------------------------------------------------------
			//物理攻撃禁止だったらお終い.
			if( actor.checkBattleStatusBanPhysical() == true )
			{
				return false;
			}
			
			//倒しきれない＆敵が通常ダメージ受けない場合は改めて考慮
			if( checkExistEnemyDownAndEnableDamage( actor ) == false )
			{
				return false;
			}
			
			// The normal attack is reached only when the down check passed. That check needs an
			// enemy already down and at least one won critical roll on a standing enemy.
			Calc.CommandActionData = ParamManager.getCommandActionData( action );
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Aims at the standing, damageable enemy with the highest critical rate.
			tergetList.Add( eActionTarget.EnemyEnableDamageStanding );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_WishAllAttack
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_WishAllAttack( cSamurai actor )
		{
			// 祈りの構え時に使うコマンードGET.
			eCommandAction action = actor.getCommandAction( 1, false );

			
			//--------------------------------------------------------------------------
			// 物理攻撃禁止だったら通常攻撃表示しない.
			//--------------------------------------------------------------------------
			//物理攻撃禁止だったらお終い.
			if( actor.checkBattleStatusBanPhysical() == true )
			{
				return false;
			}
				
			//倒しきれない＆敵が通常ダメージ受けない場合は改めて考慮
			if( checkExistEnemyDownAndEnableDamageOne() == false )
			{
				return false;
			}
			
			// Reached only when exactly one living enemy is still standing and damageable and at
			// least one other enemy is down.
			Calc.CommandActionData = ParamManager.getCommandActionData( action );
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.EnemyEnableDamageStanding );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_PhysicalAttackDown
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_PhysicalAttackDown( cSamurai actor )
		{
			Common.cCommandActionData commandActionData = null;
			List<Common.cCommandActionData> commandList = new List<Common.cCommandActionData>();
			// Collects commands in slots 2 to 6 that have the Physical2 icon, cost no HP, are
			// usable, and whose element can damage some living enemy. The filter tests damage, not
			// down.
			for( int i = 2; i < 7; i ++ )
			{
				Common.cSamuraiCommand sc = actor.getCommand( i );
				if( sc == null )
				{
					continue;
				}
				
				commandActionData = sc.Data;
				
				if( commandActionData.Icon == Common.eCommandActionIcon.Physical2 )
				{
					if( commandActionData.FlagHP == true )
					{
						continue;
					}
					
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					if( checkExistEnemyEnableDamage( sc.Data.Element ) == false )
					{
						continue;
					}
					
					commandList.Add( commandActionData );
				}
			}
			
			if( commandList.Count == 0 )
			{
				return false;
			}
			
			// Picks one candidate uniformly at random. A single candidate is used without a draw.
			int index = 0;
			if( commandList.Count > 1 )
			{
				index = UnityEngine.Random.Range( 0, commandList.Count );
			}
			commandActionData = commandList[ index ];
			
			float targetRate = BC.SamuraiAIPhysicalAttackDownRate * 0.01f;
			
			// MPに比例する.
			float currentMPRate = actor.getMPRate();
			// The chance scales with the MP rate. For example, MP rate 0.6 and constant 50 give
			// 0.6 × 0.5 = 0.3.
			float rate = currentMPRate * targetRate;
			
			float randomValue = UnityEngine.Random.Range( 0f, 1f );
			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = commandActionData;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// All-enemy commands stop at EnemyAll. Single-target commands prefer an enemy that can
			// be downed and otherwise pick a damageable one.
			tergetList.Add( eActionTarget.EnemyAll );
			tergetList.Add( eActionTarget.EnemyEnableDown );
			tergetList.Add( eActionTarget.EnemyEnableDamage );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_PhysicalAttackStun
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_PhysicalAttackStun( cSamurai actor )
		{
			Common.cCommandActionData commandActionData = null;
			List<Common.cCommandActionData> commandList = new List<Common.cCommandActionData>();
			// Uses the same candidate rule as the physical down variant, except that the element
			// must be able to stun some living enemy.
			for( int i = 2; i < 7; i ++ )
			{
				Common.cSamuraiCommand sc = actor.getCommand( i );
				if( sc == null )
				{
					continue;
				}
				
				commandActionData = sc.Data;
				
				if( commandActionData.Icon == Common.eCommandActionIcon.Physical2 )
				{
					if( commandActionData.FlagHP == true )
					{
						continue;
					}
					
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					if( checkExistEnemyEnableStun( sc.Data.Element ) == false )
					{
						continue;
					}
					
					commandList.Add( commandActionData );
				}
			}
			
			if( commandList.Count == 0 )
			{
				return false;
			}
			
			int index = 0;
			if( commandList.Count > 1 )
			{
				index = UnityEngine.Random.Range( 0, commandList.Count );
			}
			commandActionData = commandList[ index ];
			
			float targetRate = BC.SamuraiAIPhysicalAttackStunRate * 0.01f;
			
			// MPに比例する.
			float currentMPRate = actor.getMPRate();
			float rate = currentMPRate * targetRate;
			
			float randomValue = UnityEngine.Random.Range( 0f, 1f );
			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = commandActionData;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.EnemyAll );
			// Single-target commands go to a random stunnable enemy. If there is none, the list
			// ends and TargetIndex keeps its previous value.
			tergetList.Add( eActionTarget.EnemyEnableStun );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_PhysicalAttackHPCostDown
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_PhysicalAttackHPCostDown( cSamurai actor )
		{
			Common.cCommandActionData commandActionData = null;
			List<Common.cCommandActionData> commandList = new List<Common.cCommandActionData>();
			// Only Physical2 commands with FlagHP set qualify here, the opposite of the no-cost
			// filter.
			for( int i = 2; i < 7; i ++ )
			{
				Common.cSamuraiCommand sc = actor.getCommand( i );
				if( sc == null )
				{
					continue;
				}
				
				commandActionData = sc.Data;
				
				if( commandActionData.Icon == Common.eCommandActionIcon.Physical2 )
				{
					if( commandActionData.FlagHP == false )
					{
						continue;
					}
					
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					if( checkExistEnemyEnableDamage( sc.Data.Element ) == false )
					{
						continue;
					}
					
					commandList.Add( commandActionData );
				}
			}
			
			if( commandList.Count == 0 )
			{
				return false;
			}
			
			int index = 0;
			if( commandList.Count > 1 )
			{
				index = UnityEngine.Random.Range( 0, commandList.Count );
			}
			commandActionData = commandList[ index ];
			
			float targetRate = BC.SamuraiAIPhysicalAttackHPCostDownRate * 0.01f;
			
			// HPに比例する.
			float currentHPRate = actor.getHPRate();
			// The chance scales with the current HP rate instead of MP. For example, HP rate 0.4
			// and constant 50 give 0.2, so a low HP rate makes these HP-cost skills less likely.
			float rate = currentHPRate * targetRate;

			float randomValue = UnityEngine.Random.Range( 0f, 1f );
			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = commandActionData;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.EnemyAll );
			tergetList.Add( eActionTarget.EnemyEnableDown );
			tergetList.Add( eActionTarget.EnemyEnableDamage );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_PhysicalAttackHPCostStun
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_PhysicalAttackHPCostStun( cSamurai actor )
		{
			Common.cCommandActionData commandActionData = null;
			List<Common.cCommandActionData> commandList = new List<Common.cCommandActionData>();
			// Physical2 commands with FlagHP set, usable, whose element can stun some living
			// enemy.
			for( int i = 2; i < 7; i ++ )
			{
				Common.cSamuraiCommand sc = actor.getCommand( i );
				if( sc == null )
				{
					continue;
				}
				
				commandActionData = sc.Data;
				
				if( commandActionData.Icon == Common.eCommandActionIcon.Physical2 )
				{
					if( commandActionData.FlagHP == false )
					{
						continue;
					}
					
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					if( checkExistEnemyEnableStun( sc.Data.Element ) == false )
					{
						continue;
					}
					
					commandList.Add( commandActionData );
				}
			}
			
			if( commandList.Count == 0 )
			{
				return false;
			}
			
			int index = 0;
			if( commandList.Count > 1 )
			{
				index = UnityEngine.Random.Range( 0, commandList.Count );
			}
			commandActionData = commandList[ index ];
			
			float targetRate = BC.SamuraiAIPhysicalAttackHPCostStunRate * 0.01f;
			
			// HPに比例する.
			float currentHPRate = actor.getHPRate();
			// The chance is the HP rate times the constant over 100. For example, a full HP rate
			// of 1 with a constant of 30 gives 0.3.
			float rate = currentHPRate * targetRate;

			float randomValue = UnityEngine.Random.Range( 0f, 1f );
			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = commandActionData;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.EnemyAll );
			tergetList.Add( eActionTarget.EnemyEnableStun );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_MagicAttackDown
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_MagicAttackDown( cSamurai actor )
		{
			Common.cCommandActionData commandActionData = null;
			List<Common.cCommandActionData> commandList = new List<Common.cCommandActionData>();
			// Collects usable Magic-icon commands in slots 2 to 6 whose element can damage some
			// living enemy.
			for( int i = 2; i < 7; i ++ )
			{
				Common.cSamuraiCommand sc = actor.getCommand( i );
				if( sc == null )
				{
					continue;
				}
				
				commandActionData = sc.Data;
				
				if( commandActionData.Icon == Common.eCommandActionIcon.Magic )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					if( checkExistEnemyEnableDamage( sc.Data.Element ) == false )
					{
						continue;
					}
					
					commandList.Add( commandActionData );
				}
			}
			
			if( commandList.Count == 0 )
			{
				return false;
			}
			
			int index = 0;
			if( commandList.Count > 1 )
			{
				index = UnityEngine.Random.Range( 0, commandList.Count );
			}
			commandActionData = commandList[ index ];
			
			float targetRate = BC.SamuraiAIMagicAttackDownRate * 0.01f;
			
			// MPに比例する.
			float currentMPRate = actor.getMPRate();
			// The magic chance scales with the MP rate. For example, MP rate 0.25 and constant 80
			// give 0.2.
			float rate = currentMPRate * targetRate;
			
			float randomValue = UnityEngine.Random.Range( 0f, 1f );
			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = commandActionData;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.EnemyAll );
			tergetList.Add( eActionTarget.EnemyEnableDown );
			// Single-target magic prefers a downable enemy and then a damageable one. All-enemy
			// magic stops at EnemyAll.
			tergetList.Add( eActionTarget.EnemyEnableDamage );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_MagicAttackStun
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_MagicAttackStun( cSamurai actor )
		{
			Common.cCommandActionData commandActionData = null;
			List<Common.cCommandActionData> commandList = new List<Common.cCommandActionData>();
			// Usable Magic-icon commands whose element can stun some living enemy.
			for( int i = 2; i < 7; i ++ )
			{
				Common.cSamuraiCommand sc = actor.getCommand( i );
				if( sc == null )
				{
					continue;
				}
				
				commandActionData = sc.Data;
				
				if( commandActionData.Icon == Common.eCommandActionIcon.Magic )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					if( checkExistEnemyEnableStun( sc.Data.Element ) == false )
					{
						continue;
					}
					
					commandList.Add( commandActionData );
				}
			}
			
			if( commandList.Count == 0 )
			{
				return false;
			}
			
			int index = 0;
			if( commandList.Count > 1 )
			{
				index = UnityEngine.Random.Range( 0, commandList.Count );
			}
			commandActionData = commandList[ index ];
			
			float targetRate = BC.SamuraiAIMagicAttackStunRate * 0.01f;
			
			// MPに比例する.
			float currentMPRate = actor.getMPRate();
			float rate = currentMPRate * targetRate;
			
			float randomValue = UnityEngine.Random.Range( 0f, 1f );
			if( randomValue > rate )
			{
				return false;
			}
			
			Calc.CommandActionData = commandActionData;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.EnemyAll );
			// A stunnable enemy is picked at random. An empty candidate list leaves TargetIndex
			// unchanged.
			tergetList.Add( eActionTarget.EnemyEnableStun );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearNegativeAll
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearNegativeAll( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			// Finds the first usable slot whose command clears all negatives across the whole
			// party.
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearNegativeAll &&
				   data.Range == eAttackRange.PartyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int negativeCount = 0;
			// Sums the negative statuses over every non-null samurai in the deck's Samurai
			// collection. No IsDead filter is applied.
			foreach( Common.cSamurai samu in Player.Deck.Samurai )
			{
				if( samu == null )
				{
					continue;
				}
				
				negativeCount += samu.checkCountBattleStatusNegative();
			}
			
			// The party-wide clear needs a total of at least 10. For example, five samurai with
			// two negatives each reach exactly 10.
			if( negativeCount < 10 )
			{
				return false;
			}
			
			// Same integer roll as the heals: the step passes when a draw from 0 to 99 is at most
			// SamuraiAIClearNegativeAllRate.
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIClearNegativeAllRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.PartyAll );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearNegativeParameterAll
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearNegativeParameterAll( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearNegativeParameter &&
				   data.Range == eAttackRange.PartyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			// Gathers both the general negative total and the negative-parameter total across the
			// deck.
			int negativeCount = 0;
			int negativeParameterCount = 0;
			foreach( Common.cSamurai samu in Player.Deck.Samurai )
			{
				if( samu == null )
				{
					continue;
				}
				
				negativeCount += samu.checkCountBattleStatusNegative();
				negativeParameterCount += samu.checkCountBattleStatusNegativeParameter();
			}
			
			// Needs at least 5 negatives overall and at least one negative parameter. For example,
			// 6 negatives that are all statuses, with no parameter, fail the second test.
			if( negativeCount < 5 )
			{
				return false;
			}
			
			if( negativeParameterCount < 1 )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIClearNegativeParameterAllRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.PartyAll );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearNegativeStatusAll
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearNegativeStatusAll( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearNegativeStatus &&
				   data.Range == eAttackRange.PartyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			// Gathers the general negative total and the negative-parameter total across the deck.
			int negativeCount = 0;
			int negativeParameterCount = 0;
			foreach( Common.cSamurai samu in Player.Deck.Samurai )
			{
				if( samu == null )
				{
					continue;
				}
				
				negativeCount += samu.checkCountBattleStatusNegative();
				negativeParameterCount += samu.checkCountBattleStatusNegativeParameter();
			}
			
			// The same two thresholds apply: at least 5 negatives and at least 1 negative
			// parameter.
			if( negativeCount < 5 )
			{
				return false;
			}
			
			if( negativeParameterCount < 1 )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIClearNegativeStatusAllRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.PartyAll );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearNegative
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearNegative( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			// Matches a ClearNegativeAll command whose range is PartySingle.
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearNegativeAll &&
				   data.Range == eAttackRange.PartySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int negativeCount = 0;
			foreach( Common.cSamurai samu in Player.Deck.Samurai )
			{
				if( samu == null )
				{
					continue;
				}
				
				negativeCount += samu.checkCountBattleStatusNegative();
			}
			
			// A single negative anywhere in the deck is enough for the single-ally clear.
			if( negativeCount < 1 )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			// The roll uses the same ClearNegativeAll constant as the party-wide version.
			if( rate > BC.SamuraiAIClearNegativeAllRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Prefers the leader if it is alive and has a negative. Otherwise it picks a random
			// living ally that has one.
			tergetList.Add( eActionTarget.PartyNegativeLeader );
			tergetList.Add( eActionTarget.PartyNegativeRandom );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearNegativeParameter
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearNegativeParameter( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			// Matches a single-ally command that clears negative parameters.
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearNegativeParameter &&
				   data.Range == eAttackRange.PartySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int negativeCount = 0;
			foreach( Common.cSamurai samu in Player.Deck.Samurai )
			{
				if( samu == null )
				{
					continue;
				}
				
				// Only negative parameters are counted here, and one is enough.
				negativeCount += samu.checkCountBattleStatusNegativeParameter();
			}
			
			if( negativeCount < 1 )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIClearNegativeParameterRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Prefers the leader if it has a negative parameter, and otherwise picks a random
			// living ally that has one.
			tergetList.Add( eActionTarget.PartyNegativeParameterLeader );
			tergetList.Add( eActionTarget.PartyNegativeParameterRandom );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearNegativeStatus
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearNegativeStatus( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			// Matches a single-ally command that clears negative statuses.
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearNegativeStatus &&
				   data.Range == eAttackRange.PartySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int negativeCount = 0;
			foreach( Common.cSamurai samu in Player.Deck.Samurai )
			{
				if( samu == null )
				{
					continue;
				}
				
				// Only negative statuses are counted, and one is enough.
				negativeCount += samu.checkCountBattleStatusNegativeStatus();
			}
			
			if( negativeCount < 1 )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIClearNegativeStatusRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Prefers the leader if it has a negative status, and otherwise picks a random living
			// ally that has one.
			tergetList.Add( eActionTarget.PartyNegativeStatusLeader );
			tergetList.Add( eActionTarget.PartyNegativeStatusRandom );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearPositiveAll
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearPositiveAll( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			// Finds the first usable command that clears all positives across all enemies.
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearPositiveAll &&
				   data.Range == eAttackRange.EnemyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int positiveCount = 0;
			// Sums the positive statuses over the non-null entries of Calc.Enemy. No IsDead filter
			// is applied.
			foreach( Common.cEnemy enemy in Calc.Enemy )
			{
				if( enemy == null )
				{
					continue;
				}
				
				positiveCount += enemy.checkCountBattleStatusPositive();
			}
			
			// Needs at least 10 positives in total across the enemies, the same threshold as the
			// party-wide negative clear.
			if( positiveCount < 10 )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIClearPositiveAllRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.EnemyAll );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearPositiveParameterAll
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearPositiveParameterAll( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearPositiveParameter &&
				   data.Range == eAttackRange.EnemyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int positiveCount = 0;
			// Gathers both the overall positive total and the positive-parameter total.
			int positiveParameterCount = 0;
			foreach( Common.cEnemy enemy in Calc.Enemy )
			{
				if( enemy == null )
				{
					continue;
				}
				
				positiveCount += enemy.checkCountBattleStatusPositive();
				positiveParameterCount += enemy.checkCountBattleStatusPositiveParameter();
			}
			
			// Needs at least 5 positives overall.
			if( positiveCount < 5 )
			{
				return false;
			}
			
			// At least one of those positives must be a parameter.
			if( positiveParameterCount == 0 )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIClearPositiveParameterAllRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.EnemyAll );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearPositiveStatusAll
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearPositiveStatusAll( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearPositiveStatus &&
				   data.Range == eAttackRange.EnemyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int positiveCount = 0;
			int positiveParameterCount = 0;
			foreach( Common.cEnemy enemy in Calc.Enemy )
			{
				if( enemy == null )
				{
					continue;
				}
				
				positiveCount += enemy.checkCountBattleStatusPositive();
				// Despite its name, positiveParameterCount here holds the positive-status count.
				positiveParameterCount += enemy.checkCountBattleStatusPositiveStatus();
			}
			
			// Needs at least 5 positives overall and at least one positive status.
			if( positiveCount < 5 )
			{
				return false;
			}
			
			if( positiveParameterCount == 0 )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIClearPositiveStatusAllRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			tergetList.Add( eActionTarget.EnemyAll );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearPositiveParameter
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearPositiveParameter( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			// Matches a single-enemy command that clears positive parameters.
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearPositiveParameter &&
				   data.Range == eAttackRange.EnemySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int positiveCount = 0;
			foreach( Common.cEnemy enemy in Calc.Enemy )
			{
				if( enemy == null )
				{
					continue;
				}
				
				positiveCount += enemy.checkCountBattleStatusPositiveParameter();
			}
			
			// A single enemy with a positive parameter is enough.
			if( positiveCount == 0 )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIClearPositiveParameterRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Targets the living enemy with the most HP among those with a positive parameter.
			tergetList.Add( eActionTarget.EnemyPositiveParameterHighestHp );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_ClearPositiveStatus
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_ClearPositiveStatus( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			// Matches a single-enemy command that clears positive statuses.
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				if( data.AddStatus == eBattleStatus.ClearPositiveStatus &&
				   data.Range == eAttackRange.EnemySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}

					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int positiveCount = 0;
			foreach( Common.cEnemy enemy in Calc.Enemy )
			{
				if( enemy == null )
				{
					continue;
				}
				
				positiveCount += enemy.checkCountBattleStatusPositiveStatus();
			}
			
			if( positiveCount == 0 )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAIClearPositiveStatusRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Targets the living enemy with the most HP among those with a positive status.
			tergetList.Add( eActionTarget.EnemyPositiveStatusHighestHp );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_SupportPositiveAll
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_SupportPositiveAll( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				// Matches a Positive-icon command with PartyAll range. This step has no need
				// check, only the roll.
				if( data.Icon == eCommandActionIcon.Positive &&
				   data.Range == eAttackRange.PartyAll )
				{
					//まだ使えない.
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			// The buff is cast purely by chance: the step passes when a draw from 0 to 99 is at
			// most SamuraiAISupportPositiveAllRate.
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAISupportPositiveAllRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// PartyAll only confirms the range, so TargetIndex is not written.
			tergetList.Add( eActionTarget.PartyAll );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_SupportPositive
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_SupportPositive( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				// Matches a Positive-icon command with PartySingle range.
				if( data.Icon == eCommandActionIcon.Positive &&
				   data.Range == eAttackRange.PartySingle )
				{
					//まだ使えない.
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAISupportPositiveRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Targets the leader if it is present and alive, and otherwise a random living ally.
			tergetList.Add( eActionTarget.PartyLeader );
			tergetList.Add( eActionTarget.PartyRandom );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_SupportNegativeAll
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_SupportNegativeAll( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				// Matches a Negative-icon command with EnemyAll range, with no check of the
				// enemies' state.
				if( data.Icon == eCommandActionIcon.Negative &&
				   data.Range == eAttackRange.EnemyAll )
				{
					//まだ使えない.
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAISupportNegativeAllRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// EnemyAll confirms the all-enemy range without writing TargetIndex.
			tergetList.Add( eActionTarget.EnemyAll );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_SupportNegative
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_SupportNegative( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				// Matches a Negative-icon command with EnemySingle range.
				if( data.Icon == eCommandActionIcon.Negative &&
				   data.Range == eAttackRange.EnemySingle )
				{
					//まだ使えない.
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAISupportNegativeRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Debuffs the living enemy with the highest HP.
			tergetList.Add( eActionTarget.HighestHpEnemy );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_SpecialMove
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_SpecialMove( cSamurai actor )
		{
			eCommandAction action = eCommandAction.None;
			Common.cCommandActionData data = null;
			for( int i = 0; i < 7; i ++ )
			{
				Common.cSamuraiCommand command = actor.getCommand( i );
				if( command == null )
				{
					continue;
				}
				
				data = command.Data;
				// Matches the first usable command with a Special icon.
				if( data.Icon == eCommandActionIcon.Special )
				{
					//まだ使えない.
					if( actor.checkCommandActionUsable( i ) == false )
					{
						continue;
					}
					
					action = data.ID;
					break;
				}
			}

			if( action == eCommandAction.None )
			{
				return false;
			}
			
			int rate = UnityEngine.Random.Range( 0, 100 );
			if( rate > BC.SamuraiAISpecialMoveRate )
			{
				return false;
			}
			
			Calc.CommandActionData = data;
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// The position change targets the actor's own slot.
			tergetList.Add( eActionTarget.Myself );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_NormalAttackStun
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_NormalAttackStun( cSamurai actor )
		{
			// 通常物理攻撃.
			eCommandAction action = actor.getCommandAction( 1, false );
			Common.cCommandActionData data = ParamManager.getCommandActionData( action );
			
			
			//--------------------------------------------------------------------------
			// 物理攻撃禁止だったら通常攻撃表示しない.
			//--------------------------------------------------------------------------
			//物理攻撃禁止だったらお終い.
			if( actor.checkBattleStatusBanPhysical() == true )
			{
				return false;
			}
			
			
			//敵がこの属性に対してダメージを受けない場合は通常攻撃は無い.
			if( checkExistEnemyStunnedEnableDamage( data.Element ) == false )
			{
				return false;
			}
			
			
			// Reached only when a living, stunned enemy takes damage from the normal attack's
			// element.
			Calc.CommandActionData = ParamManager.getCommandActionData( action );
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Picks randomly among living, stunned enemies that the element can damage.
			tergetList.Add( eActionTarget.EnemyStunned );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_NormalAttackDown
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_NormalAttackDown( cSamurai actor )
		{
			// 通常物理攻撃.
			eCommandAction action = actor.getCommandAction( 1, false );
			Common.cCommandActionData data = ParamManager.getCommandActionData( action );
			
			
			//--------------------------------------------------------------------------
			// 物理攻撃禁止だったら通常攻撃表示しない.
			//--------------------------------------------------------------------------
			//物理攻撃禁止だったらお終い.
			if( actor.checkBattleStatusBanPhysical() == true )
			{
				return false;
			}
			
			
			//敵がこの属性に対してダメージを受けない場合は通常攻撃は無い.
			if( checkExistEnemyDownedEnableDamage( data.Element ) == false )
			{
				return false;
			}
			
			
			// The precheck skips downed enemies that are also stunned, but the EnemyDowned pass
			// below does not apply that filter. So once the check passes, a downed and stunned
			// enemy can still be drawn.
			Calc.CommandActionData = ParamManager.getCommandActionData( action );
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Picks randomly among living, downed enemies that the element can damage.
			tergetList.Add( eActionTarget.EnemyDowned );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_NormalAttack
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_NormalAttack( cSamurai actor )
		{
			// 通常物理攻撃.
			eCommandAction action = actor.getCommandAction( 1, false );
			Common.cCommandActionData data = ParamManager.getCommandActionData( action );
			
			
			//--------------------------------------------------------------------------
			// 物理攻撃禁止だったら通常攻撃表示しない.
			//--------------------------------------------------------------------------
			//物理攻撃禁止だったらお終い.
			if( actor.checkBattleStatusBanPhysical() == true )
			{
				return false;
			}
			
			
			//敵がこの属性に対してダメージを受けない場合は通常攻撃は無い.
			if( checkExistEnemyEnableDamage( data.Element ) == false )
			{
				return false;
			}
			
			
			// The last attack fallback: the normal attack on a random living enemy that takes
			// damage from its element.
			Calc.CommandActionData = ParamManager.getCommandActionData( action );
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// The check above guarantees that at least one enemy fits this entry.
			tergetList.Add( eActionTarget.EnemyEnableDamage );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_NormalAttackAngry
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_NormalAttackAngry( cSamurai actor )
		{
			// 通常物理攻撃.
			eCommandAction action = actor.getCommandAction( 1, false );
			
			//--------------------------------------------------------------------------
			// 物理攻撃禁止だったら通常攻撃表示しない.
			//--------------------------------------------------------------------------
			//物理攻撃禁止だったらお終い.
			if( actor.checkBattleStatusBanPhysical() == true )
			{
				return false;
			}
			
			// No element or state check is made, so any living enemy may be hit.
			Calc.CommandActionData = ParamManager.getCommandActionData( action );
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Picks a random living enemy from slots 0 to 4.
			tergetList.Add( eActionTarget.EnemyRandom );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_Guard
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool CalcThinkAction_Guard( cSamurai actor )
		{
			// Slot 0 is used as the guard action and is taken with no checks, which is what ends
			// the chain.
			eCommandAction action = actor.getCommandAction( 0, false );

			Calc.CommandActionData = ParamManager.getCommandActionData( action );
			
			List<eActionTarget> tergetList = new List<eActionTarget>();
			// Myself targets the actor's own reserve slot. A missing or dead actor leaves
			// TargetIndex unchanged.
			tergetList.Add( eActionTarget.Myself );
			
			CalcThinkAction_Target( tergetList );
			return true;
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      CalcThinkAction_Target
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private void CalcThinkAction_Target( List<eActionTarget> list )
		{
			// Reads the command the caller just stored, so callers must set Calc.CommandActionData
			// first. Entries are tried in list order, and each branch either writes TargetIndex
			// and breaks or moves on to the next entry. If the list runs out, TargetIndex keeps
			// its previous value.
			Common.cCommandActionData command = Calc.CommandActionData;
			
			foreach( eActionTarget a in list )
			{
				// EnemyAll only confirms an all-enemy command and stops without writing
				// TargetIndex.
				if( a == eActionTarget.EnemyAll )
				{
					// For a single-target command the branch does not break, so the next entry
					// chooses one enemy.
					if( command.Range == eAttackRange.EnemyAll )
					{
						// 相手が単体じゃないのでOK.
						break;
					}
				}
				else if( a == eActionTarget.WeakEnemy )
				{
					// 弱点属性の敵を見つける.
					Samurai.App.Common.eElement el = command.Element;
					
					bool flagTarget = false;
					
					// Collects living enemy slots 0 to 4 that are weak to the command's element
					// and picks one at random. With no weak enemy, the next entry is tried.
					List<int> list2 = new List<int>();
					int target = -1;	// 目標.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}

						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						if( enemy.checkWeakElement( el ) == true )
						{
							list2.Add( i );
						}
					}
					
					if( list2.Count == 0 )
					{
						continue;
					}
					
					if( list2.Count == 1 )
					{
						target = (int)list2[ 0 ];
					}
					else
					{
						target = (int)list2[ UnityEngine.Random.Range( 0, list2.Count ) ];
					}
					
					Calc.TargetIndex = target;
					
					flagTarget = true;
					
					if( flagTarget == true )
					{
						break;
					}
				}
				else if( a == eActionTarget.HighestHpEnemy )
				{
					// 一番HPが多い敵.
					int maxHp = 0;
					// maxHp starts at 0 and the comparison is strict, so ties go to the lower slot
					// and a living enemy with 0 HP is not picked. If nothing qualifies,
					// TargetIndex becomes -1 and the search still stops. For example, HP [300,
					// null, 500, 500] picks slot 2.
					int target = -1;	// 目標.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						if( maxHp < enemy.HP )
						{
							maxHp = enemy.HP;
							target = i;
						}
					}
					
					Calc.TargetIndex = target;
					
					break;
				}
				else if( a == eActionTarget.PartyAll )
				{
					// 相手が単体じゃない.
					if( command.Range != eAttackRange.PartyAll )
					{
						// For any range other than PartyAll, the next entry is tried.
						continue;
					}
					break;
				}
				else if( a == eActionTarget.LowestHpParty )
				{
					// 一番HPが少ない仲間.
					int minHp = -1;
					// minHp of -1 marks that nothing has been picked yet, and the strict
					// comparison keeps the lower slot on ties. For example, HP [120, 80, null, 80,
					// dead] picks slot 1.
					int target = -1;	// 目標.
					for( int i = 0 ; i < 5 ; i++ )
					{
						Common.cSamurai samu = Player.Deck.getSamuraiOnReserve( i );
						if( samu == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( samu.IsDead == true )
						{
							continue ;
						}
						
						if( minHp == -1 || minHp > samu.HP )
						{
							minHp = samu.HP;
							target = i;
						}
					}
					
					Calc.TargetIndex = target;
					
					break;
				}
				else if( a == eActionTarget.PartyLeader )
				{
					// 一番前衛1をゲット.
					Common.cSamurai samu = Player.Deck.getLeaderSamurai();
					// The leader is checked for presence and life, then slot 0 is written as the
					// target index.
					if( samu == null )
					{
						continue;
					}
					
					// 死んでいたら終わり.
					if( samu.IsDead == true )
					{
						continue ;
					}
					
					Calc.TargetIndex = 0;
					
					break;
				}
				else if( a == eActionTarget.EnemyLeader )
				{
					// 一番前衛1をゲット.
					cEnemy enemy = Calc.Enemy[ 0 ];
					// Enemy slot 0 is checked directly as the enemy leader.
					if( enemy == null )
					{
						continue;
					}
					
					// 死んでいたら終わり.
					if( enemy.IsDead == true )
					{
						continue ;
					}
					
					Calc.TargetIndex = 0;
					break;
				}
				else if( a == eActionTarget.PartyRandom )
				{
					// ランダムで対象者を選ぶ.
					List<int> list2 = new List<int>();
					// Collects living reserve slots 0 to 4 and picks one uniformly. Random.Range
					// excludes its maximum, so the index stays below Count.
					for( int i = 0 ; i < 5 ; i++ )
					{
						Common.cSamurai samu = Player.Deck.getSamuraiOnReserve( i );
						if( samu == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( samu.IsDead == true )
						{
							continue ;
						}
						
						list2.Add( i );
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}

					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.PartyRandomWithoutSelf )
				{
					// 自分以外の対象者を選ぶ.
					List<int> list2 = new List<int>();
					// Skips the actor's own slot. With nobody left, the next entry is tried.
					for( int i = 0 ; i < 5 ; i++ )
					{
						Common.cSamurai samu = Player.Deck.getSamuraiOnReserve( i );
						if( samu == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( samu.IsDead == true )
						{
							continue ;
						}
						
						if( Calc.ActorIndex == i )
						{
							continue ;
						}
						
						list2.Add( i );
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}
					else if( list2.Count == 0 )
					{
						//誰もいない.
						continue;
					}

					// With exactly one candidate, index 0 is used without a draw.
					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.EnemyRandom )
				{
					// ランダムで対象者を選ぶ.
					List<int> list2 = new List<int>();
					// Collects living enemy slots 0 to 4 and picks one uniformly.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						list2.Add( i );
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}

					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.PartyNegativeLeader )
				{
					// 一番前衛1をゲット.
					Common.cSamurai samu = Player.Deck.getLeaderSamurai();
					// The leader must be present, alive and carry at least one negative, or the
					// next entry is tried.
					if( samu == null )
					{
						continue;
					}
					
					// 死んでいたら終わり.
					if( samu.IsDead == true )
					{
						continue ;
					}
					
					//デバフ状態を持っているかどうか確認.
					if( samu.checkCountBattleStatusNegative() == 0 )
					{
						continue;
					}
					
					Calc.TargetIndex = 0;
					
					break;
				}
				else if( a == eActionTarget.PartyNegativeRandom )
				{
					// ランダムで対象者を選ぶ.
					List<int> list2 = new List<int>();
					// Collects living allies with at least one negative and picks one uniformly.
					for( int i = 0 ; i < 5 ; i++ )
					{
						Common.cSamurai samu = Player.Deck.getSamuraiOnReserve( i );
						if( samu == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( samu.IsDead == true )
						{
							continue ;
						}
						
						//デバフ状態を持っているかどうか確認.
						if( samu.checkCountBattleStatusNegative() == 0 )
						{
							continue;
						}
						
						list2.Add( i );
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}

					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.PartyNegativeParameterLeader )
				{
					// 一番前衛1をゲット.
					Common.cSamurai samu = Player.Deck.getLeaderSamurai();
					// The leader must be present, alive and carry a negative parameter.
					if( samu == null )
					{
						continue;
					}
					
					// 死んでいたら終わり.
					if( samu.IsDead == true )
					{
						continue ;
					}
					
					//デバフ状態を持っているかどうか確認.
					if( samu.checkCountBattleStatusNegativeParameter() == 0 )
					{
						continue;
					}
					
					Calc.TargetIndex = 0;
					
					break;
				}
				else if( a == eActionTarget.PartyNegativeParameterRandom )
				{
					// ランダムで対象者を選ぶ.
					List<int> list2 = new List<int>();
					// Picks randomly among living allies with a negative parameter.
					for( int i = 0 ; i < 5 ; i++ )
					{
						Common.cSamurai samu = Player.Deck.getSamuraiOnReserve( i );
						if( samu == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( samu.IsDead == true )
						{
							continue ;
						}
						
						//デバフ状態を持っているかどうか確認.
						if( samu.checkCountBattleStatusNegativeParameter() == 0 )
						{
							continue;
						}
						
						list2.Add( i );
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}

					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.PartyNegativeStatusLeader )
				{
					// 一番前衛1をゲット.
					Common.cSamurai samu = Player.Deck.getLeaderSamurai();
					// The leader must be present, alive and carry a negative status.
					if( samu == null )
					{
						continue;
					}
					
					// 死んでいたら終わり.
					if( samu.IsDead == true )
					{
						continue ;
					}
					
					//デバフ状態を持っているかどうか確認.
					if( samu.checkCountBattleStatusNegativeStatus() == 0 )
					{
						continue;
					}
					
					Calc.TargetIndex = 0;
					
					break;
				}
				else if( a == eActionTarget.PartyNegativeStatusRandom )
				{
					// ランダムで対象者を選ぶ.
					List<int> list2 = new List<int>();
					// Picks randomly among living allies with a negative status.
					for( int i = 0 ; i < 5 ; i++ )
					{
						Common.cSamurai samu = Player.Deck.getSamuraiOnReserve( i );
						if( samu == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( samu.IsDead == true )
						{
							continue ;
						}
						
						//デバフ状態を持っているかどうか確認.
						if( samu.checkCountBattleStatusNegativeStatus() == 0 )
						{
							continue;
						}
						
						list2.Add( i );
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}

					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.EnemyPositiveParameterLeader )
				{
					// 一番前衛1をゲット.
					cEnemy enemy = Calc.Enemy[ 0 ];
					// Enemy slot 0 qualifies when it is present, alive and has a positive
					// parameter.
					if( enemy == null )
					{
						continue;
					}
					
					// 死んでいたら終わり.
					if( enemy.IsDead == true )
					{
						continue ;
					}
					
					//バフ状態を持っているかどうか確認.
					if( enemy.checkCountBattleStatusPositiveParameter() == 0 )
					{
						continue;
					}
					
					Calc.TargetIndex = 0;
					break;
				}
				else if( a == eActionTarget.EnemyPositiveParameterRandom )
				{
					// ランダムで対象者を選ぶ.
					List<int> list2 = new List<int>();
					// Picks randomly among living enemies with a positive parameter.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						//バフ状態を持っているかどうか確認.
						if( enemy.checkCountBattleStatusPositiveParameter() == 0 )
						{
							continue;
						}
						
						list2.Add( i );
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}

					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.EnemyPositiveParameterHighestHp )
				{
					// 一番HPが多い敵.
					int maxHp = 0;
					int target = -1;	// 目標.
					// Uses the same highest-HP rule as HighestHpEnemy, restricted to enemies with
					// a positive parameter. The result is -1 if none qualifies.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}

						//バフ状態を持っているかどうか確認.
						if( enemy.checkCountBattleStatusPositiveParameter() == 0 )
						{
							continue;
						}
						
						if( maxHp < enemy.HP )
						{
							maxHp = enemy.HP;
							target = i;
						}
					}
					
					Calc.TargetIndex = target;
					
					break;
				}
				else if( a == eActionTarget.EnemyPositiveStatusLeader )
				{
					// 一番前衛1をゲット.
					cEnemy enemy = Calc.Enemy[ 0 ];
					// Enemy slot 0 qualifies when it is present, alive and has a positive status.
					if( enemy == null )
					{
						continue;
					}
					
					// 死んでいたら終わり.
					if( enemy.IsDead == true )
					{
						continue ;
					}
					
					//バフ状態を持っているかどうか確認.
					if( enemy.checkCountBattleStatusPositiveStatus() == 0 )
					{
						continue;
					}
					
					Calc.TargetIndex = 0;
					break;
				}
				else if( a == eActionTarget.EnemyPositiveStatusRandom )
				{
					// ランダムで対象者を選ぶ.
					List<int> list2 = new List<int>();
					// Picks randomly among living enemies with a positive status.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						//バフ状態を持っているかどうか確認.
						if( enemy.checkCountBattleStatusPositiveStatus() == 0 )
						{
							continue;
						}
						
						list2.Add( i );
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}

					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.EnemyPositiveStatusHighestHp )
				{
					// 一番HPが多い敵.
					int maxHp = 0;
					int target = -1;	// 目標.
					// Uses the highest-HP rule restricted to enemies with a positive status. The
					// result is -1 if none qualifies.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}

						//バフ状態を持っているかどうか確認.
						if( enemy.checkCountBattleStatusPositiveStatus() == 0 )
						{
							continue;
						}
						
						if( maxHp < enemy.HP )
						{
							maxHp = enemy.HP;
							target = i;
						}
					}
					
					Calc.TargetIndex = target;
					
					break;
				}
				else if( a == eActionTarget.Myself )
				{
					// 自分.
					Common.cSamurai samu = Player.Deck.getSamuraiOnReserve( Calc.ActorIndex );
					// The actor is looked up in the reserve by its own index, and a missing or
					// dead actor passes to the next entry.
					if( samu == null )
					{
						continue;
					}
					
					// 死んでいたら終わり.
					if( samu.IsDead == true )
					{
						continue ;
					}
					
					// The actor's own reserve index becomes the target.
					Calc.TargetIndex = Calc.ActorIndex;
					
					break;
				}
				else if( a == eActionTarget.EnemyEnableDamage )
				{
					// ダメージを受ける敵を探す.
					List<int> list2 = new List<int>();
					// Picks randomly among living enemies that the command's element can damage.
					// Every caller that adds this entry has already confirmed such an enemy exists
					// for the same element.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						if( enemy.checkEnableDamage( command.Element ) == false )
						{
							//この属性ではダメージを受けない.
							continue;
						}
	
						list2.Add( i );
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}
					
					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.EnemyEnableDown )
				{
					// ダウンを受ける敵を探す.
					List<int> list2 = new List<int>();
					// Picks randomly among living enemies that the element can down.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						if( enemy.checkEnableDown( command.Element ) == false )
						{
							//この属性ではダウンを受けない.
							continue;
						}
	
						list2.Add( i );
					}
					
					// With no downable enemy, the next entry is tried.
					if( list2.Count == 0 )
					{
						continue;
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}
					
					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.EnemyEnableStun )
				{
					// スタンを受ける敵を探す.
					List<int> list2 = new List<int>();
					// Picks randomly among living enemies that the element can stun. An empty
					// result moves on to the next entry.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						if( enemy.checkEnableStun( command.Element ) == false )
						{
							//この属性ではスタンを受けない.
							continue;
						}
	
						list2.Add( i );
					}
					
					if( list2.Count == 0 )
					{
						continue;
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}
					
					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				
				else if( a == eActionTarget.EnemyDowned )
				{
					// ダウンしている敵を探す.
					List<int> list2 = new List<int>();
					// Picks randomly among living, downed enemies that the element can damage.
					// Stun state is not filtered here.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						//ダウンしている.
						if( enemy.Down == false )
						{
							continue;
						}
						
						if( enemy.checkEnableDamage( command.Element ) == false )
						{
							continue;
						}
	
						list2.Add( i );
					}
					
					if( list2.Count == 0 )
					{
						continue;
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}
					
					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.EnemyStunned )
				{
					// スタンしている敵を探す.
					List<int> list2 = new List<int>();
					// Picks randomly among living, stunned enemies that the element can damage.
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						//スタンしている.
						if( enemy.Stun == false )
						{
							continue;
						}
						
						if( enemy.checkEnableDamage( command.Element ) == false )
						{
							continue;
						}
	
						list2.Add( i );
					}
					
					if( list2.Count == 0 )
					{
						continue;
					}
					
					int target = 0;
					if( list2.Count > 1 )
					{
						target = UnityEngine.Random.Range( 0, list2.Count );
					}
					
					Calc.TargetIndex = list2[ target ];
					
					break;
				}
				else if( a == eActionTarget.EnemyEnableDamageStanding )
				{
					// 倒しきれなくて、ダメージが入る敵の中で一番効率がいい敵を探す.
					List<int> list2 = new List<int>();
					// list2 holds enemy slots and list3 their critical rates. The two lists are
					// kept in step and sorted from high rate to low.
					List<float> list3 = new List<float>();

					// サムライ.
					Common.cSamurai who = Player.Deck.getSamuraiOnReserve( Calc.ActorIndex );
					
					for( int i = 0 ; i < 5 ; i++ )
					{
						cEnemy enemy = Calc.Enemy[ i ];
						if( enemy == null )
						{
							continue;
						}
						
						// 死んでいたら終わり.
						if( enemy.IsDead == true )
						{
							continue ;
						}
						
						//ダウン状態だったら終わり.
						if( enemy.Down == true )
						{
							continue ;
						}
						
						if( enemy.checkEnableDamage( command.Element ) == false )
						{
							continue;
						}
						
						// The critical rate compares the actor's Sp_Atk with the enemy's Sp_Def,
						// and the enemy's stun state is passed in.
						float rate = cBattleCalcCommon.calcCriticalRate( who.Sp_Atk, enemy.Sp_Def, false, enemy.Stun );
						
						bool flagInsert = false;
						
						// Inserts each enemy before the first strictly lower rate, so ties keep
						// slot order. For example, rates 0.2, 0.5 and 0.5 for slots 0, 1 and 2
						// build [0], then [1, 0], then [1, 2, 0], and slot 1 is chosen.
						for( int j = 0; j < list2.Count; j ++ )
						{
							if( rate > list3[ j ] )
							{
								list2.Insert( j, i );
								list3.Insert( j, rate );
								flagInsert = true;
								break;
							}
						}
						
						if( flagInsert == false )
						{
							list2.Add( i );
							list3.Add( rate );
						}
					}
					
					int target = 0;
					// The head of the list is the enemy with the highest critical rate.
					Calc.TargetIndex = list2[ target ];
					
					break;
				}
			}
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//     checkExistEnemyEnableDamage
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool checkExistEnemyEnableDamage( Samurai.App.Common.eElement el )
		{
			//	コマンド効果範囲にダメージが入る敵が存在するかどうか?
			foreach( cEnemy a in Calc.Enemy )
			{
				if( a == null )
				{
					continue;
				}
				
				if( a.IsDead == true )
				{
					continue;
				}
				
				// Returns true at the first living enemy that the element can damage. Null and
				// dead slots are ignored, and a field with no such enemy gives false.
				if( a.checkEnableDamage( el ) == true )
				{
					return true;
				}
			}
			
			return false;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//     checkExistEnemyEnableDown
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool checkExistEnemyEnableDown( Samurai.App.Common.eElement el )
		{
			//	コマンド効果範囲にダウンが入る敵が存在するかどうか?
			foreach( cEnemy a in Calc.Enemy )
			{
				if( a == null )
				{
					continue;
				}
				
				if( a.IsDead == true )
				{
					continue;
				}
				
				// Returns true at the first living enemy that the element can down.
				if( a.checkEnableDown( el ) == true )
				{
					return true;
				}
			}
			
			return false;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//     checkExistEnemyEnableStun
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool checkExistEnemyEnableStun( Samurai.App.Common.eElement el )
		{
			//	コマンド効果範囲にスタンが入る敵が存在するかどうか?
			foreach( cEnemy a in Calc.Enemy )
			{
				if( a == null )
				{
					continue;
				}
				
				if( a.IsDead == true )
				{
					continue;
				}
				
				// Returns true at the first living enemy that the element can stun.
				if( a.checkEnableStun( el ) == true )
				{
					return true;
				}
			}
			
			return false;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//     checkExistEnemyDownedEnableDamage
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool checkExistEnemyDownedEnableDamage( Samurai.App.Common.eElement el )
		{
			//	ダウン中でダメージが入る敵が存在するかどうか?
			foreach( cEnemy a in Calc.Enemy )
			{
				if( a == null )
				{
					continue;
				}
				
				if( a.IsDead == true )
				{
					continue;
				}
				
				if( a.Down == false )
				{
					//いない.
					continue;
				}
				
				if( a.Stun == true )
				{
					//スタン攻撃取った人がいるので、ダウン状態の方へは行かない.
					continue;
				}
				
				// Only a living enemy that is downed, not stunned and damageable by el makes this
				// true.
				if( a.checkEnableDamage( el ) == true )
				{
					return true;
				}
			}
			
			return false;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//     checkExistEnemyStunnedEnableDamage
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool checkExistEnemyStunnedEnableDamage( Samurai.App.Common.eElement el )
		{
			//	スタン中でダメージが入る敵が存在するかどうか?
			foreach( cEnemy a in Calc.Enemy )
			{
				if( a == null )
				{
					continue;
				}
				
				if( a.IsDead == true )
				{
					continue;
				}
				
				if( a.Stun == false )
				{
					//いない.
					continue;
				}
				
				// Only a living, stunned enemy that is damageable by el makes this true.
				if( a.checkEnableDamage( el ) == true )
				{
					return true;
				}
			}
			
			return false;
		}
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		///     checkExistEnemyDownAndEnableDamage
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool checkExistEnemyDownAndEnableDamage( cSamurai samurai )
		{
			// flagDown records any living downed enemy, and flagTarget records a won roll on any
			// standing enemy. The method returns true only when both are set.
			bool flagDown = false;
			bool flagTarget = false;
			
			//	コマンド効果範囲にダウンが入る敵が存在するかどうか?
			foreach( cEnemy a in Calc.Enemy )
			{
				if( a == null )
				{
					continue;
				}
				
				if( a.IsDead == true )
				{
					continue;
				}
				

				// Downed enemies only set flagDown. Only standing enemies go through the damage
				// and critical checks.
				if( a.Down == true )
				{
					flagDown = true;
				}
				

				else if( a.checkEnableDamage( ParamManager.getCommandActionData( samurai.getCommandAction( 1, false ) ).Element ) == true )
				{
					// The critical rate is computed with the stun flag false. A rate of 0 or less
					// rules the enemy out before any roll.
					float rate = cBattleCalcCommon.calcCriticalRate( samurai.Sp_Atk, a.Sp_Def, false, false );
					if( rate <= 0f )
					{
						//クリティカルしない相性はダメ.
						continue;
					}
					
					// The rate is scaled by the constant and compared with a draw from 0 to 100.
					// For example, critical rate 0.3 and constant 50 give 15, so the roll wins
					// when the draw is below 15. Each standing enemy gets its own roll, so more
					// candidates raise the overall chance.
					rate = rate * BC.SamuraiAIWishDownAttackRate;
					
					float randomValue = UnityEngine.Random.Range( 0f, 100f );
					// randomValue - rate < 0 is the same test as randomValue < rate.
					if( randomValue - rate < 0 )
					{
						flagTarget = true;
					}
				}
			}
			
			if( flagDown == true )
			{
				if( flagTarget == true )
				{
					return true;
				}
			}
			
			return false;
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//    checkExistEnemyDownAndEnableDamageOne() 
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private bool checkExistEnemyDownAndEnableDamageOne()
		{
			//	こちらが倒しに行けば、倒しきれる敵がいるかを調査する.
			int numDown = 0;
			// numTarget counts standing damageable enemies, and numDown counts downed ones.
			int numTarget = 0;
			
			//	コマンド効果範囲にダウンが入る敵が存在するかどうか?
			foreach( cEnemy a in Calc.Enemy )
			{
				if( a == null )
				{
					continue;
				}
				
				if( a.IsDead == true )
				{
					continue;
				}
				
				// Downed enemies only add to numDown.
				if( a.Down == true )
				{
					numDown ++;
				}
				else if( a.checkEnableDamage( ParamManager.getCommandActionData( Player.Deck.getSamuraiOnReserve( Calc.ActorIndex ).getCommandAction( 1, false ) ).Element ) == true )
				{
					// A second standing damageable enemy ends the check with false.
					numTarget ++;
					if( numTarget > 1 )
					{
						return false;
					}
				}
				else
				{
					// A living, standing enemy that the normal attack cannot damage also ends the
					// check with false.
					return false;
				}
			}
			
			// For example, [downed, standing damageable, null, dead, downed] gives numDown 2 and
			// numTarget 1, so the result is true. An empty field gives 0 and 0, so the result is
			// false.
			if( numTarget == 1 && numDown > 0 )
			{
				return true;
			}
			
			return false;
		}
		
		
		///-----------------------------------------------------------------------------------------
		/// <summary>
		//      enum eActionTarget
		///	</summary>
		///-----------------------------------------------------------------------------------------
		private enum eActionTarget
		{
			/// <summary>
			/// Confirms an all-enemy command without writing TargetIndex. Single-target commands
			/// fall through to the next entry.
			/// </summary>
			EnemyAll ,				// 相手がみんなダメージ.
			/// <summary>
			/// A random living enemy that is weak to the command's element.
			/// </summary>
			WeakEnemy ,				// 弱点属性の敵.
			HighestHpEnemy ,		// 一番HPが多い敵.
			/// <summary>
			/// Confirms a party-wide command without writing TargetIndex.
			/// </summary>
			PartyAll ,				// 味方がみんな回復する.
			LowestHpParty ,			// 一番HPが少ない味方.
			
			/// <summary>
			/// Writes slot 0 once the leader is present and alive.
			/// </summary>
			PartyLeader,			// 味方の前衛1
			EnemyLeader,			// 敵の前衛1
			PartyRandom ,			// 味方ランダム.
			PartyRandomWithoutSelf,	// 自分以外の味方ランダム.
			EnemyRandom ,			// 敵ランダム.
			
			PartyNegativeLeader,			// デバフを持っている味方の前衛1
			PartyNegativeRandom ,			// デバフを持っている味方ランダム.
			PartyNegativeParameterLeader,	// デメリットパラメータを持っている味方の前衛1
			PartyNegativeParameterRandom ,	// デメリットパラメータを持っている味方ランダム.
			PartyNegativeStatusLeader,		// デメリット状態を持っている味方の前衛1
			PartyNegativeStatusRandom ,		// デメリット状態を持っている味方ランダム.
			
			EnemyPositiveParameterLeader,			// メリットパラメータを持っている敵の前衛1
			EnemyPositiveParameterRandom ,			// メリットパラメータを持っている敵ランダム.
			/// <summary>
			/// The highest HP is taken only among living enemies with a positive parameter.
			/// </summary>
			EnemyPositiveParameterHighestHp,		// HPが最大の敵.
			EnemyPositiveStatusLeader,				// メリット状態を持っている敵の前衛1
			EnemyPositiveStatusRandom ,				// メリット状態を持っている敵ランダム.
			/// <summary>
			/// The highest HP is taken only among living enemies with a positive status.
			/// </summary>
			EnemyPositiveStatusHighestHp,			// HPが最大の敵.
			
			/// <summary>
			/// The actor's own reserve slot, used only if the actor is alive.
			/// </summary>
			Myself ,				// 自分
			
			EnemyEnableDamage ,		// ダメージを受ける敵.
			EnemyEnableDown ,		// ダウンを受ける敵.
			EnemyEnableStun ,		// スタンを受ける敵.
			/// <summary>
			/// Downed enemies that the element can damage. Stun state is not checked.
			/// </summary>
			EnemyDowned ,			// ダウン状態の敵.
			EnemyStunned ,			// スタン状態の敵.
			/// <summary>
			/// The standing, damageable enemy with the highest critical rate against the actor.
			/// </summary>
			EnemyEnableDamageStanding ,	// 立っている敵から選ぶ(クリティカル率で選ぶ).
		};
		
	}		// end of class cBattleCalcSamuraiAutoCommand.
}
