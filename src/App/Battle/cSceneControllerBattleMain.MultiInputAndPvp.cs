/*
 * Runs the multiplayer battle input and the PvP battle flow for the battle scene controller. In
 * multiplayer, the input check reads the selected command and resolves a target through the battle
 * UI. On a center press it sends a request to the multiplay controller and reserves the command
 * locally, and the reserve flag then makes later presses read as not pressed. Battle status lists
 * that arrive in command feedback are copied into the per-slot point status array, the UI order
 * items and the local kunoichi. For PvP, Load_Pvp must run first to build the PvP manager, and
 * Update_Pvp then steps a per-frame state machine that dequeues actions, waits on fades, camera
 * moves, cut-ins and demos, and ends with the judgement and a fade out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.App;
using Samurai.App.Field;
using Samurai.App.Common;
using Samurai.Network;

#region extern enum
using eSkillTiming = Samurai.App.Common.eSkillTiming;
using eOffensePower = Samurai.App.Common.eOffensePower;
using eOffenseVariation = Samurai.App.Common.eOffenseVariation;
using eBattleType = Samurai.App.Common.eBattleType;
using eAttackRange = Samurai.App.Common.eAttackRange;
using eAttackConstant = Samurai.App.Common.eAttackConstant;
using eActionTargetType = Samurai.App.Common.eActionTargetType;
using eCommandAction = Samurai.App.Common.eCommandAction;
using eRestrictedAction = Samurai.App.Common.eRestrictedAction;
using eDecayData = Samurai.App.Common.eDecayData;
using eBattleStatus = Samurai.App.Common.eBattleStatus;
using eTrigger = Samurai.App.Common.eTrigger;
using eTimingSkillEffectStart = Samurai.App.Common.eTimingSkillEffectStart;
using eTimingSkillEffectEnd = Samurai.App.Common.eTimingSkillEffectEnd;
using eTimingBattleStatusEffectStart = Samurai.App.Common.eTimingBattleStatusEffectStart;
using eTimingBattleStatusEffectEnd = Samurai.App.Common.eTimingBattleStatusEffectEnd;
using eTimingEndTurn_Long = Samurai.App.Common.eTimingEndTurn_Long;
using eTimingEndTurn_Short = Samurai.App.Common.eTimingEndTurn_Short;
    #endregion extern enum

namespace Samurai.App.Battle {
	public partial class cSceneControllerBattleMain : aSceneController {

		#region battle multi variable
		/// <summary>
		/// Waits for the demo data chosen by the win flag and kunoichi to finish loading before it
		/// plays the result voice and the demo, so neither starts before the data is ready. The
		/// voice call passes eKunoichi.None whatever kunoichi was given.
		/// </summary>
		private System.Collections.IEnumerator playDemoEndBattleMulti_corroutine(bool win, eKunoichi kunoichi) {
			BlockReception ();
			cFieldAssetCache cache = cFieldAssetCache.get ();

			string demoName = m_BattleDemo.getBattleEndDemoMulti (win, kunoichi);
			yield return cGameManager.StartCoroutine (cache.BattleDemo.loadDemoData (demoName));
			if (win == true) {
				playKunoichiVoice(Constants.KUNOICHI_VOICE_WIN, eKunoichi.None);
			} else {
				playKunoichiVoice(Constants.KUNOICHI_VOICE_LOSE, eKunoichi.None);
			}
			// Both weapons of the samurai in demo slot 0 are hidden before the end demo starts.
			m_BattleDemo.Samurai[0].OnDemoHideWeaponL ();
			m_BattleDemo.Samurai[0].OnDemoHideWeaponR ();
			m_BattleDemo.battleEndDemoMulti (win, kunoichi, null);
			cache.BattleDemo.release (false);
		}

		/// <summary>
		/// Uses the same block, load, play and release order as the end demo, but plays no voice
		/// and hides no weapons.
		/// </summary>
		private System.Collections.IEnumerator playDemoEscapeMulti_corroutine(eKunoichi kunoichi) {
			BlockReception ();
			cFieldAssetCache cache = cFieldAssetCache.get ();

			string demoName = m_BattleDemo.getBattleEscapeDemoNameMulti(kunoichi);
			yield return cGameManager.StartCoroutine (cache.BattleDemo.loadDemoData (demoName));
			m_BattleDemo.battleEscapeDemoMulti (kunoichi, null);
			cache.BattleDemo.release (false);
		}

		/// <summary>
		/// The &amp;&amp; stops GetCommandCenterPressed from being queried at all once a command is
		/// reserved, so every input path below sees false until m_isReserveCommandMulti is cleared.
		/// </summary>
		private bool getCommandCenterPressedMulti() 
		{
			return !m_isReserveCommandMulti && m_UIMain.GetCommandCenterPressed ();
		}

		/// <summary>
		/// Returns the next main state, which stays the current one unless the escape dialog is
		/// opened. A non-null command_action wins over kunoichi_command. For any command other than
		/// No666, the acting samurai is taken from the player deck by index and the command is
		/// routed by its attack range.
		/// </summary>
		private eMainState checkUIMainInputMulti(cCommandActionData command_action, cKunoichiCommandData kunoichi_command, int samurai) {
			eMainState next = m_MainState;

			if (command_action != null) {
				// For this command only the enemy-side target is tracked and remembered. No
				// request is sent and nothing is reserved.
				if ((int)command_action.ID == (int)eCommandAction.No666) {
					m_UIMain.isTargetEnemySide = true;
					UIMain.UpdateTargetOne();
					int target_index = m_UIMain.GetTargetOne();
					if ((int)target_index != -1) {
						m_UIMain.TargetIndex = target_index;
						MemorizeTargetIndex (target_index);
					}
				} else {
					cSamurai actor = ParamManager.Player.Deck.getSamurai (samurai);
					switch (command_action.Range) {
					case eAttackRange.EnemySingle:
						checkUIMainInputMulti_EnemySingle (command_action, samurai, actor);
						break;
					case eAttackRange.EnemyAll:
						checkUIMainInputMulti_EnemyAll (command_action, samurai, actor);
						break;
					case eAttackRange.PartySingle:
					case eAttackRange.Myself:
						checkUIMainInputMulti_PartySingle (command_action, samurai, actor);
						break;
					case eAttackRange.PartyAll:
						checkUIMainInputMulti_PartyAll (command_action, samurai, actor);
						break;
					// Any other range, such as None, reads no input on this frame.
					default:
						break;
					}
				}
			} else if (kunoichi_command != null) {
				// A center press on this kunoichi command opens the escape dialog and moves the
				// main state to MEscape.
				if ((int)kunoichi_command.ID == (int)eKunoichiCommand.No001) {
					bool pressed = getCommandCenterPressedMulti();
					if (pressed == true) {
						showDialogEscape ();
						next = eMainState.MEscape;
					}
				} else if ((int)kunoichi_command.ID == (int)eKunoichiCommand.Max) {
					getCommandCenterPressedMulti();
				}
			}

			return next;
		}

		/// <summary>
		/// Sends a target change only when the chosen index differs from m_TargetIndex, so holding
		/// the same target sends one request, not one per frame. Example: no new tap gives -1, so
		/// the stored TargetIndex 2 is used; with m_TargetIndex at 1, index 2 is sent and stored,
		/// and the next frame sends nothing.
		/// </summary>
		private void assignTargetMultiplay() {
			m_UIMain.UpdateTargetOne ();
			int target_index = m_UIMain.GetTargetOne ();
			if ((int)target_index == -1) {
				target_index = m_UIMain.TargetIndex;
			}
			if ((int)target_index != -1) {
				if (m_TargetIndex != target_index) {
					if (m_MultiplayController != null) {
						// The index is sent as a single byte.
						m_MultiplayController.RequestMultiplayBattleAssignTarget ((byte)target_index);
					}

					m_UIMain.changeIndexTargetMarkReserve (target_index);
					m_TargetIndex = target_index;				
				}
			}
		}

		/// <summary>
		/// Waits for the item selection UI to finish. If ItemMulti is then null, nothing is sent or
		/// reserved. Otherwise it sends the category and ID, maps the item ID straight onto
		/// eMobileItem to find the command action, and reserves that action for the given samurai.
		/// </summary>
		private System.Collections.IEnumerator checkUIMainInputMulti_UseMobileItem(int samurai_index) {
			yield return cGameManager.StartCoroutine (m_UIMain.UseMobileItemMulti ());

			cItem item = m_UIMain.ItemMulti;
			if (item != null) {
				if (m_MultiplayController != null) {
					m_MultiplayController.RequestBattleItemUse ((int)item.Category, item.ID);
				}

				cMobileItemData mobile_item = cGameManager.GetInstance().ParamManager.getMobileItemData ((eMobileItem)(int)item.ID);
				cCommandActionData command_action = cGameManager.GetInstance().ParamManager.getCommandActionData (mobile_item.getCommandAction ());

				reserveActionCommand (command_action, samurai_index);
			}
		}

		/// <summary>
		/// Handles a single enemy target. A tap on this frame updates the target, but the send is
		/// gated on the stored TargetIndex, so a target picked on an earlier frame still counts.
		/// While TargetIndex is -1, presses are ignored. The request carries the command ID, the
		/// target byte, and the samurai's ID, weapon and slot-0 skill, each narrowed to the wire
		/// width.
		/// </summary>
		private void checkUIMainInputMulti_EnemySingle(cCommandActionData command_action, int samurai_index, cSamurai samurai) {
			m_UIMain.isTargetEnemySide = true;
			UIMain.UpdateTargetOne();
			int target_index = m_UIMain.GetTargetOne();
			if ((int)target_index != -1) {
				m_UIMain.TargetIndex = target_index;
				MemorizeTargetIndex (target_index);
			}

			bool pressed = getCommandCenterPressedMulti();
			if (pressed == true && (int)m_UIMain.TargetIndex != -1) {
				if (m_MultiplayController != null) {
					m_MultiplayController.RequestMultiplayBattleExecSamuraiCommandSimpleForEnemy (
						(ushort)command_action.ID, (byte)m_UIMain.TargetIndex, (ushort)samurai.ID, (ushort)samurai.Weapon, (ushort)samurai.getSamuraiSkill (0, false)
					);
				}

				reserveActionCommand (command_action, samurai_index);
			}
		}

		/// <summary>
		/// Needs no target: a press sends the overall-enemy request and reserves the command.
		/// </summary>
		private void checkUIMainInputMulti_EnemyAll(cCommandActionData command_action, int samurai_index, cSamurai samurai) {
			bool pressed = getCommandCenterPressedMulti();
			if (pressed == true) {
				if (m_MultiplayController != null) {
					m_MultiplayController.RequestMultiplayBattleExecSamuraiCommandOverallForEnemy (
						(ushort)command_action.ID, (ushort)samurai.ID, (ushort)samurai.Weapon, (ushort)samurai.getSamuraiSkill (0, false)
					);
				}

				reserveActionCommand (command_action, samurai_index);
			}
		}

		/// <summary>
		/// Covers PartySingle and Myself, with targeting switched to the ally side. The chosen slot
		/// is turned into a user ID through m_MultiBattlePointStatus, because ally requests address
		/// the player rather than the slot.
		/// </summary>
		private void checkUIMainInputMulti_PartySingle(cCommandActionData command_action, int samurai_index, cSamurai samurai) {
			m_UIMain.isTargetEnemySide = false;
			UIMain.UpdateTargetOne();
			int target_index = m_UIMain.GetTargetOne();
			if ((int)target_index != -1) {
				m_UIMain.TargetIndex = target_index;
				MemorizeTargetIndex (target_index);
			}

			bool pressed = getCommandCenterPressedMulti();
			if (pressed == true && (int)m_UIMain.TargetIndex != -1) {
				int user_id = m_MultiBattlePointStatus [m_UIMain.TargetIndex].m_UserID;

				// The ally request goes out only for an occupied slot. The command is reserved
				// either way, so pressing on an empty slot still ends input for this round.
				if (m_MultiBattlePointStatus [m_UIMain.TargetIndex].m_IsUsed == true) {
					if (m_MultiplayController != null) {
						m_MultiplayController.RequestMultiplayBattleExecSamuraiCommandSimpleForAlly (
							(ushort)command_action.ID, user_id, (ushort)samurai.ID, (ushort)samurai.Weapon, (ushort)samurai.getSamuraiSkill (0, false)
						);
					}
				}

				reserveActionCommand (command_action, samurai_index);
			}
		}

		/// <summary>
		/// Mirrors the all-enemy case but sends the overall-ally request.
		/// </summary>
		private void checkUIMainInputMulti_PartyAll(cCommandActionData command_action, int samurai_index, cSamurai samurai) {
			bool pressed = getCommandCenterPressedMulti();
			if (pressed == true) {
				if (m_MultiplayController != null) {
					m_MultiplayController.RequestMultiplayBattleExecSamuraiCommandOverallForAlly (
						(ushort)command_action.ID, (ushort)samurai.ID, (ushort)samurai.Weapon, (ushort)samurai.getSamuraiSkill (0, false)
					);
				}

				reserveActionCommand (command_action, samurai_index);
			}
		}

		/// <summary>
		/// Sets the reserve flag that blocks further center presses, records the command and
		/// samurai index, and resets slot 0's attack count. Slot 0 is the local player. It then
		/// swaps the target display for the multi "next" indicator.
		/// </summary>
		private void reserveActionCommand(cCommandActionData data, int index) {
			m_isReserveCommandMulti = true;
			m_ReserveCommandDataMulti = data;
			m_ReserveCommandIndexMulti = index;
			m_MultiBattlePointStatus [0].m_AttackCnt = 0;
			m_UIMain.showMultiNext ();
			m_UIMain.HideTarget (m_BattleDemo);
		}

		/// <summary>
		/// Does nothing while a command is reserved. Otherwise it hides the "next" indicator and
		/// flags the attack range for refresh.
		/// </summary>
		private void showUIMulti() {
			if (m_isReserveCommandMulti == false) {
				m_UIMain.hideMultiNext ();
				m_isUpdateAttackRangeMulti = true;
			}
		}

		/// <summary>
		/// Sends true only for Continue. Any other status sends false.
		/// </summary>
		private void sendContinueReturn(eUpdateContinueReturn status) {
			if (m_MultiplayController != null) {
				m_MultiplayController.RequestMultiplayBattleContinue (status == eUpdateContinueReturn.Continue);
			}
		}

		/// <summary>
		/// On escape, the scene parameter is recorded before the controller is told. A false
		/// argument sends nothing.
		/// </summary>
		private void sendEscapeReturn(bool is_escape) {
			if (is_escape == true) {
				SetSceneParamater ("Escape", "True");

				if (m_MultiplayController != null) {
					m_MultiplayController.RequestMultiplayBattleEscape ();
				}
			}
		}

		/// <summary>
		/// Entries are stored as "key=value". The first entry whose text before the first '='
		/// equals the key is overwritten, and otherwise a new entry is appended. Example:
		/// ["Escape=False"] becomes ["Escape=True"]. A key that itself contains '=' never matches,
		/// so each call with it appends.
		/// </summary>
		private void SetSceneParamater(string key, string value) {
			int index = m_SceneParamaters.FindIndex (delegate(string x) {
				return x.Split (new char[] { '=' })[0] == key;
			});

			if (index != -1) {
				m_SceneParamaters [index] = key + "=" + value;
			} else {
				m_SceneParamaters.Add (key + "=" + value);
			}
		}

		/// <summary>
		/// Returns slot 0's status list itself rather than a copy, so changes made by the caller
		/// show in the shared state.
		/// </summary>
		public ArrayList getBattleStatusMyselfMulti() {
			return m_MultiBattlePointStatus [0].m_Status;
		}

		/// <summary>
		/// Removes every cBattleStatus with the given ID from the slot's list and leaves other
		/// entries in place. For slot 0 it then refreshes the kunoichi command UI.
		/// </summary>
		void clearBattleStatusPlayer(int ActorIndex, eBattleStatus target_status) {
			ArrayList status = m_MultiBattlePointStatus [ActorIndex].m_Status;
			if (status != null) {
				// Walking from the end keeps RemoveAt from shifting entries that have not yet been
				// checked.
				for (int index = status.Count - 1; index >= 0; --index) {
					cBattleStatus battle_status = status [index] as cBattleStatus;
					if ((battle_status != null) && ((eBattleStatus)battle_status.ID == target_status)) {
						status.RemoveAt (index);
					}
				}
			}

			if (ActorIndex == 0) {
				m_UIMain.SetKunoichiCommandMulti (m_Player.Kunoichi, false);
			}
		}

		/// <summary>
		/// Skips a null enemy slot, and otherwise lets the enemy clear the status with an empty
		/// second argument.
		/// </summary>
		void clearBattleStatusEnemy(int ActorIndex, eBattleStatus target_status) {
			cEnemy target = m_BattleCalc.Enemy [ActorIndex];
			if (target != null) {
				target.clearBattleStatus (target_status, string.Empty);
			}
		}

		/// <summary>
		/// Starts loading the kunoichi attack demo for each occupied slot that has a kunoichi,
		/// without waiting for the loads.
		/// </summary>
		private void LoadOftenUsedDemoData() {
			foreach (cMultiBattlePointStatus status in m_MultiBattlePointStatus) {
				if (status == null) {
					continue;
				}
				if (status.m_Kunoichi == eKunoichi.None) {
					continue;
				}

				LoadOftenUsedDemoData (m_BattleDemo.getAttackKunoichiNameMulti (status.m_Kunoichi));
			}
		}

		/// <summary>
		/// Skips names already requested, so a kunoichi shared by several slots is loaded once. The
		/// load coroutine is started but not awaited, so the data may still be loading when this
		/// returns.
		/// </summary>
		private void LoadOftenUsedDemoData(string demoName) {
			cFieldAssetCache cache = cFieldAssetCache.get ();
			if (cache.BattleDemo.isRequestedLoadDemoData (demoName) == false) {
				Debug.Log (eTTY.Battle, string.Format ("({1}) LoadOftenUsedDemoData: {0}", demoName, Time.frameCount));
				cGameManager.StartCoroutine (cache.BattleDemo.loadDemoData (demoName));
			}
		}

		//----------------------------------------------------------------
		// PROFILE: Multi
		//----------------------------------------------------------------
		//  check if demo can be played
		private bool checkExistCharactersInDemo(cBattleCalc bc) {
			// Checks that the actor and any single target exist and are alive. Player samurai come
			// from m_BattleDemo.Samurai and enemies from bc.Enemy. Ranges are read from the
			// actor's point of view, so for an enemy actor EnemySingle targets a player samurai.
			// All-target ranges need only the actor, and any unknown range or side returns false.
			if (bc == null) {
				return false;
			}

			// The range comes from the first non-null of command action, kunoichi command and
			// enemy action. If all are null it stays None and falls to the default, which returns
			// false.
			eAttackRange range = eAttackRange.None;
			if (bc.CommandActionData != null) {
				range = bc.CommandActionData.Range;
			} else if (bc.KunoichiCommandData != null) {
				range = bc.KunoichiCommandData.Range;
			} else if (bc.EnemyActionData != null) {
				range = bc.EnemyActionData.Range;
			}

			if (bc.ActorSide == eActorSide.Player) {
				if (m_BattleDemo.Samurai [bc.ActorIndex] == null) {
					return false;
				}
				if (m_BattleDemo.Samurai [bc.ActorIndex].IsDead == true) {
					return false;
				}

				// Example: player actor 1 using EnemySingle on target 2 passes only if Samurai[1]
				// and Enemy[2] are both present and not dead.
				switch (range) {
				case eAttackRange.EnemySingle:
					if (bc.Enemy [bc.TargetIndex] == null) {
						return false;
					}
					if (bc.Enemy [bc.TargetIndex].IsDead == true) {
						return false;
					}
					break;

				case eAttackRange.PartySingle:
				case eAttackRange.Myself:
					if (m_BattleDemo.Samurai [bc.TargetIndex] == null) {
						return false;
					}
					if (m_BattleDemo.Samurai [bc.TargetIndex].IsDead == true) {
						return false;
					}
					break;
				case eAttackRange.EnemyAll:
				case eAttackRange.PartyAll:
					break;
				default:
					return false;
				}
			} else if (bc.ActorSide == eActorSide.Enemy) {
				if (bc.Enemy [bc.ActorIndex] == null) {
					return false;
				}
				if (bc.Enemy [bc.ActorIndex].IsDead == true) {
					return false;
				}

				// The cases mirror the player branch: from an enemy's side, "enemy" means the
				// player party.
				switch (range) {
				case eAttackRange.EnemySingle:
					if (m_BattleDemo.Samurai [bc.TargetIndex] == null) {
						return false;
					}
					if (m_BattleDemo.Samurai [bc.TargetIndex].IsDead == true) {
						return false;
					}
					break;

				case eAttackRange.PartySingle:
				case eAttackRange.Myself:
					if (bc.Enemy [bc.TargetIndex] == null) {
						return false;
					}
					if (bc.Enemy [bc.TargetIndex].IsDead == true) {
						return false;
					}
					break;
				case eAttackRange.EnemyAll:
				case eAttackRange.PartyAll:
					break;
				default:
					return false;
				}
			} else {
				return false;
			}

			return true;
		}

		/// <summary>
		/// battleStatusを共有化
		/// </summary>
		void UpdateBattleStatus(bool is_playerExector, cBattleCalc battle_calc, cBattleRemote.cCommand command) {
			// The executor's list is always overwritten from m_ExecutorBattleStatus. Each entry in
			// m_BattleStatus is then matched by position to the identifier at the same index in
			// m_Target. A player action finds enemy targets through the enemy lookup and allies
			// through the client-ID lookup, and an enemy action swaps the two. Myself skips the
			// target loop, since the executor list already covers it.
			if (is_playerExector == true) {
				m_MultiBattlePointStatus [battle_calc.ActorIndex].m_Status = command.m_Feedback.m_ExecutorBattleStatus;
				cPrefabControllerBattleUIOrderItem order_item = m_UIMain.GetSamuraiTeamOrder (battle_calc.ActorIndex);
				order_item.SetKunoichiStatus (m_MultiBattlePointStatus [battle_calc.ActorIndex].m_Status);

				if (battle_calc.ActorIndex == 0) {
					m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus [0].m_Status;
				}

				// The player's action ID is carried in m_Int. If the ID has no command data, only
				// the executor's status is updated.
				eCommandAction ActionCommandId = (eCommandAction)command.m_Int;
				cCommandActionData command_action_data = GameManager.ParamManager.getCommandActionData (ActionCommandId);
				if (command_action_data != null && command_action_data.Range != eAttackRange.Myself) {
					switch (command_action_data.Range) {
					case eAttackRange.EnemySingle:
					case eAttackRange.EnemyAll:
						for (int index = 0; index < command.m_Feedback.m_BattleStatus.Count; ++index) {
							int target_index = getBattlePointStatusIndexForEnemy (command.m_Feedback.m_Target[index]);
							// A negative index means the identifier matched no slot, so that entry
							// is dropped.
							if (target_index < 0) {
								continue;
							}

							if (battle_calc.Enemy [target_index] != null) {
								battle_calc.Enemy [target_index].BattleStatus = (ArrayList)command.m_Feedback.m_BattleStatus [index];
							}
						}
						break;

					case eAttackRange.PartySingle:
					case eAttackRange.PartyAll:
						for (int index = 0; index < command.m_Feedback.m_BattleStatus.Count; ++index) {
							int target_index = getBattlePointStatusIndexFromClientID (command.m_Feedback.m_Target[index]);

							if (target_index < 0) {
								continue;
							}

							if (m_MultiBattlePointStatus [target_index] != null) {
								m_MultiBattlePointStatus [target_index].m_Status = (ArrayList)command.m_Feedback.m_BattleStatus [index];
								cPrefabControllerBattleUIOrderItem target_order_item = m_UIMain.GetSamuraiTeamOrder (target_index);
								target_order_item.SetKunoichiStatus (m_MultiBattlePointStatus [target_index].m_Status);

								// Slot 0 is also mirrored onto the local kunoichi so its own
								// status stays in step with the shared slot.
								if (target_index == 0) {
									m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus [0].m_Status;
								}
							}
						}
						break;

					default:
						break;
					}
				}
			} else {
				// Here ActorIndex indexes the enemy list, and the range is read from the enemy's
				// action data rather than from m_Int.
				battle_calc.Enemy [battle_calc.ActorIndex].BattleStatus = command.m_Feedback.m_ExecutorBattleStatus;
				if (battle_calc.EnemyActionData != null && battle_calc.EnemyActionData.Range != eAttackRange.Myself) {
					switch (battle_calc.EnemyActionData.Range) {
					case eAttackRange.EnemySingle:
					case eAttackRange.EnemyAll:
						for (int index = 0; index < command.m_Feedback.m_BattleStatus.Count; ++index) {
							int target_index = getBattlePointStatusIndexFromClientID (command.m_Feedback.m_Target[index]);

							if (target_index < 0) {
								continue;
							}

							if (m_MultiBattlePointStatus [target_index] != null) {
								m_MultiBattlePointStatus [target_index].m_Status = (ArrayList)command.m_Feedback.m_BattleStatus [index];
								cPrefabControllerBattleUIOrderItem order_item = m_UIMain.GetSamuraiTeamOrder (target_index);

								order_item.SetKunoichiStatus (m_MultiBattlePointStatus [target_index].m_Status);

								if (target_index == 0) {
									m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus [0].m_Status;
								}
							}
						}
						break;

					case eAttackRange.PartySingle:
					case eAttackRange.PartyAll:
						for (int index = 0; index < command.m_Feedback.m_BattleStatus.Count; ++index) {
							int target_index = getBattlePointStatusIndexForEnemy (command.m_Feedback.m_Target[index]);

							if (target_index < 0) {
								continue;
							}

							if (battle_calc.Enemy [target_index] != null) {
								battle_calc.Enemy [target_index].BattleStatus = (ArrayList)command.m_Feedback.m_BattleStatus [index];
							}
						}
						break;

					default:
						break;
					}
				}
			}
		}
		#endregion battle multi variable

		#region pvp variable
		/// <summary>
		/// Holds null until Load_Pvp has created the manager.
		/// </summary>
		public cBattlePvpMain PvpMain { get { return m_PvpMain; } }

		//----------------------------------------------------------------
		// PROFILE: Pvp
		//----------------------------------------------------------------
		private void Update_Pvp() {
			// Runs once per frame. Each state either breaks early to wait or sets the next state.
			// The flow is None, BattleStart, LeaderSkill, then the Dequeue loop through action
			// states until the queue is empty, then Judge through to End.
			switch (m_PvpState) {
			case ePvpState.None:
				// フェードインが存在するのでフェードが終った時点で処理を開始する
				{
					// The opening demo and fade-in start only after any running fade has finished.
					if (GenericUI.IsFadePlaying) {
						break;
					}

					m_BattleDemo.battleStartDemoPvp ();
					GenericUI.FadeIn ();
					m_PvpState = ePvpState.BattleStart;
				}
				break;
			case ePvpState.BattleStart:
				{
					if (GenericUI.IsFadePlaying) {
						break;
					}
					if (BattleDemo.battleDemoIsEnd () == false) {
						break;
					}

					// OPが終わったら先制カットインを入れる
					battleStartCutinPvp ();

					// 勝敗の表示を有効化
					m_UIMain.ShowPVP ();

					// 初動から
					m_BattleCamera.moveGlobalCameraToSamuraiEntire (m_BattleCalc.getFirstActionSamurai (), 0.375f);

					// 次に進む
					m_PvpState = ePvpState.LeaderSkill;
				}
				break;
			case ePvpState.LeaderSkill:
				// Does no work and moves to Dequeue on the next frame.
				m_PvpState = ePvpState.Dequeue;
				break;
			case ePvpState.Dequeue:
				{
					// サムライ個別情報の値が消費されるため一番最初に処理を行わないといけない
					FastForwardPvp ();

					// エフェクト再生中は待つ
					if (BattleCalc.isPlayingEffectBuffer () == true) {
						break;
					}

					// キューからアクションを取り出す
					cPvpActionQueue item = m_PvpMain.Dequeue();
					// The popped item is kept because PlayDemo and AfterAction later read its
					// ActorIndex, ActorSide, Absorption, Reflex and OneMore.
					m_PopItem = item;

					// アクションが無いなら評価処理へ
					if (item == null) {
						m_PvpState = ePvpState.Judge;
					}
					// 最初のサムライスキルは例外処理
					else if (item.QueueType == cPvpActionQueue.eQueueType.StartBattleSamuraiSkill) {
						// The state is left at Dequeue, so the next item is popped once the
						// requested cut-in effects stop playing.
						m_PvpMain.FeedbackSamuraiSkillAllActor ();

						// カットイン前はターンを通常画角
						m_BattleCamera.moveGlobalCameraToEntire (11, 0.375f);

						// サムライスキルカットインを要求
						requestSkillEffectPvp (new eSkillTiming[] {
							eSkillTiming.StartBattle
						});
					}
					// ターンアナウンス
					else if (item.QueueType == cPvpActionQueue.eQueueType.AnnounceTurn) {
						// 2ターン目以降はターン終了時のステータスを更新
						if (item.Num > 1) {
							// item.Num is the turn number. Turn 1 skips this because no turn has
							// ended yet; for example, at Num 2 the end-of-turn effects of turn 1
							// are applied.
							m_PvpMain.UpdateBattleStatusAll (Samurai.App.Common.eTimingSkillEffectEnd.EndTurn);
						}

						// ターン表示を進行
						UIMain.ProgressTurn (item.Num, ParamManager.BattleConstantsData.PvpTurnMax);

						// ターン開始時のサムライスキルを反映
						m_PvpMain.FeedbackSamuraiSkillStartTurn ();

						// カメラを最小限に移動させてターン画像を見せる
						m_BattleCamera.moveGlobalCameraToEntire (11, 0.375f);

						// サムライスキルカットインを要求
						eSkillTiming[] timings = new eSkillTiming[] {
							eSkillTiming.StartTurn
						};
						requestSkillEffectPvp (timings);

						// ターンカットイン処理完了待ち
						m_PvpState = ePvpState.TurnAnnounce;
					}
					// サムライアクション
					else if (item.QueueType == cPvpActionQueue.eQueueType.Action) {
						// キューからパラメータを反映
						m_PvpMain.SetParamFromQueue (m_BattleCalc);
						m_BattlePoint.isCancelMoveGlobalCameraToEnemyEntire = false;

						// カメラを行動したサムライにフォーカス
						if (item.ActorSide == eActorSide.Player) {
							m_BattleCamera.moveGlobalCameraToSamuraiEntire (item.ActorIndex, 0.375f);
							hidePlayerSideOthers ();
							// The last acting samurai is recorded per side from that side's deck.
							m_LastSamuraiPlayerPvp = m_PvpMain.PlayerDeck.getSamurai (item.ActorIndex);
						} else {
							// A rival action focuses on the player samurai it targets. A negative
							// TargetIndex leaves the camera where it is and hides nothing.
							if (item.TargetIndex >= 0) {
								m_BattleCamera.moveGlobalCameraToSamuraiEntire (item.TargetIndex, 0.375f);
								hidePlayerSideNotarget ();
							}
							m_LastSamuraiRivalPvp = m_PvpMain.RivalDeck.getSamurai (item.ActorIndex);
						}

						// サムライスキルカットインを要求
						eSkillTiming[] timings = new eSkillTiming[] {
							eSkillTiming.StartAction,
							eSkillTiming.CalcAction,
							eSkillTiming.ShowDirection
						};
						requestSkillEffectPvp (timings);

						// カットインとカメラ移動を待つ
						m_PvpState = ePvpState.MoveCamera;
					}
				}
				break;
			case ePvpState.TurnAnnounce:
				// カットインの再生が完了していない場合は待つ
				if (m_UIMain.isPlayingSamuraiSkillCutInPvp () == true) {
					break;
				}

				// ターン経過によるステータスを更新
				m_PvpMain.updateBattleStatusTurnBase (m_BattleDemo, m_BattleCalc.BattleEffectBuffer);
				playEffectBufferAll ();

				// ターンの陰は消しておく
				UIMain.ClearShadeOrderItemPvp ();

				// キュー処理に戻る
				m_PvpState = ePvpState.Dequeue;
				break;
			case ePvpState.MoveCamera:
				// カメラが移動中は待つ
				if (m_BattlePoint.MoveGlobalCamera == true) {
					break;
				}

				// カットインが再生中は待つ
				if (m_UIMain.isPlayingSamuraiSkillCutInPvp () == true) {
					break;
				}

				// タッチ判定を有効化
				m_UIMain.SetEnabledTouchFullscreen (true);

				// デモ再生
				m_BattleDemo.battleDemoDecisionPvp (m_PvpMain);
				preprocessPlayDemoPvp ();
				m_PvpState = ePvpState.PlayDemo;
				break;
			case ePvpState.PlayDemo:
				// スキップ処理
				if (m_UIMain.IsTouchFullscreen) {
					m_BattleDemo.skipAllDemo ();
				}

				// デモ再生中は待つ
				if (m_BattleDemo.battleDemoIsEnd () == false) {
					break;
				}

				// パワーウェポンのカットインが再生中は待つ
				if (m_PvpCommandCutIn == true) {
					break;
				}

				// サムライスキルカットインが再生中は待つ
				if (m_UIMain.isPlayingSamuraiSkillCutInPvp () == true) {
					break;
				}

				// 執行結果を他の行動に反映
				m_BattleCalc.actionFeedback ();

				// 勝敗の表示を有効化
				m_UIMain.ShowPVP ();

				// タッチイベントを制御
				m_UIMain.SetEnabledTouchFullscreen (false);

				// デモを一度開放
				m_BattleDemo.Release ();

				// 戦闘位置を初期位置に戻す
				resetBattlePointPosition ();

				// アクション後の処理
				if (m_PopItem.Absorption || m_PopItem.Reflex) {
					// 攻撃した侍にカメラを移動
					m_BattleCamera.moveGlobalCameraToSamuraiEntire (m_PopItem.ActorIndex, 0.375f);

					// Absorption or reflex takes a detour that waits one second and then plays its
					// feedback before the normal after-action step.
					m_PvpState = ePvpState.AbsorptionAndReflex;
				} else {
					m_PvpState = ePvpState.AfterAction;
				}
				break;
			case ePvpState.AbsorptionAndReflex:
				// The state holds while wait returns true, which gives roughly a second's pause
				// before the effect.
				if (wait (1.0f)) {
					break;
				}

				// 吸収反射演出を描画
				m_PvpMain.FeedbackAbsorptionAndReflex (m_BattleDemo, m_BattleCalc.BattleEffectBuffer);
				playEffectBufferAll ();

				m_PvpState = ePvpState.AfterAction;
				break;
			case ePvpState.AfterAction:
				if (wait (1.0f)) {
					break;
				}

				// 一時的なスキルステータスを削除
				m_PvpMain.ClearOneShotStatus ();

				// 割り込み可能フラグを元に戻す
				m_PvpMain.resetSamuraiInterruptAll (m_BattleDemo);

				// 行動によるMpを回復
				m_PvpMain.AddMpByAction ();

				// 攻撃が大成功したら追加でもう一回行動
				if (m_PopItem.OneMore) {
					// An extra action goes straight back to Dequeue and skips the actor status
					// update, end-of-action skills and poison or debility damage for this action.
					m_UIMain.ShowOneMore (m_PopItem.ActorSide);
					SoundManager.PlaySE ("se503");

					m_PvpState = ePvpState.Dequeue;
				} else {
					// 自身に付与されているスキルやステータスを反映
					m_PvpMain.UpdateActorStatus ();

					// 終了時効果スキルを通知
					eSkillTiming[] timings = new eSkillTiming[] {
						eSkillTiming.EndAction
					};
					requestSkillEffectPvp (timings);

					// 毒ダメージ計算
					bool poison_update = m_PvpMain.updatePoisonDamage (m_BattleCalc);
					// Both damage checks are separate statements, so both always run even when the
					// first one reports a change.
					bool debility_update = m_PvpMain.updateDebilityDamage (m_BattleCalc);

					// 毒ダメージなどが発生した場合は表現を反映させる
					if ((poison_update == true) || (debility_update == true)) {
						m_UIMain.updateOrderItemPvp ();
						// Holds one second in PoisonDisplay so the damage can be seen, then passes
						// through EndAction, which waits for any end-of-action cut-in.
						m_PvpState = ePvpState.PoisonDisplay;
					} else {
						m_PvpState = ePvpState.EndAction;
					}
				}
				break;
			case ePvpState.PoisonDisplay:
				// 毒ダメージ表示時間待ち
				if (wait (1.0f)) {
					break;
				}

				// 終了時発動スキル演出待ち
				m_PvpState = ePvpState.EndAction;
				break;
			case ePvpState.EndAction:
				// カットインの再生が完了していない場合は待つ
				if (m_UIMain.isPlayingSamuraiSkillCutInPvp () == true) {
					break;
				}

				// キュー処理に戻る
				m_PvpState = ePvpState.Dequeue;
				break;
			case ePvpState.Judge:
				{
					// 判定を表示
					m_ShowPVPJudgement = true;

					// 早送りモードを解除
					nonApplyFFMode();

					// 時間切れかどうか確認
					bool is_time_limit = m_PvpMain.checkTimeOver ();
					// A time-over result adds a two-second JudgeWait pause before the verdict
					// voice. Otherwise the voice plays on the next frame.
					m_PvpState = (is_time_limit == true) ? ePvpState.JudgeWait : ePvpState.JudgeVoice;
				}
				break;
			case ePvpState.JudgeWait:
				// 少し間を設ける
				if (wait (2.0f)) {
					break;
				}

				m_PvpState = ePvpState.JudgeVoice;
				break;
			case ePvpState.JudgeVoice:
				// 判定音声を再生
				playJudgeVoicePvp ();

				// 終了処理
				m_PvpState = ePvpState.Finalize;
				break;
			// Holds until the judgement display finishes, then fades from transparent to opaque
			// black over 0.5 seconds.
			case ePvpState.Finalize:
				// 判定中は待つ
				if (m_UIMain.IsPlayingPvpJudgement () == true) {
					break;
				}

				// フェード設定
				GenericUI.SetFadeProperty (new Color (0, 0, 0, 0), new Color (0, 0, 0, 1), 0.5f);
				GenericUI.FadeOut ();
				m_PvpState = ePvpState.End;
				break;
			case ePvpState.End:
				// フェード中
				if (GenericUI.IsFadePlaying) {
					break;
				}
				// The state is not changed here, so UpdateEnd and the fade reset run on every
				// frame that reaches this point once the fade has finished.
				UpdateEnd ();
				GenericUI.SetFadeDefaultProperty ();
				break;
			}
		}

		//----------------------------------------------------------------
		// PROFILE: Pvp
		//----------------------------------------------------------------
		private IEnumerator Load_Pvp(cFieldAssetCache cache) {
			// Polls each frame until the game manager is initialized, then waits for
			// initializeRegister before building the PvP manager from the PvP data. Update_Pvp and
			// PvpMain depend on this having completed.
			Debug.LogInfo (eTTY.Battle, "Load_Pvp");
			while (cGameManager.GetInstance().IsInitialize == false) {
				yield return null;
			}
			yield return cGameManager.StartCoroutine (cGameManager.GetInstance ().initializeRegister ());

			// PvP設定を取得
			cPvPData pvpData = cGameManager.GetInstance().ParamManager.PvPData;

			// PvPマネージャー生成
			m_PvpMain = new cBattlePvpMain (pvpData);
		}
		#endregion pvp variable
	}
}
