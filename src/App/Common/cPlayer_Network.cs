/*
 * Loads the server's player snapshot and rebuilds local state from it. sync fetches the snapshot
 * and update overwrites all state. update rebuilds weapons first, because samurai equip them
 * through findWeapon. Samurai come next, because decks resolve their slots by serial. The New
 * flags of weapons and samurai are carried across the rebuild by serial. update then refreshes
 * items, facility levels and missions, stores the player ID locally, and starts a quest-flag
 * resync.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Samurai.Network;
using Samurai.App.Common;

namespace Samurai.App.Common
{
	/// <summary>
	/// プレイヤークラスに組み込んだネットワーク機能
	/// </summary>
	public partial class cPlayer
	{
		/// <summary>
		/// Must run as a coroutine. It yields one frame per poll until the request is done, then
		/// casts and applies the response.
		/// </summary>
		public IEnumerator sync() {
			cApiPlayerParamGetRequest api = new cApiPlayerParamGetRequest();
			var req = cNetworkManager.GetInstance().request(api);

			while(req.isDone == false) {
				yield return null;
			}

			var res = (cApiPlayerParamGetResponse) req.getResponseData();
			update(res.param);
		}

		public bool update(cPlayerParam param)
		{
			cGameParamManager gm = cGameManager.GetInstance().ParamManager;

			ArrayList newSerials = new ArrayList();

			// Captured before m_InviteCode is overwritten. It is true only while no invite code
			// has been received yet.
			bool first = m_InviteCode == 0;		// 招待コード

			m_ID = param.ID;
			m_InviteCode = param.InviteCode;
			m_Name = param.Name;
			m_Comment = param.Comment;
			m_Level = param.Level;
			m_Exp = (int)param.Exp;
			m_Money = (int)param.Money;
			m_Medal = (int)param.Medal;
			m_FreeGem = (int)param.GemFree;
			m_TollGem = (int)param.GemPaid;
			m_SamuraiSlotCount = param.SamuraiSlots;
			m_WeaponSlotCount = param.WeaponSlots;
			m_GachaPoint = (int)param.GachaPoint;
			m_PresentCount = param.PresentCount;
			m_MultiPlayContinueItem = (int)param.MultiContinueItem;
			// The AP recovery clock restarts from the server's timestamp.
			m_Ap = m_ApBase = (int)param.Ap;
			m_ApBaseTime = new cTime(param.ApAt);

			// 新規獲得したシリアル番号を退避しておいて、あとでNewマークを設定する
			foreach(cWeapon weapon in m_WeaponList) {
				if(weapon.IsNewSerial)
				{
					newSerials.Add(weapon.Serial);
				}
			}
			// Weapons are re-added through addWeapon, so kunoichi weapons land in
			// m_KunoichiWeaponList.
			m_WeaponList.Clear();
			foreach(cWeaponParam t in param.WeaponList)
			{
				cWeapon weapon = new cWeapon(t);
				// 新規獲得したシリアル番号か設定する
				weapon.IsNewSerial = newSerials.Contains(t.Serial);
				addWeapon(weapon);
			}
			m_KunoichiList.Clear();
			foreach(cKunoichiParam t in param.KunoichiList)
			{
				addKunoichi(new cKunoichi(t));
			}
			foreach(cIntimateParam t in param.IntimateList)
			{
				addKunoichiIntimate(t);
			}

			newSerials.Clear();
			// 侍情報を更新
			{
				// 新規獲得したシリアル番号を退避しておいて、あとでNewマークを設定する
				foreach(cSamurai Samurai in m_SamuraiList) {
					if(Samurai.IsNewSerial)
					{
						newSerials.Add(Samurai.Serial);
					}
				}
				m_SamuraiList.Clear();
				foreach(Samurai.Network.cSamuraiParam x in param.SamuraiList) {
					cSamurai c = new cSamurai(x, false, false);
					// 新規獲得したシリアル番号か設定する
					c.IsNewSerial = newSerials.Contains(x.Serial);

					// Merging is deferred here; the single updateMaterial call below merges all
					// material stacks at once.
					addSamurai(c, false);
					// findWeapon searches only the rebuilt main list, so this step depends on the
					// weapon loop above.
					cWeapon w = findWeapon(x.Weapon);
					if(w != null) {
						c.setWeapon(w);
					}
				}
				newSerials.Clear();

				// 素材侍も設定する
				// 素材アイテム、NewCategory.Samuraiは、素材もしくは成りの素材
				this.updateMaterial(param.ItemList);

				// Assigns the field directly, so no BGM change is triggered.
				m_Kunoichi = findKunoichi((eKunoichi)param.Kunoichi);
			}

			m_ItemList.clear();
			if(param.ItemList != null) {
				foreach(cItemParam item in param.ItemList)
				{

					cItem c = new cItem((eItemCategory)item.Category, item.ID, (int)item.Count);
					m_ItemList.add(c);
				}
			}

			m_EventItemList.clear();
			if(param.EventItemList != null) {
				foreach(cItemParam item in param.EventItemList)
				{
					cItem c = new cItem((eItemCategory)item.Category, item.ID, (int)item.Count);
					m_EventItemList.add(c);
				}
			}

			m_FriendList.setCount((int)param.Friends);

			m_SamuraiUsedCount = param.UsedCount;

			// デッキ
			{
				int index = 0;
				foreach(cDeckParam p in param.Deck) {
					// Server decks fill m_Deck from index 0. A serial that is not found leaves
					// that slot null, and decks beyond the server's count keep their old contents.
					cDeck d = m_Deck[index];
					d.clear();

					int deckIndex = 0;
					foreach(uint e in p.Samurai) {
						d.setSamurai(deckIndex++, findSamurai(e));
					}

					index++;
				}

				// モバイルアイテムの所持数を反映
				m_MobileItemList.Initialize();
				index = 0;
				foreach(cItemParam p in param.MobileItemList) {
					eMobileItem mitem = (eMobileItem)p.ID;
					// Mobile items are assigned by their position in the server list.
					m_MobileItemList.set(index, mitem, (int)p.Count);
					index++;
				}
			}

			// 施設
			foreach(cFacilityParam f in param.FacilityList) {
				Home.cFacilityBase fb = gm.getFacility((eFacility)f.ID);
				// Facility IDs the param manager does not know are skipped.
				if(fb != null) {
					fb.Level = f.Level;
					fb.Amount = (int)f.Amount;
				}
			}

			// 他系統の情報を設定する。Gemは上で個別に設定している。
			gm.Mission.SetActiveMission(param.MissionList);

			// ローカルにIDを保存
			PlayerPrefs.SetInt(PlayerIDKey, (int)this.m_ID);
			PlayerPrefs.SetString("PLAYER_ID_STRING", this.m_ID.ToString()); // 念のためstringも保存しておく

			// 招待コードをGrowthPushタグに登録
			if(first && m_InviteCode != 0)
			{
				GrowthPush gp = GrowthPush.GetInstance();
				if(gp != null)
				{
					gp.SetTag("customid", m_InviteCode.ToString());
				}
			}

			// サーバーで通信クエストが追加になる可能性があるので、キャッシュクリアして再読み込みさせる
			cGameManager.StartCoroutine(gm.QuestTable.syncQuestFlag(eQuestGenre.Chara));

			return true;
		}

		/// <summary>
		/// すべてのくのいちの状態異常を回復させる
		/// </summary>
		public void cureAllKunoichi()
		{
			foreach(cKunoichi k in m_KunoichiList)
			{
				k.cure();
			}
		}

		/// <summary>
		/// Clears the New flags on the main weapon list and the samurai list.
		/// </summary>
		public void clearNewSerial()
		{
			foreach(cWeapon weapon in m_WeaponList) {
				if(weapon.IsNewSerial)
				{
					weapon.IsNewSerial = false;
				}
			}
			foreach(cSamurai Samurai in m_SamuraiList) {
				if(Samurai.IsNewSerial)
				{
					Samurai.IsNewSerial = false;
				}
			}
		}

		/// <summary>
		/// 戦闘結果から変更されたパラメータをプレイヤー側にも反映
		/// </summary>
		/// <param name="BattleStatus">バトルステータスリスト</param>
		public void calcPlayerStatus(ArrayList BattleStatus = null) {
			// Resets every stat and sums each one over the first DeckLinkMax deck slots, then
			// divides by DeckLinkMax and multiplies by the buff rate. With HP 1200 and 800 in two
			// slots the average is 2000 / 4 = 500, and a 1.2 buff makes it 600. HP is then
			// refilled to HPMax.
			clearPlayerStatus();
			for(int i = 0 ; i < DeckLinkMax ; i++) {
				cSamurai s = Deck.getSamurai(i);
				if(s == null) continue;
				m_HPMax		+= s.HPMax;
				m_Atk		+= s.Atk;
				m_Def		+= s.Def;
				m_MAtk		+= s.MAtk;
				m_MDef		+= s.MDef;
				m_Agi		+= s.Agi;
				m_Luck		+= s.Luck;
				m_Faith		+= s.Faith;
				m_Care		+= s.Care;
				m_Sp_Atk	+= s.Sp_Atk;
				m_Sp_Def	+= s.Sp_Def;
				m_Sp_MAtk	+= s.Sp_MAtk;
				m_Sp_MDef	+= s.Sp_MDef;
			}
			m_HPMax		/= DeckLinkMax;
			m_Atk		/= DeckLinkMax;
			m_Def		/= DeckLinkMax;
			m_MAtk		/= DeckLinkMax;
			m_MDef		/= DeckLinkMax;
			m_Agi		/= DeckLinkMax;
			m_Luck		/= DeckLinkMax;
			m_Faith		/= DeckLinkMax;
			m_Care		/= DeckLinkMax;
			m_Sp_Atk	/= DeckLinkMax;
			m_Sp_Def	/= DeckLinkMax;
			m_Sp_MAtk	/= DeckLinkMax;
			m_Sp_MDef	/= DeckLinkMax;

			// バフ・デバフの補正
			m_HPMax		= (int)(m_HPMax * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Hp, BattleStatus));
			m_Atk		= (int)(m_Atk * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Atk, BattleStatus));
			m_Def		= (int)(m_Def * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Def, BattleStatus));
			m_MAtk		= (int)(m_MAtk * cBattleActor.getBattleStatusBuffRate(eBattleParameter.MAtk, BattleStatus));
			m_MDef		= (int)(m_MDef * cBattleActor.getBattleStatusBuffRate(eBattleParameter.MDef, BattleStatus));
			m_Agi		= (int)(m_Agi * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Agi, BattleStatus));
			m_Luck		= (int)(m_Luck * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Luck, BattleStatus));
			m_Faith		= (int)(m_Faith * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Faith, BattleStatus));
			m_Care		= (int)(m_Care * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Care, BattleStatus));
			m_Sp_Atk	= (int)(m_Sp_Atk * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Sp_Atk, BattleStatus));
			m_Sp_Def	= (int)(m_Sp_Def * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Sp_Def, BattleStatus));
			m_Sp_MAtk	= (int)(m_Sp_MAtk * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Sp_MAtk, BattleStatus));
			m_Sp_MDef	= (int)(m_Sp_MDef * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Sp_MDef, BattleStatus));
			// Potential is the sum of all thirteen stats after buffs.
			m_Potential	= m_HPMax + m_Atk + m_Def + m_MAtk + m_MDef + m_Agi + m_Luck + m_Faith + m_Care + m_Sp_Atk + m_Sp_Def + m_Sp_MAtk + m_Sp_MDef;

			m_HP = m_HPMax;

			// デバッグ用
			string log = string.Empty;
			log += string.Format("m_ID:{0},", m_ID);
			log += string.Format("m_Name:{0},", m_Name);
			log += string.Format("m_Potential:{0},", m_Potential);
			log += string.Format("m_HPMax:{0},", m_HPMax);
			log += string.Format("m_Atk:{0},", m_Atk);
			log += string.Format("m_Def:{0},", m_Def);
			log += string.Format("m_MAtk:{0},", m_MAtk);
			log += string.Format("m_MDef:{0},", m_MDef);
			log += string.Format("m_Agi:{0},", m_Agi);
			log += string.Format("m_Luck:{0},", m_Luck);
			log += string.Format("m_Faith:{0},", m_Faith);
			log += string.Format("m_Care:{0},", m_Care);
			log += string.Format("m_Sp_Atk:{0},", m_Sp_Atk);
			log += string.Format("m_Sp_Def:{0},", m_Sp_Def);
			log += string.Format("m_Sp_MAtk:{0},", m_Sp_MAtk);
			log += string.Format("m_Sp_MDef:{0},", m_Sp_MDef);
			log += string.Format("SamuraiLuck:{0},", SamuraiLuck);
			log += string.Format("ContinueItem:{0}.", this.m_MultiPlayContinueItem);
			Debug.Log(log);
		}
		private void clearPlayerStatus() {
			m_HP = m_HPMax = m_Atk = m_Def = m_MAtk = m_MDef = m_Agi = m_Luck = m_Faith = m_Care = m_Sp_Atk = m_Sp_Def = m_Sp_MAtk = m_Sp_MDef = m_Potential = 0;
		}

		/// <summary>
		/// 経験値が増加すると仮定した場合のレベルを返す
		/// </summary>
		/// <param name="exp">増加する経験値</param>
		/// <returns></returns>
		public int checkExp(int exp) { // 増加後のレベルと経験値が上がるかもしれないが、経験値が入る前のLvと比較する
			// Runs the same loop as addExp without changing any state, and returns the resulting
			// level instead of the number of levels gained.
			int levelUp = m_Level;
			if(levelUp < ExpTable.PlayerLevelMax) {
				exp += m_Exp;
				if(exp > ExpTable.PlayerExpMax) {
					exp = ExpTable.PlayerExpMax;
				}
				for(; (levelUp < ExpTable.PlayerLevelMax) && (exp >= ExpTable.getPlayerExpCurrentMax(levelUp)); levelUp++) {}
			}
			return levelUp;
		}
	}
}
