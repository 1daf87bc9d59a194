/*
 * Simulates a whole PvP battle between two decks with no player input, recording every step as
 * action queues in a cPvpDstInfo and setting its Victory flag. The Calc overloads turn their
 * inputs into two cPvpDeck and call CalcBase, which resets both decks, applies leader and
 * battle-start skills, then repeats turns until CheckBattleEnd reports an end. In each turn the
 * samurai act in an agility-based order that FeedbackActorTurn can rearrange mid-turn. For each
 * action, CalcThinkAction picks a command and target from a fixed priority ladder with random
 * gates, CalcAction records outcomes into per-target cSamuraiActionCondition objects, and
 * FeedbackAction then writes those outcomes onto the samurai. The deck and samurai objects are
 * mutated throughout and are passed to initializeParam both before and after the battle.
 */
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Pvp;

namespace Samurai.App.Battle
{
	/// <summary>
	/// Holds no fields; every method is static and works on the decks and queues passed in, plus
	/// UnityEngine.Random and the parameter tables reached through the two properties below.
	/// </summary>
	public static class cBattleCalcPvp
	{
		/// <summary>
		/// Reads the manager from the game-manager singleton on every access rather than caching
		/// it, so it returns whichever manager is current at call time.
		/// </summary>
		private static cGameParamManager ParamManager { get { return cGameManager.GetInstance().ParamManager; } }
		/// <summary>
		/// Shorthand for the battle constants table, which supplies the AI probabilities, damage
		/// multipliers, counter limits and the PvP turn limit used throughout.
		/// </summary>
		private static cBattleConstantsData BC { get { return ParamManager.BattleConstantsData; } }

		/// <summary>
		/// Targeting rules that CalcThinkAction_Target tries in list order. Party-prefixed rules
		/// call SetTargetSide(false) and Enemy-prefixed rules call SetTargetSide(true), but the
		/// deck they search is whichever deck the caller passes in.
		/// </summary>
		private enum eActionTarget
		{
			/// <summary>
			/// Members are only compared for equality in this class, so their numeric values carry
			/// no meaning here.
			/// </summary>
			EnemyAll = 0,
			WeakEnemy,
			HighestHpEnemy,
			PartyAll,
			LowestHpParty,
			PartyLeader,
			EnemyLeader,
			PartyRandom,
			PartyRandomWithoutSelf,
			EnemyRandom,
			PartyNegativeLeader,
			PartyNegativeRandom,
			PartyNegativeParameterLeader,
			PartyNegativeParameterRandom,
			PartyNegativeStatusLeader,
			PartyNegativeStatusRandom,
			EnemyPositiveParameterLeader,
			EnemyPositiveParameterRandom,
			EnemyPositiveParameterHighestHp,
			EnemyPositiveStatusLeader,
			EnemyPositiveStatusRandom,
			EnemyPositiveStatusHighestHp,
			Myself,
			EnemyEnableDamage,
			EnemyEnableDown,
			EnemyEnableStun,
			EnemyDowned,
			EnemyStunned,
		};

		/// <summary>
		/// A null deck on either side returns at once and leaves dstInfo untouched. dstInfo itself
		/// is not checked and must be non-null, because CalcBase calls Clear on it.
		/// </summary>
		public static void Calc( cPvpDeck playerDeck , cPvpDeck rivalDeck , cPvpDstInfo dstInfo )
		{
			if( playerDeck == null ) return;
			if( rivalDeck == null ) return;
			CalcBase( playerDeck , rivalDeck , dstInfo );
		}

		/// <summary>
		/// Copies the first SAMURAI_MAX entries of each array into new decks, so both arrays need
		/// at least that many slots. Null slots are allowed and are skipped later. The samurai
		/// objects themselves are shared with the caller, so the battle changes the caller's
		/// samurai.
		/// </summary>
		public static void Calc( cSamurai[] playerSamuraiArray , cSamurai[] rivalSamuraiArray , cPvpDstInfo dstInfo )
		{
			cPvpDeck playerDeck = new cPvpDeck();
			cPvpDeck rivalDeck = new cPvpDeck();

			for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
			{
				playerDeck.Samurai[i] = playerSamuraiArray[i];
				rivalDeck.Samurai[i]  = rivalSamuraiArray[i];
			}

			Calc( playerDeck , rivalDeck , dstInfo );
		}
		
		/// <summary>
		/// A null srcInfo returns silently. Otherwise its Samurai and Rival arrays go through the
		/// array overload.
		/// </summary>
		public static void Calc( cPvpSrcInfo srcInfo , cPvpDstInfo dstInfo )
		{
			if( srcInfo == null ) return;
			Calc( srcInfo.Samurai , srcInfo.Rival , dstInfo );
		}
		
		/// <summary>
		/// Takes DstInfo out of data, fills it through the nested Calc calls and stores it back.
		/// DstInfo must already hold an instance, since CalcBase clears it before writing.
		/// </summary>
		public static void Calc( cPvPData data )
		{
			if( data == null ) return;
			cPvpDstInfo dstInfo = data.DstInfo;
			Calc( data.SrcInfo , dstInfo );
			data.DstInfo = dstInfo;
		}

		/// <summary>
		/// Turn numbering starts at 1. The loop checks for an end only after turn has been
		/// incremented, so with PvpTurnMax of 30 the check after the 30th turn sees 31 and falls
		/// through to the timeout rules. When someone is wiped out mid-turn, CalcActionLoop returns
		/// early, but the end-of-turn status update and the increment still run before the end
		/// check stops the loop.
		/// </summary>
		private static void CalcBase( cPvpDeck playerDeck , cPvpDeck rivalDeck , cPvpDstInfo dstInfo )
		{
			int turn = 1;
			bool isBattleEnd = false;

			// Resetting before clearing dstInfo ensures that leftover state from an earlier
			// simulation of the same samurai does not leak into this battle.
			playerDeck.initializeParam();
			rivalDeck.initializeParam();

			// Empties any queues and results from an earlier run, so the output holds only this
			// battle.
			dstInfo.Clear();

			// Leader skills are applied once, before any queue exists, so their effects show up in
			// the samurai stats rather than as recorded actions.
			cBattleCalcPvpLeaderSkill.Calc( playerDeck , rivalDeck );

			// The battle-start queue is created with index 0 and is recorded only when
			// CalcStartBattle reports that something happened.
			cPvpActionQueue startBattleQueue = new cPvpActionQueue( cPvpActionQueue.eQueueType.StartBattleSamuraiSkill , 0 );

			if( cBattleCalcPvpSamuraiSkill.CalcStartBattle( playerDeck , rivalDeck , startBattleQueue , turn ) )
			{
				dstInfo.AddQueue( startBattleQueue );
			}

			while( isBattleEnd == false )
			{
				// The order inside a turn matters: the turn announcement and start-turn skills
				// come first, then HP regeneration, then every actor's actions, then the
				// end-of-turn status tick for all samurai on both sides.
				AddTurnQueue( playerDeck , rivalDeck , dstInfo , turn );
				updateBattleStatusTurnBase( playerDeck , rivalDeck );
				CalcActionLoop( playerDeck , rivalDeck , dstInfo , turn );
				playerDeck.UpdateBattleStatusAll( eTimingSkillEffectEnd.EndTurn , null );
				rivalDeck.UpdateBattleStatusAll( eTimingSkillEffectEnd.EndTurn, null );
				
				turn++;
				// turn already holds the next turn's number here, which is why the timeout
				// comparison in CheckBattleEnd uses less-than-or-equal.
				isBattleEnd = CheckBattleEnd( playerDeck , rivalDeck , dstInfo , turn );
			}

			// A second reset after the battle returns the decks to their initial parameters once
			// the result has been written into dstInfo.
			playerDeck.initializeParam();
			rivalDeck.initializeParam();
		}
		
		/// <summary>
		/// The announce queue is always added, even when CalcStartTurn's result is ignored, so
		/// every turn has exactly one announcement entry.
		/// </summary>
		private static void AddTurnQueue( cPvpDeck playerDeck , cPvpDeck rivalDeck , cPvpDstInfo dstInfo , int turn )
		{
			cPvpActionQueue turnQueue = new cPvpActionQueue( cPvpActionQueue.eQueueType.AnnounceTurn , turn );
			cBattleCalcPvpSamuraiSkill.CalcStartTurn( playerDeck , rivalDeck , turnQueue , turn );
			dstInfo.AddQueue( turnQueue );
		}

		/// <summary>
		/// Walks the 2*SAMURAI_MAX turn slots in order. FeedbackActorTurn can rearrange slots after
		/// the current one while the loop runs, so a samurai knocked down this turn can be pushed
		/// later. An actor normally gets one action; each action that sets OneMore raises
		/// actionLimit by one and starts a fresh queue, so extra actions can chain.
		/// </summary>
		private static void CalcActionLoop( cPvpDeck playerDeck , cPvpDeck rivalDeck , cPvpDstInfo dstInfo , int turn )
		{
			int[] actorTurnArray = CalcActorTurnArray( playerDeck , rivalDeck );
			
			for( int i = 0; i < (cPvpDeck.SAMURAI_MAX * 2); i++ )
			{
				int actionCount = 0;
				int actionLimit = 1;
				// CalcBeforeAction runs for every slot, including empty (-1) slots, before the
				// actor is resolved. A queue it returns becomes the first action's queue instead
				// of a freshly built one.
				cPvpActionQueue queue = cBattleCalcPvpSamuraiSkill.CalcBeforeAction( playerDeck , rivalDeck , actorTurnArray , i , turn );
				
				int actorIndex = actorTurnArray[i];
				if( actorIndex == -1 ) continue;
				
				eActorSide actorSide;
				cSamurai actor;
				
				// Slots store global indices: 0..SAMURAI_MAX-1 are player samurai and the rest are
				// rival samurai offset by SAMURAI_MAX. With SAMURAI_MAX of 3, entry 4 becomes
				// rival index 1.
				if( actorIndex < cPvpDeck.SAMURAI_MAX ){
					actorSide = eActorSide.Player;
					actor = playerDeck.getSamurai( actorIndex );
				}
				else{
					actorSide = eActorSide.Enemy;
					actorIndex -= cPvpDeck.SAMURAI_MAX;
					actor = rivalDeck.getSamurai( actorIndex );
				}
				
				while( actionCount < actionLimit )
				{
					// An empty or dead actor ends this slot. It is still passed to
					// UpdateActorStatus below if a queue came from CalcBeforeAction.
					if( actor == null ) break;
					if( actor.IsDead == true ) break;
					// Queues are built lazily so that each extra action gets its own queue.
					// ActorCondition snapshots the actor's HP before the action, which later
					// counter, reflect and poison results start from.
					if( queue == null )
					{
						queue = new cPvpActionQueue( actorSide , actorIndex , actionCount );
						queue.ActorCondition = new cSamuraiActionCondition( actor.HP );
					}
					
					// updateStun advances the stun first. If the samurai is still stunned, a
					// self-targeted no-op command is recorded with Stunned set, and the break
					// forfeits this slot and any pending extra actions. If the stun wore off, the
					// actor acts normally.
					if( actor.Stun == true )
					{
						actor.updateStun();
						
						if( actor.Stun == true )
						{
							queue.Stunned = true;
							
							CalcThinkAction_DisableAction( queue );
							dstInfo.AddQueue( queue );
							
							playerDeck.clearAllOneShotBattleStatus();
							rivalDeck.clearAllOneShotBattleStatus();
							updateBattleStatus(eTimingSkillEffectEnd.EndAction, actor);
							
							break;
						}
					}
					
					// Down, the counter stance (Interrupt) and guard are cleared as the actor
					// starts acting, so each of them lasts until that samurai's next action.
					actor.Down = false;
					actor.Interrupt = null;
					actor.clearBattleStatusGuard();
					cBattleCalcPvpSamuraiSkill.Calc( playerDeck , rivalDeck , queue , eSkillTiming.CheckStatus , turn );
					
					// CalcThinkAction returns false only when the angry branch refuses because
					// physical commands are banned. In that case nothing is recorded, but the
					// end-of-action cleanup still runs.
					if( CalcThinkAction( playerDeck , rivalDeck , queue ) == false )
					{
						playerDeck.clearAllOneShotBattleStatus();
						rivalDeck.clearAllOneShotBattleStatus();
						updateBattleStatus(eTimingSkillEffectEnd.EndAction, actor);
						break;
					}
					
					Debug.Log( eTTY.Battle , string.Format(  "CommandAction:{0},Target:{1},{2}" , queue.CommandAction , queue.TargetSide , queue.TargetIndex ) );
					
					// Skill timings wrap the calculation in a fixed order: CalcAction skills, the
					// calculation itself, ShowDirection skills (a true result triggers a
					// recalculation that reuses the earlier hit decisions), feedback onto samurai,
					// EndAction skills, then turn-order adjustment.
					cBattleCalcPvpSamuraiSkill.Calc( playerDeck , rivalDeck , queue , eSkillTiming.CalcAction , turn );
					CalcAction( playerDeck , rivalDeck , queue , false );
					
					if( cBattleCalcPvpSamuraiSkill.Calc( playerDeck , rivalDeck , queue , eSkillTiming.ShowDirection , turn ) == true )
					{
						ReCalcAction( playerDeck , rivalDeck , queue );
					}
					
					FeedbackAction( playerDeck , rivalDeck , queue );
					
					cBattleCalcPvpSamuraiSkill.Calc( playerDeck , rivalDeck , queue , eSkillTiming.EndAction , turn );
					FeedbackActorTurn(queue, actorTurnArray, i);
					
					// The queue is recorded only after feedback and skills have run, so it carries
					// the final condition values.
					dstInfo.AddQueue( queue );

					// One-shot statuses on both sides are cleared after every action, so they
					// affect only the action in which they were set.
					playerDeck.clearAllOneShotBattleStatus();
					rivalDeck.clearAllOneShotBattleStatus();

					// Only the acting side's deck can gain MP from the action.
					if( queue.ActorSide == eActorSide.Player ){
						addMpSequence(playerDeck, queue);
					}else{
						addMpSequence(rivalDeck, queue);
					}

					updateBattleStatus(eTimingSkillEffectEnd.EndAction, actor);
					
					// Called without a turn argument, so the default 0 makes only the wipe-out
					// rules apply mid-turn. On an end, OneMore is cleared so the recorded queue
					// shows no extra action. The return skips UpdateActorStatus and every
					// remaining slot.
					if( CheckBattleEnd( playerDeck , rivalDeck , dstInfo ) == true )
					{
						if( queue.OneMore ) queue.OneMore = false;
						return;
					}
					
					actionCount++;
					
					// OneMore is set by FeedbackAction when any target was knocked down. A null
					// queue forces a new queue for the extra action.
					if( queue.OneMore == true )
					{
						actionLimit++;
						queue = null;
					}
				}
				
				// After the actor's actions end, end-of-turn effects such as poison apply using
				// the last queue. This also happens after a stunned turn, because that path leaves
				// the queue non-null.
				if( queue != null ) UpdateActorStatus( playerDeck , rivalDeck , queue );
			}
		}

		/// <summary>
		/// Builds the acting order with a selection sort on agility multiplied by a fresh random
		/// factor in [0.95, 1.05], re-rolled for every candidate in every pass. Agility 100 can
		/// land anywhere in 95..105 and agility 98 anywhere in 93.1..102.9, so the slower samurai
		/// can still go first. Ties keep the lower global index, which favours the player side.
		/// </summary>
		private static int[] CalcActorTurnArray( cPvpDeck playerDeck , cPvpDeck rivalDeck )
		{
			int[] actorTurnArray = new int[(cPvpDeck.SAMURAI_MAX * 2)];
			bool[] isChecked = new bool[(cPvpDeck.SAMURAI_MAX * 2)];
			
			for( int i = 0; i < (cPvpDeck.SAMURAI_MAX * 2); i++ )
			{
				// Slots left at -1 stand for no actor; CalcActionLoop and FeedbackActorTurn both
				// treat -1 as empty.
				actorTurnArray[i] = -1;
				isChecked[i] = false;
			}

			for( int i = 0; i < (cPvpDeck.SAMURAI_MAX * 2); i++ )
			{
				int actorCount = 0;
				int maxReal = -1;
				float max = 0f;

				for( int j = 0; j < (cPvpDeck.SAMURAI_MAX * 2); j++ )
				{
					if(isChecked[j] == true) continue;
					
					cSamurai actor = null;
					
					if( j < cPvpDeck.SAMURAI_MAX )
					{
						actor = playerDeck.getSamurai(j);
					}
					else
					{
						int index = j - cPvpDeck.SAMURAI_MAX;
						actor = rivalDeck.getSamurai(index );
					}
					
					if( actor == null ) continue;
					if( actor.IsDead == true ) continue;
					
					float randMax = actor.Agi;
					
					float rand = Random.Range( 0.95f , 1.05f );
					randMax *= rand;
					
					// The first living candidate of a pass is accepted unconditionally so that
					// even an agility of 0 can be placed. Later candidates must beat it strictly.
					if( maxReal == -1 )
					{
						maxReal = j;
						max = randMax;
					}
					else if( randMax > max )
					{
						maxReal = j;
						max = randMax;
					}
					
					actorCount++;
				}
				
				actorTurnArray[i] = maxReal;
				isChecked[maxReal] = true;
				
				// Stops once a pass had at most one candidate left to place, so the remaining
				// slots stay -1.
				if( actorCount <= 1 )break;
			}

			// Builds a comma-separated dump of the order for the battle log only; it has no effect
			// on the simulation.
			string ts = "actorTurnArray:";

			foreach( int index in actorTurnArray ){
				ts += index + ",";
			}

			Debug.Log( eTTY.Battle , ts );

			return actorTurnArray;
		}

		/// <summary>
		/// If both sides are wiped out at once, the player check sets Victory false and the rival
		/// check then overrides it to true, so a simultaneous wipe counts as a player win. Before
		/// the turn limit, only a wipe ends the battle.
		/// </summary>
		private static bool CheckBattleEnd( cPvpDeck playerDeck , cPvpDeck rivalDeck , cPvpDstInfo dstInfo , int turn = 0 )
		{
			bool isEnd = false;
			int pCount = playerDeck.getNumberOfExistSamurai();
			int rCount = rivalDeck.getNumberOfExistSamurai();
			
			if( pCount == 0 )
			{
				isEnd = true;
				dstInfo.Victory = false;
			}
			
			if( rCount == 0 )
			{
				isEnd = true;
				dstInfo.Victory = true;
			}
			
			if( isEnd == true )return true;
			// Past PvpTurnMax, more surviving samurai wins. Equal counts fall through to total HP.
			// For example, at turn 31 with a limit of 30, survivors 2 against 2 and HP 800 against
			// 900 give Victory false.
			if( turn <= BC.PvpTurnMax ) return false;
			
			if( pCount > rCount )
			{
				dstInfo.Victory = true;
				isEnd = true;
			}
			else if( pCount < rCount )
			{
				dstInfo.Victory = false;
				isEnd = true;
			}
			
			if( isEnd == true ) return true;
			
			int pHp = playerDeck.getTotalHpOfExistSamurai();
			int rHp = rivalDeck.getTotalHpOfExistSamurai();
			
			if( pHp > rHp )
			{
				dstInfo.Victory = true;
			}
			else if( pHp < rHp )
			{
				dstInfo.Victory = false;
			}
			else
			{
				dstInfo.Victory = true;
			}
			
			return true;
		}

		/// <summary>
		/// Resolves the actor and the target deck, then fills the queue's PlayerCondition or
		/// RivalCondition array slot by slot. Slots left null mean that samurai was not affected,
		/// and FeedbackAction and FeedbackActorTurn rely on that.
		/// </summary>
		private static void CalcAction( cPvpDeck playerDeck , cPvpDeck rivalDeck , cPvpActionQueue queue , bool recalc = false )
		{
			cSamurai actor;
			
			if( queue.ActorSide == eActorSide.Player )
			{
				actor = playerDeck.getSamurai( queue.ActorIndex );
			}
			else
			{
				actor = rivalDeck.getSamurai( queue.ActorIndex );
			}

			cPvpDeck targetDeck;
			cSamuraiActionCondition[] conditions;

			if( queue.TargetSide == eActorSide.Player ){
				targetDeck = playerDeck;
				conditions = queue.PlayerCondition;
			}else{
				targetDeck = rivalDeck;
				conditions = queue.RivalCondition;
			}
			
			// For all-target commands every living samurai on the target side gets its own
			// condition with an HP snapshot. Empty and dead slots are skipped, so their array
			// entries are not touched.
			if( queue.ForAll )
			{
				for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
				{
					cSamurai target = targetDeck.getSamurai( i );
					if( target == null ) continue;
					if( target.IsDead == true ) continue;
					
					cSamuraiActionCondition condition = null;
					
					// On a recalculation the existing condition objects are reused, so the earlier
					// hit decisions survive into the second pass.
					if( recalc == false )
					{
						condition = new cSamuraiActionCondition( target.HP );
					}
					else
					{
						condition = conditions[i];
					}
					
					CalcAction( actor , target , queue , condition , recalc );
					conditions[i] = condition;
				}
			}
			else
			{
				// Single-target commands use queue.TargetIndex directly as the slot in the target
				// deck.
				cSamurai target = targetDeck.getSamurai( queue.TargetIndex );
				
				cSamuraiActionCondition condition = null;
				
				if( recalc == false )
				{
					condition = new cSamuraiActionCondition( target.HP );
				}
				else
				{
					condition = conditions[queue.TargetIndex];
				}
				
				CalcAction( actor , target , queue , condition , recalc );
				conditions[queue.TargetIndex] = condition;
			}

			// Commands with SpecialData also run the PvP variant of the special-action calculator.
			// The resulting object is stored on the queue so FeedbackAction can apply it, and a
			// recalculation replaces it with a new one.
			cBattleCalcSpecialAction specialCalc = new cBattleCalcSpecialAction();
			cCommandActionData commandActionData = ParamManager.getCommandActionData( queue.CommandAction );
			
			if( commandActionData.SpecialData != null )
			{
				specialCalc.isPvp = true;
				specialCalc.PvpSamuraiDeck = playerDeck;
				specialCalc.PvpRivalDeck = rivalDeck;
				specialCalc.SamuraiMax = cPvpDeck.SAMURAI_MAX;
				specialCalc.EnemyMax = cPvpDeck.SAMURAI_MAX;
				specialCalc.calcActionPvp( commandActionData.SpecialData , queue.ActorSide , commandActionData.Range , commandActionData.Name , queue.ActorIndex , queue.TargetIndex , cBattleCalcCommon.getCommandLevel( actor , commandActionData ) , queue );
				queue.SpecialAction = specialCalc;
			}
		}

		/// <summary>
		/// Undoes the effects already accumulated on the actor's own condition, such as counter or
		/// reflect damage, before the targets are recalculated. Without this the repeated pass
		/// would add them a second time.
		/// </summary>
		private static void ReCalcAction( cPvpDeck playerDeck , cPvpDeck rivalDeck , cPvpActionQueue queue )
		{
			Debug.LogInfo( eTTY.Battle , "ReCalc" );
			queue.ActorCondition.rollbackBeforeRecalc();
			CalcAction( playerDeck , rivalDeck , queue , true );
		}

		/// <summary>
		/// Computes one target's outcome into condition, starting from condition.BeforeHP rather
		/// than the target's live HP. Nothing is written to the samurai here;
		/// FeedbackActionCondition does that later. Counter-stance commands compute nothing at this
		/// point, because their effect is set up in FeedbackAction.
		/// </summary>
		private static void CalcAction( cSamurai actor , cSamurai target , cPvpActionQueue queue , cSamuraiActionCondition condition , bool recalc )
		{
			cCommandActionData commandActionData = ParamManager.getCommandActionData( queue.CommandAction );
			
			if( commandActionData.isCounterCommand ) return;
			
			// Restores the condition to its pre-calculation values so a repeated pass starts from
			// the same snapshot.
			if( recalc == true )
			{
				condition.rollbackBeforeRecalc();
			}
			
			// Weapon side effects need a physical-icon command, a weapon with an effect and a
			// target that is not guarding. The roll r is in [0, 100] and lands when r is at most
			// EffectRatio: with EffectRatio 30, r 25.3 lands and r 30.4 does not.
			if( commandActionData.Icon == eCommandActionIcon.Physical &&
			   actor.getWeaponEffect() != eWeaponEffect.None && target.IsGuard == false )
			{
				cWeapon weapon = actor.getWeapon();
				float r = Random.Range( 0f , 100f );
				
				if( r - weapon.EffectRatio <= 0f )
				{
					condition.WeaponSupportHit = true;
				}
			}
			
			// Status accuracy compares the actor's MAtk with the target's MDef. Negative statuses
			// are forced to land by the direct-hit status but blocked by guard, and guard is
			// checked second so it wins. Non-negative statuses always land. Unknown status data
			// keeps the rolled result.
			if( commandActionData.AddStatus != eBattleStatus.None )
			{
				int aMAtk = actor.MAtk;
				int tMDef = target.MDef;
				bool isSupportHit = cBattleCalcCommon.calcSupportAccuracy( aMAtk , tMDef , actor.getCommandActionParam( queue.CommandAction ) , target.Stun );
				
				cBattleStatusData statusData = ParamManager.getBattleStatusData( commandActionData.AddStatus );
				
				if( statusData != null )
				{
					if( statusData.StatusTrend == eStatusTrend.Negative )
					{
						if( actor.checkBattleStatusDirectHitNegativeStatus() ) isSupportHit = true;
						if( target.IsGuard ) isSupportHit = false;
					}
					else
					{
						isSupportHit = true;
					}
				}
				
				condition.SupportHit = isSupportHit;
			}
			
			// Commands that checkSupportAction identifies stop after the status roll and deal no
			// damage.
			if( cBattleCalcCommon.checkSupportAction( commandActionData ) ) return;
			
			if( commandActionData.isHealCommand )
			{
				CalcActionHeal( actor , target , queue , condition );
				return;
			}

			// Luck decides the basic hit. Direct-hit status, the target's matching counter stance,
			// or an element the target absorbs or reflects force a hit. On a recalculation the
			// stored Hit replaces all of these, so the second pass keeps the first pass's outcome.
			bool isHit = cBattleCalcCommon.calcAccuracy( actor.Luck , target.Luck );
			
			if( actor.checkBattleStatusDirectHit() ) isHit = true;
			if( cBattleCalcCommon.checkInterrupt( commandActionData , target ) ) isHit = true;
			
			bool isEnableAbsorption = target.checkAbsorptionElement( commandActionData.Element );
			bool isEnableReflex = target.checkReflexElement( commandActionData.Element );
			if( isEnableAbsorption || isEnableReflex ) isHit = true;
			if( recalc == true ) isHit = condition.Hit;
			
			bool isCritical = false;
			bool isElementCritical = false;
			int baseDamage = 0;
			int damage = 0;
			int oriHp = condition.BeforeHP;
			bool isDown = false;
			bool isStun = false;
			
			if( isHit )
			{
				int aAtk = 0;
				int tDef = 0;
				int aSpAtk = 0;
				int tSpDef = 0;
				float aRDD = 1f;
				float tRAD = 1f;
				float aRDE = 1f;
				float tRAE = 1f;
				float criRate = 1f;
				float elementRate = 1f;
				float skillRate = 1f;
				bool isInvalided = false;
				
				// Physical commands use Atk and Def, and also Sp_Atk and Sp_Def for the critical
				// roll. Every other attack type uses MAtk and MDef and leaves the special stats at
				// 0. The target's anti-damage rate applies only when the command enables buffs.
				// Either the general or the type-specific invalidation status nullifies the hit.
				if( commandActionData.AttackType == eAttackType.Physical )
				{
					aAtk = actor.Atk;
					tDef = target.Def;
					aSpAtk = actor.Sp_Atk;
					tSpDef = target.Sp_Def;
					aRDD = actor.getBattleStatusPhysicalDamageRate();
					
					if( commandActionData.EnableBuff )
					{
						tRAD = target.getBattleStatusAntiPhysicalRate();
					}

					if( commandActionData.EnableInvalidDamage && target.checkBattleStatusInvalidDamage() )
					{
						isInvalided = true;
					}

					if( commandActionData.EnableInvalidPhysical && target.checkBattleStatusInvalidPhysical() )
					{
						isInvalided = true;
					}
				}
				else
				{
					aAtk = actor.MAtk;
					tDef = target.MDef;
					aRDD = actor.getBattleStatusMagicDamageRate();

					if( commandActionData.EnableBuff )
					{
						tRAD = target.getBattleStatusAntiMagicRate();
					}

					if( commandActionData.EnableInvalidDamage && target.checkBattleStatusInvalidDamage() )
					{
						isInvalided = true;
					}

					if( commandActionData.EnableInvalidMagic && target.checkBattleStatusInvalidMagic() )
					{
						isInvalided = true;
					}
				}
				
				// Only non-Magic attacks that were not invalidated, absorbed or reflected can
				// crit, and a crit also makes the target a knock-down candidate. Every other case,
				// including every magic attack, falls into the else branch, which clears
				// SupportHit so no status is applied.
				if( isInvalided == false && isEnableAbsorption == false && isEnableReflex == false && commandActionData.AttackType != eAttackType.Magic )
				{
					isCritical = cBattleCalcCommon.calcCritical( aSpAtk , tSpDef , queue.ForAll , target.Stun );
					if( actor.checkBattleStatusCritical() ) isCritical = true;
					
					if( isCritical )
					{
						criRate = BC.DamageRateCritical;
						isDown = true;
					}
				}
				else
				{
					condition.SupportHit = false;
				}
				
				// An invalidated hit keeps baseDamage at 0, so the product below is 0 whatever the
				// multipliers are.
				if( isInvalided == false )
				{
					baseDamage = cBattleCalcCommon.calcBaseDamage( aAtk , tDef );
				}

				// The command parameter for the actor's command level is a percentage: 150 becomes
				// a 1.5 multiplier.
				skillRate = commandActionData.getParam( cBattleCalcCommon.getCommandLevel( actor , commandActionData ) ) / 100f;
				
				// Hitting the command element's weakness multiplies by DamageRateWeak, marks an
				// element critical and, for commands that allow it, makes the target a knock-down
				// candidate. The weapon-element weakness below is a separate multiplier, and both
				// can apply together.
				if( target.checkWeakElement( commandActionData.Element ) && isInvalided == false )
				{
					elementRate = BC.DamageRateWeak;
					isElementCritical = true;
					
					if( commandActionData.EnableDown )
					{
						isDown = true;
					}
				}
				
				float weaponElementRate = 1f;
				if( target.checkWeakElement( actor.WeaponElement ) )
				{
					weaponElementRate = BC.DamageRateWeak;
				}

				aRDE = actor.getBattleStatusElementRate( commandActionData.Element );
				
				if( commandActionData.EnableResistElement )
				{
					tRAE = target.getBattleStatusAntiElementRate( commandActionData.Element );
				}
				
				float rand = cBattleCalcCommon.calcDamageRandomRate();
				
				// All multipliers are combined and truncated to int. For example, base 100, skill
				// 1.5, critical 1.5, random 1.0 and every other rate 1 gives 225.
				damage = (int)( ( ( baseDamage ) * skillRate * criRate * elementRate * weaponElementRate * rand * aRDD * tRAD * aRDE * tRAE ) );
				
				if( target.checkBattleStatusDebility() )
				{
					// Debility uses integer percent math: 225 at DebilityDamage 50 becomes 112.
					damage = damage * BC.DebilityDamage / 100;
				}

				// The actor-versus-target element affinity applies after debility, and the global
				// PvP damage rate is applied last, truncating again.
				damage = cBattleCalcCommon.calcDamageByElement( damage , actor.Element , target.Element );
				damage = (int)(damage * BC.PvpDamageRate);
				
				// カウンター
				if( cBattleCalcCommon.checkInterrupt( commandActionData , target ) && isInvalided == false )
				{
					// The counter is calculated from the damage the attack would have dealt:
					// damage times the counter command's parameter percent times CounterDamageRate
					// percent, capped at the countering samurai's Atk times
					// CounterDamageAttackRate percent. For example, 200 at 120% and 50% is 120,
					// and an Atk of 300 at 30% caps it to 90.
					cCommandActionData interruptAction = target.Interrupt;
					cSamuraiActionCondition tarCondition = queue.ActorCondition;
					queue.Counter = true;
					tarCondition.Hit = true;
					int damageCounter = (int)( (float)damage * (float)interruptAction.getParam( cBattleCalcCommon.getCommandLevel( target , interruptAction ) ) / 100f * ( BC.CounterDamageRate / 100f ) );
					int damageCounterLimit = (int)( (float)target.Atk * (float)BC.CounterDamageAttackRate * 0.01f );
					
					if( damageCounter > damageCounterLimit ) damageCounter = damageCounterLimit;
					
					// The attack itself is cancelled: the target takes nothing and no crit,
					// element or status effect applies. queue.Counter makes FeedbackAction skip
					// the targets' results entirely.
					damage = 0;
					isCritical = false;
					isElementCritical = false;
					condition.SupportHit = false;
					condition.WeaponSupportHit = false;
					
					// An attacker weak to the counter's element takes 1.2 times the counter damage
					// and is marked down on its own condition.
					if( actor.checkWeakElement( interruptAction.Element ) )
					{
						tarCondition.ElementCritical = true;
						damageCounter = (int)( damageCounter * 1.2f );
						tarCondition.Down = true;
					}

					// Damage is overwritten but AfterHP is reduced cumulatively, so with an
					// all-target attack several counters stack on the actor's HP snapshot, which
					// is floored at 0.
					tarCondition.Damage = damageCounter;
					tarCondition.AfterHP -= damageCounter;
					if( tarCondition.AfterHP < 0 ) tarCondition.AfterHP = 0;
				}

				// 吸収
				if( isEnableAbsorption || isEnableReflex )
				{
					// Absorption keeps the computed damage only to size the heal: damage times the
					// target's absorption rate is stored on the target's condition and added to
					// its HP during feedback. Setting isHit false keeps the target's guard from
					// breaking.
					if( isEnableAbsorption )
					{
						queue.Absorption = true;
						isHit = false;
						condition.AbsorptionRate = target.getAbsorptionElement( commandActionData.Element );
						condition.Absorption = (int)( damage * condition.AbsorptionRate );
					}
					else if( isEnableReflex )
					{
						// A reflected hit sends damage times the reflect rate back at the actor.
						// If the actor absorbs that element it heals instead, if it also reflects
						// the element the return is marked as nullified, and otherwise the value
						// is added to the actor's ReflexDamage. The += lets several reflecting
						// targets add up.
						queue.Reflex = true;
						isHit = false;

						eElement comEl = commandActionData.Element;
						cSamuraiActionCondition tarCondition = queue.ActorCondition;
						condition.ReflexRate = target.getReflexElement( comEl );
						int reflex = (int)( damage * condition.ReflexRate );

						if( actor.checkAbsorptionElement( comEl ) )
						{
							tarCondition.ReflexToAbsorptionRate = actor.getAbsorptionElement( comEl );
							tarCondition.ReflexToAbsorption += (int)( reflex * tarCondition.ReflexToAbsorptionRate );
						}
						else if( actor.checkReflexElement( comEl ) )
						{
							tarCondition.ReflexToInvalid = true;
						}
						else
						{
							tarCondition.ReflexDamage += reflex;
						}
					}

					// After absorption or reflection the target itself takes no damage and cannot
					// be knocked down or shown as an element critical.
					damage = 0;
					isDown = false;
					isElementCritical = false;
				}

				// A knock-down candidate that is not already down or guarding rolls calcDown using
				// Care and the target's resistance. A target that is already down but not stunned
				// instead rolls for stun from the crit and element-crit flags, whether or not it
				// was a candidate. Every other case produces neither effect.
				if( isDown && target.Down == false && target.IsGuard == false )
				{
					isDown = cBattleCalcCommon.calcDown( actor.Care , target.Care , target.getResistDown() );
				}
				else if( target.Down == true && target.Stun == false )
				{
					isStun = cBattleCalcCommon.calcStun( isCritical , isElementCritical , commandActionData.EnableDown );
					isDown = false;
				}
				else
				{
					isDown = false;
					isStun = false;
				}
				
				// HP is taken from the snapshot and floored at 0. The conditions then carry the
				// full outcome for feedback.
				oriHp -= damage;
				if( oriHp < 0 ) oriHp = 0;
				
				condition.Hit = isHit;
				condition.Critical = isCritical;
				condition.ElementCritical = isElementCritical;
				
				condition.Damage = damage;
				condition.AfterHP = oriHp;
				condition.Down = isDown;
				condition.Stun = isStun;
			}
			else
			{
				// On a miss the command's slip roll can knock the actor down through its own
				// condition. The actor's return value is ignored in FeedbackAction, so a slip
				// never grants an extra action.
				bool isSlip = cBattleCalcCommon.calcSlip( commandActionData );
				if( isSlip )
				{
					queue.ActorCondition.Slip = true;
					queue.ActorCondition.Down = true;
				}
				
				condition.SupportHit = false;
			}
		}

		/// <summary>
		/// Heals roll status accuracy only when the command adds a status or is a support command.
		/// Unlike the damage path, guard does not block a negative status here. Pure support
		/// commands stop after the roll.
		/// </summary>
		private static void CalcActionHeal( cSamurai actor , cSamurai target , cPvpActionQueue queue , cSamuraiActionCondition condition )
		{
			cCommandActionData commandActionData = ParamManager.getCommandActionData( queue.CommandAction );

			if( commandActionData.AddStatus != eBattleStatus.None || cBattleCalcCommon.checkSupportCommandAction( queue.CommandAction ) )
			{
				int aMAtk = actor.MAtk;
				int tMDef = target.MDef;
				bool isSupportHit = cBattleCalcCommon.calcSupportAccuracy( aMAtk , tMDef , actor.getCommandActionParam( queue.CommandAction ) , target.Stun );

				cBattleStatusData statusData = ParamManager.getBattleStatusData( commandActionData.AddStatus );
				
				if( statusData != null )
				{
					if( statusData.StatusTrend == eStatusTrend.Negative )
					{
						if( actor.checkBattleStatusDirectHitNegativeStatus() ) isSupportHit = true;
					}
					else
					{
						isSupportHit = true;
					}
				}

				condition.SupportHit = isSupportHit;

				if( cBattleCalcCommon.checkSupportAction( commandActionData ) ) return;
			}
			
			// Heals always hit. The amount is MAtk times the skill percent times the heal-rate
			// status times a random 0.90..1.09 in steps of 0.01, because the integer roll excludes
			// 20. For example, MAtk 200, parameter 100, rate 1 and roll 10 give 200, added to
			// BeforeHP without a cap in this method.
			bool isHit = true;
			int healMAtk = actor.MAtk;
			float skillRate = commandActionData.getParam( cBattleCalcCommon.getCommandLevel( actor , commandActionData ) ) / 100f;
			float rateParam = actor.getBattleStatusHealRate();
			float rand = 0.9f + ( Random.Range( 0 , 20 ) / 100f );
			int heal = (int)( healMAtk * skillRate * rateParam * rand );

			int oriHP = condition.BeforeHP;
			oriHP += heal;
			
			condition.Hit = isHit;
			condition.AfterHP = oriHP;
			condition.Heal = heal;
		}

		/// <summary>
		/// Applies the computed conditions to the actual samurai. The actor's own condition goes
		/// first; a counter-stance command then arms the actor's Interrupt, and the cost is paid
		/// after HP is set, so HP-cost commands subtract from the updated HP. Targets are processed
		/// next, and any target whose condition ends with Down sets OneMore for an extra action.
		/// </summary>
		private static void FeedbackAction( cPvpDeck playerDeck , cPvpDeck rivalDeck , cPvpActionQueue queue )
		{
			// One status built from the command and one built from the actor's weapon are used for
			// every target of this action.
			cBattleStatus statusData = cBattleCalcCommon.createBattleStatus( queue.CommandAction );
			cBattleStatus statusDataI;
			cSamurai actor;
			
			cCommandActionData commandActionData = ParamManager.getCommandActionData( queue.CommandAction );
			bool isSupport = cBattleCalcCommon.checkSupportAction( commandActionData );
			
			if( queue.ActorSide == eActorSide.Player )
			{
				cSamurai actorT = playerDeck.getSamurai( queue.ActorIndex );
				statusDataI = cBattleCalcCommon.createBattleStatusFromWeapon( actorT );
				FeedbackActionCondition( actorT , queue.ActorCondition , statusData , statusDataI , isSupport , true );
				
				if( commandActionData.isCounterCommand )
				{
					actorT.Interrupt = commandActionData;
				}
				
				ConsumeCommandCost( actorT , queue.CommandAction );
				actor = actorT;
			}
			else
			{
				cSamurai actorT = rivalDeck.getSamurai( queue.ActorIndex );
				statusDataI = cBattleCalcCommon.createBattleStatusFromWeapon( actorT );
				FeedbackActionCondition( actorT , queue.ActorCondition , statusData , statusDataI , isSupport , true );

				if( commandActionData.isCounterCommand )
				{
					actorT.Interrupt = commandActionData;
				}
				
				ConsumeCommandCost( actorT , queue.CommandAction );
				actor = actorT;
			}
			
			if( queue.TargetSide == eActorSide.Player )
			{
				for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
				{
					if( queue.PlayerCondition[i] == null ) continue;
					cSamurai target = playerDeck.getSamurai( i );
					
					// When the attack was countered, targets only lose their counter stance and
					// take none of the computed results.
					if( queue.Counter ){
						target.Interrupt = null;
					}else{
						// Passing target == actor marks a self-targeted action, so a status the
						// actor puts on itself is flagged Activated and a hit on itself does not
						// break its guard.
						bool isToBattleEnd = FeedbackActionCondition( target , queue.PlayerCondition[i] , statusData , statusDataI , isSupport , target == actor);
						if(isToBattleEnd){
							queue.OneMore = true;
						}
					}
				}
			}
			else
			{
				for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
				{
					if( queue.RivalCondition[i] == null ) continue;
					cSamurai target = rivalDeck.getSamurai( i );
					
					if( queue.Counter ){
						target.Interrupt = null;
					}else{
						bool isToBattleEnd = FeedbackActionCondition( target , queue.RivalCondition[i] , statusData , statusDataI , isSupport , target == actor);
						if(isToBattleEnd) queue.OneMore = true;
					}
				}
			}
			
			// The special action's own feedback runs after all regular conditions have been
			// applied.
			if( queue.SpecialAction != null )
			{
				queue.SpecialAction.actionFeedbackPvp( queue.ActorSide , queue.ActorIndex );
			}
		}

		/// <summary>
		/// Writes one condition onto a samurai and returns whether it ended up knocked down. HP is
		/// set from AfterHP, so it overwrites any HP change made to the live samurai since the
		/// snapshot was taken. Down and Stun are only ever set here, never cleared.
		/// </summary>
		private static bool FeedbackActionCondition( cSamurai samurai , cSamuraiActionCondition condition , cBattleStatus status , cBattleStatus statusWeapon , bool isSupport , bool isActor )
		{
			if( samurai == null || condition == null ) return false;
			
			samurai.HP = condition.AfterHP;
			
			// The avoid-down status cancels the knock-down on the condition itself, so both the
			// recorded queue and the return value show no down, and no extra action follows.
			if( samurai.checkBattleStatusAvoidDown() )
			{
				condition.Down = false;
			}
			
			if( condition.Down == true )
			{
				samurai.Down = condition.Down;
			}
			
			if( condition.Stun == true )
			{
				samurai.Stun = condition.Stun;
			}
			
			// A status that landed is flagged Activated only when it lands on the actor itself.
			if( condition.SupportHit )
			{
				if( isActor )
				{
					status.Activated = true;
				}
				else
				{
					status.Activated = false;
				}
				
				cBattleCalcCommon.AddBattleStatus( samurai , status );
			}
			
			if( condition.WeaponSupportHit )
			{
				cBattleCalcCommon.AddBattleStatus( samurai , statusWeapon );
			}

			// These two guard breaks look only at whether the command's or the weapon's status is
			// negative, not at whether it landed.
			if( status != null && status.isNegativeStatus() == true )
			{
				samurai.clearBattleStatusGuard();
			}

			if( statusWeapon != null && statusWeapon.isNegativeStatus() == true )
			{
				samurai.clearBattleStatusGuard();
			}

			// A hit from someone else's non-support command breaks guard. Absorbed or reflected
			// hits were marked as misses, so they leave guard intact.
			if( isActor == false && isSupport == false && condition.Hit == true )
			{
				samurai.clearBattleStatusGuard();
			}

			// Absorption heals the target, reflected damage hurts the actor, and a reflection the
			// actor absorbs heals the actor; these adjust HP after the AfterHP assignment above.
			if( condition.Absorption > 0 )
			{
				samurai.HP += condition.Absorption;
			}
			
			if( condition.ReflexDamage > 0 )
			{
				samurai.HP -= condition.ReflexDamage;
			}
			
			if( condition.ReflexToAbsorption > 0 )
			{
				samurai.HP += condition.ReflexToAbsorption;
			}
			
			return condition.Down;
		}

		/// <summary>
		/// Applies the actor's end-of-action effects through its condition, then runs the
		/// EndEffectSamuraiTurn timing on every samurai of both decks, with the actor passed as the
		/// reference.
		/// </summary>
		private static void UpdateActorStatus( cPvpDeck playerDeck , cPvpDeck rivalDeck , cPvpActionQueue queue )
		{
			cSamurai actor = null;
			
			if( queue.ActorSide == eActorSide.Player )
			{
				actor = playerDeck.getSamurai( queue.ActorIndex );
				FeedbackActionActorStatus( actor , queue.ActorCondition );
			}
			else
			{
				actor = rivalDeck.getSamurai( queue.ActorIndex );
				FeedbackActionActorStatus( actor , queue.ActorCondition );
			}

			playerDeck.UpdateBattleStatusAll(eTimingSkillEffectEnd.EndEffectSamuraiTurn, actor);
			rivalDeck.UpdateBattleStatusAll(eTimingSkillEffectEnd.EndEffectSamuraiTurn, actor);
		}
		
		/// <summary>
		/// Adds the fixed GetPvpAverageChakra amount of MP to a deck.
		/// </summary>
		private static void AddMp( cPvpDeck deck )
		{
			deck.addMp( BC.GetPvpAverageChakra );
		}
		
		/// <summary>
		/// Looks up where the command sits in the samurai's command list. A negative index leaves
		/// cost and usage untouched. Commands with FlagHP are paid in HP, all others in MP, with no
		/// floor applied here. The usage counter increases even when the cost is zero.
		/// </summary>
		private static void ConsumeCommandCost( cSamurai samurai , eCommandAction action )
		{
			if( samurai == null ) return;
			
			int actionIndex = samurai.Data.getCommandActionIndex( action );
			
			if( actionIndex >= 0 )
			{
				int mp = samurai.getCommandMp( actionIndex );
				
				if( mp > 0 )
				{
					cCommandActionData commandActionData = ParamManager.getCommandActionData( action );
					
					if( commandActionData.FlagHP )
					{
						samurai.HP -= mp;
					}
					else
					{
						samurai.MP -= mp;
					}
				}				
				
				samurai.countUseSamuraiCommand( actionIndex );
			}
		}

		/// <summary>
		/// Collects every samurai this action knocked down as a global index (player i, rival
		/// i+SAMURAI_MAX). Downed samurai found in later slots are removed, later entries shift
		/// left, and the removed ones are appended after the last filled slot in the order they
		/// were found. With SAMURAI_MAX 3, current slot 0 and order [0,4,1,3,-1,-1], downing rival
		/// 1 gives [0,1,3,4,-1,-1].
		/// </summary>
		private static void FeedbackActorTurn( cPvpActionQueue queue , int[] actorTurnArray , int actorTurn )
		{
			List<int> delayIndex = new List<int>();
			
			for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
			{
				if( queue.PlayerCondition[i] == null ) continue;
				if( queue.PlayerCondition[i].Down ) delayIndex.Add( i );
			}
			
			for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
			{
				if( queue.RivalCondition[i] == null ) continue;
				if( queue.RivalCondition[i].Down ) delayIndex.Add( i + cPvpDeck.SAMURAI_MAX );
			}
			
			if( delayIndex.Count == 0 ) return;

			List<int> tempIndex = new List<int>();
			int maxEmpty = 0;

			// Only slots after the current one are scanned, so a downed samurai that has already
			// acted this turn keeps its place.
			for( int i = (actorTurn + 1); i < (cPvpDeck.SAMURAI_MAX * 2); i++ )
			{
				if( delayIndex.Contains( actorTurnArray[i] ) )
				{
					tempIndex.Add( actorTurnArray[i] );

					for( int j = i; j < ( (cPvpDeck.SAMURAI_MAX * 2) - 1 ); j++ )
					{
						actorTurnArray[j] = actorTurnArray[j+1];
					}

					// After a removal the last slot is set to -1, so the scan always reaches an
					// empty slot that marks where appended entries go.
					actorTurnArray[(cPvpDeck.SAMURAI_MAX * 2) - 1] = -1;
				}

				if( actorTurnArray[i] == -1 )
				{
					maxEmpty = i;
					break;
				}
			}

			if( tempIndex.Count == 0 ) return;

			for( int i = 0; i < tempIndex.Count; i++ )
			{
				actorTurnArray[maxEmpty] = tempIndex[i];
				maxEmpty++;
			}
		}
		
		/// <summary>
		/// Ticks the actor's statuses, then runs the EndActorTurn timing. Poison removes a
		/// percentage of current HP, randomized: 10% of 1000 is 100 before randomization. That
		/// amount is subtracted from the condition's AfterHP, which then replaces live HP.
		/// </summary>
		private static void FeedbackActionActorStatus( cSamurai samurai , cSamuraiActionCondition condition )
		{
			if( samurai == null ) return;
			
			samurai.UpdateBattleStatus();
			updateBattleStatus(eTimingSkillEffectEnd.EndActorTurn, samurai);
			
			int percentPoison = samurai.UpdateBattleStatusPoison( 0 );
			
			if( percentPoison > 0 )
			{
				int value = (int)( (float)samurai.HP * percentPoison / 100f );
				value = cBattleCalcCommon.calcDamageRandom( value );
				condition.PoisonDamage = value;
				condition.AfterHP -= value;
				samurai.HP = condition.AfterHP;
			}

			// Debility drains an integer percent of MP: 10% of 55 MP is 5.
			int percentDebility = samurai.UpdateBattleStatusDebility( 0 );

			if( percentDebility > 0 )
			{
				int value = samurai.MP * percentDebility / 100;
				condition.DebilityDamage = value;
				samurai.MP -= value;
			}
		}
		
		/// <summary>
		/// Counts non-null, living samurai; CalcThinkAction uses it to require another living ally
		/// before a fear getaway.
		/// </summary>
		private static int getAliveSamuraiCount( cPvpDeck deck )
		{
			int count = 0;
			
			for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
			{
				cSamurai sam = deck.getSamurai( i );
				
				if( sam == null ) continue;
				if( sam.IsDead == true ) continue;
				
				count++;
			}
			
			return count;
		}

		/// <summary>
		/// Awards action MP only to a living actor whose command sits at index 1 of its command
		/// list. It reads the condition at queue.TargetIndex even for all-target actions, and a
		/// null condition there means no MP. The crit and element-crit flags are passed to the
		/// deck's own MP calculation.
		/// </summary>
		private static void addMpSequence( cPvpDeck deck , cPvpActionQueue queue )
		{
			if( queue == null ) return;
			cSamurai actor = deck.getSamurai( queue.ActorIndex );
			if( actor == null ) return;
			if( actor.IsDead == true ) return;
			if( actor.getCommandActionIndex( queue.CommandAction ) != 1 ) return;

			cSamuraiActionCondition condition;

			if( queue.TargetSide == eActorSide.Player ){
				condition = queue.PlayerCondition[queue.TargetIndex];
			}else{
				condition = queue.RivalCondition[queue.TargetIndex];
			}

			if( condition == null ) return;
			deck.addMpByAction( queue.ActorIndex , condition.ElementCritical , condition.Critical , queue.CommandAction );
		}

		/// <summary>
		/// Passes the samurai as both the one being updated and the reference samurai for the given
		/// timing.
		/// </summary>
		private static void updateBattleStatus(eTimingSkillEffectEnd timing, cSamurai samurai)
		{
			samurai.UpdateBattleStatus(timing, samurai);
		}

		private static void updateBattleStatusTurnBase( cPvpDeck playerDeck , cPvpDeck rivalDeck )
		{
			updateBattleStatusTurnBase( playerDeck );
			updateBattleStatusTurnBase( rivalDeck );
		}

		/// <summary>
		/// Turn-start regeneration adds rate times MAtk, truncated. For example, rate 0.2 and MAtk
		/// 150 give 30 HP, with no cap in this method.
		/// </summary>
		private static void updateBattleStatusTurnBase( cPvpDeck deck )
		{
			for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
			{
				cSamurai sam = deck.getSamurai(i);
				
				if( sam == null ) continue;
				if( sam.IsDead == true ) continue;
				
				float rate = sam.getReGenerateHPRate();
				
				if( rate > 0f )
				{
					int value = (int)( rate * sam.MAtk );
					sam.HP += value;
				}
			}
		}

		/// <summary>
		/// Picks the command and target for one action. Forced states come first: a one-time fear
		/// getaway (the Getaway flag stays set), incapacitation, fear, confusion and anger. After
		/// that comes a ladder of AI routines; each returns false when it has no usable command,
		/// its condition is unmet or its random gate fails, and then the next routine is tried.
		/// Guard always succeeds, so the ladder always ends with a command.
		/// </summary>
		private static bool CalcThinkAction( cPvpDeck playerDeck , cPvpDeck rivalDeck , cPvpActionQueue queue )
		{
			cPvpDeck actorDeck;
			cPvpDeck targetDeck;
			
			if( queue.ActorSide == eActorSide.Player )
			{
				actorDeck = playerDeck;
				targetDeck = rivalDeck;
			}
			else
			{
				actorDeck = rivalDeck;
				targetDeck = playerDeck;
			}
			
			cSamurai actor = actorDeck.getSamurai( queue.ActorIndex );
			
			// Getaway needs at least one other living ally, because the count includes the actor.
			if( actor.Getaway == false && actor.checkBattleStatusFearGetaway() && getAliveSamuraiCount( actorDeck ) > 1 )
			{
				actor.Getaway = true;
				return CalcThinkAction_GetawayAction( queue );
			}
			
			bool check = false;
			
			if( actor.checkBattleStatusIncapacitate() )
			{
				check = CalcThinkAction_DisableAction( queue );
				return check;
			}

			if( actor.checkBattleStatusFearBreak() )
			{
				check = CalcThinkAction_DisableActionFear( queue );
				return check;
			}

			if( check == false && actor.checkBattleStatusConfuse() )
			{
				check = CalcThinkAction_Confuse( actor , actorDeck , queue );
				return check;
			}

			if( check == false && actor.checkBattleStatusAngry() )
			{
				check = CalcThinkAction_NormalAttackAngry( actor , targetDeck , queue );
				return check;
			}
			
			// 回復
			if( check == false ) check = CalcThinkAction_HealHP( actor , actorDeck , queue );
			if( check == false ) check = CalcThinkAction_HealHPAll( actor , actorDeck , queue );
			
			// 特殊
			if( check == false ) check = CalcThinkAction_DownAttack( actor , targetDeck , queue );

			if( check == false ) check = CalcThinkAction_SpecialAttack2( actor , targetDeck , queue );
			if( check == false ) check = CalcThinkAction_SpecialAttack( actor , targetDeck , queue );
			
			if( check == false ) check = CalcThinkAction_PhysicalAttackDown( actor , targetDeck , queue );
			if( check == false ) check = CalcThinkAction_PhysicalAttackStun( actor , targetDeck , queue );
			if( check == false ) check = CalcThinkAction_PhysicalAttackHPCostDown( actor , targetDeck , queue );
			if( check == false ) check = CalcThinkAction_PhysicalAttackHPCostStun( actor , targetDeck , queue );
			
			if( check == false ) check = CalcThinkAction_MagicAttackDown( actor , targetDeck , queue );
			if( check == false ) check = CalcThinkAction_MagicAttackStun( actor , targetDeck , queue );
			
			if( check == false ) check = CalcThinkAction_ClearNegativeAll( actor , actorDeck , queue );
			if( check == false ) check = CalcThinkAction_ClearNegativeParameterAll( actor , actorDeck , queue );
			if( check == false ) check = CalcThinkAction_ClearNegativeStatusAll( actor , actorDeck , queue );
			
			if( check == false ) check = CalcThinkAction_ClearNegative( actor , actorDeck , queue );
			if( check == false ) check = CalcThinkAction_ClearNegativeParameter( actor , actorDeck , queue );
			if( check == false ) check = CalcThinkAction_ClearNegativeStatus( actor , actorDeck , queue );
			
			if( check == false ) check = CalcThinkAction_ClearPositiveAll( actor , targetDeck , queue );
			if( check == false ) check = CalcThinkAction_ClearPositiveParameterAll( actor , targetDeck , queue );
			if( check == false ) check = CalcThinkAction_ClearPositiveStatusAll( actor , targetDeck , queue );
			
			if( check == false ) check = CalcThinkAction_ClearPositiveParameter( actor , targetDeck , queue );
			if( check == false ) check = CalcThinkAction_ClearPositiveStatus( actor , targetDeck , queue );
			
			if( check == false ) check = CalcThinkAction_SupportPositiveAll( actor , actorDeck , queue );
			if( check == false ) check = CalcThinkAction_SupportPositive( actor , actorDeck , queue );
			
			if( check == false ) check = CalcThinkAction_SupportNegativeAll( actor , targetDeck , queue );
			if( check == false ) check = CalcThinkAction_SupportNegative( actor , targetDeck , queue );
			
			if( check == false ) check = CalcThinkAction_SpecialMove( actor , actorDeck , queue );
			
			// 通常攻撃
			if( check == false ) check = CalcThinkAction_NormalAttackDown( actor , targetDeck , queue );
			if( check == false ) check = CalcThinkAction_NormalAttackStun( actor , targetDeck , queue );

			if( check == false ) check = CalcThinkAction_NormalAttack( actor , targetDeck , queue );
			
			// 防御
			if( check == false ) check = CalcThinkAction_Guard( actor , actorDeck , queue );
			
			return check;
		}

		/// <summary>
		/// Forced actions use fixed commands aimed at the actor itself, so they never need target
		/// selection.
		/// </summary>
		private static bool CalcThinkAction_GetawayAction( cPvpActionQueue queue )
		{
			queue.CommandAction = eCommandAction.No760;
			queue.SetTargetSide( false );
			queue.TargetIndex = queue.ActorIndex;
			
			return true;
		}

		private static bool CalcThinkAction_DisableAction( cPvpActionQueue queue )
		{
			queue.CommandAction = eCommandAction.No753;
			queue.SetTargetSide( false );
			queue.TargetIndex = queue.ActorIndex;
			
			return true;
		}

		private static bool CalcThinkAction_DisableActionFear( cPvpActionQueue queue )
		{
			queue.CommandAction = eCommandAction.No761;
			queue.SetTargetSide( false );
			queue.TargetIndex = queue.ActorIndex;
			
			return true;
		}

		/// <summary>
		/// Confusion makes the actor use a weapon-type attack on a random living ally other than
		/// itself, because the caller passes the actor's own deck. A ban on physical commands, or a
		/// TargetIndex still at -1 because no other ally was picked, switches to a fixed
		/// self-targeted command.
		/// </summary>
		private static bool CalcThinkAction_Confuse( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction commandAction = cBattleCalcCommon.getCommandActionConfuse( actor.WeaponType );
			
			if( actor.checkBattleStatusBanPhysical() )
			{
				queue.CommandAction = eCommandAction.No752;
				queue.SetTargetSide( false );
				queue.TargetIndex = queue.ActorIndex;
				return true;
			}
			
			queue.CommandAction = commandAction;
			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.PartyRandomWithoutSelf );

			CalcThinkAction_Target( targetDeck , queue , list );

			if( queue.TargetIndex == -1 )
			{
				queue.CommandAction = eCommandAction.No752;

				queue.SetTargetSide( false );
				queue.TargetIndex = queue.ActorIndex;	
			}
			
			return true;
		}
		
// 回復
		
		private static bool CalcThinkAction_HealHP( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				
				if( com == null ) continue;
				
				cCommandActionData ac = com.Data;
				
				if( ac.Icon == eCommandActionIcon.Heal &&
				    ac.AddStatus == eBattleStatus.None &&
				    ac.Range == eAttackRange.PartySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ac.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;
			
			if( targetDeck.checkExistUnderHalfHPSamurai() == false ) return false;
			
			int r = UnityEngine.Random.Range( 0 , 100 );
			
			if( r > BC.SamuraiAIHealHPRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.LowestHpParty );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}

		/// <summary>
		/// Same slot scan for an all-party pure heal. It fires when checkUnderHPRate accepts a
		/// threshold of 0.7 and the SamuraiAIHealHPAllRate gate passes.
		/// </summary>
		private static bool CalcThinkAction_HealHPAll( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				
				if( com == null ) continue;
				
				cCommandActionData ac = com.Data;
				
				if( ac.Icon == eCommandActionIcon.Heal &&
				    ac.AddStatus == eBattleStatus.None &&
				    ac.Range == eAttackRange.PartyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ac.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;
			
			float underHpRate = 0.7f;
			
			if( targetDeck.checkUnderHPRate( underHpRate ) == false ) return false;
			
			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIHealHPAllRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.PartyAll );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
// 特殊
		
		private static bool CalcThinkAction_SpecialAttack2( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			if( actor.checkSpecialCommandUsable() == false ) return false;
			
			cCommandActionData ca = ParamManager.getCommandActionData( actor.getCommandAction( (int)cSamurai.eCommandSlot.SpecialAttack2 , false ) );
			
			if( checkExistEnemyEnableDamage( enemyDeck , ca.Element ) == false ) return false;
			
			float mpRate = actor.getMPRate();
			float commandUsageRate = actor.getUsageSamuraiCommandRate( (int)cSamurai.eCommandSlot.SpecialAttack2 );
			float rate = BC.SamuraiAISpecialAttack2BossRate * 0.01f;
			float rateCheck = mpRate * commandUsageRate * rate;
			float r = UnityEngine.Random.Range( 0f , 1f );
			
			if( r > rateCheck ) return false;

			queue.CommandAction = actor.getCommandAction( (int)cSamurai.eCommandSlot.SpecialAttack2 , false );

			List<eActionTarget> list = new List<eActionTarget>();
			
			// Single-target specials prefer a samurai that can be knocked down. EnemyEnableDamage
			// does not skip an empty list, so it relies on the existence check above; the
			// highest-HP rule is the last fallback.
			if( ca.Range == eAttackRange.EnemySingle )
			{
				list.Add( eActionTarget.EnemyEnableDown );
				list.Add( eActionTarget.EnemyEnableDamage );
				list.Add( eActionTarget.HighestHpEnemy );
			}
			else if( ca.Range == eAttackRange.EnemyAll )
			{
				list.Add( eActionTarget.EnemyAll );
			}
			else if( ca.Range == eAttackRange.PartyAll )
			{
				list.Add( eActionTarget.PartyAll );
			}
			else if( ca.Range == eAttackRange.Myself )
			{
				list.Add( eActionTarget.Myself );
			}

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Looks only at the first command with the Typical icon. If that command is unusable or no
		/// enemy can be damaged, the routine gives up without scanning further slots. The chance
		/// uses the SpecialAttack1 slot's usage rate.
		/// </summary>
		private static bool CalcThinkAction_SpecialAttack( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			if( actor.checkSpecialCommand() ) return false;
			
			eCommandAction action = eCommandAction.None;
			cCommandActionData ca = null;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				
				if( com == null ) continue;
				
				ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Typical )
				{
					if( actor.checkCommandActionUsable( i ) == false ) return false;
					if( checkExistEnemyEnableDamage( enemyDeck , ca.Element ) == false ) return false;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;
			
			float mpRate = actor.getMPRate();
			float commandUsageRate = actor.getUsageSamuraiCommandRate( (int)cSamurai.eCommandSlot.SpecialAttack1 );
			float rate = BC.SamuraiAISpecialAttackBossRate * 0.01f;
			float rateCheck = mpRate * commandUsageRate * rate;
			float r = UnityEngine.Random.Range( 0f , 1f );
			
			if( r > rateCheck ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			if( ca.Range == eAttackRange.EnemySingle )
			{
				list.Add( eActionTarget.EnemyEnableDown );
				list.Add( eActionTarget.EnemyEnableDamage );
				list.Add( eActionTarget.HighestHpEnemy );
			}
			else if( ca.Range == eAttackRange.EnemyAll )
			{
				list.Add( eActionTarget.EnemyAll );
			}
			else if( ca.Range == eAttackRange.PartyAll )
			{
				list.Add( eActionTarget.PartyAll );
			}
			else if( ca.Range == eAttackRange.Myself )
			{
				list.Add( eActionTarget.Myself );
			}

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
// 敵怯み
		
		private static bool CalcThinkAction_DownAttack( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			List<cCommandActionData> listCAD = new List<cCommandActionData>();
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Typical ||
				   ca.Icon == eCommandActionIcon.Typical2 )
				{
					continue;
				}
				
				if( actor.checkCommandActionUsable( i ) == false ) continue;
				if( checkExistEnemyEnableDown( enemyDeck , com.Data.Element ) == false ) continue;
				
				bool isInserted = false;
				
				for( int j = 0; j < listCAD.Count; j++ )
				{
					if( ca.MP < listCAD[j].MP )
					{
						listCAD.Insert( j , ca );
						isInserted = true;
						break;
					}
				}
				
				if( isInserted == false ) listCAD.Add( ca );
			}
			
			if( listCAD.Count == 0 ) return false;
			
			action = listCAD[0].ID;
			float mpRate = BC.SamuraiAIDownAttackRate * 0.01f;
			float rate = mpRate;
			float r = UnityEngine.Random.Range( 0f , 1f );
			
			if( r > rate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			// All-target commands take the whole enemy side; other commands fall through to a
			// samurai that can be knocked down.
			list.Add( eActionTarget.EnemyAll );
			list.Add( eActionTarget.EnemyEnableDown );

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}

// 物理・怯み
		
		private static bool CalcThinkAction_PhysicalAttackDown( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			List<cCommandActionData> listCAD = new List<cCommandActionData>();
			
			for( int i = (int)cSamurai.eCommandSlot.Typical; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Physical2 && ca.FlagHP == false )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					if( checkExistEnemyEnableDamage( enemyDeck , com.Data.Element ) == false ) continue;
					listCAD.Add( ca );
				}
			}
			
			if( listCAD.Count == 0 ) return false;
			
			int r = 0;
			if( listCAD.Count > 1 ) r = UnityEngine.Random.Range( 0 , listCAD.Count );
			
			cCommandActionData commandActionData = listCAD[r];
			action = commandActionData.ID;
			
			float mpRate = actor.getMPRate();
			float rate = BC.SamuraiAIPhysicalAttackDownRate * 0.01f;
			float rateCheck = mpRate * rate;
			float vRand = UnityEngine.Random.Range( 0f , 1f );
			
			if( vRand > rateCheck ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyAll );
			list.Add( eActionTarget.EnemyEnableDown );
			list.Add( eActionTarget.EnemyEnableDamage );

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Same selection as the down variant, but it needs an enemy that can be stunned and
		/// targets only the whole side or a stun-capable samurai.
		/// </summary>
		private static bool CalcThinkAction_PhysicalAttackStun( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			List<cCommandActionData> listCAD = new List<cCommandActionData>();
			
			for( int i = (int)cSamurai.eCommandSlot.Typical; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Physical2 && ca.FlagHP == false )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					if( checkExistEnemyEnableStun( enemyDeck , com.Data.Element ) == false ) continue;
					listCAD.Add( ca );
				}
			}
			
			if( listCAD.Count == 0 ) return false;
			
			int r = 0;
			if( listCAD.Count > 1 ) r = UnityEngine.Random.Range( 0 , listCAD.Count );
			
			cCommandActionData commandActionData = listCAD[r];
			action = commandActionData.ID;
			
			float mpRate = actor.getMPRate();
			float rate = BC.SamuraiAIPhysicalAttackStunRate * 0.01f;
			float rateCheck = mpRate * rate;
			float vRand = UnityEngine.Random.Range( 0f , 1f );
			
			if( vRand > rateCheck ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyAll );
			list.Add( eActionTarget.EnemyEnableStun );

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// For HP-cost physical commands the chance scales with the HP rate instead of MP, although
		/// the local variable keeps the name mpRate.
		/// </summary>
		private static bool CalcThinkAction_PhysicalAttackHPCostDown( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			List<cCommandActionData> listCAD = new List<cCommandActionData>();
			
			for( int i = (int)cSamurai.eCommandSlot.Typical; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Physical2 && ca.FlagHP == true )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					if( checkExistEnemyEnableDamage( enemyDeck , com.Data.Element ) == false ) continue;
					listCAD.Add( ca );
				}
			}
			
			if( listCAD.Count == 0 ) return false;
			
			int r = 0;
			if( listCAD.Count > 1 ) r = UnityEngine.Random.Range( 0 , listCAD.Count );
			
			cCommandActionData commandActionData = listCAD[r];
			action = commandActionData.ID;
			
			float mpRate = actor.getHPRate();
			float rate = BC.SamuraiAIPhysicalAttackHPCostDownRate * 0.01f;
			float rateCheck = mpRate * rate;
			float vRand = UnityEngine.Random.Range( 0f , 1f );
			
			if( vRand > rateCheck ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyAll );
			list.Add( eActionTarget.EnemyEnableDown );
			list.Add( eActionTarget.EnemyEnableDamage );
			
			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
		private static bool CalcThinkAction_PhysicalAttackHPCostStun( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			List<cCommandActionData> listCAD = new List<cCommandActionData>();
			
			for( int i = (int)cSamurai.eCommandSlot.Typical; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Physical2 && ca.FlagHP == true )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					if( checkExistEnemyEnableStun( enemyDeck , com.Data.Element ) == false ) continue;
					listCAD.Add( ca );
				}
			}
			
			if( listCAD.Count == 0 ) return false;
			
			int r = 0;
			if( listCAD.Count > 1 ) r = UnityEngine.Random.Range( 0 , listCAD.Count );
			
			cCommandActionData commandActionData = listCAD[r];
			action = commandActionData.ID;
			
			float mpRate = actor.getHPRate();
			float rate = BC.SamuraiAIPhysicalAttackHPCostStunRate * 0.01f;
			float rateCheck = mpRate * rate;
			float vRand = UnityEngine.Random.Range( 0f , 1f );
			
			if( vRand > rateCheck ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyAll );
			list.Add( eActionTarget.EnemyEnableStun );
			
			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Magic-icon commands follow the same random pick and MP-scaled chance as the physical
		/// variants.
		/// </summary>
		private static bool CalcThinkAction_MagicAttackDown( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			List<cCommandActionData> listCAD = new List<cCommandActionData>();
			
			for( int i = (int)cSamurai.eCommandSlot.Typical; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Magic )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					if( checkExistEnemyEnableDamage( enemyDeck , com.Data.Element ) == false ) continue;
					listCAD.Add( ca );
				}
			}
			
			if( listCAD.Count == 0 ) return false;
			
			int r = 0;
			if( listCAD.Count > 1 ) r = UnityEngine.Random.Range( 0 , listCAD.Count );
			
			cCommandActionData commandActionData = listCAD[r];
			action = commandActionData.ID;
			
			float mpRate = actor.getMPRate();
			float rate = BC.SamuraiAIMagicAttackDownRate * 0.01f;
			float rateCheck = mpRate * rate;
			float vRand = UnityEngine.Random.Range( 0f , 1f );
			
			if( vRand > rateCheck ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyAll );
			list.Add( eActionTarget.EnemyEnableDown );
			list.Add( eActionTarget.EnemyEnableDamage );

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// This stun variant uses the same SamuraiAIMagicAttackDownRate constant as the down
		/// variant.
		/// </summary>
		private static bool CalcThinkAction_MagicAttackStun( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			List<cCommandActionData> listCAD = new List<cCommandActionData>();
			
			for( int i = (int)cSamurai.eCommandSlot.Typical; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Magic )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					if( checkExistEnemyEnableStun( enemyDeck , com.Data.Element ) == false ) continue;
					listCAD.Add( ca );
				}
			}
			
			if( listCAD.Count == 0 ) return false;
			
			int r = 0;
			if( listCAD.Count > 1 ) r = UnityEngine.Random.Range( 0 , listCAD.Count );
			
			cCommandActionData commandActionData = listCAD[r];
			action = commandActionData.ID;
			
			float mpRate = actor.getMPRate();
			float rate = BC.SamuraiAIMagicAttackDownRate * 0.01f;
			float rateCheck = mpRate * rate;
			float vRand = UnityEngine.Random.Range( 0f , 1f );
			
			if( vRand > rateCheck ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyAll );
			list.Add( eActionTarget.EnemyEnableStun );

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
// 味方ステータス
		
		private static bool CalcThinkAction_ClearNegativeAll( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearNegativeAll && ca.Range == eAttackRange.PartyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;
			
			int valueN = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueN += sam.checkCountBattleStatusNegative();
			}
			
			if( valueN < 10 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearNegativeAllRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.PartyAll );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Needs at least 5 negative statuses on the party, at least one of them a negative
		/// parameter.
		/// </summary>
		private static bool CalcThinkAction_ClearNegativeParameterAll( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearNegativeParameter && ca.Range == eAttackRange.PartyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;
			
			int valueN = 0;
			int valueP = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueN += sam.checkCountBattleStatusNegative();
				valueP += sam.checkCountBattleStatusNegativeParameter();
			}
			
			if( valueN < 5 ) return false;
			if( valueP < 1 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearNegativeParameterAllRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.PartyAll );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Needs at least 5 negative statuses on the party, at least one of them a negative status
		/// effect.
		/// </summary>
		private static bool CalcThinkAction_ClearNegativeStatusAll( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearNegativeStatus && ca.Range == eAttackRange.PartyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;
			
			int valueN = 0;
			int valueP = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueN += sam.checkCountBattleStatusNegative();
				valueP += sam.checkCountBattleStatusNegativeStatus();
			}
			
			if( valueN < 5 ) return false;
			if( valueP < 1 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearNegativeStatusAllRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.PartyAll );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}

		/// <summary>
		/// A single-target cleanse needs just one negative status anywhere in the party and shares
		/// the all-party gate constant. The leader is targeted when it is afflicted, otherwise a
		/// random afflicted ally.
		/// </summary>
		private static bool CalcThinkAction_ClearNegative( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearNegativeAll && ca.Range == eAttackRange.PartySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;

			int valueN = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueN += sam.checkCountBattleStatusNegative();
			}
			
			if( valueN < 1 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearNegativeAllRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.PartyNegativeLeader );
			list.Add( eActionTarget.PartyNegativeRandom );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Fires when any party member has a negative parameter, then targets the leader if it has
		/// one, else a random affected ally.
		/// </summary>
		private static bool CalcThinkAction_ClearNegativeParameter( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearNegativeParameter && ca.Range == eAttackRange.PartySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;

			int valueP = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueP += sam.checkCountBattleStatusNegativeParameter();
			}
			
			if( valueP < 1 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearNegativeParameterRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.PartyNegativeParameterLeader );
			list.Add( eActionTarget.PartyNegativeParameterRandom );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Same as the parameter version, but counts and targets negative status effects.
		/// </summary>
		private static bool CalcThinkAction_ClearNegativeStatus( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearNegativeStatus && ca.Range == eAttackRange.PartySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;

			int valueP = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueP += sam.checkCountBattleStatusNegativeStatus();
			}
			
			if( valueP < 1 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearNegativeStatusRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.PartyNegativeStatusLeader );
			list.Add( eActionTarget.PartyNegativeStatusRandom );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
// 敵ステータス
		
		private static bool CalcThinkAction_ClearPositiveAll( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearPositiveAll && ca.Range == eAttackRange.EnemyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;
			
			int valueP = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueP += sam.checkCountBattleStatusPositive();
			}
			
			if( valueP < 10 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearPositiveAllRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyAll );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Needs at least 5 enemy positives, at least one of them a positive parameter.
		/// </summary>
		private static bool CalcThinkAction_ClearPositiveParameterAll( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearPositiveParameter && ca.Range == eAttackRange.EnemyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;
			
			int valueP = 0;
			int valueS = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueP += sam.checkCountBattleStatusPositive();
				valueS += sam.checkCountBattleStatusPositiveParameter();
			}
			
			if( valueP < 5 ) return false;
			if( valueS == 0 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearPositiveParameterAllRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyAll );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Needs at least 5 enemy positives, at least one of them a positive status effect.
		/// </summary>
		private static bool CalcThinkAction_ClearPositiveStatusAll( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearPositiveStatus && ca.Range == eAttackRange.EnemyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;
			
			int valueP = 0;
			int valueS = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueP += sam.checkCountBattleStatusPositive();
				valueS += sam.checkCountBattleStatusPositiveStatus();
			}
			
			if( valueP < 5 ) return false;
			if( valueS == 0 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearPositiveStatusAllRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyAll );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// A single-target strip aims at the highest-HP enemy that has a positive parameter.
		/// </summary>
		private static bool CalcThinkAction_ClearPositiveParameter( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearPositiveParameter && ca.Range == eAttackRange.EnemySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;

			int valueP = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueP += sam.checkCountBattleStatusPositiveParameter();
			}
			
			if( valueP == 0 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearPositiveParameterRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyPositiveParameterHighestHp );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// A single-target strip aims at the highest-HP enemy that has a positive status effect.
		/// </summary>
		private static bool CalcThinkAction_ClearPositiveStatus( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.AddStatus == eBattleStatus.ClearPositiveStatus && ca.Range == eAttackRange.EnemySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;

			int valueP = 0;
			
			foreach( cSamurai sam in targetDeck.Samurai )
			{
				if( sam == null ) continue;
				valueP += sam.checkCountBattleStatusPositiveStatus();
			}
			
			if( valueP == 0 ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			if( r > BC.SamuraiAIClearPositiveStatusRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyPositiveStatusHighestHp );
			
			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
// サポート
		
		private static bool CalcThinkAction_SupportPositiveAll( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Positive && ca.Range == eAttackRange.PartyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;
			
			int r = UnityEngine.Random.Range( 0 , 100 );
			
			if( r > BC.SamuraiAISupportPositiveAllRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.PartyAll );

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Buffs the leader when it is alive, otherwise a random living ally; this also receives
		/// the actor's own deck.
		/// </summary>
		private static bool CalcThinkAction_SupportPositive( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Positive && ca.Range == eAttackRange.PartySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}

			if( action == eCommandAction.None ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			
			if( r > BC.SamuraiAISupportPositiveRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.PartyLeader );
			list.Add( eActionTarget.PartyRandom );

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Debuffs the whole enemy side with no condition beyond usability and the gate.
		/// </summary>
		private static bool CalcThinkAction_SupportNegativeAll( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Negative && ca.Range == eAttackRange.EnemyAll )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			
			if( r > BC.SamuraiAISupportNegativeAllRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyAll );

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// A single-target debuff goes to the highest-HP enemy.
		/// </summary>
		private static bool CalcThinkAction_SupportNegative( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Negative && ca.Range == eAttackRange.EnemySingle )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			
			if( r > BC.SamuraiAISupportNegativeRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.HighestHpEnemy );

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}

		/// <summary>
		/// Uses the first usable Special-icon command on the actor itself; the deck passed is the
		/// actor's own.
		/// </summary>
		private static bool CalcThinkAction_SpecialMove( cSamurai actor , cPvpDeck enemyDeck , cPvpActionQueue queue )
		{
			eCommandAction action = eCommandAction.None;
			
			for( int i = 0; i < cSamurai.COMMAND_MAX; i++ )
			{
				cSamuraiCommand com = actor.getCommand(i);
				if( com == null ) continue;
				
				cCommandActionData ca = com.Data;
				if( ca.Icon == eCommandActionIcon.Special )
				{
					if( actor.checkCommandActionUsable( i ) == false ) continue;
					action = ca.ID;
					break;
				}
			}
			
			if( action == eCommandAction.None ) return false;

			int r = UnityEngine.Random.Range( 0 , 100 );
			
			if( r > BC.SamuraiAISpecialMoveRate ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.Myself );

			CalcThinkAction_Target( enemyDeck , queue , list );
			return true;
		}
		
// 通常
		
		private static bool CalcThinkAction_NormalAttackStun( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = actor.getCommandAction( (int)cSamurai.eCommandSlot.NormalAttack , false );
			cCommandActionData ca = ParamManager.getCommandActionData( action );
			
			if( actor.checkBattleStatusBanPhysical() ) return false;
			
			if( checkExistEnemyStunnedEnableDamage( targetDeck , ca.Element ) == false ) return false;
			
			queue.CommandAction = action;
			
			List<eActionTarget> list = new List<eActionTarget>();
			
			list.Add( eActionTarget.EnemyStunned );
			
			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// The existence check ignores downed enemies that are also stunned, but the EnemyDowned
		/// rule does not exclude them, so either kind of downed enemy can be picked.
		/// </summary>
		private static bool CalcThinkAction_NormalAttackDown( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = actor.getCommandAction( (int)cSamurai.eCommandSlot.NormalAttack , false );
			cCommandActionData ca = ParamManager.getCommandActionData( action );

			if( actor.checkBattleStatusBanPhysical() ) return false;
			
			if( checkExistEnemyDownedEnableDamage( targetDeck , ca.Element ) == false ) return false;
			
			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyDowned );
			
			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}

		/// <summary>
		/// The last attacking fallback: any damageable enemy, chosen at random. When none exists or
		/// physical commands are banned, the ladder falls through to Guard.
		/// </summary>
		private static bool CalcThinkAction_NormalAttack( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = actor.getCommandAction( (int)cSamurai.eCommandSlot.NormalAttack , false );
			cCommandActionData ca = ParamManager.getCommandActionData( action );
			
			if( actor.checkBattleStatusBanPhysical() ) return false;
			
			if( checkExistEnemyEnableDamage( targetDeck , ca.Element ) == false ) return false;
			
			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyEnableDamage );
			
			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}

		/// <summary>
		/// Anger forces a normal attack on any living enemy at random, without checking whether its
		/// element can damage that enemy.
		/// </summary>
		private static bool CalcThinkAction_NormalAttackAngry( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = actor.getCommandAction( (int)cSamurai.eCommandSlot.NormalAttack , false );
			
			if( actor.checkBattleStatusBanPhysical() ) return false;

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.EnemyRandom );
			
			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Always succeeds, which guarantees CalcThinkAction ends with a command.
		/// </summary>
		private static bool CalcThinkAction_Guard( cSamurai actor , cPvpDeck targetDeck , cPvpActionQueue queue )
		{
			eCommandAction action = actor.getCommandAction( (int)cSamurai.eCommandSlot.Guard , false );

			queue.CommandAction = action;

			List<eActionTarget> list = new List<eActionTarget>();

			list.Add( eActionTarget.Myself );

			CalcThinkAction_Target( targetDeck , queue , list );
			return true;
		}
		
		/// <summary>
		/// Tries the rules in list order. A rule either commits a target and breaks, or continues
		/// to the next rule. If no rule commits, the queue keeps its previous target fields. The
		/// whole-side rules set only ForAll and the side, and continue when the command's range
		/// does not match.
		/// </summary>
		private static void CalcThinkAction_Target( cPvpDeck targetDeck , cPvpActionQueue queue , List<eActionTarget> list )
		{
			cCommandActionData ca = ParamManager.getCommandActionData( queue.CommandAction );
			
			foreach( eActionTarget action in list )
			{
				if( action == eActionTarget.EnemyAll )
				{
					if( ca.Range != eAttackRange.EnemyAll ) continue;
					queue.SetTargetSide( true );
					queue.ForAll = true;
					break;
				}
				else if( action == eActionTarget.WeakEnemy )
				{
					eElement comEl = ca.Element;
					bool succeeded = false;
					List<int> listWeakIndex = new List<int>();
					int weakIndex = -1;
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkWeakElement( comEl ) )
						{
							listWeakIndex.Add( i );
						}
					}
					
					if( listWeakIndex.Count == 0 ) continue;
					
					if( listWeakIndex.Count == 1 )
					{
						weakIndex = listWeakIndex[0];
					}
					else
					{
						weakIndex = listWeakIndex[ UnityEngine.Random.Range( 0 , listWeakIndex.Count ) ];
					}
					
					queue.SetTargetSide( true );
					queue.TargetIndex = weakIndex;
					
					succeeded = true;
					
					if( succeeded )
					{
						break;
					}
				}
				else if( action == eActionTarget.HighestHpEnemy )
				{
					// max starts at 0 with a strict comparison, so samurai at 0 HP are never
					// chosen, ties keep the lowest index, and -1 is committed when nothing
					// qualifies.
					int max = 0;
					int realIndex = -1;
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( max < tarSam.HP )
						{
							max = tarSam.HP;
							realIndex = i;
						}
					}
					
					queue.SetTargetSide( true );
					queue.TargetIndex = realIndex;
					break;
				}
				else if( action == eActionTarget.PartyAll )
				{
					if( ca.Range != eAttackRange.PartyAll ) continue;
					queue.SetTargetSide( false );
					queue.ForAll = true;
					break;
				}
				else if( action == eActionTarget.LowestHpParty )
				{
					// -1 acts as an unset marker so the first living ally is always taken; ties
					// keep the lowest index.
					int min = -1;
					int realIndex = -1;
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( min == -1 || min > tarSam.HP )
						{
							min = tarSam.HP;
							realIndex = i;
						}
					}
					
					queue.SetTargetSide( false );
					queue.TargetIndex = realIndex;
					break;
				}
				else if( action == eActionTarget.PartyLeader )
				{
					// Leader rules commit slot 0, so the leader is taken to sit at index 0 of the
					// deck.
					cSamurai tarSam = targetDeck.getLeaderSamurai();
					
					if( tarSam == null ) continue;
					if( tarSam.IsDead ) continue;
					
					queue.SetTargetSide( false );
					queue.TargetIndex = 0;
					break;
				}
				else if( action == eActionTarget.EnemyLeader )
				{
					cSamurai tarSam = targetDeck.getLeaderSamurai();
					
					if( tarSam == null ) continue;
					if( tarSam.IsDead ) continue;
					
					queue.SetTargetSide( true );
					queue.TargetIndex = 0;
					break;
				}
				else if( action == eActionTarget.PartyRandom )
				{
					List<int> indexList = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						indexList.Add( i );
					}
					
					int r = 0;
					if( indexList.Count > 1 ) r = UnityEngine.Random.Range( 0 , indexList.Count );
					
					queue.SetTargetSide( false );
					queue.TargetIndex = indexList[r];
					break;
				}
				else if( action == eActionTarget.PartyRandomWithoutSelf )
				{
					// Excludes the slot matching the actor's index. An empty list continues to the
					// next rule, which is how confusion can end with no target.
					List<int> indexList = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( queue.ActorIndex == i ) continue;
						
						indexList.Add( i );
					}
					
					int r = 0;
					if( indexList.Count > 1 ) r = UnityEngine.Random.Range( 0 , indexList.Count );
					else if( indexList.Count == 0 ) continue;
					
					queue.SetTargetSide( false );
					queue.TargetIndex = indexList[r];
					break;
				}
				else if( action == eActionTarget.EnemyRandom )
				{
					List<int> indexList = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						indexList.Add( i );
					}
					
					int r = 0;
					if( indexList.Count > 1 ) r = UnityEngine.Random.Range( 0 , indexList.Count );
					
					queue.SetTargetSide( true );
					queue.TargetIndex = indexList[r];
					break;
				}
				else if( action == eActionTarget.PartyNegativeLeader )
				{
					// This and the other status-filtered leader and random rules skip samurai
					// whose count for the matching kind is 0.
					cSamurai tarSam = targetDeck.getLeaderSamurai();
					
					if( tarSam == null ) continue;
					if( tarSam.IsDead ) continue;
					
					if( tarSam.checkCountBattleStatusNegative() == 0 ) continue;
					
					queue.SetTargetSide( false );
					queue.TargetIndex = 0;
					break;
				}
				else if( action == eActionTarget.PartyNegativeRandom )
				{
					List<int> indexList = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkCountBattleStatusNegative() == 0 ) continue;
						
						indexList.Add( i );
					}
					
					int r = 0;
					if( indexList.Count > 1 ) r = UnityEngine.Random.Range( 0 , indexList.Count );
					
					queue.SetTargetSide( false );
					queue.TargetIndex = indexList[r];
					break;
				}
				else if( action == eActionTarget.PartyNegativeParameterLeader )
				{
					cSamurai tarSam = targetDeck.getLeaderSamurai();
					
					if( tarSam == null ) continue;
					if( tarSam.IsDead ) continue;
					
					if( tarSam.checkCountBattleStatusNegativeParameter() == 0 ) continue;
					
					queue.SetTargetSide( false );
					queue.TargetIndex = 0;
					break;
				}
				else if( action == eActionTarget.PartyNegativeParameterRandom )
				{
					List<int> indexList = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkCountBattleStatusNegativeParameter() == 0 ) continue;
						
						indexList.Add( i );
					}
					
					int r = 0;
					if( indexList.Count > 1 ) r = UnityEngine.Random.Range( 0 , indexList.Count );
					
					queue.SetTargetSide( false );
					queue.TargetIndex = indexList[r];
					break;
				}
				else if( action == eActionTarget.PartyNegativeStatusLeader )
				{
					cSamurai tarSam = targetDeck.getLeaderSamurai();
					
					if( tarSam == null ) continue;
					if( tarSam.IsDead ) continue;
					
					if( tarSam.checkCountBattleStatusNegativeStatus() == 0 ) continue;
					
					queue.SetTargetSide( false );
					queue.TargetIndex = 0;
					break;
				}
				else if( action == eActionTarget.PartyNegativeStatusRandom )
				{
					List<int> indexList = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkCountBattleStatusNegativeStatus() == 0 ) continue;
						
						indexList.Add( i );
					}
					
					int r = 0;
					if( indexList.Count > 1 ) r = UnityEngine.Random.Range( 0 , indexList.Count );
					
					queue.SetTargetSide( false );
					queue.TargetIndex = indexList[r];
					break;
				}
				else if( action == eActionTarget.EnemyPositiveParameterLeader )
				{
					cSamurai tarSam = targetDeck.getLeaderSamurai();
					
					if( tarSam == null ) continue;
					if( tarSam.IsDead ) continue;
					
					if( tarSam.checkCountBattleStatusPositiveParameter() == 0 ) continue;
					
					queue.SetTargetSide( true );
					queue.TargetIndex = 0;
					break;
				}
				else if( action == eActionTarget.EnemyPositiveParameterRandom )
				{
					List<int> indexList = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkCountBattleStatusPositiveParameter() == 0 ) continue;
						
						indexList.Add( i );
					}
					
					int r = 0;
					if( indexList.Count > 1 ) r = UnityEngine.Random.Range( 0 , indexList.Count );
					
					queue.SetTargetSide( true );
					queue.TargetIndex = indexList[r];
					break;
				}
				else if( action == eActionTarget.EnemyPositiveParameterHighestHp )
				{
					int max = 0;
					int realIndex = -1;
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkCountBattleStatusPositiveParameter() == 0 ) continue;
						
						if( max < tarSam.HP )
						{
							max = tarSam.HP;
							realIndex = i;
						}
					}
					
					queue.SetTargetSide( true );
					queue.TargetIndex = realIndex;
					break;
				}
				else if( action == eActionTarget.EnemyPositiveStatusLeader )
				{
					cSamurai tarSam = targetDeck.getLeaderSamurai();
					
					if( tarSam == null ) continue;
					if( tarSam.IsDead ) continue;
					
					if( tarSam.checkCountBattleStatusPositiveStatus() == 0 ) continue;
					
					queue.SetTargetSide( true );
					queue.TargetIndex = 0;
					break;
				}
				else if( action == eActionTarget.EnemyPositiveStatusRandom )
				{
					List<int> indexList = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkCountBattleStatusPositiveStatus() == 0 ) continue;
						
						indexList.Add( i );
					}
					
					int r = 0;
					if( indexList.Count > 1 ) r = UnityEngine.Random.Range( 0 , indexList.Count );
					
					queue.SetTargetSide( true );
					queue.TargetIndex = indexList[r];
					break;
				}
				else if( action == eActionTarget.EnemyPositiveStatusHighestHp )
				{
					int max = 0;
					int realIndex = -1;
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkCountBattleStatusPositiveStatus() == 0 ) continue;
						
						if( max < tarSam.HP )
						{
							max = tarSam.HP;
							realIndex = i;
						}
					}
					
					queue.SetTargetSide( true );
					queue.TargetIndex = realIndex;
					break;
				}
				else if( action == eActionTarget.Myself )
				{
					// Looks up the actor's own index in the deck that was passed in and continues
					// if that slot is empty or dead.
					cSamurai tarSam = targetDeck.getSamurai( queue.ActorIndex );
					
					if( tarSam == null ) continue;
					if( tarSam.IsDead ) continue;
					
					queue.SetTargetSide( false );
					queue.TargetIndex = queue.ActorIndex;
					break;
				}
				else if( action == eActionTarget.EnemyEnableDamage )
				{
					// Unlike the down, stun, downed and stunned rules, this one does not check for
					// an empty list before indexing it.
					List<int> index = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkEnableDamage( ca.Element ) == false ) continue;
						
						index.Add( i );
					}
					
					int r = 0;
					if( index.Count > 1 ) r = UnityEngine.Random.Range( 0 , index.Count );
					
					queue.SetTargetSide( true );
					queue.TargetIndex = index[r];
					break;
				}
				else if( action == eActionTarget.EnemyEnableDown )
				{
					List<int> index = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkEnableDown( ca.Element ) == false ) continue;
						
						index.Add( i );
					}
					
					if( index.Count == 0 ) continue;
					
					int r = 0;
					if( index.Count > 1 ) r = UnityEngine.Random.Range( 0 , index.Count );
					
					queue.SetTargetSide( true );
					queue.TargetIndex = index[r];
					break;
				}
				else if( action == eActionTarget.EnemyEnableStun )
				{
					List<int> index = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						
						if( tarSam.checkEnableStun( ca.Element ) == false ) continue;
						
						index.Add( i );
					}
					
					if( index.Count == 0 ) continue;
					
					int r = 0;
					if( index.Count > 1 ) r = UnityEngine.Random.Range( 0 , index.Count );
					
					queue.SetTargetSide( true );
					queue.TargetIndex = index[r];
					break;
				}
				else if( action == eActionTarget.EnemyDowned )
				{
					List<int> index = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						if( tarSam.Down == false ) continue;
						if( tarSam.checkEnableDamage( ca.Element ) == false ) continue;
						
						index.Add( i );
					}
					
					if( index.Count == 0 ) continue;
					
					int r = 0;
					if( index.Count > 1 ) r = UnityEngine.Random.Range( 0 , index.Count );
					
					queue.SetTargetSide( true );
					queue.TargetIndex = index[r];
					break;
				}
				else if( action == eActionTarget.EnemyStunned )
				{
					List<int> index = new List<int>();
					
					for( int i = 0; i < cPvpDeck.SAMURAI_MAX; i++ )
					{
						cSamurai tarSam = targetDeck.getSamurai( i );
						
						if( tarSam == null ) continue;
						if( tarSam.IsDead ) continue;
						if( tarSam.Stun == false ) continue;
						if( tarSam.checkEnableDamage( ca.Element ) == false ) continue;
						
						index.Add( i );
					}
					
					if( index.Count == 0 ) continue;
					
					int r = 0;
					if( index.Count > 1 ) r = UnityEngine.Random.Range( 0 , index.Count );
					
					queue.SetTargetSide( true );
					queue.TargetIndex = index[r];
					break;
				}
			}
		}

		/// <summary>
		/// Scans every non-null, living samurai in the deck's Samurai collection and reports
		/// whether any can take damage from the given element. AI routines call it before
		/// committing to a command.
		/// </summary>
		private static bool checkExistEnemyEnableDamage( cPvpDeck deck , eElement el )
		{
			foreach( cSamurai sam in deck.Samurai )
			{
				if( sam == null ) continue;
				if( sam.IsDead ) continue;
				if( sam.checkEnableDamage( el ) ) return true;
			}
			
			return false;
		}

		/// <summary>
		/// Reports whether any living samurai can be knocked down by the element.
		/// </summary>
		private static bool checkExistEnemyEnableDown( cPvpDeck deck , eElement el )
		{
			foreach( cSamurai sam in deck.Samurai )
			{
				if( sam == null ) continue;
				if( sam.IsDead ) continue;
				if( sam.checkEnableDown( el ) ) return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Reports whether any living samurai can be stunned by the element.
		/// </summary>
		private static bool checkExistEnemyEnableStun( cPvpDeck deck , eElement el )
		{
			foreach( cSamurai sam in deck.Samurai )
			{
				if( sam == null ) continue;
				if( sam.IsDead ) continue;
				if( sam.checkEnableStun( el ) ) return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Counts only samurai that are down but not stunned.
		/// </summary>
		private static bool checkExistEnemyDownedEnableDamage( cPvpDeck deck , eElement el )
		{
			foreach( cSamurai sam in deck.Samurai )
			{
				if( sam == null ) continue;
				if( sam.IsDead ) continue;
				if( sam.Down == false ) continue;
				if( sam.Stun ) continue;
				if( sam.checkEnableDamage( el ) ) return true;
			}
			
			return false;
		}

		/// <summary>
		/// Counts only stunned samurai that the element can still damage.
		/// </summary>
		private static bool checkExistEnemyStunnedEnableDamage( cPvpDeck deck , eElement el )
		{
			foreach( cSamurai sam in deck.Samurai )
			{
				if( sam == null ) continue;
				if( sam.IsDead ) continue;
				if( sam.Stun == false ) continue;
				if( sam.checkEnableDamage( el ) ) return true;
			}
			
			return false;
		}
	}
}
