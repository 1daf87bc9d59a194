/*
 * Loads the battle scene's assets and actors, releases them when the scene ends, and runs a few
 * in-battle coroutines: cooperation ninjutsu demos, the all-attack confirmation and the kunoichi
 * pursuit confirmation. Load runs setup, then Load_Common, then one mode loader (Solo normal or
 * tower, Multi, PVPStandard), then Load_End, which hands the battle point to the camera, demo and
 * UI. Most loaders pool independent coroutines into an ArrayList and pump cCoroutine.Run once per
 * frame until all finish, so their loads overlap. m_ShadowAB and m_ActiveAB are loaded in the
 * common step, passed to the actor loaders, and unloaded afterwards. Bundles come from
 * cFieldAssetCache when it reports Cached, and otherwise from ResourceManager paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.SDebug;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	using eTtyFlag = eTTY;
	public partial class cSceneControllerBattleMain : aSceneController
	{
		////////////////////////////////
		// コルーチン
		private IEnumerator Exec_ReleaseResources(bool isKeep = false)
		{
			// Waits one frame at a time while IsLastHideWait is true, so no resource is released
			// before that condition clears.
			while(IsLastHideWait())
			{
				yield return null;
			}
			
			// Chat shutdown runs only in Multi mode with a chat manager present, and is awaited
			// before the BGM cue sheet is released.
			if(m_Mode == eMode.Multi && m_UIMain.ChatManager != null)
			{//チャットの終了処理
				yield return cGameManager.StartCoroutine(m_UIMain.ChatManager.ExecFinish());
			}
			
			// サウンドの演奏を停止
			if (this.m_BGMName != null) SoundManager.ReleaseCueSheet(this.m_BGMName);
			
			// Tower battles release the tower entries from the field asset cache; this is skipped
			// when cFieldAssetCache.get returns null.
			if(this.m_isTower)
			{// 塔用に作成したキャッシュを開放
				Samurai.App.Field.cFieldAssetCache cache = Samurai.App.Field.cFieldAssetCache.get();
				if( cache != null )
				{
					RleaseBattleDemoCommonSettingsPreLoad_EntryTower(cache);
				}
			}

			this.m_UIMain.releaseEnemyThumbAtlas();
		}

		//============================
		// 忍法 - 協力攻撃
		//============================
		private IEnumerator Exec_Cooperation()
		{
			// The kunoichi is read once and used by both the A and C announcements below.
			cKunoichi kunoichi = this.ParamManager.Player.Kunoichi;

			// 忍法 - 協力攻撃(A)
			if(this.m_BattleCalc.CooperationA == true)
			{
				int index_target = this.m_BattleCalc.CooperationATarget;
				// The target index is looked up among the deck's reserve slots; the announcement
				// fills in the kunoichi name first and the samurai name second.
				cSamurai samurai_target = this.ParamManager.Player.Deck.getSamuraiOnReserve(index_target);
				string message = string.Format(
								Text.Get("BattleMainCooperationAAnnounce"),
								kunoichi.Name, samurai_target.Name);
				this.m_UIMain.ShowMessage(message);
				this.m_BattleDemo.CooperationRushOver(kunoichi.ID, this.m_BattleCalc.CooperationATarget);
				// Polls each frame until the rush demo ends, and only then applies
				// feedbackCooperationA. Because of this wait, C's demo can start only after A's
				// has finished.
				while(this.m_BattleDemo.battleDemoIsEnd() !=true)
				{// 特殊ダメージ対象となるサムライの明滅はデモが終了するまで残す。
					yield return null;
				}
				this.m_BattleCalc.feedbackCooperationA();
			}

			// 忍法 - 協力攻撃（C）
			if(this.m_BattleCalc.CooperationC == true)
			{
				int index_target = this.m_BattleCalc.CooperationCTarget;
				cSamurai samurai_target = this.ParamManager.Player.Deck.getSamuraiOnReserve(index_target);
				string message = string.Format(
								Text.Get("BattleMainCooperationCAnnounce"),
								kunoichi.Name, samurai_target.Name);
				this.m_UIMain.ShowMessage(message);
				this.m_BattleDemo.CooperationRushOver(kunoichi.ID, this.m_BattleCalc.CooperationCTarget);
				while(this.m_BattleDemo.battleDemoIsEnd() !=true)
				{// 特殊ダメージ対象となるサムライの明滅はデモが終了するまで残す。
					yield return null;
				}
				this.m_BattleCalc.feedbackCooperationC();
			}
		}

		//============================
		// 忍法 - 協力攻撃（予兆ディレクション再生
		//============================
		private IEnumerator Exec_PreShowDirection()
		{
			// 忍法 - 協力攻撃(D)
			if(this.m_BattleCalc.CooperationD == true)
			{//予兆ディレクション再生
				// D only plays the protect demo and waits for it to end; no feedback call is made
				// here.
				this.m_BattleDemo.CooperationProtectSamurai(this.ParamManager.Player.Kunoichi.ID, this.m_BattleCalc.CooperationDTarget);
				while(this.m_BattleDemo.battleDemoIsEnd() !=true)
				{// 特殊ダメージ対象となるサムライの明滅はデモが終了するまで残す。
					yield return null;
				}
			}
		}

		/// <summary>
		/// Preloads cut-in data with true and waits for it. In manual mode a declined dialog
		/// destroys the cut-in, while an accepted one starts preloadAllAttackCutIn(false) without
		/// waiting for it. Auto mode records acceptance and starts the same unawaited preload.
		/// </summary>
		private IEnumerator Exec_AllAttack()
		{
			// 全体攻撃
			yield return cGameManager.StartCoroutine( this.preloadAllAttackCutIn(true) );
			if(this.m_UIMain.isAutoMode == false)
			{
				// ダイアログ表示
				yield return cGameManager.StartCoroutine( this.m_UIMain.AllAttackConfirmDialog() );
				if( this.m_UIMain.getResultAllAttackConfirmDialog() == false )
				{
					yield return cGameManager.StartCoroutine( this.m_UIMain.DestroyAllAttackCutIn() );
				}
				else
				{
					cGameManager.StartCoroutine( this.preloadAllAttackCutIn(false) );
				}
			}
			else
			{
				this.m_UIMain.setResultAllAttackConfirmDialog( true );
				cGameManager.StartCoroutine( this.preloadAllAttackCutIn(false) );
			}
		}
		/// <summary>
		/// Pursuit data is preloaded first. In manual mode a declined dialog destroys the pursuit
		/// cut-in; auto mode records acceptance without showing a dialog.
		/// </summary>
		private IEnumerator Exec_KunoichiPursuit()
		{
			// くノ一追撃
			yield return cGameManager.StartCoroutine( this.preloadPursuit() );
			if( this.m_UIMain.isAutoMode == false )
			{
				// ダイアログ表示
				yield return cGameManager.StartCoroutine( this.m_UIMain.KunoichiPursuitConfirmDialog( this.BattleDemo.Kunoichi ) );
				if( this.m_UIMain.getResultKunoichiPursuitConfirmDialog() == false )
				{
					this.m_UIMain.DestroyKunoichiPursuitCutIn();
				}
			}
			else
			{
				this.m_UIMain.setResultKunoichiPursuitConfirmDialog( true );
			}
		}

		//	全体攻撃情報の再Preload
		private IEnumerator Exec_RePreloadAllAttackCutIn()
		{
			// The existing cut-in is destroyed and awaited before the new preload starts, so the
			// two never overlap.
			yield return cGameManager.StartCoroutine( this.m_UIMain.DestroyAllAttackCutIn() );
			yield return cGameManager.StartCoroutine( this.preloadAllAttackCutIn(true) );
		}
		/// <summary>
		/// Always sets m_playEffectBufferAll. If the buffer is playing it is told to wait;
		/// otherwise, if a run has already started, a retry is requested. If neither is true, only
		/// the flag changes.
		/// </summary>
		public void playEffectBufferAll()
		{
			m_playEffectBufferAll = true;
			if( m_BattleCalc.BattleEffectBuffer.isPlaying )
			{
				m_BattleCalc.BattleEffectBuffer.isWaitPlaying = true;
			}
			else
			if( m_playEffectBufferAllStart )
			{
				m_playEffectBufferAllRetry = true;
			}
		}

		public override IEnumerator Load()
		{
			// Read once, so the same indicator that was shown here is hidden at the end.
			String previousSceneName = SceneManager.PreviousSceneName;

			m_GameParamManager = cGameManager.GetInstance().ParamManager;
			m_Player = m_GameParamManager.Player;

			if(!this.Preload)
			{
                // Coming from FieldMain shows the loading indicator. Otherwise tips and the
                // download display are shown, but only if tips are not already visible; the
                // matching hide at the end runs either way.
                if (previousSceneName == "FieldMain")
                {
                    GenericUI.ShowLoading(true);
                }
                else if (!GenericUI.IsTipsShow())
                {
                    GenericUI.ShowTips(true);
                    GenericUI.ShowDownload(true, 1.0f, true);
                }
			}

			// m_lc must stay set while the loaders below run, since each of them calls
			// m_lc.TimeLog; it is cleared only after Load_End.
			m_lc = new cLoadCheck(eTtyFlag.Battle);
			m_lc.TimeLog("start Load");


			SetupSceneParam();
			InitializeBattleFlags();
			InitializeBattleStates();
			// false here means a fresh load; Reload passes true.
			InstantiateBattleObjects(false);

			// Load_Common is awaited first because it creates m_BattlePoint and
			// m_ShadowAB/m_ActiveAB, which the mode loaders and Load_End use.
			yield return cGameManager.StartCoroutine(Load_Common());

			switch(m_Mode)
			{
			case eMode.Solo:
				yield return cGameManager.StartCoroutine(Load_Solo());
				break;
			case eMode.Multi:
				yield return cGameManager.StartCoroutine(Load_Multi());
				break;
			case eMode.PVPStandard:
				yield return cGameManager.StartCoroutine(Load_PVPStandard());
				break;
			}

			// Both shared bundles are unloaded only after every mode loader has finished creating
			// shadows and active marks from them.
			m_ShadowAB.Unload(false);
			m_ActiveAB.Unload(false);

			Load_End();


			m_lc.TimeLog("Load ended...");
			m_lc = null;

			if(!this.Preload)
			{
                if (previousSceneName == "FieldMain")
                {
                    GenericUI.ShowLoading(false);
                }
                else
                {
                    GenericUI.ShowTips(false);
                    GenericUI.ShowDownload(false, 1.0f, true);
                }
			}
		}

		/// <summary>
		/// Repeats a reduced load with no loading UI. The turn is reset first, objects are
		/// reinstantiated with true, and the reserve samurai is initialized before assets load.
		/// Only Solo has a mode step, and Reload_End unloads m_ActiveAB but not m_ShadowAB.
		/// </summary>
		public override IEnumerator Reload()
		{
			m_lc = new cLoadCheck(eTtyFlag.Battle);
			m_lc.TimeLog("start Reload");

			//ターンを再設定する
			m_UIMain.InitTurn();

			InitializeBattleFlags();
			InitializeBattleStates();
			InstantiateBattleObjects( true );
			InitializeReserveSamurai();

			yield return cGameManager.StartCoroutine(Reload_Common());

			switch(m_Mode)
			{
			case eMode.Solo:
				yield return cGameManager.StartCoroutine(Reload_Solo());
				break;
			case eMode.Multi:
				break;
			case eMode.PVPStandard:
				break;
			}

			Reload_End();

			m_lc.TimeLog("Reload ended...");
			m_lc = null;
		}

		/// <summary>
		/// Pools the scene load wait, the UI_Over root (created only if missing), the shadow
		/// bundle, the active bundle and the battle point prefab, then runs them together. A cached
		/// shadow bundle is taken from the cache without a loading wait.
		/// </summary>
		private IEnumerator Load_Common()
		{
			ArrayList corList = new ArrayList();
			cFieldAssetCache cache = cFieldAssetCache.get();

			cCoroutine.Pool(cCoroutine.IsLoadWait(this), corList);

			if(cUtility.GetRoot(eLayer.UI_Over) == null)
			{
				cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), corList);
			}

			if( cache !=null && cache.Cached )
			{
				m_ShadowAB = cache.getAssetBundle( cFieldAssetCache.eCache.Shadow );
			}
			else
			{
				m_ShadowAB = ResourceManager.Load("Actor/Public/shadow/shadow");
				cCoroutine.Pool(cCoroutine.IsLoading(m_ShadowAB), corList);
			}

			m_ActiveAB = ResourceManager.Load("Actor/Public/Active/Active");
			cCoroutine.Pool(cCoroutine.IsLoading(m_ActiveAB), corList);

			cCoroutine.Pool(LoadBattlePointPrefab(), corList);

			
			while(cCoroutine.Run(corList))
			{
				yield return null;
			}

			// In Solo the Samurai0 and Samurai2 node names under "Player/" are swapped before
			// default positions are computed; reversing these two calls would compute positions
			// from the unswapped names.
			if( this.m_Mode == eMode.Solo )
			{
				this.m_BattlePoint.swapBattlePointNodeName( "Player/", "Samurai0", "Samurai2" );
			}
			this.m_BattlePoint.calcDefaultPositionListPlayer();
			// Directional light color, intensity and angle all come from the quest environment.
			this.m_BattlePoint.SetAllDirectionalLightSetting(m_BattleEnvironment.QuestEnvironment.DirectionalLightColor,
							m_BattleEnvironment.QuestEnvironment.DirectionalLightIntensity,
							m_BattleEnvironment.QuestEnvironment.DirectionalLightAngleEuler);
			m_lc.TimeLog("LoadCommon");
		}

		/// <summary>
		/// Same as Load_Common minus the UI_Over root and battle point, which Reload reuses from
		/// the first load.
		/// </summary>
		private IEnumerator Reload_Common()
		{
			ArrayList corList = new ArrayList();
			cFieldAssetCache cache = cFieldAssetCache.get();

			cCoroutine.Pool(cCoroutine.IsLoadWait(this), corList);

			if( cache !=null && cache.Cached )
			{
				m_ShadowAB = cache.getAssetBundle( cFieldAssetCache.eCache.Shadow );
			}
			else
			{
				m_ShadowAB = ResourceManager.Load("Actor/Public/shadow/shadow");
				cCoroutine.Pool(cCoroutine.IsLoading(m_ShadowAB), corList);
			}

			m_ActiveAB = ResourceManager.Load("Actor/Public/Active/Active");
			cCoroutine.Pool(cCoroutine.IsLoading(m_ActiveAB), corList);

			
			while(cCoroutine.Run(corList))
			{
				yield return null;
			}

			m_lc.TimeLog("ReloadCommon");
		}

		private IEnumerator Load_Solo()
		{
			// Tower and normal solo use different loaders. Both then preload all-attack cut-in
			// data and set up the wave or advantage UI.
			if(m_isTower)
			{
				yield return cGameManager.StartCoroutine(Load_SoloTower());
			}
			else
			{
				yield return cGameManager.StartCoroutine(Load_SoloNormal());
			}
			yield return cGameManager.StartCoroutine(preloadAllAttackCutIn(true)); // 全体攻撃カットイン再生に必要な情報をPreload
			this.SetupBattleStartUI();
		}

		private IEnumerator Reload_Solo()
		{
			// The tower branch loads nothing on reload; only the cut-in preload and start UI run.
			if(m_isTower)
			{
			}
			else
			{
				yield return cGameManager.StartCoroutine(Reload_SoloNormal());
			}
			yield return cGameManager.StartCoroutine(preloadAllAttackCutIn(true)); // 全体攻撃カットイン再生に必要な情報をPreload
			this.SetupBattleStartUI();
		}

		private IEnumerator Load_SoloNormal()
		{
			ArrayList corList = new ArrayList();
			cFieldAssetCache cache = cFieldAssetCache.get();
			
			// Field data is loaded and awaited before anything is pooled, including the background
			// name read below.
			yield return cGameManager.StartCoroutine(LoadFieldData());

			cCoroutine.Pool(LoadAndPlayBGM(getBgmNameSolo()), corList);

			// The demo is taken from the cache only when it is Cached; otherwise a warning is
			// logged and Demo is left as it was until Load_End assigns it.
			if( cache !=null && cache.Cached )
			{
				m_BattleDemo.Demo = cache.demo;
			}
			else
			{
				Debug.LogWarning("cache no load!");
			}
			String filename = getFieldBGName();
			cCoroutine.Pool(LoadFieldBG( null , filename ), corList);

			cCoroutine.Pool(Load_SamuraiActor( m_ShadowAB, m_ActiveAB, cache ), corList);
			cCoroutine.Pool(Load_KunoichiActorSolo( m_ShadowAB, m_ActiveAB, cache ), corList);
			// Enemy actors are skipped while preloading, but samurai, kunoichi and UI are still
			// created.
			if(this.Preload == false)
			{
				cCoroutine.Pool(Load_EnemyActorSolo( this.m_ShadowAB, cache ), corList);
			}

			m_BattleResult.Initialize();
			
			cCoroutine.Pool(m_UIMain.Create(false,false), corList);
			
			while(cCoroutine.Run(corList)) yield return null;

			// Thumbnail atlases form a second batch that starts only after UI creation and actor
			// loads in the first batch have all finished.
			corList.Clear();
			cCoroutine.Pool(this.m_UIMain.loadDeckSamuraiThumbAtlas( m_Player.Deck ), corList);
			cCoroutine.Pool(this.m_UIMain.loadEnemyListThumbAtlas( this.m_BattleCalc.Enemy ), corList);

			while(cCoroutine.Run(corList)) yield return null;
			
			
			
			m_lc.TimeLog("Load_SoloNormal");
		}

		private IEnumerator Reload_SoloNormal()
		{
			ArrayList corList = new ArrayList();
			cFieldAssetCache cache = cFieldAssetCache.get();
			
			yield return cGameManager.StartCoroutine(LoadFieldData());

			cCoroutine.Pool(LoadAndPlayBGM(getBgmNameSolo()), corList);

			if( cache !=null && cache.Cached )
			{
				m_BattleDemo.Demo = cache.demo;
			}
			else
			{
				Debug.LogWarning("cache no load!");
			}

			// Samurai are reset synchronously instead of being reloaded; only enemies get new
			// actors, and only the enemy atlas is reloaded.
			this.reloadSamurai();
			cCoroutine.Pool(Load_EnemyActorSolo( m_ShadowAB, cache ), corList);

			m_BattleResult.Initialize();
			
			this.m_UIMain.ResetActionCommand();

			while(cCoroutine.Run(corList)) yield return null;

			corList.Clear();
			cCoroutine.Pool(this.m_UIMain.loadEnemyListThumbAtlas( this.m_BattleCalc.Enemy ), corList);

			while(cCoroutine.Run(corList)) yield return null;
			
			
			
			m_lc.TimeLog("Load_SoloNormal");
		}
		private IEnumerator Load_SoloTower()
		{
			ArrayList corList = new ArrayList();
			cFieldAssetCache cache = cFieldAssetCache.get();

			// Tower data is awaited first because the floor lookup below reads ParamManager.Tower
			// and TowerData.
			yield return cGameManager.StartCoroutine(LoadTowerData());

			cCoroutine.Pool(LoadAndPlayBGM(getBgmNameSolo()), corList);


			cCoroutine.Pool( LoadBattleDemoCommonSettingsPreLoad_EntryTower( cache ), corList);

			cTower tower = this.ParamManager.Tower;
			cTowerData.cFloor floor = this.ParamManager.TowerData.getFloorInfo(tower.EnterableFloor);

			// Both placeholders use floor.BG padded to three digits, e.g. BG 7 gives
			// "Field/No007/F007_Battle".
			String filename = String.Format("Field/No{0:000}/F{0:000}_Battle", floor.BG);
			cCoroutine.Pool(LoadFieldBG( null , filename ), corList);

			cCoroutine.Pool(Load_SamuraiActor( m_ShadowAB, m_ActiveAB, cache ), corList);
			cCoroutine.Pool(Load_KunoichiActorSolo( m_ShadowAB, m_ActiveAB, cache ), corList);
			// Unlike the normal solo loader, enemies are loaded here even during a preload.
			cCoroutine.Pool(Load_EnemyActorSolo( m_ShadowAB, cache ), corList);

			cCoroutine.Pool(m_UIMain.Create(false,false), corList);
			
			while(cCoroutine.Run(corList)) yield return null;

			corList.Clear();
			cCoroutine.Pool(this.m_UIMain.loadDeckSamuraiThumbAtlas( m_Player.Deck ), corList);
			cCoroutine.Pool(this.m_UIMain.loadEnemyListThumbAtlas( this.m_BattleCalc.Enemy ), corList);

			while(cCoroutine.Run(corList)) yield return null;
			
			
			m_lc.TimeLog("Load_SoloTower");
		}
		private IEnumerator Load_PVPStandard()
		{
			ArrayList corList = new ArrayList();
			cFieldAssetCache cache = cFieldAssetCache.get();

			// PVP data is awaited before the pooled loads. The demo comes from a Cached cache;
			// otherwise the PVP demo common settings are pooled for loading instead.
			yield return cGameManager.StartCoroutine(Load_Pvp(cache));

			cCoroutine.Pool(LoadAndPlayBGM(getBgmNamePVPStandard()), corList);

			if( cache !=null && cache.Cached )
			{
				m_BattleDemo.Demo = cache.demo;
			}
			else
			{
				cCoroutine.Pool( LoadBattleDemoCommonSettingsPreLoad_EntryPvp( cache ), corList );
			}
			cCoroutine.Pool(LoadFieldBG( null , "Field/PVP/PVP_Battle_standard" ), corList);

			// The player's and rival's samurai are loaded together; the UI is created with its
			// second flag true.
			cCoroutine.Pool(Load_PvpSamuraiActor( m_ShadowAB, m_ActiveAB, cache ), corList);
			cCoroutine.Pool(Load_PvpRivalSamuraiActor( m_ShadowAB, m_ActiveAB, cache ), corList);

			cCoroutine.Pool(m_UIMain.Create(false,true), corList);
			
			while(cCoroutine.Run(corList)) yield return null;

			corList.Clear();
			// 編成のサムライのサムネイルテクスチャのロード
			cCoroutine.Pool(this.m_UIMain.loadPVPDeckSamuraiThumbAtlas( this.m_PvpMain.PlayerDeck ), corList);
			cCoroutine.Pool(this.m_UIMain.loadRivalDeckSamuraiThumbAtlas( this.m_PvpMain.RivalDeck ), corList);

			while(cCoroutine.Run(corList)) yield return null;

			
			m_lc.TimeLog("Load_PVPStandard");
		}

		private IEnumerator Load_Multi()
		{
			ArrayList corList = new ArrayList();
			cFieldAssetCache cache = cFieldAssetCache.get();

			// Only field data, background, BGM and UI are loaded here; no actors. The cache is
			// required only to be non-null, not Cached, before its demo is used.
			yield return cGameManager.StartCoroutine(LoadFieldData());

			if( cache !=null )
			{
				m_BattleDemo.Demo = cache.demo;
			}
			else
			{
				Debug.LogWarning("cache no load!");
			}
			String filename = getFieldBGName();
			cCoroutine.Pool(LoadFieldBG( null , filename ), corList);

			cCoroutine.Pool(LoadAndPlayBGM(getBgmNameMulti()), corList);
			cCoroutine.Pool(m_UIMain.Create(true,false), corList); // UIはソロマルチ共通
			
			while(cCoroutine.Run(corList)) yield return null;

			this.m_UIMain.ResetActionCommand();

			corList.Clear();
			
			while(cCoroutine.Run(corList)) yield return null;

			
			m_lc.TimeLog("Load_Multi");
		}

		private void Load_End()
		{
			// The same battle point instance is shared by camera, demo and UI.
			m_BattleCamera.BattlePoint = m_BattlePoint;
			m_BattleDemo.BattlePoint = m_BattlePoint;
			m_UIMain.BattlePoint = m_BattlePoint;
			
			m_BattleDemo.bindEnvironment(m_BattleEnvironment);
			
			m_UIMain.Field = m_BattleDemo.Field;

			if(m_Mode == eMode.Solo)
			{
				// Solo fills 10 order slots: 0–4 are reserve-deck samurai and 5–9 are enemies at
				// i-5, e.g. i=7 uses Enemy[2]. Empty slots are skipped. Samurai also get a team
				// order item, and enemies only the main one.
				for(int i=0; i<10; i++)
				{
					cPrefabControllerBattleUIOrderItem item = null;
					cPrefabControllerBattleUIOrderItem teamItem = null;
					if(i < 5)
					{
						// サムライ
						cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);
						if( samurai == null )
						{
							continue;
						}
						item = this.m_UIMain.GetSamuraiOrder(i);
						item.SetSamurai(samurai);
						item.SetRole(i, samurai);

						teamItem = this.m_UIMain.GetSamuraiTeamOrder(i);
						teamItem.SetSamurai(samurai);
						teamItem.SetRole(i, samurai);
						
					}
					else
					{
						// エネミー
						int enemy_idx = i - 5;
						cEnemy enemy = m_BattleCalc.Enemy[enemy_idx];
						if( enemy == null )
						{
							continue;
						}
						item = this.m_UIMain.GetEnemyOrder(enemy_idx);
						item.SetEnemy(enemy, enemy_idx);
					}
					
					item.UpdateHPMP(false,false);
					if(teamItem != null)
					{
						teamItem.UpdateHPMP(false,false);
					}
				}
			}
			else if(m_Mode == eMode.PVPStandard)
			{
				this.SetOrderItemForPvp();
				this.m_PvpMain.UIMain = m_UIMain;
			}


			// The cache is dereferenced without a null check, so cFieldAssetCache.get must return
			// an instance by this point; the demo is assigned from it in every mode.
			cFieldAssetCache cache = cFieldAssetCache.get();

			m_BattleDemo.Demo = cache.demo;




			LoadEnd();
		}

		private void Reload_End()
		{
			// Releases only the active bundle loaded by Reload_Common.
			m_ActiveAB.Unload(false);
		}

		#region ロード
		
		// バトルポイント
		private IEnumerator LoadBattlePointPrefab()
		{
			// Uses the cached BattlePoint0 bundle or loads GetBattlePointPath, instantiates the
			// prefab at the origin on Action3D, and then unloads the bundle in both cases.
			cFieldAssetCache cache = cFieldAssetCache.get();
			cAssetBundle ab = null;
			if( cache !=null && cache.Cached )
			{
				ab = cache.getAssetBundle( cFieldAssetCache.eCache.BattlePoint0 );
			}
			else
			{
				ab = ResourceManager.Load(GetBattlePointPath());
				while(ab.IsLoading) yield return null;
			}

			m_BattlePoint = ResourceManager.InstantiateBattlePoint(ab.Object, Vector3.zero, Quaternion.identity, eLayer.Action3D);

			ab.Unload(false);
		}

		// バトルフィールド背景モデル
		private IEnumerator LoadFieldBG( cFieldAssetCache cache=null , String filename="Field/No024/F024_Battle" )
		{
			// isLoadAB makes sure a cache-owned bundle is never unloaded here. Every caller in
			// this file passes a null cache, so the bundle is always loaded from filename.
			bool isLoadAB = false;
			cAssetBundle ab = null;
			if( cache !=null && cache.Cached )
			{
				ab = cache.getAssetBundle( cFieldAssetCache.eCache.BattleStage );
			}
			else
			{
				ab = ResourceManager.Load(filename);
				while(ab.IsLoading) yield return null;
				isLoadAB = true;
			}

			m_BattleDemo.Field = ResourceManager.InstantiateField(ab.Object, new Vector3(0, -0.01f, 0), Quaternion.identity, eLayer.Action3D);

			if(isLoadAB)
			{// AssetBundleを個別に読んでいた場合だけ、AssetBundleを破棄する。
				ab.Unload(false);
			}
		}

		private String getFieldBGName()
		{
			String defaultPath = "Field/No024/F024_Battle";
            cFieldData fieldData = m_GameParamManager.FieldData;
			// Falls back to the fixed default stage when no field data is present.
			String filename = ( fieldData !=null ) ? fieldData.GetBattleName() : defaultPath ;
			return filename;
		}

		// ロードとこのシーンで流すＢＧＭ
		private IEnumerator LoadAndPlayBGM(String bgmName)
		{
			// During a preload neither m_BGMName nor playback is set, so the release step skips
			// its cue sheet.
			if(!this.Preload)
			{
				m_BGMName = bgmName;
				yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(bgmName));
				playBgm(false);
			}
		}

		private void SetupBattleStartUI()
		{
			// Waveを使用するかどうか
			if(m_isWave)
			{
				m_UIMain.UpdateWave(m_WaveCount, m_WaveEnemyCount);
				m_UIMain.Wave = true;
				m_UIMain.ShowWave();
			}
			else
			{
				m_UIMain.SetAdvantage(m_Advantage);
				m_UIMain.HideWave();
			}
		}

		private void AttachBattlePointSamuraiActor(cMbActorControllerCommonSamurai actor, cSamurai samurai, int i)
		{
			// Scale and uki are read before ClearBattleStatus, and uki becomes the actor's local
			// height and camera-position input.
			float scale = samurai.Scale;
			float uki = samurai.Uki;
			samurai.ClearBattleStatus(false,true);
			samurai.Getaway = false;
			
			cMbBattlePointNode Node = m_BattlePoint.GetTargetNode(m_BattleDemo.getSamuraiNodeName(i));
			Node.AttachActor(actor);
			actor.StartPosition = Node.transform.position;
			actor.StartRotation = Node.transform.rotation;
			actor.SetLocalHeight(uki);
			actor.AttachAppearanceComponent();
			actor.setRimLightParam(m_BattleEnvironment.QuestEnvironment.RimColor, m_BattleEnvironment.QuestEnvironment.RimPower);
			actor.setOutlineParam(m_BattleEnvironment.QuestEnvironment.OutlineColor, m_BattleEnvironment.QuestEnvironment.OutlinePower);
			actor.IndexBattleMain = i;
			
			// A dead samurai's actor is put into its dead state at placement.
			if(samurai.IsDead)
			{
				actor.Dead(false);
			}
			
			// The actor, camera position and look-at dummy are all stored under the same deck
			// index i.
			m_BattleDemo.Samurai[i] = actor;
			m_BattlePoint.SetSamuraiEntireCameraPosition(m_BattleDemo.getSamuraiNodeIndex(i), scale, uki);
			m_LookatDummyObject[i] = createLookatDummyObject(Node, actor);
		}

		private IEnumerator Load_SamuraiActor_Reserve( cSamuraiResourceLoader samuraiLoader , cAssetBundle shadow_ab, cAssetBundle target_ab )
		{
			cFieldAssetCache cache = cFieldAssetCache.get();
			
			// Prefers the deck's reserve samurai, then the friend samurai; with neither, it ends
			// early and m_ReserveActorSamurai stays unchanged.
			if( this.ParamManager.Player.Deck.reserveIndex >= 0 )
			{
				cSamurai samurai = this.ParamManager.Player.Deck.getSamurai(this.ParamManager.Player.Deck.reserveIndex);
				yield return cGameManager.StartCoroutine(samuraiLoader.Load( samurai, this.ParamManager.Player.Deck.reserveIndex, cache ));
			}
			else
			if( this.ParamManager.Player.Deck.getFriendSamuraiIndex() >= 0 )
			{
				cSamurai samurai = this.ParamManager.Player.Deck.getFriendSamurai();
				yield return cGameManager.StartCoroutine(samuraiLoader.Load( samurai, this.ParamManager.Player.Deck.getFriendSamuraiIndex(), cache ));
			}
			else
			{
				yield break;
			}

			cMbActorControllerCommonSamurai actor = samuraiLoader.getLastLoadSamuraiActor();
			actor.createShadow( shadow_ab );
			actor.createTarget( target_ab );
			actor.InterceptDemoName = "SamuraiInterceptHit001";
			// Layer 0 (Unity's Default layer) takes the reserve actor off the Action3D layer used
			// by placed actors.
			CSTransform.ChangeLayerWithChildren(actor.Object, 0);
			this.m_ReserveActorSamurai = actor;
		}

		private IEnumerator Load_SamuraiActor( cAssetBundle shadow_ab, cAssetBundle target_ab, cFieldAssetCache cache )
		{
			// ロード用クラスのインスタンス作成。
			cSamuraiResourceLoader samuraiLoader = new cSamuraiResourceLoader(this, eLayer.Action3D);


			cSamurai samurai_reserve = this.m_Player.Deck.getReservedSamurai(); // 予備のサムライ
			// サムライ
			for(int i=0; i<5; i++)
			{
				if(m_Player != null)
				{
					cDeck deck = m_Player.Deck;

					cSamurai samurai = deck.getSamurai(i);
					if( samurai == null )
					{
						continue;
					}
				
					if( this.m_isTower && samurai.Friend )
					{// 塔の場合は、フレンドは出さない。
						continue;
					}
					
					// Friends use the deck's friend index as their cache slot, and others use
					// their own slot.
					int cache_index = ( samurai.Friend == false ) ? i : deck.getFriendSamuraiIndex() ;
					// サムライのモデルと、アニメーションをロード
					ArrayList corList = new ArrayList();
					cCoroutine.Pool( samuraiLoader.Load( samurai,cache_index, cache ), corList );
					while(cCoroutine.Run(corList)) yield return null;
					
					// サムライ配置
					cMbActorControllerCommonSamurai actor = samuraiLoader.getLastLoadSamuraiActor();
					actor.createShadow( shadow_ab );
					actor.createActiveMark( target_ab );
					actor.InterceptDemoName = "SamuraiInterceptHit001";
					// The reserved samurai is not placed on a node; it is parked on layer 0, and
					// the swap performance plays when reserveIndex is at least 0.
					if( samurai != samurai_reserve )
					{
						this.AttachBattlePointSamuraiActor( actor, samurai , i);
					}
					else
					{
						CSTransform.ChangeLayerWithChildren(actor.Object, 0);
						this.m_ReserveActorSamurai = actor;
						int reserveIndex = this.m_Player.Deck.reserveIndex;
						if( reserveIndex >= 0 )
						{
							// 予備サムライがいるなら持ち替えパフォーマンス再生
							swapDeadSamuraiToReserveSamurai( reserveIndex , false );
						}
					}
				}
			}

			// 破棄
			samuraiLoader.Release();

			// インスタンスを破棄
			samuraiLoader = null;
		}
		
		private IEnumerator Load_KunoichiActorCommon(cAssetBundle shadow_ab, cAssetBundle target_ab, cFieldAssetCache cache, 
			eKunoichi ID, eWeapon weapon, string node_name, string controller_name )
		{
			// The kunoichi bundle comes from the cache when Cached, otherwise from the skin's
			// actor path; it is unloaded at the end either way.
			cKunoichiData data = m_GameParamManager.getKunoichiData(ID);
			float scale = data.Scale;
			eElement element = data.Element;
			
			cAssetBundle ab = null;
			if( cache !=null && cache.Cached )
			{
				ab = cache.getAssetBundle( cFieldAssetCache.eCache.Kunoichi );
			}
			else
			{
				ab = ResourceManager.Load(data.ActorPathFromSkin);
				while(ab.IsLoading) yield return null;
			}

			cAssetBundle ab2 = null;
			
			ArrayList corList = new ArrayList();
			
			aMbActorControllerCommonBattle actor = (aMbActorControllerCommonBattle)
				ResourceManager.InstantiatePrefabActor( ab.Object,
														cResourceManager.eActorScene.Battle,
													    ( ab2 == null ) ? null : ab2.Object,
													    controller_name, this,
													    eLayer.Action3D,
													    "Kunoichi", scale );
			// The actor stays hidden while its related battle resources load, and is shown only
			// after it is attached to its node.
			actor.Hide();
			
			actor.LoadRelatedResource(eActorCommonSetting.Battle);
			cCoroutine.Pool(cCoroutine.IsLoading(actor), corList);
			
			while(cCoroutine.Run(corList)) yield return null;
			
			
			actor.Element = element;

			actor.createShadow(shadow_ab);
			actor.createActiveMark(target_ab);;
			
			//バトルポイント上にくノ一アクターを配置する
			cMbBattlePointNode Node = this.m_BattlePoint.GetTargetNode(node_name);
			Node.AttachActor(actor);
			
			actor.Show();
			actor.StartPosition = Node.transform.position;
			actor.StartRotation = Node.transform.rotation;
			
			actor.AttachAppearanceComponent();
			actor.setRimLightParam(this.m_BattleEnvironment.QuestEnvironment.RimColor, this.m_BattleEnvironment.QuestEnvironment.RimPower);
			actor.setOutlineParam(this.m_BattleEnvironment.QuestEnvironment.OutlineColor, this.m_BattleEnvironment.QuestEnvironment.OutlinePower);
			
			this.m_BattlePoint.SetKunoichiEntireCameraPosition( scale ,0);
			this.m_ActorKunoichiTemporary = actor;
			
			// くノ一にその武器を持たせる
			if(weapon == eWeapon.None)
			{
				switch(data.WeaponEquipType)
				{
				case	eWeaponType.Kunoichi1:	weapon = eWeapon.Kunoichi1001;	break;
				case	eWeaponType.Kunoichi2:	weapon = eWeapon.Kunoichi2001;	break;
				case	eWeaponType.Kunoichi3:	weapon = eWeapon.Kunoichi3001;	break;
				case	eWeaponType.Kunoichi4:	weapon = eWeapon.Kunoichi4001;	break;
				}
			}
			
			cWeaponData weapon_data = ParamManager.getWeaponData(weapon);
			String model_resource = weapon_data.ActorPath;
			
			// The weapon bundle is loaded per call and unloaded right after the weapon is created;
			// both hand models are then hidden.
			cAssetBundle ab_weapon = ResourceManager.Load(model_resource);
			while(ab_weapon.IsLoading) yield return null;
			
			actor.createWeapon(ab_weapon.Object, weapon_data, this, eLayer.Action3D);
			ab_weapon.Unload(false);
			
			// 装備のモデルの非表示
			actor.OnDemoHideWeaponR();	// 利き手
			actor.OnDemoHideWeaponL();	// 反対

			ab.Unload(false);
			if(ab2 !=null)
			{
				ab2.Unload(false);
			}
		}

		private IEnumerator Load_KunoichiActorSolo(cAssetBundle shadow_ab, cAssetBundle target_ab, cFieldAssetCache cache)
		{
			string node_name = "Player/Kunoichi";
			if(m_Player != null)
			{
				// 忍法開始時の勢い値フィードバック
				cKunoichi kunoichi = this.m_Player.Kunoichi;
				// Skill feedback is applied before the actor loads. A kunoichi without a weapon
				// passes None so the common loader picks a default, and with no player kunoichi
				// No001 is used.
				kunoichi.feedbackBattleKunoichiSkill();

				eWeapon weapon = (kunoichi.Weapon == null) ? eWeapon.None : kunoichi.Weapon.ID;

				yield return cGameManager.StartCoroutine(
					Load_KunoichiActorCommon( shadow_ab, target_ab, cache, 
						kunoichi.ID, weapon, node_name, "Battle.cMbActorControllerCommonKunoichi") );
			}
			else
			{
				yield return cGameManager.StartCoroutine(
					Load_KunoichiActorCommon( shadow_ab, target_ab, cache, 
						eKunoichi.No001, eWeapon.None, node_name, "Battle.cMbActorControllerCommonKunoichi") );
			}

			// Read from m_ActorKunoichiTemporary, which the common loader sets; the "as" cast
			// leaves null if the actor is not a cMbActorControllerCommonKunoichi.
			this.m_BattleDemo.Kunoichi = this.m_ActorKunoichiTemporary as cMbActorControllerCommonKunoichi;
		}
		#endregion
	}
}
