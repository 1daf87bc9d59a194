/*
 * Wraps each server call the game makes as a Unity coroutine. Every call sends a request through
 * the cNetworkManager singleton, yields once per frame until the request reports done, casts the
 * response to its paired type and stores the code in m_ResponseCode. Only an OK code lets a method
 * apply the result to the shared state in cGameParamManager: money, gems, items, samurai, weapons,
 * friends, quests, facilities and missions. Callers run a coroutine to completion and then read
 * ResponseCode, which holds whatever code the most recently finished method stored, so calls
 * running at once overwrite each other's code. Several methods chain others by yielding a started
 * coroutine, such as addNoItem for rewards the item lists reject and syncPlayer after some
 * purchases; those inner calls store their own code too. Day, time and sync flags kept here let
 * checkSyncTime and syncTime decide together when player, time and notice data must be fetched
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Home;
using Samurai.App.Battle;
using Samurai.App.PVP;
using Samurai.Security;
using System.Xml.Serialization;
using RpcClient.Define;

namespace Samurai.Network
{
	/// <summary>
	/// プレイヤーの行動がサーバーを介すもの
	/// ゲーム内の計算はここではなく各クラスで行う。
	/// </summary>
	public class cGameServer
	{
		/// <summary>
		/// Source of all local game state that this class reads and changes. It is set once by the
		/// constructor and never reassigned, so every method works on the same player, tables and
		/// managers.
		/// </summary>
		private cGameParamManager m_GameParamManager = null;
		/// <summary>
		/// A single cTime instance used for the whole lifetime of this object. updateTime advances
		/// it, syncTime overwrites it with the server value, and the Time property hands out this
		/// same instance rather than a new one.
		/// </summary>
		private cTime m_ServerTime = null;
		/// <summary>
		/// Server day number seen at the last sync. A value of 0 means no day has been seen yet,
		/// and checkSyncTime relies on this to tell the first sync of a session apart from a real
		/// change of day.
		/// </summary>
		private int m_Day = 0;
		/// <summary>
		/// Raised by checkSyncTime when the day changes after a day has already been seen. syncTime
		/// consumes it: it runs the sign-in request once and then clears the flag.
		/// </summary>
		private bool m_LoginBonusCheck = false;
		/// <summary>
		/// True after a successful syncTime. It is cleared by resume, by a change of day, or once
		/// 60 minutes have passed since the last sync, and checkSyncTime returns it.
		/// </summary>
		private bool m_SyncTime = false;
		/// <summary>
		/// True after syncPlayer succeeds. It is cleared by initialize and by a change of day,
		/// which makes checkSyncPlayer report that the player must be fetched again.
		/// </summary>
		private bool m_SyncPlayerParam = false;
		/// <summary>
		/// Set by syncOfficialInfo whatever its response code. It is cleared by a change of day, or
		/// once 10 minutes have passed since the last time sync.
		/// </summary>
		private bool m_SyncInfo = false;
		/// <summary>
		/// Code of the latest response stored by any method here. It starts as OK, so ResponseCode
		/// reads OK before any call has been made.
		/// </summary>
		private eApiResponseCode m_ResponseCode = eApiResponseCode.OK;

		/// <summary>
		/// Samurai produced by the latest composite call, read through getLastSamuraiComposited.
		/// Each composite method sets it to null before sending, so it stays null unless the
		/// response code is one that sets it.
		/// </summary>
		private cSamurai m_LastSamurai = null;
		/// <summary>
		/// Gacha definitions from getGachaParam. That call resets it to null first, so a failed
		/// fetch leaves null here rather than an older list.
		/// </summary>
		private cGachaParam[] m_GachaParam = null;
		/// <summary>
		/// Results of the latest execGacha: the drawn items, the add-on items that only raise
		/// PresentCount, and the set items. All three are reset to null when execGacha starts.
		/// </summary>
		private cItemParam[] m_GachaItems = null;
		private cItemParam[] m_GachaItemsAdd = null;
		private cItemParam[] m_GachaItemsSet = null;

		/// <summary>
		/// Skill ids returned by some money actions and read through KunoichiSkill. Each method
		/// that uses it sets it to null first and fills it only on an OK response, so after a
		/// failure it reads null.
		/// </summary>
		private uint[] m_KunoichiSkill = null;
		/// <summary>
		/// Signed money change recorded by addMoney and exposed through MoneyIncome and
		/// MoneyExpenness. sellItem sets it to 0 before applying its result.
		/// </summary>
		private int m_MoneyIncome = 0;

		/// <summary>
		/// Weapon serial that stands for no weapon. weaponEquip and kunoichiWeaponEquip send 0 when
		/// given null, and a weapon object carrying this serial is unequipped in the same way as
		/// null.
		/// </summary>
		public const int RemoveWeaponEequipSerial = 0;

		/// <summary>
		/// True from the moment endBattle starts building its request until an OK response has been
		/// applied. It is exposed read-only through isProcessing_endBattle.
		/// </summary>
		private bool m_isProcessing_endBattle = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
        public cGameServer(cGameParamManager mgr)
		{
			// The constructor only stores the manager and creates the time object. No request is
			// sent until one of the sync methods runs.
			m_GameParamManager = mgr;
			m_ServerTime = new cTime();
			m_isProcessing_endBattle = false;
		}

		public bool isProcessing_endBattle
		{
			get { return m_isProcessing_endBattle; }
		}

		/// <summary>
		/// サーバー接続が有効かどうか
		/// </summary>
		public bool isEnable
		{
			// Returns true unconditionally. checkServerDisabled and checkSyncTime read it to
			// decide whether to go on.
			get { return true; }
		}

		private bool isDebugOffline
		{
			// Returns false unconditionally, so the methods that test it always send their request
			// rather than take the local branch that sets OK without a server call.
			get { return false; }
		}

		public eApiResponseCode ResponseCode
		{
			get { return m_ResponseCode; }
		}

		/// <summary>
		/// 通信中かどうか
		/// </summary>
		public bool IsConnecting
		{
			get
			{
				// True while the network manager's RequestCount is above zero. The count lives in
				// that shared singleton, so this class does not track its own requests.
				return cNetworkManager.GetInstance().RequestCount > 0;
			}
		}

		private void updateTime()
		{
			m_ServerTime.update();
		}

		/// <summary>
		/// サーバーの時刻
		/// </summary>
		public cTime Time
		{
			get
			{
				// Advances the shared time before returning it so callers see a current value. The
				// returned object is the field itself, so a caller that changes it also changes
				// the time every method here uses.
				updateTime();
				return m_ServerTime;
			}
		}

		/// <summary>
		/// プレイヤーパラメータの取得がされているかどうか
		/// </summary>
		public bool checkSyncPlayer()
		{
			return m_SyncPlayerParam;
		}

		public void initialize()
		{
			// Makes the next checkSyncPlayer return false so the caller fetches the player again.
			// The time and info flags are not changed.
			m_SyncPlayerParam = false;
		}

		public bool checkSyncQuestFlag()
		{
			//サーバ側に任せる
			return false;
		}


		public void resume()
		{
			// Makes the next checkSyncTime return false, which leads the caller to run syncTime
			// again. The player and info flags keep their values.
			m_SyncTime = false;
		}

		/// <summary>
		/// Decides whether the cached server time can still be used, and clears the other sync
		/// flags as a side effect. A change of day clears all three flags. Otherwise the info flag
		/// expires after 10 minutes and the time flag after 60, both measured by MinutesFromSync.
		/// checkSyncPlayer and checkSyncInfo only return stored flags, so they reflect a day change
		/// or a timeout only after this method has run.
		/// </summary>
		public bool checkSyncTime()
		{
			if (isEnable == true)
			{
				updateTime();
				// Example: on the first call m_Day is 0 and the server day is 12, so the bonus
				// check stays false. Later the day moves from 12 to 13, and the bonus check turns
				// true.
				if (m_Day != m_ServerTime.Day)
				{
					// A change from 0 is the first sync of the session and does not count as a new
					// login day. Any later change of day does count.
					m_LoginBonusCheck = (m_Day == 0) ? false : true;

					m_Day = m_ServerTime.Day;
					m_SyncPlayerParam = false;
					m_SyncTime = false;
					m_SyncInfo = false;
				}
				else
				{
					//シーンが変わった場合のみ更新(夜遅くにスタートすると14以降に１０分たつ場合あり)
					if (m_ServerTime.MinutesFromSync >= 10)
					{
						// At 10 minutes or more since the last sync only the info flag is cleared;
						// the time flag goes only at 60 minutes or more. For example, 45 minutes
						// clears info but keeps time.
						m_SyncInfo = false;
					}
					if (m_ServerTime.MinutesFromSync >= 60)
					{
						m_SyncTime = false;
					}
				}
			}

			// True only when a syncTime has succeeded and nothing above has cleared the flag
			// since. It stays false while isEnable is false.
			return m_SyncTime;
		}

		public bool checkSyncInfo()
		{
			return m_SyncInfo;
		}

		/// <summary>
		/// サーバー接続が無効なら警告を表示する
		/// </summary>
		private bool checkServerDisabled()
		{
			// Logs a warning and returns true when isEnable is false. Each request method returns
			// at once when this is true, before it builds any request.
			if (isEnable == false)
			{
				Debug.LogWarning("Server connecting is disabled.");
				return true;
			}

			return false;
		}

		/// <summary>
		/// Takes an amount spent, not a new balance: a positive value lowers Money and is reported
		/// to the spend tracker. Callers that receive a balance from the server pass the
		/// difference. For example, a local 5000 and a server 3800 pass 1200, which leaves Money at
		/// 3800.
		/// </summary>
		private void subMoney(int money)
		{
			cPlayer player = m_GameParamManager.Player;
			player.Money -= money;

			cMetaps.TrackSpendItem (eItemCategory.Money.ToString (), "Money", money);
		}

		/// <summary>
		/// Adds a signed amount and remembers it in m_MoneyIncome. Callers pass the server balance
		/// minus the local balance, so a sale that takes 2000 to 2600 passes 600.
		/// </summary>
		private void addMoney(int money)
		{
			cPlayer player = m_GameParamManager.Player;
			player.Money += money;

			m_MoneyIncome = money;
		}

		/// <summary>
		/// Medal version of subMoney. It lowers Medal by the amount and reports the spend in the
		/// same way.
		/// </summary>
		private void subMedal(int medal)
		{
			cPlayer player = m_GameParamManager.Player;
			player.Medal -= medal;

			cMetaps.TrackSpendItem (eItemCategory.Medal.ToString (), "Medal", medal);
		}

		/// <summary>
		/// Sends Event items to the event list and every other item to the main list, and returns
		/// that list's result. Callers treat false as meaning the item does not belong in the
		/// lists, and pass the same data to addNoItem.
		/// </summary>
		private bool addItem(cItem item)
		{
			cPlayer player = m_GameParamManager.Player;
			if (item.Category == eItemCategory.Event)
			{
				return player.EventItemList.add(item);
			}
            return player.ItemList.add(item);
		}

		/// <summary>
		/// Wraps the server parameter in a new cItem and then adds it through the overload above.
		/// </summary>
		private bool addItem(cItemParam item)
		{
			return addItem(new cItem(item));
		}

		/// <summary>
		/// Removes the item from the list that matches its category, using the same Event split as
		/// addItem.
		/// </summary>
		private void removeItem(cItem item)
		{
            cPlayer player = m_GameParamManager.Player;
			if (item.Category == eItemCategory.Event)
			{
				player.EventItemList.remove(item);
				return;
			}
			player.ItemList.remove(item);
		}

		/// <summary>
		/// Wraps the parameter in a new cItem before removal. sellItem uses this overload with the
		/// entry it sent to the server.
		/// </summary>
		private void removeItem(cItemParam item)
		{
			removeItem(new cItem(item));
		}

		/// <summary>
		/// Applies a count reported by the server to the matching stored item, with the same Event
		/// split. The bulk equip methods use it to bring material counts up to date.
		/// </summary>
		private void updateItemCount(cItem item)
		{
			cPlayer player = m_GameParamManager.Player;
			if (item.Category == eItemCategory.Event)
			{
				player.EventItemList.updateCount(item);
				return;
			}
			player.ItemList.updateCount(item);
		}

		/// <summary>
		/// Applies a reward that addItem rejected, chosen by category. Counter categories are added
		/// straight to player totals. Samurai, kunoichi and weapons may need a second request for
		/// their full parameters, which is why this is a coroutine that callers yield on.
		/// PlayerLife and any category not listed change nothing. Each second request overwrites
		/// m_ResponseCode, and a failed one adds nothing.
		/// </summary>
		private IEnumerator addNoItem(cItemParam p)
		{
			cPlayer player = m_GameParamManager.Player;

			//倉庫にないアイテムは倉庫外から追加する
			switch ((eItemCategory)p.Category)
			{
				case eItemCategory.Money:
					player.Money += (int)p.Count;
					break;
				case eItemCategory.Gem:
					player.Gem += (int)p.Count;
					break;
				case eItemCategory.Point:
					player.GachaPoint += (int)p.Count;
					break;
                case eItemCategory.MultiContinue:
                    player.MultiPlayContinueItem += (int)p.Count;
                    break;
                case eItemCategory.PlayerExp:
					// Experience goes through addExp so that level handling stays in cPlayer. The
					// new total is then posted to the leaderboard.
					player.addExp((int)p.Count);
					cUtility.RequestLeaderboardExp(player.Exp);
					break;
				case eItemCategory.PlayerLife:
					break;
				case eItemCategory.Medal:
					player.Medal += (int)p.Count;
					break;
				case eItemCategory.Samurai:
					cSamuraiData samurai_data = m_GameParamManager.getSamuraiData((eSamurai)p.ID);
					// Samurai ids with no local data are skipped without any error.
					if (samurai_data == null)
					{
						break;
					}
					// Samurai of this feed type arrive with their serial in Count. Their
					// parameters are fetched by that serial, and the first returned entry becomes
					// a new samurai flagged as new.
					if (samurai_data.FeedType == eFeedType.Samurai)
					{
						cApiSamuraiParamsGetRequest api = new cApiSamuraiParamsGetRequest();
						api.serial = new int[]{(int)p.Count};
						cNetworkRequest req_samurai = cNetworkManager.GetInstance().request(api);
						while (req_samurai.isDone == false)
						{
							yield return null;
						}
						cApiSamuraiParamsGetResponse res = (cApiSamuraiParamsGetResponse)req_samurai.getResponseData();
						m_ResponseCode = (eApiResponseCode)res.code;
						if (m_ResponseCode == eApiResponseCode.OK)
						{
							cSamurai samurai = new cSamurai(res.param[0], false, false);
							samurai.IsNew = true;
							player.addSamurai(samurai, true);
						}
					}
					else
					{
						// Other feed types are stackable material entries. Their serial is
						// MatrialSirialBase plus the data id, so all copies of one material share
						// a serial, and Count carries the stack size.
						cSamurai samurai = new cSamurai(samurai_data, cSamurai.MatrialSirialBase + (uint)samurai_data.ID);
						samurai.IsNew = true;
						samurai.Count = (int)p.Count;
						player.addSamurai(samurai,true);
					}
					break;
				case eItemCategory.Kunoichi:
					// Kunoichi are fetched by their id rather than a serial, and the first
					// returned entry is added.
					cApiKunoichiParamsGetRequest api_kunoichi = new cApiKunoichiParamsGetRequest();
					api_kunoichi.id = new int[]{(int)p.ID};
					cNetworkRequest req_kunoichi = cNetworkManager.GetInstance().request(api_kunoichi);
					while (req_kunoichi.isDone == false)
					{
						yield return null;
					}
					cApiKunoichiParamsGetResponse res_kunoichi = (cApiKunoichiParamsGetResponse)req_kunoichi.getResponseData();
					m_ResponseCode = (eApiResponseCode)res_kunoichi.code;
					if (m_ResponseCode == eApiResponseCode.OK)
					{
						cKunoichi kunoichi = new cKunoichi(res_kunoichi.param[0]);
						player.addKunoichi(kunoichi);
					}
					break;
				case eItemCategory.Weapon:
					// Weapons, like unit samurai, carry their serial in Count. They are fetched by
					// that serial and added as new.
					cApiWeaponParamsGetRequest api_weapon = new cApiWeaponParamsGetRequest();
					api_weapon.serial = new int[]{(int)p.Count};
					cNetworkRequest req_weapon = cNetworkManager.GetInstance().request(api_weapon);
					while (req_weapon.isDone == false)
					{
						yield return null;
					}
					cApiWeaponParamsGetResponse res_weapon = (cApiWeaponParamsGetResponse)req_weapon.getResponseData();
					m_ResponseCode = (eApiResponseCode)res_weapon.code;
					if (m_ResponseCode == eApiResponseCode.OK)
					{
						cWeapon weapon = new cWeapon(res_weapon.param[0]);
						weapon.IsNew = true;
						player.addWeapon(weapon);
					}
					break;
			}

			yield break;
		}


		/// <summary>
		/// プレイヤーの状態を同期する
		/// </summary>
		public IEnumerator syncPlayer()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Fetches the full player record and replaces local fields through player.update. On
			// OK it also saves the name with the network manager, marks the player as synced and
			// posts the experience total to the leaderboard.
			cPlayer player = m_GameParamManager.Player;

			cApiPlayerParamGetRequest api = new cApiPlayerParamGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			// This wait is used in every method: yield null each frame until the request finishes,
			// then read the typed response. The cast is unchecked, so each request type must stay
			// paired with its response type.
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiPlayerParamGetResponse res = (cApiPlayerParamGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				player.update(res.param);
				cNetworkManager.GetInstance().SavePlayerName(res.param.Name);
				m_SyncPlayerParam = true;

				cUtility.RequestLeaderboardExp(player.Exp);
			}

			yield break;
		}


		public IEnumerator syncTime()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Local time is advanced first so MinutesFromSync is current, and then replaced by the
			// server time. m_Day is taken from that server value, so the next checkSyncTime
			// compares against it.
			updateTime();
			cApiTimeParamGetRequest api = new cApiTimeParamGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiTimeParamGetResponse res = (cApiTimeParamGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_ServerTime.update(res.param);
				m_SyncTime = true;
				m_Day = m_ServerTime.Day;
			}

			//デイリーボーナス
			if (m_LoginBonusCheck == true)
			{
				// The sign-in request runs whenever checkSyncTime flagged a new day, even if the
				// time request failed. The flag is cleared only after the sign-in coroutine has
				// finished.
				cNetworkManager net = cNetworkManager.GetInstance();
				yield return cGameManager.StartCoroutine(net.RequestSignIn());
				m_LoginBonusCheck = false;
				Debug.Log("Login Bonus Check !!");
			}

			yield break;
		}


		/// <summary>
		/// キャラの装備を取得する
		/// </summary>
		public IEnumerator syncKunoichi(cKunoichi kunoichi)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Requests a single id and applies the first entry of the response to the given object
			// in place.
			cApiKunoichiParamsGetRequest api = new cApiKunoichiParamsGetRequest();
			api.id = new int[]{(int)kunoichi.ID};
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiKunoichiParamsGetResponse res = (cApiKunoichiParamsGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				kunoichi.update(res.param[0]);
			}

			yield break;
		}

		/// <summary>
		/// キャラクターリストを取得する
		/// </summary>
		public IEnumerator syncKunoichiList(List<cKunoichi> kunoichi)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Sends all ids in one request. The order of the response is not relied on: each
			// returned entry is matched to list members by ID, and members with no match keep
			// their old values.
			cApiKunoichiParamsGetRequest api = new cApiKunoichiParamsGetRequest();
			api.id = new int[kunoichi.Count];
			for (int i = 0; i < kunoichi.Count; ++i){
				api.id[i] = (int)kunoichi[i].ID;
			}
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiKunoichiParamsGetResponse res = (cApiKunoichiParamsGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				for (int j = 0; j < res.param.Length; ++j) {
					for (int i = 0; i < kunoichi.Count; ++i){
						if((long)res.param[j].ID == (long)kunoichi[i].ID) {
							kunoichi[i].update(res.param[j]);
						}
					}
				}
			}

			yield break;
		}


		/// <summary>
		/// キャラの装備に新アイテムを装着する。
		/// </summary>
		public IEnumerator setKunoichiEquipItem(cKunoichi kunoichi, int slot, cItem item)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Only the kunoichi and the slot are sent. The item is chosen by the caller and loses
			// one unit locally after an OK response.
			cApiKunoichiEquipRequest api = new cApiKunoichiEquipRequest();
			api.kunoichi = (uint)kunoichi.ID;
			api.slot = (uint)slot;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiKunoichiEquipResponse res = (cApiKunoichiEquipResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				kunoichi.setEquipItem(slot,true);
				item.consume();

				cMetaps.TrackSpendItem (item.Category.ToString (), item.ID.ToString (), 1);
			}

			yield break;
		}


		/// <summary>
		/// キャラの装備に新アイテムを装着する。（一括）
		/// </summary>
		public IEnumerator setKunoichiEquipItemAll(cKunoichi kunoichi, int needMoney)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Equips all slots in one request and charges needMoney, an amount the caller works
			// out. The server reports new material counts.
			cApiKunoichiEquipAllRequest api = new cApiKunoichiEquipAllRequest();
			api.kunoichi = (uint)kunoichi.ID;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiKunoichiEquipAllResponse res = (cApiKunoichiEquipAllResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// Material counts from the server are absolute and replace the local counts rather
				// than being subtracted from them.
				foreach (var item in res.result_items) {
					cItem resItem = new cItem(item);
					updateItemCount (resItem);
				}
				// Marks slots 0 to 5 as equipped, which matches a kunoichi with six equipment
				// slots.
				System.Linq.Enumerable.Range(0,6).ForEach((slot)=>{
					kunoichi.setEquipItem(slot,true);
				});

				subMoney (needMoney);
			}

			yield break;
		}

		/// <summary>
		/// キャラを次のグレードにする
		/// </summary>
		public IEnumerator gradeupKunoichi(cKunoichi kunoichi)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// The server returns the balance after paying, and the charge is the difference from
			// the local balance. setEquipComp then records the grade-up locally.
			cApiKunoichiGradeupRequest api = new cApiKunoichiGradeupRequest();
			api.kunoichi = (uint)kunoichi.ID;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiKunoichiGradeupResponse res = (cApiKunoichiGradeupResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				int submoney = m_GameParamManager.Player.Money - (int)res.money;
				subMoney(submoney);
				kunoichi.setEquipComp();
			}

			yield break;
		}


		/// <summary>
		/// Sends the samurai serial and the weapon serial, or 0 for none. On OK it rewires
		/// ownership locally: the weapon is taken from any samurai that held it, the target's old
		/// weapon is marked unequipped, the new weapon is attached and HP is set up again. Moving a
		/// weapon therefore also clears it from its previous holder without a separate call.
		/// </summary>
		public IEnumerator weaponEquip(cSamurai samurai, cWeapon weapon)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			if (this.isDebugOffline == false)
			{
				cApiWeaponEquipRequest api = new cApiWeaponEquipRequest();
				api.samurai = samurai.Serial;
				if (weapon != null) {
					api.weapon = weapon.Serial;
				}
				else {
					api.weapon = 0;
				}
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiWeaponEquipResponse res = (cApiWeaponEquipResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
			}
			else
			{
				Debug.LogWarning("weaponEquip:offline mode!");
				m_ResponseCode = eApiResponseCode.OK;
			}

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//現在侍が持っている武器
				cSamurai preSamurai = null;
				// The previous holder is found by comparing references with getWeapon, so the
				// weapon must be the same cWeapon instance that sits in the player's samurai list.
				List<cSamurai> samurai_list = m_GameParamManager.Player.SamuraiList;
				for (int i = 0; i < samurai_list.Count; i++) {
					if (samurai_list [i].getWeapon () == weapon) {
						preSamurai = samurai_list [i];
						break;
					}
				}

				//武器が移動されるなら前の持ち主から武器を外す
				{
					// Equip is cleared on the weapon being moved and, below, on the target's old
					// weapon before the new link is made.
					if (weapon != null) {
						weapon.Equip = false;
					}
					if (preSamurai != null) {
						preSamurai.setWeapon (null);
					}
				}

				//このサムライが前持っていた武器
				cWeapon preWeapon = samurai.getWeapon();
				if (preWeapon != null)
				{
					preWeapon.Equip = false;
				}

				//サムライの武器を付け替える
				if (weapon == null) {
					samurai.setWeapon (null);
				} else {
					// A weapon whose serial equals the unequip constant is handled like null.
					if (weapon.Serial == cGameServer.RemoveWeaponEequipSerial)
					{
						samurai.setWeapon (null);
					}
					else
					{
						samurai.setWeapon (weapon);
					}
				}

				// HP is set up again after any change of weapon.
				samurai.initializeHP();
			}

			yield break;
		}

		/// <summary>
		/// 装備アイテムを装着する
		/// </summary>
		public IEnumerator setSamuraiEquipItem(cSamurai samurai, cItem item, int slot)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			if (this.isDebugOffline == false)
			{
				// As in the kunoichi version, only the samurai and the slot are sent. The item
				// loses one unit locally on OK, after HP has been set up again.
				cApiSamuraiEquipRequest api = new cApiSamuraiEquipRequest();
				api.samurai = samurai.Serial;
				api.slot = (uint)slot;
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiSamuraiEquipResponse res = (cApiSamuraiEquipResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
			}
			else
			{
				Debug.LogWarning("setEquipItem:offline mode!");
				m_ResponseCode = eApiResponseCode.OK;
			}

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				samurai.setEquipItem(slot,true);
				samurai.initializeHP();
				item.consume();

				cMetaps.TrackSpendItem (item.Category.ToString (), item.ID.ToString (), 1);
			}

			yield break;
		}

		/// <summary>
		/// サムライの装備に新アイテムを装着する。（一括）
		/// </summary>
		public IEnumerator setSamuraiEquipItemAll(cSamurai samurai, int needMoney)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Same flow as the kunoichi bulk equip: absolute material counts, all six slots marked
			// and needMoney charged, with an HP reset added after the slots are set.
			cApiSamuraiEquipAllRequest api = new cApiSamuraiEquipAllRequest();
			api.samurai = samurai.Serial;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSamuraiEquipAllResponse res = (cApiSamuraiEquipAllResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				foreach (var item in res.result_items) {
					cItem resItem = new cItem(item);
					updateItemCount (resItem);
				}
				System.Linq.Enumerable.Range(0,6).ForEach((slot)=>{
					samurai.setEquipItem(slot,true);
				});

				samurai.initializeHP();

				subMoney (needMoney);
			}

			yield break;
		}

		/// <summary>
		/// 侍ランクアップ装備に交換する
		/// </summary>
		public IEnumerator gradeupSamurai(cSamurai samurai)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiSamuraiGradeupResponse res = null;

			if (this.isDebugOffline == false)
			{
				cApiSamuraiGradeupRequest api = new cApiSamuraiGradeupRequest();
				api.samurai = samurai.Serial;
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				res = (cApiSamuraiGradeupResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
			}
			else
			{
				Debug.LogWarning("gradeupSamurai:offline mode!");
				m_ResponseCode = eApiResponseCode.OK;
			}

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The cost is looked up locally from the current EquipCompCount before
				// setEquipComp runs, so it uses the count as it stood when the request was made.
				// No money value from the response is used here.
				int cost = m_GameParamManager.ConstantsSamuraiLevelupData.getEquipCompCost(samurai.EquipCompCount);
				subMoney(cost);
				samurai.setEquipComp();

				// The grade-up is reported to the mission tracker only after local state has been
				// updated.
				m_GameParamManager.Mission.SendAchivement (eMissionType.SamuraiGradeUp);
			}

			yield break;
		}


		/// <summary>
		/// サムライのチーム変更
		/// </summary>
		public IEnumerator changeSamuraiTeam(cSamurai samurai, int team)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			if (this.isDebugOffline == false)
			{
				cApiSamuraiTeamChangeRequest api = new cApiSamuraiTeamChangeRequest();
				api.samurai = (uint)samurai.Serial;
				api.team = team;
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiSamuraiTeamChangeResponse res = (cApiSamuraiTeamChangeResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
			}
			else
			{
				Debug.LogWarning("changeSamuraiTeam:offline mode!");
				m_ResponseCode = eApiResponseCode.OK;
			}

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// FavoValue holds the team number once the server accepts the change.
				samurai.FavoValue = team;
			}

			yield break;
		}
		/// <summary>
		/// 武器のチーム変更
		/// </summary>
		public IEnumerator changeWeaponTeam(cWeapon weapon, int team)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			if (this.isDebugOffline == false)
			{
				cApiWeaponTeamChangeRequest api = new cApiWeaponTeamChangeRequest();
				api.weapon = (uint)weapon.Serial;
				api.team = team;
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiWeaponTeamChangeResponse res = (cApiWeaponTeamChangeResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
			}
			else
			{
				Debug.LogWarning("changeWeaponTeam:offline mode!");
				m_ResponseCode = eApiResponseCode.OK;
			}

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				weapon.FavoValue = team;
			}

			yield break;
		}


		/// <summary>
		/// サムライのパラメータを取得
		/// </summary>
		public IEnumerator syncSamurai(cSamurai samurai)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Fetches by serial and applies the first entry of the response in place.
			cApiSamuraiParamsGetRequest api = new cApiSamuraiParamsGetRequest();
			api.serial = new int[]{ (int)samurai.Serial };
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSamuraiParamsGetResponse res = (cApiSamuraiParamsGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				samurai.update(res.param[0]);
			}

			yield break;
		}


		/// <summary>
		/// 武器のパラメータを取得
		/// </summary>
		public IEnumerator syncWeapon(cWeapon weapon)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiWeaponParamsGetRequest api = new cApiWeaponParamsGetRequest();
			api.serial = new int[]{ (int)weapon.Serial };
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiWeaponParamsGetResponse res = (cApiWeaponParamsGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				weapon.update(res.param[0]);
			}

			yield break;
		}


		/// <summary>
		/// 友達リストを要求する
		/// </summary>
		public IEnumerator getFriendList(eFriendList id,List<cFriend> friend)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			cApiFriendListGetRequest api = new cApiFriendListGetRequest();
			api.id = (uint)id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFriendListGetResponse res = (cApiFriendListGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// A null list from the server means there are none of this kind. The caller's list
				// is emptied, and the player's FriendList is left unchanged.
				if (res.friends == null)
				{
					friend.Clear();
				}
				else
				{
					// The caller's list gets new cFriend objects in server order, while the
					// player's FriendList is updated only for the Normal, Request and Requested
					// kinds.
					cFriendList list = m_GameParamManager.Player.FriendList;
					int count = res.friends.Length;
					friend.Clear();
					for (int i = 0; i < count; i++)
					{
						friend.Add(new cFriend(res.friends[i]));
					}

					if (id == eFriendList.Normal)
					{
						list.updateList(res.friends);
					}
					else if (id == eFriendList.Request)
					{
						list.updateRequestList(res.friends);
					}
					else if (id == eFriendList.Requested)
					{
						list.updateRequestedList(res.friends);
					}
				}
			}

			yield break;
		}

		/// <summary>
		/// 友達申請を送る
		/// </summary>
		public IEnumerator requestFriend(cFriend friend)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			// Result is cleared first so that a failed call leaves it false. RequestFriendResult
			// is set only for OK and the two capacity codes, so any other failure leaves its
			// earlier value.
			m_GameParamManager.Player.FriendList.Result = false;

			cApiFriendRequestRequest api = new cApiFriendRequestRequest();
			api.player_id = friend.ID;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFriendRequestResponse res = (cApiFriendRequestResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult = eRequestFriendError.OK;
				m_GameParamManager.Player.FriendList.request(friend.ID);
				m_GameParamManager.Player.FriendList.Result = true;
			}
			else if (m_ResponseCode == eApiResponseCode.FriendRequestNoCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult = eRequestFriendError.OpponentUpperLimit;
			}
			else if (m_ResponseCode == eApiResponseCode.FriendRequestNoMyCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult = eRequestFriendError.OwnUpperLimit;
			}

			yield break;
		}


		/// <summary>
		/// 友達申請を承認する
		/// </summary>
		public IEnumerator acceptFriend(cFriend friend, bool accept)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			// Same Result handling as requestFriend, but the capacity codes checked are
			// FriendNoCapacity and FriendNoMyCapacity. They map to the opponent's limit and to the
			// player's own limit.
			m_GameParamManager.Player.FriendList.Result = false;

			cApiFriendAcceptRequest api = new cApiFriendAcceptRequest();
			api.player_id = friend.ID;
			api.accept = accept;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFriendAcceptResponse res = (cApiFriendAcceptResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GameParamManager.Player.FriendList.accept(friend.ID, accept);
				m_GameParamManager.Player.FriendList.Result = true;
				m_GameParamManager.Player.FriendList.RequestFriendResult = eRequestFriendError.OK;
			}
			else if (m_ResponseCode == eApiResponseCode.FriendNoCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult = eRequestFriendError.OpponentUpperLimit;
			}
			else if (m_ResponseCode == eApiResponseCode.FriendNoMyCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult = eRequestFriendError.OwnUpperLimit;
			}

			yield break;
		}


		/// <summary>
		/// 友達申請をキャンセル、友達登録を削除する
		/// </summary>
		public IEnumerator removeFriend(cFriend friend)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			m_GameParamManager.Player.FriendList.Result = false;

			cApiFriendRemoveRequest api = new cApiFriendRemoveRequest();
			api.player_id = friend.ID;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFriendRemoveResponse res = (cApiFriendRemoveResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			// A reply saying the friend was already removed counts as success, so the local entry
			// is dropped as well.
			if ((m_ResponseCode == eApiResponseCode.OK) || (m_ResponseCode == eApiResponseCode.FriendAlreadyRemoved))
			{
				m_GameParamManager.Player.FriendList.remove(friend.ID);
				m_GameParamManager.Player.FriendList.Result = true;
			}

			yield break;
		}


		/// <summary>
		/// 友達のパラメータを取得する
		/// </summary>
		public IEnumerator getFriend(uint id, List<cFriend> friend)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			m_GameParamManager.Player.FriendList.Result = false;

			cApiFriendGetRequest api = new cApiFriendGetRequest();
			api.id = id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFriendGetResponse res = (cApiFriendGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			// The caller's list is cleared whatever the response. It ends up with one friend when
			// the player exists and with none otherwise.
			friend.Clear();
			if ((m_ResponseCode == eApiResponseCode.OK) && (res.exist == true))
			{
				friend.Add(new cFriend(res.param));

				//プレイヤー情報領域への反映は行わない（検索のたびに増えるため）
				m_GameParamManager.Player.FriendList.Result = true;
			}

			yield break;
		}


		/// <summary>
		/// 友達申請を承認する（一括）
		/// </summary>
		public IEnumerator acceptFriendList(uint[] friends, bool accept)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			m_GameParamManager.Player.FriendList.Result = false;

			cApiFriendListAcceptRequest api = new cApiFriendListAcceptRequest();
			api.player_id = friends;
			api.accept = accept;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFriendListAcceptResponse res = (cApiFriendListAcceptResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// Applies the accept flag to each id, going through the array from the last
				// element to the first.
				for (int i = friends.Length - 1; i >= 0; i--)
				{
					m_GameParamManager.Player.FriendList.accept(friends[i], accept);
				}
				m_GameParamManager.Player.FriendList.Result = true;
			}
			else if (m_ResponseCode == eApiResponseCode.FriendNoCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult = eRequestFriendError.OpponentUpperLimit;
			}
			else if (m_ResponseCode == eApiResponseCode.FriendNoMyCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult = eRequestFriendError.OwnUpperLimit;
			}

			yield break;
		}


		/// <summary>
		/// 友達申請数を取得
		/// </summary>
		public IEnumerator getFriendRequestCount()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiFriendRequestGetRequest api = new cApiFriendRequestGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFriendRequestGetResponse res = (cApiFriendRequestGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;

			// The count from the response is written without checking the response code.
			m_GameParamManager.Player.FriendList.setRequestedCount(res.count);

			yield break;
		}


		/// <summary>
		/// アイテムを相手端末へ送る
		/// </summary>
		public IEnumerator setMobileItemList()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Sends the whole stored list as it stands. Nothing local changes when the call
			// returns.
			cMobileItemList list = m_GameParamManager.Player.MobileItemList;
			cApiMobileItemListSetRequest api = new cApiMobileItemListSetRequest();
			api.item = list.Array;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiMobileItemListSetResponse res = (cApiMobileItemListSetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;

			yield break;
		}
		
		/// <summary>
		/// キャラクターの交換
		/// </summary>
		public IEnumerator setKunoichi(eKunoichi id)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Only the response code is stored. Local kunoichi state is not changed here.
			cApiKunoichiSetRequest api = new cApiKunoichiSetRequest();
			api.kunoichi = (uint)id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiKunoichiSetResponse res = (cApiKunoichiSetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			
			yield break;
		}


		/// <summary>
		/// パーティーを保存
		/// </summary>
		public IEnumerator setDeck(int index)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// The index must be one that getDeck accepts. The deck is converted to its network
			// form before the empty check below.
			cDeck deck = m_GameParamManager.Player.getDeck(index);

			cApiDeckSetRequest api = new cApiDeckSetRequest();
			api.index = index;
			api.deck = deck.ToNetworkParam();

			// Skips the request when every samurai slot is 0. In that case nothing is sent and
			// m_ResponseCode keeps the previous call's value. For example, slots {0,0,0,0} are
			// skipped and {0,15,0,0} are sent.
			bool enable = System.Linq.Enumerable.Range(0, api.deck.Samurai.Length).Any((v)=>{ return api.deck.Samurai[v] != 0; });
			if (enable == false)
			{
				yield break;
			}

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiDeckSetResponse res = (cApiDeckSetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
		}


		/// <summary>
		/// サムライを合成し、レベルアップさせる
		/// </summary>
		public IEnumerator compositeSamurai(cSamurai sam, uint[] matesam, int money, bool cam_success, bool cam_discount)
		{
			m_LastSamurai = null;
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Sends the base serial, the material serials and the two campaign flags. The charge
			// is then worked out from the balance the server returns.
			cApiSamuraiCompositeRequest api = new cApiSamuraiCompositeRequest();
			api.samurai = sam.Serial;
			api.material = matesam;
			api.campaign_success = cam_success;
			api.campaign_discount = cam_discount;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSamuraiCompositeResponse res = (cApiSamuraiCompositeResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			// Cleared before the code check, so a failed composite does not leave skill ids from
			// an earlier call.
			m_KunoichiSkill = null;

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//スキル発動時のみパラメータを受け取る
				m_KunoichiSkill = res.kunoichi;

				int submoney = m_GameParamManager.Player.Money - (int)res.money;
				subMoney(submoney);
				sam.update(res.param);
				// Each material serial is looked up and removed. Serials that are not found
				// locally are skipped.
				foreach (var sel in matesam) {
					cSamurai s = m_GameParamManager.Player.findSamurai(sel);
					if (s == null) {
						continue;
					}
					m_GameParamManager.Player.removeSamurai(s, false);
				}
				m_LastSamurai = sam;
			}
			else if (m_ResponseCode == eApiResponseCode.CampaignSuccessIsGone)
			{
				// Campaign codes are only logged. Local state is unchanged, and the caller reads
				// the code from ResponseCode.
				Debug.LogWarning("CampaignSuccessIsGone");
			}
			else if (m_ResponseCode == eApiResponseCode.CampaignDiscountIsGone)
			{
				Debug.LogWarning("CampaignDiscountIsGone");
			}

			yield break;
		}
		/// <summary>
		/// サムライを合成し、レアリティアップする
		/// </summary>
		public IEnumerator compositeSamuraiRarity(cSamurai sam, uint[] matesam, int money)
		{
			m_LastSamurai = null;
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiSamuraiRarityCompositeRequest api = new cApiSamuraiRarityCompositeRequest();
			api.samurai = sam.Serial;
			api.material = matesam;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSamuraiRarityCompositeResponse res = (cApiSamuraiRarityCompositeResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The weapon link is cleared on the old object. A new cSamurai built from the
				// response then replaces it in the samurai list and in the decks.
				sam.setWeapon(null);

				int submoney = m_GameParamManager.Player.Money - (int)res.money;
				subMoney(submoney);
				cSamurai sam2 = new cSamurai(res.param, false, false);
				m_GameParamManager.Player.removeSamurai(sam, true);
				m_GameParamManager.Player.addSamurai(sam2, true);
				m_GameParamManager.Player.updateDeck(sam2);

				foreach (var sel in matesam) {
					cSamurai s = m_GameParamManager.Player.findSamurai(sel);
					if (s == null) {
						continue;
					}
					m_GameParamManager.Player.removeSamurai(s, false);
				}
				// m_LastSamurai points to the new object, not to the one passed in.
				m_LastSamurai = sam2;

				m_GameParamManager.Mission.SendAchivement (eMissionType.SamuraiRarityUp);
			}

			yield break;
		}

		/// <summary>
		/// サムライを合成、レアリティアップする（部分成功）
		/// </summary>
		public IEnumerator compositeSamuraiParts(cSamurai sam, cItem item1,int count1, cItem item2,int count2, cItem item3,int count3)
		{
			m_LastSamurai = null;
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiSamuraiPartsAddRequest api = new cApiSamuraiPartsAddRequest();
			api.samurai = sam.Serial;
			// Sends only the total across the three stacks, for example 2 + 0 + 5 = 7. The items
			// themselves are not named in the request.
			api.count = count1 + count2 + count3;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSamuraiPartsAddResponse res = (cApiSamuraiPartsAddResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				sam.update(res.param);
				m_LastSamurai = sam;

				m_GameParamManager.Mission.SendAchivement (eMissionType.SamuraiRankUp);
			} else if (m_ResponseCode == eApiResponseCode.SamuraiPartsNotReached) {
				sam.update(res.param);
				m_LastSamurai = sam;
			}

			// Item counts fall only when one of the two codes above was returned. A null item or a
			// count of zero skips that stack.
			if (m_LastSamurai != null) {
				//渡し武器に足り無くて成功しなくても、一端使用扱いに
				if (item1 != null && count1 > 0) {
					item1.Count -= count1;
					cMetaps.TrackSpendItem (item1.Category.ToString (), item1.ID.ToString (), count1);
				}
				if (item2 != null && count2 > 0) {
					item2.Count -= count2;
					cMetaps.TrackSpendItem (item2.Category.ToString (), item2.ID.ToString (), count2);
				}
				if (item3 != null && count3 > 0) {
					item3.Count -= count3;
					cMetaps.TrackSpendItem (item3.Category.ToString (), item3.ID.ToString (), count3);
				}
			}

			yield break;
		}


		/// <summary>
		/// 施設に資金投入
		/// </summary>
		public IEnumerator investFacility(cFacilityBase facility,int money)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// The invested amount is both sent and charged locally on OK, after checkInvesting has
			// received the same amount.
			cApiFacilityInvestRequest api = new cApiFacilityInvestRequest();
			api.id = (int)facility.ID;
			api.money = money;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFacilityInvestResponse res = (cApiFacilityInvestResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				facility.checkInvesting(money);
				subMoney(money);
			}

			yield break;
		}


		/// <summary>
		/// 闇市商品の取得
		/// </summary>
		public IEnumerator getItemStock(cFacilityMarket mkt)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiItemStockGetRequest api = new cApiItemStockGetRequest();
			api.id = (int)mkt.ID;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiItemStockGetResponse res = (cApiItemStockGetResponse)req.getResponseData();
			// Stock is set before the code is stored and without checking it, so the market gets
			// whatever item, time and param fields the response carries.
			mkt.setStock (res.item, res.time, res.param);
			m_ResponseCode = (eApiResponseCode)res.code;

			yield break;
		}


		/// <summary>
		/// 商品リストの更新
		/// </summary>
		public IEnumerator updateItemStock(cFacilityMarket mkt)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiItemStockUpdateRequest api = new cApiItemStockUpdateRequest();
			api.id = (int)mkt.ID;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiItemStockUpdateResponse res = (cApiItemStockUpdateResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The charge follows the currency the server reports for the refresh. The medal
				// cost comes from the market, and gems are replaced with the server's paid and
				// free totals.
				if(res.param.Currency == (uint)eShopCurrency.Money)
				{
					// The money path charges the market's own update cost rather than a
					// server-returned balance. Note that subMoney takes an amount spent, so this
					// value is that cost.
					int submoney = mkt.GetUpdateCost ();
					subMoney(submoney);
				}
				else if (res.param.Currency == (uint)eShopCurrency.Gem)
				{
					cPlayer player = m_GameParamManager.Player;
					player.setGem((int)res.gem,(int)res.gem_free);
				}
				else if (res.param.Currency == (uint)eShopCurrency.Medal)
				{
					int medal = mkt.GetUpdateCost ();
					subMedal(medal);
				}
				// The new stock replaces the old stock after the charge has been applied.
				mkt.setStock(res.item,res.param);
			}

			yield break;
		}

		/// <summary>
		/// 商品の購入
		/// </summary>
		public IEnumerator buyItemStock(cFacilityMarket mkt, uint slot, int Currency)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// The Currency argument comes from the caller and decides how the cost is applied. The
			// server's money or gem fields are read only in the matching branch.
			cApiItemStockBuyRequest api = new cApiItemStockBuyRequest();
			api.id = (uint)mkt.ID;
			api.slot = slot;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiItemStockBuyResponse res = (cApiItemStockBuyResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			m_KunoichiSkill = null;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//アイテム追加（複数）
				foreach (var item in res.Items)
				{
					// Each item goes to the lists first and falls back to addNoItem. That
					// coroutine may send its own request and overwrite m_ResponseCode before the
					// charge below runs.
					if (!addItem(item))
					{
						yield return cGameManager.StartCoroutine(addNoItem(item));
					}
				}
				if (Currency == (int)eShopCurrency.Money)
				{
					//スキル発動時のみパラメータを受け取る
					m_KunoichiSkill = res.kunoichi;

					// Example: a local 10000 and a server 9200 give a charge of 800.
					int submoney = m_GameParamManager.Player.Money - (int)res.money;
					subMoney(submoney);
				}
				else if (Currency == (int)eShopCurrency.Gem)
				{
					cPlayer player = m_GameParamManager.Player;
					player.setGem((int)res.gem,(int)res.gem_free);
				}

				// The purchase is reported for this market's id after the currency has been
				// applied.
				m_GameParamManager.Mission.SendShopBuyAchivement (mkt.ID);
			}

			yield break;
		}

		/// <summary>
		/// 交換所商品リストの取得
		/// </summary>
		public IEnumerator getFacilityShopList(cFacilityMedalStore medalStore)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiFacilityShopListGetRequest api = new cApiFacilityShopListGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFacilityShopListGetResponse res = (cApiFacilityShopListGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			// The list is assigned without checking the response code.
			medalStore.ShopList = res.ShopList;

			yield break;
		}

		/// <summary>
		/// 交換所アイテムリストの取得
		/// </summary>
		public IEnumerator getFacilityShopItem(cFacilityMedalStore medalStore, int id)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiFacilityShopItemGetRequest api = new cApiFacilityShopItemGetRequest();
			api.ShopID = (uint)id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFacilityShopItemGetResponse res = (cApiFacilityShopItemGetResponse)req.getResponseData();
			// Stock is replaced with the item list and a present count of 0, without checking the
			// response code.
			medalStore.setStock (res.ItemList, 0);
			m_ResponseCode = (eApiResponseCode)res.code;

			yield break;
		}

		/// <summary>
		/// 交換所で商品を一回分購入する
		/// </summary>
		public IEnumerator buyFacilityShopItem(cFacilityMedalStore medalStore, cFacilityShopItemParam param, int count)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			// The full shop item parameter and a count are sent. The currency recorded in that
			// parameter decides how the cost is applied locally.
			cApiFacilityShopItemBuyRequest api = new cApiFacilityShopItemBuyRequest();
			api.item = param;
			api.count = count;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiFacilityShopItemBuyResponse res = (cApiFacilityShopItemBuyResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			m_KunoichiSkill = null;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//アイテム追加（複数）
				foreach (var item in res.Items)
				{
					if (!addItem(item))
					{
						yield return cGameManager.StartCoroutine(addNoItem(item));
					}
				}
				if (param.Currency == (int)eShopCurrency.Money)
				{
					//スキル発動時のみパラメータを受け取る
					m_KunoichiSkill = res.Kunoichi;

					int submoney = m_GameParamManager.Player.Money - (int)res.Money;
					subMoney(submoney);
				}
				else if (param.Currency == (int)eShopCurrency.Gem)
				{
					cPlayer player = m_GameParamManager.Player;
					player.setGem((int)res.Gem,(int)res.Gem_free);
				}
				else if (param.Currency == (int)eShopCurrency.Medal)
				{
					// Medals follow the same balance-difference rule as money: a local 300 and a
					// server 250 spend 50.
					int medal = m_GameParamManager.Player.Medal - (int)res.Medal;
					subMedal(medal);
				}

				// Stock is refreshed with the server's list and present count. syncPlayer then
				// runs, and its own code replaces the purchase code in m_ResponseCode.
				medalStore.setStock (res.ItemList, res.PresentCount);

				//プレゼントボックスの件数を更新
				yield return cGameManager.StartCoroutine (syncPlayer ());
			}

			yield break;
		}



		/// <summary>
		/// 携行品製造数リストの取得
		/// </summary>
		public IEnumerator getMobileItemCreateCount(cFacilityPharmacy phm)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiMobileItemCreateCountRequest api = new cApiMobileItemCreateCountRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiMobileItemCreateCountResponse res = (cApiMobileItemCreateCountResponse)req.getResponseData();
			
			// The make count is applied before the code is stored and without checking it.
			phm.MakeCount = res.count;
			
			m_ResponseCode = (eApiResponseCode)res.code;
			
			yield break;
		}


		/// <summary>
		/// 薬製造
		/// </summary>
		public IEnumerator createMobileItem(cFacilityPharmacy phm, eMobileItem id)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiMobileItemCreateRequest api = new cApiMobileItemCreateRequest();
			api.id = (uint)id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiMobileItemCreateResponse res = (cApiMobileItemCreateResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//消費
				cMobileItemData data = m_GameParamManager.getMobileItemData(id);
				// Materials for this recipe are consumed from local data, the crafted item is
				// added and the cost comes from the pharmacy. The server is not asked for new
				// counts.
				data.Materials.consume();
				//追加
				cItem item = new cItem(eItemCategory.Mobile, (uint)id);
				addItem(item);
				//お金
				subMoney(phm.getCost(id));
				//回数を集計
				phm.addMakeCount();
			}

			yield break;
		}


		/// <summary>
		/// 温泉有効化
		/// </summary>
		public IEnumerator takeInSpa(cFacilitySpa spa, cKunoichi kunoichi, eSpa id, bool free)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiSpaTakeInRequest api = new cApiSpaTakeInRequest();
			api.spa = (int)id;
			api.kunoichi = (int)kunoichi.ID;
			api.free = free;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSpaTakeInResponse res = (cApiSpaTakeInResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The spa, the life value and the base time come from the response. SpaTime is
				// then worked out locally as the base time plus the time needed to refill the
				// missing life.
				kunoichi.Spa = id;
				kunoichi.LifeBaseTime = new cTime(res.life_at);
				kunoichi.Life = (int)res.life;
				// Example: LifeMax 100, Life 40 and a cure rate of 7 give 60 / 7 = 8.57, rounded
				// up to 9 steps. With KunoichiLifeRecover at 300, the value passed to add is 2700.
				double cure_life = (double)(kunoichi.LifeMax - kunoichi.Life) / (double)spa.getCureRate (id);
				int cure_life_toInt = (int)Math.Ceiling(cure_life);
				int spatime_seconds = (int)cure_life_toInt * m_GameParamManager.KunoichiLifeRecover;
				// A new cTime is built from LifeBaseTime so that adding the offset leaves the base
				// time where it was.
				kunoichi.SpaTime = new cTime(kunoichi.LifeBaseTime);
				kunoichi.SpaTime.add (0, 0, 0, spatime_seconds);

				// A free visit charges nothing. Otherwise a positive stone cost takes gems
				// directly, and a stone cost of zero falls back to the money cost.
				if (free == false)
				{
					if (spa.getStoneCost(id) > 0)
					{
						cPlayer player = m_GameParamManager.Player;
						player.Gem -= spa.getStoneCost(id);

						//CASH費やす
						cMetaps.TrackSpendItem (eItemCategory.Gem.ToString (), "Gem:takeInSpa", spa.getStoneCost(id));
					}
					else
					{
						subMoney(spa.getCost(id));
					}
				}

			}

			yield break;
		}



		/// <summary>
		/// 温泉無効化
		/// </summary>
		public IEnumerator takeOutSpa(cFacilitySpa spa,cKunoichi kunoichi,bool force)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiSpaTakeOutRequest api = new cApiSpaTakeOutRequest();
			api.kunoichi = (int)kunoichi.ID;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSpaTakeOutResponse res = (cApiSpaTakeOutResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// Applies the kunoichi's server state and stores the friend name from the response
				// on the spa.
				kunoichi.update(res.param);
				spa.WashedFriend = res.friend_name;
			}

			yield break;
		}



		/// <summary>
		/// 友達の名前取得
		/// </summary>
		public IEnumerator SpaFriend(cFacilitySpa spa)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiSpaFriendsRequest api = new cApiSpaFriendsRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSpaFriendsResponse res = (cApiSpaFriendsResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// Both lists are rebuilt from scratch and kept aligned by index: entry i of the
				// kunoichi list belongs to entry i of the friend list. SpaWash relies on this when
				// it removes a pair.
				spa.m_FriendKunoichiList = new List<uint>();
				spa.m_FriendList = new List<uint>();
				for (int i = 0; i < res.FriendKunoichi.Length; i++) {
					spa.m_FriendKunoichiList.Add(res.FriendKunoichi [i].KunoichiId);
					spa.m_FriendList.Add(res.FriendKunoichi [i].FriendId);
				}
			}

			yield break;
		}
		/// <summary>
		/// 湯治
		/// </summary>
		public IEnumerator SpaWash(cFacilitySpa spa, uint friendId, uint kunoichiId, int level)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiSpaWashRequest api = new cApiSpaWashRequest();
			api.Kunoichi = kunoichiId;
			api.Friend = friendId;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSpaWashResponse res = (cApiSpaWashResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The friend's position in m_FriendList locates the pair to remove. An id that is
				// not in the list gives -1, which skips both the experience award and the removal.
				int index = spa.m_FriendList.IndexOf(friendId);
				if(index >= 0)
				{
					// Experience is worked out locally from the level argument, not taken from the
					// response.
					int exp = m_GameParamManager.ExpTable.getPlayerSpaExp(level);
					m_GameParamManager.Player.addExp(exp);
					spa.m_FriendKunoichiList.RemoveAt(index);
					spa.m_FriendList.RemoveAt(index);
					cUtility.RequestLeaderboardExp(m_GameParamManager.Player.Exp);
				}
			}
			else if (m_ResponseCode == eApiResponseCode.SpaAlreadyWashed)
			{
			}

			yield break;
		}

		/// <summary>
		/// 装備を製造
		/// </summary>
		public IEnumerator createEquipItem(eEquipItem id)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiEquipItemCreateRequest api = new cApiEquipItemCreateRequest();
			api.id = (uint)id;

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}

			cApiEquipItemCreateResponse res = (cApiEquipItemCreateResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//消費
				cEquipItemData data = m_GameParamManager.getEquipItemData(id);
				// Follows the same local steps as createMobileItem: consume the materials, add one
				// equip item, then charge money.
				data.Materials.consume();

				//追加
				cItem item = new cItem(eItemCategory.Equip, (uint)id);
				addItem(item);

				//お金
				string expression = m_GameParamManager.ConstantsEquipItemData.CreateCostExpression;
				// The cost formula is a configurable expression in which EI_cost stands for the
				// item's price. For example, "EI_cost*2" with price 150 becomes "150*2" and
				// evaluates to 300.
				expression = expression.Replace("EI_cost", String.Format("{0}",data.Price));
				subMoney(cMath.EvaluateInteger(expression));
			}

			yield break;
		}


		/// <summary>
		///武器を修理
		/// </summary>
		public IEnumerator repairWeapon(cFacilitySmith smith, List<cWeapon> weapon_list)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiWeaponRepairRequest api = new cApiWeaponRepairRequest();
			// Serials are sent in list order. On OK each weapon is marked unbroken, and the
			// smith's repair cost for it is charged one weapon at a time.
			api.weapon = new uint[weapon_list.Count];
			for(int i = 0 ; i < api.weapon.Length; i ++)
			{
				api.weapon[i] = (uint)weapon_list[i].Serial;
			}
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}

			cApiWeaponRepairResponse res = (cApiWeaponRepairResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				for(int i = 0 ;i < api.weapon.Length; i++)
				{
					weapon_list[i].Break = false;
					subMoney(smith.GetRepairCost(weapon_list[i]));
				}
			}

			yield break;
		}


		/// <summary>
		/// 武器を合成する
		/// </summary>
		public IEnumerator compositeWeapon(cFacilitySmith smith, cWeapon weapon, List<cWeapon> list, bool cam_success, bool cam_discount)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiWeaponCompositeRequest api = new cApiWeaponCompositeRequest();
			// Material serials follow the order of the list passed in.
			uint[] materials = new uint[list.Count];
			for (int i=0; i < list.Count; i++)
			{
				materials[i] = (uint)list[i].Serial;
			}
			api.weapon = (uint)weapon.Serial;
			api.material = materials;
			api.campaign_success = cam_success;
			api.campaign_discount = cam_discount;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiWeaponCompositeResponse res = (cApiWeaponCompositeResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			m_KunoichiSkill = null;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//スキル発動時のみパラメータを受け取る
				m_KunoichiSkill = res.kunoichi;

				weapon.update(res.param);
				cPlayer player = m_GameParamManager.Player;
				// Money is set straight to the server balance rather than charged through
				// subMoney, so no spend is reported here.
				player.Money = (int)res.money;
				for (int i=0; i < list.Count; i++)
				{
					// Materials are removed from the player after the base weapon has been
					// updated.
					player.removeWeapon(list[i]);
				}

				m_GameParamManager.Mission.SendAchivement (eMissionType.WeaponCompose);
			}
			else if (m_ResponseCode == eApiResponseCode.CampaignSuccessIsGone)
			{
				Debug.LogWarning("CampaignSuccessIsGone");
			}
			else if (m_ResponseCode == eApiResponseCode.CampaignDiscountIsGone)
			{
				Debug.LogWarning("CampaignDiscountIsGone");
			}


			yield break;
		}

		/// <summary>
		/// 武器を進化させる
		/// </summary>
		public IEnumerator progressWeapon(cFacilitySmith smith, cWeapon weapon)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiWeaponProgressRequest api = new cApiWeaponProgressRequest();
			api.weapon = weapon.Serial;

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiWeaponProgressResponse res = (cApiWeaponProgressResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			m_KunoichiSkill = null;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The cost comes from the smith before the loop runs. The loop reads up to six
				// progress items from weapon.Data before weapon.update applies the response, uses
				// one of each item the player owns and skips None.
				subMoney(smith.GetEvolutionCost(weapon));

				cPlayer player = m_GameParamManager.Player;
				for (int i = 0; i < 6; i++){
					eWeaponProgressItem id = weapon.Data.getProgressItem(i);
					if (id == eWeaponProgressItem.None){
						continue;
					}

					//装備における消費OK
					cItem material = player.ItemList.find(id);
					if (material != null){
						material.consume();

						//CASH費やす
						cMetaps.TrackSpendItem (material.Category.ToString (), material.ID.ToString (), 1);
					}
				}

				weapon.update(res.param);
			}

			yield break;
		}

		/// <summary>
		/// 武器を売却する。
		/// </summary>
		public IEnumerator sellWeapon(List<cWeapon> list)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiWeaponSellRequest api = new cApiWeaponSellRequest();
			uint[] serials = new uint[list.Count];
			for (int i=0; i<list.Count; i++)
			{
				serials[i] = (uint)list[i].Serial;
			}
			api.Serials = serials;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiWeaponSellResponse res = (cApiWeaponSellResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			m_KunoichiSkill = null;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//スキル発動時のみパラメータを受け取る
				m_KunoichiSkill = res.kunoichi;

				// Proceeds are the server balance minus the local balance, recorded as income by
				// addMoney. For example, going from 4000 to 5500 records 1500.
				int addmoney = (int)res.money - m_GameParamManager.Player.Money;
				addMoney(addmoney);

				cPlayer player = m_GameParamManager.Player;
				for (int i=0; i<list.Count; i++)
				{
					player.removeWeapon(list[i]);
				}
			}

			yield break;
		}

		/// <summary>
		/// 侍を売却する。
		/// </summary>
		public IEnumerator sellSamurai(uint[] serials,int price)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiSamuraiSellRequest api = new cApiSamuraiSellRequest();
			api.Serials = serials;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSamuraiSellResponse res = (cApiSamuraiSellResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			m_KunoichiSkill = null;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//スキル発動時のみパラメータを受け取る
				m_KunoichiSkill = res.kunoichi;

				// Same income rule as sellWeapon: the server balance minus the local balance.
				int addmoney = (int)res.money - m_GameParamManager.Player.Money;
				addMoney(addmoney);

				cPlayer player = m_GameParamManager.Player;
				for (int i=0; i<serials.Length; i++)
				{
					// Each sold serial is looked up in the player's samurai and removed.
					player.removeSamurai(player.findSamurai(serials[i]),false);
				}
			}

			yield break;
		}

		/// <summary>
		/// 特訓する
		/// </summary>
		public IEnumerator startTraining(cFacilityTraining training, cSamurai samurai, eTraining id)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiTrainingStartRequest api = new cApiTrainingStartRequest();
			api.id = (uint)id;
			api.samurai = (uint)samurai.Serial;
			
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			
			cApiTrainingStartResponse res = (cApiTrainingStartResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//終了時間を更新
				samurai.Training = id;
				// The finish time comes from the server. The cost is worked out locally from the
				// training id and the samurai.
				samurai.TrainingTime = new cTime(res.finish);
				
				//お金
				subMoney(training.getCost(id, samurai));

			}

			yield break;
		}


		/// <summary>
		/// 特訓終了
		/// </summary>
		public IEnumerator endTraining(cSamurai samurai)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiTrainingEndRequest api = new cApiTrainingEndRequest();
			api.samurai = (uint)samurai.Serial;

			
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiTrainingEndResponse res = (cApiTrainingEndResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//パラメータを更新
				samurai.update(res.param);
				
				//なにかもらえた。
				if (res.item.ID > 0)
				{
					// A reward id of 0 means no item. A nonzero id is added to the lists and
					// remembered on the training manager as ItemBonus.
					cItem item = new cItem (res.item);
					addItem(item);

					m_GameParamManager.Training.ItemBonus = item;
				}
			}
			
			yield break;
		}



		/// <summary>
		/// 道場アイテムを使用する
		/// </summary>
		public IEnumerator useItem(cItem item)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiItemUseRequest api = new cApiItemUseRequest();
			// The request always reports a single unit used, with the count fixed at 1.
			cItemParam param = new cItemParam();
			param.Category = (int)item.Category;
			param.ID = item.ID;
			param.Count = 1;
			api.item = param;
			
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			
			cApiItemUseResponse res = (cApiItemUseResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//個数消費
				//モバイルアイテムは倉庫に残るため、ここでは消費しない
				if (item.Category != eItemCategory.Mobile)
				{
					item.consume();
				}

				//CASH費やす
				cMetaps.TrackSpendItem (item.Category.ToString (), item.ID.ToString (), 1);
			}
			
			yield break;
		}



		/// <summary>
		/// 状態を取得する。
		/// </summary>
		public IEnumerator syncCasinoSlotParam(cFacilityCasino casino)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiCasinoSlotParamGetRequest api = new cApiCasinoSlotParamGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiCasinoSlotParamGetResponse res = (cApiCasinoSlotParamGetResponse)req.getResponseData();
			// Only the response code is stored. The casino object is not updated here.
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
			}
			
			yield break;
		}
		

		/// <summary>
		/// ドラムを上げるときの会話
		/// </summary>
		public IEnumerator upCasinoSlotDrum(cFacilityCasino casino)
		{
			// Waits one frame and ends without contacting the server.
			yield return null;
		}


		/// <summary>
		/// プレイする
		/// </summary>
		public IEnumerator playCasinoSlot(cFacilityCasino casino)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiCasinoSlotPlayRequest api = new cApiCasinoSlotPlayRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiCasinoSlotPlayResponse res = (cApiCasinoSlotPlayResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//追加する景品のみ使用する
				cItem prize = null;
				// The spin cost comes from the casino and is charged on every OK, whether or not a
				// prize is won. A prize id of 0 means no prize.
				subMoney(casino.Cost);
				if (res.item.ID > 0)
				{
					prize = new cItem(res.item);
					addItem(prize);
				}
			}

			yield break;
		}





        /// <summary>
        /// デバッグ用　クエスト解放処理
        /// </summary>
        public IEnumerator unlockQuest(int StartID, int EndID)
        {
            // On OK every id from StartID to EndID, both included, is marked Unlock locally. For
            // example, 5 and 8 unlock 5, 6, 7 and 8, and a start above the end marks nothing.
            cQuestTable table = m_GameParamManager.QuestTable;
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiDebugQuestUnlockRequest api = new cApiDebugQuestUnlockRequest();
			api.start_id = StartID;
			api.end_id = EndID;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiDebugQuestUnlockResponse res = (cApiDebugQuestUnlockResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				for (int id = StartID; id <= EndID; id++)
				{
					table.setQuestFlag(id, eQuestClearFlag.Unlock);
				}
			}

			yield break;
        }


		/// <summary>
		/// クエスト開始処理共通部分
		/// </summary>
		private void setupQuest(cFieldData data, uint uid, int[] itemlist, int[] itemlist2, int[] moneylist, eBoostItem boost)
		{
			// Used by startQuest and jumpQuest to prepare a field. It stores the server's quest id
			// and treasure lists, uses up the boost item, applies campaign and life-decrease
			// adjustments, marks the quest played, and counts an entry when the difficulty has an
			// entry limit.
			cPlayer player = m_GameParamManager.Player;
			data.QuestUniqueID = uid;
			data.setTreasureList(itemlist);
			data.setLockedTreasureList(itemlist2);
			data.setMoneyList(moneylist);
			if (boost != eBoostItem.None)
			{
				//ブーストアイテムがあるなら消費
				cItem o = player.ItemList.find(boost);
				if (o != null)
				{
					o.consume ();

					//CASH費やす
					cMetaps.TrackSpendItem (o.Category.ToString (), o.ID.ToString (), 1);
				}
			}

			//クエストマネー倍率
			cCampaignData camp9 = m_GameParamManager.ManagementData.getOpenCampaignData(eCampaignType.No009);
			// When campaign No009 is open, its first parameter sets the field's money multiplier.
			if (camp9 != null)
			{
				data.MoneyUpCampaign = camp9.getParam (0);
			}

			// Life decrease starts from the quest data, and a per-kunoichi adjustment from the
			// quest table is then added.
			data.LifeDecrease = data.QuestData.LifeDecrease;

			//クエストごとの減少数調整値
			data.LifeDecrease += m_GameParamManager.QuestTable.get(data.ID).getReviseLife(m_GameParamManager.Player.Kunoichi.ID);

			cQuestTable quest_table = m_GameParamManager.QuestTable;
			quest_table.setQuestFlag(data.ID, eQuestClearFlag.Played);
			player.clearNewSerial();
			m_GameParamManager.Player.Kunoichi.InQuest = true;
            //入場回数
            cQuestInfomation info = m_GameParamManager.QuestTable.get(data.ID);
			// The entry count is tracked only for difficulties with a limit above zero.
			if (info != null && info.getEntryLimit (data.Difficulty) > 0)
			{
				info.addEntryCount (data.Difficulty);
			}
		}

		/// <summary>
		/// クエスト開始:従来構造
		/// </summary>
		public IEnumerator startQuest(cFieldData data, uint friend)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// During the first tutorial deck 0 is forced before the deck number is sent.
			if (m_GameParamManager.TutorialTable.IsPlayingFirstTutorial == true)
			{
				m_GameParamManager.Player.setCurrentDeck (0, false);
			}
			// Wave quests use the original start request. Other quests use the second version,
			// which also returns a map, a locked treasure list, gate flags and a chest flag.
			if (data.IsWave == true)
			{
				cPlayer player = m_GameParamManager.Player;
				cApiQuestStartRequest api = new cApiQuestStartRequest();
				api.id = data.ID;
                api.difficulty = (int)data.Difficulty;
				api.deck = player.DeckNo;
				api.friend = friend;
				api.kunoichi = (uint)player.Kunoichi.ID;
				api.boost = (uint)m_GameParamManager.BoostItem;
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiQuestStartResponse res = (cApiQuestStartResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
				if (m_ResponseCode == eApiResponseCode.OK)
				{
					// Action points from the response replace the local value before the quest is
					// set up.
					player.setAp((int)res.Ap,res.ApAt);
					setupQuest(data, res.uid, res.itemlist, null, res.moneylist, m_GameParamManager.BoostItem);

					//クエスト中体力減少カウントリセット
					player.Deck.initializeParam(true);

					player.Kunoichi.updateLife (res.Life,res.LifeAt);
				}
			}
			else
			{
				cPlayer player = m_GameParamManager.Player;
				cApiQuestStart2Request api = new cApiQuestStart2Request();
				api.id = data.ID;
				api.difficulty = (int)data.Difficulty;
				api.deck = player.DeckNo;
				api.friend = friend;
				api.kunoichi = (uint)player.Kunoichi.ID;
				api.boost = (uint)m_GameParamManager.BoostItem;
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiQuestStart2Response res = (cApiQuestStart2Response)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
				if (m_ResponseCode == eApiResponseCode.OK)
				{
					player.setAp((int)res.Ap,res.ApAt);
					data.ReadMap (res.map, 4);
					setupQuest(data, res.uid, res.itemlist, res.itemlist2, res.moneylist, m_GameParamManager.BoostItem);
					data.BarrierFlag = res.gateflag;
					data.UniqueTreasureFlag = res.chestflag;

					//クエスト中体力減少カウントリセット
					player.Deck.initializeParam(true);

					player.Kunoichi.updateLife (res.Life,res.LifeAt);
				}
			}

			yield break;
		}

		/// <summary>
		/// クエストリザルト処理共通部分
		/// </summary>
		private IEnumerator finishQuest(cFieldData data, int playerExp, int[] samuraiExp, int total_money, cItemParam[] itemlist,
		                                cItemParam[] battleReward, cItemParam[] missionReward, cItemParam questReward, uint flag, uint friends)
		{
			// Applies the rewards of a quest that was not lost. Experience figures are stored on
			// the field, money is added directly, and each reward list goes to the item lists with
			// addNoItem as fallback. Rejected gems are handled per list: skipped for treasure,
			// skipped along with money for battle rewards, and counted once into PresentCount for
			// mission rewards. Quest flags, special-command checks and clear achievements follow,
			// and the friend count is updated last.
			cPlayer player = m_GameParamManager.Player;
			List<cItem> list1 = new List<cItem>();
			List<cItem> list2 = new List<cItem>();

			//今回の経験値
			data.PlayerExp = playerExp;
			data.SamuraiExp = samuraiExp;

			//お金(＋宝箱)
			data.MoneyResult = total_money;
			// Money is added directly rather than through addMoney, so MoneyIncome is not changed.
			player.Money += total_money;

			//アイテム追加
			foreach (var p in itemlist)
			{
				cItem item = new cItem(p);
				if (!addItem(item) && item.Category != eItemCategory.Gem)
				{
					yield return cGameManager.StartCoroutine(addNoItem(p));
				}
				list1.Add(item);
			}

			//報酬アイテム
			foreach (var p in battleReward)
			{
				cItem item = new cItem(p);
				// Money rewards that the lists reject are also skipped here, unlike in the
				// treasure list above.
				if (!addItem(item) && item.Category != eItemCategory.Gem && item.Category != eItemCategory.Money)
				{
					yield return cGameManager.StartCoroutine(addNoItem(p));
				}
				list1.Add(item);
			}

			//バトル報酬獲得アイテム
			data.RewardResult = list1;

			//ミッション報酬
			bool addgem = false;
			// addgem turns true on the first rejected gem and stays true, so several rejected gems
			// still raise PresentCount by only one.
			foreach (var p in missionReward)
			{
				cItem item = new cItem(p);
				if (!addItem(item))
				{
					if (item.Category != eItemCategory.Gem)
					{
						yield return cGameManager.StartCoroutine(addNoItem(p));
					}
					else
					{
						addgem = true;
					}
				}
				list2.Add(item);
			}

			//ミッション報酬獲得アイテム
			data.MissionRewardResult = list2;

			if (addgem)
			{
				//ジェムが溢れたらプレゼントBOXをカウントアップ
				m_GameParamManager.Player.PresentCount += 1;
			}

			//初クリア報酬
			if ((questReward.ID != 0) && (questReward.Count > 0))
			{
				// A first-clear reward needs both a nonzero id and a positive count. Otherwise
				// QuestRewardResult is set to null.
				cItem item = new cItem(questReward);
				if (!addItem(item) && item.Category != eItemCategory.Gem)
				{
					yield return cGameManager.StartCoroutine(addNoItem(questReward));
				}
				data.QuestRewardResult = item;
			}
			else
			{
				data.QuestRewardResult = null;
			}

			//クリア情報更新
			cQuestTable table = m_GameParamManager.QuestTable;
			// Flags are replaced directly with the server's value rather than merged with the
			// local ones.
			table.setQuestFlagDirect(data.ID, flag);

			//ここで開放フラグぽちぽち。
			if (table.get (data.ID).Genre == eQuestGenre.Chara)
			{
				// Only quests of the Chara genre check every samurai for special commands tied to
				// this quest id.
				foreach (var samurai in player.SamuraiList)
				{
					samurai.checkSpecialCommand (data.ID);
				}
			}

			cQuestTable qt = m_GameParamManager.QuestTable;
			// Scenario field data for this quest is loaded before the clear achievement is sent
			// and released straight after it.
			yield return qt.LoadSenariolFieldDataLists (data.ID);
			m_GameParamManager.Mission.SendQuestClearAchivement (data.ID, data.Difficulty);
			qt.ReleaseSenarioFieldDataLists ();

			// The friend count from the response becomes the player's friend count.
			player.FriendList.setCount ((int)friends);

			yield break;
		}

		/// <summary>
		/// クエストリザルト:従来構造
		/// </summary>
		public IEnumerator endQuest(cFieldData data, eResultStatus result, uint friend, Action<bool> dlcUpdateCallback)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

            // The in-quest flag and the deck counters are reset before the request is sent, so
            // they are cleared even if the call fails.
            m_GameParamManager.Player.Kunoichi.InQuest = false;
			m_GameParamManager.Player.Deck.initializeParam(false);

			cPlayer player = m_GameParamManager.Player;
			player.AllAttackCount = 0;
			// Wave quests send the original end request. Others also send the map and the locked
			// and unique treasure states.
			if (data.IsWave == true)
			{
				cApiQuestEndRequest api = new cApiQuestEndRequest();
				api.uid = data.QuestUniqueID;
				api.result = (uint)result;
				api.friend = friend;
				api.mission = data.MissionResult;
				//チュートリアル中はリトライを行うためライフ100で処理する
				if (m_GameParamManager.TutorialTable.IsPlayingFirstTutorial == true)
				{
					api.life = player.Kunoichi.LifeMax;
				}
				else
				{
					api.life = player.Kunoichi.Life;
				}
				api.itembox = data.getTreasureListState();
				api.moneybox = data.getMoneyListState();
				// A new nonce is taken for each request. The signature field is first filled with
				// 64 spaces and the body is serialized with that padding. The signature of that
				// body then replaces the padding, so every field that belongs in the body must be
				// set before Serialize.
				api.nonce = cNetworkSecurity.getNonce();
				api.signature = string.Format("{0,64}",string.Empty);
				string pre_body = api.Serialize();
				api.signature = cNetworkSecurity.getSignature(pre_body);

				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiQuestEndResponse res = (cApiQuestEndResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
				// The DLC callback runs on any OK response, a loss included, and before any reward
				// is applied.
				if ((m_ResponseCode == eApiResponseCode.OK) && (dlcUpdateCallback != null))
				{
					dlcUpdateCallback(res.dlc_update);
				}
				// Rewards are applied only when the code is OK and the result is not Lose.
				if ((m_ResponseCode == eApiResponseCode.OK) && (result != eResultStatus.Lose))
				{
					yield return cGameManager.StartCoroutine(finishQuest(data, (int)res.playerExp, res.samuraiExp,
					                                              res.total_money, res.item, res.battleReward, res.missionReward, res.questReward, res.flag, res.friends));
				}
			}
			else
			{
				cApiQuestEnd2Request api = new cApiQuestEnd2Request();
				api.uid = data.QuestUniqueID;
				api.result = (uint)result;
				api.friend = friend;
				api.mission = data.MissionResult;
				// Unlike the wave version, the map, gate flags and all three treasure states go
				// into the signed body.
				api.map = data.GetMap();

				//チュートリアル中はリトライを行うためライフ100で処理する
				if (m_GameParamManager.TutorialTable.IsPlayingFirstTutorial == true)
				{
					api.life = player.Kunoichi.LifeMax;
				}
				else
				{
					api.life = player.Kunoichi.Life;
				}

				api.itembox = data.getTreasureListState();
				api.itembox2 = data.getLockedTreasureListState();
				api.itembox3 = data.getUniqueTreasureListState();
				api.moneybox = data.getMoneyListState();
				api.nonce = cNetworkSecurity.getNonce();
				api.signature = string.Format("{0,64}",string.Empty);
				api.gateflag = data.BarrierFlag;

				string pre_body = api.Serialize();
				api.signature = cNetworkSecurity.getSignature(pre_body);



				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiQuestEnd2Response res = (cApiQuestEnd2Response)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
				if ((m_ResponseCode == eApiResponseCode.OK) && (dlcUpdateCallback != null))
				{
					dlcUpdateCallback(res.dlc_update);
				}
				if ((m_ResponseCode == eApiResponseCode.OK) && (result != eResultStatus.Lose))
				{
					yield return cGameManager.StartCoroutine(finishQuest(data, (int)res.playerExp, res.samuraiExp,
					                                                     res.total_money, res.item, res.battleReward, res.missionReward, res.questReward, res.flag, res.friends));
				}
			}
		}


		/// <summary>
		/// クエストジャンプ
		/// </summary>
		public IEnumerator jumpQuest(cFieldData prev, cFieldData next, Action<bool> dlcUpdateCallback)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			// Closes the previous field and opens the next one under the same unique id. The
			// previous field's mission, treasure and map state are sent, signed, together with the
			// next quest id.
			cApiQuestJumpRequest api = new cApiQuestJumpRequest();
			api.uid = prev.QuestUniqueID;
			api.mission = prev.MissionResult;
			api.itembox = prev.getTreasureListState();
			api.itembox2 = prev.getLockedTreasureListState();
			api.itembox3 = prev.getUniqueTreasureListState();
			api.moneybox = prev.getMoneyListState();
			api.nonce = cNetworkSecurity.getNonce();
			api.signature = string.Format("{0,64}",string.Empty);
			api.map = prev.GetMap();
			api.gateflag = prev.BarrierFlag;
			api.id = next.ID;
			
			string pre_body = api.Serialize();
			api.signature = cNetworkSecurity.getSignature(pre_body);
			
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiQuestJumpResponse res = (cApiQuestJumpResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				if (dlcUpdateCallback != null)
				{
					dlcUpdateCallback(res.dlc_update);
				}

				//ミッション報酬
				prev.MissionRewardResult = new List<cItem>();
				// Each rejected gem here adds one to PresentCount, unlike finishQuest, which adds
				// one in total.
				foreach (var p in res.missionReward) {
					cItem item = new cItem (p);
					if (!addItem(item))
					{
						if (item.Category != eItemCategory.Gem)
						{
							yield return cGameManager.StartCoroutine(addNoItem(p));
						}
						else
						{
							m_GameParamManager.Player.PresentCount += 1;
						}
					}
					prev.MissionRewardResult.Add (item);
				}
				cQuestInfomation info = m_GameParamManager.QuestTable.get (prev.ID);
				// Missions 0 to 2 that the previous field achieved are marked clear for its
				// difficulty.
				for (int i = 0; i < 3; ++i)
				{
					if (prev.MissionResult[i])
					{
						info.setMissionClear (prev.Difficulty, i);
					}
				}

				// The next field reuses the previous unique id, and no boost item is used up on a
				// jump.
				setupQuest(next, prev.QuestUniqueID, res.itemlist, res.itemlist2, res.moneylist, eBoostItem.None);
				next.BarrierFlag = res.gateflag;
				next.UniqueTreasureFlag = res.chestflag;
				next.ReadMap (res.map, 4);

				//ジャンプカウント
				next.KunoichiSkillCount = prev.KunoichiSkillCount;
			}
			
			yield break;
		}
		
		/// <summary>
		/// コンティニュークエスト
		/// </summary>
		public IEnumerator continueQuest(cFieldData data)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiQuestContinueRequest api = new cApiQuestContinueRequest();
			api.uid = data.QuestUniqueID;

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiQuestContinueResponse res = (cApiQuestContinueResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The gem cost comes from management data under the ContinueQuest key and is
				// subtracted locally after an OK response.
				ushort cost = m_GameParamManager.ManagementData.getGemCost("ContinueQuest");
				cPlayer player = m_GameParamManager.Player;
				player.Gem -= cost;

				//CASH費やす
				cMetaps.TrackSpendItem (eItemCategory.Gem.ToString (), "Gem:continueQuest", cost);
			}
			
			yield break;
		}





		/// <summary>
		/// クエストフラグ一括取得
		/// </summary>
		public IEnumerator getQuestFlag()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiQuestFlagGetRequest api = new cApiQuestFlagGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiQuestFlagGetResponse res = (cApiQuestFlagGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//更新するフラグ情報を渡す
				cQuestTable table = m_GameParamManager.QuestTable;
				// The whole local flag table is updated from the server's flags.
				table.updateQuestFlag(res.flag);
			}
			
			yield break;
		}

		/// <summary>
		/// クエストフラグ部分更新
		/// </summary>
		public IEnumerator getQuestFlag(int start_id, int end_id)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiQuestFlagPartGetRequest api = new cApiQuestFlagPartGetRequest();
			api.start_id = start_id;
			api.end_id = end_id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiQuestFlagPartGetResponse res = (cApiQuestFlagPartGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//更新するフラグ情報を渡す
				cQuestTable table = m_GameParamManager.QuestTable;
				// Only ids from start_id to end_id are updated from the returned flags.
				table.updateQuestFlag(res.flag, start_id, end_id);
			}
			
			yield break;
		}

		/// <summary>
		/// クエストフラグ指定更新
		/// </summary>
		public IEnumerator getQuestFlag(int[] idlist)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiQuestFlagListGetRequest api = new cApiQuestFlagListGetRequest();
			api.id = idlist;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiQuestFlagListGetResponse res = (cApiQuestFlagListGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//更新するフラグ情報を渡す
				cQuestTable table = m_GameParamManager.QuestTable;
				// Returned flags are applied to the ids given in idlist.
				table.updateQuestFlag(res.flag, idlist);
			}
			
			yield break;
		}


        /// <summary>
        /// クエスト挑戦回数一括取得
		/// ※廃止予定 getQuestPlayCount2に移行
        /// </summary>
        public IEnumerator getQuestPlayCount(int[] id)
        {
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiQuestPlayCountGetRequest api = new cApiQuestPlayCountGetRequest();
			api.id = id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiQuestPlayCountGetResponse res = (cApiQuestPlayCountGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//更新するフラグ情報を渡す
				cQuestTable table = m_GameParamManager.QuestTable;
				// Returned counts are applied to the requested ids.
				table.setPlayCount (id, res.count);
			}
			
			yield break;
        }


		/// <summary>
		/// クエスト挑戦回数一括取得2
		/// +指定したクエストのみ取得する
		/// </summary>
		public IEnumerator getQuestPlayCount2(int[] id)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiQuestPlayCountGet2Request api = new cApiQuestPlayCountGet2Request();
			api.id = id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiQuestPlayCountGet2Response res = (cApiQuestPlayCountGet2Response)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//更新するフラグ情報を渡す
				cQuestTable table = m_GameParamManager.QuestTable;
				table.setPlayCount (id, res.count);
			}
			
			yield break;
		}


		/// <summary>
		/// バトル開始
		/// </summary>
		public IEnumerator startBattle(cBattleInfomation info, int enemyindex)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiBattleStartRequest api = new cApiBattleStartRequest();
			api.enemy = enemyindex;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiBattleStartResponse res = (cApiBattleStartResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The battle's unique id comes from the server and must be stored before
				// endBattle, which sends it back.
				info.UniqueID = res.uid;
			}
			
			yield break;
		}


		/// <summary>
		/// バトル終了
		/// </summary>
		public IEnumerator endBattle(cBattleInfomation info, bool result, bool escape = false, uint bonus_ratio = 0)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Set before the request and reset only inside the OK branch, so after any other code
			// it stays true.
			m_isProcessing_endBattle = true;

			cApiBattleEndRequest api = new cApiBattleEndRequest();
			api.uid = info.UniqueID;
            // The result sent is 1 for a win, 3 for a loss with escape and 2 for a plain loss.
            // escape is ignored when result is true.
            api.result = (result == true) ? (uint)1 : ((escape == true)?(uint)3:(uint)2);
			api.samurai_status = info.SamuraiResultList;
			api.enemy_status = info.EnemyResultList;
			api.bonus_ratio = bonus_ratio;
			// Signed in the same way as endQuest: nonce, 64-space padding, serialize, then replace
			// the padding with the signature.
			api.nonce = cNetworkSecurity.getNonce();
			api.signature = string.Format("{0,64}",string.Empty);
			string pre_body = api.Serialize();
			api.signature = cNetworkSecurity.getSignature(pre_body);
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiBattleEndResponse res = (cApiBattleEndResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//もらった経験値を覚えておく
				info.PlayerExp = 0;
                // Reward and BonusReward stay null when the response holds no valid entries.
                // Experience is left at 0 here.
                info.SamuraiExp = 0;
				info.Reward = null;
				info.BonusReward = null;
                //報酬アイテムを取得する
                {
                    // The first pass counts entries whose category and id are both nonzero, so the
                    // array is sized exactly, and the second pass fills it. For example, four
                    // entries with one of category 0 give an array of three.
                    int count = 0;
                    for (int i = 0; i < res.reward.Length; ++i)
                    {
                        if ((res.reward[i].Category == 0) || (res.reward[i].ID == 0))
                        {
                            continue;
                        }
                        ++count;
                    }
                    if (count > 0)
                    {
                        cItem[] list = new cItem[count];
                        int slot = 0;
                        for (int i = 0; i < res.reward.Length; ++i)
                        {
                            if ((res.reward[i].Category == 0) || (res.reward[i].ID == 0))
                            {
                                continue;
                            }
                            list[slot] = new cItem(res.reward[i]);
                            ++slot;
                        }
                        info.Reward = list;
                    }
                }
                {
                    // The same two-pass filter is used for bonus entries.
                    int count = 0;
                    for (int i = 0; i < res.bonus.Length; ++i)
                    {
                        if ((res.bonus[i].Category == 0) || (res.bonus[i].ID == 0))
                        {
                            continue;
                        }
                        ++count;
                    }
                    if (count > 0)
                    {
                        cItem[] list = new cItem[count];
                        int slot = 0;
                        for (int i = 0; i < res.bonus.Length; ++i)
                        {
                            if ((res.bonus[i].Category == 0) || (res.bonus[i].ID == 0))
                            {
                                continue;
                            }
                            list[slot] = new cItem(res.bonus[i]);
                            ++slot;
                        }
                        info.BonusReward = list;
                    }
                }
				//経験値はクエストのリザルトにて反映する。
				//報酬アイテムは現状反映のみ

				m_isProcessing_endBattle = false;
            }

			yield break;
		}


		/// <summary>
		/// Returns the samurai set by the latest composite call, or null if that call set nothing.
		/// </summary>
		public cSamurai getLastSamuraiComposited()
		{
			return m_LastSamurai;
		}


		/// <summary>
		/// プレイヤーのプロフィールを変更する。
		/// </summary>
		public IEnumerator changePlayerProfile(cPlayer player, string comment)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			if (this.isDebugOffline == false)
			{
				// The escaped text is sent, but on OK the player keeps the original unescaped
				// comment.
				string comment_escape = Utility.EscapeString (comment);

				cApiPlayerSetProfileRequest api = new cApiPlayerSetProfileRequest();
				api.comment = comment_escape;
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiPlayerSetProfileResponse res = (cApiPlayerSetProfileResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
			}
			else
			{
				Debug.LogWarning("changePlayerProfile:offline mode!");
				m_ResponseCode = eApiResponseCode.OK;
			}

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				player.Comment = comment;
			}

			yield break;
		}


		/// <summary>
		/// プレイヤーの名前を変更する。
		/// </summary>
		public IEnumerator changePlayerName(cPlayer player, string name)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			if (this.isDebugOffline == false)
			{
				// The escaped name is sent. On OK both the network manager and the player receive
				// the unescaped name.
				string name_escape = Utility.EscapeString (name);

				cApiPlayerSetNameRequest api = new cApiPlayerSetNameRequest();
				api.name = name_escape;
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiPlayerSetNameResponse res = (cApiPlayerSetNameResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
			}
			else
			{
				Debug.LogWarning("changePlayerName:offline mode!");
				m_ResponseCode = eApiResponseCode.OK;
			}

			if (m_ResponseCode == eApiResponseCode.OK)
			{
				cNetworkManager.GetInstance().SavePlayerName(name);
				player.Name = name;
			}

			yield break;
		}


		/// <summary>
		/// ガチャパラメータの取得
		/// </summary>
		public IEnumerator getGachaParam()
		{
			m_GachaParam = null;
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiGachaParamRequest api = new cApiGachaParamRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiGachaParamResponse res = (cApiGachaParamResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GachaParam = res.Param;
			}

			yield break;
		}

		/// <summary>
		/// ガチャパラメータを取得する
		/// </summary>
		public cGachaParam[] GachaParam
		{
			get { return m_GachaParam; }
		}

		/// <summary>
		/// ガチャアイテムを取得する
		/// </summary>
		public cItemParam[] GachaItems
		{
			get { return m_GachaItems; }
		}
		/// <summary>
		/// コンプリートガチャアイテムを取得する
		/// </summary>
		public cItemParam[] GachaItemsSet
		{
			get { return m_GachaItemsSet; }
		}
		/// <summary>
		/// アドオンガチャアイテムを取得する
		/// </summary>
		public cItemParam[] GachaItemsAdd
		{
			get { return m_GachaItemsAdd; }
		}


		/// <summary>
		/// ガチャの実行
		/// </summary>
		public IEnumerator execGacha(cGachaParam param, bool serial, int count)
		{
			// Cleared first, so a failed play leaves all three result arrays null.
			m_GachaItems = null;
			m_GachaItemsSet = null;
			m_GachaItemsAdd = null;
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cPlayer player = m_GameParamManager.Player;
			cApiGachaPlayRequest api = new cApiGachaPlayRequest();
			api.Id = param.Id;
			api.IsSerial = serial;
			api.Count = (uint)count;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiGachaPlayResponse res = (cApiGachaPlayResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The cost is the single or serial price times count; for example, a single price
				// of 50 and a count of 3 give 150. It is applied locally by bet type only after
				// OK.
				int betnum = ((int)((serial == false) ? param.SingleBetNum : param.SerialBetNum)) * count;
				switch (param.Bet)
				{
					case eGachaBet.Gem:
						player.Gem -= betnum;

						//CASH費やす
						cMetaps.TrackSpendItem (eItemCategory.Gem.ToString (), "Gem:execGacha", betnum);
						break;
					case eGachaBet.Point:
						player.GachaPoint -= betnum;

						//CASH費やす
						cMetaps.TrackSpendItem (eItemCategory.Point.ToString (), "Point:execGacha", betnum);
						break;
					case eGachaBet.Ticket:
						//チケットを常に消費する
						List<cItem> list = player.ItemList.getCategoryList (eItemCategory.Ticket);
						// The ticket whose id matches the gacha's ticket loses the whole bet
						// amount. If the player owns none, nothing is charged locally.
						cItem ticket = null;
						foreach (var itm in list)
						{
							if (itm.ID == (int)param.Ticket)
							{
								ticket = itm;
								break;
							}
						}
						if (ticket != null)
						{
							//CASH費やす
							cMetaps.TrackSpendItem (ticket.Category.ToString (), ticket.ID.ToString (), betnum);

							ticket.Count -= betnum;
						}
						break;
				}

				int gachas = 0;
				m_GachaItems = res.Items;
				m_GachaItemsAdd = res.AddItems;
				m_GachaItemsSet = res.SetItems;

				// Samurai and weapons arrive as full parameters and are added directly. Only the
				// item lists need the coroutine below.
				applyGachaSamurais (res.samurais);
				applyGachaWeapons (res.weapons);

				if (m_GachaItems!=null && m_GachaItems.Length>0) {
					yield return cGameManager.StartCoroutine (applyGachaItems (m_GachaItems));
					gachas = m_GachaItems.Length;
				}

				if (m_GachaItemsAdd != null && m_GachaItemsAdd.Length > 0)
				{
					// Add-on items are not added to local lists. Only PresentCount goes up, by
					// their number.
					m_GameParamManager.Player.PresentCount += m_GachaItemsAdd.Length;
				}

				if (m_GachaItemsSet!=null && m_GachaItemsSet.Length>0) {
					yield return cGameManager.StartCoroutine (applyGachaItems (m_GachaItemsSet));
					gachas += m_GachaItemsSet.Length;
				}
			}

			yield break;
		}

		/// <summary>
		/// ガチャで入手したアイテムを追加する
		/// </summary>
		private IEnumerator applyGachaItems(cItemParam[] list)
		{
			// A null list ends at once, and entries that are null or have id 0 are skipped.
			if (list == null)
			{
				yield break;
			}

			
			for (int i = 0; i < list.Length; ++i)
			{
				cItemParam nItem = list[i];
				if (nItem == null)
				{
					continue;
				}
				if (nItem.ID == 0)
				{
					continue;
				}
				switch ((eItemCategory)nItem.Category)
				{
					case eItemCategory.Weapon:
						//weaponのガチャは非表示命令
						continue;
					case eItemCategory.Samurai:
						cSamuraiData samurai_data = m_GameParamManager.getSamuraiData((eSamurai)nItem.ID);
						if (samurai_data == null)
						{
							continue;
						}
						//Serialから取得はすでに表示されてるアイテムをさらに表示することになるため、直接取得する
						if (samurai_data.FeedType != eFeedType.Samurai)
						{
							// Only material-type samurai are built here, from their data, with the
							// shared material serial and the entry's count. Unit samurai entries
							// add nothing in this loop.
							cSamurai samurai = new cSamurai(samurai_data, cSamurai.MatrialSirialBase + (uint)samurai_data.ID);
							samurai.IsNew = true;
							samurai.Count = (int)(nItem.Count);
							m_GameParamManager.Player.addSamurai(samurai, true);
						}
						continue;
				}
				
				cItem item = new cItem(nItem);
				if (!addItem(item))
				{
					yield return cGameManager.StartCoroutine(addNoItem (nItem));
				}
			}
			yield break;
		}


		/// <summary>
		/// ガチャで入手したの侍を追加する
		/// </summary>
		private void applyGachaSamurais(cSamuraiParam[] samurais)
		{
			if (samurais == null)
			{
				return;
			}
			
			cPlayer player = m_GameParamManager.Player;
			foreach (var sam in samurais)
			{
				// Each returned samurai is built from its parameters, flagged as new and added.
				cSamurai s = new cSamurai(sam, false, false);
				s.IsNew = true;
				player.addSamurai(s, true);
			}
		}


		/// <summary>
		/// ガチャで入手した武器を追加する
		/// </summary>
		private void applyGachaWeapons(cWeaponParam[] weapons)
		{
			if (weapons == null)
			{
				return;
			}
			
			cPlayer player = m_GameParamManager.Player;
			foreach (var weapon in weapons)
			{
				cWeapon w = new cWeapon(weapon);
				w.IsNew = true;
				player.addWeapon(w);
			}
		}


		/// <summary>
		/// 図鑑情報の取得
		/// </summary>
		public IEnumerator syncBook(cBook book)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiBookGetRequest api = new cApiBookGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiBookGetResponse res = (cApiBookGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				book.update (res.book);
			}

			yield break;
		}

		/// <summary>
		/// ミッションの報酬を受け取る
		/// </summary>
		public IEnumerator acceptanceMissionReward(uint missionId, eMissionCategory missionCategory, Action<int> okCallBack)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiMissionRewardGetRequest api = new cApiMissionRewardGetRequest();
			api.id = missionId;
			api.category = (int)missionCategory;

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}

			cApiMissionRewardGetResponse res = (cApiMissionRewardGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// 報酬を受け取る
				foreach (var item in res.rewardItems)
				{
					// Rewards are added before AP and mission state are updated. okCallBack
					// receives the present count and is called only on OK.
					if (!addItem(item))
					{
						yield return cGameManager.StartCoroutine(addNoItem(item));
					}
				}
				// 自由時間取得
				cPlayer player = m_GameParamManager.Player;
				player.setAp((int)res.Ap, res.ApAt);
				// 受け取った事を登録
				m_GameParamManager.Mission.AcceptanceMissionUpdate(missionId);
				// The active mission list is replaced from the response after the accepted id has
				// been recorded.
				m_GameParamManager.Mission.SetActiveMission(res.MissionList);

				okCallBack(res.PresentCount);
			}
			yield break;
		}

		/// <summary>
		/// ミッションリストを取得する
		/// </summary>
		public IEnumerator GetMissionList()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiMissionListGetRequest api = new cApiMissionListGetRequest();

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}

			cApiMissionListGetResponse res = (cApiMissionListGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GameParamManager.Mission.SetActiveMission(res.MissionList);
			}

			yield break;
		}

		/// <summary>
		/// 達成通知
		/// </summary>
		public IEnumerator SendClearMission(uint[] id)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiSendMissionRequest api = new cApiSendMissionRequest();
			// Only the response code is stored. Mission state does not change here.
			api.id = id;
			
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiSendMissionResponse res = (cApiSendMissionResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
			}
			
			yield break;
		}


		/// <summary>
		/// 課金ショップ情報のアップデート。
		/// </summary>
		public IEnumerator syncPurchaseShopItem()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiShopPurchaseParamRequest api = new cApiShopPurchaseParamRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiShopPurchaseParamResponse res = (cApiShopPurchaseParamResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GameParamManager.ManagementData.updatePurchaseShopItem (res.ItemList);
				// The special bonus list is reset to empty after the purchase list has been
				// updated.
				m_GameParamManager.ManagementData.SpecialBonusEnableList = new uint[0];
			}
			
			yield break;
		}

		/// <summary>
		/// ジェムショップ情報のアップデート。
		/// </summary>
		public IEnumerator syncGemShopItem()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiShopGemParamRequest api = new cApiShopGemParamRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiShopGemParamResponse res = (cApiShopGemParamResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GameParamManager.ManagementData.updateGemShopItem(res.ItemList);
			}
			
			yield break;
		}

		/// <summary>
		/// 金貨ショップ情報のアップデート。
		/// </summary>
		public IEnumerator syncMoneyShopItem()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiShopMoneyParamRequest api = new cApiShopMoneyParamRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiShopMoneyParamResponse res = (cApiShopMoneyParamResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GameParamManager.ManagementData.updateMoneyShopItem(res.ItemList);
			}
			
			yield break;
		}


		/// <summary>
		/// ジェムショップのアイテムを購入
		/// </summary>
		public IEnumerator buyGemShopItem(cShopItemData data)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			eGemShopItem id = (eGemShopItem)data.ID;
			cApiShopGemBuyRequest api = new cApiShopGemBuyRequest();
			api.ID = (uint)id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiShopGemBuyResponse res = (cApiShopGemBuyResponse)req.getResponseData();
			m_KunoichiSkill = null;
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// Player state is refreshed through syncPlayer rather than changed locally. Its
				// code then replaces the purchase code in m_ResponseCode.
				yield return cGameManager.StartCoroutine (syncPlayer ());
				// The remaining count for this item is lowered after the refresh.
				m_GameParamManager.ManagementData.decGemShopItemCount(id);
			}
			
			yield break;
		}

		/// <summary>
		/// 金貨ショップのアイテムを購入
		/// </summary>
		public IEnumerator buyMoneyShopItem(cShopItemData data)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			eMoneyShopItem id = (eMoneyShopItem)data.ID;
			cApiShopMoneyBuyRequest api = new cApiShopMoneyBuyRequest();
			api.ID = (uint)id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiShopMoneyBuyResponse res = (cApiShopMoneyBuyResponse)req.getResponseData();
			m_KunoichiSkill = null;
			m_ResponseCode = (eApiResponseCode)res.code;
			// On OK the player is refreshed through syncPlayer, the item's count is lowered, and
			// only then are skill ids read from the response.
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//アイテム増減、Player情報反映
				yield return cGameManager.StartCoroutine (syncPlayer ());

				//購入間隔
				m_GameParamManager.ManagementData.decMoneyShopItemCount(id);

				//スキル反映
				m_KunoichiSkill = res.kunoichi;
			}
			
			yield break;
		}


		/// <summary>
		/// げんきの種をお金に交換
		/// </summary>
		public IEnumerator exchangeFreeGemToMoney(cShopItemData data)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			// On OK free gems and money are both set to the server's values.
			eGemShopItem id = (eGemShopItem)data.ID;
			cApiShopExchangeRequest api = new cApiShopExchangeRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiShopExchangeResponse res = (cApiShopExchangeResponse)req.getResponseData();
			m_KunoichiSkill = null;
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				cPlayer player = m_GameParamManager.Player;
				player.FreeGem = (int)res.GemFree;
				player.Money = (int)res.money;

				//購入間隔
				m_GameParamManager.ManagementData.decGemShopItemCount(id);
			}
			
			yield break;
		}

		/// <summary>
		/// スロットの増設
		/// </summary>
		public IEnumerator extendSlot(cShopItemData data)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			eGemShopItem id = (eGemShopItem)data.ID;
			eItemCategory category = eItemCategory.None;
			// Only the samurai and weapon slot items map to a category. Any other id sends None.
			switch (id)
			{
				case eGemShopItem.SamuraiSlot:
					category = eItemCategory.Samurai;
					break;
				case eGemShopItem.WeaponSlot:
					category = eItemCategory.Weapon;
					break;
			}
			
			cApiShopExtendRequest api = new cApiShopExtendRequest();
			api.Category = (uint)category;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiShopExtendResponse res = (cApiShopExtendResponse)req.getResponseData();
			m_KunoichiSkill = null;
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				cPlayer player = m_GameParamManager.Player;
				// The gem cost from the shop data is subtracted locally, and the slot count is
				// replaced by the server's total.
				player.Gem -= data.GemCost;

				//購入間隔
				m_GameParamManager.ManagementData.decGemShopItemCount(id);

				switch (id)
				{
					case eGemShopItem.SamuraiSlot:
						player.SamuraiSlotCount = (int)res.Slots;
						break;
					case eGemShopItem.WeaponSlot:
						player.WeaponSlotCount = (int)res.Slots;
						break;
				}
			}
			
			yield break;
		}


        /// <summary>
        /// 武器屋外に所有しているアイテムを売却する
        /// </summary>
        public IEnumerator sellItem(cItem item, int num)
        {
            if (checkServerDisabled() == true)
            {
                yield break;
            }

            cApiItemStockSellRequest api = new cApiItemStockSellRequest();
			// Sends one entry holding the item's category, id and num.
			cItemParam[] list = new cItemParam[1];
			list[0] = new cItemParam();
			list[0].Category = (int)item.Category;
			list[0].ID = item.ID;
			list[0].Count = (uint)num;
			api.item = list;

            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (req.isDone == false)
            {
                yield return null;
            }
            cApiItemStockSellResponse res = (cApiItemStockSellResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;

            m_KunoichiSkill = null;
			m_MoneyIncome = 0;
			if (m_ResponseCode == eApiResponseCode.OK)
            {
                //スキル発動時のみパラメータを受け取る
                m_KunoichiSkill = res.kunoichi;

				// Income is the balance difference; for example, going from 1200 to 1500 gives
				// 300.
				int addmoney = (int)res.money - m_GameParamManager.Player.Money;
                addMoney(addmoney);

				removeItem(list[0]);
            }

            yield break;
        }
		/// <summary>
		/// The last amount recorded by addMoney. It reads 0 after a failed sellItem.
		/// </summary>
		public int MoneyIncome
		{
			get { return m_MoneyIncome; }
		}
		public int MoneyExpenness
		{
			get { return -m_MoneyIncome; }
		}



		/// <summary>
		/// プレゼント情報を取得する
		/// </summary>
		public IEnumerator getPresentBox(cPresentBox box)
		{
			// A null box ends before any request is sent.
			if (box == null)
			{
				yield break;
			}
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiPresentBoxGetRequest api = new cApiPresentBoxGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiPresentBoxGetResponse res = (cApiPresentBoxGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// PresentCount becomes the number of presents listed by the server.
				m_GameParamManager.Player.PresentCount = res.present.Length;

				//プレゼントを整形
				box.update (res.present);
			}
			else
			{
				// On failure the box is updated with null.
				box.update(null);
			}
			
			yield break;
		}


		/// <summary>
		/// プレゼントを受け取る
		/// </summary>
		public IEnumerator getPresent(cPresentBox box)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			if (box == null)
			{
				yield break;
			}
			// Only reserved GUIDs are sent. With no reservation, nothing is sent.
			string[] list = box.ReserveGUIDList;
			if (list == null)
			{
				yield break;
			}
			
			cApiPresentGetRequest api = new cApiPresentGetRequest();
			api.Rid = list;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiPresentGetResponse res = (cApiPresentGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//アイテムを受け取る
				foreach (var item in res.present)
				{
					if (!addItem(item))
					{
						yield return cGameManager.StartCoroutine(addNoItem(item));
					}
				}
				box.receive();
				// PresentCount is lowered by the number of presents received.
				m_GameParamManager.Player.PresentCount -= res.present.Length;

				//プレイヤーステータス
				cPlayer player = m_GameParamManager.Player;
				player.setAp((int)res.Ap,res.ApAt);
			}
			else
			{
				//通信失敗時は予約IDを削除
				box.clearReserve();
			}
			
			yield break;
		}


		/// <summary>
		/// チュートリアルの進行状況を取得
		/// </summary>
		public IEnumerator getTutorialProcess()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiTutorialProcessGetRequest api = new cApiTutorialProcessGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiTutorialProcessGetResponse res = (cApiTutorialProcessGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The tutorial stage and the finish time both come from the server.
				m_GameParamManager.TutorialTable.FirstProcess = (cTutorialTable.eFirstProcess)res.process;
				m_GameParamManager.TutorialTable.FinishTime = new cTime(res.updated_at);
			}
			
			yield break;
		}


		/// <summary>
		/// チュートリアルの進行状況を保存
		/// </summary>
		public IEnumerator setTutorialProcess()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			int process = (int)m_GameParamManager.TutorialTable.FirstProcess;
			bool finish = m_GameParamManager.TutorialTable.IsFinishFirstTutorial;
			// Nothing is saved while the stage is None.
			if (process == (int)cTutorialTable.eFirstProcess.None)
			{
				yield break;
			}
			
			cApiTutorialProcessSetRequest api = new cApiTutorialProcessSetRequest();
			api.process = process;
			api.finish = finish;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiTutorialProcessSetResponse res = (cApiTutorialProcessSetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//処理完了を保存する
				if (finish)
				{
					// The finish time is copied from the current server time, so later changes to
					// the shared time object do not move it.
					m_GameParamManager.TutorialTable.FinishTime = new cTime(this.Time);
				}
			}
			
			yield break;
		}

		/// <summary>
		/// 習得スキル
		/// </summary>
		public uint[] KunoichiSkill
		{
			get { return m_KunoichiSkill; }
		}



        /// <summary>
        /// ローカルプッシュを送る
        /// </summary>
        public IEnumerator setLocalNotification()
        {
			if (checkServerDisabled() == true)
			{
				yield break;
			}

            cApiLocalNotificationSetRequest api = new cApiLocalNotificationSetRequest();
            api.Param = cLocalNotification.getArray();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (req.isDone == false)
            {
                yield return null;
            }
            cApiLocalNotificationSetResponse res = (cApiLocalNotificationSetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;

            yield break;
        }

        /// <summary>
        /// ローカルプッシュ情報を取得する
        /// </summary>
        public IEnumerator getLocalNotification()
        {
			if (checkServerDisabled() == true)
			{
				yield break;
			}

            cApiLocalNotificationGetRequest api = new cApiLocalNotificationGetRequest();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (req.isDone == false)
            {
                yield return null;
            }
            cApiLocalNotificationGetResponse res = (cApiLocalNotificationGetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                // Notifications from the server are passed to cLocalNotification.send only on OK.
                cLocalNotification.send(res.Param);
            }

            yield break;
        }




        /// <summary>
        /// オプション情報を取得する
        /// </summary>
        public IEnumerator getOptionParam()
        {
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiOptionParamGetRequest api = new cApiOptionParamGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiOptionParamGetResponse res = (cApiOptionParamGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GameParamManager.Option.Update(res.Param);
			}
			
			yield break;
		}


        /// <summary>
        /// オプション情報を送る
        /// </summary>
        public IEnumerator setOptionParam()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiOptionParamSetRequest api = new cApiOptionParamSetRequest();
			api.Param = m_GameParamManager.Option.GetParam();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiOptionParamSetResponse res = (cApiOptionParamSetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			
			yield break;
		}

		/// <summary>
		/// お知らせ最終IDをアップデート
		/// </summary>
		public IEnumerator syncOfficialInfo()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiOfficialInfoSimpleRequest api = new cApiOfficialInfoSimpleRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiOfficialInfoSimpleResponse res = (cApiOfficialInfoSimpleResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			// The newest id is reset to 0 before the check, so it stays 0 after a failure or when
			// the id is not positive.
			m_GameParamManager.InfomationNewestID = 0;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				if (res.newestID > 0)
				{
					m_GameParamManager.InfomationNewestID = res.newestID;
				}
			}
			
			// Marked as synced even after a failed request, so checkSyncInfo reports true until
			// checkSyncTime clears the flag.
			m_SyncInfo = true;
			
			yield break;
		}


		/// <summary>
		/// 期間限定キャンペーンの情報を取得
		/// </summary>
		public IEnumerator getCampaignInfomation()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiCampaignGetRequest api = new cApiCampaignGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiCampaignGetResponse res = (cApiCampaignGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// Campaign data is updated together with the current server time.
				m_GameParamManager.ManagementData.UpdateCampaignInfomation(res.Param, this.Time);
			}
			
			yield break;
		}


		/// <summary>
		/// エラー報告
		/// </summary>
		public IEnumerator sendErrorReport(string subject, string body)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// A single report is wrapped in a one-element array. The response is not read, and
			// m_ResponseCode keeps its earlier value.
			cReportParam report = new cReportParam();
			report.subject = subject;
			report.body = body;
			cReportParam[] list = new cReportParam[1]{report};

			cApiErrorReportRequest api = new cApiErrorReportRequest();
			api.report = list;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}

			yield break;
		}




		/// <summary>
		/// パラメータを取得
		/// </summary>
		public IEnumerator bootPvP(Samurai.App.PVP.cPvPGenericInfo info)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiPvpGetParameterRequest api = new cApiPvpGetParameterRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiPvpGetParameterResponse res = (cApiPvpGetParameterResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;

            if (m_ResponseCode == eApiResponseCode.OK)
            {
                // IsCancel is false only after a successful conversion and true for any other
                // code.
                info.Convert(res);
				info.IsCancel = false;
            }
            else
            {
				info.IsCancel = true;
            }
			
			yield break;
		}




		/// <summary>
		/// PVP終了
		/// </summary>
		public IEnumerator battlePvP(Samurai.App.PVP.cPvPGenericInfo info, string id, bool victory, int power, string log)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiPvpBattleRequest api = new cApiPvpBattleRequest();
			// The battle id, result, current PvP deck, power and log are passed to cPVPEncrypt,
			// and only that encrypted form is sent.
			api.EncryptedData = cPVPEncrypt.Encrypt(id, victory, m_GameParamManager.Player.PvPCurrentDeckNo, power, log);
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiPvpBattleResponse res = (cApiPvpBattleResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				info.Convert(res);
			}
			
			yield break;
		}

        /// <summary>
        /// BP回復
        /// </summary>
        public IEnumerator BPRecovery(cPvPBPRecoveryInfo info)
        {
            if (checkServerDisabled() == true)
            {
                yield break;
            }

            cApiPvpBpRecoveryRequest api = new cApiPvpBpRecoveryRequest();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (req.isDone == false)
            {
                yield return null;
            }
            cApiPvpBpRecoveryResponse res = (cApiPvpBpRecoveryResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// Success is only ever set to true here, and only on OK.
				info.Success = true;
			}

            yield break;
        }




		/// <summary>
		/// 大型クエスト解放
		/// </summary>
		public IEnumerator openKeyQuest(int story)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiKeyQuestOpenRequest api = new cApiKeyQuestOpenRequest();
			api.story = story;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiKeyQuestOpenResponse res = (cApiKeyQuestOpenResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The key item is looked up by the returned key id, and its count is set to the
				// server's value rather than reduced.
				cItem item = m_GameParamManager.Player.ItemList.find(eItemCategory.Key,res.key);
				item.Count = res.count;
				
				m_GameParamManager.QuestTable.openKeyQuestData (story, res.endtime);
			}
			
			yield break;
		}
		
		
		
		/// <summary>
		/// 大型クエスト情報取得
		/// </summary>
		public IEnumerator getKeyQuest()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiKeyQuestGetRequest api = new cApiKeyQuestGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiKeyQuestGetResponse res = (cApiKeyQuestGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GameParamManager.QuestTable.updateKeyQuestData (res.story, res.endtime);
			}
			
			yield break;
		}



        /// <summary>
        /// 魔窟情報を取得
        /// </summary>
        public IEnumerator TowerParam()
        {
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiTowerParamRequest api = new cApiTowerParamRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiTowerParamResponse res = (cApiTowerParamResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GameParamManager.Tower.Init(res.Params);
			}

			yield break;
        }

        /// <summary>
        /// 魔窟開始
        /// </summary>
        public IEnumerator TowerStart()
        {
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiTowerStartRequest api = new cApiTowerStartRequest();
			// Floor and tower id come from the tower manager. The returned uid is kept by
			// StartBattle and sent back by TowerEnd.
			api.Floor = (uint)m_GameParamManager.Tower.EnterableFloor;
			api.TowerId = (uint)m_GameParamManager.Tower.ID;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiTowerStartResponse res = (cApiTowerStartResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
                m_GameParamManager.Player.setAp((int)res.Ap, res.ApAt);
                m_GameParamManager.Tower.StartBattle(res.Uid);
			}


            yield break;
        }


        /// <summary>
        /// 魔窟クリア
        /// </summary>
        public IEnumerator TowerEnd(bool isWin)
        {
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiTowerEndRequest api = new cApiTowerEndRequest();
			api.TowerId = (uint)m_GameParamManager.Tower.ID;
			// Signed like the other end requests, using the uid stored by TowerStart.
			api.Uid = m_GameParamManager.Tower.UID;
            api.Success = isWin;
            api.Nonce = cNetworkSecurity.getNonce();
		    api.Signature = string.Format("{0,64}",string.Empty);
		    string pre_body = api.Serialize();
		    api.Signature = cNetworkSecurity.getSignature(pre_body);
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}

			cApiTowerEndResponse res = (cApiTowerEndResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
                m_GameParamManager.Tower.Rewards = res.Rewards;
                // 経験値は結果画面が表示しながら加える (executeOfTower)
                m_GameParamManager.Tower.PlayerExp = (int)res.PlayerExp;

				//報酬アイテム追加（複数）
				foreach (var p in res.Rewards)
				{
					cItem item = new cItem(p);

					// Gem rewards are kept out of the local lists entirely: they are neither added
					// nor counted into PresentCount.
					if (item.Category == eItemCategory.Gem) continue;

					if (!addItem(item))
					{
						yield return cGameManager.StartCoroutine(addNoItem(p));
					}
				}
			}

			yield break;
		}


        /// <summary>
        /// 魔窟リトライ
        /// </summary>
        public IEnumerator TowerRetry()
        {
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiTowerRetryRequest api = new cApiTowerRetryRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiTowerRetryResponse res = (cApiTowerRetryResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The gem cost comes from management data under the ContinueTower key and is
				// subtracted locally on OK.
				ushort cost = m_GameParamManager.ManagementData.getGemCost("ContinueTower");
				cPlayer player = m_GameParamManager.Player;
				player.Gem -= cost;

				//CASH費やす
				cMetaps.TrackSpendItem (eItemCategory.Gem.ToString (), "Gem:TowerRetry", cost);
			}

            yield break;
        }

        /// <summary>
        /// イベントクエスト情報取得
        /// </summary>
        public IEnumerator updateEventQuest()
        {
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiEventQuestGetRequest api = new cApiEventQuestGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiEventQuestGetResponse res = (cApiEventQuestGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				m_GameParamManager.ManagementData.UpdateEventQuest(res.Param);
			}

            yield break;
        }




		/// <summary>
		/// AP回復処理 
		/// </summary>
		public IEnumerator ChargeAp()
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			cApiPlayerChargeApRequest api = new cApiPlayerChargeApRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiPlayerChargeApResponse res = (cApiPlayerChargeApResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;			
			if (m_ResponseCode == eApiResponseCode.OK) {
				cPlayer player = m_GameParamManager.Player;
				// AP and both gem balances are set from the server's values.
				player.setAp((int)res.Ap,res.ApAt);
				player.setGem((int)res.GemPaid,(int)res.GemFree);
			}

			yield break;
		}

		/// <summary>
		/// 武器をくのいちに装着する
		/// </summary>
		public IEnumerator kunoichiWeaponEquip(cKunoichi kunoichi, cWeapon weapon)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}
			
			if (this.isDebugOffline == false)
			{
				cApiKunoichiWeaponEquipRequest api = new cApiKunoichiWeaponEquipRequest();
				api.kunoichi = (uint)kunoichi.ID;
				if (weapon != null) {
					api.weapon = weapon.Serial;
				}
				else {
					api.weapon = 0;
				}
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (req.isDone == false)
				{
					yield return null;
				}
				cApiKunoichiWeaponEquipResponse res = (cApiKunoichiWeaponEquipResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
			}
			else
			{
				Debug.LogWarning("kunoichiWeaponEquip:offline mode!");
				m_ResponseCode = eApiResponseCode.OK;
			}
			
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				//前に持っていた武器
				cWeapon prebWeapon = kunoichi.Weapon;
				// Unlike weaponEquip, no search is made for another holder. Only the kunoichi's
				// previous weapon is unequipped before the swap.
				if (prebWeapon != null)
				{
					prebWeapon.Equip = false;
				}
				
				//武器を付け替える
				if (weapon == null) {
					kunoichi.setWeapon (null);
				} else if (weapon.Serial == cGameServer.RemoveWeaponEequipSerial) {
					kunoichi.setWeapon (null);
				} else {
					kunoichi.setWeapon (weapon);
				}
			}
			
			yield break;
		}


		/// <summary>
		/// 看破符を使用し、クエストをスキップする。
		/// </summary>
		public IEnumerator questSkip(
			int quest_id,
			eQuestDifficulty difficulty,
			int ticket_count,
			cSkipTicketResultParam result
			)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			// Sends a signed skip request for the quest, deck, kunoichi and ticket count. On OK
			// the local skip ticket that matches the quest's ticket type loses ticket_count, and
			// the results are converted into result for questSkip_AddItem to apply later.
			cPlayer player = m_GameParamManager.Player;
			cApiQuestSkipRequest api = new cApiQuestSkipRequest();
			api.id = quest_id;
			api.deck = m_GameParamManager.Player.DeckNo;
			api.difficulty = (int)difficulty;
			api.kunoichi = (uint)player.Kunoichi.ID;
			api.ticket = ticket_count;
			api.nonce = cNetworkSecurity.getNonce();
			api.signature = string.Format("{0,64}",string.Empty);
			string pre_body = api.Serialize();
			api.signature = cNetworkSecurity.getSignature(pre_body);
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			
			cApiQuestSkipResponse res = (cApiQuestSkipResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				cQuestInfomation questInfo = m_GameParamManager.QuestTable.get(quest_id);
				List<cItem> list = player.ItemList.getCategoryList (eItemCategory.SkipTicket);
				cItem ticket = null;
				foreach (var itm in list)
				{
					if (itm.ID == (int)questInfo.SkipTicket)
					{
						ticket = itm;
						break;
					}
				}
				if (ticket != null)
				{
					//CASH費やす
					cMetaps.TrackSpendItem (ticket.Category.ToString (), ticket.ID.ToString (), ticket_count);

					ticket.Count -= ticket_count;
				}
					
				result.Convert(res.results, res);

				cQuestTable qt = m_GameParamManager.QuestTable;
				yield return qt.LoadSenariolFieldDataLists (quest_id);
				// One clear achievement is sent per returned result while the scenario data is
				// loaded.
				for (int i = 0; i < res.results.Length; i++){
					m_GameParamManager.Mission.SendQuestClearAchivement (quest_id, difficulty);						
				}
                qt.ReleaseSenarioFieldDataLists ();
            }
			yield break;
		}
	
		/// <summary>
		/// クエストスキップ結果アイテムを追加する
		/// </summary>
		public IEnumerator questSkip_AddItem(cSkipTicketResultParam result)
		{
			// RewardAll and RewardAllItemParam are read at the same index and must stay the same
			// length. Each rejected gem adds one to PresentCount.
			for (int i = 0; i < result.RewardAll.Count; ++i)
			{
				cItem item = result.RewardAll[i];
				cItemParam itemParam = result.RewardAllItemParam[i];
				if (!addItem(item))
				{
					if (item.Category != eItemCategory.Gem)
					{
						yield return cGameManager.StartCoroutine(addNoItem(itemParam));
					}
					else
					{
						m_GameParamManager.Player.PresentCount += 1;
					}
				}
			}
			yield break;
		}




        /// <summary>
        /// 一覧を取得
        /// </summary>
        public IEnumerator getMultiplayRoom(Action<cMultiRoom[]> responseCallback)
        {
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cApiMultiRoomGetRequest api = new cApiMultiRoomGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiMultiRoomGetResponse res = (cApiMultiRoomGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
                // The callback runs only on OK and receives the server's room array.
                responseCallback(res.Rooms);
			}

			yield break;
        }



		/// <summary>
		/// マルチプレイクエスト開始
		/// </summary>
		public IEnumerator startMultiplayQuest(cFieldData data)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cPlayer player = m_GameParamManager.Player;
            cMultiplayFieldData mdata = m_GameParamManager.MultiplayFieldData;
            // Without multiplay field data nothing is sent.
            if (mdata == null)
            {
                yield break;
            }

            cApiMultiBeginRequest api = new cApiMultiBeginRequest();

            api.room = (int)mdata.room;
            api.commands = mdata.commands;
            api.id = mdata.ID;
            api.deck = player.DeckNo;
			api.kunoichi = (int)player.Kunoichi.ID;
			api.boost = (uint)m_GameParamManager.BoostItem;

			// The commands array is built from the current deck: four slots, each holding the
			// samurai's custom multi command, or 0 for an empty slot.
			api.commands = new int[4];
			for (int i = 0; i < 4; ++i)
			{
				cSamurai sam = player.Deck.getSamurai (i);
				api.commands [i] = (sam != null) ? (int)sam.getCommandActionMultiCustom (false) : 0;
			}

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiMultiBeginResponse res = (cApiMultiBeginResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if(m_ResponseCode == eApiResponseCode.OK)
			{
				//マルチプレイ情報
				data.QuestUniqueID = res.uid;
                data.setTreasureList(res.itemlist);
                data.setMoneyList(res.moneylist);
				// The boost item is used up as in setupQuest, but here no spend is reported.
				if (m_GameParamManager.BoostItem != eBoostItem.None)
				{
					//ブーストアイテムがあるなら消費
					cItem o = player.ItemList.find(m_GameParamManager.BoostItem);
					if (o != null) {
						o.consume ();
					}
				}

				mdata.token = res.token;
				mdata.host = res.host;
				mdata.port = res.port;
				// The raw response JSON is kept on the multiplay data together with the token,
				// host, port and player id.
				mdata.MultiplayPlayerData = req.getResponseJson();
				mdata.PlayerId = res.param.PlayerId;

				//パーティー変更
				player.setCurrentDeck(player.DeckNo, false);
			}

			yield break;
		}


		/// <summary>
		/// マルチプレイクエストリザルト
		/// </summary>
		public IEnumerator endMultiplayQuest(cFieldData data, bool success, Action<bool> dlcUpdateCallback)
		{
			if (checkServerDisabled() == true)
			{
				yield break;
			}

			cPlayer player = m_GameParamManager.Player;
			cMultiplayFieldData mdata = m_GameParamManager.MultiplayFieldData;
            if (mdata == null)
            {
                yield break;
            }

			// The result request is built by the multiplay data from the success flag.
			cApiMultiResultRequest api = mdata.getResultRequest (success);

			// The error handler deletes local quest storage, both the regular and the multiplay
			// kind, when the server refuses a retry.
			cNetworkRequest req = cNetworkManager.GetInstance().request(api, false, (e)=>{
				if (e.ErrorCode == cApiErrorHandler.eErrorCode.RetryNoPermitError)
				{
					cFieldData.DeleteLocalStrage (true);
					cFieldData.DeleteLocalStrageForMultiplay ();
				}
			});
			while (req.isDone == false)
			{
				yield return null;
			}
			cApiMultiResultResponse res = (cApiMultiResultResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if ((m_ResponseCode == eApiResponseCode.OK) && (dlcUpdateCallback != null))
			{
				// The DLC callback always receives false here.
				dlcUpdateCallback(false);
			}


			if ((eApiResponseCode)res.code == eApiResponseCode.OK) {
				if (success) {
					List<cItem> list1 = new List<cItem> ();
					//今回の経験値
					data.PlayerExp = res.PlayerExp;

					data.SamuraiExp = res.SamuraiExp;

					//お金(＋宝箱)
					data.MoneyResult = res.Money;
					// Money is added directly, as in finishQuest.
					player.Money += res.Money;

					//アイテム追加
					foreach (var p in res.Item) {
						cItem item = new cItem (p);
						// Unlike finishQuest, no category is excluded here: every rejected item
						// goes to addNoItem.
						if (!addItem (item)) {
							yield return cGameManager.StartCoroutine (addNoItem (p));
						}
						list1.Add (item);
					}

					//報酬アイテム
					foreach (var p in res.BattleReward) {
						cItem item = new cItem (p);
						if (!addItem (item)) {
							yield return cGameManager.StartCoroutine (addNoItem (p));
						}
						list1.Add (item);
					}

					//バトル報酬獲得アイテム
					data.RewardResult = list1;

					//初クリア報酬
					if (res.QuestReward.ID != 0) {
						cItem item = new cItem (res.QuestReward);
						if (!addItem (item)) {
							yield return cGameManager.StartCoroutine (addNoItem (res.QuestReward));
						}
						data.QuestRewardResult = item;
					} else {
						data.QuestRewardResult = null;
					}

					//クリア情報更新
					cQuestTable table = m_GameParamManager.QuestTable;
					table.setQuestFlagDirect(data.ID, res.Flag);
				}
			}

			// Continue items used in the session are subtracted after the response has been
			// handled, whatever the code. The early exits above skip this step.
			player.MultiPlayContinueItem -= api.Continue;
		}



        /// <summary>
        /// マルチプレイ使用アイテム処理結果
        /// </summary>
        public void MultiplayUseItemProcess(ItemUseStatusCode code, cItem item)
        {
            // Follows the same rule as useItem: mobile items stay in storage, and any other item
            // loses one unit when the status is OK.
            if ((code == ItemUseStatusCode.OK) && (item.Category != eItemCategory.Mobile))
            {
                item.consume();
            }
        }
	}
}
