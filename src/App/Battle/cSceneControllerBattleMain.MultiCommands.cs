/*
 * Receives commands from the other players in a multiplayer battle and plays them out: special
 * commands, enemy actions, players joining or leaving, target changes, continue and retreat
 * dialogs, battle exit and idle waits. Most handlers share one shape. A synchronous entry point
 * logs the command, calls BlockReception and starts a coroutine. The coroutine takes a slot from
 * m_BattleDemoParallelChecker, plays demos or UI, then gives the slot back and reopens reception.
 * The handlers share m_MultiBattlePointStatus (one entry per player position),
 * m_BattleDemo.Samurai (actors indexed by the same position) and m_BattleCalc, which describes the
 * current actor and target.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.ThreeD;
using Samurai.Network;

namespace Samurai.App.Battle
{
	// シーン : バトル : メインの流れをコントロールする関数
	public partial class cSceneControllerBattleMain : aSceneController
	{
		/// <summary>
		/// Plays a multiplayer special command for the actor at m_BattleCalc.ActorIndex.
		/// command.m_Int is the action, m_Int4 the samurai, m_Int5 the weapon and m_Int6 the skill.
		/// It plays an optional skill cut-in and the kunoichi start demo, then swaps a temporary
		/// samurai model onto the actor's node and plays the decision demo. Afterwards it restores
		/// the kunoichi and applies the command's feedback. isMyCommand decides whether the locally
		/// reserved command is reset (played) or cancelled (dropped).
		/// </summary>
		private IEnumerator executePlaySamuraiCommand_coroutineOugi(cBattleRemote.cCommand command, eKunoichi kunoichi, bool isMyCommand = false) {
			// ReservePlayAll waits for exclusive use of the demo player. Both branches fall
			// through to ReleasePlayAll at the end, so the two calls stay paired.
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());

			// If the characters this command needs are no longer in the demo, the command is
			// dropped and reception is reopened directly.
			if (checkExistCharactersInDemo(m_BattleCalc)) {
				cFieldAssetCache cache = cFieldAssetCache.get();
				// Cached demo data is cleared before the two demos for this command are loaded,
				// and cleared again once the command has finished.
				cache.BattleDemo.release(true);

				int actor_index = m_BattleCalc.ActorIndex;
				eSamurai samurai_id = (eSamurai)command.m_Int4;
				eSamuraiSkill skill = (eSamuraiSkill)command.m_Int6;
				// The skill cut-in runs only when the command carries a skill; its resources are
				// loaded, played and freed right away.
				if(skill != eSamuraiSkill.None) {
					int index = actor_index;
					cSceneControllerBattleMain.cMultiBattlePointStatus status = m_MultiBattlePointStatus[index];
					yield return cGameManager.StartCoroutine(status.loadSkillCutInResource(skill, samurai_id));
					yield return cGameManager.StartCoroutine(status.playSkillcutIn (index));
					status.releaseSkillCutInResource();
				}
				// 対象の侍を生成
				m_MultiBattlePointStatus[actor_index].createSamuraiInstance(samurai_id);
				cSamurai samurai_tmp = m_MultiBattlePointStatus[actor_index].m_Samurai;

				// デモデータのロード
				string demoName = m_BattleDemo.getKunoichiSpecialInstructionDemoStartNameMulti(kunoichi);
				yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demoName));
				demoName = m_BattleDemo.getBattleDemoDecisionNameMultiPlayer((eCommandAction)command.m_Int);
				yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demoName));

				m_UIMain.ShowCommand(false, false);
				m_UIMain.HideTarget (m_BattleDemo);
				DisplayEnemyStatus(false);

				// 終了しかけの侍魂巻物詳細をすぐ閉じる.
				m_UIMain.requestCloseKunoichiDetailMulti();
				while (m_UIMain.isExistKunoichiDetailMulti())
				{
					yield return null;
				}

				// Reception stays blocked while the demo and model swap run.
				BlockReception();
				bool isEnableCutIn = false;
				// With a Typical2 icon, the cut-in path plays the kunoichi start demo. It then
				// waits for IsCutIn to turn true and then false again, so the model swap below
				// starts only after the cut-in ends. Any other icon fades the screen out instead;
				// FadeIn is called later only in that case.
				if (m_BattleCalc.CommandActionData.Icon == eCommandActionIcon.Typical2) {
					isEnableCutIn = true;
					m_BattleCalc.CutIn = true;
					// デモ中に一斉に切り替わる予定のアセットをプリロードしておく.
					yield return cGameManager.StartCoroutine (preloadCutInAssetBundles (m_BattleCalc));
					m_BattleDemo.KunoichiSpecialInstructionDemoStartMulti (kunoichi, null);
					while (!m_BattleDemo.battleDemoIsEnd()) {
						yield return null;
					}
					m_SamuraiSpecialCutIn = true;
					while (!m_UIMain.IsCutIn) {
						yield return null;
					}
					while (m_UIMain.IsCutIn) {
						yield return null;
					}
					m_BattleCalc.CutIn = false;
					m_SamuraiSpecialCutIn = false;
				} else {
					GenericUI.SetFadeProperty(new Color(0f, 0f, 0f, 0f), Color.white, 0.1f);
					GenericUI.FadeOut(0f);
					// Waits for the fade to finish so the model swap below is not seen.
					while (GenericUI.IsFadePlaying) {
						yield return null;
					}
				}

				// 侍を入れ替える.
				cAssetBundle	ab_samurai = null;	// 対象の侍のモデルと切り替え前の侍のモデルが被らないよう切り替える.
				// The samurai and weapon bundle loads start before the kunoichi is hidden and the
				// old temporary actor is destroyed, so loading overlaps that teardown.
				ab_samurai = ResourceManager.Load (samurai_tmp.ActorPath);
				eWeapon weapon_id = (eWeapon)command.m_Int5;
				// Replaces a weapon that does not match the samurai's weapon type.
				weapon_id = getWeaponValidated (weapon_id, samurai_id);
				cWeaponData weapon_data = cGameManager.GetInstance().ParamManager.getWeaponData(weapon_id);
				string	model_resource = weapon_data.ActorPath;
				cAssetBundle	ab_weapon = null;
				ab_weapon = ResourceManager.Load (model_resource);

				// The kunoichi actor is kept so it can be put back after the demo. It is hidden
				// and moved up to its parent's parent with its local transform unchanged.
				cMbActorControllerCommonSamurai	actor_kunoichi = m_BattleDemo.Samurai [actor_index];
				actor_kunoichi.Hide ();
				CSTransform.SetParentNoChangeLocalTransform (actor_kunoichi.Object, CSTransform.GetParent (CSTransform.GetParent (actor_kunoichi.Object)));
				DestroyActorSamuraiMulti ();

				// アセットの読み込み待ち.
				while (ab_samurai.IsLoading) { 
					yield return null;
				}
				// The temporary samurai uses the instance's scale. Its related resources must
				// finish loading before element and weapon type are set.
				m_ActorSamuraiMulti = (cMbActorControllerCommonSamurai)ResourceManager.InstantiatePrefabActor (ab_samurai.Object, cResourceManager.eActorScene.Battle, null, "Battle.cMbActorControllerCommonSamurai", this, eLayer.Action3D, "SamuraiTmp", samurai_tmp.Scale);
				m_ActorSamuraiMulti.LoadRelatedResource (eActorCommonSetting.Battle);
				while (m_ActorSamuraiMulti.IsLoading) {
					yield return null;
				}
				m_ActorSamuraiMulti.Element = samurai_tmp.Element;
				m_ActorSamuraiMulti.WeaponType = samurai_tmp.WeaponType;

				// デモデータとの手動リンク付け
				cMbBattlePointNode Node = m_BattlePoint.GetTargetNode (m_BattleDemo.getSamuraiNodeName (actor_index));
				Node.AttachActor (m_ActorSamuraiMulti);
				m_BattleDemo.Samurai [actor_index] = m_ActorSamuraiMulti;

				// The bundle is unloaded with false once the prefab has been instantiated from it.
				ab_samurai.Unload (false);

				while (ab_weapon.IsLoading) {
					yield return null;
				}
				// 武器を生成
				m_ActorSamuraiMulti.createWeapon (ab_weapon.Object, weapon_data, this, eLayer.Action3D);

				ab_weapon.Unload (false);

				if(!isEnableCutIn)
				{
					GenericUI.FadeIn (0f);
				}

				// コマンド実行
				m_BattleDemo.battleDemoDecisionMultiPlayer((eCommandAction)command.m_Int, m_BattleCalc);

				while(!m_BattleDemo.battleDemoIsEnd())
				{
					yield return null;
				}

				// 元にもどす.
				m_BattleDemo.Samurai [actor_index] = actor_kunoichi;
				Node.AttachActor (actor_kunoichi);
				actor_kunoichi.Show ();
				finalizePlayDemoMulti ();

				// Feedback is applied only after the demo has finished.
				m_BattleCalc.actionFeedback();

				if (command.m_Feedback.m_Poison == true)
				{
					m_BattleCalc.calcAndShowPoisonDamageKunoichi (
						m_MultiBattlePointStatus [m_BattleCalc.ActorIndex].m_PoisonDamage, m_BattleCalc.ActorIndex, false
					);
				}
				// The executor's status from the command overwrites the local slot and is shown in
				// the order UI. Slot 0 is also copied into m_Player's kunoichi.
				m_MultiBattlePointStatus [m_BattleCalc.ActorIndex].m_Status = command.m_Feedback.m_ExecutorBattleStatus;
				cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiTeamOrder (m_BattleCalc.ActorIndex);
				order.SetKunoichiStatus (m_MultiBattlePointStatus [m_BattleCalc.ActorIndex].m_Status);
				if (m_BattleCalc.ActorIndex == 0)
				{
					m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus [0].m_Status;
				}

				// m_BattleStatus and m_Target are parallel lists. Each target is mapped to an
				// enemy slot; targets with no slot (negative index) or a null enemy are skipped.
				for (int i = 0; i < command.m_Feedback.m_BattleStatus.Count; i++)
				{
					int target_idx = getBattlePointStatusIndexForEnemy(command.m_Feedback.m_Target[i]);
					if(target_idx < 0) {
						continue;
					}
					if (m_BattleCalc.Enemy [target_idx] != null) {
						m_BattleCalc.Enemy [target_idx].BattleStatus =(ArrayList)(command.m_Feedback.m_BattleStatus [i]);
					}
				}
				
				// A played local command is reset here; a dropped one is cancelled in the else
				// branch.
				if (isMyCommand == true)
				{
					resetReservedCommand ();
				}

				showUIMulti ();
				m_UIMain.ShowCommand(true, true);
				m_isUpdateAttackRangeMulti = true;

				// Frees the demo data and the temporary samurai instance created for this command.
				cache.BattleDemo.release(true);
				m_MultiBattlePointStatus[actor_index].releaseSamuraiInstance ();
			} else {
				if (isMyCommand == true)
				{
					cancelReservedCommand();
				}
				Debug.Log(eTTY.Battle, string.Format("Command Canceled : {0}", ((eCommandAction)(command.m_Command)).ToString ()));
				m_IsBlockReception = false;
			}
			m_BattleDemoParallelChecker.ReleasePlayAll ();
		}

		/// <summary>
		/// Returns the weapon unchanged when its type matches the samurai's weapon type. Otherwise
		/// it returns the 001 weapon of the samurai's type, or Sword001 for any type not listed.
		/// Example: a Bow samurai sent an Axe weapon gets Bow001.
		/// </summary>
		private eWeapon getWeaponValidated(eWeapon weapon, eSamurai samurai) {
			cWeaponData weapon_data = cGameManager.GetInstance().ParamManager.getWeaponData(weapon);
			cSamuraiData samurai_data = cGameManager.GetInstance().ParamManager.getSamuraiData(samurai);
			if (samurai_data.WeaponType == weapon_data.Type) {
				return weapon;
			}
			switch(samurai_data.WeaponType) {
			case eWeaponType.Sword:
				return eWeapon.Sword001;
			case eWeaponType.Axe:
				return eWeapon.Axe001;
			case eWeaponType.Spear:
				return eWeapon.Spear001;
			case eWeaponType.Bow:
				return eWeapon.Bow001;
			case eWeaponType.Gun:
				return eWeapon.Gun001;
			case eWeaponType.Staff:
				return eWeapon.Staff001;
			default:
				return eWeapon.Sword001;
			}
		}

		/// <summary>
		/// Handles a remote enemy action. m_Int2 identifies the enemy, m_Int is the action and
		/// m_Int3 is passed on to feedbackToBattleCalc. The method clears statuses, fills
		/// m_BattleCalc with actor, action and index, applies feedback, and starts the playback
		/// coroutine with the counter and return demo names when the action is countered.
		/// </summary>
		private void executePlayEnemyCommand(cBattleRemote.cCommand command)
		{
			Debug.LogInfo (eTTY.Battle, string.Format ("MultiBattle : Received [{0}]: {1}", ((eCommandAction)(command.m_Command)).ToString (), ((eEnemyAction)command.m_Int).ToString ()));

			cEnemy enemy;
			// A negative index means the enemy has no slot, and the command is ignored.
			int index = getBattlePointStatusIndexForEnemy (command.m_Int2);
			if (index < 0) {
				// 撤退したプレイヤーの分のコマンドがたまたま来た.無視.
				return;
			}

			cEnemyActionData	data = cGameManager.GetInstance().ParamManager.getEnemyActionData((eEnemyAction)command.m_Int);

			// For every action except No552, acting clears Incapacitate. When the action itself
			// adds Ban_Physical or Ban_Magic, that same status is also cleared before it is
			// reapplied.
			if (data.ID != eEnemyAction.No552) {
				clearBattleStatusEnemy(index, eBattleStatus.Incapacitate);
				switch (data.AddStatus) {
				case eBattleStatus.Ban_Physical:
					clearBattleStatusEnemy(index, eBattleStatus.Ban_Physical);
					break;
				case eBattleStatus.Ban_Magic:
					clearBattleStatusEnemy(index, eBattleStatus.Ban_Magic);
					break;
				}
			}

			enemy = m_BattleCalc.Enemy [index];
			// A downed enemy that acts is set back up in both the data and the demo.
			if(enemy != null && enemy.Down)
			{
				enemy.Down = false;
				m_BattleDemo.resetDownEnemy (index);
			}
			m_BattleCalc.ActorSide=eActorSide.Enemy;
			m_BattleCalc.EnemyActionData=data;
			m_BattleCalc.ActorIndex=index;
			feedbackToBattleCalc(command, command.m_Int3, index);
			// When the target is gone, the method returns before BlockReception, so reception
			// stays open and no coroutine runs.
			if (m_BattleCalc.TargetIndex < 0) {
				// リモートコマンドのフィードバックにより、対象がいなくなった場合、演出をスキップする.
				return;
			}

			bool bStatusConfuse = enemy != null && enemy.checkBattleStatusConfuse ();
			bool bStatusBanPhysical = enemy != null && enemy.checkBattleStatusBanPhysical ();
			bool bStatusBanMagic = enemy != null && enemy.checkBattleStatusBanMagic ();
			bool bStatusIncapacitate = enemy != null && enemy.checkBattleStatusIncapacitate ();
			// The confusion effect is shown only when the enemy is confused and not also banned or
			// incapacitated.
			if (bStatusConfuse && !bStatusBanPhysical && !bStatusBanMagic && !bStatusIncapacitate) {
				// エフェクト表示だけ
				m_BattleDemo.ConfusionEffectForEnemy (index);
			}

			string return_demo = null;
			string counter_demo = null;
			// On a counter, the targeted samurai is marked as interrupting; its intercept demo and
			// the enemy's return demo are recorded for loading.
			if (command.m_Feedback.m_Counter == true) {
				m_BattleDemo.setSamuraiInterrupt (m_BattleCalc.TargetIndex);
				counter_demo = m_BattleDemo.Samurai [m_BattleCalc.TargetIndex].InterceptDemoName;
				return_demo = m_BattleDemo.Enemy [m_BattleCalc.ActorIndex].ReturnDemoName;
			}
			BlockReception();
			cGameManager.StartCoroutine(executePlayEnemyCommand_corroutine(command, counter_demo, return_demo));
		}

		/// <summary>
		/// Plays the enemy action using bc, which is built from m_BattleCalc at the start. It
		/// reserves play with ReservePlay(bc) rather than ReservePlayAll.
		/// </summary>
		private IEnumerator executePlayEnemyCommand_corroutine(cBattleRemote.cCommand command, string counter_demo, string return_demo)
		{

			cBattleCalc bc = new cBattleCalc (m_BattleCalc);

			int damage = 0;
			int hpcalc = 0;
			// Poison damage is worked out before the wait. For example, HpCalc 500 and
			// m_AfterHPExecutor 430 give damage 70 and hpcalc 500, and HpCalc becomes 430 at once;
			// the stored pair is shown after the demo.
			if (command.m_Feedback.m_Poison == true) {
				damage = (int)(m_MultiBattlePointStatusEnemy[bc.ActorIndex].m_HpCalc - command.m_Feedback.m_AfterHPExecutor);
				hpcalc = m_MultiBattlePointStatusEnemy [bc.ActorIndex].m_HpCalc;
				m_MultiBattlePointStatusEnemy [bc.ActorIndex].m_HpCalc = command.m_Feedback.m_AfterHPExecutor;
			}
			yield return cGameManager.StartCoroutine (m_BattleDemoParallelChecker.ReservePlay (bc));

			if(checkExistCharactersInDemo(bc)) {

				// m_SkillSamurai and m_SkillID are indexed by player slot. Cut-in resources are
				// loaded for every slot with a skill and freed again after the demo.
				for (int i = 0; i < command.m_Feedback.m_SkillSamurai.Length; i++) {
					if (command.m_Feedback.m_SkillID [i] != eSamuraiSkill.None) {
						yield return cGameManager.StartCoroutine (m_MultiBattlePointStatus [i].loadSkillCutInResource (command.m_Feedback.m_SkillID [i], command.m_Feedback.m_SkillSamurai [i]));
					}
				}

				cFieldAssetCache cache = cFieldAssetCache.get();
				cEnemy enemy =bc.Enemy [bc.ActorIndex];
				// デモデータのロード
				string demoName = m_BattleDemo.getBattleDemoDecisionNameMultiEnemy ((eEnemyAction)command.m_Int, enemy.Figure, enemy.WeaponType);
				yield return cGameManager.StartCoroutine (cache.BattleDemo.loadDemoData (demoName));
				// Counter demos are loaded only for a counter; a null counter name, or a null or
				// empty return name, is skipped.
				if (command.m_Feedback.m_Counter == true) {
					if (counter_demo != null) {
						yield return cGameManager.StartCoroutine (cache.BattleDemo.loadDemoData (counter_demo));
					}
					if (return_demo != null && return_demo != string.Empty) {
						yield return cGameManager.StartCoroutine (cache.BattleDemo.loadDemoData (return_demo));
					}
				}

				// Unlike the special command path, reception reopens as soon as loading is done,
				// before the demo plays.
				m_IsBlockReception = false;

				// The enemy skill name is shown only when the action data exists and has a
				// non-empty name.
				if (m_BattleCalc.EnemyActionData != null && m_BattleCalc.EnemyActionData.Name != string.Empty) {
					UIMain.showEnemySkillActivateMulti (m_BattleCalc.EnemyActionData.Name);
				}
				// コマンド実行
				m_BattleDemo.battleDemoDecisionMultiEnemy ((eEnemyAction)command.m_Int, bc);

				while (!m_BattleDemo.battleDemoIsEnd ()) {
					yield return null;
				}

				// After the demo: action feedback, then poison display with the values captured at
				// the start, then status update.
				bc.actionFeedback ();

				if (command.m_Feedback.m_Poison == true) {
					bc.calcAndShowPoisonDamageEnemyMulti(
						damage, hpcalc ,bc.ActorIndex, false
					);
				}
				UpdateBattleStatus (false, bc, command);

				for (int i = 0; i < command.m_Feedback.m_SkillSamurai.Length; i++) {
					if (command.m_Feedback.m_SkillID [i] != eSamuraiSkill.None) {
						m_MultiBattlePointStatus [i].releaseSkillCutInResource ();
					}
				}

				m_isUpdateAttackRangeMulti = true;
			} else {
				m_IsBlockReception = false;
			}

			m_BattleDemoParallelChecker.ReleasePlay (bc);
		}

		/// <summary>
		/// Runs the skill cut-in of the status at index and waits for it to finish.
		/// </summary>
		public IEnumerator playSkillCutInMulti(int index)
		{
			cMultiBattlePointStatus	status = m_MultiBattlePointStatus[index];
			yield return cGameManager.StartCoroutine(status.playSkillcutIn (index));
		}

		/// <summary>
		/// Handles a player joining; reception stays blocked until the join coroutine reopens it.
		/// </summary>
		private void executeAddKunoichi(cBattleRemote.cCommand command)
		{
			Debug.LogInfo (eTTY.Battle, string.Format ("MultiBattle : Received [{0}]: {1}, {2}", ((eCommandAction)(command.m_Command)).ToString (), ((eKunoichi)(command.m_PlayerInfo.m_KunoichiID)).ToString (), command.m_PlayerInfo.m_UserID.ToString ()));
			BlockReception();
			cGameManager.StartCoroutine(executeAddKunoichi_coroutine(command.m_PlayerInfo, true, true));
		}

		/// <summary>
		/// Seats a joining player. If the UserID already has a used slot, or no slot is free, the
		/// method only reopens reception, whatever isAcceptReception says. Otherwise it fills the
		/// first free slot and loads the actor and thumbnail. isAcceptReception controls the
		/// ReservePlayAll/ReleasePlayAll pair and the final AcceptReception; showCutIn controls the
		/// join cut-in.
		/// </summary>
		private IEnumerator executeAddKunoichi_coroutine(cBattleRemote.cCommand.cPlayerInfo info, bool isAcceptReception, bool showCutIn)
		{
			int point = 0;
			for (int i = 0; i < m_MultiBattlePointStatus.Length; i++) {
				if (!m_MultiBattlePointStatus[i].m_IsUsed) {
					continue;
				}
				if (m_MultiBattlePointStatus [i].m_UserID == info.m_UserID) {
					// 自分自身のログインだった場合、侍魂召喚演出を再生不要.
					AcceptReception();
					yield break;
				}
			}
			bool exist = false;
			for (int i = 0; i < m_MultiBattlePointStatus.Length; i++)
			{
				if (!m_MultiBattlePointStatus [i].m_IsUsed) {
					point = i;
					exist = true;
					break;
				}
			}
			if(!exist) {
				AcceptReception();
				yield break;
			}
			if(isAcceptReception) {
				yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());
			}
			// Display HP and calculated HP both start at the HP sent by the server.
			m_MultiBattlePointStatus[point].m_IsUsed = true;
			m_MultiBattlePointStatus[point].m_UserID = info.m_UserID;
			m_MultiBattlePointStatus[point].m_Kunoichi = info.m_KunoichiID;
			m_MultiBattlePointStatus[point].m_HpDisp = info.m_HP;
			m_MultiBattlePointStatus[point].m_HpCalc = info.m_HP;
			m_MultiBattlePointStatus[point].m_HpMax = info.m_HPMax;
			m_MultiBattlePointStatus[point].m_IsDown = false;
			m_MultiBattlePointStatus[point].m_TotalPower = info.m_TotalPower;

			cKunoichi	kunoichi = new cKunoichi (m_GameParamManager.getKunoichiData(info.m_KunoichiID));
			cPrefabControllerBattleUIOrderItem order_item = m_UIMain.GetSamuraiTeamOrder(point);
			kunoichi.BattleStatusMulti = info.m_BattleStatus;
			m_MultiBattlePointStatus[point].m_Status = info.m_BattleStatus;
			order_item.SetKunoichi (kunoichi, info.m_HP, info.m_HPMax, m_MultiBattlePointStatus[point].m_Status);
			order_item.setKunoichiName (info.m_Name);
			order_item.Shade = false;
			// Only slot 0 shows and updates the chakra display.
			if (point == 0) {
				order_item.showChakraMulti ();
				order_item.updateChakraKunoichi ();
			}

			// Load_KunoichiActorCommon below takes these shadow and target bundles, so both must
			// have finished loading.
			while(m_ShadowABMulti.IsLoading) {
				yield return null;
			}
			while(m_TargetABMulti.IsLoading) {
				yield return null;
			}

			ArrayList	corList = new ArrayList();

			string node_name = m_BattleDemo.getSamuraiNodeName (point);
			cKunoichiData data = m_GameParamManager.getKunoichiData(info.m_KunoichiID);
			eWeapon weapon = eWeapon.None;
			// The actor load and the thumbnail atlas load are pooled and run side by side until
			// both are done.
			cCoroutine.Pool (Load_KunoichiActorCommon (m_ShadowABMulti, m_TargetABMulti, null, info.m_KunoichiID, weapon, node_name, "Battle.cMbActorControllerCommonSamurai"), corList);
			cCoroutine.Pool (m_UIMain.loadKunoichiThumbAtlas (data), corList);

			while(cCoroutine.Run(corList)) {
				yield return null;
			}

			// The loaded actor is read from m_ActorKunoichiTemporary. If it is not a
			// cMbActorControllerCommonSamurai, the slot in Samurai receives null.
			cMbActorControllerCommonSamurai actor = m_ActorKunoichiTemporary as cMbActorControllerCommonSamurai;
			if (actor != null) {
				actor.InterceptDemoName = "KunoichiInterceptHit001";
				actor.IndexBattleMain = point;
				actor.OnDemoShowWeaponR ();
				actor.OnDemoShowWeaponL ();
			}
			m_BattleDemo.Samurai[point] = actor;
			// The aura is rechecked now that this slot is used and its actor exists.
			setAura ();

			m_BattlePoint.SetSamuraiEntireCameraPosition (m_BattleDemo.getSamuraiNodeIndex(point), kunoichi.Scale, 0f);
			// Waits for the order items to be set up and for any cut-in still running on this slot
			// before the item is shown.
			while(!m_UIMain.isInitializedOrderItem()) {
				yield return null;
			}
			while(m_UIMain.isExistKunoichiCutIn(point)) {
				yield return null;
			}
			order_item.SetSafeActive (true);
			order_item.Show (0f);
			if (showCutIn == true) {
				yield return cGameManager.StartCoroutine (m_UIMain.AddKunoichiCutIn (point, kunoichi, order_item.Object.transform));
			}
			if(isAcceptReception) {
				AcceptReception();
				m_BattleDemoParallelChecker.ReleasePlayAll();
			}
		}

		// 対象にオーラをつける
		private void setAura()
		{
			// Gives the aura to the used slot with the highest m_TotalPower. The comparison is
			// strict, so ties keep the lower index, and index 0 is kept if no slot beats 0.
			// Example: powers 1200, 1500, 1500 in slots 1 to 3 select slot 2. The aura moves only
			// when the winner changes.
			int maxIndex = 0;
			int maxPower = 0;
			for (int i = 0; i < m_MultiBattlePointStatus.Length; i++) {
				if (!m_MultiBattlePointStatus [i].m_IsUsed) {
					continue;
				}
				if (maxPower < m_MultiBattlePointStatus [i].m_TotalPower) {
					maxIndex = i;
					maxPower = m_MultiBattlePointStatus [i].m_TotalPower;
				}
			}
			if (maxIndex == m_AuraIndex) {
				return;
			}
			// オーラを消す.
			if(0 <= m_AuraIndex) {
				cMbActorControllerCommonSamurai	actor = m_BattleDemo.Samurai [m_AuraIndex];
				if (actor != null) {
					actor.destroyAuraEffect ();
				}
			}

			// オーラをつける.
			if(0 <= maxIndex) {
				cMbActorControllerCommonSamurai	actor = m_BattleDemo.Samurai [maxIndex];
				if (actor != null) {
					actor.SetAuraEffect (true);
				}
			}

			m_AuraIndex = maxIndex;
		}

		/// <summary>
		/// Handles a player leaving; m_Int2 holds that player's UserID.
		/// </summary>
		private void executeDeleteKunoichi(cBattleRemote.cCommand command)
		{
			Debug.LogInfo (eTTY.Battle, string.Format ("MultiBattle : Received [{0}]: {1}", ((eCommandAction)(command.m_Command)).ToString (), command.m_Int2.ToString ()));
			BlockReception();
			cGameManager.StartCoroutine(executeDeleteKunoichi_coroutine(command));
		}

		/// <summary>
		/// Searches slots from 1 upward, so slot 0 is never removed. For the first used slot with a
		/// matching UserID, it destroys the actor, frees the slot, recomputes the aura, hides the
		/// order item and plays the leave cut-in (null kunoichi), then stops. isBlock controls
		/// reservation and reception.
		/// </summary>
		private IEnumerator executeDeleteKunoichi_coroutine(cBattleRemote.cCommand command, bool isBlock = true)
		{
			if(isBlock) {
				yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());
			}
			for(int i=1; i<m_MultiBattlePointStatus.Length; i++) {
				if (!m_MultiBattlePointStatus [i].m_IsUsed) {
					continue;
				}
				if (m_MultiBattlePointStatus [i].m_UserID != command.m_Int2) {
					continue;
				}
				if (m_BattleDemo.Samurai [i] != null) {
					GameObject.Destroy (m_BattleDemo.Samurai [i].gameObject);
				}
				m_BattleDemo.Samurai [i] = null;
				m_MultiBattlePointStatus [i].m_IsUsed = false;
				setAura ();
				while (m_UIMain.isExistKunoichiCutIn (i)) {
					yield return null;
				}
				cPrefabControllerBattleUIOrderItem order_item = m_UIMain.GetSamuraiTeamOrder (i);
				order_item.Hide ();
				yield return cGameManager.StartCoroutine (m_UIMain.AddKunoichiCutIn (i, null, order_item.Object.transform));
				break;
			}
			if(isBlock) {
				m_BattleDemoParallelChecker.ReleasePlayAll();
				AcceptReception();
			}
		}

		private void executeChangeTarget(cBattleRemote.cCommand command)
		{
			Debug.Log (eTTY.Battle, string.Format ("MultiBattle : Received [{0}]: {1}", ((eCommandAction)(command.m_Command)).ToString (), command.m_Int.ToString () ));

			// Moves the target mark to the index in command.m_Int.
			m_UIMain.changeIndexTargetMark (command.m_Int);
		}

		private void executeShowContinue(cBattleRemote.cCommand command)
		{
			Debug.LogInfo (eTTY.Battle, string.Format (DBG_LOG_COMMAND_RECEIVED_HEADER, ((eCommandAction)(command.m_Command)).ToString ()));
			cGameManager.StartCoroutine(executeShowContinue_coroutine());
		}

		/// <summary>
		/// Shows the continue choice after the player at slot 0 goes down. m_isShowContinueMulti
		/// prevents a second run and is cleared at the end. Reserving and releasing at once waits
		/// for running demos to finish. An open retreat dialog is closed, and its coroutine is
		/// waited on, before the downed state is shown.
		/// </summary>
		private IEnumerator executeShowContinue_coroutine()
		{
			if(m_isShowContinueMulti) {
				yield break;
			}
			m_isShowContinueMulti = true;

			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());
			m_BattleDemoParallelChecker.ReleasePlayAll();

			// 終了しかけの侍魂巻物詳細をすぐ閉じる.
			m_UIMain.requestCloseKunoichiDetailMulti();
			while (m_UIMain.isExistKunoichiDetailMulti())
			{
				yield return null;
			}

			if(m_isShowEscapeMulti) {
				yield return cGameManager.StartCoroutine(m_UIMain.CloseDialog ());
				while (m_isShowEscapeMulti)
				{
					yield return null;
				}
			}

			m_MultiBattlePointStatus[0].m_Status.Clear ();
			m_BattleDemo.resetDownSamurai (0);
			m_BattleDemo.DownSamurai (0);

			// Continues left = items owned minus continues used; for example, 3 and 1 give 2, so
			// the dialog is offered unless the player retired. If the manager or field data is
			// missing, the count stays 0 and the player gives up.
			int			continueItemCount = 0;
			cGameManager	gm = cGameManager.GetInstance();
			if(gm != null) {
				cGameParamManager	pm = gm.ParamManager;
				if(pm.MultiplayFieldData != null) {
					continueItemCount = m_Player.MultiPlayContinueItem - pm.MultiplayFieldData.ContinueCount;
				}
			}

			if(continueItemCount > 0 && !m_RetireMulti) {
				// 継続ボタン押し忘れ問題対応.
				yield return cGameManager.StartCoroutine(executeShowContinue_coroutineUI());
			} else {
				sendContinueReturn(eUpdateContinueReturn.GiveUp);
				// In the give-up path the demo player is reserved and not released here, which
				// holds it through the exit that follows.
				yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());
				m_ResultStatus = eBattleResult.Lose;
			}
			m_BattleDemo.resetDownSamurai (0);
			// A loss logs out, exits the battle and keeps reception blocked. Otherwise slot 0 is
			// revived with full HP, continue MP and an updated chakra display, and the continue is
			// counted.
			if(m_ResultStatus == eBattleResult.Lose){
				if (m_MultiplayController != null) {
					m_MultiplayController.logout();
				}
				ExitMultiBattle();
				BlockReception();
			}
			else{
				m_BattleDemo.resetToIdle (0);
				m_MultiBattlePointStatus[0].m_HpCalc = m_MultiBattlePointStatus[0].m_HpMax;
				m_MultiBattlePointStatus[0].m_IsDown = false;
				int hpMax = m_MultiBattlePointStatus[0].m_HpDisp - m_MultiBattlePointStatus[0].m_HpMax;
				updateUIHPKunoichiMulti (0, hpMax);
				m_Player.Deck.addContinueMp ();
				cPrefabControllerBattleUIOrderItem orderItem = m_UIMain.GetSamuraiTeamOrder (0);
				orderItem.updateChakraKunoichi ();
				if(gm != null) {
					cGameParamManager	pm = gm.ParamManager;
					if(pm.MultiplayFieldData != null) {
						pm.MultiplayFieldData.AddContinue();
					}
				}
				cancelReservedCommand();
			}
			m_isShowContinueMulti = false;
		}

		/// <summary>
		/// Runs the continue dialog. Continue sets the state to MWaitReception and tells the
		/// server; give up tells the server, reserves the demo player and marks a loss. Either way
		/// the dialog is destroyed only after it stops playing.
		/// </summary>
		private IEnumerator		executeShowContinue_coroutineUI()
		{
			cPrefabControllerCommonUIContinueMulti	UIContinue;

			UIContinue = new cPrefabControllerCommonUIContinueMulti (this);
			yield return cGameManager.StartCoroutine(UIContinue.create (true));
			yield return cGameManager.StartCoroutine (UIContinue.execute ());
			if (UIContinue.Result) {
				// 継続するでフィールドに戻る.
				m_MainState = eMainState.MWaitReception;
				sendContinueReturn (eUpdateContinueReturn.Continue);
			} else {
				// サーバーにあきらめたことを伝える.
				sendContinueReturn (eUpdateContinueReturn.GiveUp);
				yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());
				m_ResultStatus = eBattleResult.Lose;
			}
			while (UIContinue.IsPlaying) {
				yield return null;
			}
			if (UIContinue != null) {
				UIContinue.Destroy (true);
				UIContinue = null;
			}
		}

		/// <summary>
		/// Ignored while the continue dialog is up. The main state is chosen right after the
		/// coroutine starts: End when the battle is exiting, MWaitReception when reception is open,
		/// otherwise unchanged.
		/// </summary>
		private void executeShowRetreat()
		{
			if(m_isShowContinueMulti) {
				return;
			}
			cGameManager.StartCoroutine(executeShowRetreat_coroutine());
			if(m_IsExitMultiBattle) {
				m_MainState = eMainState.End;
			} else if(!m_IsBlockReception) {
				m_MainState = eMainState.MWaitReception;
			}
		}

		private IEnumerator executeShowRetreat_coroutine()
		{
			// m_isShowEscapeMulti stays set while the dialog is open; the continue and exit
			// handlers close the dialog and wait on this flag.
			m_isShowEscapeMulti = true;
			while (m_UIMain.IsShowDialog())
			{
				yield return null;
			}
			// Only a yes answer sends the escape and hides the command, target and enemy UI; no
			// sends nothing.
			if (m_UIMain.CheckYesNoFlag())
			{//  はい
				sendEscapeReturn(true);
				m_UIMain.ShowCommand(false, false);
				m_UIMain.HideTarget(m_BattleDemo);
				DisplayEnemyStatus(false);
			}
			m_isShowEscapeMulti = false;
		}

		private void executeExitBattle(cBattleRemote.cCommand command)
		{
			Debug.LogInfo (eTTY.Battle, string.Format ("MultiBattle : Received [{0}]: {1}", ((eCommandAction)(command.m_Command)).ToString (), ((eBattleResult)command.m_Int).ToString ()));
			BlockReception();
			cGameManager.StartCoroutine(executeExitBattle_coroutine(command));
		}

		/// <summary>
		/// Ends the battle: it logs out first, waits for any continue dialog, waits 0.5 s via wait,
		/// then reserves the demo player. It closes the detail window and any retreat dialog, sets
		/// the result from m_Int, computes rewards when a reward list is present and exits.
		/// Reception is not reopened.
		/// </summary>
		private IEnumerator executeExitBattle_coroutine(cBattleRemote.cCommand command)
		{

			if (m_MultiplayController != null) {
				m_MultiplayController.logout ();
			}
			while(m_isShowContinueMulti) {
				yield return null;
			}
			// 巻物で侍を出してるときに相手が降参する対応
			while(wait(0.5f)) {
				yield return null;
			}
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());

			// 終了しかけの侍魂巻物詳細をすぐ閉じる.
			m_UIMain.requestCloseKunoichiDetailMulti();
			while (m_UIMain.isExistKunoichiDetailMulti())
			{
				yield return null;
			}

			if(m_isShowEscapeMulti) {
				yield return cGameManager.StartCoroutine(m_UIMain.CloseDialog ());
				while (m_isShowEscapeMulti)
				{
					yield return null;
				}
			}

			m_ResultStatus = (eBattleResult)command.m_Int;
			if(command.m_RewardList != null)
			{
				m_BattleResult.CalcBattleRewardMulti(command.m_RewardList);
			}
			ExitMultiBattle();
			m_BattleDemoParallelChecker.ReleasePlayAll();
		}

		private void executeIdle(cBattleRemote.cCommand command)
		{
			Debug.LogInfo (eTTY.Battle, string.Format ("MultiBattle : Received [{0}]: {1}", ((eCommandAction)(command.m_Command)).ToString (), ((eBattleResult)command.m_Int).ToString ()));
			BlockReception();
			cGameManager.StartCoroutine(executeIdle_coroutine(command));
		}

		/// <summary>
		/// Holds the battle for command.m_Float seconds. Reserving comes first, one frame is
		/// skipped, and frame times are then summed; 2.0 s at 60 fps is about 120 frames.
		/// Afterwards play is released and reception reopened.
		/// </summary>
		private IEnumerator executeIdle_coroutine(cBattleRemote.cCommand command)
		{
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());
			yield return null;
			float time = 0;
			while(time < command.m_Float) {
				time += Time.deltaTime;
				yield return null;
			}
			m_BattleDemoParallelChecker.ReleasePlayAll();
			AcceptReception();
		}
	}
}
