/*
 * Runs the home screen's quest selection. Load rebuilds or reuses a static cLocalData from the
 * scene arguments, syncs quest flags, and creates the list UI for the genre plus the background,
 * kunoichi life gauge, common menu and kunoichi actor. Exec then runs a phase loop (list, stage,
 * entry and friend), in which each UI controller's execute coroutine leaves a Result that picks
 * the next phase. The phase that ends the loop picks the next scene: story select, party edit,
 * another scene, the field or the return scene. Because cLocalData is static, the selection
 * survives a trip to party edit or story select and is rebuilt only after it is nulled.
 */
using Samurai.App.Common;
using Samurai.Network;
using Samurai.ThreeD;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Home
{
	/// <summary>
	/// Scene controller for quest selection; its Update only forwards to the base once ExecWait is
	/// true.
	/// </summary>
	public class cSceneControllerHomeQuestSelect : aSceneController
	{
		/// <summary>
		/// Cue sheet that playBGM loads if it is not already present and that stopBGM releases on
		/// every exit path.
		/// </summary>
		private const string BgmName = "BGM_0003";

		/// <summary>
		/// Not set on the camera directly; setupActorCamera hands it to cMb3DAdjustVerticalAspect
		/// as the base field of view.
		/// </summary>
		private const float ActorCameraFieldOfView = 15f;
		private const float ActorCameraNearClip = 0.3f;
		private const float ActorCameraFarClip = 400f;

		/// <summary>
		/// Number of decks that clearFriendSamurai visits, indices 0 through 9.
		/// </summary>
		private const int PartySetNum = 10;

		/// <summary>
		/// Selection state kept across scene visits in the static m_LocalData; Load fills it only
		/// when it is null.
		/// </summary>
		private class cLocalData
		{
			/// <summary>
			/// Cast from SceneManager.Argument; it decides which list UI is built and which list
			/// phase Stage's Prev returns to.
			/// </summary>
			public eGenre Genre;
			/// <summary>
			/// Chapter shown by the scenario list; clamped to the playable maximum on rebuild and
			/// passed to HomeScenarioSelect as "Story=".
			/// </summary>
			public int Story;
			public int Part;
			/// <summary>
			/// Quest picked in a list phase; each list phase resets it to zero, and zero disables
			/// the direct jump to Stage.
			/// </summary>
			public int QuestID;
			/// <summary>
			/// Stage quest picked in Stage; gotoField copies it into FieldID, and it also feeds the
			/// menu title in showCommonUI.
			/// </summary>
			public int StageQuestID;
			public eQuestDifficulty Difficulty;
			/// <summary>
			/// Friend picked in the Friend phase; it is handed to the entry UI and consumed and
			/// cleared by gotoField.
			/// </summary>
			public cFriend Friend;
			public eBoostItem BoostItem;
			/// <summary>
			/// Last phase entered; when m_LocalData survives a scene change, Exec restarts from
			/// this phase.
			/// </summary>
			public ePhase Phase;
			/// <summary>
			/// Field type read from the common menu when a stage is chosen; it is reapplied with
			/// changeField before Entry and Friend run.
			/// </summary>
			public eFieldType Field;
		}
		/// <summary>
		/// Null means the next Load builds fresh state; InitializeStaticComponent, a global-menu
		/// entry, gotoField and gotoHome all null it.
		/// </summary>
		private static cLocalData m_LocalData = null;

		private cPrefabControllerCommonBackground m_Background;
		private cPrefabControllerHomeUIQuestKunoichi m_KunoichiLife;
		private cPrefabControllerHomeUIScenarioPartSelect m_ScenarioPartSelect;
		private cPrefabControllerHomeUICharaQuestSelect m_CharaQuestSelect;
		private cPrefabControllerHomeUIEventQuestSelect m_EventQuestSelect;
		private cPrefabControllerHomeUICommonQuestMenu m_CommonMenu;
		private cPrefabControllerHomeUIQuestStageSelect m_StageSelect;
		private cPrefabControllerHomeUIQuestFriendSelect m_FriendSelect;
		private cPrefabControllerHomeUIQuestEntry m_Entry;
		/// <summary>
		/// Kunoichi whose actor is currently loaded; ChangeKunoichi compares the player's current
		/// kunoichi against it by reference.
		/// </summary>
		private cKunoichi m_Kunoichi;
		private cMbActorControllerHomeKunoichi m_KunoichiActor;
		/// <summary>
		/// Environment settings fetched by InitializeLayer; LoadKunoichi reads rim and outline
		/// values from it.
		/// </summary>
		private cUIEnvironment m_Env;
		private readonly static Vector3 ActorCameraPosition = new Vector3(-0.04f, 1.146f, 6.95f);
		private readonly static Vector3 ActorCameraEulerAngle = new Vector3(0f, 180f, 0f);
		private readonly static Vector3 ActorLightPosition = new Vector3(0f, 1.5f, 0f);
		/// <summary>
		/// Scene used by gotoHome; it defaults to the return scene argument and is overwritten by
		/// NextScene on Exit results.
		/// </summary>
		private string m_HomeScene;
		/// <summary>
		/// Copied from the entry UI on Next and passed to setQuestSequence when the field starts.
		/// </summary>
		private bool m_WaveGame;
		/// <summary>
		/// Target scene for gotoOtherScene, which clears it after use.
		/// </summary>
		private string m_SafeSceneChange;
		/// <summary>
		/// Makes stage select treat the visit like a retry, and turns Prev from Entry into a
		/// fade-out back to the growth detail scene.
		/// </summary>
		private bool m_FromGrowthDetail;
		/// <summary>
		/// True when the "Retry" scene value is 1; it is forced false unless the visit jumps
		/// straight to Stage, and cleared after the first stage run.
		/// </summary>
		private bool m_Retry;
		private Camera m_ActorDetailCamera;

		/// <summary>
		/// Argument values other than Scenario and Chara, including unnamed integers, fall into the
		/// event branches of every switch.
		/// </summary>
		private enum eGenre
		{
			Scenario,
			Chara,
			Event,
		}

		/// <summary>
		/// Exec's loop states; Start ends the loop with the UI still shown, and each phase without
		/// its own case hides the common UI and ends it, leaving the post-loop switch to choose the
		/// scene.
		/// </summary>
		private enum ePhase
		{
			Scenario,
			Chara,
			Event,
			Stage,
			Friend,
			Entry,
			Start,
			Exit,
			Edit,
			Story,
			SafeSceneChange,
			EventQuest,	// 呼ばれないはず
		}

		/// <summary>
		/// Thumbnail bundles that Exec starts loading before the BGM and releases after the phase
		/// loop.
		/// </summary>
		public class cThumbPreloader : aAssetBundlePreloader
		{
			public override void StartLoad(cResourceManager rm)
			{
				StartLoadAssetBundle(rm, "UI/Common/SamuraiThumb");
				StartLoadAssetBundle(rm, "UI/Common/ItemThumb");
			}
		}

		/// <summary>
		/// Forces the next Load to rebuild the selection from scene arguments.
		/// </summary>
		public static void InitializeStaticComponent()
		{
			m_LocalData = null;
		}

		/// <summary>
		/// Has no effect when no selection is stored; a later rebuild recomputes Story from the
		/// remembered value.
		/// </summary>
		public static void setStoryNo(int no)
		{
			if (m_LocalData != null)
			{
				m_LocalData.Story = no;
			}
		}

		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			if (!ExecWait) return;
			base.Update();
		}

		/// <summary>
		/// Waits for LoadWait, ensures the Detail3D and UI_Over roots exist, resolves the return
		/// scene and flags, rebuilds m_LocalData when needed, then creates the UI controllers and
		/// the actor before calling LoadEnd.
		/// </summary>
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);
			while (!LoadWait)
			{
				yield return null;
			}

			GameManager.ParamManager.Player.RecoveryQuestDeck();

			// Reused later for the background, life gauge and menu creation; each batch is pumped
			// until cCoroutine.Run returns false.
			ArrayList coroutineList = new ArrayList();
			// Roots are created only when missing, so returning to this scene does not duplicate
			// them.
			if (cUtility.GetRoot(eLayer.Detail3D) == null)
			{
				cCoroutine.Pool(cUtility.CreateRoot(eLayer.Detail3D) , coroutineList);
			}
			if (cUtility.GetRoot(eLayer.UI_Over) == null)
			{
				cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over) , coroutineList);
			}
			while(cCoroutine.Run(coroutineList))
			{
				yield return null;
			}

			// 遷移元
			m_HomeScene = SceneManager.GetValue("ReturnSceneName", false);
			// An empty return scene value falls back to the home main scene.
			if (m_HomeScene == string.Empty)
			{
				m_HomeScene = "HomeMain";
			}

			int fromGlobalMenu = SceneManager.GetValueInt("FromGlobalMenu" , false);
			// Coming from the global menu discards any remembered selection and growth detail
			// state, so the block below rebuilds from the arguments.
			if (fromGlobalMenu == 1)
			{
				m_LocalData = null;
				cSceneControllerHomeUnitGrowthDetail.ResetGrowthDetailParam();
			}

			if (cSceneControllerHomeUnitGrowthDetail.CheckFromGrowthDetail())
			{
				m_FromGrowthDetail = true;
			}

			m_Retry = SceneManager.GetValueInt("Retry" , false) == 1;

			if (m_LocalData == null)
			{
				// フレンド侍情報をクリア
				clearFriendSamurai();

				cQuestTable qtable = GameManager.ParamManager.QuestTable;
				m_LocalData = new cLocalData();
				m_LocalData.Genre = (eGenre)SceneManager.Argument;
				// The chained assignment resets both the stored boost and the global boost item to
				// None.
				m_LocalData.BoostItem = GameManager.ParamManager.BoostItem = eBoostItem.None;
				m_LocalData.QuestID = SceneManager.GetValueInt("questID" , false);
				m_LocalData.StageQuestID = SceneManager.GetValueInt("stageQuestID" , false);

				eQuestDifficulty difficulty = eQuestDifficulty.Normal;
				// Only scenario quests use a chosen difficulty; the other genres keep Normal.
				if (m_LocalData.Genre == eGenre.Scenario)
				{
					// 難易度は「シーン引数 → メモリー値」の順で適用
					string sceneDifficultyStr = SceneManager.GetValue("stageDifficulty", false);
					int sceneDifficultyInt;	// out対象=変数
					// A numeric scene value such as "2" is cast straight to the enum; a missing or
					// non-numeric one falls back to the remembered difficulty.
					if (int.TryParse(sceneDifficultyStr, out sceneDifficultyInt))
					{
						difficulty = (eQuestDifficulty)sceneDifficultyInt;
					}
					else
					{
						// メモリーに保存された難易度
						difficulty = GameManager.ParamManager.UIRemembrance.QuestDifficulty;
					}
					// 最初のクエストからストーリー値を取得
					cQuestInfomation headinfo = qtable.get(m_LocalData.QuestID);
					if (headinfo != null)
					{
						GameManager.ParamManager.UIRemembrance.QuestStory = headinfo.Story;
					}
					// このストーリーでプレイ可能な最大の難易度を設定する
					cQuestInfomation stageinfo = qtable.get(m_LocalData.StageQuestID);
					// Steps difficulty down until the stage reports it playable; for example,
					// starting at value 2 with only value 1 playable, it stops at 1. Normal itself
					// is never checked, and the loop is skipped when there is no stage quest.
					if (m_LocalData.StageQuestID != 0 && stageinfo != null)
					{
						while (difficulty > eQuestDifficulty.Normal)
						{
							if (stageinfo.checkPlayable(difficulty, true))
							{
								break;
							}
							difficulty--;
						}
					}
					// Written back because the scenario UI creation below rereads the difficulty
					// from UIRemembrance.
					GameManager.ParamManager.UIRemembrance.QuestDifficulty = difficulty;
				}
				m_LocalData.Difficulty = difficulty;

				if (m_LocalData.QuestID != 0)
				{
					cQuestInfomation info = qtable.get(m_LocalData.QuestID);
					if (info != null)
					{
						m_LocalData.Part = info.Part;
					}
				}

				switch (m_LocalData.Genre)
				{
					case eGenre.Scenario:
						// A direct jump needs both IDs and an open quest; otherwise the list phase
						// starts and a retry flag has no meaning.
						if (checkJumpToStage())
						{
							m_LocalData.Phase = ePhase.Stage;
						}
						else
						{
							m_Retry = false;
							m_LocalData.Phase = ePhase.Scenario;
						}
						// データ更新
						yield return cGameManager.StartCoroutine(qtable.syncQuestFlag(eQuestGenre.Scenario));
						// 前回ストーリー番号
						int story = GameManager.ParamManager.UIRemembrance.QuestStory;
						int playable_max = qtable.getPlayableScenarioQuestMax();
						// Zero means no chapter is remembered; for example, a remembered chapter 7
						// with a playable maximum of 5 becomes 5 and is stored back.
						if (story == 0 || story > playable_max)
						{
							story = playable_max;
							GameManager.ParamManager.UIRemembrance.QuestStory = story;
						}
						m_LocalData.Story = story;
						break;

					case eGenre.Chara:
						if (checkJumpToStage())
						{
							m_LocalData.Phase = ePhase.Stage;
						}
						else
						{
							m_Retry = false;
							m_LocalData.Phase = ePhase.Chara;
						}
						// データ更新
						yield return cGameManager.StartCoroutine(qtable.syncQuestFlag(eQuestGenre.Chara));
						break;

					default:
						{
							// 最新の開催情報を取ってくる
							cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
							// The event data refresh runs before checkJumpToStage and before the
							// flag syncs below.
							yield return cGameManager.StartCoroutine(server.updateEventQuest());

							if (checkJumpToStage())
							{
								m_LocalData.Phase = ePhase.Stage;
								// 直接遷移の場合は開催状況を確認
								cQuestInfomation info = qtable.get(m_LocalData.QuestID);
								if (info != null)
								{
									// Kunoichi and Key quests reached directly get their own
									// genre's flags synced before the general event sync.
									if (info.Genre == eQuestGenre.Kunoichi || info.Genre == eQuestGenre.Key)
									{
										yield return cGameManager.StartCoroutine(qtable.syncQuestFlag(info.Genre));
									}
								}
							}
							else
							{
								m_Retry = false;
								m_LocalData.Phase = ePhase.Event;
							}
							// 開催期間絡みがあるので最後に呼ぶ
							yield return cGameManager.StartCoroutine(qtable.syncQuestFlag(eQuestGenre.Event));
						}
						break;
				}
			}

			// 汎用メニューロード
			if (GenericUI.IsNotExistGenericMenu)
			{
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}

			// Runs even when m_LocalData survived, so the genre's list UI is always rebuilt; only
			// the scenario list receives the Part to open at.
			switch (m_LocalData.Genre)
			{
				case eGenre.Scenario:
					m_ScenarioPartSelect = new cPrefabControllerHomeUIScenarioPartSelect(this);
					m_LocalData.Difficulty = GameManager.ParamManager.UIRemembrance.QuestDifficulty;
					yield return cGameManager.StartCoroutine(m_ScenarioPartSelect.create(m_LocalData.Difficulty, m_LocalData.Story, m_LocalData.Part));
					break;
				case eGenre.Chara:
					m_CharaQuestSelect = new cPrefabControllerHomeUICharaQuestSelect(this);
					yield return cGameManager.StartCoroutine(m_CharaQuestSelect.create());
					break;
				default:
					m_EventQuestSelect = new cPrefabControllerHomeUIEventQuestSelect(this);
					yield return cGameManager.StartCoroutine(m_EventQuestSelect.create());
					break;
			}

			// Keeps the background and UI binder bundles loading until the pooled creations below
			// finish; it is released after them.
			var preloader = new cEmptyAssetBundlePreloader();
			preloader.StartLoadAssetBundle(ResourceManager, "UI/Common/Background");
			preloader.StartLoadBinder(ResourceManager, "UI/Home", new string[] { "UIQuestKunoichi", "UIQuestCommon" });
			while (preloader.IsLoading)
			{
				yield return null;
			}

			// 背景生成
			m_Background = new cPrefabControllerCommonBackground(this);
			// Background, mark atlas, life gauge and common menu creation run together and are
			// pumped in one loop.
			cCoroutine.Pool(m_Background.create(), coroutineList);
			// くノ一生命力
			cCoroutine.Pool(GameManager.ParamManager.Player.Kunoichi.loadMarkAtlas(false), coroutineList);
			m_KunoichiLife = new cPrefabControllerHomeUIQuestKunoichi(this);
			cCoroutine.Pool(m_KunoichiLife.create(eLayer.UI_Over), coroutineList);
			// フッダー
			m_CommonMenu = new cPrefabControllerHomeUICommonQuestMenu(this);
			cCoroutine.Pool(m_CommonMenu.create(), coroutineList);
			while (cCoroutine.Run(coroutineList))
			{
				yield return null;
			}

			preloader.Release();

			// くノ一本体
			m_Kunoichi = GameManager.ParamManager.Player.Kunoichi;
			// The actor is loaded only when the player has a kunoichi.
			if (m_Kunoichi != null)
			{
				yield return cGameManager.StartCoroutine(LoadKunoichi(m_Kunoichi, true));
			}

			GenericUI.ShowLoading(false);

			LoadEnd();
		}

		/// <summary>
		/// Releases the kunoichi mark atlas, then waits while the stage and friend UIs still report
		/// IsFinishPlaying.
		/// </summary>
		private IEnumerator release()
		{
			GameManager.ParamManager.Player.Kunoichi.releaseMarkAtlas();
			if (m_StageSelect != null)
			{
				while (m_StageSelect.IsFinishPlaying)
				{
					yield return null;
				}
			}
			if (m_FriendSelect != null)
			{
				while (m_FriendSelect.IsFinishPlaying)
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// Starts the preloaders and BGM, waits until every created controller is initialized, runs
		/// the phase loop, then tears down and moves to the scene chosen by the final phase.
		/// </summary>
		public override IEnumerator Exec()
		{
			var thumb_preloader = new cThumbPreloader();
			thumb_preloader.StartLoad(ResourceManager);

			var detail_preloader = new Common.cUnitStatusDetailPreloader();
			detail_preloader.StartLoad(ResourceManager);

			yield return cGameManager.StartCoroutine(playBGM());
			while (!ExecWait)
			{
				yield return null;
			}

			cQuestInfomation quest = null;

			// IsFirstShowWait and IsLastHideWait both return false here, so these waits pass at
			// once.
			while (IsFirstShowWait())
			{
				yield return null;
			}

			while (!m_Background.IsInitialize)
			{
				yield return null;
			}
			while (!m_CommonMenu.IsInitialize)
			{
				yield return null;
			}
			while (!m_KunoichiLife.IsInitialize)
			{
				yield return null;
			}
			switch (m_LocalData.Genre)
			{
				case eGenre.Scenario:
					while (!m_ScenarioPartSelect.IsInitialize)
					{
						yield return null;
					}
					break;
				case eGenre.Chara:
					while (!m_CharaQuestSelect.IsInitialize)
					{
						yield return null;
					}
					break;
				default:
					while (!m_EventQuestSelect.IsInitialize)
					{
						yield return null;
					}
					break;
			}

			// The difficulty display is only shown for the scenario genre.
			m_CommonMenu.setDifficultyDisplay(m_LocalData.Genre == eGenre.Scenario);

			m_CommonMenu.setDifficulty(m_LocalData.Difficulty);
			m_KunoichiLife.setKunoichi(GameManager.ParamManager.Player.Kunoichi);
			m_KunoichiLife.Show(0.0f);
			// The actor stays hidden until showCommonUI first shows the background.
			m_KunoichiActor.Hide();

			// メインループ

			bool loop = true;
			// Starts from the phase chosen in Load or remembered from the previous visit.
			ePhase phase = m_LocalData.Phase;
			while (!IsDestroy && loop)
			{
				// Yields one frame before every phase, including after a phase that only changed
				// the phase value.
				yield return null;

				switch (phase)
				{
					case ePhase.Scenario:
						hideCommonUI();
						m_LocalData.Phase = phase;
						// Inner loop for chapter paging: PrevStory and NextStory destroy the list
						// UI and recreate it for the new chapter; every other result breaks out
						// with a new phase.
						while (true)
						{
							m_LocalData.QuestID = 0;
							// セレクトシーンからの復帰時用にリロード
							m_LocalData.Difficulty = GameManager.ParamManager.UIRemembrance.QuestDifficulty;
							if (m_ScenarioPartSelect == null)
							{
								m_ScenarioPartSelect = new cPrefabControllerHomeUIScenarioPartSelect(this);
								yield return cGameManager.StartCoroutine(m_ScenarioPartSelect.create(m_LocalData.Difficulty, m_LocalData.Story));
								while (!m_ScenarioPartSelect.IsInitialize)
								{
									yield return null;
								}
								GameManager.ParamManager.UIRemembrance.QuestStory = m_LocalData.Story;
							}

							m_ScenarioPartSelect.Difficulty = m_LocalData.Difficulty;
							yield return cGameManager.StartCoroutine(m_ScenarioPartSelect.execute());
							m_LocalData.Difficulty = m_ScenarioPartSelect.Difficulty;
							quest = m_ScenarioPartSelect.Quest;

							if (m_ScenarioPartSelect.Result == eQuestCommonResult.PrevStory)
							{
								// 一章戻る
								m_LocalData.Story = m_ScenarioPartSelect.Story - 1;
								m_ScenarioPartSelect.Destroy();
								m_ScenarioPartSelect = null;
								continue;
							}
							else if (m_ScenarioPartSelect.Result == eQuestCommonResult.NextStory)
							{
								// 一章進む
								m_LocalData.Story = m_ScenarioPartSelect.Story + 1;
								m_ScenarioPartSelect.Destroy();
								m_ScenarioPartSelect = null;
								continue;
							}
							else if (m_ScenarioPartSelect.Result == eQuestCommonResult.Next && quest != null)
							{
								m_LocalData.QuestID = quest.ID;
								phase = ePhase.Stage;
								break;
							}
							else if (m_ScenarioPartSelect.Result == eQuestCommonResult.Prev)
							{
								phase = ePhase.Exit;
								break;
							}
							else if (m_ScenarioPartSelect.Result == eQuestCommonResult.Story)
							{
								m_LocalData.Story = m_ScenarioPartSelect.Story;
								phase = ePhase.Story;
								break;
							}
							else if (m_ScenarioPartSelect.Result == eQuestCommonResult.Exit)
							{
								m_HomeScene = m_ScenarioPartSelect.NextScene;
								phase = ePhase.Exit;
								break;
							}else if (m_ScenarioPartSelect.Result == eQuestCommonResult.SafeSceneChange)
							{
								m_SafeSceneChange = m_ScenarioPartSelect.NextScene;
								phase = ePhase.SafeSceneChange;
								break;
							}
							// Any result not matched above leaves the scene through Exit.
							phase = ePhase.Exit;
							break;
						}
						break;
					// Uses the chara list created in Load; it is never recreated here, so it is
					// reused on each return from Stage.
					case ePhase.Chara:
						showCommonUI(false);
						m_LocalData.Phase = phase;
						m_LocalData.QuestID = 0;
						yield return cGameManager.StartCoroutine(m_CharaQuestSelect.execute());
						quest = m_CharaQuestSelect.Quest;
						if (m_CharaQuestSelect.Result == eQuestCommonResult.Next && quest != null)
						{
							m_LocalData.QuestID = quest.ID;
							phase = ePhase.Stage;
						}
						else if (m_CharaQuestSelect.Result == eQuestCommonResult.Prev)
						{
							phase = ePhase.Exit;
						}
						else if (m_CharaQuestSelect.Result == eQuestCommonResult.Exit)
						{
							m_HomeScene = m_CharaQuestSelect.NextScene;
							phase = ePhase.Exit;
						}else if (m_CharaQuestSelect.Result == eQuestCommonResult.SafeSceneChange)
						{
							m_SafeSceneChange = m_CharaQuestSelect.NextScene;
							phase = ePhase.SafeSceneChange;
						}
						else
						{
							phase = ePhase.Exit;
						}
						break;
					// Same result handling as Chara, using the event list created in Load.
					case ePhase.Event:
						showCommonUI(false);
						m_LocalData.Phase = phase;
						m_LocalData.QuestID = 0;
						yield return cGameManager.StartCoroutine(m_EventQuestSelect.execute());
						quest = m_EventQuestSelect.Quest;
						if (m_EventQuestSelect.Result == eQuestCommonResult.Next && quest != null)
						{
							m_LocalData.QuestID = quest.ID;
							phase = ePhase.Stage;
						}
						else if (m_EventQuestSelect.Result == eQuestCommonResult.Prev)
						{
							phase = ePhase.Exit;
						}
						else if (m_EventQuestSelect.Result == eQuestCommonResult.Exit)
						{
							m_HomeScene = m_EventQuestSelect.NextScene;
							phase = ePhase.Exit;
						}
						else if (m_EventQuestSelect.Result == eQuestCommonResult.SafeSceneChange)
						{
							m_SafeSceneChange = m_EventQuestSelect.NextScene;
							phase = ePhase.SafeSceneChange;
						}
						else
						{
							phase = ePhase.Exit;
						}
						break;
					case ePhase.Stage:
						// Created once and reused when Entry or a list phase comes back to Stage.
						if (m_StageSelect == null)
						{
							m_StageSelect = new cPrefabControllerHomeUIQuestStageSelect(this);
							yield return cGameManager.StartCoroutine(m_StageSelect.create());
							m_StageSelect.Menu = m_CommonMenu;
							while (!m_StageSelect.IsInitialize)
							{
								yield return null;
							}
						}
						showCommonUI(true);
						m_LocalData.Phase = phase;
						// Difficulty is handed in and read back so a change made in stage select
						// carries into Entry and gotoField.
						m_StageSelect.Difficulty = m_LocalData.Difficulty;

						// The common menu buttons are enabled only while stage select runs.
						m_CommonMenu.SetButtonEnable(true);

						yield return cGameManager.StartCoroutine(m_StageSelect.execute(m_LocalData.QuestID, m_LocalData.StageQuestID, m_Retry || m_FromGrowthDetail));

						m_CommonMenu.SetButtonEnable(false);

						quest = m_StageSelect.Quest;


						m_LocalData.Difficulty = m_StageSelect.Difficulty;
						// A retry or growth-detail start applies only to the first stage run;
						// later runs get false unless m_FromGrowthDetail is set.
						m_Retry = false;
						if (m_StageSelect.Result == eQuestCommonResult.Next && quest != null)
						{
							m_LocalData.StageQuestID = quest.ID;
							m_LocalData.Field = m_CommonMenu.FieldType;
							phase = ePhase.Entry;
						}
						else if (m_StageSelect.Result == eQuestCommonResult.Prev)
						{
							// 前回の状態に戻して終了
							while (m_StageSelect.IsFinishPlaying)
							{
								yield return null;
							}
							switch (m_LocalData.Genre)
							{
								case eGenre.Scenario: phase = ePhase.Scenario; break;
								case eGenre.Chara: phase = ePhase.Chara; break;
								default: phase = ePhase.Event; break;
							}
						}
						else if (m_StageSelect.Result == eQuestCommonResult.SafeSceneChange)
						{
							m_SafeSceneChange = m_CommonMenu.NextScene;
							phase = ePhase.SafeSceneChange;
						}
						else if (m_StageSelect.Result == eQuestCommonResult.Exit)
						{
							phase = ePhase.Exit;
							m_HomeScene = m_CommonMenu.NextScene;
						}
						break;
					case ePhase.Entry:
						// Reapplies the field type chosen at stage time before entry is shown.
						yield return cGameManager.StartCoroutine(m_CommonMenu.changeField(m_LocalData.Field));
						if (m_Entry == null)
						{
							m_Entry = new cPrefabControllerHomeUIQuestEntry(this);
							yield return cGameManager.StartCoroutine(m_Entry.create());
							m_Entry.Menu = m_CommonMenu;
							m_Entry.Life = m_KunoichiLife;
							m_Entry.ActorKunoichi = m_KunoichiActor;
							m_Entry.ChangeKunoichiFunc = ChangeKunoichi;
							m_Entry.UnitDetailFunc = ExecuteUnitDetail;
							m_Entry.WeaponDetailFunc = ExecuteWeaponDetail;
							m_Entry.CheckChangeKunoichiFunc = CheckChangeKunoichi;
							while (!m_Entry.IsInitialize)
							{
								yield return null;
							}
						}
						m_CommonMenu.setDifficulty(m_LocalData.Difficulty);

						m_CommonMenu.SetButtonEnable(false);

						showCommonUI(true);
						m_LocalData.Phase = phase;
						// Boost and friend are handed in on each entry; only the boost is read
						// back, while the friend changes only in the Friend phase.
						m_Entry.Boostid = m_LocalData.BoostItem;
						m_Entry.Friend = m_LocalData.Friend;

						yield return cGameManager.StartCoroutine(m_Entry.execute(m_LocalData.StageQuestID, m_LocalData.Difficulty));

						m_LocalData.BoostItem = m_Entry.Boostid;
						if (m_Entry.Result == eQuestCommonResult.FriendSelect)
						{
							phase = ePhase.Friend;
						}
						else if (m_Entry.Result == eQuestCommonResult.Prev)
						{
							// When entered from growth detail, Prev fades out and exits to that
							// scene instead of returning to Stage.
							if (m_FromGrowthDetail)
							{
								phase = ePhase.Exit;
								m_HomeScene = cSceneControllerHomeUnitGrowthDetail.SceneName;
								GenericUI.FadeOut(0);
								while (GenericUI.IsFadePlaying)
								{
									yield return null;
								}
							}
							else
							{
								phase = ePhase.Stage;
							}
						}
						else if (m_Entry.Result == eQuestCommonResult.Next)
						{
							m_WaveGame = m_Entry.WaveGame;
							phase = ePhase.Start;
						}
						else if (m_Entry.Result == eQuestCommonResult.Party)
						{
							phase = ePhase.Edit;
						}
						else if (m_Entry.Result == eQuestCommonResult.SafeSceneChange)
						{
							phase = ePhase.SafeSceneChange;
							m_SafeSceneChange = m_CommonMenu.NextScene;
						}
						else if (m_Entry.Result == eQuestCommonResult.Exit)
						{
							phase = ePhase.Exit;
							m_HomeScene = m_CommonMenu.NextScene;
						}
						break;
					// Prev keeps the previous friend and Next replaces it; both return to Entry,
					// and results not handled here repeat the Friend phase.
					case ePhase.Friend:
						yield return cGameManager.StartCoroutine(m_CommonMenu.changeField(m_LocalData.Field));
						if (m_FriendSelect == null)
						{
							m_FriendSelect = new cPrefabControllerHomeUIQuestFriendSelect(this);
							yield return cGameManager.StartCoroutine(m_FriendSelect.create());
							m_FriendSelect.Menu = m_CommonMenu;
							while (!m_FriendSelect.IsInitialize)
							{
								yield return null;
							}
						}
						m_CommonMenu.SetButtonEnable(false);
						showCommonUI(true);
						m_LocalData.Phase = phase;

						yield return cGameManager.StartCoroutine(m_FriendSelect.execute());


						if (m_FriendSelect.Result == eQuestCommonResult.Prev)
						{
							phase = ePhase.Entry;
						}
						else if (m_FriendSelect.Result == eQuestCommonResult.Next)
						{
							m_LocalData.Friend = m_FriendSelect.Friend;
							phase = ePhase.Entry;
						}
						else if (m_FriendSelect.Result == eQuestCommonResult.SafeSceneChange)
						{
							phase = ePhase.SafeSceneChange;
							m_SafeSceneChange = m_CommonMenu.NextScene;
						}
						else if (m_FriendSelect.Result == eQuestCommonResult.Exit)
						{
							phase = ePhase.Exit;
							m_HomeScene = m_CommonMenu.NextScene;
						}
						break;
					case ePhase.Start:
						// Leaves the common UI shown while the field load begins.
						loop = false;
						break;
					default:
						hideCommonUI();
						loop = false;
						break;
				}
			}

			quest = null;

			// 終了モーション再生
			m_KunoichiLife.Hide(0.0f);

			// IsLastHideWait returns false, so no hide wait happens here.
			while(IsLastHideWait())
			{
				yield return null;
			}

			thumb_preloader.Release();

			detail_preloader.Release();

			// クエスト情報を消す
			yield return cGameManager.StartCoroutine(release());

			switch (phase)
			{
				case ePhase.Story:
					gotoStory();
					break;
				case ePhase.Edit:
					gotoPartyEdit();
					break;
				case ePhase.Start:
					// Only the field start waits for the BGM to finish stopping; the field asset
					// cache load and gotoField then run together.
					yield return cGameManager.StartCoroutine(stopBGM(true));

					ArrayList corList = new ArrayList();
					cCoroutine.Pool(Field.cFieldAssetCacheFromHome.get().load(ResourceManager) , corList);
					cCoroutine.Pool(gotoField() , corList);

					while(cCoroutine.Run(corList))
					{
						yield return null;
					}

					break;
				case ePhase.SafeSceneChange:
					yield return cGameManager.StartCoroutine(stopBGM(false));
					gotoOtherScene();
					break;
				default:
					yield return cGameManager.StartCoroutine(stopBGM(false));
					gotoHome();
					break;
			}

		}

		/// <summary>
		/// For chapter 3 on difficulty value 1 the arguments are "Story=3" and "Difficulty=1".
		/// </summary>
		private void gotoStory()
		{
			string nextStory = "Story=" + m_LocalData.Story.ToString();
			string strDifficulty = "Difficulty=" + ((int)m_LocalData.Difficulty).ToString();
			SceneManager.NextScene("HomeScenarioSelect", new string[] { nextStory, strDifficulty });
		}

		private void gotoPartyEdit()
		{
			SceneManager.NextScene("HomePartyOrganization");
		}
		private void gotoOtherScene()
		{
			SceneManager.NextScene(m_SafeSceneChange);
			m_SafeSceneChange = null;
		}

		/// <summary>
		/// Copies the selection into the parameter manager, registers or clears the friend samurai,
		/// records the scenario difficulty, clears the stored selection, starts the friend
		/// download, then starts the quest sequence.
		/// </summary>
		private IEnumerator gotoField()
		{
			GenericUI.UnloadGenericMenu();

			var pm = GameManager.ParamManager;

			pm.FieldID = m_LocalData.StageQuestID;
			pm.QuestDifficulty = m_LocalData.Difficulty;
			pm.BoostItem = m_LocalData.BoostItem;

			if (m_LocalData.Friend != null)
			{
				cFriend friend = m_LocalData.Friend;
				// A ghost friend is fetched again by ID; if the server returns no entry, the
				// stored friend object is used.
				if (friend.Samurai.SamuraiType == eSamuraiType.Ghost)
				{
					// ゴーストの場合、出現情報が入っていないので
					// フレンドリストから取得。
					List<cFriend> friend_list = new List<cFriend>();
					cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
					yield return cGameManager.StartCoroutine(server.getFriend(friend.ID, friend_list));

					if (friend_list.Count > 0)
					{
						friend = friend_list[0];
					}
				}
				if (friend != null)
				{
					// The guest flag from the selected friend is copied onto whichever friend
					// object is registered.
					friend.Samurai.Guest = m_LocalData.Friend.Guest;

					// フレンド侍登録
					pm.Player.Deck.setFriendSamurai(friend.Samurai);
					pm.Player.QuestFriend = friend;
				}
				else
				{
					// フレンド侍クリア
					pm.Player.Deck.clearFriendSamurai();
					pm.Player.QuestFriend = null;
				}

				m_LocalData.Friend = null;
			}
			else
			{
				// フレンド侍クリア
				pm.Player.Deck.clearFriendSamurai();
				pm.Player.QuestFriend = null;
			}

			yield return cGameManager.StartCoroutine(cSceneControllerHomeMain.StopHomeBgm(true));

			// 難易度記録
			if (m_LocalData.Genre == eGenre.Scenario)
			{
				GameManager.ParamManager.UIRemembrance.QuestDifficulty = m_LocalData.Difficulty;
			}
			// Cleared only after every read of the selection above; the later code uses pm and
			// m_Entry instead.
			m_LocalData = null;

			if (m_Entry.Friend != null)
			{
				cDlcDownloader friendDlcDownloader = cDlcDownloader.Start(cDlcDownloader.eType.FriendSamurai);
				if (friendDlcDownloader != null)
				{
					cGameManager.StartCoroutine(friendDlcDownloader.doneForFriendSamurai(m_Entry.Friend.Samurai));
				}
			}

			// The quest sequence is switched only for a positive stage ID.
			if (pm.FieldID > 0)
			{
				GameManager.ParamManager.setQuestSequence(pm.FieldID , m_WaveGame);
				GameManager.ParamManager.changeQuestSequence();
			}
		}

		// イベント、キーの場合、stage段階にてタイトル名を上書き
		private void setCommonMenuTitle(int id)
		{
			// Zero or negative IDs leave the current title unchanged.
			if (id > 0)
			{
				cQuestInfomation info = GameManager.ParamManager.QuestTable.get(id);
				m_CommonMenu.setTitle(info.PartTitle);
			}
		}
		/// <summary>
		/// Updates the title from the stage quest, then shows or hides the menu as asked; the
		/// background and actor are shown together only when the background was hidden.
		/// </summary>
		private void showCommonUI(bool menu = true)
		{
			setCommonMenuTitle(m_LocalData.StageQuestID);

			if (menu)
			{
				if (!m_CommonMenu.IsShow)
				{
					m_CommonMenu.Show(0.0f);
				}
			}else
			{
				if (m_CommonMenu.IsShow)
				{
					m_CommonMenu.Hide(0.0f);
				}
			}

			if (!m_Background.IsShow)
			{
				m_Background.Show(0.0f); 
				m_KunoichiActor.Show();
				if (m_Kunoichi != null)
				{
					// The Tired trigger fires when the kunoichi is tired or its life rate is below
					// a quarter, for example 0.2.
					if (m_Kunoichi.Tired || m_Kunoichi.LifeRate < 0.25f)
					{
						m_KunoichiActor.Anim.SetTrigger("Tired");
					}
				}
				// auto歯グリを再生成して思い通りの服に戻させる
				m_KunoichiActor.ResetAutoBone();
			}
		}
		/// <summary>
		/// The actor is hidden together with the background, and only while the background is
		/// showing.
		/// </summary>
		private void hideCommonUI()
		{
			if (m_CommonMenu.IsShow)
			{
				m_CommonMenu.Hide(0.0f); 
			}
			if (m_Background.IsShow)
			{
				m_Background.Hide(0.0f);
				m_KunoichiActor.Hide();
			}
		}

		private void gotoHome()
		{
			// Clearing the selection makes the next visit rebuild from scene arguments.
			m_LocalData = null;
			SceneManager.NextScene(m_HomeScene);
		}

		protected override bool IsFirstShowWait()
		{
			return false;
		}
		protected override bool IsLastHideWait()
		{
			return false;
		}

		/// <summary>
		/// Sets up the layer, fades out the current actor, loads the skin bundle, replaces the old
		/// actor with a new one, waits for its resources, applies lighting, moves it into place and
		/// fades it in.
		/// </summary>
		public IEnumerator LoadKunoichi(cKunoichi kunoichi , bool showActor = true)
		{
			// Must run first because it assigns m_Env, which the rim and outline setup below
			// reads.
			InitializeLayer();

			if (m_KunoichiActor != null)
			{
				m_KunoichiActor.changeAlpha(0.0f , 0.0f);
			}

			cAssetBundle ab = null;
			ab = ResourceManager.Load(kunoichi.Data.ActorPathFromSkin, false);

			while (ab.IsLoading)
			{
				yield return null;
			}

			// くノ一一時削除
			DeleteKunoichiActor();

			cMbActorControllerHomeKunoichi actor = (cMbActorControllerHomeKunoichi)ResourceManager.InstantiatePrefabActor(ab.Object, cResourceManager.eActorScene.Home, null, "Home.cMbActorControllerHomeKunoichi", this, eLayer.Detail3D, "Kunoichi", kunoichi.Scale);
			// Placed at z 5 while its resources load, then moved to its display position below.
			actor.Object.transform.localPosition = new Vector3(1f, 0f, 5f);
			actor.LoadRelatedResource(eActorCommonSetting.Home);

			while (actor.IsLoading)
			{
				yield return null;
			}

			// くノ一歯グリロード
			actor.changeAlpha(0.0f , 100.0f);
			yield return null;

			ab.Unload(false);
			// Relies on m_Env, which InitializeLayer assigns.
			actor.setRimLightParam(m_Env.RimColor , m_Env.RimPower);
			actor.setOutlineParam(m_Env.OutlineColor , m_Env.OutlinePower);

			actor.Object.transform.localPosition = new Vector3(1.0f, 0.0f, 0.0f);
			actor.Object.transform.localRotation = Quaternion.Euler(0.0f, -13.0f, 0f);
			m_KunoichiActor = actor;
			actor.Show();
			yield return null;

			actor.changeAlpha(1.0f , (1.0f / 8.0f));

			// With showActor false the actor is still built and faded, then hidden.
			if (!showActor)
			{
				actor.Hide();
			}
		}

		/// <summary>
		/// Destroys this scene's actor and asks the pooled HomeMain controller, when present, to
		/// remove its own.
		/// </summary>
		private void DeleteKunoichiActor()
		{
			if (m_KunoichiActor != null)
			{
				UnityEngine.Object.Destroy(m_KunoichiActor.gameObject);
				m_KunoichiActor = null;
			}

			cSceneControllerHomeMain main = SceneManager.GetPoolSceneController("HomeMain") as cSceneControllerHomeMain;
			if (main != null)
			{
				main.DeleteKunoichiActor();
			}
		}

		/// <summary>
		/// Rebinds the Detail3D camera and reapplies the camera setup on every call; m_Env is
		/// fetched every time, but a light is created and configured only when none exists under
		/// the root.
		/// </summary>
		private void InitializeLayer()
		{
			eLayer workLayer = eLayer.Detail3D;

			GameObject work = cUtility.GetRoot(workLayer);
			Camera workCamera = cUtility.GetRootCamera(workLayer);

			m_ActorDetailCamera = workCamera;

			setupActorCamera();

			// ライト生成
			Transform obj_light = work.transform.Find("light");
			m_Env = GameManager.ParamManager.UIEnvironmentTable.get(eUIEnvironment.P00_Common_StoryMode);
			if (obj_light == null)
			{
				GameObject g_light = new GameObject("light");
				Light light = g_light.AddComponent<Light>();
				g_light.name = "light";
				CSTransform.SetParentNoChangeLocalTransform(g_light , work , true);
				light.type = LightType.Directional;
				// The culling mask uses the layer named after the enum value, so the light affects
				// only Detail3D objects.
				light.cullingMask = LayerMask.GetMask(workLayer.ToString());
				light.transform.position = ActorLightPosition;
				m_Env.apply(light);
			}
		}

		/// <summary>
		/// Resets the rotation before applying the euler angles, so repeated calls do not add up;
		/// turning 180 degrees about Y makes the camera at z 6.95 face back toward the origin where
		/// the actor stands.
		/// </summary>
		private void setupActorCamera()
		{
			if (m_ActorDetailCamera != null)
			{
				Camera detail = m_ActorDetailCamera;
				detail.transform.position = ActorCameraPosition;
				detail.transform.rotation = Quaternion.identity;
				detail.transform.Rotate(ActorCameraEulerAngle);
				detail.nearClipPlane = ActorCameraNearClip;
				detail.farClipPlane = ActorCameraFarClip;
				detail.enabled = true;
				detail.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
			}
		}

		/// <summary>
		/// Does nothing when the player's kunoichi is the one already loaded; otherwise it loads
		/// the actor and mark atlas together, updates the gauge, releases the previous atlas and
		/// hands the new actor to the entry UI.
		/// </summary>
		public IEnumerator ChangeKunoichi(bool showActor = true)
		{
			cKunoichi kunoichi = ParamManager.Player.Kunoichi;

			if (m_Kunoichi == kunoichi)
			{
				yield break;
			}

			cKunoichi prev = m_Kunoichi;

			m_Kunoichi = kunoichi;

			cPlayer player = ParamManager.Player;

			ArrayList corList = new ArrayList();

			cCoroutine.Pool(LoadKunoichi(player.Kunoichi , showActor) , corList);
			cCoroutine.Pool(player.Kunoichi.loadMarkAtlas(false) , corList);

			while (cCoroutine.Run(corList))
			{
				yield return null;
			}
			m_KunoichiLife.setKunoichi(player.Kunoichi);

			prev.releaseMarkAtlas();

			if (m_Kunoichi != null)
			{
				if (m_Kunoichi.Tired || m_Kunoichi.LifeRate < 0.25f)
				{
					m_KunoichiActor.Anim.SetTrigger("Tired");
				}
			}

			if (m_Entry != null)
			{
				m_Entry.ActorKunoichi = m_KunoichiActor;
			}
		}

		/// <summary>
		/// Compares IDs, whereas ChangeKunoichi compares object references.
		/// </summary>
		public bool CheckChangeKunoichi()
		{
			return m_Kunoichi.ID != ParamManager.Player.Kunoichi.ID;
		}

		/// <summary>
		/// Records what is visible, fades out, hides the callers and waits for their animations,
		/// hides this scene's UI, runs the unit detail, reapplies the camera and light, restores
		/// only what was visible, then fades back in.
		/// </summary>
		public IEnumerator ExecuteUnitDetail(List<aPrefabController> caller , cSamurai samurai)
		{
			bool bg_disp = m_Background.IsShow;
			bool ac_disp = m_KunoichiActor.Object.activeSelf;
			bool lf_disp = m_KunoichiLife.IsShow;
			bool cm_disp = m_CommonMenu.IsShow;

			GenericUI.FadeOut();
			while (GenericUI.IsFadePlaying)
			{
				yield return null;
			}

			foreach (var pre in caller)
			{
				pre.Hide();
			}
			foreach (var pre in caller)
			{
				while(pre.IsPlaying)
				{
					yield return null;
				}
			}

			if (bg_disp)
			{
				m_Background.Hide();
			}

			if (ac_disp)
			{
				m_KunoichiActor.Hide();
			}

			if(lf_disp)
			{
				m_KunoichiLife.Hide();
			}

			if (cm_disp)
			{
				m_CommonMenu.Hide();
			}

			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetail(samurai , this));

			// Reapplies the Detail3D camera and light settings before the scene's UI is shown
			// again.
			InitializeLayer();

			foreach (var pre in caller)
			{
				pre.Show();
			}

			if (bg_disp)
			{
				m_Background.Show();
			}

			if (ac_disp)
			{
				m_KunoichiActor.Show();
			}

			if (lf_disp)
			{
				m_KunoichiLife.Show();
			}

			if (cm_disp)
			{
				m_CommonMenu.Show();
			}

			GenericUI.FadeIn();
		}

		/// <summary>
		/// Same hide, run and restore sequence as ExecuteUnitDetail, but for the weapon detail
		/// view.
		/// </summary>
		public IEnumerator ExecuteWeaponDetail(List<aPrefabController> caller , cWeapon weapon)
		{
			bool bg_disp = m_Background.IsShow;
			bool ac_disp = m_KunoichiActor.Object.activeSelf;
			bool lf_disp = m_KunoichiLife.IsShow;
			bool cm_disp = m_CommonMenu.IsShow;

			GenericUI.FadeOut();
			while (GenericUI.IsFadePlaying)
			{
				yield return null;
			}

			foreach (var pre in caller)
			{
				pre.Hide();
			}
			foreach (var pre in caller)
			{
				while (pre.IsPlaying)
				{
					yield return null;
				}
			}

			if (bg_disp)
			{
				m_Background.Hide();
			}

			if (ac_disp)
			{
				m_KunoichiActor.Hide();
			}

			if (lf_disp)
			{
				m_KunoichiLife.Hide();
			}

			if (cm_disp)
			{
				m_CommonMenu.Hide();
			}

			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIWeaponDetail.ExecuteUnitStatusDetail(weapon , this));

			InitializeLayer();

			foreach (var pre in caller)
			{
				pre.Show();
			}

			if (bg_disp)
			{
				m_Background.Show();
			}

			if (ac_disp)
			{
				m_KunoichiActor.Show();
			}

			if (lf_disp)
			{
				m_KunoichiLife.Show();
			}

			if (cm_disp)
			{
				m_CommonMenu.Show();
			}

			GenericUI.FadeIn();
		}

		private IEnumerator playBGM()
		{

			// SceneController初期化前！
			// なにより最後に来てほしいので、最初にする
			if(Common.Utility.checkQuestScene(SceneManager.PreviousSceneName))
			{
				yield return cGameManager.StartCoroutine(Home.cSceneControllerHomeMain.PlayHomeBgm(true));
			}

			// 読み込まれてなければ読む
			if (!SoundManager.HasCueSheet(BgmName))
			{
				yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(BgmName , false));
			}

			SoundManager.PlayBGM(BgmName, true);
		}

		/// <summary>
		/// With stopFade it waits until the last BGM stops playing; otherwise it only reserves the
		/// stop. The cue sheet is released either way.
		/// </summary>
		private IEnumerator stopBGM(bool stopFade)
		{
			if (stopFade)
			{
				SoundManager.StopBGM();
				while (SoundManager.IsPlayLastBGM)
				{
					yield return null;
				}
			}
			else
			{
				SoundManager.StopBGMReserved();
			}

			SoundManager.ReleaseCueSheet(BgmName);
		}

		/// <summary>
		/// Decides whether the visit can skip the list: both IDs must be set and the quest must
		/// exist.
		/// </summary>
		private bool checkJumpToStage()
		{
			if (m_LocalData == null)
			{
				return false;
			}
			if (m_LocalData.QuestID == 0 || m_LocalData.StageQuestID == 0)
			{
				return false;
			}

			cQuestTable qtable = GameManager.ParamManager.QuestTable;

			cQuestInfomation info = qtable.get(m_LocalData.QuestID);
			if (info == null)
			{
				return false;
			}

			// Week quests also require the server's current day of week to be allowed for the
			// quest.
			if (info.Genre == eQuestGenre.Week)
			{
				cGameServer server = ParamManager.GameServer;
				if (!qtable.checkDayOfWeek(server.Time.DayOfWeek, info.ID))
				{
					return false;
				}
			}
			else if (info.Genre == eQuestGenre.Key)
			{
				// Key quests jump only when their key data exists and is in service; isOpened is
				// not consulted.
				cKeyQuestData keydata = ParamManager.QuestTable.getKeyQuestData(info.Story);
				if (keydata != null)
				{
					if (keydata.InService == true)
					{
						return true;
					}
				}
				return false;
			}
			else if (info.Genre != eQuestGenre.Scenario && info.Genre != eQuestGenre.Chara)
			{
				// 念のため
				qtable.updateCampaign();
			}
			return info.isOpened;
		}

		/// <summary>
		/// Clears the friend samurai from each of the PartySetNum decks so a rebuilt selection
		/// starts without a friend.
		/// </summary>
		private void clearFriendSamurai()
		{
			cPlayer player = GameManager.ParamManager.Player;
			for (int i = 0; i < PartySetNum; i++)
			{
				player.getDeck(i).clearFriendSamurai();
			}
		}

	} // cSceneControllerHomeQuestSelect
}
