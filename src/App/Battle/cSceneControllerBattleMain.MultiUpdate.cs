/*
 * Loads the enemy party for a battle from field or tower data and builds the enemy actors, then
 * runs the per-frame state machine of a multiplayer battle. LoadFieldData or LoadTowerData fills
 * the five m_BattleCalc.Enemy slots. Load_EnemyActorSolo or Load_EnemyActorMulti then turns filled
 * slots into actors through Load_EnemyActorCommon, stored at the same index in m_BattleDemo.Enemy.
 * In multiplayer, Update_Multi initializes once and then dequeues one remote command per frame.
 * Commands that start a coroutine call BlockReception, which parks the state in MCommandExecute
 * until AcceptReception or finalizePlayDemoMulti clears the flag. Update_MultiUI turns the
 * selected command's range into target marks, camera moves and enemy-status visibility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App;
using Samurai.App.Field;
using Samurai.ThreeD;
using Samurai.Network;


namespace Samurai.App.Battle
{
    public partial class cSceneControllerBattleMain : aSceneController
    {
        /// <summary>
        /// Coroutine that builds one enemy actor for a battle point; null data ends it at once.
        /// Soldiers get the enemy-samurai controller class and their equipped weapon model. Every
        /// other figure gets a controller class name read from the text table. The method loads the
        /// prefab and waits for it, instantiates the actor and waits for its related resources. It
        /// then places the actor on its node and applies environment rim and outline settings.
        /// </summary>
        IEnumerator Load_EnemyActorCommon(Common.cEnemyData enemy_data, int battle_point_idx, cAssetBundle shadow_ab, Field.cFieldAssetCache cache)
        {
            float scale = 1.0f;
            string ActorControllerName = "Battle.cMbActorControllerCommonEnemy";
            if (enemy_data == null)
            {
                yield break;
            }
            scale = enemy_data.Scale;

            string enemy_prefab_name_path = enemy_data.PrefabNamePath;
            if (enemy_data.Figure != Common.eEnemyFigure.Soldier)
            {
                // The label carries the figure number padded to three digits, so figure 7 looks up
                // "EnemyControllerClass007"; the text found there is prefixed with "Battle." to
                // form the class name.
                string ControllerLabel = string.Format("EnemyControllerClass{0:D3}", (int)enemy_data.Figure);
                ActorControllerName = string.Format("Battle.{0}", Text.Get(ControllerLabel));
            }
            else
            {
                ActorControllerName = "Battle.cMbActorControllerEnemySamurai";
            }
			
			scale *= 1.0f;

            Debug.Log(eTTY.Battle, enemy_prefab_name_path);

            // The bundle loads asynchronously; the loop yields one frame at a time until IsLoading
            // turns false, so ab.Object is ready for instantiation below.
            cAssetBundle ab = ResourceManager.Load("Actor/" + enemy_prefab_name_path, false);
            while (ab.IsLoading)
            {
                yield return null;
            }

            ArrayList corList = new ArrayList();

            // The cast requires that every controller class chosen above derives from
            // cMbActorControllerCommonEnemy; the game object is named "Enemy" plus the point
            // index.
            cMbActorControllerCommonEnemy actor = (cMbActorControllerCommonEnemy)ResourceManager.InstantiatePrefabActor(ab.Object, cResourceManager.eActorScene.Battle, null, ActorControllerName, this, eLayer.Action3D, "Enemy" + battle_point_idx, scale);
            actor.LoadRelatedResource(eActorCommonSetting.Battle);
            // The actor's pending loads are pooled into corList, and the loop below yields a frame
            // each time cCoroutine.Run reports that work remains.
            cCoroutine.Pool(cCoroutine.IsLoading(actor), corList);

            while (cCoroutine.Run(corList))
            {
                yield return null;
            }
            // The return-action demo name is looked up the same way as the controller class, by
            // the three-digit figure number.
            actor.ReturnDemoName = Text.Get(string.Format("EnemyReturnAction{0:D3}",(int)enemy_data.Figure)) ;
            actor.Element = enemy_data.Element;                 //—v‘f

            // shadow object
            actor.createShadow(shadow_ab);

            // The node path is built from the point index, so index 2 resolves "Enemy0/Samurai2";
            // the node's world position and rotation become the actor's start pose.
            cMbBattlePointNode Node = m_BattlePoint.GetTargetNode("Enemy0/Samurai" + battle_point_idx);
            Node.AttachActor(actor);
            actor.StartPosition = Node.transform.position;
            actor.StartRotation = Node.transform.rotation;
            // Stored at the same index as its data in m_BattleCalc.Enemy;
            // getBattlePointStatusIndexForEnemy relies on both slots being filled to treat an
            // enemy as present.
            m_BattleDemo.Enemy[battle_point_idx] = actor;

            actor.setupEnemyWeapon();
            actor.AttachAppearanceComponent();


            actor.setRimLightParam(m_BattleEnvironment.QuestEnvironment.RimColor, m_BattleEnvironment.QuestEnvironment.RimPower);
            actor.setOutlineParam(m_BattleEnvironment.QuestEnvironment.OutlineColor, m_BattleEnvironment.QuestEnvironment.OutlinePower);

            // The component is added only if the prefab does not already carry one, so an actor
            // never ends up with two.
            if (actor.gameObject.GetComponent<cMbNeckLookat>() == null) {
                actor.gameObject.AddComponent<cMbNeckLookat>();
            }

            actor.IndexBattleMain = battle_point_idx;

            // The prefab bundle is released once the actor is built; the same variable is reused
            // for the weapon bundle below.
            ab.Unload(false);

            if (enemy_data.Figure == Common.eEnemyFigure.Soldier)
            {
                // Only soldiers with a weapon other than None load an extra weapon model, found
                // through the weapon table's actor path.
                Common.eWeapon equip_weapon = enemy_data.Figure_weapon;
                if (equip_weapon != Common.eWeapon.None)
                {
                    Common.cWeaponData weapon_data = GameManager.ParamManager.getWeaponData(equip_weapon);

                    string model_resource = weapon_data.ActorPath;
                    ab = ResourceManager.Load(model_resource, false);
                    while (ab.IsLoading)
                    {
                        yield return null;
                    }

                    actor.createWeapon(ab.Object, weapon_data, this, eLayer.Action3D);
                    ab.Unload(false);
                }
            }
            
        }

        /// <summary>
        /// Coroutine that builds actors for every filled slot 0-4, one after another, skipping
        /// empty ones. Chain binding runs only after all actors exist.
        /// </summary>
        IEnumerator Load_EnemyActorSolo(cAssetBundle shadow_ab, Field.cFieldAssetCache cache)
        {             
            for (int idx = 0; idx < 5; ++idx)
            {
                if (m_BattleCalc.Enemy[idx] != null)
                {
                    // Yielding on each started coroutine makes the loads run strictly in sequence
                    // rather than in parallel.
                    yield return cGameManager.StartCoroutine(Load_EnemyActorCommon(m_BattleCalc.Enemy[idx].Data, idx, shadow_ab, null));
                }
            }
            yield return cGameManager.StartCoroutine(BindKusariEnemy());
        }
        /// <summary>
        /// ‹·‚ÌƒAƒNƒ^[ƒ[ƒh‚Ìƒ}ƒ‹ƒ`—p
        /// </summary>
        IEnumerator Load_EnemyActorMulti(int battle_point_idx, cAssetBundle shadow_ab)
        {
            // Coroutine used in multiplayer to build a single slot's actor; an empty data slot
            // produces nothing.
            if (m_BattleCalc.Enemy[battle_point_idx] == null)
            {
                yield break;
            }
            yield return cGameManager.StartCoroutine(Load_EnemyActorCommon(m_BattleCalc.Enemy[battle_point_idx].Data, battle_point_idx, shadow_ab, null));
        }
        IEnumerator LoadFieldData()
        {
            // ƒQ[ƒ€ƒpƒ‰ƒ[ƒ^‚É•Û‘¶‚³‚ê‚½ƒtƒB[ƒ‹ƒhî•ñw
            cFieldData field_data = m_FieldData = m_GameParamManager.FieldData;
            if (field_data != null)
            {
                // Reads the stored encounter flag before setting it, so only the first load of
                // this field data reports a first encounter; later loads see true and report
                // false.
                m_isFirstEncount = !field_data.BattleInfo.m_isEncount;
                field_data.BattleInfo.m_isEncount = true;

                Common.cEnemyParty enemy_party = m_EnemyParty = field_data.getEncountEnemyParty();
                if (enemy_party != null)
                {
                    Debug.LogInfo(eTTY.Battle, string.Format("Enemy0:{0} Enemy1:{1} Enemy2:{2} Advantage:{3}", enemy_party.getEnemyID(0), enemy_party.getEnemyID(1), enemy_party.getEnemyID(2), enemy_party.Advantage));

                    // Enemy levels are scaled by 1 unless a kunoichi is present, in which case her
                    // energy-drain skill supplies the rate.
                    float levelRate = 1f;
                    Common.cKunoichi kunoichi = m_Player.Kunoichi;
                    if (kunoichi != null)
                    {
                        levelRate = kunoichi.getKunoichiSkillEnergyDrainLevelRate();
                    }

                    for (int i = 0; i < 5; i++)
                    {
                        // A null result leaves that slot of m_BattleCalc.Enemy as it was, so the
                        // party may fill any subset of the five slots.
                        Common.cEnemy enemy = enemy_party.createEnemy(i, levelRate);
                        if (enemy != null)
                        {
                            m_BattleCalc.Enemy[i] = enemy;

                            Debug.LogInfo(eTTY.Battle, string.Format("Enemy[{0}] ID:{1} Name:{2} Figure:{3} Level:{4}", i, enemy.ID, enemy.Name, enemy.Figure, enemy.Level));
                        }
                    }

                    m_BossFlag = enemy_party.BossFlag;
                    m_RandomEncountFlag = field_data.isRandomEncountEnemy();
                    Common.cQuestInfomation info = m_GameParamManager.QuestTable.get(field_data.ID);
                    // Each BGM name falls back to DEFAULT_SOLO_BGM when the quest table has no
                    // entry for the field ID.
                    m_BossBGMName = (info == null) ? DEFAULT_SOLO_BGM : info.BossBGMName;
                    m_SymbolBGMName = (info == null) ? DEFAULT_SOLO_BGM : info.SymbolBGMName;
                    m_ZakoBGMName = (info == null) ? DEFAULT_SOLO_BGM : info.ZakoBGMName;
                    // Escape is allowed only outside the first tutorial and outside boss fights.
                    m_Escapeable = ((!GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial) && (!m_BossFlag));

                    Common.eQuestDifficulty quest_difficulty = field_data.Difficulty;
                    // A quest missing from the table falls back to the field's remaining wave
                    // count.
                    m_WaveEnemyCount = (info == null) ? field_data.WaveEnemyCount : info.getWaveEnemyCount(quest_difficulty);
                    // The current wave is the total minus those still remaining plus one: a quest
                    // with 5 waves and 3 remaining gives wave 3. Without quest info both counts
                    // are equal, so the wave is 1.
                    m_WaveCount = m_WaveEnemyCount - field_data.WaveEnemyCount + 1;
                    m_BattleResult.SetEnemyRewardList(enemy_party);

                    m_BattleCalc.setAdvantage(enemy_party.Advantage);
                    m_Advantage = enemy_party.Advantage;
                }
            }
            yield return null;
        }
        /// <summary>
        /// Coroutine that fills the enemy slots from the tower's current floor and wave instead of
        /// from field data, always as an escapable boss fight with no advantage.
        /// </summary>
        IEnumerator LoadTowerData()
        {
            Common.cTower tower = ParamManager.Tower;
            // tower.Wave is zero-based; m_WaveCount is one-based, which is why the party index
            // below subtracts one.
            m_WaveCount = tower.Wave + 1;

			int floorIndex = tower.EnterableFloor;
			Common.cTowerData.cFloor floor = ParamManager.TowerData.getFloorInfo( floorIndex );
			Common.cTowerData.cEnemyParty enemy_party = floor.EnemyParty[m_WaveCount - 1];

			// “WŠJ‚³‚ê‚Ä‚¢‚é‰ñ”‚É‰‚¶‚Ä“G‚Ì‘S‘ÌƒXƒe[ƒ^ƒX‚¢‚ðíŒ¸@V‹“G‚ÍŽì—Þ–Ú‚É’è‚ß‚ç‚ê‚é‚± 
			float handi_rate = 1.0f;
			// The guard on the interval keeps the division below from dividing by zero. Example:
			// Count 7, limit 10, interval 2, floor rate 5 gives count 6, handi 3, and a rate of
			// (100 - 15) / 100 = 0.85.
			if (ParamManager.TowerHandiInterval > 0) {
				int count = Math.Max( 0, Math.Min( tower.Count - 1, ParamManager.TowerHandiLimit ) );
				int handi = count / ParamManager.TowerHandiInterval;
				// The numerator is clamped at zero, so large handicaps bottom out at a rate of 0
				// instead of going negative.
				handi_rate = Math.Max( 0.0f, 100 - floor.HandiRate * handi ) / 100.0f;
			}

			for(var i=0; i<5; i++) {
				// Enemy000 marks an unused slot in the tower party; only other entries create
				// enemies.
				if( enemy_party.Enemy[i] != Common.eEnemy.Enemy000 ) {
					var data = m_GameParamManager.getEnemyData( enemy_party.Enemy[i] );
					var enemy = new Common.cEnemy( data, enemy_party.Level[i], handi_rate );
					if( enemy != null ) {
						m_BattleCalc.Enemy[i] = enemy;
						Debug.LogInfo( eTTY.Battle, string.Format( "Enemy[{0}] ID:{1} Name:{2} Figure:{3} Level:{4}", i, enemy.ID, enemy.Name, enemy.Figure, enemy.Level ) );
					}
				}
			}
			m_BossFlag = true;
			m_RandomEncountFlag = false;
			m_Escapeable = true;
			// The BGM number is zero-padded to four digits, so 12 becomes "BGM_0012".
			m_BossBGMName = string.Format( "BGM_{0:0000}", enemy_party.BGM );
			// The wave total is the number of parties defined on the floor.
			m_WaveEnemyCount = floor.EnemyParty.Length;
			m_Advantage = Common.cEnemyParty.eAdvantage.None;
			m_BattleCalc.setAdvantage( m_Advantage );
			yield return null;
        }
        #region ¶‘¤ƒT[ƒoƒAƒNƒNƒVƒ‡ƒ“ŠÖŒW
        /// <summary>
        /// m_BattleDemo‚É‚¢‚é‘G‚Ì‚¤‚¿DemoStatus‚ªShow/Attack‚Ì¶‘¤ƒT[ƒoƒIƒuƒWƒFƒNƒg‚ðResurrection/Show‚·‚é
        /// </summary>
        void reloadSamurai()
        {
            if (m_BattleDemo != null)
            {
                for (int i = 0; i < 5; i++)
                {
                    cMbActorControllerCommonSamurai samurai = m_BattleDemo.Samurai[i];
                    Common.cSamurai deck_samurai = m_Player.Deck.getSamuraiOnReserve(i);
                    if (samurai != null && deck_samurai != null)
                    {
                        samurai.BattleInit();
                        if (samurai.IsShow() == false && deck_samurai.HP > 0)
                        {
                            samurai.Resurrection();
                            samurai.Show();

                            cPrefabControllerBattleUIOrderItem actor_order = m_UIMain.GetActorOrder(i);
                            cPrefabControllerBattleUIOrderItem team_order = m_UIMain.GetSamuraiTeamOrder(i);
                            if (actor_order != null) { actor_order.UpdateHPMP(false,false); }
                            if (team_order != null) { team_order.UpdateHPMP(false, false); }
                            if (actor_order != null) { actor_order.updateChakra(); }
                            if (team_order != null) { team_order.updateChakra(); }
                        }
                    }
                }
            }
        }
        #endregion

        #region ƒ}ƒ‹ƒ`Source
        /// <summary>
        /// Per-frame driver of a multiplayer battle. It forwards a retire once, latches a menu
        /// press, advances the main state and updates the battle demo. It refreshes kunoichi
        /// displays for occupied points and updates the command UI only in states that allow it.
        /// Finally it checks thumbnail touches for the status detail view.
        /// </summary>
        void Update_Multi()
        {
            // m_RetireMulti latches, so the multiplayer controller's Retire is called once however
            // many frames m_Retire stays set.
            if (m_Retire && !m_RetireMulti)
            {
                m_RetireMulti = true;
                if (m_MultiplayController != null)
                {
                    m_MultiplayController.Retire();
                }
            }
            if (!m_CheckMenu && m_UIMain.MenuButtonPress)
            {
                m_CheckMenu = true;
            }
            bool is_update_ui = false;
            switch (m_MainState)
            {
                case eMainState.None:
                // Initialization runs on the first frame and the state moves straight to
                // MWaitReception, so it is not repeated.
                case eMainState.Initialize:
                    Update_MultiInitialize();
                    m_MainState = eMainState.MWaitReception;
                    break;
                // Each frame in this state dequeues at most one remote command and then runs the
                // command UI.
                case eMainState.MWaitReception:
                    m_UIMain.setSamuraiItemTouchEnable(true);
                    Update_MultiWaitReception();
                    is_update_ui = true;
                    LoadOftenUsedDemoData();
                    break;
                case eMainState.MCommandExecute:
                    // An exit wins over everything. Otherwise the state returns to reception once
                    // a finished command has cleared the block flag; while blocked, samurai item
                    // touch stays enabled.
                    if (m_IsExitMultiBattle)
                    {
                        m_MainState = eMainState.End;
                    }else if (false == m_IsBlockReception)
                    {
                        m_MainState = eMainState.MWaitReception;
                    }
                    else
                    {
                        m_UIMain.setSamuraiItemTouchEnable(true);
                    }
                    is_update_ui = true;
                    break;

                case eMainState.MEscape:
                    executeShowRetreat();
                    break;

                case eMainState.End:
                    GenericUI.CloseYesNoDialog();
                    UpdateEnd();
                    break;
                // Any state not handled here falls back to waiting for commands.
                default:
                    m_MainState = eMainState.MWaitReception;
                    break;
            }
            if (m_BattleDemo != null)
            {
                m_BattleDemo.Update();
            }
            if (this.m_isStartBattleMulti)
            {
                // Kunoichi displays are refreshed only after the battle has started, and only for
                // points that a player occupies.
                for (int i = 0; i < 5; i++)
                {
                    if (m_MultiBattlePointStatus[i].m_IsUsed)
                    {
                        cPrefabControllerBattleUIOrderItem item = m_UIMain.GetSamuraiTeamOrder(i);
                        if (item != null) { item.UpdateKunoichi(); }
                    }
                }
            }
            if (is_update_ui)
            {
                Update_MultiUI(is_update_ui);
            }
            if (m_UIMain.isShowableSamuraiThumbnail())
            {
                m_IndexShowStatusDetail = m_UIMain.checkTouchSamuraiThumbnail();
                // A touch on thumbnail 0 also raises the kunoichi status detail flag.
                if (m_IndexShowStatusDetail == 0)
                {
                    m_ShowKunoichiStatusDetail = true;
                }
            }
        }

        /// <summary>
        /// One-time multiplayer setup. It creates the controller object that links the remote
        /// command source to this scene, fresh status entries for every player and enemy point, and
        /// the shadow and target bundles. It also resets the setup, start and reception flags and
        /// puts the UI into its pre-battle layout.
        /// </summary>
        void Update_MultiInitialize()
        {
            GenericUI.ShowLoading(true);
            GameObject ObjMBControllBattleMulti = new GameObject();
            m_MultiBattleController = ObjMBControllBattleMulti.AddComponent<cMbMultiBattleController>();
            m_MultiBattleController.BattleRemote = m_BattleRemote;
            m_MultiBattleController.BattleMain = this;
            m_MultiBattleController.GenerateChat(m_UIMain.ChatManager);
            ObjMBControllBattleMulti.name = "MultiBattleController";

            for (int i = 0; i < m_MultiBattlePointStatus.Length; i++)
            {
                m_MultiBattlePointStatus[i] = new cMultiBattlePointStatus();
                m_MultiBattlePointStatus[i].m_UIMain = m_UIMain;
            }

            for (int i = 0; i < m_MultiBattlePointStatusEnemy.Length; i++)
            {
                m_MultiBattlePointStatusEnemy[i] = new cMultiBattlePointStatusEnemy();
                // An enemy status starts with the local HP of that slot's enemy; empty slots keep
                // the entry's default.
                if (null != BattleCalc.Enemy[i])
                {
                    m_MultiBattlePointStatusEnemy[i].m_HpCalc = BattleCalc.Enemy[i].HP;

                }
                
            }

            m_IsBlockReception = false;
            m_IsExitMultiBattle = false;

            // Both bundles are requested here and later released in ExitMultiBattle.
            m_ShadowABMulti = ResourceManager.Load("Actor/Public/shadow/shadow", false);
            m_TargetABMulti = ResourceManager.Load("Actor/Public/Target/Target", false);
            DestroyActorSamuraiMulti();

            m_isSetupBattle = false;
            m_isStartBattleMulti = false;
            m_isReserveCommandMulti = false;

            // If no multiplayer controller instance exists, m_MultiplayController keeps its
            // previous value and is not re-initialized.
            var MultiPlayCtrl = cMultiplayBattleController.GetInstance();
            if (MultiPlayCtrl != null)
            {
                m_MultiplayController = MultiPlayCtrl;
                m_MultiplayController.Initialize();
            }

            m_BattleDemoParallelChecker = new cBattleDemoParallelChecker();
            // Point 0 is the local player's: the kunoichi's multiplayer status is the status
            // object of entry 0, and team order item 0 is shown below.
            m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus[0].m_Status;
            m_UIMain.ShowCommand(false);
            m_UIMain.ShowOrderCursor(false);
            m_UIMain.SetKunoichiCommandMulti(m_Player.Kunoichi, true);

            m_UIMain.GetSamuraiTeamOrder(0).Show();
            m_UIMain.HideTarget(m_BattleDemo);
            m_AttackRangeMulti = Common.eAttackRange.None;
            m_isUpdateAttackRangeMulti = false;

            m_BattleCalc.FirstAction = false;

            m_UIMain.setSamuraiItemTouchEnable(true);

        }

        /// <summary>
        /// Takes at most one command from the remote queue per call. Action parameters are reset
        /// before dispatch so no command sees leftovers from the previous one. Command types not
        /// listed below are dropped after that reset.
        /// </summary>
        void Update_MultiWaitReception()
        {
            cBattleRemote.cCommand command = m_BattleRemote.DequeueCommand();
            if (command != null)
            {
                m_BattleCalc.resetActionParam();

               switch (command.m_Command)
                {
                    case cBattleRemote.eCommand.SetupBattle:
                        executeSetupBattle(command);
                        break;
                    case cBattleRemote.eCommand.SyncBattle:
                        executeSyncBattle(command);
                        break;
                    case cBattleRemote.eCommand.PlayKunoichiAttack:
                        executePlayKunoichiAttack(command);
                        break;
                    case cBattleRemote.eCommand.PlaySamuraiCommand:
                        executePlaySamuraiCommand(command);
                        break;
                    case cBattleRemote.eCommand.PlayEnemyCommand:
                        executePlayEnemyCommand(command);
                        break;
                    case cBattleRemote.eCommand.AddKunoichi:
                        executeAddKunoichi(command);
                        break;
                    case cBattleRemote.eCommand.DeleteKunoichi:
                        executeDeleteKunoichi(command);
                        break;
                    case cBattleRemote.eCommand.ChangeTarget:
                        executeChangeTarget(command);
                        break;
                    case cBattleRemote.eCommand.ShowContinue:
                        executeShowContinue(command);
                        break;
                    case cBattleRemote.eCommand.ExitBattle:
                        executeExitBattle(command);
                        break;
                    case cBattleRemote.eCommand.Idle:
                        executeIdle(command);
                        break;
                }
            }
        }



        /// <summary>
        /// Moves into MCommandExecute and sets the flag that keeps Update_Multi from dequeuing
        /// further commands until the running command clears it.
        /// </summary>
        private void BlockReception()
        {
            m_MainState = eMainState.MCommandExecute;
            m_IsBlockReception = true;
        }
        /// <summary>
        /// Only clears the flag; Update_Multi switches back to MWaitReception on its next frame in
        /// MCommandExecute.
        /// </summary>
        private void AcceptReception()
        {
            m_IsBlockReception = false;
        }

        /// <summary>
        /// Tears down multiplayer state: unlinks the kunoichi status, releases samurai atlases held
        /// by player points and unloads the shadow and target bundles. It also releases the cached
        /// battle demo, then sets the flag that sends Update_Multi to End.
        /// </summary>
        void ExitMultiBattle()
        {
            m_Player.Kunoichi.BattleStatusMulti = null;

            foreach (cMultiBattlePointStatus status in m_MultiBattlePointStatus)
            {
                if (status.m_Samurai != null)
                {
                    status.m_Samurai.releaseThumbAtlas();
                    status.m_Samurai.releaseAtlas();
                    status.m_Samurai = null;
                    status.m_UIMain = null;
                }
            }

            m_ShadowABMulti.Unload(false);
            m_TargetABMulti.Unload(false);

            Field.cFieldAssetCache cache = Field.cFieldAssetCache.get();
            cache.BattleDemo.release(false);

            m_IsExitMultiBattle = true;
        }

        /// <summary>
        /// Linear search over occupied points only; returns -1 when no occupied point has that user
        /// ID.
        /// </summary>
        private int getBattlePointStatusIndexFromClientID(int id)
        {
            for (int i = 0; i < m_MultiBattlePointStatus.Length; i++)
            {
                if (m_MultiBattlePointStatus[i].m_IsUsed == false) { continue; }
                if (m_MultiBattlePointStatus[i].m_UserID == id) { return i; }
            }
            return -1;
        }
        /// <summary>
        /// An enemy slot counts only if it is in range 0-4 and has both data and an actor, so an
        /// enemy removed by a sync (data set to null) returns -1.
        /// </summary>
        private int getBattlePointStatusIndexForEnemy(int id)
        {
            if (id < 0 || 5 <= id) { return -1; }
            if (m_BattleCalc.Enemy[id] == null) { return -1; }
            if (m_BattleDemo.Enemy[id] == null) { return -1; }
            return id;
        }

        void DestroyActorSamuraiMulti()
        {
            if (m_ActorSamuraiMulti != null)
            {
                GameObject.Destroy(m_ActorSamuraiMulti.gameObject);
                m_ActorSamuraiMulti = null;
            }
        }
        /// <summary>
        /// Reopens command reception, shows the whole player side again and destroys the temporary
        /// samurai actor.
        /// </summary>
        private void finalizePlayDemoMulti()
        {
            m_IsBlockReception = false;
            showPlayerSideAll();
            DestroyActorSamuraiMulti();
        }
        /// <summary>
        /// Polls once per frame until the battle demo reports its end, then finalizes.
        /// </summary>
        IEnumerator waitPlayDemoEndMulti_coroutine()
        {
            while (!m_BattleDemo.battleDemoIsEnd())
            {
                yield return null;
            }

            finalizePlayDemoMulti();
        }



        /// <summary>
        /// A SetupBattle that arrives after setup has completed is handled as a SyncBattle.
        /// </summary>
        void executeSetupBattle(cBattleRemote.cCommand command)
        {
            Debug.LogInfo(eTTY.Battle, string.Format(DBG_LOG_COMMAND_RECEIVED_HEADER, command.m_Command.ToString()));

            if (m_isSetupBattle) {
                executeSyncBattle(command);
                return;
            }
            this.BlockReception();
            cGameManager.StartCoroutine(executeSetupBattle_coroutine(command));
        }
        /// <summary>
        /// Runs the setup steps in order while all demo playback is reserved: enemies, players,
        /// time limit, target mark and the battle-start demo. If no enemy slot is still valid
        /// afterwards, it shows an already-ended dialog and queues a Draw exit. Only then does it
        /// reopen reception, mark setup done and release playback.
        /// </summary>
        IEnumerator executeSetupBattle_coroutine(cBattleRemote.cCommand command)
        {
            m_UIMain.ShowCommand(false, true);
            yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());
            m_UIMain.Field = m_BattleDemo.Field;
            yield return cGameManager.StartCoroutine(executeLoadEnemyParty_coroutine(command.m_SetupInfo.m_ExistEnemy, command.m_SetupInfo.m_Enemys));
            yield return cGameManager.StartCoroutine(executeSetPlayerInfo_coroutine(command.m_SetupInfo));
			
			m_UIMain.SetTimeLimit();
			
            m_UIMain.changeIndexTargetMark(m_UIMain.TargetEnemyIndex);
            yield return cGameManager.StartCoroutine(executePlayBattleStart_coroutine());

            //“GŽc“€
            bool exist_enemy = false;
            for (int i = 0; i < 5; i++)
            {
                if (getBattlePointStatusIndexForEnemy(i) != -1) { exist_enemy = true; }
            }
            if (exist_enemy == false)
            {
                GenericUI.ShowCloseDialog(Text.Get("MultiBattleDlgTitleAlreadyEnd"), Text.Get("MultiBattleDlgTextAlreadyEnd"));
                while (GenericUI.IsShowDialog)
                {
                    yield return null;
                }

                // The queued exit is picked up by Update_MultiWaitReception once reception reopens
                // below.
                m_MultiBattleController.BattleRemote.CommandQueue.Enqueue(cBattleRemote.cCommand.createExitBattle(Field.eBattleResult.Draw, null));
            }
            

            AcceptReception();
            this.m_isSetupBattle = true;
            m_BattleDemoParallelChecker.ReleasePlayAll();
        }
        /// <summary>
        /// Applies server-sent HP, down state and battle status to one enemy slot and refreshes its
        /// status panel. A slot without an actor is skipped. HP above the maximum is only logged,
        /// not clamped. The applied HP is also cached in the point's m_HpCalc.
        /// </summary>
        void setupEnemyStatusMulti(int index, cBattleRemote.cCommand.cEnemyInfo enemy_info)
        {
            cMbActorControllerCommonEnemy mbEnemy = m_BattleDemo.Enemy[index];
            if (mbEnemy == null) { return; }

            cPrefabControllerBattleUIEnemyStatus status = m_UIMain.GetEnemyStatus(index);
            status.Target = mbEnemy.getCenterNode();
            Common.cEnemy enemy = m_BattleCalc.Enemy[index];


            enemy.HP = enemy_info.m_Hp;
            enemy.Down = enemy_info.m_isDown;
            if (enemy.Down) { m_BattleDemo.DownEnemy(index); }
            if (enemy_info.m_Hp > enemy.HPMax) { Debug.LogWarning("enemy_info.m_Hp > enemy.HPMax"); }
            enemy.BattleStatus = enemy_info.m_BattleStatus;
            status.SetHP(enemy.HP, enemy.HPMax);
            status.SetElement(enemy.Element);
            status.SetName(enemy.Name);
            status.SetLevel(enemy.Level);
            status.SetEnemyStatus(enemy);

            m_MultiBattlePointStatusEnemy[index].m_HpCalc = enemy.HP;
        }

        /// <summary>
        /// The mask selects which of the first three slots get actors: bit values 1, 2 and 4 map to
        /// slots 0, 1 and 2, so a mask of 5 loads slots 0 and 2. Enemy info is then applied by each
        /// entry's point index, and chains are bound last.
        /// </summary>
        IEnumerator executeLoadEnemyParty_coroutine(uint enemy, cBattleRemote.cCommand.cEnemyInfo[] enemy_info)
        {
            if ((enemy & 1) > 0)
            {
                yield return cGameManager.StartCoroutine(Load_EnemyActorMulti(0, this.m_ShadowABMulti));
            }
            if ((enemy & 2) > 0)
            {
                yield return cGameManager.StartCoroutine(Load_EnemyActorMulti(1, this.m_ShadowABMulti));
            }
            if ((enemy & 4) > 0)
            {
                yield return cGameManager.StartCoroutine(Load_EnemyActorMulti(2, this.m_ShadowABMulti));
            }
            
            foreach (cBattleRemote.cCommand.cEnemyInfo info in enemy_info)
            {
                this.setupEnemyStatusMulti(info.m_point, info);
            }

            yield return cGameManager.StartCoroutine(this.BindKusariEnemy());
        }

        void showEnemyStatusMulti()
        {
            DisplayEnemyStatus(true);
        }

        /// <summary>
        /// Adds every player from the setup info in list order, waiting for each kunoichi to finish
        /// before the next.
        /// </summary>
        IEnumerator executeSetPlayerInfo_coroutine(cBattleRemote.cCommand.cSetupInfo info)
        {
            for (int isamurai = 0; isamurai < 5; isamurai++)
            {
                Common.cSamurai samurai = this.ParamManager.Player.Deck.getSamurai(isamurai);
                if (samurai == null) { continue; }
                if (isamurai == this.ParamManager.Player.Deck.getFriendSamuraiIndex())
                {

                }
            }

            foreach (cBattleRemote.cCommand.cPlayerInfo player in info.m_Players)
            {
                // Both flags are false here, whereas a sync passes true as the third argument for
                // newly seen players.
                yield return cGameManager.StartCoroutine(executeAddKunoichi_coroutine(player, false, false));
            }
        }
        #region ‹¦’Ê
        /// <summary>
        /// Syncs are ignored until setup has completed; otherwise reception is blocked while the
        /// sync coroutine runs.
        /// </summary>
        void executeSyncBattle(cBattleRemote.cCommand command)
        {
            Debug.LogInfo(eTTY.Battle, string.Format(DBG_LOG_COMMAND_RECEIVED_HEADER, command.m_Command.ToString()));
            if (!m_isSetupBattle) {
                return;
            }
            BlockReception();
            cGameManager.StartCoroutine(executeSyncBattle_coroutine(command));
        }
        /// <summary>
        /// Brings local state in line with a server snapshot while demo playback is reserved. It
        /// removes occupied points whose user ID is absent from the snapshot and adds players not
        /// yet present. Valid enemies missing from the snapshot's enemy list are killed, have their
        /// data cleared and their panel hidden.
        /// </summary>
        IEnumerator executeSyncBattle_coroutine(cBattleRemote.cCommand command)
        {
            yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());

            //íœ
            ArrayList exist = new ArrayList();
            foreach (cMultiBattlePointStatus status in m_MultiBattlePointStatus)
            {
                if (status.m_IsUsed == false) { continue; }
                bool isExist = false;
                foreach (cBattleRemote.cCommand.cPlayerInfo player in command.m_SetupInfo.m_Players)
                {
                    if (status.m_UserID == player.m_UserID)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    cBattleRemote.cCommand deleteCommand = cBattleRemote.cCommand.createDeleteKunoichi(status.m_UserID);
                    yield return cGameManager.StartCoroutine(executeDeleteKunoichi_coroutine(deleteCommand, false));
                }
            }

            //ÏŒŠ
            foreach (cBattleRemote.cCommand.cPlayerInfo player in command.m_SetupInfo.m_Players)
            {
                bool isExist = false;
                foreach (cMultiBattlePointStatus status in m_MultiBattlePointStatus)
                {
                    if (status.m_IsUsed == false) { continue; }
                    if (status.m_UserID == player.m_UserID)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    yield return cGameManager.StartCoroutine(executeAddKunoichi_coroutine(player, false, true));
                }
            }

            // “G‚Ì”Žc“€
            exist.Clear();
            // Null entries are skipped; the remaining point indices are boxed ints, and
            // ArrayList.Contains compares them by value.
            foreach (cBattleRemote.cCommand.cEnemyInfo enemey in command.m_SetupInfo.m_Enemys)
            {
                if (enemey == null) { continue; }
                exist.Add(enemey.m_point);
            }
            for (int i=0; i<5; i++)
            {
                if (!exist.Contains(i) && 0 <= this.getBattlePointStatusIndexForEnemy(i))
                {
                    m_BattleDemo.Enemy[i].SetDead(false, 0.5f);
                    // Clearing the data slot makes getBattlePointStatusIndexForEnemy return -1 for
                    // this enemy from now on.
                    m_BattleCalc.Enemy[i] = null;

                    cPrefabControllerBattleUIEnemyStatus st = m_UIMain.GetEnemyStatus(i);
                    if (null != st)
                    {
                        st.Hide();
                    }
                    // Forces Update_MultiUI to rebuild targeting on its next run even if the
                    // attack range has not changed.
                    this.m_isUpdateAttackRangeMulti = true;
                }
            }


            AcceptReception();
            m_BattleDemoParallelChecker.ReleasePlayAll();
            yield break;
        }

        /// <summary>
        /// Mirrors the currently selected command into targeting while the command menu is visible
        /// and the battle has started. Otherwise it hides all targets and resets the stored range
        /// to None, so the next visible frame rebuilds them. The state returned by
        /// checkUIMainInputMulti replaces m_MainState each frame.
        /// </summary>
        void Update_MultiUI(bool is_updateUI)
        {
            if (m_UIMain.isShowCommand() && is_updateUI != false && m_isStartBattleMulti)
            {
                Common.cCommandActionData action_command = m_UIMain.GetActionCommandDirect();
                Common.cKunoichiCommandData kunoichi_command = m_UIMain.GetKunoichiCommand();
                int samurai_index = m_UIMain.GetSamuraiIndexDirect();

                // With no action or kunoichi command selected, the previous range is kept, so
                // nothing is redrawn.
                Common.eAttackRange attack         = m_AttackRangeMulti;
                Common.eElement     target_element = Common.eElement.None;

                if (action_command != null)
                {
                    // Action IDs above 2000 always target a single enemy whatever their Range
                    // says: ID 2001 becomes EnemySingle, while ID 2000 uses its Range.
                    if ( 2000 < (int)action_command.ID )
                    {
                        attack = Common.eAttackRange.EnemySingle;
                    }
                    else
                    {
                        attack = action_command.Range;
                    }
                    target_element = action_command.Element;
                }
                else if (kunoichi_command != null)
                {
                    // Kunoichi command No001 always targets the kunoichi herself.
                    if (kunoichi_command.ID == Common.eKunoichiCommand.No001)
                    {
                        attack = Common.eAttackRange.Myself;
                    }
                    else {
                    attack = kunoichi_command.Range;
                    }
                    target_element = kunoichi_command.Element;
                }

                bool is_single = (attack == Common.eAttackRange.EnemySingle || attack == Common.eAttackRange.PartySingle);
                // Targets, camera and enemy status are rebuilt only when the range changes or a
                // rebuild was forced; the new range is stored afterwards.
                if (m_AttackRangeMulti != attack || m_isUpdateAttackRangeMulti)
                {
                    m_UIMain.HideTarget(m_BattleDemo);
                    bool isEffcetUpdate = true;
                    switch (attack)
                    {
                        default:
                            this.m_BattleCamera.moveGlobalCameraToSamuraiEntire(0, 0.375f, 0.0f, false, false);
                            this.DisplayEnemyStatus(false);
                            break;
                        case Common.eAttackRange.EnemySingle:
                            if (isEffcetUpdate)
                            {
                                m_UIMain.TargetIndex = m_TargetIndexForEnemy;
                                this.ShowEnemyTarget(action_command);
                            }
                            this.m_BattleCamera.moveGlobalCameraToSamuraiEntire(0, 0.375f, 0.0f, false, false);
                            this.DisplayEnemyStatus(true);
                            break;
                        case Common.eAttackRange.EnemyAll:
                            if (isEffcetUpdate)
                            {
                                m_UIMain.TargetAll(0, 0, true, m_BattleDemo);
                            }
                            this.m_BattleCamera.moveGlobalCameraToSamuraiEntire(0, 0.375f, 0.0f, false, false);
                            this.DisplayEnemyStatus(true);
                            break;
                        case Common.eAttackRange.PartySingle:
                            if (isEffcetUpdate)
                            {
                                m_UIMain.TargetIndex = m_TargetIndexForEnemy;
                                this.ShowKunoichiTargetMulti();
                            }
                            this.changeTargetCamera(false, false, eActorSide.Player);
                            this.DisplayEnemyStatus(false);
                            break;
                        case Common.eAttackRange.PartyAll:
                            if (isEffcetUpdate)
                            {
                                m_UIMain.TargetAll(0, 0, false, m_BattleDemo);
                            }
                            this.changeTargetCamera(false, false, eActorSide.Player);
                            this.DisplayEnemyStatus(false);
                            break;
                        case Common.eAttackRange.Myself:
                            if (isEffcetUpdate)
                            {
                                this.ShowKunoichiTargetMulti(0);
                            }
                            this.changeSamuraiMyselfCamera(0, false);
                            this.DisplayEnemyStatus(false);
                            break;
                    }
                    this.m_AttackRangeMulti = attack;
                    this.m_isUpdateAttackRangeMulti = false;
                }

                // Weakness highlighting follows the selected command's element on every frame, not
                // just on range changes.
                this.setEnemyWeak(target_element);

                if (is_single)
                {
                    // Single-target ranges reassign the multiplayer target every frame.
                    this.assignTargetMultiplay();
                }

                m_MainState = checkUIMainInputMulti(action_command, kunoichi_command, samurai_index);
            }
            else
            {
                m_UIMain.HideTarget(m_BattleDemo);
                this.m_AttackRangeMulti = Common.eAttackRange.None;
                this.m_isUpdateAttackRangeMulti = false;
            }
        }

          /// <summary>
          /// Puts a target mark on the center node of the samurai actor at the same index as each
          /// occupied point, so occupied points need a matching actor in m_BattleDemo.Samurai.
          /// </summary>
          void ShowKunoichiTargetMulti()
        {
            m_UIMain.HideTarget(m_BattleDemo);
            for (int idx = 0; idx < m_MultiBattlePointStatus.Length; ++idx)
            {
                if (m_MultiBattlePointStatus[idx].m_IsUsed == false) { continue; }
                GameObject target = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[idx].Object);
                m_UIMain.TargetOne(idx, target, m_BattleDemo.Samurai[idx].getTargetMark(), false, false);
            }
        }
        /// <summary>
        /// Marks only the samurai actor at index i after hiding all others; Update_MultiUI uses
        /// index 0 for the Myself range.
        /// </summary>
        void ShowKunoichiTargetMulti(int i)
        {
             GameObject target = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[i].Object);
            m_UIMain.HideTarget(m_BattleDemo);
            m_UIMain.TargetOne(i, target, m_BattleDemo.Samurai[i].getTargetMark(), false, false);
        }

        #endregion
        #endregion
    }
}
