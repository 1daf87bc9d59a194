/*
 * Runs the kunoichi command phase of a battle turn as a state machine held in
 * m_KunoichiCommandState. Each call first applies some guards, then loops through states, moving
 * on with continue and returning whenever it must wait for input, a dialog, a demo or a timer. The
 * main path goes None, SelectCommand, SelectTarget, Decision, then ShowDirection (directly or
 * through ShowCutIn), Report and End. Choosing No001 goes to CheckEscape instead, which either
 * ends the battle or goes to FailedEscape. Leaving the phase sets m_TurnState to Action and both
 * the kunoichi and command-select states to None, so the next entry starts again at None.
 */
using System;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.ThreeD;
using UnityEngine;

namespace Samurai.App.Battle
{
	public partial class cSceneControllerBattleMain : aSceneController
	{
		/// <summary>
		/// Called once per update; it never blocks, so every wait is a return that picks up again
		/// from the stored state on the next call.
		/// </summary>
		private void UpdateKunoichiCommand()
		{
			// Nothing advances while the samurai status detail is open, and the auto button is
			// left as it is.
			if (this.UIMain.isShowingSamuraiStatusDetail)
			{
				return;
			}
			this.m_UIMain.ShowAutoButtonOnly(false);
			if (this.m_UIMain.IsUseMobileItem())
			{
				return;
			}
			// Using a mobile item or pressing skip forces End, but the loop below still runs, so
			// End's cleanup happens in this same call if the demo has already finished.
			if (this.m_UIMain.GetUseMobileItemFlag() || this.m_UIMain.isKunoichiCommandSkipButtonPressed())
			{
				this.m_UIMain.ShowCommand(false, true);
				this.m_UIMain.HideTarget(this.m_BattleDemo);
				this.m_BattlePoint.hideTargetAll();
				this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.End;
				this.m_UIMain.KunoichiCommandEnable = false;
			}
			// The change button leaves the kunoichi phase without acting and hands control back to
			// the Action turn with the camera reset.
			if (this.m_UIMain.ChangeButtonPress)
			{
				this.m_UIMain.SetKunoichiMode(false);
				this.m_UIMain.HideTarget(this.m_BattleDemo);
				this.m_TurnState = cSceneControllerBattleMain.eTurnState.Action;
				this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.None;
				this.m_CommandSelectState = cSceneControllerBattleMain.eCommandSelectState.None;
				this.changeTargetCamera(true, true, eActorSide.Player);
				return;
			}
			this.m_UIMain.ShowButtons(true);
			// The loop is left only by return; each continue dispatches again on the newly set
			// state, so several transitions can happen in one call.
			while (true)
			{
				switch (this.m_KunoichiCommandState)
				{
				case cSceneControllerBattleMain.eKunoichiCommandState.None:
				{
					// The command menu is built once here, and m_Escapeable is passed so the menu
					// reflects whether escape is allowed.
					cKunoichi kunoichi = this.m_Player.Kunoichi;
					this.m_UIMain.SetKunoichiCommand(kunoichi, this.m_Escapeable);
					this.m_UIMain.ShowOrderCursor(false);
					this.setEnemyWeak(eElement.None);
					this.m_UIMain.ShowCommand(true, true);
					this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.SelectCommand;
					continue;
				}
				case cSceneControllerBattleMain.eKunoichiCommandState.SelectCommand:
				{
					this.m_UIMain.setSamuraiItemTouchEnable(true);
					// A null command means nothing has been picked yet, so the method waits for
					// the next call.
					cKunoichiCommandData command = this.m_UIMain.GetKunoichiCommand();
					if (command == null)
					{
						return;
					}
					this.m_BattleCalc.KunoichiCommandData = command;
					// No001 opens the escape dialog when m_Escapeable is set and the cannot-escape
					// dialog otherwise; either way CheckEscape waits for it to close.
					if (command.ID == eKunoichiCommand.No001)
					{
						this.m_BattlePoint.hideTargetAll();
						if (this.m_Escapeable)
						{
							this.m_UIMain.ShowCommand(false, true);
							this.showDialogEscape();
						}
						else
						{
							this.showDialogDisableEscape();
						}
						this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.CheckEscape;
						continue;
					}
					// Max is not run as a command. With the center pressed it sets m_UseMobileItem
					// and resets to None; otherwise the state stays SelectCommand.
					if (command.ID == eKunoichiCommand.Max)
					{
						this.m_UIMain.HideTarget(this.m_BattleDemo);
						this.m_BattlePoint.hideTargetAll();
						if (this.m_UIMain.GetCommandCenterPressed())
						{
							this.m_UseMobileItem = true;
							this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.None;
						}
						return;
					}
					// A disabled command only shows a message, chosen by whether the first deck
					// samurai is dead; target selection still follows.
					if (!this.m_UIMain.GetKunoichiCommandEnable())
					{
						if (this.m_Player.Deck.getSamurai(0).IsDead)
						{
							this.m_UIMain.ShowMessage(Text.Get("BattleMainKunoichiCommandDisable"));
						}
						else
						{
							this.m_UIMain.ShowMessage(Text.Get("BattleMainKunoichiCommandDisable2"));
						}
					}
					// Target markers and camera are set by range, and single-target ranges start
					// from the remembered index. Ranges not listed get no markers but still move
					// to SelectTarget.
					switch (command.Range)
					{
					case eAttackRange.EnemySingle:
						this.m_UIMain.TargetIndex = this.m_TargetIndexForEnemy;
						this.ShowEnemyTarget(null);
						this.changeTargetCamera(false, true, eActorSide.Player);
						this.DisplayEnemyStatus(true);
						break;
					case eAttackRange.EnemyAll:
						this.ShowTargetAll(true);
						this.changeTargetCamera(false, true, eActorSide.Player);
						this.DisplayEnemyStatus(true);
						break;
					case eAttackRange.PartySingle:
						this.m_UIMain.TargetIndex = this.m_TargetIndexForSamurai;
						this.ShowSamuraiTarget();
						this.changeTargetCamera(false, true, eActorSide.Player);
						this.DisplayEnemyStatus(false);
						break;
					case eAttackRange.PartyAll:
						if (command.ID != eKunoichiCommand.No001)
						{
							this.ShowTargetAll(false);
						}
						this.changeTargetCamera(false, true, eActorSide.Player);
						this.DisplayEnemyStatus(false);
						break;
					case eAttackRange.Myself:
						this.ShowTargetAll(false);
						this.changeTargetCamera(false, true, eActorSide.Player);
						this.DisplayEnemyStatus(false);
						break;
					}
					this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.SelectTarget;
					continue;
				}
				case cSceneControllerBattleMain.eKunoichiCommandState.SelectTarget:
				{
					this.m_UIMain.setSamuraiItemTouchEnable(true);
					// If the menu's current command differs from the stored one, the player has
					// switched commands, so highlighting is redone in SelectCommand.
					if (this.m_BattleCalc.KunoichiCommandData != this.m_UIMain.GetKunoichiCommand())
					{
						this.m_UIMain.HideTarget(this.m_BattleDemo);
						this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.SelectCommand;
						continue;
					}
					this.UIMain.UpdateTargetOne();
					// flag records a confirmed target this call. Single ranges take GetTargetOne,
					// where a negative value means no pick, and remember it; all and Myself ranges
					// use index 0.
					bool flag = false;
					eAttackRange range = this.m_BattleCalc.KunoichiCommandData.Range;
					if (range != eAttackRange.EnemySingle)
					{
						if (range != eAttackRange.EnemyAll)
						{
							if (range != eAttackRange.PartySingle)
							{
								if (range != eAttackRange.PartyAll)
								{
									if (range == eAttackRange.Myself)
									{
										if (this.m_UIMain.GetTargetAll())
										{
											this.m_UIMain.TargetIndex = 0;
											flag = true;
										}
									}
								}
								else if (this.m_UIMain.GetTargetAll())
								{
									this.m_UIMain.TargetIndex = 0;
									flag = true;
								}
							}
							else
							{
								int targetOne = this.m_UIMain.GetTargetOne();
								if (targetOne >= 0)
								{
									this.m_UIMain.TargetIndex = targetOne;
									this.MemorizeTargetIndex(targetOne);
									flag = true;
								}
							}
						}
						else if (this.m_UIMain.GetTargetAll())
						{
							this.m_UIMain.TargetIndex = 0;
							flag = true;
						}
					}
					else
					{
						int targetOne2 = this.m_UIMain.GetTargetOne();
						if (targetOne2 >= 0)
						{
							this.m_UIMain.TargetIndex = targetOne2;
							this.MemorizeTargetIndex(targetOne2);
							flag = true;
						}
					}
					// Waits until a target is confirmed, the index is not negative and direct
					// action is enabled.
					if (!flag || this.m_UIMain.TargetIndex < 0 || !this.UIMain.isEnableActionCommandDirect())
					{
						return;
					}
					this.m_UIMain.ShowButtons(false);
					this.m_UIMain.ShowCommand(false, true);
					// The cost is paid once here, because the state then becomes Decision and this
					// branch does not run again for this command.
					this.UseKunoichiCommandCost(this.m_BattleCalc.KunoichiCommandData);
					this.m_BattleCalc.TargetIndex = this.m_UIMain.TargetIndex;
					this.m_UIMain.HideTarget(this.m_BattleDemo);
					this.m_UIMain.hideTargetAll();
					this.m_BattlePoint.hideTargetAll();
					this.m_UIMain.SetKunoichiMode(false);
					this.m_UIMain.ShowActiveMark(false);
					this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.Decision;
					this.resetBattlePointPosition();
					continue;
				}
				case cSceneControllerBattleMain.eKunoichiCommandState.Decision:
					this.applyFFMode();
					// The result is calculated before any demo plays. CutIn selects the route: the
					// cut-in path starts the decision demo in ShowCutIn without hiding the status
					// display.
					this.m_BattleCalc.CalcKunoichiCommand();
					SoundManager.PlaySE("se165", false, string.Empty, string.Empty);
					if (this.m_BattleCalc.CutIn)
					{
						this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.ShowCutIn;
					}
					else
					{
						this.m_BattleDemo.KunoichiCommandDemoDecision();
						this.DisplayStatus(false);
						this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.ShowDirection;
					}
					continue;
				case cSceneControllerBattleMain.eKunoichiCommandState.ShowCutIn:
					this.m_BattleDemo.KunoichiCommandDemoDecision();
					this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.ShowDirection;
					continue;
				case cSceneControllerBattleMain.eKunoichiCommandState.ShowDirection:
					// After the demo finishes and a further 0.1 second wait, the demo is released,
					// the command's results are applied and MP and HP are refreshed before the
					// report.
					if (this.m_BattleDemo.battleDemoIsEnd())
					{
						if (this.wait(0.1f))
						{
							return;
						}
						this.m_BattleDemo.Release();
						this.m_BattleCalc.FeedbackKunoichiCommand();
						this.m_UIMain.UpdateMPHP();
						this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.Report;
						continue;
					}
					return;
				case cSceneControllerBattleMain.eKunoichiCommandState.ShowDirection2:
					if (this.wait(1f))
					{
						return;
					}
					this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.Report;
					continue;
				case cSceneControllerBattleMain.eKunoichiCommandState.Report:
					// The report stays up for 2 seconds, then the demo ends and the status display
					// comes back.
					if (this.wait(2f))
					{
						return;
					}
					this.m_BattleDemo.KunoichiCommandDemoEnd();
					this.DisplayStatus(true);
					this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.End;
					continue;
				case cSceneControllerBattleMain.eKunoichiCommandState.CheckEscape:
					// Polls until the dialog closes; m_EscapeDialogResult holds the player's
					// answer.
					if (GenericUI.IsShowDialog)
					{
						return;
					}
					if (this.m_EscapeDialogResult)
					{
						// A successful escape ends the battle with the Escape result and, when
						// field data exists, records the escape on the field encounter.
						if (this.m_BattleCalc.checkEscape())
						{
							this.m_BattleCalc.calcEscapeSuccessful();
							this.m_BattleEnd = true;
							if (this.m_FieldData != null)
							{
								this.m_FieldData.escapeEnemyParty();
								this.m_FieldData.SaveEncount(false, false, null);
							}
							this.m_ResultStatus = eBattleResult.Escape;
							this.m_TurnState = cSceneControllerBattleMain.eTurnState.End;
							return;
						}
						this.m_BattleCalc.calcEscapeFailed();
						this.showDialogFailedEscape();
						this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.FailedEscape;
					}
					else
					{
						// Declining the escape returns to None so the command menu is rebuilt.
						this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.None;
					}
					continue;
				case cSceneControllerBattleMain.eKunoichiCommandState.FailedEscape:
					if (GenericUI.IsShowDialog)
					{
						return;
					}
					// After the failure dialog closes, the kunoichi phase is dropped, and an
					// action still in SelectCommand is ended.
					this.m_UIMain.HideTarget(this.m_BattleDemo);
					this.m_TurnState = cSceneControllerBattleMain.eTurnState.Action;
					if (this.m_ActionState == cSceneControllerBattleMain.eActionState.SelectCommand)
					{
						this.m_ActionState = cSceneControllerBattleMain.eActionState.End;
					}
					this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.None;
					this.m_CommandSelectState = cSceneControllerBattleMain.eCommandSelectState.None;
					this.changeTargetCamera(true, true, eActorSide.Player);
					this.KunoichiCommandEnable = false;
					return;
				case cSceneControllerBattleMain.eKunoichiCommandState.End:
					// Cleanup waits for the demo to end; until then each call returns here. It
					// releases the demo, resets the kunoichi's state and position, clears action
					// parameters and returns to the Action turn.
					if (this.m_BattleDemo.battleDemoIsEnd())
					{
						this.m_BattleDemo.Release();
						this.m_BattleDemo.ResetKunoichiState();
						this.m_BattleDemo.ResetKunoichiPosition();
						this.KunoichiCommandEnable = false;
						this.m_BattleCalc.resetActionParam(true);
						this.m_BattleCalc.setDisplayBattleStatusAll();
						this.m_TurnState = cSceneControllerBattleMain.eTurnState.Action;
						this.m_KunoichiCommandState = cSceneControllerBattleMain.eKunoichiCommandState.None;
						this.m_CommandSelectState = cSceneControllerBattleMain.eCommandSelectState.None;
						this.m_UIMain.SetKunoichiMode(false);
					}
					return;
				// An unlisted state makes no change and returns.
				default:
					return;
				}
			}
		}
	}
}
