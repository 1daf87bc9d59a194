/*
 * Decides at startup whether a quest that was interrupted and saved locally is resumed or
 * abandoned. QuestResumptionProcess reads the saved quest ID and resume flag, then loads the
 * quest's field data and its last battle result. It asks the player only about a single-player
 * quest whose last battle was neither lost nor escaped. Declining, or any case not offered, runs
 * CancelResumption. That reports the quest to the server as lost; multiplayer quests go through
 * the multiplayer resumption handler and endMultiplayQuest instead. It then clears the field ID
 * and deletes the local save, the continuous save and the multiplayer save together. The caller
 * learns the outcome and the wave flag through the callback.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Field {
	public class cQuestResumptionHandler {
        protected cFieldData m_Data;
		private bool m_resumption;
        public cQuestResumptionHandler() {
            cGameManager gm = cGameManager.GetInstance();
            cGameParamManager Param = gm.ParamManager;
            if (Param.FieldData == null) {
                Param.loadFieldData(0);
            }
            this.m_Data = Param.FieldData;
        }

		public bool IsOngoing {
			get {
				// True whenever cFieldData reports a local save, whether or not that save can
				// later be read.
				return cFieldData.ExistsLocalStrage();
			}
		}

		private void UnloadFieldData()
		{
            // Only resets FieldID to 0; FieldData itself is left in place.
            cGameParamManager Param = cGameManager.GetInstance().ParamManager;
            Param.FieldID = 0;
		}

		/// <summary>
		/// Returns true only for a positive saved quest ID flagged for resumption. When no positive
		/// quest ID is saved, it wipes every local quest save.
		/// </summary>
		private bool LoadFieldData(out bool isWave)
		{
			cGameParamManager Param = cGameManager.GetInstance().ParamManager;
			bool resumption = false;
			// isWave comes back from the save even when the ID check then fails and the saves are
			// wiped.
			Param.FieldID = cFieldData.LoadQuestIDLocalStrage(out resumption, out isWave);
			if(Param.FieldID > 0)
			{
				return resumption;
			}
            cFieldData.DeleteLocalStrage(true);
            cContinuousFieldData.DeleteLocalStrage();
            cFieldData.DeleteLocalStrageForMultiplay();
			return false;
		}

		/// <summary>
		/// Finishes in one pass. breakCallback runs only when a save exists but its before-action
		/// stack cannot be read, and only after all three save kinds are wiped. With no save the
		/// wipe still runs, but the callback is not called.
		/// </summary>
		public virtual IEnumerator Process(bool cancel, Action<bool> breakCallback) {
            if(this.IsOngoing == true) {
                // 行動前セーブスタックを読み込んでみる
                if (this.m_Data.LoadLocalStrage(false, false) == null) {
                    cFieldData.DeleteLocalStrage(true);
                    cContinuousFieldData.DeleteLocalStrage();
                    cFieldData.DeleteLocalStrageForMultiplay();

                    breakCallback(true);
                    yield break;
                }
            } else {
                cFieldData.DeleteLocalStrage(true);
                cContinuousFieldData.DeleteLocalStrage();
                cFieldData.DeleteLocalStrageForMultiplay();
            }
            yield break;
        }

		public static IEnumerator QuestBrokenDialog() {
			cGameManager gm = cGameManager.GetInstance();
			// The saves stay intact while the error dialog is on screen; all three kinds are wiped
			// only after the player closes it.
			gm.GenericUI.ShowCloseDialog(Text.Get("HttpErrorCode_CommonDialogTitle"),
                                         Text.Get("HttpErrorCode_QuestRessumptionFailed"));
			while(gm.GenericUI.IsShowDialog) {
				yield return null;
			}

			cFieldData.DeleteLocalStrage(true);
			cContinuousFieldData.DeleteLocalStrage();
			cFieldData.DeleteLocalStrageForMultiplay();
			yield break;
		}

        private static IEnumerator SetResumptionForMultiplay() {
            // Copies the quest ID, host, port and room from the network manager's game status into
            // MultiplayFieldData; it never yields, so it finishes on its first step.
            cGameManager gmng = cGameManager.GetInstance();
            cGameParamManager pmng = gmng.ParamManager;

            Samurai.Network.cNetworkManager nmng = Samurai.Network.cNetworkManager.GetInstance();
            pmng.setMultiplayQuest((int)nmng.GameStatus.QuestId);
            pmng.MultiplayFieldData.host = nmng.GameStatus.Host;
            pmng.MultiplayFieldData.port = (int)nmng.GameStatus.Port;
            pmng.MultiplayFieldData.room = nmng.GameStatus.RoomId;
            yield break;
        }

        private static IEnumerator CancelResumption(
            cQuestResumptionHandler resumptionHandler) {
            cGameManager gm = cGameManager.GetInstance();
            cGameParamManager pm = gm.ParamManager;

			bool DlcUpdate = false;

            // With no local save, every server report is skipped and only the ID reset and the
            // deletions below run.
            if (resumptionHandler.IsOngoing) {
                yield return cGameManager.StartCoroutine(
                    pm.loadFieldData(pm.FieldID));
                if (pm.FieldData != null) {
                    // IsMultiplayQuest looks up the quest that was just loaded, by FieldID.
                    if(IsMultiplayQuest() == false) {
                        cGameServer Server = pm.GameServer;
                        {
                            if(Server.checkSyncTime() == false) {
                                yield return cGameManager.StartCoroutine(Server.syncTime());
                            }
                            if(Server.checkSyncPlayer() == false) {
                                yield return cGameManager.StartCoroutine(Server.syncPlayer());
                            }
                            cFieldLocalSaveData savedata = pm.FieldData.LoadLocalStrage(false, false);
                            // A pending battle is ended first when the save records an encounter
                            // that is either still continuing or carries a nonzero battle
                            // UniqueID; both cases make the same endBattle call.
                            if(savedata != null && savedata.Encount) {
                                if(savedata.BattleContinue) {
                                    yield return cGameManager.StartCoroutine(Server.endBattle(savedata.BattleInformation, false, false, 0u));
                                }
                                else if(savedata.BattleInformation.UniqueID != 0u) {
                                    yield return cGameManager.StartCoroutine(Server.endBattle(savedata.BattleInformation, false, false, 0u));
                                }
                            }
                            // The quest is then closed as a loss, and the server's answer sets
                            // DlcUpdate.
                            yield return cGameManager.StartCoroutine(
                                Server.endQuest(pm.FieldData, eResultStatus.Lose, 0U, (bool x) => {
									DlcUpdate = x;
								}));
                            yield return cGameManager.StartCoroutine(
                                (Server.syncKunoichi(pm.Player.Kunoichi)));
                        }
                    }
                    else {
                        cGameServer Server = pm.GameServer;
                        {
                            if(Server.checkSyncTime() == false) {
                                yield return cGameManager.StartCoroutine(Server.syncTime());
                            }
                            if(Server.checkSyncPlayer() == false) {
                                yield return cGameManager.StartCoroutine(Server.syncPlayer());
                            }

                            // ローカルデータ読み直し
                            pm.FieldData.LoadLocalStrage(false, false);

                            // Connection details are set before the multiplayer handler's Process
                            // runs; that handler's own callback result is ignored.
                            cMultiplayQuestResumptionHandler multi =
                                new cMultiplayQuestResumptionHandler();

                            yield return cGameManager.StartCoroutine(
                                SetResumptionForMultiplay());
                            yield return cGameManager.StartCoroutine(
                                multi.Process(true, (bool _) => { }));

                            yield return cGameManager.StartCoroutine(
                                Server.endMultiplayQuest(
                                    pm.FieldData,
									false, (bool x) => {
										DlcUpdate = x;
									})
                                );
                            
                            // ソケット通信に繋いでいたら切断しておく
                            cMultiplayFieldController field =
                                cMultiplayFieldController.GetInstance();
                            // The socket is closed only when a multiplayer field controller
                            // instance exists.
                            if (field != null) {
                                field.TcpClose();
                            }
                        }
                    }
                }
            }
            // Deletion runs before the DLC check, so the saves are gone even when the game aborts
            // right after.
            resumptionHandler.UnloadFieldData();
			
			cFieldData.DeleteLocalStrageForMultiplay();
            cFieldData.DeleteLocalStrage(true);
            cContinuousFieldData.DeleteLocalStrage();

			// DL情報の更新
			if(DlcUpdate) {
				cApiErrorHandler errorhandler = new cApiErrorHandler(cApiErrorHandler.eErrorCode.DLCVersion, false);
				yield return cGameManager.StartCoroutine(errorhandler.ErrorDialog());
				cGameManager.Abort();
				yield break;
			}
        }

        private static bool IsMultiplayQuest() {
            // Reads the quest table entry for the current FieldID, so FieldID must name a quest in
            // the table.
            cGameManager gm = cGameManager.GetInstance();
            cGameParamManager pm = gm.ParamManager;
            cQuestInfomation info = pm.QuestTable.get(pm.FieldID);
            return info.Genre == eQuestGenre.Multi; 
        }

        public static IEnumerator QuestResumptionProcess(Action<bool, bool> resumptionCallback) {
			bool questResumption = false;
            bool isWave = false;
            cGameManager gm = cGameManager.GetInstance();
            cQuestResumptionHandler resumptionHandler = new cQuestResumptionHandler();
            if(resumptionHandler.IsOngoing) {
                // LoadFieldData sets Param.FieldID, which the field data load on the next lines
                // uses.
                questResumption = resumptionHandler.LoadFieldData(out isWave);
				cGameParamManager Param = gm.ParamManager;
                yield return cGameManager.StartCoroutine(Param.loadFieldData(Param.FieldID));
                cFieldLocalSaveData fieldData = gm.ParamManager.FieldData.LoadLocalStrage(false, true);
                eBattleResult result = fieldData.BattleResult;

				if(questResumption)
				{
                    // A multiplayer quest, or a quest whose last battle was lost or escaped, is
                    // abandoned without asking.
                    if (IsMultiplayQuest()
                     || result == eBattleResult.Lose
                     || result == eBattleResult.Escape) {
                        questResumption = false;
                    } else {
                        // The dialog callback writes questResumption and the loop holds until the
                        // dialog closes, so a No answer falls through to CancelResumption.
                        gm.GenericUI.ShowYesNoDialog(Text.Get("MultiErrorCode_ReauthTitle"),
                                                     Text.Get("MultiErrorCode_Reauth"),
                                                     delegate (bool ok) {
                                                        questResumption = ok;
                                                     }, 1);
                        while (gm.GenericUI.IsShowDialog) {
                            yield return null;
                        }
                    }
                    if (questResumption) {
                        if(IsMultiplayQuest()) {
                            yield return cGameManager.StartCoroutine(SetResumptionForMultiplay());
                        }
                    }
                    else {
                        yield return cGameManager.StartCoroutine(CancelResumption(resumptionHandler));
                    }
				}
				else
				{
                    yield return cGameManager.StartCoroutine(CancelResumption(resumptionHandler));
				}
			}
			else
			{
                yield return cGameManager.StartCoroutine(CancelResumption(resumptionHandler));
			}
			resumptionHandler = null;

            // Time and player data are synced here only when the quest will be resumed.
            if (questResumption) {
                cGameServer Server = gm.ParamManager.GameServer;
                if (Server.checkSyncTime() == false) {
                    yield return cGameManager.StartCoroutine(Server.syncTime());
                }
                if (Server.checkSyncPlayer() == false) {
                    yield return cGameManager.StartCoroutine(Server.syncPlayer());
                }
            }

			resumptionCallback(questResumption, isWave);
		}
	}
}
