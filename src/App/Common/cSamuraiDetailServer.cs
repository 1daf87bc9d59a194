/*
 * Runs one samurai-related server request at a time. A connectionOrder_ method stores its
 * arguments in fields and sets m_Process, and the Process coroutine, checking once per frame,
 * makes the matching cGameServer call. After that call, finishedConnection can re-sync the samurai
 * through the delegate given to the constructor, then resets to Idle and passes the server
 * response code to the stored callback. Arguments live in shared fields, so an order placed before
 * Process takes up the previous one replaces it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.Network;

namespace Samurai.App.Common
{
    /// <summary>
    /// 武者、精霊石など武者状態変化の全般の管理
    /// </summary>
	public class cSamuraiDetailServer
	{
        public delegate System.Collections.IEnumerator dSyncSamurai(cSamurai sam);

        public delegate void dNetworkProcessCallback(Samurai.Network.eApiResponseCode responseCode);

        /// <summary>
        /// When null, requests finish without re-syncing the samurai.
        /// </summary>
        private dSyncSamurai m_SyncSamuraiParam = null;

		/// <summary>
		/// The order methods set this, Process reads it to choose the call, and finishedConnection
		/// resets it to Idle.
		/// </summary>
		private eProcess m_Process = eProcess.Idle;
		/// <summary>
		/// Never cleared once set, so Process exits at its next loop check and any later Process
		/// run ends at once.
		/// </summary>
		private bool m_Stop = false;

		private dNetworkProcessCallback m_finishedCallback = null;

		// 装備
		private cSamurai m_Samurai = null;
		/// <summary>
		/// Set on every weapon order and left null when no other samurai has to give up the weapon.
		/// </summary>
		private cSamurai m_SamuraiOld = null;
		private cWeapon m_Weapon = null;		// 装備しなおす武具

		// 精霊石装備
		private eEquipItem m_EquipItemID = eEquipItem.None;
		private cItem m_consumeEquipItem = null;
		private int m_equipItemSlot = 0;

		// TeamChange
		private int m_Team = 0;



        /// <summary>
        /// The delegate is optional; without it, m_SyncSamuraiParam stays null.
        /// </summary>
        public cSamuraiDetailServer(dSyncSamurai syncsamurai = null)
        {
            if (syncsamurai != null)
            {
                this.m_SyncSamuraiParam = syncsamurai;
            }
        }

        /// <summary>
        /// 武者のチーム所属変更サーバ処理
        /// </summary>
        /// <param name="samurai">変更する武者</param>
        /// <param name="team">所属するチームID、0はチームには所属していないことを示す</param>
        /// <param name="finishedCallback">通信完了後に呼ばれるコールバック</param>
        public void connectionOrder_TeamChange(cSamurai samurai, int team, dNetworkProcessCallback finishedCallback)
        {
			this.m_Samurai = samurai;
            this.m_Team = team;
			this.m_finishedCallback = finishedCallback;

			m_Process = eProcess.TeamChange;
		}

        /// <summary>
        /// 武者の武器変更サーバ処理
        /// </summary>
        /// <param name="samurai">変更する武者</param>
        /// <param name="weapon">装備する武器</param>
        /// <param name="finishedCallback">通信完了後に呼ばれるコールバック</param>
        /// <param name="samuraiold">外される武者、ボワーーンエフェクト処理に利用しています</param>
        public void connectionOrder_WeaponEquip(cSamurai samurai, cWeapon weapon, dNetworkProcessCallback finishedCallback, cSamurai samuraiold  = null)
        {
			this.m_SamuraiOld = samuraiold;
			this.m_Samurai = samurai;
			this.m_Weapon = weapon;
			this.m_finishedCallback = finishedCallback;

			m_Process = eProcess.WeaponEquip;
		}

        /// <summary>
        /// 精霊石の取得サーバ処理
        /// </summary>
        /// <param name="samurai">付与する武者</param>
        /// <param name="itemID">付与する精霊石、CheckList中はNONEの時がある</param>
        /// <param name="finishedCallback">通信完了後に呼ばれるコールバック</param>
        public void connectionOrder_CreateEquipItem(cSamurai samurai, eEquipItem itemID, dNetworkProcessCallback finishedCallback)
        {
			this.m_Samurai = samurai;
			this.m_EquipItemID = itemID;
			this.m_finishedCallback = finishedCallback;

			m_Process = eProcess.CreateEquipItem;
		}

		/// <summary>
		/// 精霊石装備サーバ処理
		/// </summary>
		/// <param name="samurai">付与する武者</param>
		/// <param name="consumeEquipItem">装備する精霊石</param>
		/// <param name="equipItemSlot">装備先スロットID</param>
		/// <param name="finishedCallback">通信完了後に呼ばれるコールバック</param>
		public void connectionOrder_EquipItemSet(cSamurai samurai, cItem consumeEquipItem, int equipItemSlot, dNetworkProcessCallback finishedCallback)
        {
			this.m_Samurai = samurai;
			this.m_consumeEquipItem = consumeEquipItem;
			this.m_equipItemSlot = equipItemSlot;
			this.m_finishedCallback = finishedCallback;

			m_Process = eProcess.EquipItemSet;
        }

        /// <summary>
        /// 武者の進化サーバ処理
        /// </summary>
        /// <param name="samurai">武者</param>
        /// <param name="finishedCallback">通信完了後に呼ばれるコールバック</param>
        public void connectionOrder_Gradeup(cSamurai samurai, dNetworkProcessCallback finishedCallback)
		{
			this.m_Samurai = samurai;
			this.m_finishedCallback = finishedCallback;

            m_Process = eProcess.Gradeup;
        }

        /// <summary>
        /// True from the moment an order is stored until finishedConnection resets to Idle, which
        /// happens before the callback runs.
        /// </summary>
        public bool IsProcessing
        {
            get
            { 
                return m_Process != eProcess.Idle;
            }
        }

		/// <summary>
		/// Checked only at the top of the loop, so a request already running completes, callback
		/// included, before Process ends.
		/// </summary>
		public void Stop()
		{
			m_Stop = true;
		}

		/// <summary>
		/// Order matters: the state is synced first, then it goes back to Idle, and only then does
		/// the callback run, so a request that the callback orders is kept.
		/// </summary>
		private IEnumerator finishedConnection(eApiResponseCode responseCode, bool sync = true)
        {
            if ((sync == true) && (m_SyncSamuraiParam != null))
            {
                yield return cGameManager.StartCoroutine(m_SyncSamuraiParam(m_Samurai));
            }
            
			m_Process = eProcess.Idle;

            if (m_finishedCallback != null)
            {
                m_finishedCallback(responseCode);
            }
		}

		public IEnumerator Process(aSceneController sceneController)
		{
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;

			// Each loop pass either waits one frame while idle or waits for a full server request
			// and its finish step.
			while (!sceneController.IsDestroy && !m_Stop)
			{
				switch (m_Process)
				{
                    case eProcess.Idle: yield return null; break;

					case eProcess.TeamChange:
                        {
                            yield return cGameManager.StartCoroutine(server.changeSamuraiTeam(m_Samurai, m_Team));

                            eApiResponseCode responseCode = server.ResponseCode;
                            // Team changes pass sync false, so the re-sync delegate is not run for
                            // them.
                            yield return cGameManager.StartCoroutine(finishedConnection(responseCode, false));
                        }
                        break;

					case eProcess.CreateEquipItem:
                        {
                            yield return cGameManager.StartCoroutine(server.createEquipItem(m_EquipItemID));
                            eApiResponseCode responseCode = server.ResponseCode;
                            yield return cGameManager.StartCoroutine(finishedConnection(responseCode, true));                            
                        }
						break;

					case eProcess.WeaponEquip:
                        {
                            // When another samurai holds the weapon, it is unequipped first, then
                            // equipped on m_Samurai; ResponseCode is read after the second call,
                            // so the callback gets that call's code.
                            if (m_SamuraiOld != null)
                            {
                                yield return cGameManager.StartCoroutine(server.weaponEquip(m_SamuraiOld, null));
                            }
                            yield return cGameManager.StartCoroutine(server.weaponEquip(m_Samurai, m_Weapon));
                            
							eApiResponseCode responseCode = server.ResponseCode;
                            yield return cGameManager.StartCoroutine(finishedConnection(responseCode, true));
                        }
						break;

					case eProcess.EquipItemSet:
                        {
							yield return cGameManager.StartCoroutine(server.setSamuraiEquipItem(m_Samurai, m_consumeEquipItem, m_equipItemSlot));
                            
                            eApiResponseCode responseCode = server.ResponseCode;
                            yield return cGameManager.StartCoroutine(finishedConnection(responseCode, true));
						}
                        break;

					case eProcess.Gradeup:
                        {
							yield return cGameManager.StartCoroutine(server.gradeupSamurai(m_Samurai));
                            eApiResponseCode responseCode = server.ResponseCode;
                            yield return cGameManager.StartCoroutine(finishedConnection(responseCode, true));
						}
                        break;
				}
			}
		}


		enum eProcess
		{
			Idle,
			WeaponEquip,
			TeamChange,
			CreateEquipItem,
            EquipItemSet,
            Gradeup,
		}
    }
}
