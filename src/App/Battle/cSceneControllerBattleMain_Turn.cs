namespace Samurai.App.Battle
{
#if UNITY_EDITOR
	using UnityEditor;
#endif
	using System;
	using UnityEngine;
	using Samurai;
	using Samurai.App.Common;
	using Samurai.ThreeD;
	using Debug = Samurai.Debug;

	public partial class cSceneControllerBattleMain : aSceneController
	{
		private void UpdateTurnAction()
		{
			m_UIMain.ShowAutoButtonOnly( true );

			switch ( m_ActionState )
			{
				case eActionState.None:
					break;
				case eActionState.Start:
					resetActionParam();
					setEnemyWeak( eElement.None );
					m_ActionState = eActionState.SelectCharactor;
					goto case eActionState.SelectCharactor;
				/**
				 * 次の行動者を決める。死亡者をのぞく。
				 */
				case eActionState.SelectCharactor:
					if ( m_BattleCalc.selectActor( false ) )
					{
						if ( m_BattleCalc.ActorSide == eActorSide.Player )
						{
							m_LastSamurai = m_BattleCalc.ActorIndex;
							var actor = m_Player.Deck.getSamuraiOnReserve( m_BattleCalc.ActorIndex );
							if ( actor != null )
							{
								if ( actor.Stun && !actor.AlreadyStun )
								{
									Debug.LogInfo( actor.Name + "は気絶していて動けない！" );
									clearFlexWaitTime();
									m_UIMain.ShowOrderCursor( false );
								}
								else
								{
									m_UIMain.ShowOrderCursor( true );
									m_BattleCamera.moveGlobalCameraToActorSamuraiEntire( m_BattleCalc.ActorIndex, 0.375f );
									lookatTargetAllEnemy( m_BattleCalc.ActorIndex );
								}
							}
						}
						else
						{
							m_UIMain.ShowOrderCursor( false );
							m_UIMain.ShowCommand( false, true );

							if ( m_BattleCalcEnemySkill.calcActivateSkillStartAction() )
							{
								m_ActionState = eActionState.EnemySkill_StartAction;
								goto case eActionState.EnemySkill_StartAction;
							}
						}
						if ( m_BattleCalcSamuraiSkill.calcActivateSkillStartAction() )
						{
							m_ActionState = eActionState.LeaderSkill_StartAction;
							goto case eActionState.LeaderSkill_StartAction;
						}
						m_ActionState = eActionState.CheckCharactor;
						goto case eActionState.CheckCharactor;
					}
					m_ActionState = eActionState.BattleEndCheck;
					goto case eActionState.BattleEndCheck;

				case eActionState.LeaderSkill_StartAction:
					if ( m_BattleCamera.isGlobalCameraMoving() )
					{
						return;
					}
					if ( UpdateLeaderSkill( eSkillTiming.StartAction ) )
					{
						m_ActionState = eActionState.SamuraiSkill_StartAction;
						goto case eActionState.SamuraiSkill_StartAction;
					}
					break;
				case eActionState.SamuraiSkill_StartAction:
					if ( UpdateSamuraiSkill( eSkillTiming.StartAction ) )
					{
						m_ActionState = eActionState.CheckCharactor;
						goto case eActionState.CheckCharactor;
					}
					break;
				case eActionState.EnemySkill_StartAction:
					if ( m_BattleCamera.isGlobalCameraMoving() )
					{
						return;
					}
					if ( UpdateEnemySkill( eSkillTiming.StartAction ) )
					{
						m_ActionState = eActionState.CheckCharactor;
						goto case eActionState.CheckCharactor;
					}
					break;
				case eActionState.CheckCharactor:
					bool stopSearchStatus = false;
					stopSearchStatus = m_BattleCalc.checkStatus();
					m_BattleCalc.clearDownThisAction();
					if ( m_BattleCalc.checkActorIncapacitate() )
					{
						playEffectBufferAll();
						hidePlayerSideOthers();
						m_UIMain.SetCommand3SelectedIndex( -1 );
						if ( m_BattleCalc.ActorSide == eActorSide.Player )
						{
							if ( m_Player.Deck.getSamuraiOnReserve( m_BattleCalc.ActorIndex ).Getaway )
							{
								DisplayEnemyStatus( false );
								m_BattleDemo.GetawayByFearSamurai();
								m_ActionState = eActionState.WaitGetaway;
								goto case eActionState.WaitGetaway;
							}
						}
						else
						{
							Common.cEnemy enemy = m_BattleCalc.Enemy[ m_BattleCalc.ActorIndex ];
							if ( enemy != null )
							{
								if ( enemy.Getaway )
								{
									if ( enemy.Figure == eEnemyFigure.Samurai )
									{
										m_BattleDemo.GetawayByFearEnemyTypeSamurai();
									}
									else
									{
										m_BattleDemo.GetawayByFearEnemy();
									}
									DisplayEnemyStatus( false );
									m_ActionState = eActionState.WaitGetaway;
									goto case eActionState.WaitGetaway;
								}
							}
						}
						m_ActionState = eActionState.End;
						goto case eActionState.End;
					}
					if ( m_BattleCalc.ActorSide == eActorSide.Player )
					{
						if ( checkRePreloadAllAttack() )
						{
							m_RePreLoadAllAttack = true;
						}
						var actor = m_BattleCalc.getActorSamurai();
						if ( ( actor != null ) && m_BattleCalcSamuraiSkill.calcActivateSkillCheckStatus( actor ) )
						{
							m_ActionState = eActionState.LeaderSkill_CheckStatus;
						}
						else
						{
							m_ActionState = ( ( actor != null ) ? eActionState.SelectCommand : eActionState.End );
						}
						if ( stopSearchStatus && actor != null )
						{
							m_ActionState = eActionState.Wait;
						}
					}
					else if ( m_BattleCalc.ActorSide == eActorSide.Enemy )
					{
						var actor = m_BattleCalc.getActorEnemy();
						if ( actor != null && !stopSearchStatus )
						{
							if ( m_BattleCalcEnemySkill.calcActivateSkillCheckStatus( actor ) )
							{
								m_ActionState = eActionState.EnemySkill_CheckStatus;
								break;
							}
						}
						m_ActionState = ( ( actor != null ) ? eActionState.SelectCommand : eActionState.End );
					}
					else
					{
						m_ActionState = eActionState.SelectCommand;
					}
					if ( m_ActionState == eActionState.SelectCommand )
					{
						if ( stopSearchStatus )
						{
							m_ActionState = eActionState.Wait;
						}
						else
						{
							if ( m_BattleCalc.ActorSide == eActorSide.Player )
							{
								changeTargetCamera( true, true, eActorSide.Player );
							}
						}
					}
					break;

				case eActionState.WaitGetaway:
					if ( !m_BattleDemo.battleDemoIsEnd() )
					{
						break;
					}
					if ( m_BattleCalc.ActorSide == eActorSide.Player )
					{
						m_BattleDemo.Samurai[ m_BattleCalc.ActorIndex ].SetDead( true, 0.5f );
					}
					else
					{
						m_BattleDemo.Enemy[ m_BattleCalc.ActorIndex ].SetDead( true, 0.5f );
						m_BattleCalc.Enemy[ m_BattleCalc.ActorIndex ] = null;
					}
					m_ActionState = eActionState.End;
					goto case eActionState.End;

				case eActionState.Wait: // マヒ中、混乱中などは一枚絵を見せるための時間見せてからコマンド選択へ進む
					if ( wait( 1 ) )
					{
						break;
					}
					m_ActionState = eActionState.SelectCommand;
					if ( m_BattleCalc.ActorSide == eActorSide.Player )
					{
						changeTargetCamera( true, true, eActorSide.Player );
						if ( m_BattleCalcSamuraiSkill.calcActivateSkillCheckStatus( m_BattleCalc.getActorSamurai() ) )
						{
							m_ActionState = eActionState.LeaderSkill_CheckStatus;
							goto case eActionState.LeaderSkill_CheckStatus;
						}
					}
					else
					{
						if ( m_BattleCalcEnemySkill.calcActivateSkillCheckStatus( m_BattleCalc.getActorEnemy() ) )
						{
							m_ActionState = eActionState.EnemySkill_CheckStatus;
							goto case eActionState.EnemySkill_CheckStatus;
						}
					}
					m_ActionState = eActionState.SelectCommand;
					goto case eActionState.SelectCommand;
				case eActionState.LeaderSkill_CheckStatus:
					if ( UpdateLeaderSkill( eSkillTiming.CheckStatus ) )
					{
						m_ActionState = eActionState.SamuraiSkill_CheckStatus;
						goto case eActionState.SamuraiSkill_CheckStatus;
					}
					break;
				case eActionState.SamuraiSkill_CheckStatus:
					if ( UpdateSamuraiSkill( eSkillTiming.CheckStatus ) )
					{
						m_ActionState = eActionState.SelectCommand;
						goto case eActionState.SelectCommand;
					}
					break;
				case eActionState.EnemySkill_CheckStatus:
					if ( UpdateEnemySkill( eSkillTiming.CheckStatus ) )
					{
						m_ActionState = eActionState.SelectCommand;
						goto case eActionState.SelectCommand;
					}
					break;

				case eActionState.SelectCommand:
					if ( m_BattleCalc.ActorSide == eActorSide.Player )
					{
						m_UIMain.ShowButtons( true );
						nonApplyFFMode();
						m_UIMain.ShowOrderItem( true );
						m_UIMain.setSamuraiItemTouchEnable( true );
						execAutoButton();
						if ( m_AutoBattle || m_BattleCalc.checkStatusConfuse() || m_BattleCalc.checkStatusAngry() )
						{
							m_BattleCalc.playerCommandAutoSelect( m_UIMain.isCommandMode );
							if ( m_BattleCalc.CommandActionData == null )
							{
								playEffectBufferAll();
								hidePlayerSideOthers();
								m_ActionState = eActionState.End;
								goto case eActionState.End;
							}
							if ( m_BattleCalc.CommandActionData.checkDisplayWeak() )
							{
								setEnemyWeak( m_BattleCalc.CommandActionData.Element );
							}
							else
							{
								hideEnemyWeak();
							}
							UseCommandActionCost( m_BattleCalc.ActorIndex, m_BattleCalc.CommandActionData );
							m_UIMain.ShowCommandOnlyEtc( true, true );
							m_UIMain.HideTarget( m_BattleDemo );
							m_UIMain.ShowAutoButton( false );
							DisplayStatus( false );
							resetBattlePointPosition();
							if ( m_BattleCalc.CommandActionData == null )
							{
								m_ActionState = eActionState.End;
								goto case eActionState.End;
							}
							if ( !m_BattleCalc.checkStatusConfuse() && !m_BattleCalc.checkStatusAngry() )
							{
								KunoichiCommandEnable = false;
							}
							m_ActionState = eActionState.Decision;
							goto case eActionState.Decision;
						}
						if ( playerCommandSelect() )
						{
							SoundManager.PlaySE( "se165", false, string.Empty, string.Empty );
							DisplayStatus( false );
							m_UIMain.ShowCommand( false, true );
							KunoichiCommandEnable = false;
							resetBattlePointPosition();
							m_ActionState = eActionState.Decision;
							goto case eActionState.Decision;
						}
					}
					else
					{
						hideEnemyWeak();
						m_BattleCalc.enemyCommandSelect();
						if ( m_BattleCalc.EnemyActionData == null )
						{
							m_ActionState = eActionState.End;
							goto case eActionState.End;
						}
						switch ( m_BattleCalc.EnemyActionData.Range )
						{
							case eAttackRange.PartySingle:
							case eAttackRange.PartyAll:
							case eAttackRange.Myself:
								showPlayerSideAll();
								break;
							case eAttackRange.EnemySingle:
								hidePlayerSideNotarget();
								break;
							default:
							case eAttackRange.EnemyAll:
								showPlayerSideAll();
								break;
						}
						DisplayStatus( false );
						m_BattleCamera.moveGlobalCameraToTargetSamuraiEntire( 0.375f );
						m_ActionState = eActionState.Decision;
						lookatTargetAllEnemy( m_BattleCalc.TargetIndex );
						goto case eActionState.Decision;
					}
					break;

				case eActionState.Decision:
					if ( m_BattleCamera.isGlobalCameraMoving() )
					{
						return;
					}
					m_UIMain.ShowButtons( false );
					m_BattleCalc.checkCutIn();
					applyFFMode();
					if ( m_BattleCalc.checkStatusConfuse() )
					{
						showEnemySkill( Text.Get( "BattleSAMURAI_DEBUG-2344" ) );
					}
					if ( m_BattleCalc.ActorSide == eActorSide.Player )
					{
						bool leaderSkillExec = false;
						m_LastSamurai = m_BattleCalc.ActorIndex;
						if ( m_BattleCalcSamuraiSkill.calcActivateSkillCalcAction( m_BattleCalc.getActorSamurai() ) )
						{
							leaderSkillExec = true;
						}
						if ( ( m_BattleCalc.CommandActionData.Range == eAttackRange.PartySingle ) ||
							 ( m_BattleCalc.CommandActionData.Range == eAttackRange.EnemySingle ) )
						{
							var target = m_BattleCalc.getTargetEnemy();
							if ( target != null )
							{
								if ( m_BattleCalcEnemySkill.calcActivateSkillCalcAction( target ) )
								{
									leaderSkillExec = true;
								}
							}
						}
						else if ( ( m_BattleCalc.CommandActionData.Range == eAttackRange.PartyAll ) ||
							 ( m_BattleCalc.CommandActionData.Range == eAttackRange.EnemyAll ) )
						{
							if ( m_BattleCalcEnemySkill.calcActivateSkillForAll( eSkillTiming.CalcAction ) )
							{
								leaderSkillExec = true;
							}
						}
						if ( leaderSkillExec )
						{
							if ( m_BattleCalc.CutIn == true )
							{
								m_UIMain.ShowCommand( false, false );
							}
							m_ActionState = eActionState.LeaderSkill_CalcAction;
							goto case eActionState.LeaderSkill_CalcAction;
						}
						if ( m_BattleCalc.CutIn )
						{
							m_UIMain.ShowCommand( false, false );
							setShowCutInMoveCameraParameters();
							goto case eActionState.ShowCutInMoveCamera;
						}
						m_UIMain.SetEnabledTouchFullscreen( true );
						m_ActionState = eActionState.CalcAction;
						goto case eActionState.CalcAction;
					}
					else
					{
						bool leaderSkillExec = false;
						if ( m_BattleCalcEnemySkill.calcActivateSkillCalcAction( m_BattleCalc.getActorEnemy() ) )
						{
							leaderSkillExec = true;
						}
						if ( ( m_BattleCalc.EnemyActionData.Range == eAttackRange.PartySingle ) ||
							 ( m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemySingle ) )
						{
							var target = m_BattleCalc.getTargetSamurai();
							if ( target != null )
							{
								if ( m_BattleCalcSamuraiSkill.calcActivateSkillCalcAction( target ) )
								{
									leaderSkillExec = true;
								}
							}
						}
						else if ( ( m_BattleCalc.EnemyActionData.Range == eAttackRange.PartyAll ) ||
							 ( m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemyAll ) )
						{
							if ( m_BattleCalcSamuraiSkill.calcActivateSkillForAll( eSkillTiming.CalcAction ) )
							{
								leaderSkillExec = true;
							}
						}
						if ( leaderSkillExec )
						{
							m_ActionState = eActionState.LeaderSkill_CalcAction;
							goto case eActionState.LeaderSkill_CalcAction;
						}
						else
						{
							if ( m_BattleCalc.CutIn )
							{
								setShowCutInMoveCameraParameters();
								goto case eActionState.ShowCutInMoveCamera;
							}
							m_UIMain.SetEnabledTouchFullscreen( true );
							m_ActionState = eActionState.CalcAction;
							goto case eActionState.CalcAction;
						}
					}

				case eActionState.LeaderSkill_CalcAction:
					if ( UpdateLeaderSkill( eSkillTiming.CalcAction ) )
					{
						m_ActionState = eActionState.SamuraiSkill_CalcAction;
						goto case eActionState.SamuraiSkill_CalcAction;
					}
					break;
				case eActionState.SamuraiSkill_CalcAction:
					if ( UpdateSamuraiSkill( eSkillTiming.CalcAction ) )
					{
						m_ActionState = eActionState.EnemySkill_CalcAction;
						goto case eActionState.EnemySkill_CalcAction;
					}
					break;
				case eActionState.EnemySkill_CalcAction:
					if ( UpdateEnemySkill( eSkillTiming.CalcAction ) )
					{
						m_ActionState = eActionState.CalcAction;
						goto case eActionState.CalcAction;
					}
					break;

				case eActionState.CalcAction:
					m_BattleCalc.calcAction();
					if ( m_BattleCalc.ActorSide == eActorSide.Player )
					{
						bool leaderSkillExec = false;
						if ( m_BattleCalcSamuraiSkill.calcActivateSkillShowDirection( m_BattleCalc.getActorSamurai() ) )
						{
							leaderSkillExec = true;
						}
						if ( ( m_BattleCalc.CommandActionData.Range == eAttackRange.PartySingle ) ||
							 ( m_BattleCalc.CommandActionData.Range == eAttackRange.EnemySingle ) )
						{
							var target = m_BattleCalc.getTargetEnemy();
							if ( target != null )
							{
								if ( m_BattleCalcEnemySkill.calcActivateSkillShowDirection( target ) )
								{
									leaderSkillExec = true;
								}
							}
						}
						else if ( ( m_BattleCalc.CommandActionData.Range == eAttackRange.PartyAll ) ||
							 ( m_BattleCalc.CommandActionData.Range == eAttackRange.EnemyAll ) )
						{
							if ( m_BattleCalcEnemySkill.calcActivateSkillForAll( eSkillTiming.ShowDirection ) )
							{
								leaderSkillExec = true;
							}
						}
						if ( leaderSkillExec )
						{
							m_ActionState = eActionState.LeaderSkill_ShowDirection;
							goto case eActionState.LeaderSkill_ShowDirection;
						}
					}
					else
					{
						bool leaderSkillExec = false;
						if ( m_BattleCalcEnemySkill.calcActivateSkillShowDirection( m_BattleCalc.getActorEnemy() ) )
						{
							leaderSkillExec = true;
						}
						if ( ( m_BattleCalc.EnemyActionData.Range == eAttackRange.PartySingle ) ||
							 ( m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemySingle ) )
						{
							var target = m_BattleCalc.getTargetSamurai();
							if ( target != null )
							{
								if ( m_BattleCalcSamuraiSkill.calcActivateSkillShowDirection( target ) )
								{
									leaderSkillExec = true;
								}
							}
						}
						else if ( ( m_BattleCalc.EnemyActionData.Range == eAttackRange.PartyAll ) ||
							 ( m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemyAll ) )
						{
							if ( m_BattleCalcSamuraiSkill.calcActivateSkillForAll( eSkillTiming.ShowDirection ) )
							{
								leaderSkillExec = true;
							}
						}
						if ( leaderSkillExec )
						{
							m_ActionState = eActionState.LeaderSkill_ShowDirection;
							goto case eActionState.LeaderSkill_ShowDirection;
						}
					}
					m_ActionState = eActionState.EnemySkill_ShowDirection;
					goto case eActionState.EnemySkill_ShowDirection;

				case eActionState.LeaderSkill_ShowDirection:
					if ( UpdateLeaderSkill( eSkillTiming.ShowDirection ) )
					{
						m_ActionState = eActionState.SamuraiSkill_ShowDirection;
						goto case eActionState.SamuraiSkill_ShowDirection;
					}
					break;
				case eActionState.SamuraiSkill_ShowDirection:
					if ( UpdateSamuraiSkill( eSkillTiming.ShowDirection ) )
					{
						m_ActionState = eActionState.EnemySkill_ShowDirection;
						goto case eActionState.EnemySkill_ShowDirection;
					}
					break;
				case eActionState.EnemySkill_ShowDirection:
					if ( UpdateEnemySkill( eSkillTiming.ShowDirection ) )
					{
						m_ActionState = eActionState.PreShowDirection;
						goto case eActionState.PreShowDirection;
					}
					break;
				case eActionState.PreShowDirection:
					if ( m_BattleCalc.CooperationD )
					{
						m_PreShowDirection = true;
					}
					m_ActionState = eActionState.PreShowDirectionWait;
					goto case eActionState.PreShowDirectionWait;

				case eActionState.PreShowDirectionWait:
					if ( m_PreShowDirection )
					{
						break;
					}
					if ( m_playEffectBufferAll )
					{
						break;
					}
					if ( m_BattleCalc.CutIn )
					{
						setShowCutInMoveCameraParameters();
					}
					else
					{
						m_BattleDemo.battleDemoDecision();
						m_UIMain.SetEnabledTouchFullscreen( true );
						if ( m_BattleCalc.ActorSide == eActorSide.Enemy )
						{
							showEnemySkill( m_BattleCalc.EnemyActionData.Name ); // 敵の場合はわかりやすさのため
							if ( m_BattleDemo.getCamTypeLastDemo() != eBattleDemoCamType.Global )
							{
								showPlayerSideAll();
							}
						}
						else
						{
							var attackRange = m_BattleCalc.CommandActionData.Range;
							if ( attackRange == eAttackRange.PartyAll )
							{
								showPlayerSideAll();
							}
						}
						m_ActionState = eActionState.ShowDirection;
						goto case eActionState.ShowDirection;
					}
					goto case eActionState.ShowCutInMoveCamera;

				// カメラ移動もこなう
				case eActionState.ShowCutInMoveCamera:
					m_BattleDemo.Kunoichi.setMotionKunoichiCutin();
					if ( m_PreloadCutInAssetBundles )
					{
						return;
					}
					if ( m_isMovingLoad )
					{
						return;
					}
					if ( m_BattleCamera.isGlobalCameraMoving() )
					{
						return;
					}
					m_ActionState = eActionState.ShowCutIn;
					goto case eActionState.ShowCutIn;
				case eActionState.ShowCutIn:
					if ( m_UIMain.waitSamuraiSpecialCutInBack )
					{
						return;
					}
					m_SamuraiSpecialCutIn = true;
					m_ActionState = eActionState.ShowCutIn2;
					break;
				case eActionState.ShowCutIn2:
					if ( m_UIMain.IsCutIn )
					{
						return;
					}
					m_BattleCalc.CutIn = false;
					m_SamuraiSpecialCutIn = false;
					m_BattleDemo.Release();
					m_UIMain.SetEnabledTouchFullscreen( true );
					disableLookatTargetAllEnemy();
					m_BattleDemo.battleDemoDecision();
					if ( m_BattleCalc.ActorSide != eActorSide.Enemy )
					{
						var attackRange = m_BattleCalc.CommandActionData.Range;
						if ( attackRange == eAttackRange.PartyAll )
						{
							showPlayerSideAll();
						}
					}
					m_BattleDemo.Kunoichi.Anim.SetInteger( "State", 0 );
					m_BattleDemo.Kunoichi.Anim.Play( "Idle" );
					m_ActionState = eActionState.ShowDirection;
					goto case eActionState.ShowDirection;
				case eActionState.ShowDirection:
					updateFlexWaitTime();
					if ( m_BattleDemo.battleDemoIsEnd() && !BattleCalc.isPlayingEffectBuffer() )
					{
						if ( !m_AutoBattle )
						{
							m_UIMain.SetEnabledTouchFullscreen( false );
						}
						m_BattleDemo.Release();
						m_BattleCalc.FirstAction = false;
						if ( m_BattleCalc.ActorSide == eActorSide.Player )
						{
							var cad = m_BattleCalc.CommandActionData;
							if ( cad != null )
							{
								int actionI = ( int ) ( cad.ID );
								if ( ( actionI >= 486 ) && ( actionI <= 491 ) )
								{
									m_BattleDemo.Samurai[ m_BattleCalc.ActorIndex ].startBlinkColor( true, 0.375f, 0.5f );
								}
							}
						}
						m_BattleCalc.feedbackSlipDown(); // 移動不可（FeedbackAbsorptionAndReflexなどより先にやる）
						bool showActionFeedback = m_BattleCalc.actionFeedback();
						if ( m_BattleCalc.FeedbackAbsorptionAndReflex() )
						{
							m_ActionState = eActionState.FeedbackAbsorptionAndReflex;
							if ( m_BattleCalc.ReflexDamage > 0 )
							{
								if ( m_BattleCalc.ActorSide == eActorSide.Player )
								{
									m_BattleDemo.Samurai[ m_BattleCalc.ActorIndex ].playReflectDamage( m_BattleCalc.CommandActionData.Element );
								}
								else
								{
									m_BattleDemo.Enemy[ m_BattleCalc.ActorIndex ].playReflectDamage( m_BattleCalc.EnemyActionData.Element );
								}
							}
							break;
						}
						for ( int i = 0; i < m_BattleCalc.Enemy.Length; ++i )
						{
							var enemy = m_BattleCalc.Enemy[ i ];
							if ( ( enemy == null ) || enemy.IsDead )
							{
								cPrefabControllerBattleUIEnemyStatus es = m_UIMain.GetEnemyStatus( i );
								es.Hide( 0 );
							}
						}
						if ( showActionFeedback )
						{
							m_ActionState = eActionState.ShowDirection2;
							goto case eActionState.ShowDirection2;
						}
						m_UIMain.UpdateMPHP();
						m_ActionState = eActionState.CooperationStart;
						goto case eActionState.CooperationStart;
					}
					break;
				case eActionState.ShowDirection2:
					m_BattleCalc.ActionFeedbackShowChakraGet();
					m_UIMain.UpdateMPHP();
					m_ActionState = eActionState.CooperationStart;
					goto case eActionState.CooperationStart;
				case eActionState.CooperationStart:
					m_CooperationState = m_BattleCalc.calcCooperation();
					m_ActionState = eActionState.CooperationWait;
					goto case eActionState.CooperationWait;
				case eActionState.CooperationWait:
					if ( m_CooperationState )
					{
						break;
					}
					m_ActionState = eActionState.Report;
					goto case eActionState.Report;

				case eActionState.Report:
					updateFlexWaitTime();
					if ( m_BattleCamera.isGlobalCameraMoving() )
					{
						return;
					}
					bool skillExec = false;
					if ( m_BattleCalc.ActorSide == eActorSide.Player )
					{
						if ( m_BattleCalcSamuraiSkill.calcActivateSamuraiSkill( eSkillTiming.EndAction, m_BattleCalc.getActorSamurai(), false ) )
						{
							skillExec = true;
						}
						if ( m_BattleCalcEnemySkill.calcActivateSkillForAll( eSkillTiming.EndAction ) )
						{
							skillExec = true;
						}
					}
					else
					{
						if ( m_BattleCalcEnemySkill.calcActivateSkill( eSkillTiming.EndAction, m_BattleCalc.getActorEnemy() ) )
						{
							skillExec = true;
						}
						if ( m_BattleCalcSamuraiSkill.calcActivateSkillForAll( eSkillTiming.EndAction ) )
						{
							skillExec = true;
						}
					}
					if ( skillExec )
					{
						m_ActionState = eActionState.LeaderSkill_EndAction;
						goto case eActionState.LeaderSkill_EndAction;
					}
					bool battleEnd = m_BattleCalc.checkBattleEnd();
					if ( battleEnd & !m_DefeatedFlag )
					{
						m_BattleEnd = battleEnd;
						m_ActionState = eActionState.End;
						goto case eActionState.End;
					}
					m_ActionState = eActionState.Report2;
					goto case eActionState.Report2;

				case eActionState.Report2:
					m_BattleEnd = m_BattleCalc.checkBattleEnd();
					if ( m_BattleEnd )
					{
						if ( m_DefeatedFlag )
						{
							// 与えダメ敗北したケースがあるので
							m_BattleCalc.updateBattleStatusAll( eTimingSkillEffectEnd.EndTurn, null );
							m_TurnState = eTurnState.Lose;
							return;
						}
						else
						{
							m_ActionState = eActionState.End;
							goto case eActionState.End;
						}
					}
					// ActorPos を元の位置に戻す
					m_BattleDemo.ResetActorPosition();
					if ( m_BattleCalc.enableAllAttack() )
					{
						m_ShowDialogAllAttack = true;
						m_ActionState = eActionState.ShowDialogAllAttack;
					}
					else if ( m_BattleCalc.enableKunoichiPursuit() )
					{
						m_ShowDialogKunoichiPursuit = true;
						m_ActionState = eActionState.ShowDialogKunoichiPursuit;
					}
					else if ( m_BattleCalc.readyPursuit() )
					{
						m_PreloadKunoichiPursuit = true;
						clearFlexWaitTime();
						DisplayStatus( false );
						m_BattleCalc.clearDownThisAction();
						m_BattleCalc.clearAllOneShotBattleStatus();
						m_ActionState = eActionState.DisplayAnnounce;
					}
					else
					{
						m_ActionState = eActionState.End;
					}
					break;

				/**
				 * 奥義
				 */
				case eActionState.DisplayAnnounce:
					if ( m_BattleCalc.checkAllAttack() )
					{
						if ( wait( 0.8f ) )
						{
							break;
						}
						m_BattleDemo.attackAllOutStart( ParamManager.Player.Kunoichi.ID );
						if ( m_FieldData != null )
						{
							m_FieldData.UseAllAttack = true;
						}
						m_BattleCalc.clearPursuit();
						m_ActionState = eActionState.AllAttack;
						m_BattleDemo.ResetKunoichiPosition();
					}
					else if ( m_BattleCalc.readyPursuit() )
					{
						setEnemyWeak( eElement.None );
						m_ActionState = eActionState.PursuitPreload;
						m_BattleDemo.ResetKunoichiPosition();
					}
					break;

				case eActionState.LeaderSkill_EndAction:
					if ( UpdateLeaderSkill( eSkillTiming.EndAction ) )
					{
						m_ActionState = eActionState.SamuraiSkill_EndAction;
						goto case eActionState.SamuraiSkill_EndAction;
					}
					break;
				case eActionState.SamuraiSkill_EndAction:
					if ( UpdateSamuraiSkill( eSkillTiming.EndAction ) )
					{
						m_ActionState = eActionState.EnemySkill_EndAction;
						goto case eActionState.EnemySkill_EndAction;
					}
					break;
				case eActionState.EnemySkill_EndAction:
					if ( UpdateEnemySkill( eSkillTiming.EndAction ) )
					{
						m_ActionState = eActionState.Report2;
						goto case eActionState.Report2;
					}
					break;

				case eActionState.AllAttackPreload:
					if ( m_isMovingLoad )
					{
						return;
					}
					m_UIMain.ShowTeamOrder( false );
					m_BattleCamera.moveGlobalCameraToKunoichiEntire( m_BattleDemo.Kunoichi.SearchKunoichiCutInCameraParameter( 0 ), 0.375f );
					m_ActionState = eActionState.AllAttackMoveCamera;
					m_BattleDemo.Kunoichi.setMotionKunoichiCutin();
					break;
				case eActionState.AllAttackMoveCamera:
					if ( m_BattleCamera.isGlobalCameraMoving() )
					{
						return;
					}
					m_ActionState = eActionState.AllAttackCutIn;
					break;
				case eActionState.AllAttackCutIn:
					startAllAttackCutIn();
					showPlayerSideAll();
					m_ActionState = eActionState.AllAttackDemo;
					break;
				case eActionState.AllAttackDemo:
					if ( m_UIMain.IsCutIn )
					{
						return;
					}
					m_BattleDemo.attackAllOutStart( ParamManager.Player.Kunoichi.ID );
					if ( m_FieldData != null )
					{
						m_FieldData.UseAllAttack = true;
					}
					GenericUI.SetFadeDuration( 0 );
					GenericUI.FadeIn( 0 );
					m_UIMain.SetEnabledTouchFullscreen( true );
					m_ActionState = eActionState.AllAttack;
					break;
				case eActionState.AllAttack:
					if ( m_BattleCalc.checkAllAttack() && !m_BattleEnd )
					{
						if ( !m_BattleDemo.allAttackBattleDemoIsEnd() )
						{
							break;
						}
						m_BattleDemo.ReleaseAllAttack();
						m_UIMain.ShowTeamOrder( true );
						m_UIMain.SetEnabledTouchFullscreen( false );
					}
					m_ActionState = eActionState.AllAttackEndWait;
					break;
				case eActionState.AllAttackEndWait:
					if ( wait( 0.3f ) ) // ジャイアントスイング技で被ダメの数値が見れなくなる対策
					{
						break;
					}
					m_BattleCalc.actionFeedbackAllAttack();
					m_BattleCalc.clearDownAndStunAllEnemy();
					m_BattleDemo.backToSamuraiInterrupt();
					m_BattleDemo.backToSamuraiGuard();
					m_ActionState = eActionState.End;
					break;

				// カメラ移動もこなう
				case eActionState.PursuitPreload:
					if ( m_isMovingLoad )
					{
						return;
					}
					m_BattlePoint.stopCameraTransform();
					m_ActionState = eActionState.PursuitMoveCamera;
					break;
				case eActionState.PursuitMoveCamera:
					if ( m_BattleCamera.isGlobalCameraMoving() )
					{
						return;
					}
					m_ActionState = eActionState.PursuitMoveCamera2;
					goto case eActionState.PursuitMoveCamera2;
				case eActionState.PursuitMoveCamera2:
					m_ActionState = eActionState.PursuitEndWait;
					m_KunoichiPursuitCutIn = true;
					m_BattleDemo.attackKunoichiPursuit( ParamManager.Player.Kunoichi.ID, null );
					break;
				case eActionState.PursuitEndWait:
					if ( m_BattleCalc.readyPursuit() )
					{
						if ( m_KunoichiPursuitCutIn )
						{
							break;
						}
						if ( !m_BattleDemo.battleDemoIsEnd() )
						{
							break;
						}
						m_BattleDemo.Release();
						m_BattleCalc.actionFeedbackKunoichiPursuit();
						m_BattleCalc.clearPursuit();
						if ( m_BattleCalc.enableAllAttack() )
						{
							m_ShowDialogAllAttack = true;
							m_BattleCalc.clearDownThisAction();
							m_ActionState = eActionState.ShowDialogAllAttack;
							break;
						}
						m_BattleCalc.clearDownThisAction();
					}
					m_ActionState = eActionState.End;
					break;

				case eActionState.End:
					// ActorPos が動いている場合の対処
					ResetActorPositionAll( false );
					if ( wait( m_FlexWaitTime ) )
					{
						break;
					}
					if ( BattleCalc.isPlayingEffectBuffer() )
					{
						break;
					}
					resetFlexWaitTime();
					if ( m_BattleCalc.ActorSide == eActorSide.Player )
					{
						addMpByAction();
						m_UIMain.UpdateMPHP();
					}
					m_BattleCamera.moveGlobalCameraToLastSamuraiEnemyEntire();
					// 戦国が死んでいた場合に予約戦国を参加させる
					m_ActionState = eActionState.ReserveSamuraiAdvent;
					goto case eActionState.ReserveSamuraiAdvent;
				case eActionState.FeedbackAbsorptionAndReflex:
					if ( wait( 0.5f ) )
					{
						break;
					}
					if ( BattleCalc.isPlayingEffectBuffer() )
					{
						break;
					}
					m_BattleCamera.moveGlobalCameraToLastSamuraiEnemyEntire();
					m_ActionState = eActionState.Report2;
					goto case eActionState.Report2;
				case eActionState.ReserveSamuraiAdvent:
					int reserveI = checkReserveSamuraiAdvent();
					if ( reserveI >= 0 )
					{
						swapDeadSamuraiToReserveSamurai( reserveI, true );
						BattleCalc.performedActor( reserveI );
						ReActivateLeaderSkill();
					}
					m_ActionState = eActionState.ReserveSamuraiAdventWait;
					goto case eActionState.ReserveSamuraiAdventWait;
				case eActionState.ReserveSamuraiAdventWait:
					if ( wait( 0.5f ) )
					{
						break;
					}
					m_ActionState = eActionState.EndCameraMoveWait;
					goto case eActionState.EndCameraMoveWait;
				case eActionState.EndCameraMoveWait:
					m_BattleCalc.updateBattleStatusActor( eTimingSkillEffectEnd.EndAction );
					m_BattleCalc.clearAllOneShotBattleStatus();
					m_BattleEnd = m_BattleCalc.checkBattleEnd();
					int actCycle = m_BattleCalc.ActCycle;
					if ( !m_BattleCalc.checkActorIncapacitate() && m_BattleCalc.checkActCycle() && !m_BattleEnd )
					{
						if ( actCycle < m_BattleCalc.ActCycle )
						{
							m_UIMain.ShowOneMore( m_BattleCalc.ActorSide );
							SoundManager.PlaySE( "se503", false, string.Empty, string.Empty );
						}
						m_ActionState = eActionState.SelectCommand;
					}
					else
					{
						if ( m_BattleCalc.performedFeedback() )
						{
							m_ActionState = eActionState.PoisonFeedback;
							break;
						}
						m_UIMain.ShowCommand( false, true );
						m_ActionState = eActionState.BattleEndCheck;
						goto case eActionState.BattleEndCheck;
					}
					break;
				case eActionState.PoisonFeedback:
					if ( wait( 1 ) )
					{
						break;
					}
					m_ActionState = eActionState.BattleEndCheck;
					goto case eActionState.BattleEndCheck;
				case eActionState.BattleEndCheck:
					m_BattleEnd = m_BattleCalc.checkBattleEnd();
					if ( m_BattleCalc.LastActionHero || m_BattleEnd )
					{
						if ( m_DefeatedFlag )
						{
							// 与えダメ敗北したケースがあるので
							m_BattleCalc.updateBattleStatusAll( eTimingSkillEffectEnd.EndTurn, null );
							m_TurnState = eTurnState.Lose;
							return;
						}
						else
						{
							m_TurnState = eTurnState.End;
						}
					}
					m_ActionState = eActionState.Start;
					break;

				case eActionState.ShowDialogAllAttack:
					if ( m_ShowDialogAllAttack )
					{
						break;
					}
					if ( m_UIMain.isPreloadAllAttackCutIn )
					{
						break;
					}
					if ( m_UIMain.getResultAllAttackConfirmDialog() ) // allAttack を実行しない場合は true のままだが不都合はない
					{
						setEnemyWeak( eElement.None );
						m_BattleCalc.clearAllOneShotBattleStatus();
						resetFlexWaitTime();
						m_BattleCalc.setAllAttack();
						m_BattleCalc.clearDownThisAction();
						DisplayStatus( false );
						m_BattleCalc.clearPursuit();
						m_BattleDemo.ResetKunoichiPosition();
						m_ActionState = eActionState.AllAttackPreload;
						m_UIMain.ShowCommand( false, false );
					}
					else if ( m_BattleCalc.enableKunoichiPursuit() )
					{
						m_ShowDialogKunoichiPursuit = true;
						m_ActionState = eActionState.ShowDialogKunoichiPursuit;
						goto case eActionState.ShowDialogKunoichiPursuit;
					}
					else
					{
						m_ActionState = eActionState.End;
					}
					break;
				case eActionState.ShowDialogKunoichiPursuit:
					if ( m_ShowDialogKunoichiPursuit )
					{
						break;
					}
					if ( m_UIMain.getResultKunoichiPursuitConfirmDialog() )
					{
						clearFlexWaitTime();
						DisplayStatus( false );
						m_BattleCalc.clearDownThisAction();
						m_BattleCalc.clearAllOneShotBattleStatus();
						m_BattleCalc.calcKunoichiPursuit();
						m_ActionState = eActionState.DisplayAnnounce;
					}
					else
					{
						m_ActionState = eActionState.End;
					}
					break;
			}
		}
	}
}
