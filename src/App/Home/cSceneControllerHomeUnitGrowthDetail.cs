/*
 * Runs the home screen for browsing a player's units and growing them. Exec loops over phase
 * coroutines for list, detail, equipment and upgrade, and each builds and destroys its own UI
 * controller. The loop ends when the phase becomes Exit or a next scene is set. Load must finish
 * first: it restores or drops the static cDetailProp, builds the background and base UI, and
 * starts the detail server. The static cDetailProp outlives the scene, so leaving for a quest, a
 * demo or the capacity dialog records which unit and phase to reopen, and executePhaseInit reads
 * that back on return.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.App.Common.Detail;
using Samurai.Network;

namespace Samurai.App.Home
{

	public class cSceneControllerHomeUnitGrowthDetail : aSceneController
	{

		//=========================================================================================

		public class cDetailProp
		{

			/// <summary>
			/// Scene name that opened this screen through the capacity limit dialog; Load fills it,
			/// and when it is non-empty setupNextScene returns to that scene and then clears it.
			/// </summary>
			public string						CapacityLimitDialogCaller;

			/// <summary>
			/// Phase asked for on the next entry; executePhaseInit jumps straight to Detail or
			/// Upgrade from it, and executePhaseDetail treats None as "go back to the list".
			/// </summary>
			public ePhase						m_PhaseDetail;
			public cSamurai						m_Samurai;
			/// <summary>
			/// Copy of the unit taken when a fusion is requested; FusionResult reports no fusion
			/// while it is null.
			/// </summary>
			public cSamurai						m_SamuraiOld;
			/// <summary>
			/// Set by setupNextScene before a quest; CheckFromGrowthDetail and executePhaseInit
			/// look the unit up again by its Serial after the player returns.
			/// </summary>
			public cSamurai						m_SamuraiForReturnFromQuest;
			public eFusion						m_Fusion;

			public cDetailProp() 
			{
				m_PhaseDetail = ePhase.None;
				m_Samurai = null;
				m_SamuraiOld = null;
				m_SamuraiForReturnFromQuest = null;
				m_Fusion = eFusion.None;
			}

			public ePhase PhaseRequest
			{
				get { return m_PhaseDetail; }
				set { m_PhaseDetail = value; }
			}

			public cSamurai TargetSamurai
			{
				get { return m_Samurai; }
				set { m_Samurai = value; }
			}

			public cSamurai OldSamurai
			{
				get { return m_SamuraiOld; }
				set { m_SamuraiOld = value; }
			}

			public eFusion ReqFusion
			{
				get { return m_Fusion; }
				set { m_Fusion = value; }
			}

			/// <summary>
			/// Asks for the Detail phase with an Evolve request; executePhaseDetail sees that pair
			/// and runs the rarity-up server call instead of staying on the detail view.
			/// </summary>
			public void RequestEvolve(cSamurai sam)
			{
				TargetSamurai = sam;
				OldSamurai = new cSamurai(sam, false);
				ReqFusion = eFusion.Evolve;
				PhaseRequest = ePhase.Detail;
			}

			/// <summary>
			/// PhaseRequest Upgrade makes executePhaseInit enter the upgrade phase directly for
			/// this unit, skipping the list.
			/// </summary>
			public void RequestUpgrade(cSamurai sam)
			{
				TargetSamurai = sam;
				OldSamurai = new cSamurai(sam, false);
				ReqFusion = eFusion.Upgrade;
				PhaseRequest = ePhase.Upgrade;
			}

			/// <summary>
			/// Returns the requested fusion only when a snapshot exists; for example, with m_Fusion
			/// Upgrade but m_SamuraiOld null, it returns None.
			/// </summary>
			public eFusion FusionResult
			{
				get
				{
					eFusion ret = m_Fusion;
					if(m_SamuraiOld == null)
					{
						ret = eFusion.None;
					}
					return ret;
				}
			}

			/// <summary>
			/// Leaves m_PhaseDetail and CapacityLimitDialogCaller as they are, so callers that need
			/// a different phase set it themselves afterwards.
			/// </summary>
			public void reset()
			{
				m_Samurai = null;
				m_SamuraiOld = null;
				m_SamuraiForReturnFromQuest = null;
				m_Fusion = eFusion.None;
			}
		}

		public enum ePhase
		{
			None, Init, List, Detail, Equipment, Upgrade, Exit
		}

		public enum eFusion
		{
			None, Upgrade, Evolve
		}

		enum eUpgradePhase
		{
			MaterialSelect, ChangeBase, Exit
		}

		/// <summary>
		/// Set by the phases and read by setupNextScene, where ToEvolveDemo and ToUpgradeDemo
		/// select the demo branches; a non-empty next scene or quest id takes priority over them.
		/// </summary>
		public enum eResult
		{
			None, Exit, ToEvolveDemo, ToUpgradeDemo, ToQuest, JumpScene
		}

		//=========================================================================================
		class cPreloaderList : aAssetBundlePreloader
		{
			public cPreloaderList() : base() {}
			/// <summary>
			/// Loaded during Load and waited on there, because the list UI is the first screen
			/// shown.
			/// </summary>
			public override void StartLoad(cResourceManager rm)
			{
				StartLoadBinder(rm, "UI/Home", "UIUnitList", "UIUnitSamuraiSell");
				StartLoadBinder(rm, "UI/Common", "UISortDialog", "UISortDialogItem");
			}
		}

		class cPreloaderDetail : aAssetBundlePreloader
		{
			public cPreloaderDetail() : base() {}
			/// <summary>
			/// Started in Exec without waiting, so the list can appear while these load;
			/// executePhaseDetail waits on IsLoading before running the detail UI.
			/// </summary>
			public override void StartLoad(cResourceManager rm)
			{
				StartLoadBinder(rm, "UI/Home",
					"UIFusionMaterialSelect",
					"UIFusionUpgradeChangeBaseList",
					"UIFusionUpgradeConfirmDlg",
					"UIFusionItem",
					"UIUnitGrowthDetail",
					"UIUnitGrowthDetailProfile",
					"UIUnitGrowthDetailSkill",
					"UIUnitGrowthDetailStatus",
					"UIUnitGrowthDetailAccessory",
					"UIUnitCraftTreeDlg",
					"UIUnitAccessoryItem",
					"UIUnitGrowthDetailOver",
					"UIWeaponEffectDetailPopup",
					"UIUnitSkillDetailPopup",
					"UIUnitCommandDetailPopup"
				);
				StartLoadBinder(rm, "UI/Common",
				                "UIBackgroundSamurai", "SamuraiThumb", "ItemThumb", "UISkillIcon", "UIHexIcon", "UICommandSkillButton", "UIUnitDetailMaterialProfile");
			}
		}

		//=========================================================================================

		public static string SceneName { get { return "HomeUnitGrowthDetail"; } }

		/// <summary>
		/// Shared frame with the exit and menu buttons; it is attached to the list while the list
		/// runs and passed to the detail and upgrade screens.
		/// </summary>
		cPrefabControllerHomeUIUnitGrowthDetailBase m_DetailBase = null;
		/// <summary>
		/// Kept across repeated Detail phases: created once and then refilled with SetupSamurai;
		/// destroyed only at the end of Exec.
		/// </summary>
		cPrefabControllerHomeUIUnitGrowthDetail m_Detail = null;
		/// <summary>
		/// Non-null only while the list phase runs, which is why Update null-checks it before
		/// forwarding exit.
		/// </summary>
		cPrefabControllerHomeUIUnitList m_List = null;
		cPrefabControllerHomeUIUnitEquipmentSelect m_Equipment = null;
		cPrefabControllerHomeUIFusionMaterialSelect m_FusionMain = null;
		cPrefabControllerHomeUIFusionUpgradeChangeBaseList m_FusionBaseChange = null;
		/// <summary>
		/// Fed the current unit through StartFragAdd every time m_Samurai changes.
		/// </summary>
		cSynthUtil m_SynthUtil = null;
		cFusionUpgradeCalc m_UpgradeCalc = null;
		cSamuraiDetailServer m_Server = null;
		/// <summary>
		/// Empty means stay on this screen; any other value ends the Exec loop and the upgrade
		/// loop, and setupNextScene goes there before any other choice.
		/// </summary>
		string m_NextScene = string.Empty;
		cSamurai m_Samurai = null;
		ePhase m_Phase = ePhase.None;
		// Local data is saved for data restore when back of unit select/equipment select.
		private static cDetailProp m_LocalData = null;
		/// <summary>
		/// Set by ResetGrowthDetailParam; the next Load drops the local data and clears this flag.
		/// </summary>
		private static bool m_LocalDataClearReserve = false;
		/// <summary>
		/// True only when the next scene came from the generic menu through CheckMenu;
		/// setupNextScene then discards the local data.
		/// </summary>
		private bool m_LocalDataClearFlag = false;
		eResult m_Result = eResult.None;
		/// <summary>
		/// Non-zero once the detail UI picks a quest; CheckMenu then blocks the menu and
		/// setupNextScene heads to quest select.
		/// </summary>
		int m_QuestId = 0;
		int m_QuestStageId = 0;
		eQuestDifficulty m_StageDifficulty = eQuestDifficulty.Normal;
		bool m_FromCapacityLimitDialog = false;

		cPreloaderList m_PreloaderList = new cPreloaderList();
		cPreloaderDetail m_PreloaderDetail = new cPreloaderDetail();

		Common.cPrefabControllerCommonBackground m_UIBackground = null;

		//=========================================================================================
		public static cDetailProp Prop { get { return m_LocalData; } set { m_LocalData = value; } }

		public cPrefabControllerHomeUIUnitGrowthDetailBase DetailBase { get { return m_DetailBase; } }

		//=========================================================================================
		public static void InitializeStaticComponent()
		{
			m_LocalData = null;
			m_LocalDataClearReserve = false;
		}

		//=========================================================================================
		public static bool CheckFromGrowthDetail()
		{
			// Returns true only when a quest-return unit with a non-zero Serial is stored and no
			// clear is pending.
			if (m_LocalDataClearReserve == true)
			{
				return false;
			}
			if (m_LocalData == null)
			{
				return false;
			}
			if (m_LocalData.m_SamuraiForReturnFromQuest == null)
			{
				return false;
			}
			if (m_LocalData.m_SamuraiForReturnFromQuest.Serial == 0)
			{
				return false;
			}
			return true;
		}
		//=========================================================================================
		public static void ResetGrowthDetailParam()
		{
			// Only reserves the clear; the data itself is dropped in the next Load, and until then
			// CheckFromGrowthDetail reports false.
			m_LocalDataClearReserve = true;
		}

		//=========================================================================================
		public override void Awake()
		{
			m_Detail = null;
			// Init makes the first pass of the Exec loop run executePhaseInit.
			m_Phase = ePhase.Init;
			m_SynthUtil = new cSynthUtil(cGameManager.GetInstance().ParamManager);
			m_UpgradeCalc = new cFusionUpgradeCalc(m_SynthUtil);
			base.Awake();
		}

		public override void Update()
		{
			// setupNextScene can set the local data to null while the scene is still updating;
			// recreating it keeps the phase coroutines, which dereference it without checks,
			// working.
			if(m_LocalData == null) {
				m_LocalData = new cDetailProp();
			}

			if(ExecWait == false)
			{
				return;
			}
		
			// The exit button is forwarded only in the list and equipment phases; in other phases
			// this code ignores it.
			if(m_DetailBase.BtnExit == true)
			{
				// Exit処理
				switch(m_Phase)
				{
				case ePhase.List:		if (m_List != null) {m_List.RequestExit();} break;
				case ePhase.Equipment:	if (m_Equipment != null) {m_Equipment.RequestExit();} break;
				}
			}
			else if(m_DetailBase.BtnMenu == true)
			{
				// The menu button opens the generic menu in every phase except Detail and Upgrade.
				switch(m_Phase)
				{
				case ePhase.Detail:
				case ePhase.Upgrade:
					break;	// nothing...
				default:
					// メニューへ
					GenericUI.ShowGenericMenu();
					break;
				}
			}

			base.Update();
		}

		public IEnumerator ExecuteGenericMenu ()
		{
			GenericUI.ShowGenericMenu ();
			while (true) {
				// Ends once CheckMenu finds a destination or the menu has been closed without one.
				if (CheckMenu () == true) {
					break;
				}
				if (GenericUI.IsGenericMenuShow == false) {
					break;
				}
				yield return null;
			}
			yield break;
		}

		//=========================================================================================
		public override IEnumerator Load()
		{
			// HomeMainに戻った先でフェードが終わっていない場合があるので明示的に
			GenericUI.ShowLoading(true);
			while(LoadWait == false)
			{
				yield return null;
			}

			if (!cSceneControllerHomeMain.IsBgmPlaying)
			{
				yield return cGameManager.StartCoroutine(cSceneControllerHomeMain.PlayHomeBgm(true));
			}

			// 画面の種類を取得
			var fromGrobalMenu = SceneManager.GetValueInt("FromGlobalMenu");

			// 戻るからの遷移ならリストへ戻す
			if (m_LocalData != null)
			{
				// Coming from the global menu, or with a clear reserved, drops the saved data so
				// the screen starts from the list; otherwise the previous visit's unit and phase
				// are restored.
				if (fromGrobalMenu == 1)
				{
					m_LocalData = null;
				}
				if (m_LocalDataClearReserve == true)
				{
					m_LocalData = null;
				}
			}
			// The reservation is used up here whether or not there was data to clear.
			m_LocalDataClearReserve = false;
			if (m_LocalData == null) {
				m_LocalData = new cDetailProp();
			}

			var fromCapacityLimit = SceneManager.GetValueInt("FromQapacityLimitDialog");
			// Any positive value means the capacity limit dialog opened this screen; the phase is
			// forced to Init and the value is turned into the caller's scene name.
			m_FromCapacityLimitDialog = fromCapacityLimit > 0;
			if (m_FromCapacityLimitDialog == true)
			{
				m_LocalData.PhaseRequest = ePhase.Init;
				m_LocalData.CapacityLimitDialogCaller = cPrefabControllerCommonUICapacityLimitDlg.GetCallerSceneName(fromCapacityLimit);
			}

			m_PreloaderList.StartLoad(ResourceManager);
			while(m_PreloaderList.IsLoading == true) { yield return null; }

			ArrayList coroutineList = new ArrayList();

			// 背景
			m_UIBackground = new cPrefabControllerCommonBackground(this);
			cCoroutine.Pool(m_UIBackground.create(), coroutineList);

            // 基本パーツの生成
            m_DetailBase = new cPrefabControllerHomeUIUnitGrowthDetailBase(this);
			// Lets the base controller ask whether the detail or list screen currently has a
			// dialog open.
			m_DetailBase.IsDetailDialogPhaseFunc = new System.Func<bool>(IsDetailDialogPhase);
            cCoroutine.Pool(m_DetailBase.Create(), coroutineList);

			// Steps the background and base creation coroutines together until both have finished.
			while(cCoroutine.Run(coroutineList) == true) { yield return null; }

			// GenericMenu
			if (GenericUI.IsNotExistGenericMenu)
			{
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu ());
			}

			// 詳細サーバー通信
			m_Server = new cSamuraiDetailServer(new cSamuraiDetailServer.dSyncSamurai(SyncSamurai));
			cGameManager.StartCoroutine(m_Server.Process(this));

			GenericUI.ShowLoading(false);
			LoadEnd();
		}

		//=========================================================================================
		public override IEnumerator Exec()
		{
            while(IsFirstShowWait() == true) { yield return null; }
			while(ExecWait == false) { yield return null; }

			// 背景ロード
			while(m_UIBackground.IsInitialize == false) { yield return null; }
			m_UIBackground.Show();

			// Quest and result state are reset on each Exec so earlier values cannot send
			// setupNextScene to a stale destination.
			m_Result = eResult.None;
			m_QuestId = 0;
			m_QuestStageId = 0;
			m_StageDifficulty = eQuestDifficulty.Normal;

			m_PreloaderDetail.StartLoad(ResourceManager);

			// 引数受け取ったシーンを再度ネクストシーンとして取得しなおしておく
			// これで強制ホームとかのチェックも入る
			// ただし強制ホームへ行くときはローカルデータをクリアする必要がある
			SetNextScene(string.Empty);

            // Each phase coroutine sets the next m_Phase itself; the loop waits one frame between
            // phases and stops early once a next scene is set.
            while (m_Phase != ePhase.Exit)
			{
                switch (m_Phase)
                {
				case ePhase.Init:
					yield return cGameManager.StartCoroutine(executePhaseInit());
					break;
				case ePhase.List:
					yield return cGameManager.StartCoroutine(executePhaseList());
					break;
                case ePhase.Detail:
                    yield return cGameManager.StartCoroutine(executePhaseDetail());
                    break;
	              case ePhase.Equipment:
	                yield return cGameManager.StartCoroutine(executePhaseEquipment());
	                break;
	              case ePhase.Upgrade:
	                yield return cGameManager.StartCoroutine(executePhaseUpgrade());
	                break;
                }
                if (m_NextScene != string.Empty)
                {
                    break;
                }
                yield return null;
			}

			// 画面クローズ
			m_UIBackground.Hide();

			// Teardown runs before setupNextScene: stop the server, release both preloaders and
			// destroy the detail UI.
			m_Server.Stop();
			m_PreloaderDetail.Release();
			m_PreloaderList.Release();

			if (m_Detail != null)
			{
				m_Detail.Destroy(true);
				m_Detail = null;
			}
            setupNextScene();
		}

		//=========================================================================================
		void SetSamuraiNext(bool isMaterial)
		{
			// Moves forward with wrap-around; in a list of 3 with the current unit at index 2,
			// (2+1)%3 gives 0. If the current Serial is missing from the list, m_Samurai stays
			// unchanged.
			var list = createShowSamuraiList(isMaterial);
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].Serial == m_Samurai.Serial)
				{
					var index = (i + 1) % list.Count;
					m_Samurai = list[index];
					m_SynthUtil.StartFragAdd(m_Samurai);
					break;
				}
			}
		}

		void SetSamuraiPrev(bool isMaterial)
		{
			var list = createShowSamuraiList(isMaterial);
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].Serial == m_Samurai.Serial)
				{
					// Moves back with wrap-around; index 0 becomes Count-1, so a 3-entry list goes
					// from 0 to 2.
					var index = (i <= 0) ? (list.Count - 1) : (i - 1);
					m_Samurai = list[index];
					m_SynthUtil.StartFragAdd(m_Samurai);
					break;
				}
			}
		}

		//=========================================================================================
		IEnumerator executePhaseInit()
		{
			while(m_DetailBase.IsInitialize == false) { yield return null; }
			m_DetailBase.Show();

			// The list is the default; only a Detail or Upgrade request below replaces it.
			m_Phase = ePhase.List;

			// 詳細はsetDialogに引っかからない
			if (m_LocalData.PhaseRequest == ePhase.Upgrade &&
				m_LocalData.m_Samurai != null)
			{
				// upgradeに関しては半ば強制的に飛ぶ
				// detail画面に出すか出さないかは後ほど判断
			}
			else if (m_LocalData.m_Samurai != null)
			{
				// A stored unit without an Upgrade request always reopens its detail view.
				m_LocalData.PhaseRequest = ePhase.Detail;
			}
			else if (m_LocalData.m_SamuraiForReturnFromQuest != null)
			{
				// When coming from the capacity dialog the quest-return unit is not looked up, so
				// m_Samurai stays null and the screen opens on the list.
				if (!m_FromCapacityLimitDialog)
				{
					m_LocalData.m_Samurai = GameManager.ParamManager.Player.findSamurai(m_LocalData.m_SamuraiForReturnFromQuest.Serial);
				}

				if (m_LocalData.m_Samurai != null)
				{
					// サムライ詳細を持っているならば詳細へ
					m_LocalData.PhaseRequest = ePhase.Detail;
				}
			}
			
			// Only Detail and Upgrade change the phase; Init, List and the other values keep the
			// list.
			var nextPhase = m_LocalData.PhaseRequest;
			switch(nextPhase)
			{
			default:
				break;
			case ePhase.Detail:
			case ePhase.Upgrade:
				m_Phase = nextPhase;
				// The unit is looked up again by Serial so the view shows current player data, and
				// the stored reference is cleared until executePhaseDetail stores it again.
				if (m_LocalData.m_Samurai != null)
				{
					// 最新のサマンサを引き直す
					m_Samurai = GameManager.ParamManager.Player.findSamurai(m_LocalData.m_Samurai.Serial);

					m_LocalData.m_Samurai = null;
				}
				// Falls back to the quest-return unit when no stored unit was found, and consumes
				// it.
				if (m_Samurai == null &&
					m_LocalData.m_SamuraiForReturnFromQuest != null)
				{
					// 最新のサマンサを引き直す
					m_Samurai = GameManager.ParamManager.Player.findSamurai(m_LocalData.m_SamuraiForReturnFromQuest.Serial);

					m_LocalData.m_SamuraiForReturnFromQuest = null;
				}
				m_SynthUtil.StartFragAdd(m_Samurai);
				break;
			}

			// クエストの通信を一度行う
			Samurai.App.Common.cQuestTable qtable = GameManager.ParamManager.QuestTable;
			// Quest flags are synced once per entry, before any phase that can start a quest.
			yield return cGameManager.StartCoroutine(qtable.syncQuestFlag(eQuestGenre.Scenario));
		}

		//=========================================================================================
		IEnumerator executePhaseList()
		{
			m_List = new cPrefabControllerHomeUIUnitList(this);
			// The base frame is a child of the list only while the list runs, and it is detached
			// afterwards.
			m_List.AddChildPrefabController(m_DetailBase);
			yield return cGameManager.StartCoroutine(m_List.Execute());
			m_Samurai = m_List.Samurai;
			m_List.RemoveChildPrefabController(m_DetailBase);

			// A null selection means the player left the list, so the whole screen exits.
			if(m_Samurai == null)
			{
				m_Phase = ePhase.Exit;
			}
			else
			{
				m_SynthUtil.StartFragAdd(m_Samurai);
				m_Phase = ePhase.Detail;
			}
			
			m_List.Destroy(true);
			m_List = null;
		}

		//=========================================================================================
		IEnumerator executePhaseDetail()
		{
			// 単体の素材であればステータス見るだけの詳細を優先する
			bool isEvolution = false;

			// Material units get the simple status view with its own fades and cycle only among
			// material units; all other units use the full growth detail UI.
			if (m_Samurai.Data.FeedType != eFeedType.NotFeed)
			{
				// Remembers whether a fade was already showing, so the base is faded out and back
				// in only if this code started the fade.
				bool fade = m_DetailBase.GenericUI.IsFadeShow();

				if (!fade)
				{
					m_DetailBase.GenericUI.FadeOut();
				
					while (m_DetailBase.GenericUI.IsFadePlaying)
					{
						yield return null;
					}
				}

				m_DetailBase.Hide();
				var detail = new cPrefabControllerCommonUIUnitStatusDetail(this, true);
				yield return cGameManager.StartCoroutine(detail.Create(m_Samurai, eDetailMode.StatusEasy, null));
				while(detail.IsInitialize == false) { yield return null; }
				while(detail.IsSamuraiOK == false) { yield return null; }
				detail.Show();
				detail.GenericUI.FadeIn();
				yield return cGameManager.StartCoroutine(detail.execute());
				var result = detail.Result;

				detail.GenericUI.FadeOut();
				while (detail.GenericUI.IsFadePlaying)
				{
					yield return null;
				}
				detail.Hide();
				detail.Destroy(true);
				m_DetailBase.Show();

				if (!fade)
				{
					m_DetailBase.GenericUI.FadeIn();
				}

				// Prev and next pass true, so cycling stays within the material list built by
				// createShowSamuraiList.
				if (result == eDetailResult.ChangeSamuraiPrev)
				{
					// before
					m_Phase = ePhase.Detail;

					SetSamuraiPrev(true);

					m_Samurai.IsNewSerial = false;
				}
				else if (result == eDetailResult.ChangeSamuraiNext)
				{
					// next
					m_Phase = ePhase.Detail;

					SetSamuraiNext(true);

					m_Samurai.IsNewSerial = false;
				}
				else
				{
					m_Phase = ePhase.List;
				}
			}
			else
			{
				// Storing the unit lets a return from a quest or demo reopen the same detail view.
				m_LocalData.m_Samurai = m_Samurai;
				if (m_Detail == null) {
					m_Detail = new cPrefabControllerHomeUIUnitGrowthDetail(this);
					m_Detail.setDetailBase(m_DetailBase, m_DetailBase.Object.GetComponent<UIPanel>());

					yield return cGameManager.StartCoroutine(m_Detail.Create(m_Samurai));
				} else {
					yield return cGameManager.StartCoroutine(m_Detail.SetupSamurai(m_Samurai));
				}

				// The detail assets started in Exec must be loaded before the detail UI runs.
				while (m_PreloaderDetail.IsLoading)
				{
					yield return null;
				}
				yield return cGameManager.StartCoroutine(m_Detail.Execute());
				
				// 何かしら結果が起きた
				// 詳細はリストに戻るパターンでしか起きない
				// 詳細以外でAsset使いたければEndCommonを呼ぶこと
				m_Phase = ePhase.List;
				// A non-zero quest id copied here later sends setupNextScene to quest select.
				m_QuestId = m_Detail.QuestID;
				m_QuestStageId = m_Detail.QuestStageID;
				m_StageDifficulty = m_Detail.QuestStageDifficulty;

				// PhaseRequest None returns to the list. Otherwise prev and next cycle through
				// non-material units; a Detail request with an Upgrade fusion jumps to the upgrade
				// scene; an Evolve fusion exits and runs the server call below; any other request
				// becomes the next phase.
				if (m_LocalData.PhaseRequest != ePhase.None)
				{
					if (m_Detail.Result == eDetailResult.ChangeSamuraiPrev)
					{
						// before
						m_Phase = ePhase.Detail;

						SetSamuraiPrev(false);

						m_Samurai.IsNewSerial = false;
					}
					else if (m_Detail.Result == eDetailResult.ChangeSamuraiNext)
					{
						// next
						m_Phase = ePhase.Detail;

						SetSamuraiNext(false);

						m_Samurai.IsNewSerial = false;
					}
					else if (m_LocalData.PhaseRequest == ePhase.Detail)
					{
						// そのまま遷移しない
						// Fusionのフェーズにいるのでその結果次第
						if (Prop.ReqFusion == eFusion.Upgrade)
						{
							// 強化
							SetNextScene("HomeFusionUpgrade");
							m_Phase = ePhase.Exit;
						}
					    else if (Prop.ReqFusion == eFusion.Evolve)
					    {
					        isEvolution = true;
							m_Phase = ePhase.Exit;
					    }
					}
					else
					{
						// 何かクエストの結果
						m_Phase = m_LocalData.PhaseRequest;
					}
				}
			}

			// Evolutionの場合はそのまま処理をまわして派生
			if (isEvolution)
			{
				// Material serials are the non-None feed ids plus MatrialSirialBase; an id v
				// becomes v + MatrialSirialBase, and requestFusionEvolveDemo subtracts the same
				// base to get the ids back.
				var materials = m_Samurai.Data.RarityUpFeedId.
					Where(v => v != Samurai.App.Common.eSamurai.None).
					Select(v => (uint)v + cSamurai.MatrialSirialBase).ToArray();
				GenericUI.ShowConnecting(true);
				var server = this.ParamManager.GameServer;
				// The composited result is read later through getLastSamuraiComposited when the
				// demo parameters are filled.
				yield return cGameManager.StartCoroutine(server.compositeSamuraiRarity(m_Samurai, materials, 0));
				GenericUI.ShowConnecting(false);
				m_Result = eResult.ToEvolveDemo;
			}
		}

		//=========================================================================================
		IEnumerator executePhaseEquipment()
		{
			m_Equipment = new cPrefabControllerHomeUIUnitEquipmentSelect(this);
			yield return cGameManager.StartCoroutine(m_Equipment.Execute(m_Samurai));
			
			// Equipment selection always returns to the detail view of the same unit.
			m_Phase = ePhase.Detail;
			
			m_Equipment.Destroy(true);
			m_Equipment = null;
		}

		//=========================================================================================
		IEnumerator executePhaseUpgrade()
		{
			eUpgradePhase phase = eUpgradePhase.MaterialSelect;

			// A new calculator is built on each entry so materials from an earlier round do not
			// carry over to this base unit.
			m_UpgradeCalc = new cFusionUpgradeCalc(m_SynthUtil);
			m_UpgradeCalc.BaseSamurai = m_Samurai;

			while (m_DetailBase.GenericUI.IsFadePlaying)
			{
				// Fade待ち
				yield return null;
			}

			bool doFusion = false;

			// The material candidates are fetched once and reused for each material-select round.
			List<Samurai.App.Common.cSamurai> singleSamurais = ParamManager.Player.GetMaterialSubdivisionSamuraiList();

			while (phase != eUpgradePhase.Exit)
			{
				switch (phase)
				{
				case eUpgradePhase.MaterialSelect:
					{
						cPrefabControllerHomeUIFusionMaterialSelect materialSelect = new cPrefabControllerHomeUIFusionMaterialSelect(this, m_UpgradeCalc);
						materialSelect.SetDetailBase(m_DetailBase);
						yield return cGameManager.StartCoroutine(materialSelect.Create(m_UpgradeCalc.BaseSamurai, singleSamurais));

						while (!materialSelect.IsInitialize)
						{
							yield return null;
						}
						yield return cGameManager.StartCoroutine(materialSelect.Execute());

						// セレクト画面終了
						if (materialSelect.DoFusion)
						{
							// Confirming a fusion ends the loop, and doFusion routes to the
							// upgrade demo below.
							doFusion = true;
							phase = eUpgradePhase.Exit;
						}
						else if (materialSelect.DoChangeBase)
						{					
							phase = eUpgradePhase.ChangeBase;
						}
						else if (!string.IsNullOrEmpty(materialSelect.NextScene))
						{
							// 終了
							m_NextScene = materialSelect.NextScene;
							phase = eUpgradePhase.Exit;
						}
						else
						{
							phase = eUpgradePhase.Exit;
						}
						materialSelect.Destroy(true);
						materialSelect = null;
						break;
					}
				case eUpgradePhase.ChangeBase:
					{
						cPrefabControllerHomeUIFusionUpgradeChangeBaseList changeBaseList = new cPrefabControllerHomeUIFusionUpgradeChangeBaseList(this);
						changeBaseList.SetDetailBase(m_DetailBase);
						yield return cGameManager.StartCoroutine(changeBaseList.Execute());

						// 選択をした場合
						if (changeBaseList.SelectSamurai != null)
						{
							// Picking a new base updates the current unit and the saved unit, then
							// revalidates the materials and recomputes growth for the new base
							// before material select resumes.
							var selectedSam = changeBaseList.SelectSamurai;

							// selectedSamurai更新
							m_Samurai = selectedSam;
							// localDataにも突っ込んでおく
							m_LocalData.TargetSamurai = selectedSam;
							// ベースから作る必要がある
							m_UpgradeCalc.BaseSamurai = selectedSam;
							m_UpgradeCalc.CheckMaterialList();
							m_UpgradeCalc.CalcGrowth();
						}
						else if (!string.IsNullOrEmpty(changeBaseList.NextScene))
						{
							// 終了
							m_NextScene = changeBaseList.NextScene;
							phase = eUpgradePhase.Exit;
						}

						// 強化詳細画面
						phase = eUpgradePhase.MaterialSelect;

						changeBaseList.Destroy(true);
						changeBaseList = null;
						break;
					}
				}

				// A next scene set by either screen ends the loop right away.
				if (m_NextScene != string.Empty)
				{
	               phase = eUpgradePhase.Exit;
	                break;
				}
			}

            // Fades out only if no fade-out has been requested yet, then waits for it to finish.
            if (GenericUI.IsNotCalledFadeOut)
            {
                GenericUI.FadeOut();
                while (GenericUI.IsFadePlaying)
                {
                    yield return null;
                }
            }
			// デバッグを出している間に強化アウトした場合は詳細表示をしない
			if (m_UpgradeCalc.Error)
			{
				// On a calculation error this returns with m_Phase unchanged.
				yield break;
			}

			// Fusion leads to the upgrade demo, a next scene leads to a scene jump, and anything
			// else returns to the detail view.
			if (doFusion)
			{
				m_Phase = ePhase.Exit;

				m_Result = eResult.ToUpgradeDemo;
			}
			else if (m_NextScene != string.Empty)
			{
				m_Phase = ePhase.Exit;
				m_Result = eResult.JumpScene;
			}
			else
			{
				// 戻ったら詳細に行く
				m_Phase = ePhase.Detail;
			}
		}

		//=========================================================================================
		public void ShowBaseButton(bool sw) { m_DetailBase.ShowBtn(sw); }

		//=========================================================================================
		public bool IsDetailDialogPhase()
		{
			// In the detail phase it asks the detail UI; otherwise it asks the list, and returns
			// false when neither exists.
			if(m_Phase == ePhase.Detail && m_Detail != null)
			{
				return m_Detail.IsDialogPhase();
			}
			return m_List != null && m_List.IsDialogPhase();
		}

		//=========================================================================================
		public bool CanFragAdd
		{ get { return m_SynthUtil.CanFragAdd(m_Samurai); } }

		//=========================================================================================
		public cSynthUtil SynthUtil
		{
			get { return m_SynthUtil; }
		}

		//=========================================================================================
		IEnumerator SyncSamurai(cSamurai sam)
		{
			// Updates from the detail server are passed on only while the detail UI is showing.
			if(m_Phase == ePhase.Detail && m_Detail != null)
			{
				m_Detail.SyncSamurai(sam);
			}
			yield return null;
		}

		//=========================================================================================
		public cSamuraiDetailServer DetailServer { get { return m_Server; } }

		//=========================================================================================
		public bool CheckMenu()
		{
			// Returns true when a quest is pending, a next scene is already set, or the generic
			// menu picked a scene; in the last case the local data is marked for clearing.
			if(m_QuestId != 0)
			{
				// Quest進行中
				return true;
			}

			if (m_NextScene != string.Empty)
			{
               // 他シーンへ
                return true;
			}
			
			string next = GenericUI.GetNextSceneName();
			
			// Exitの場合、次のシーンの設定
			if (next != string.Empty)
			{
				SetNextScene(next, true);

				return true;
			}

			return false;
		}

		//=========================================================================================
		void SetNextScene(string next, bool flag = false)
		{
			m_NextScene = next;
			m_LocalDataClearFlag = flag;
		}

		//=========================================================================================
		static public List<cSamurai> createShowSamuraiList(bool isMaterial) {
			// Keeps units whose HasMatrial equals isMaterial and sorts them with the order for
			// that kind; an empty result makes the prev and next loops leave the unit unchanged.
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;

			List<cSamurai> showSamurai = new List<cSamurai>();
			foreach(cSamurai sam in player.SamuraiList)
			{
				if (sam.HasMatrial == isMaterial)
				{
					showSamurai.Add(sam);
				}
			}
			cSamuraiSortComparer.eSortScene sortType = isMaterial ? cSamuraiSortComparer.eSortScene.UnitGrowthDetailMaterial : cSamuraiSortComparer.eSortScene.UnitGrowthDetailNormal;
			cSamuraiSortManager mgr = new cSamuraiSortManager(sortType);
			showSamurai.Sort(mgr.Compare);

			return showSamurai;
		}

		//=========================================================================================
		void setupNextScene()
		{
			// Priority: an explicit next scene, then a quest, then the evolve or upgrade demo,
			// then the capacity dialog caller, and finally HomeMain.
			if(string.Empty != m_NextScene)
			{
				// シーン遷移
				// 詳細をクリアする必要があるかどうか
				if (m_LocalDataClearFlag)
				{
					m_LocalData = null;
				}

				SceneManager.NextScene(m_NextScene);
			}
			else if(0 != m_QuestId)
			{
				// Quest進行中
				cSamurai keep = m_LocalData.m_Samurai;
				// Reset clears everything except the phase request, and the current unit is stored
				// as the quest-return unit that executePhaseInit and CheckFromGrowthDetail use.
				m_LocalData.reset();
				m_LocalData.m_Samurai = null;
				m_LocalData.m_SamuraiForReturnFromQuest = keep;
				
				// ReturnSceneName makes quest select come back to this screen.
				SceneManager.NextScene("HomeQuestSelect"
				                       , cSceneParamaterKey.MakeParamater("questID", m_QuestId.ToString())
				                       , cSceneParamaterKey.MakeParamater("stageQuestID", m_QuestStageId.ToString())
				                       , cSceneParamaterKey.MakeParamater("stageDifficulty", ((int)m_StageDifficulty).ToString())
				                       , cSceneParamaterKey.MakeParamater("Argument", "0")
				                       , cSceneParamaterKey.MakeParamater("ReturnSceneName", "HomeUnitGrowthDetail"));
			}
			else if(eResult.ToEvolveDemo == m_Result)
			{
				requestFusionEvolveDemo();
			}
			else if (eResult.ToUpgradeDemo == m_Result)
			{
				requestFusionUpgradeDemo();
			}
			else if (!string.IsNullOrEmpty(m_LocalData.CapacityLimitDialogCaller))
			{
				// クリアしておかないと勝手に復元してしまう
				m_LocalData.m_Samurai = null;
				// PrefabへのBackが判定されてしまったのだと思う
				SceneManager.NextScene(m_LocalData.CapacityLimitDialogCaller);
				// Cleared after the scene request so the next visit does not return to the
				// dialog's caller again.
				m_LocalData.CapacityLimitDialogCaller = null;
			}
			else
			{
				// ローカルデータをクリア
				SceneManager.NextScene("HomeMain");
				// Leaving for HomeMain discards the saved state, so the next visit starts from the
				// list.
				m_LocalData = null;
			}
		}

		//=========================================================================================
		void requestFusionEvolveDemo()
		{
			// GalnovoDemoDataPool
			eSamurai[] grMaterials = m_Samurai.Data.RarityUpFeedId;
			// Rebuilds the same material serials as executePhaseDetail, then converts them back to
			// ids for the demo.
			uint[] materials = grMaterials.Where(v => v != Samurai.App.Common.eSamurai.None).Select(v => (uint)v + cSamurai.MatrialSirialBase).ToArray();
			cGameServer server = this.ParamManager.GameServer;
			// The pre-evolve unit is the current m_Samurai; the new one is the server's last
			// composite result.
			GalnovoDemoDataPool.SamuraiRarityup_PreParam = m_Samurai;
			GalnovoDemoDataPool.SamuraiRarityup_NewParam = server.getLastSamuraiComposited();
			GalnovoDemoDataPool.SamuraiRarityup_Materials = materials.Select(v =>  (eSamurai)(v - cSamurai.MatrialSirialBase)).ToArray();

			SceneManager.NextDemoScene ("Evolution_unit", "Evolution_unit", "HomeUnitGrowthDetail" );
		}

		//=========================================================================================
		void requestFusionUpgradeDemo()
		{
			cFusionUpgradeCalc data = m_UpgradeCalc;
			bool greatSuccess = false;
			uint[] skillList = ParamManager.GameServer.KunoichiSkill;
			if (skillList != null && skillList.Length > 0)
			{
				// A non-zero first skill entry counts as a great success, which passes the skill
				// array and a fixed skill id to the demo.
				greatSuccess = (0 != skillList[0]);
			}
			if (greatSuccess)
			{
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray = skillList;
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID = eKunoichiSkill.No003;
			}
			else
			{
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray = null;
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID = eKunoichiSkill.None;
			}

			// GalnovoDemoDataPool
			GalnovoDemoDataPool.SamuraiPowerup_GreatSuccess = false;
			GalnovoDemoDataPool.SamuraiPowerup_PreParam = data.SamuraiOld;
			GalnovoDemoDataPool.SamuraiPowerup_NewParam = data.BaseSamurai;

			// 最大レベル
			// データがまだ反映していないので怪しい
			GalnovoDemoDataPool.SamuraiPowerup_IsLevelMax = m_SynthUtil.checkUpgradeLimit(data.BaseSamurai);

			// 素材はこっち
			// 10個固定
			int materialSize = 10;
			// The demo gets exactly 10 material slots; with 3 feed entries, slots 0-2 hold their
			// ids and slots 3-9 hold None, and entries past 10 are not copied.
			GalnovoDemoDataPool.SamuraiPowerup_Materials = new eSamurai[materialSize];
			for (int i = 0; i < materialSize; ++i)
			{
				if (i < data.FeedData.Count
				    && data.FeedData[i] != null)
				{
					GalnovoDemoDataPool.SamuraiPowerup_Materials[i] = data.FeedData[i].ID;
				}
				else
				{
					GalnovoDemoDataPool.SamuraiPowerup_Materials[i] = Samurai.App.Common.eSamurai.None;
				}
			}

			// 次のために一度クリア
			data.ClearMaterials();

			// 強化座に移る
			// まさかの次は詳細
			string demo = "Compose_unit";
			string demo_2 = "Compose_unit01";
			string nextScene = "HomeUnitGrowthDetail";

			// After the demo this screen reopens: a unit at its growth limit goes to the detail
			// view, otherwise it goes back to upgrade with a new snapshot, and a null base goes to
			// the list.
			if (data.BaseSamurai != null)
			{
				if (data.BaseSamurai.checkGrowthLimit())
				{
					// 限界値に達した場合は詳細へ戻る
					m_LocalData.TargetSamurai = data.BaseSamurai;
					m_LocalData.PhaseRequest = ePhase.Detail;
				}
				else
				{
					// 一応ひたすら強化に行けるルート
					m_LocalData.PhaseRequest = ePhase.Upgrade;
					m_LocalData.TargetSamurai = data.BaseSamurai;
					m_LocalData.OldSamurai = new cSamurai(data.BaseSamurai, false);
				}
			}
			else
			{
				// リストへ戻る
				m_LocalData.TargetSamurai = data.BaseSamurai;
				m_LocalData.PhaseRequest = ePhase.List;
			}

			SceneManager.NextDemoScene(demo, demo_2, nextScene);
		}
	}
}
