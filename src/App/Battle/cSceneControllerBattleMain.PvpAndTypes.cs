/*
 * Loads the player and rival samurai actors for a PvP battle, fills the eight-slot turn order
 * display, and prepares the presentation for each action, including skill effects and cut-ins.
 * Both loading coroutines idle each frame until m_PvpMain is set, then walk four deck slots each,
 * skipping empty ones. Skill effect requests are built from the current m_PopItem, expanded along
 * each skill's Chain and grouped under shared key names in m_BattleCalc.BattleEffectBuffer. The
 * buffer is played only after every request for that pass has been added. The file also holds
 * per-slot status holders and the state enums that the battle's state machines switch on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.ThreeD;
using Samurai.App.Common;
using Samurai.App.Battle;
using Samurai.App.Field;
using System;


namespace Samurai.App.Battle
{
	public partial class cSceneControllerBattleMain : aSceneController {

		#region バトルメイン
		//==========================//
		// バトルメイン
		//==========================//

		#region ロード
		//==========================//
		// ロード
		//==========================//
		private System.Collections.IEnumerator Load_PvpSamuraiActor( cAssetBundle shadow_ab, cAssetBundle target_ab,cFieldAssetCache cache )
		{
			//複数アクター作成用Loader
			cSamuraiResourceLoader samuraiLoader = new cSamuraiResourceLoader(this, eLayer.Action3D);
			// The loader is created first, but nothing is read until m_PvpMain is assigned,
			// because the deck below comes from it; the coroutine yields one frame per check until
			// then.
			while ( m_PvpMain == null )
			{
				yield return null;
			}
			// 侍たち読み込み
			Samurai.App.Common.cPvpDeck deck = m_PvpMain.PlayerDeck;
			// Four fixed deck slots; a null slot is skipped, so m_BattleDemo.Samurai[i] and
			// m_LookatDummyObject[i] keep whatever they held for that index.
			for ( int i = 0; i < 4; ++i )
			{
				float scale = 1.0f;
				float uki = 0.2f;
				Samurai.App.Common.cSamurai crSamurai = deck.getSamurai(i);
				if ( crSamurai != null )
				{
					// Clears leftover battle status and the Getaway flag so the samurai starts
					// this battle without state carried over from earlier play.
					crSamurai.ClearBattleStatus(false, true);
					crSamurai.Getaway = false;
					scale = crSamurai.Scale;
					uki = crSamurai.Uki;
					
					//ロード
					ArrayList corList = new ArrayList();
					// The load is pooled into a local list and stepped once per frame through
					// cCoroutine.Run until it reports done; getLastLoadSamuraiActor reads the
					// actor this load produced, so the loop has to finish first.
					cCoroutine.Pool(samuraiLoader.Load(crSamurai,i,cache,1.0f), corList);
					while(cCoroutine.Run(corList))
					{
						yield return null;
					}
					
					//アクター作成
					cMbActorControllerCommonSamurai actor = samuraiLoader.getLastLoadSamuraiActor();
					//影&標的作成
					actor.createShadow(shadow_ab);
					actor.createTarget(target_ab);
					
					// The same intercept-hit demo name is assigned to every samurai on both sides.
					actor.InterceptDemoName = "SamuraiInterceptHit001";

					//バトルポイントに配置
					Samurai.ThreeD.cMbBattlePointNode Node = m_BattlePoint.GetTargetNode( m_BattleDemo.getPvpSamuraiNodeName(deck, i) );
					Node.AttachActor(actor);
					
					// Start position and rotation are copied from the node after the actor is
					// attached, giving the pose later movement can return to.
					actor.StartPosition = Node.transform.position;
					actor.StartRotation = Node.transform.rotation;
					// uki is the samurai's own value here, because the 0.2 default is overwritten
					// before any use.
					actor.SetLocalHeight(uki);
					//外観セット
					actor.AttachAppearanceComponent();
					// Rim light and outline come from the quest environment, so both sides get the
					// same lighting parameters.
					actor.setRimLightParam( m_BattleEnvironment.QuestEnvironment.RimColor, m_BattleEnvironment.QuestEnvironment.RimPower);
					actor.setOutlineParam( m_BattleEnvironment.QuestEnvironment.OutlineColor, m_BattleEnvironment.QuestEnvironment.OutlinePower);
					//本人判定用
					actor.IndexBattleMain = i;
					
					//一応、死亡判定でモーション制御
					if ( crSamurai.IsDead )
					{
						// A samurai already dead when loaded is put straight into its dead motion
						// instead of standing in the idle pose.
						actor.Dead(false);
					}
					
					//使うので保存
					m_BattleDemo.Samurai[i] = actor;
					
					//カメラ関係もここでセットしちゃう 
					m_BattlePoint.SetSamuraiEntireCameraPosition( m_BattleDemo.getPvpSamuraiNodeIndex(deck, i), scale, uki);

					//注視点用ダミー作成
					m_LookatDummyObject[i] = this.createLookatDummyObject(Node, actor);
				}
			}
			
			//おしまい
			samuraiLoader.Release();
			// The loader is released only after all four slots are processed, since one loader
			// serves every load in the loop.
			samuraiLoader = null;
		}

		/// <summary>
		/// Same flow as the player loader, but actors go to m_BattleDemo.RivalSamurai, the node
		/// name is built differently, and no camera position or look-at dummy is set.
		/// </summary>
		private System.Collections.IEnumerator Load_PvpRivalSamuraiActor(cAssetBundle shadow_ab, cAssetBundle target_ab, cFieldAssetCache cache)
		{
			//複数アクター作成用Loader
			cSamuraiResourceLoader samuraiLoader = new cSamuraiResourceLoader(this, eLayer.Action3D);
			while (m_PvpMain == null)
			{
				yield return null;
			}
			// The rival deck replaces PlayerDeck; everything else depends on the same m_PvpMain
			// wait.
			Samurai.App.Common.cPvpDeck deck = m_PvpMain.RivalDeck;;
			
			// 侍たち読み込み
			for (int i = 0; i < 4; ++i)
			{
				float uki = 0.2f;
				Samurai.App.Common.cSamurai crSamurai = deck.getSamurai(i);
				if (crSamurai != null)
				{
					crSamurai.ClearBattleStatus(false, true);
					crSamurai.Getaway = false;
					uki = crSamurai.Uki;
					
					//ロード
					ArrayList corList = new ArrayList();
					cCoroutine.Pool(samuraiLoader.Load(crSamurai,i, cache,1.0f), corList);
					while(cCoroutine.Run(corList))
					{
						yield return null;
					}
					
					//アクター作成
					cMbActorControllerCommonSamurai actor = samuraiLoader.getLastLoadSamuraiActor();
					//影&標的作成
					actor.createShadow(shadow_ab);
					actor.createTarget(target_ab);
					
					actor.InterceptDemoName = "SamuraiInterceptHit001";

					//バトルポイントに配置
					Samurai.ThreeD.cMbBattlePointNode Node = m_BattlePoint.GetTargetNode("Enemy0/Samurai"+m_BattleDemo.getPvpSamuraiNodeIndex(deck, i));
					Node.AttachActor(actor);
					
					actor.StartPosition = Node.transform.position;
					actor.StartRotation = Node.transform.rotation;
					actor.SetLocalHeight(uki);
					//外観セット
					actor.AttachAppearanceComponent();
					actor.setRimLightParam( m_BattleEnvironment.QuestEnvironment.RimColor, m_BattleEnvironment.QuestEnvironment.RimPower);
					actor.setOutlineParam( m_BattleEnvironment.QuestEnvironment.OutlineColor, m_BattleEnvironment.QuestEnvironment.OutlinePower);
					//本人判定用
					actor.IndexBattleMain = i;
					
					//一応、死亡判定でモーション制御
					if ( crSamurai.IsDead )
					{
						actor.Dead(false);
					}
					
					//使うので保存
					m_BattleDemo.RivalSamurai[i] = actor;
				}
			}
			
			//おしまい
			samuraiLoader.Release();
			// The loader is released once all four rival slots are done.
			samuraiLoader = null;
		}

		#endregion

		#region 全体UI部分。キャラクター順、演出
		//==========================//
		// 全体UI部分。キャラクター順、演出
		//==========================//
		#region OrderItem

		/// <summary>
		/// バトル用順番表示をセットする
		/// </summary>
		void SetOrderItemForPvp()
		{
			// Slots 0 to 3 show the player deck and slots 4 to 7 show the rival deck at index i -
			// 4; for example, slot 6 shows rival samurai 2 with Order 2, so both halves carry
			// orders 0 to 3.
			for (int i = 0; i < 8; ++i)
			{
				cPrefabControllerBattleUIOrderItem item = null;
				item = m_UIMain.GetSamuraiOrderPvp(i);
				// A missing UI slot or an empty deck slot leaves that item as it was.
				if (item != null)
				{
					if (i < 4)
					{
						Samurai.App.Common.cSamurai member = m_PvpMain.PlayerDeck.getSamurai(i);
						if (member != null)
						{
							item.SetSamurai(member);
							item.Order = i;
							item.SetElement(member.Element);
						}
					}
					else
					{
						int index = i - 4;
						Samurai.App.Common.cSamurai member = m_PvpMain.RivalDeck.getSamurai(index);
						if (member != null)
						{
							item.SetSamurai(member);
							item.Order = index;
							item.SetElement(member.Element);
						}
					}
				}
			}
			
			// The display is refreshed once, after every slot has been filled.
			this.updateOrderItemPvp();
		}

		/// <summary>
		/// バトル用順番表示を更新する
		/// </summary>
		void updateOrderItemPvp()
		{
			// The refresh is done entirely by the UI controller.
			m_UIMain.updateOrderItemPvp();
		}

		#endregion

		//演出リクエスト処理
		void preprocessPlayDemoPvp()
		{
			//完全ステルス扱い事前処理
			if ( m_BattleCalc.ActorSide == eActorSide.Enemy )
			{
				// When the rival acts, typical attacks reveal the whole player side and hide the
				// PvP UI; magic, heal, buff, debuff and Physical2 reveal the player side only for
				// EnemySingle or EnemyAll, and other ranges or icons change nothing.
				switch( m_BattleCalc.CommandActionData.Icon )
				{
				case eCommandActionIcon.Typical:
				case eCommandActionIcon.Typical2:
					showPlayerSideAll();
					m_UIMain.HidePVP();
					break;
				case eCommandActionIcon.Magic:
				case eCommandActionIcon.Heal:
				case eCommandActionIcon.Positive:
				case eCommandActionIcon.Negative:
				case eCommandActionIcon.Physical2:
					switch( m_BattleCalc.CommandActionData.Range )
					{
					case eAttackRange.EnemySingle:
						showPlayerSideAll();
						break;
					case eAttackRange.EnemyAll:
						showPlayerSideAll();
						break;
					}
					break;
				}
			}
			else
			{
				// When the player acts, typical attacks only hide the PvP UI; any other icon
				// reveals the player side only when its range is PartyAll.
				switch( m_BattleCalc.CommandActionData.Icon )
				{
				case eCommandActionIcon.Typical:
				case eCommandActionIcon.Typical2:
					m_UIMain.HidePVP();
					break;
				default:
					switch( m_BattleCalc.CommandActionData.Range )
					{
					case eAttackRange.PartyAll:
						showPlayerSideAll();
						break;
					}
					break;
				}
			}
			
			// ActorIndex is used both for the deck lookup and for the actor array of the acting
			// side, so the two must stay indexed alike.
			int index = m_BattleCalc.ActorIndex;
			
			if ( m_BattleCalc.ActorSide == eActorSide.Enemy )
			{
				// The confusion check and the fury check below run independently, so a samurai in
				// both states shows both effects.
				if ( m_PvpMain.RivalDeck.getSamurai(index).checkBattleStatusConfuse() )
				{
					m_BattleDemo.RivalSamurai[index].DisplayConfusionEffect();
				}
			}
			else
			{
				if ( m_PvpMain.PlayerDeck.getSamurai(index).checkBattleStatusConfuse() )
				{
					m_BattleDemo.Samurai[index].DisplayConfusionEffect();
				}
			}
			
			if ( m_BattleCalc.ActorSide == eActorSide.Enemy )
			{
				if ( m_PvpMain.RivalDeck.getSamurai(index).checkBattleStatusAngry() )
				{
					m_BattleDemo.RivalSamurai[index].DisplayFuryEffect();
				}
			}
			else
			{
				if ( m_PvpMain.PlayerDeck.getSamurai(index).checkBattleStatusAngry() )
				{
					m_BattleDemo.Samurai[index].DisplayFuryEffect();
				}
			}


			//技版の演出を挟む
			m_PvpCommandCutIn = true;
			// Only skills whose Timing is CheckStatus produce effects in this pass.
			Samurai.App.Common.eSkillTiming[] timing = { eSkillTiming.CheckStatus };
			requestSkillEffectPvp(timing);
		}

		/// バトル開始演出
		void battleStartCutinPvp()
		{
			m_UIMain.ShowBattleStart();
			this.playSamuraiVoiceRandom(Constants.SAMURAI_VOICE_START );
			SoundManager.PlaySE("se433", false, string.Empty, string.Empty);
		}

		/// <summary>
		/// If m_PopItem is null, nothing is requested and the effect buffer is not played.
		/// </summary>
		void requestSkillEffectPvp(Samurai.App.Common.eSkillTiming[] timing)
		{
			//演出エフェクト用に、処理しなかったリストも先に検索、実行しておく
			int key_count = 0;
			if ( m_PopItem != null )
			{
				if ( m_PopItem.ActorCondition != null )
				{
					// In this loop the counter advances for every list entry, None included, so
					// keys follow list positions.
					foreach ( eSamuraiSkill skill in m_PopItem.ActorCondition.SamuraiSkillList )
					{
						if ( skill != eSamuraiSkill.None )
						{
							Samurai.App.Common.cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
							//チェインで重複で処理するは不具合の元。処理タイミングがあれば当たりかどうかは見ない
							foreach ( eSkillTiming cr_timing in timing )
							{
								// The break stops at the first matching timing, so a skill is
								// requested at most once per pass even if the timing array repeats
								// a value.
								if ( data.Timing == cr_timing )
								{
									//スキル演出
									RequestSamuraiSkillEffectPvP(key_count, m_PopItem.ActorIndex , m_PopItem.TargetIndex , data, m_PopItem.ActorSide == eActorSide.Player);
									break;
								}
							}
						}
						key_count++;
					}
				}

				// Player-side conditions: the condition slot becomes the actor index and the side
				// is always player.
				for ( int cond_index = 0; cond_index < 4; ++cond_index )
				{
					cSamuraiActionCondition cr_cond = m_PopItem.PlayerCondition[cond_index];
					// An empty condition slot is skipped without touching key_count.
					if ( cr_cond == null ) continue;
					foreach ( eSamuraiSkill skill in cr_cond.SamuraiSkillList )
					{
						if ( skill != eSamuraiSkill.None )
						{
							Samurai.App.Common.cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
							foreach ( eSkillTiming cr_timing in timing )
							{
								if ( data.Timing == cr_timing )
								{
									//スキル演出
									RequestSamuraiSkillEffectPvP(key_count, cond_index , m_PopItem.TargetIndex, data, true);
									break;
								}
							}
							// Here the counter advances only for non-None skills, unlike the actor
							// loop above.
							key_count++;
						}
					}
				}

				// Rival-side conditions mirror the player pass with the side fixed to rival.
				for ( int cond_index = 0; cond_index < 4; ++cond_index )
				{
					cSamuraiActionCondition cr_cond = m_PopItem.RivalCondition[cond_index];
					if ( cr_cond == null ) continue;
					foreach ( eSamuraiSkill skill in cr_cond.SamuraiSkillList )
					{
						if ( skill != eSamuraiSkill.None )
						{
							Samurai.App.Common.cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
							foreach ( eSkillTiming cr_timing in timing )
							{
								if ( data.Timing == cr_timing )
								{
									//スキル演出
									RequestSamuraiSkillEffectPvP(key_count, cond_index , m_PopItem.TargetIndex , data, false);
									break;
								}
							}
							// The counter advances only for non-None skills, as in the player
							// pass.
							key_count++;
						}
					}
				}

				//介入側
				foreach ( cPvpSupportSkillQueue cr_supportQueue in m_PopItem.PvpSupportSkillQueueList )
				{
					// Support entries keep the acting samurai and target from m_PopItem but name
					// the supporting samurai as the one the cut-in shows; the counter is not
					// advanced here.
					Samurai.App.Common.cSamuraiSkillData data = ParamManager.getSamuraiSkillData(cr_supportQueue.SamuraiSkill);
					foreach ( eSkillTiming cr_timing in timing )
					{
						//介入の場合は、対象が敵かどうか、という部分は見ない！
						if ( data.Timing == cr_timing	)
						{
							// The overload taking the support actor is used so the shooter comes
							// from the support entry rather than from the action's actor.
							RequestSamuraiSkillEffectPvP(key_count, m_PopItem.ActorIndex , m_PopItem.TargetIndex, data, m_PopItem.ActorSide == eActorSide.Player, cr_supportQueue.ActorIndex, cr_supportQueue.ActorSide == eActorSide.Player);
						}
					}
				}

				// バッファ内に積まれたスキル演出・リストを表示
				playEffectBufferAll();
			}
		}
		
		//勝敗に応じて最後に行動した侍の勝利ボイスを再生する
		void playJudgeVoicePvp()
		{
			// DstInfo.Victory chooses whose last acting samurai speaks; both branches play the
			// victory voice.
			if ( m_PvpMain.DstInfo.Victory )
			{
				playSamuraiVoice( Constants.SAMURAI_VOICE_VICTORY, m_LastSamuraiPlayerPvp );
			}
			else
			{
				playSamuraiVoice( Constants.SAMURAI_VOICE_VICTORY, m_LastSamuraiRivalPvp );
			}
		}

		#region ステータスの更新(演出処理)
		//==========================//
		// ステータスの更新(演出処理)
		//==========================//
		void FastForwardPvp()
		{
			// The UI's fast-forward mode is compared each call, and applyFFMode runs only when it
			// differs from m_BattleDemo.FF, so an unchanged mode is not reapplied.
			if ( m_UIMain.FastForwardModePvp() != m_BattleDemo.FF )
			{
				m_BattleDemo.FF = m_UIMain.FastForwardModePvp();
				this.applyFFMode();
			}
		}
		#endregion

		#endregion

		#region 演出(カットイン)リクエスト、スキル表示物制御
		//==========================//
		// 演出(カットイン)リクエスト、スキル表示物制御
		//==========================//
		#region 演出(カットイン)リクエスト

		/// <summary>
		/// カットインをリクエストする
		/// </summary>
		/// <param name="effect_key">カットインのキー</param>
		/// <param name="actor_index">アクター(味方)</param>
		/// <param name="target_index">ターゲット(敵)</param>
		/// <param name="data">侍スキルデータ</param>
		/// <param name="isPlayerActor">プレイヤーか</param>
		void RequestSamuraiSkillEffectPvP(int effect_key, int actor_index, int target_index, Samurai.App.Common.cSamuraiSkillData data, bool isPlayerActor)
		{
			// Requests the given skill, then follows Chain: a positive Chain is the ID of the next
			// skill, requested with the same key and indices. For example, A with Chain B and B
			// with Chain 0 gives two unit requests under one key.
			Samurai.App.Common.cSamuraiSkillData skillData = data;

			// 配列に順番に登録する
			do
			{
				RequestSamuraiSkillEffectPvPUnit(effect_key, actor_index, target_index, skillData, isPlayerActor);
				if (skillData.Chain > 0)
				{
					// The chained ID is looked up as a new skill, so each link uses its own range
					// and status.
					skillData = (cSamuraiSkillData)ParamManager.getSamuraiSkillData((eSamuraiSkill)skillData.Chain);
				}
				else
				{
					skillData = null;
				}
			} while (skillData != null);
		}
		
		/// <summary>
		/// カットインをリクエストする
		/// </summary>
		/// <param name="effect_key">カットインのキー</param>
		/// <param name="actor_index">アクター(味方)</param>
		/// <param name="target_index">ターゲット(敵)</param>
		/// <param name="data">侍スキルデータ</param>
		/// <param name="isPlayerActor">プレイヤーか</param>
		void RequestSamuraiSkillEffectPvPUnit(int effect_key, int actor_index, int target_index, Samurai.App.Common.cSamuraiSkillData data, bool isPlayerActor)
		{
			// One key name is shared by the hit effects, outside effects and cut-in of this
			// request, which groups them in the buffer.
			string key_name = "RequestSamuraiSkillEffectPvP_" + effect_key.ToString() ;
			// A null status means the skill changes no state, so neither effects nor a cut-in are
			// queued.
			Samurai.App.Common.cBattleStatus bs = cBattleCalcCommon.createBattleStatus(data);

			// 状態変化がない場合は何もしない
			if (bs == null) {
				return;
			}

			// 対象分演出
			bool is_player;
			int index_shot_start, index_shot_end;
			// Enemy ranges flip the side to the opponents of the actor, while party and self
			// ranges keep the actor's side; for example, a player actor with EnemyAll covers rival
			// slots 0 to 3.
			switch (data.Range)
			{
			case eAttackRange.EnemyAll:
				index_shot_start = 0;
				index_shot_end = 4;
				is_player = !isPlayerActor;
				break;
			case eAttackRange.EnemySingle:
				is_player = !isPlayerActor;
				index_shot_start = target_index;
				index_shot_end = target_index + 1;
				break;
			case eAttackRange.PartyAll:
				index_shot_start = 0;
				index_shot_end = 4;
				is_player = isPlayerActor;
				break;
			case eAttackRange.PartySingle:
				is_player = isPlayerActor;
				index_shot_start = actor_index;
				index_shot_end = actor_index + 1;
				break;
			case eAttackRange.Myself:
			default:
				is_player = isPlayerActor;
				index_shot_start = actor_index;
				index_shot_end = actor_index + 1;
				break;
			}
			
			// An index of -1 stands for no target and ends the request before any effect or
			// cut-in.
			if (index_shot_start < 0) // -1はNone扱い
			{
				return;
			}
			for (int i = index_shot_start; i < index_shot_end; ++i)
			{
				cSamurai target = !is_player ? m_PvpMain.RivalDeck.getSamurai(i) : m_PvpMain.PlayerDeck.getSamurai(i);
				// Each covered slot gets a hit effect if checkSkillTarget accepts its samurai and
				// an outside effect otherwise, both using the same status and key.
				if (m_BattleCalcSamuraiSkill.checkSkillTarget(data, target))
				{
					m_PvpMain.addBattleStatusEffectHit(m_BattleDemo, m_BattleCalc.BattleEffectBuffer, i, bs, 0, is_player, key_name);
				}
				else
				{
					m_PvpMain.addBattleStatusEffectOutside(m_BattleDemo, m_BattleCalc.BattleEffectBuffer, i, bs, 0, is_player, key_name);
				}
			}
			
			//スキルをかけた本人の取得
			cSamurai shooter = !isPlayerActor ? m_PvpMain.RivalDeck.getSamurai(actor_index) : m_PvpMain.PlayerDeck.getSamurai(actor_index) ;
			
			// カットイン
			if (data.ID != (int)eSamuraiSkill.None && shooter != null)
			{
				m_BattleCalc.BattleEffectBuffer.requestSamuraiSkillCutin(key_name, shooter, (eSamuraiSkill)data.ID, cBattleEffectBuffer.eCutinType.Pvp);
			}
		}
		
		/// <summary>
		/// カットインをリクエストする
		/// </summary>
		/// <param name="effect_key">カットインのキー</param>
		/// <param name="actor_index">アクター(味方)</param>
		/// <param name="target_index">ターゲット(敵)</param>
		/// <param name="data">侍スキルデータ</param>
		/// <param name="isPlayerActor">プレイヤーか</param>
		void RequestSamuraiSkillEffectPvP(int effect_key, int actor_index, int target_index, Samurai.App.Common.cSamuraiSkillData data, bool isPlayerActor, int skill_actor_index, bool isPlayerActorSkill)
		{
			// Support-skill variant: the same Chain walk, with the supporting samurai's index and
			// side passed through to every link.
			Samurai.App.Common.cSamuraiSkillData skillData = data;
			
			// 配列に順番に登録する
			do
			{
				RequestSamuraiSkillEffectPvPUnit(effect_key, actor_index, target_index, skillData, isPlayerActor, skill_actor_index, isPlayerActorSkill);
				if (skillData.Chain > 0)
				{
					skillData = (cSamuraiSkillData)ParamManager.getSamuraiSkillData((eSamuraiSkill)skillData.Chain);
				}
				else
				{
					skillData = null;
				}
			} while (skillData != null);
		}
		
		/// <summary>
		/// カットインをリクエストする
		/// </summary>
		/// <param name="effect_key">カットインのキー</param>
		/// <param name="actor_index">アクター(味方)</param>
		/// <param name="target_index">ターゲット(敵)</param>
		/// <param name="data">侍スキルデータ</param>
		/// <param name="isPlayerActor">プレイヤーか</param>
		void RequestSamuraiSkillEffectPvPUnit(int effect_key, int actor_index, int target_index, Samurai.App.Common.cSamuraiSkillData data, bool isPlayerActor, int skill_actor_index, bool isPlayerActorSkill)
		{
			// This unit chooses its targets from the main actor and target exactly like the other
			// unit; only the shooter shown in the cut-in differs.
			string key_name = "RequestSamuraiSkillEffectPvP_" + effect_key.ToString() ;
			Samurai.App.Common.cBattleStatus bs = cBattleCalcCommon.createBattleStatus(data);
			
			// 状態変化がない場合は何もしない
			if (bs == null) {
				return;
			}
			
			// 対象分演出
			bool is_player;
			int index_shot_start, index_shot_end;
			switch (data.Range)
			{
			case eAttackRange.EnemyAll:
				index_shot_start = 0;
				index_shot_end = 4;
				is_player = !isPlayerActor;
				break;
			case eAttackRange.EnemySingle:
				is_player = !isPlayerActor;
				index_shot_start = target_index;
				index_shot_end = target_index + 1;
				break;
			case eAttackRange.PartyAll:
				index_shot_start = 0;
				index_shot_end = 4;
				is_player = isPlayerActor;
				break;
			case eAttackRange.PartySingle:
				is_player = isPlayerActor;
				index_shot_start = actor_index;
				index_shot_end = actor_index + 1;
				break;
			case eAttackRange.Myself:
			default:
				is_player = isPlayerActor;
				index_shot_start = actor_index;
				index_shot_end = actor_index + 1;
				break;
			}
			
			if (index_shot_start < 0) // -1はNone扱い
			{
				return;
			}
			for (int i = index_shot_start; i < index_shot_end; ++i)
			{
				cSamurai target = !is_player ? m_PvpMain.RivalDeck.getSamurai(i) : m_PvpMain.PlayerDeck.getSamurai(i);
				if (m_BattleCalcSamuraiSkill.checkSkillTarget(data, target))
				{
					m_PvpMain.addBattleStatusEffectHit(m_BattleDemo, m_BattleCalc.BattleEffectBuffer, i, bs, 0, is_player, key_name);
				}
				else
				{
					m_PvpMain.addBattleStatusEffectOutside(m_BattleDemo, m_BattleCalc.BattleEffectBuffer, i, bs, 0, is_player, key_name);
				}
			}
			
			//スキルをかけた本人の取得
			cSamurai shooter = !isPlayerActorSkill ? m_PvpMain.RivalDeck.getSamurai(skill_actor_index) : m_PvpMain.PlayerDeck.getSamurai(skill_actor_index) ;
			
			// カットイン
			if (data.ID != (int)eSamuraiSkill.None && shooter != null)
			{
				m_BattleCalc.BattleEffectBuffer.requestSamuraiSkillCutin(key_name, shooter, (eSamuraiSkill)data.ID, cBattleEffectBuffer.eCutinType.Pvp);
			}
		}

		#endregion

		#region スキル表示物制御
		//==========================//
		// スキル表示物制御
		//==========================//
		/// <summary>侍スキルの現在表示している表示物の情報</summary>
		public struct sActiveSamuraiSkillData
		{
			/// <summary>スキルのデータ</summary>
			public cBaseSamuraiSkillData Data;
			/// <summary>表示をリクエストした侍</summary>
			public cSamurai Samurai;
			/// <summary>表示しているか</summary>
			public bool Show;
			/// <summary>演出時表示物キー</summary>
			public int EffectKey;

			/// <summary>
			/// Calling new sActiveSamuraiSkillData() with no arguments gives the struct's zeroed
			/// default, with Show false; passing any argument runs this constructor, and Show
			/// defaults to true.
			/// </summary>
			public sActiveSamuraiSkillData(cBaseSamuraiSkillData data = null, cSamurai samurai = null, bool show = true, int effectKey = 0)
			{
				Data = data;
				Samurai = samurai;
				Show = show;
				EffectKey = effectKey;
			}
		}

		/// <summary>敵スキルの現在表示している表示物</summary>
		public struct sActiveEnemySkillData
		{
			/// <summary>スキルのデータ</summary>
			public cBaseSamuraiSkillData Data;
			/// <summary>表示をリクエストした敵</summary>
			public cEnemy Enemy;
			/// <summary>表示しているか</summary>
			public bool Show;
			/// <summary>演出時表示物キー</summary>
			public int EffectKey;
			
			/// <summary>
			/// As with the samurai struct, new sActiveEnemySkillData() with no arguments leaves
			/// Show false, and this constructor runs only when an argument is passed.
			/// </summary>
			public sActiveEnemySkillData(cBaseSamuraiSkillData data = null, cEnemy enemy = null, bool show = true, int effectKey = 0)
			{
				Data = data;
				Enemy = enemy;
				Show = show;
				EffectKey = effectKey;
			}
		}

		#endregion

		#endregion

		#region バトルポイント 複数管理用
		//==========================//
		// バトルポイント 複数管理用
		//==========================//
		private class cMultiBattlePointStatus
		{
			/// <summary>UIMain</summary>
			public cPrefabControllerBattleUIMain m_UIMain;
			/// <summary>ユーザー番号</summary>
			public int m_UserID;
			/// <summary>n番手くのいち</summary>
			public eKunoichi m_Kunoichi;
			/// <summary>侍を使用するか</summary>
			public bool m_IsUsed;
			/// <summary>HP表示用</summary>
			public int m_HpDisp;
			/// <summary>HP計算用</summary>
			public int m_HpCalc;
			
			/// <summary>いってんからくいってんまでの毒ダメージ</summary>
			public int m_PoisonDamage;
			/// <summary>最大HP</summary>
			public int m_HpMax;
			/// <summary>勝敗判定用</summary>
			public int m_TotalPower;
			/// <summary>戦闘終了後気絶になったか</summary>
			public bool m_IsDown;
			/// <summary>侍スキル関連</summary>
			public ArrayList m_Status;
			
			/// <summary>副将</summary>
			public Samurai.App.Common.cSamurai m_Samurai;
			/// <summary>使うスキルのデータ</summary>
			private cSamuraiSkillData m_SkillData;
			/// <summary>コンボ数を累計するカウンタ</summary>
			public int m_AttackCnt;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public cMultiBattlePointStatus()
			{
				// m_Status is created here, so callers can add to it without a null check.
				m_IsUsed = false;
				m_Status = new ArrayList();
			}

			/// <summary>
			/// スキルを放つ侍のインスタンスを作成する
			/// </summary>
			/// <param name="samurai_id">侍種別</param>
			public void createSamuraiInstance(eSamurai samurai_id)
			{
				// The instance is built only once; later calls keep the existing samurai even when
				// samurai_id differs.
				if (m_Samurai == null)
				{
					cSamuraiData data = cGameManager.GetInstance().ParamManager.getSamuraiData(samurai_id);
					// The samurai is built from master data alone, with 0u as its second argument.
					m_Samurai = new Samurai.App.Common.cSamurai(data, 0u);
				}
			}

			/// <summary>
			/// スキルを放つ侍のインスタンスを解放する
			/// </summary>
			public void releaseSamuraiInstance()
			{
				m_Samurai = null;
			}

			/// <summary>
			/// スキルカットイン
			/// </summary>
			/// <param name="skill">侍スキル</param>
			/// <param name="samurai_id">副将</param>
			public IEnumerator loadSkillCutInResource(eSamuraiSkill skill, eSamurai samurai_id)
			{
				// If either the skill or the samurai is None, nothing is loaded and m_SkillData
				// keeps its previous value.
				if (skill != eSamuraiSkill.None && samurai_id != eSamurai.None)
				{
					// The thumbnail atlas is loaded through cGameManager.StartCoroutine and
					// awaited, and m_SkillData is set only after that load completes.
					createSamuraiInstance(samurai_id);
					// 侍スキルデータ
					cSamuraiSkillData skill_data = cGameManager.GetInstance().ParamManager.getSamuraiSkillData(skill);

					// サムネイル
					yield return cGameManager.StartCoroutine(m_Samurai.loadThumbAtlas(false));

					// スキル取得
					m_SkillData = skill_data;
				}
			}

			/// <summary>
			/// スキルカットインを表示する
			/// </summary>
			public IEnumerator playSkillcutIn(int actor_index)
			{
				// Without a samurai created by loadSkillCutInResource there is no cut-in, so that
				// method has to run first.
				if (m_Samurai != null)
				{
					UnityEngine.Transform parentTransform = this.m_UIMain.GetSamuraiTeamOrder(actor_index).Object.transform;
					// After the start coroutine finishes, IsCutIn is polled every frame so this
					// coroutine ends only when the UI reports the cut-in over.
					yield return cGameManager.StartCoroutine(m_UIMain.SamuraiCutIn(actor_index, m_Samurai, m_SkillData, parentTransform));
					while (m_UIMain.IsCutIn)
					{
						yield return null;
					}
				}
			}

			/// <summary>
			/// The command cut-in shows text only and does not need m_Samurai or loaded resources.
			/// </summary>
			public IEnumerator playSamuraiCommandCutIn(int actor_index, string text)
			{
				UnityEngine.Transform parentTransform = this.m_UIMain.GetSamuraiTeamOrder(actor_index).Object.transform;
				yield return cGameManager.StartCoroutine(m_UIMain.SamuraiCommandCutIn(actor_index, text, parentTransform));
				while (m_UIMain.IsCutIn)
				{
					yield return null;
				}
			}

			/// <summary>
			/// スキルカットイン用リソースを解放する
			/// </summary>
			public void releaseSkillCutInResource()
			{
				// The atlas is released before the instance is dropped; m_SkillData is left as it
				// is, and the next load builds a new samurai.
				if (m_Samurai != null)
				{
					m_Samurai.releaseThumbAtlas();

					releaseSamuraiInstance();
				}
			}

			/// <summary>
			/// いってんからくいってんまでの毒ダメージ計算
			/// </summary>
			/// <param name="after_hp">移行したHP</param>
			public void calcPoisonDamage(int after_hp)
			{
				// The damage is the drop since the previous calculation; for example, m_HpCalc 500
				// and after_hp 430 give m_PoisonDamage 70, and m_HpCalc becomes 430 for the next
				// call.
				this.m_PoisonDamage = this.m_HpCalc - after_hp;
				this.m_HpCalc = after_hp;
			}

		}

		/// <summary>
		/// Enemy counterpart holding only an action count and a working HP value.
		/// </summary>
		private class cMultiBattlePointStatusEnemy
		{
			/// <summary>行動回数</summary>
			public int m_ActionCnt;
			/// <summary>HP計算用</summary>
			public int m_HpCalc;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public cMultiBattlePointStatusEnemy()
			{
			}
		}
		#endregion

		#region 状態
		//==========================//
		// 状態
		//==========================//
		private enum eActionState
		{
			/// <summary>
			/// None is the zero value, so an unset field of this enum reads as None.
			/// </summary>
			None,
			Start,
			SelectCharactor,
			LeaderSkill_StartAction,
			SamuraiSkill_StartAction,
			EnemySkill_StartAction,
			CheckCharactor,
			WaitGetaway,
			Wait,
			LeaderSkill_CheckStatus,
			SamuraiSkill_CheckStatus,
			EnemySkill_CheckStatus,
			SelectCommand,
			Decision,
			LeaderSkill_CalcAction,
			SamuraiSkill_CalcAction,
			EnemySkill_CalcAction,
			LeaderSkill_ShowDirection,
			SamuraiSkill_ShowDirection,
			EnemySkill_ShowDirection,
			ShowCutInMoveCamera,
			ShowCutIn,
			ShowCutIn2,
			CalcAction,
			PreShowDirection,
			PreShowDirectionWait,
			ShowDirection,
			ShowDirection2,
			CooperationStart,
			CooperationWait,
			Report,
			Report2,
			DisplayAnnounce,
			LeaderSkill_EndAction,
			SamuraiSkill_EndAction,
			EnemySkill_EndAction,
			AllAttackPreload,
			AllAttackMoveCamera,
			AllAttackCutIn,
			AllAttackDemo,
			AllAttack,
			AllAttackEndWait,
			PursuitPreload,
			PursuitMoveCamera,
			PursuitMoveCamera2,
			PursuitEndWait,
			End,
			FeedbackAbsorptionAndReflex,
			EndCameraMoveWait,
			PoisonFeedback,
			BattleEndCheck,
			ShowDialogAllAttack,
			ShowDialogKunoichiPursuit,
			ReserveSamuraiAdvent,
			ReserveSamuraiAdventWait,
		}

		public enum eBGMCountry
		{
			Spring,
			Summer,
			Autumn,
			Winter,
		}

		private enum eCommandSelectState
		{
			None,
			Action,
			Target,
			End,
		}

		private enum eKunoichiCommandState
		{
			None,
			SelectCommand,
			SelectTarget,
			Decision,
			ShowCutIn,
			ShowDirection,
			ShowDirection2,
			Report,
			CheckEscape,
			FailedEscape,
			End,
		}

		private enum eLeaderSkillState
		{
			None,
			Start,
			Show,
			Feedback,
			Wait,
			End,
		}

		private enum eMainState
		{
			None,
			Initialize,
			Start,
			Turn,
			LeaderSkill,
			SamuraiSkill,
			End,
			EndIdle,
			MWaitReception,
			MCommandExecute,
			MEscape,
		}

		public enum eMode
		{
			Solo,
			Multi,
			PVPStandard,
			/// <summary>
			/// Normal shares Solo's value, so comparisons against either give the same result, and
			/// a switch cannot list both as separate labels.
			/// </summary>
			Normal = Solo,
		}

		private enum ePvpState
		{
			/// <summary>
			/// None is the zero value and the state an unset field starts in.
			/// </summary>
			None,
			BattleStart,
			LeaderSkill,
			Dequeue,
			TurnAnnounce,
			MoveCamera,
			PlayDemo,
			AbsorptionAndReflex,
			AfterAction,
			PoisonDisplay,
			EndAction,
			Judge,
			JudgeWait,
			JudgeVoice,
			Finalize,
			End,
		}

		private enum eStartState
		{
			None,
			Data,
			Display,
			WaitStartDemo,
			PickupDemo,
			WaitPickupDemo,
			ShowDirection,
			LeaderSkill,
			SamuraiSkill,
			EnemySkill,
			End,
		}

		private enum eTurnState
		{
			None,
			Start,
			MoveAllCamera,
			StartNotice,
			Tutorial,
			ForkAction,
			ShowKunoichiCommandEffect,
			ShowKunoichiCommandEffectEnd,
			KunoichiCommand,
			LeaderSkill,
			SamuraiSkill,
			EnemySkill,
			CheckKunoichiStandAlone,
			Action,
			Lose,
			LoseDemo,
			Continue,
			ContinueAction,
			End,
		}

		private enum eUpdateContinueReturn
		{
			/// <summary>
			/// Execute is the zero value, so a default-initialized result reads as Execute.
			/// </summary>
			Execute,
			Continue,
			GiveUp,
		}
		#endregion

		#endregion
	}
}
