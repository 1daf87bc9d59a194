/*
 * Runs one battle turn as a resumable state machine. Each UpdateTurn call moves m_TurnState
 * through as many states as it can with goto case, and it returns as soon as it must wait on a
 * timer, the camera, a demo, a fade or the UI, so a later call resumes at the stored state. A turn
 * goes from Start through an optional camera move, the notice and tutorial, and the kunoichi
 * command check to the start-of-turn leader, samurai and enemy skills, then Action and End, and
 * back to Start; a defeat branches to Lose, the lose demo and the continue prompt.
 * UpdateLeaderSkill, UpdateSamuraiSkill and UpdateEnemySkill share m_LeaderSkillState, and each
 * leaves it at Start when it returns true, so the next one begins from its own Start step.
 */
using System;
using UnityEngine;
using Samurai.ThreeD;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 戦闘メイン.
	/// </summary>
	public partial class cSceneControllerBattleMain : aSceneController
	{
		// ***********************************************************************
		// システム
		// ***********************************************************************
		/// <summary>
		/// ターンの更新.
		/// </summary>
		private void UpdateTurn()
		{
			switch( m_TurnState ){
				// None does nothing, so UpdateTurn stays idle until m_TurnState is assigned
				// another value.
				case eTurnState.None: { break; }

				// ターン開始
				case eTurnState.Start:
				{
					// ターン開始時にパラメータの初期化を行う
					m_BattleCalc.Turn += 1;
					m_UIMain.Turn( m_BattleCalc.Turn );
					// Per-turn flags and advantage are cleared, and the kunoichi command status is
					// refreshed and re-enabled, so no escape failure or command lock carries over
					// from the previous turn.
					m_BattleCalc.resetPerformedFlag();
					m_BattleCalc.clearAdvantage();
					m_BattleCalc.UpdateBattleStatusKunoichiCommand();
					KunoichiCommandEnable = true;
					m_BattleCalc.EscapeFailedFlag = false;
					m_UIMain.SetKunoichiMode( false );
					if ( m_FieldData != null )
					{
						// BattleTurnMax keeps the highest turn reached. For example, reaching turn
						// 4 with a stored 3 raises it to 4, while a stored 6 stays 6.
						if ( m_BattleCalc.Turn > m_FieldData.BattleTurnMax )
						{
							m_FieldData.BattleTurnMax = m_BattleCalc.Turn;
						}
					}
					
					// When FirstAction is set, the actor order is not rebuilt here. A pending
					// m_isContinue is then kept until a later Start where FirstAction is false.
					if ( !m_BattleCalc.FirstAction ){
						m_BattleCalc.setActorTurnArray(); //行動動作順決定
						
						// m_isContinue is set by the Continue choice further down. On the next
						// eligible Start, downAllEnemy is called, the leader skill is reactivated
						// and samurai skill use counts are reset, and the flag is then cleared so
						// this happens once per continue.
						if(m_isContinue){
							BattleCalc.downAllEnemy();
							ReActivateLeaderSkill();
							ResetSamuraiSkillUseCount();
							m_isContinue = false;
						}
						// The debug reserve order replaces the order that setActorTurnArray just
						// built.
						if ( m_UIMain.DebugReserveSamurai ) {
							m_BattleCalc.setActorTurnArrayDebug();
						}
					}

					m_BattleCalc.GuardSetActorTurnArray = false;

					// When CheckKunoichiCommand is true, the turn first pulls the camera back to
					// the whole field; otherwise it goes straight to the notice. The goto after
					// this if is reached only from the true branch, because the else jumps away.
					if ( m_BattleCalc.CheckKunoichiCommand() )
					{
						// カメラを全体指定位置に移動する
						m_TurnState = eTurnState.MoveAllCamera;
					}
					else
					{
						// ターン開始の告知
						m_TurnState = eTurnState.StartNotice;
						goto case eTurnState.StartNotice;
					}
					goto case eTurnState.MoveAllCamera;
				}

				// カメラを全体指定位置に移動する
				case eTurnState.MoveAllCamera:
				{
					// While wait reports it is still running, the call returns and MoveAllCamera
					// is kept, so the camera moves only after one second.
					if ( wait( 1.0f ) )
					{
						return ;
					}

					m_BattleCamera.moveGlobalCameraToEntire( 11, 0.2f, 0.0f, false );

					showPlayerSideAll();
					
					// ターン開始の告知
					m_TurnState = eTurnState.StartNotice;
					goto case eTurnState.StartNotice;
				}
					
				// ターン開始の告知
				case eTurnState.StartNotice:
				{
					// The notice waits for the camera move to stop and then for the battle demo to
					// end, and releases the demo only after it has ended.
					if ( m_BattleCamera.isGlobalCameraMoving() )
					{
						return ;
					}
					
					if( !m_BattleDemo.battleDemoIsEnd() ) return;
					m_BattleDemo.Release();

					// While TurnCheck is set, StartNotice is kept and polled again on later calls.
					// Once it clears, the tutorial runs if one exists for this wave; otherwise the
					// action fork runs.
					if ( !m_UIMain.TurnCheck )
					{
						if( m_UIMain.checkTutorialExist( m_isWave , m_WaveCount) ) {
							m_ShowTutorial = true;
							m_TurnState = eTurnState.Tutorial;
							goto case eTurnState.Tutorial;
						}else{
							m_TurnState = eTurnState.ForkAction;
							goto case eTurnState.ForkAction;
						}
					}

					break;
				}
				case eTurnState.Tutorial:
					// The tutorial state polls until TutorialCheck clears and then forks in the
					// same call.
					if( !m_UIMain.TutorialCheck ) {
						m_TurnState = eTurnState.ForkAction;
					}else{
						break;
					}
					goto case eTurnState.ForkAction;

				// アクション
				case eTurnState.ForkAction:
					// m_ActionState is reset to Start for this turn, and the team order is shown
					// before the command and skill checks.
					m_ActionState = eActionState.Start;
					m_UIMain.ShowTeamOrder( true );
					// A successful kunoichi command plays its fade demo and defers the skill
					// checks until that demo ends. Otherwise the same leader, enemy, stand-alone
					// order used after the demo is applied now. Start-turn samurai skills are
					// reached only through LeaderSkill.
					if ( m_BattleCalc.UpdateKunoichiCommand() )
					{
						//くの一の指示成功デモを再生
						m_BattleDemo.KunoichiCommandFade(null);
						m_TurnState = eTurnState.ShowKunoichiCommandEffect;
					}
					else
					{
						if ( m_BattleCalcSamuraiSkill.calcActivateSkillStartTurn() )
						{
							// リーダースキル
							m_TurnState = eTurnState.LeaderSkill;
							goto case eTurnState.LeaderSkill;
						}
						else if ( m_BattleCalcEnemySkill.calcActivateSkillStartTurn() )
						{
							// 敵のスキル
							m_TurnState = eTurnState.EnemySkill;
							goto case eTurnState.EnemySkill;
						}
						else
						{
							// くの一指示単体で出撃できたらduringIfempty表示
							m_TurnState = eTurnState.CheckKunoichiStandAlone;
							goto case eTurnState.CheckKunoichiStandAlone;
						}
					}
					// Reached only after a successful kunoichi command, since every other branch
					// above jumps away.
					goto case eTurnState.ShowKunoichiCommandEffect;
					
				// くの一の指示エフェクト表示
				case eTurnState.ShowKunoichiCommandEffect:
					//デモ開始ウェイトを入れる
					if( wait(1.0f) ) return;
					
					// After the one-second wait, the demo is released and its end sequence
					// started; the next state waits for that sequence to finish.
					m_BattleDemo.Release();
					m_BattleDemo.KunoichiCommandDemoEnd();
					m_TurnState = eTurnState.ShowKunoichiCommandEffectEnd;	
					goto case eTurnState.ShowKunoichiCommandEffectEnd;
					
				// くの一の指示エフェクト表示終了を待つ
				case eTurnState.ShowKunoichiCommandEffectEnd:
					if( !m_BattleDemo.battleDemoIsEnd() ) return;//デモが終わったら処理
					m_BattleDemo.Release();
					// Same branching as in ForkAction, now applied once the command demo has
					// ended.
					if ( m_BattleCalcSamuraiSkill.calcActivateSkillStartTurn() )
					{
						// リーダースキル
						m_TurnState = eTurnState.LeaderSkill;
						goto case eTurnState.LeaderSkill;
					}
					else if ( m_BattleCalcEnemySkill.calcActivateSkillStartTurn() )
					{
						// 敵のスキル
						m_TurnState = eTurnState.EnemySkill;
						goto case eTurnState.EnemySkill;
					}
					else
					{
						// くの一指示単体で出撃できたらduringIfempty表示
						m_TurnState = eTurnState.CheckKunoichiStandAlone;
						goto case eTurnState.CheckKunoichiStandAlone;
					}

				// くのいち指示
				case eTurnState.KunoichiCommand:
				{
					// Each call runs UpdateKunoichiCommand. If m_Retire is set during it, the
					// result becomes Lose and the Lose state runs in the same call.
					UpdateKunoichiCommand();
					if ( m_Retire )
					{
						m_ResultStatus = eBattleResult.Lose;
						m_TurnState = eTurnState.Lose;
						goto case eTurnState.Lose;
					}
					break;
				}

				// リーダースキル処理
				case eTurnState.LeaderSkill:
				{
					// UpdateLeaderSkill returns true only once no further start-turn leader skill
					// is found, so this state repeats across calls until then and then always
					// moves on to the samurai skills.
					if ( UpdateLeaderSkill( eSkillTiming.StartTurn ) )
					{
						// 侍スキルに移動
						m_TurnState = eTurnState.SamuraiSkill;
						goto case eTurnState.SamuraiSkill;
					}
					break;
				}
				
				// 侍スキル処理
				case eTurnState.SamuraiSkill:
				{
					// Enemy start-turn skills are checked only after the samurai skills finish,
					// which gives the order leader, samurai, enemy.
					if ( UpdateSamuraiSkill( eSkillTiming.StartTurn ) )
					{
						if ( m_BattleCalcEnemySkill.calcActivateSkillStartTurn() )
						{
							// 敵のスキル
							m_TurnState = eTurnState.EnemySkill;
							goto case eTurnState.EnemySkill;
						}
						else
						{
							// くの一指示単体で出撃できたらduringIfempty表示
							m_TurnState = eTurnState.CheckKunoichiStandAlone;						
							goto case eTurnState.CheckKunoichiStandAlone;
						}
					}
					break;
				}

				// 敵スキル処理
				case eTurnState.EnemySkill:
				{
					// Once the enemy skills are done, the turn always continues to the stand-alone
					// check.
					if ( UpdateEnemySkill( eSkillTiming.StartTurn ) )
					{
						// くの一指示単体で出撃できたらduringIfempty表示
						m_TurnState = eTurnState.CheckKunoichiStandAlone;
						goto case eTurnState.CheckKunoichiStandAlone;
					}
					break;
				}

				case eTurnState.CheckKunoichiStandAlone:
				{
					// The turn-based battle status is updated before the check. In manual play,
					// with the command still enabled and no samurai able to act, the kunoichi
					// command opens in skip mode and m_TurnState is not changed here; in every
					// other case the turn moves to Action.
					m_BattleCalc.UpdateBattleStatusTurnBase();
					if ( !m_AutoBattle && KunoichiCommandEnable && !isExistExecutableSamurai() )
					{
						switchKunoichiCommand();
						UIMain.SetKunoichiCommandSkipMode( true );
					}
					else
					{
						m_TurnState = eTurnState.Action;
						goto case eTurnState.Action;
					}
					break;
				}

				// アクション処理
				case eTurnState.Action:
				{
					// UpdateTurnAction runs on each call while the state is Action. Setting
					// m_Retire ends the battle as a loss in the same call.
					UpdateTurnAction();
					if ( m_Retire )
					{
						m_ResultStatus = eBattleResult.Lose;
						m_TurnState = eTurnState.Lose;
						goto case eTurnState.Lose;
					}
					break;
				}

				// ターン終了
				case eTurnState.End:
				{
					// End-turn effect timing is applied first, before deciding whether the battle
					// is over.
					m_BattleCalc.updateBattleStatusAll( eTimingSkillEffectEnd.EndTurn);
					
					// When the battle is over, the auto setting in use is stored in
					// m_AutoBattleEnd before auto battle is turned off, and end-battle samurai
					// skills fire. m_MainState then moves to the next enum value by adding one to
					// its integer, so this relies on the member order of eMainState.
					if ( m_BattleEnd )
					{
						m_AutoBattleEnd = m_UIMain.isAutoMode;
						m_UIMain.ShowControlPanel( false );
						setAutoBattle( false );
						m_BattleCalcSamuraiSkill.calcActivateSkillEndBattle();
						m_MainState = ( eMainState )( ( int )m_MainState + 1 );
					}
					else if ( !UIMain.isShowingSamuraiStatusDetail )
					{
						// The next turn starts only when no samurai status detail is open; while
						// one is open, End is kept and rechecked.
						m_TurnState = eTurnState.Start;
						goto case eTurnState.Start;
					}
					break;
				}

				// 敗北
				case eTurnState.Lose:
				{
					// Lose waits while the status detail is open. The result lists are copied into
					// m_BattleInfo before SaveEnabled receives it, so the field save sees them.
					if ( UIMain.isShowingSamuraiStatusDetail ) { break; }
					
					//任務以外はバトル結果を先に保存するため既定の処理に合わせておく
					m_BattleInfo.SamuraiResultList = m_BattleCalc.getSamuraiResultList();
					m_BattleInfo.EnemyResultList = m_BattleCalc.getEnemyResultList();
					
					if ( m_FieldData != null )
					{
						m_FieldData.loseEnemyParty();
						m_FieldData.SaveEnabled( false, m_BattleInfo, true );
						m_NoContinue = m_FieldData.Infomation.TermNoContinue;
					}
					if ( m_isTower )
					{
						ParamManager.Tower.SaveLocalStrage( false, false );
					}
					
					// All battle UI is hidden, auto battle is disabled, and fast-forward is forced
					// off and applied before the lose demo.
					m_UIMain.ShowTeamOrder( false );
					m_UIMain.ShowCommand( false, false );
					m_UIMain.HideTarget( m_BattleDemo );
					m_BattlePoint.hideTargetAll();
					DisplayEnemyStatus( false );
					setAutoBattle( false );
					m_BattleDemo.FF = false;
					m_UIMain.SetFFMode( m_BattleDemo.FF );
					applyFFMode();
					
					// m_LoseDemoFlag is raised here, and LoseDemo waits until it is cleared; this
					// method never clears it.
					m_LoseDemoFlag = true;
					m_TurnState = eTurnState.LoseDemo;
					break;
				}
				
				case eTurnState.LoseDemo:
					if( m_LoseDemoFlag ) break;
					//デモが終わったらウィンドウを出す
					if( m_isMovingLoad ) break;
					// Once the demo flag has cleared and no load is moving, full-screen touch is
					// disabled and the continue prompt runs in the same call.
					GenericUI.SetEnabledTouchFullscreen(false);
					m_TurnState = eTurnState.Continue;
					goto case eTurnState.Continue;

				// 継続するか
				case eTurnState.Continue:
				{
					// Finish resources are released on every call in which the continue UI exists
					// and is initialized.
					if( m_UIContinue != null && m_UIContinue.IsInitialize )
					{
						m_UIMain.ReleaseFinishResource();
					}
					switch ( UpdateContinue() )
					{
						// Continuing sets m_isContinue for the next Start. It then saves either
						// the tower progress or the field state with cleared results, fades to
						// black over 0.25 seconds and plays a voice keyed by the kunoichi ID
						// padded to three digits; for example, ID 7 gives VO_KUNOICHI_007.
						case eUpdateContinueReturn.Continue:
							m_isContinue = true;
							if ( m_isTower )
							{
								ParamManager.Tower.SaveLocalStrage( true, false );
							}
							else if ( m_FieldData != null )
							{
								m_FieldData.clearBattleResult();
								m_FieldData.SaveEnabled( true, m_BattleInfo, false );
								m_BattleInfo.clearResultList();
							}
							
							GenericUI.SetFadeProperty( new Color( 0.0f, 0.0f, 0.0f, 0.0f ), Color.black, 0.25f);
							SoundManager.PlayVoice( string.Format( "VO_KUNOICHI_{0:000}", ( int )m_Player.Kunoichi.ID ),Constants.KUNOICHI_VOICE_EXEC_CONTINUE, false );
							GenericUI.FadeOut(0);
							m_loadSamuraiContinueEffect = true;
							m_TurnState = eTurnState.ContinueAction;
							break;

						// Giving up marks the battle ended, sets the kunoichi animator State to 3,
						// records the field loss and moves to End, whose battle-end branch then
						// advances m_MainState.
						case eUpdateContinueReturn.GiveUp:
							m_UIMain.ReleaseFinishResource();
							m_BattleEnd = true;
							m_BattleDemo.Kunoichi.Anim.SetInteger( "State", 3 );
							if ( m_FieldData != null )
							{
								m_FieldData.loseEnemyParty();
								m_FieldData.SaveEnabled( false, m_BattleInfo, true );
							}
							m_TurnState = eTurnState.End;
							break;

						// On Execute nothing changes, and Continue is polled again on the next
						// call.
						case eUpdateContinueReturn.Execute:
						{
							break;
						}
					}
					break;
				}
				
				case eTurnState.ContinueAction:
				
					// ContinueAction waits for the fade and then for any moving load, and restores
					// the default fade settings between the two waits.
					if( GenericUI.IsFadePlaying ) break;
					
					GenericUI.SetFadeDefaultProperty();
					
					//デモ開始ウェイトを入れる
					if( m_isMovingLoad ) break;
					
					m_UIMain.uiFilter.Hide( 0.0f, 0.0f );
					m_BattleDemo.Release();
					
					m_BattleDemo.ResetKunoichiState();
					m_DefeatedFlag = false;
					// The continue UI is destroyed and the field set to null, so a later Continue
					// state skips the resource release tied to it.
					m_UIContinue.Destroy( true );
					m_UIContinue = null;
					m_UIMain.ShowTeamOrder( true );
					m_BattleDemo.battleDemoBattleStartInstantiate( m_BossFlag );
					m_BattleDemo.continueDemo(m_BattleCalc.getFirstActionSamurai(),null);

					m_samuraiContinueEffect.Exec(m_BattleCalc);
					
					// continueSamurai is called for each of the five party slots after the
					// continue effect has run.
					for ( int i = 0 ; i < 5 ; i++ )
					{
						m_BattleCalc.continueSamurai( i );
					}

					SoundManager.PlaySE("PermanentlySE", "dim_bgm_off", false);

					// Start is assigned without goto, so the new turn begins on the next call, and
					// that Start sees m_isContinue set.
					m_TurnState = eTurnState.Start;
					break;
			}
		}

		/// <summary>
		/// ターンの処理終了.
		/// </summary>
		private void UpdateEnd()
		{
			// Samurai status is initialized first, and only then is m_isDestroyDummy raised.
			initializeSamuraiStatus();
			
			m_isDestroyDummy = true;
		}

		/// <summary>
		/// リーダースキルの更新.
		/// </summary>
		/// <returns>true: 終了 / false: 継続中.</returns>
		/// <param name="timing">タイミング.</param>
		private bool UpdateLeaderSkill( eSkillTiming timing )
		{
			// ret stays false on every path except the Start step finding no leader skill. A true
			// result therefore leaves m_LeaderSkillState at Start for the next skill updater.
			bool ret = false;
			
			switch ( m_LeaderSkillState )
			{
				// 開始処理
				case eLeaderSkillState.Start:
				{
					
					// The effect flag defaults to true, so Wait pauses for one second; StartBattle
					// timing clears it.
					m_SkillEffectFlag = true;
					// リーダースキルの取得
					cBattleCalcSamuraiSkill.sActivatedSkill aLeaderSkill = m_BattleCalcSamuraiSkill.getActivateLeaderSkill( timing );
					// With no leader skill left, the method returns true without changing state.
					if ( aLeaderSkill.LeaderSkill == null )
					{
						ret = true;
					}
					else
					{
						int skillIndex = 0;
						int leaderKey = aLeaderSkill.EffectKey;
						// A leader skill uses only slot 0 of the active samurai skill list and is
						// stored with Show true and its effect key.
						setActiveSamuraiSkillData( skillIndex, new sActiveSamuraiSkillData( aLeaderSkill.LeaderSkill.Data, aLeaderSkill.Samurai, true ,leaderKey ) );
						
						// At StartBattle the status display is hidden and the effect flag is
						// cleared. Wait then skips its pause, and the calcAdd calls receive false
						// for that flag.
						if ( timing == eSkillTiming.StartBattle )
						{
							//ゲームスタート時のステータス表示を(死発生時はオフ)非表示にする
							var data = getActiveSamuraiSkillData( 0 );
							data.Show = false;
							setActiveSamuraiSkillData( 0, data );
							m_SkillEffectFlag = false;
						}
						else
						{
							//リーダースキル表示に
							DisplayStatus( false );
						}
						
						m_LeaderSkillState = eLeaderSkillState.Show;
					}
					break;
				}

				case eLeaderSkillState.Show:
				{
					// Show waits while a cut-in plays, then marks slot 0 hidden. A PartySingle
					// skill opens samurai target selection before the feedback step.
					if ( m_UIMain.IsCutIn ) { break; }
					sActiveSamuraiSkillData data = getActiveSamuraiSkillData( 0 );
					data.Show = false;
					setActiveSamuraiSkillData( 0, data );
					sActiveSamuraiSkillData skillData = getActiveSamuraiSkillData(0);
					if( skillData.Data.Range == eAttackRange.PartySingle ) {
						ShowSamuraiTarget();
					}
					m_LeaderSkillState = eLeaderSkillState.Feedback;
					goto case eLeaderSkillState.Feedback;
				}

				case eLeaderSkillState.Feedback:
				{
					sActiveSamuraiSkillData skillData = getActiveSamuraiSkillData( 0 );
					cLeaderSkill skill = new cLeaderSkill( (cLeaderSkillData)skillData.Data );
					sActiveSamuraiSkillData aActiveSamuraiSkillData = getActiveSamuraiSkillData( 0 );
					switch ( aActiveSamuraiSkillData.Data.Range )
					{
						// 味方1人
						case eAttackRange.PartySingle:
							// A negative index means no target has been chosen yet; returning
							// false keeps Feedback, so the selection is polled again. Once a
							// target is chosen, the target UI is hidden and the reserve samurai at
							// that index receives the skill.
							int targetIndex = m_UIMain.GetTargetOne();
							if( targetIndex >= 0 ) {
								m_UIMain.HideTarget( m_BattleDemo );
								m_BattleCalcSamuraiSkill.calcAddLeaderSkillForSamurai( getActiveSamuraiSkillData( 0 ).Samurai, skill, m_Player.Deck.getSamuraiOnReserve( targetIndex ) , m_SkillEffectFlag );
							}else{
								return false;
							}
							break;

						// 味方全体
						case eAttackRange.PartyAll:
							// Applied to each of the five reserve slots in turn.
							for ( int i = 0; i < 5; i++ )
							{
								m_BattleCalcSamuraiSkill.calcAddLeaderSkillForSamurai( getActiveSamuraiSkillData( 0 ).Samurai, skill, m_Player.Deck.getSamuraiOnReserve( i ) , m_SkillEffectFlag );
							}
							break;
					
						// 敵1体
						case eAttackRange.EnemySingle:
							// EnemySingle applies the skill to the enemy that is currently
							// targeted.
							m_BattleCalcSamuraiSkill.calcAddLeaderSkillForEnemy( getActiveSamuraiSkillData( 0 ).Samurai, skill, m_BattleCalc.getTargetEnemy() , m_SkillEffectFlag );
							break;
					
						// 敵全体
						case eAttackRange.EnemyAll:
							for ( int i = 0; i < 5; i++ )
							{
								m_BattleCalcSamuraiSkill.calcAddLeaderSkillForEnemy( getActiveSamuraiSkillData( 0 ).Samurai, skill, m_BattleCalc.getEnemy( i ) , m_SkillEffectFlag );
							}
							break;
						
						case eAttackRange.Myself:
							m_BattleCalcSamuraiSkill.calcAddLeaderSkillForSamurai( getActiveSamuraiSkillData( 0 ).Samurai, skill, getActiveSamuraiSkillData( 0 ).Samurai , m_SkillEffectFlag);
							break;
					}
					// A range not listed here applies nothing but still moves on to Wait.
					m_LeaderSkillState = eLeaderSkillState.Wait;
					break;
				}

				case eLeaderSkillState.Wait:
				{
					// フィードバックをみせる
					if ( m_SkillEffectFlag && wait( 1.0f ) )
					{
						return ret;
					}
					m_LeaderSkillState = eLeaderSkillState.Start;
					goto case eLeaderSkillState.Start;
				}

				case eLeaderSkillState.End:
				{
					break;
				}
				
				// Any unexpected state restarts from Start.
				default:
					m_LeaderSkillState = eLeaderSkillState.Start;
					goto case eLeaderSkillState.Start;
			}

			return ret;
		}

		/// <summary>
		/// 侍スキルの更新.
		/// </summary>
		/// <returns>true: 終了 / false: 継続中.</returns>
		/// <param name="timing">タイミング.</param>
		private bool UpdateSamuraiSkill( eSkillTiming timing )
		{
			// These locals are rebuilt on every call. isAddDamage stays true unless
			// CommandActionData exists, in which case it follows EnablePursuit.
			bool ret = false;
			cBattleCalcSamuraiSkill.sActivatedSkill[] activatedSkills;
			int samuraiSkillEffectKey = 0;
			bool isActiveList = false;
			bool isAddDamage = true;

			switch ( m_LeaderSkillState )
			{
				// 開始処理
				case eLeaderSkillState.Start:
				{
					// 侍スキルの取得
					activatedSkills = m_BattleCalcSamuraiSkill.getActivateSamuraiSkill( timing );
					int skillIndex = 0;
					if(m_BattleCalc.CommandActionData != null) {
						isAddDamage = m_BattleCalc.CommandActionData.EnablePursuit;
					}
					
					// Null entries are skipped, and a KunoichiPursuit skill is dropped when
					// pursuit is disabled. Each kept skill takes the next slot; for example,
					// entries [null, A, B] fill slots 0 and 1 and leave skillIndex at 2.
					for ( int i = 0; i < activatedSkills.Length; i++ )
					{
						if ( activatedSkills[ i ].SamuraiSkill == null )
						{
							continue;
						}
						
						if(activatedSkills[ i ].SamuraiSkill.Data.Effect == eSkillEffect.KunoichiPursuit){
							if(!isAddDamage) continue;
						}
						int activeKey = activatedSkills[ i ].EffectKey;
						setActiveSamuraiSkillData( skillIndex, new sActiveSamuraiSkillData( activatedSkills[ i ].SamuraiSkill.Data, activatedSkills[ i ].Samurai, true ,activeKey) );
						
						//リーダースキル表示に
						DisplayStatus( false );
						
						m_LeaderSkillState = eLeaderSkillState.Show;
						skillIndex++;
						isActiveList = true;
					}
					
					// cutActiveSamuraiSkillData is given the number of slots filled in this round.
					cutActiveSamuraiSkillData( skillIndex );
					
					// If no skill is kept, the method returns true with the state still at Start.
					if ( !isActiveList )
					{
						return true;
					}
					break;
				}

				// リーダースキル表示
				case eLeaderSkillState.Show:
				{
					// 全部発揮.
					for (int i = 0; i < m_ActiveSamuraiSkillDataList.Count; i++)
					{
						// Show clears the Show flag on every entry that has a samurai, and
						// Feedback runs on the next call.
						if ( getActiveSamuraiSkillData( i ).Samurai == null )
						{
							continue;
						}
						sActiveSamuraiSkillData data = getActiveSamuraiSkillData( i );
						data.Show = false;
						setActiveSamuraiSkillData( i, data );
					}
					m_LeaderSkillState = eLeaderSkillState.Feedback;
					break;
				}

				// リーダースキル効果表示
				case eLeaderSkillState.Feedback:
				{
					samuraiSkillEffectKey = 0;
					
					foreach ( sActiveSamuraiSkillData activeSamuraiSkillData in m_ActiveSamuraiSkillDataList )
					{
						// Each entry's own effect key is read before the null check and passed to
						// its calcAdd call.
						samuraiSkillEffectKey = activeSamuraiSkillData.EffectKey;
						
						if ( activeSamuraiSkillData.Samurai == null )
						{
							continue;
						}

						cSamuraiSkill skillData = new cSamuraiSkill( (cSamuraiSkillData)activeSamuraiSkillData.Data );
						
						switch ( activeSamuraiSkillData.Data.Range )
						{
							// 味方1人
							case eAttackRange.PartySingle:
								
								// PartySingle targets the acting samurai, or the target samurai
								// when there is no actor.
								cSamurai actorSamurai = m_BattleCalc.getActorSamurai();
								//レベルデフォルト値
								if( actorSamurai == null ) actorSamurai = m_BattleCalc.getTargetSamurai();
								
								// Actions are recalculated only at ShowDirection timing and only
								// when calcAdd reports true. At StartTurn, the timing UpdateTurn
								// uses, effects are added without recalculation.
								if(m_BattleCalcSamuraiSkill.calcAddSamuraiSkillForSamurai( activeSamuraiSkillData.Samurai, skillData, actorSamurai, samuraiSkillEffectKey )
										&& timing == eSkillTiming.ShowDirection)
								{
									m_BattleCalc.recalcActionForSamurai( actorSamurai );
								}
								break;

							// 味方全体
							case eAttackRange.PartyAll:
								
								//バフ対象は全員
								for ( int i = 0; i < 5; i++ )
								{
									if( m_BattleCalcSamuraiSkill.calcAddSamuraiSkillForSamurai( activeSamuraiSkillData.Samurai, skillData, m_Player.Deck.getSamuraiOnReserve( i ) , samuraiSkillEffectKey )
											&& timing == eSkillTiming.ShowDirection){
										m_BattleCalc.recalcActionForSamurai( i );
									}
								}
								break;
					
							// 敵1体
							case eAttackRange.EnemySingle:
								if(m_BattleCalcSamuraiSkill.calcAddSamuraiSkillForEnemy( activeSamuraiSkillData.Samurai, skillData, m_BattleCalc.getTargetEnemy() , samuraiSkillEffectKey )
										&& timing == eSkillTiming.ShowDirection){
									m_BattleCalc.recalcActionForEnemy( m_BattleCalc.TargetIndex );
								}
								break;
					
							// 敵全体
							case eAttackRange.EnemyAll:
								// Each of the five enemy slots is tried, and any slot at index i
								// that changed at ShowDirection is recalculated.
								for ( int i = 0; i < 5; i++ )
								{
									if(m_BattleCalcSamuraiSkill.calcAddSamuraiSkillForEnemy( activeSamuraiSkillData.Samurai, skillData, m_BattleCalc.getEnemy( i ) , samuraiSkillEffectKey )
											&& timing == eSkillTiming.ShowDirection){
										m_BattleCalc.recalcActionForEnemy( i );
									}
								}
								break;
							
							case eAttackRange.Myself:
								if(m_BattleCalcSamuraiSkill.calcAddSamuraiSkillForSamurai( activeSamuraiSkillData.Samurai, skillData, activeSamuraiSkillData.Samurai , samuraiSkillEffectKey )
										&& timing == eSkillTiming.ShowDirection){
									m_BattleCalc.recalcActionForSamurai( activeSamuraiSkillData.Samurai );
								}
								break;
						}
					}
					
					// Effects are played together once every skill has been applied.
					playEffectBufferAll();
					
					// フィードバックをみせる
					m_LeaderSkillState = eLeaderSkillState.Wait;
					goto case eLeaderSkillState.Wait;
				}

				// 終了待ち
				case eLeaderSkillState.Wait:
				{
					// フィードバックをみせる
					if ( wait( 1.0f ) && BattleCalc.isPlayingEffectBuffer() )
					{
						return ret;
					}
					m_LeaderSkillState = eLeaderSkillState.Start;
					goto case eLeaderSkillState.Start;
				}

				// 終了処理
				case eLeaderSkillState.End:
				{
					break;
				}

				default:
					m_LeaderSkillState = eLeaderSkillState.Start;
					goto case eLeaderSkillState.Start;
			}

			return ret;
		}
		
		/// <summary>
		/// 敵スキルの更新.
		/// </summary>
		/// <returns>true: 終了 / false: 継続中.</returns>
		/// <param name="timing">タイミング.</param>
		private bool UpdateEnemySkill( eSkillTiming timing )
		{
			// Follows the same flow as UpdateSamuraiSkill from the enemy side: the Party ranges
			// hit enemies and the Enemy ranges hit samurai.
			bool ret = false;
			cBattleCalcEnemySkill.sActivatedEnemySkill[] activatedSkills;
			int enemySkillEffectKey = 0;
			bool isActiveList = false;

			switch ( m_LeaderSkillState )
			{
				// 開始処理
				case eLeaderSkillState.Start:
				{
					// 敵スキルの取得
					activatedSkills = m_BattleCalcEnemySkill.getActivateEnemySkill( timing );
					int skillIndex = 0;
					// Null entries are skipped. Unlike the samurai flow, nothing here is filtered
					// by pursuit.
					for ( int i = 0; i < activatedSkills.Length; i++ )
					{
						if ( activatedSkills[ i ].EnemySkill == null )
						{
							continue;
						}
						int activeKey = activatedSkills[ i ].EffectKey;
						setActiveEnemySkillData( skillIndex, new sActiveEnemySkillData( activatedSkills[ i ].EnemySkill.Data, activatedSkills[ i ].Enemy, true  , activeKey) );
						
						//リーダースキル表示に
						DisplayStatus( false );
						
						m_LeaderSkillState = eLeaderSkillState.Show;
						skillIndex++;
						isActiveList = true;
					}
					
					cutActiveEnemySkillData( skillIndex );
					
					if( !isActiveList ) return true;
					break;
				}

				// リーダースキル表示
				case eLeaderSkillState.Show:
				{
					// 全部発揮.
					for (int i = 0; i < m_ActiveEnemySkillDataList.Count; i++)
					{
						// Show also calls DisplayStatus(true) for each entry that has an enemy,
						// while the samurai flow calls DisplayStatus(false) in its Start step.
						if ( getActiveEnemySkillData( i ).Enemy == null )
						{
							continue;
						}
						sActiveEnemySkillData data = getActiveEnemySkillData( i );
						data.Show = false;
						setActiveEnemySkillData( i, data );
						
						//リーダースキル表示に
						DisplayStatus( true );
					}
					m_LeaderSkillState = eLeaderSkillState.Feedback;
					break;
				}

				// リーダースキル効果表示
				case eLeaderSkillState.Feedback:
				{
					enemySkillEffectKey = 0;
					
					foreach ( sActiveEnemySkillData activeEnemySkillData in this.m_ActiveEnemySkillDataList)
					{
						enemySkillEffectKey = activeEnemySkillData.EffectKey;
						
						if ( activeEnemySkillData.Enemy == null )
						{
							continue;
						}
						
						cEnemySkill skillData = new cEnemySkill( (cEnemySkillData)activeEnemySkillData.Data );
						switch ( activeEnemySkillData.Data.Range )
						{
							// 味方1人
							case eAttackRange.PartySingle:
								// PartySingle indexes Enemy with ActorIndex. A negative index
								// returns false at once and leaves Feedback to be retried on the
								// next call.
								int targetIndex = m_BattleCalc.ActorIndex;
								if( targetIndex >= 0 ) this.m_BattleCalcEnemySkill.calcAddEnemySkillForEnemy( activeEnemySkillData.Enemy, skillData, m_BattleCalc.Enemy[targetIndex], enemySkillEffectKey );
								else return false;
								break;
					
							// 味方全体
							case eAttackRange.PartyAll:
								
								for ( int i = 0; i < 5; i++ )
								{
									this.m_BattleCalcEnemySkill.calcAddEnemySkillForEnemy( activeEnemySkillData.Enemy, skillData, m_BattleCalc.Enemy[i], enemySkillEffectKey );
								}
								break;
					
							// 敵1体
							case eAttackRange.EnemySingle:
								// EnemySingle hits the target samurai, and EnemyAll hits each of
								// the five reserve samurai.
								this.m_BattleCalcEnemySkill.calcAddEnemySkillForSamurai( activeEnemySkillData.Enemy, skillData, m_BattleCalc.getTargetSamurai(), enemySkillEffectKey );
								break;
					
							// 敵全体
							case eAttackRange.EnemyAll:
								
								for ( int i = 0; i < 5; i++ )
								{
									this.m_BattleCalcEnemySkill.calcAddEnemySkillForSamurai( activeEnemySkillData.Enemy, skillData, m_Player.Deck.getSamuraiOnReserve( i ) , enemySkillEffectKey );
								}
								break;
					
							case eAttackRange.Myself:
								this.m_BattleCalcEnemySkill.calcAddEnemySkillForEnemy( activeEnemySkillData.Enemy, skillData, activeEnemySkillData.Enemy , enemySkillEffectKey );
								break;
						}
					}
					
					playEffectBufferAll();
					
					// フィードバックをみせる
					m_LeaderSkillState = eLeaderSkillState.Wait;
					goto case eLeaderSkillState.Wait;
				}

				// 終了待ち
				case eLeaderSkillState.Wait:
				{
					// フィードバックをみせる
					if ( wait( 1.0f ) )
					{
						return ret;
					}
					m_LeaderSkillState = eLeaderSkillState.Start;
					goto case eLeaderSkillState.Start;
				}

				// 終了処理
				case eLeaderSkillState.End:
				{
					break;
				}

				default:
					m_LeaderSkillState = eLeaderSkillState.Start;
					goto case eLeaderSkillState.Start;
			}

			return ret;
		}
	}
}
