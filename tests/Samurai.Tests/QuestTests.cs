// Quests: the quest select (story part, stage list, entry), the field it starts, and the rules behind them.
using System.Linq;
using System.Reflection;
using Samurai.App;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class QuestTests
	{
		/// <summary>From wherever the game is, home and on to the scene through the global menu, as a player goes.</summary>
		static void Reach(string scene)
		{
			GameFixture.Home();
			GameFixture.GoTo(scene);
		}

		/// <summary>A short swipe on the list's item, after which the list's centring reports the item at the centre.</summary>
		static void Swipe(string path)
		{
			Assert.True(GameFixture.RunUntil(() => GameObject.Find(path) != null, 20), "never shown: " + path);
			GameObject item = GameObject.Find(path);
			UICamera.Press(item, true);
			UICamera.Drag(item, new Vector2(-30f, 0f));
			UICamera.Press(item, false);
			EngineLoop.RunFrames(2);
		}

		/// <summary>Taps the object (once shown) again each second, as a player whose tap came too early does, until the next screen shows.</summary>
		static void TapUntil(string path, System.Func<bool> shown, System.Action before = null)
		{
			Assert.True(GameFixture.RunUntil(() => GameObject.Find(path) != null, 20), "never shown: " + path + " in " + GameFixture.Scene);
			for (int i = 0; i < 10 && !shown(); i++)
			{
				if (before != null) before();
				if (GameObject.Find(path) != null) GameFixture.Tap(path);
				GameFixture.RunUntil(shown, 1);
			}
			Assert.True(shown(), "nothing came of tapping " + path + " in " + GameFixture.Scene);
		}

		/// <summary>Story quest select: part, stage, entry; the field opens and the server spends the stamina.</summary>
		static void EnterStoryQuest()
		{
			Reach("HomeQuestSelect?Argument=0");
			TapStoryEntry();
		}

		static void TapStoryEntry()
		{
			TapUntil("UIScenarioPartSelect/Grid/0", () => GameObject.Find("UIQuestStageItem/Back") != null);
			TapUntil("UIQuestStageItem/Back", () => GameObject.Find("UIQuestEntry/Entry") != null, () => Swipe("UIQuestStageItem/Back"));
			TapUntil("UIQuestEntry/Entry", () => GameFixture.Scene != "HomeQuestSelect");
		}

		// The stage list opens centred on the part's stage: one tap on it, with no swipe first, opens its entry.
		[Fact]
		public void OneTapOnTheCentredStageWithNoSwipeFirstOpensTheQuestsEntry()
		{
			Reach("HomeQuestSelect?Argument=0");
			TapUntil("UIScenarioPartSelect/Grid/0", () => GameObject.Find("UIQuestStageItem/Back") != null);
			// The list settles on its stage, as a player waits for it, and the stage is tapped once.
			GameFixture.RunUntil(() => false, 3);
			GameFixture.Tap("UIQuestStageItem/Back");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIQuestEntry/Entry") != null, 10), "no entry after the tap in " + GameFixture.Scene);
			GameFixture.Home();
		}

		static System.Collections.IEnumerator Sync(System.Collections.IEnumerator sync, System.Action done)
		{
			yield return cGameManager.StartCoroutine(sync);
			done();
		}

		static readonly BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>The field's player actor while FieldMain runs its quest, else null.</summary>
		static Samurai.App.Field.cMbFieldActor FieldPlayer()
		{
			object scene = cSceneManager.GetInstance().CurrentSceneController;
			if (!(scene is Samurai.App.Field.cSceneControllerFieldMain)) return null;
			var main = (Samurai.App.Field.cPrefabControllerFieldUIMain)scene.GetType().GetField("m_Main", Private).GetValue(scene);
			object logic = main != null ? main.FieldLogic : null;
			if (logic == null) return null;
			var fc = (Samurai.App.Field.aFieldController)logic.GetType().GetField("m_FieldController", Private).GetValue(logic);
			return fc != null ? fc.Player : null;
		}

		/// <summary>Holds a finger on the field's touch area for a moment (forward), as a player walks a step.</summary>
		internal static void Step()
		{
			GameObject touch = GameObject.Find("UIMain/Touch");
			if (touch != null)
			{
				touch.SendMessage("OnPress", true);
				EngineLoop.RunFrames(3);
				touch.SendMessage("OnPress", false);
			}
			GameFixture.RunUntil(() => false, 1);
		}

		/// <summary>Turns the battle's auto mode on (its button shows the "auto on" sprite), once the battle takes taps.</summary>
		static void Auto()
		{
			TapUntil("UIControlPanel/AutoButton", () => GameObject.Find("UIControlPanel/Auto") != null
				&& GameObject.Find("UIControlPanel/Auto").GetComponent<UISprite>().spriteName == "ibtn_bt_auto2");
		}

		[Fact]
		public void AStoryQuestPlaysItsStoryBeforeTheFieldOpens()
		{
			EnterStoryQuest();
			GameObject line = null;
			Assert.True(GameFixture.RunUntil(() => (line = GameObject.Find("UIDemo2D/Text")) != null && line.GetComponent<UILabel>().text == "Story 1", 30), "no story's line in " + GameFixture.Scene);
			Assert.Equal("CommonDemo2DMain", GameFixture.Scene);
			GameFixture.Tap("UIDemo2D/LogButton");
			// The line is kept in the story's log, which the log button opens.
			Assert.True(GameFixture.RunUntil(() => (line = GameObject.Find("Log/Grid/Demo2DLogOne/Text")) != null, 5), "no log");
			Assert.Equal("Story 1", line.GetComponent<UILabel>().text);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "FieldMain", 30), "scene " + GameFixture.Scene);
			cGameManager.Abort();
			GameFixture.Home();
		}

		[Fact]
		public void WithNoStaminaTheEntryOffersTheStaminaDialogWhoseCureFillsIt()
		{
			Reach("HomeQuestSelect?Argument=0");
			GameServer.Player.Current.SetAp(0);
			cGameManager.StartCoroutine(cGameManager.GetInstance().ParamManager.GameServer.syncPlayer());
			Assert.True(GameFixture.RunUntil(() => cGameManager.GetInstance().ParamManager.Player.Ap == 0, 10), "the client's stamina stays " + cGameManager.GetInstance().ParamManager.Player.Ap);
			TapUntil("UIScenarioPartSelect/Grid/0", () => GameObject.Find("UIQuestStageItem/Back") != null);
			TapUntil("UIQuestStageItem/Back", () => GameObject.Find("UIQuestEntry/Entry") != null, () => Swipe("UIQuestStageItem/Back"));
			TapUntil("UIQuestEntry/Entry", () => GameObject.Find("UIQuestStaminaShortageDlg/CureButton") != null);
			Assert.Equal("HomeQuestSelect", GameFixture.Scene);
			TapUntil("UIQuestStaminaShortageDlg/CureButton", () => GameObject.Find("CommonDialog/OKButton") != null);
			Assert.Equal(GameServer.Player.Current.ApMax, GameServer.Player.Current.Ap);
			Assert.True(GameFixture.RunUntil(() => cGameManager.GetInstance().ParamManager.Player.Ap == GameServer.Player.Current.ApMax, 10), "the client's stamina " + cGameManager.GetInstance().ParamManager.Player.Ap);
			GameFixture.Tap("CommonDialog/OKButton");
			cGameManager.Abort();
			GameFixture.Home();
		}

		/// <summary>Taps the list item at that place in the catalog's menu, once the list has it.</summary>
		static void TapCatalogItem(int index)
		{
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("MenuGrid") != null && GameObject.Find("MenuGrid").transform.childCount > index, 20), "no item " + index);
			EngineLoop.RunFrames(5);
			UICamera.Tap(GameObject.Find("MenuGrid").transform.GetChild(index).Find("Button").gameObject);
			EngineLoop.RunFrames(5);
		}

		/// <summary>The story quest walked forward to its boss, whom the samurai fight on their own (auto) until he falls; the
		/// quest is won and the server clears it. Its result's screens, a tap each, then the link to the quest select.</summary>
		static int WinStoryQuestAndLeaveBy(string link)
		{
			EnterStoryQuest();
			Assert.True(GameFixture.RunUntil(() => FieldPlayer() != null && FieldPlayer().X == 5 && FieldPlayer().Y == 10, 30), "no field player at the start");
			int quest = cGameManager.GetInstance().ParamManager.FieldID;
			for (int i = 0; i < 10 && GameFixture.Scene == "FieldMain"; i++) Step();
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "BattleMain", 30), "scene " + GameFixture.Scene);
			Auto();
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "FieldResult", 60), "scene " + GameFixture.Scene);
			Assert.NotEqual(0u, GameServer.Player.Current.QuestFlag(quest) & GameServer.QuestApi.FlagClear(0));
			string[] taps = { link, "UIClearedReward/Button", "UIResult/CloseBtn", "UIResultReward" };
			for (int i = 0; i < 20 && GameFixture.Scene == "FieldResult"; i++)
			{
				GameFixture.RunUntil(() => false, 1);
				string tap = System.Array.Find(taps, t => GameObject.Find(t) != null);
				if (tap != null) GameFixture.Tap(tap);
			}
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeQuestSelect", 20), "scene " + GameFixture.Scene);
			return quest;
		}

		static int StageQuestID()
		{
			object local = typeof(Samurai.App.Home.cSceneControllerHomeQuestSelect).GetField("m_LocalData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			return (int)local.GetType().GetField("StageQuestID").GetValue(local);
		}

		[Fact]
		public void WalkingTheFieldForwardMeetsTheBossWhoseDefeatClearsTheQuestWhoseStoryTheCatalogThenReplays()
		{
			int quest = WinStoryQuestAndLeaveBy("UIResultLink/ButtonNext");
			// The next quest's stage list (the quest that follows in the story: part 2's).
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIQuestStageItem/Back") != null, 20), "no stage list");
			Assert.Equal(quest + 1, StageQuestID());
			// The cleared quest's story, from the catalog (the options' fourth button): scenario, story quests, story 1, part 1, the quest.
			GameFixture.Home();
			GameFixture.TapWhenShown("OptionButton");
			GameFixture.TapWhenShown("UIOptionTop/Button04");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeCatalog", 30), "scene " + GameFixture.Scene);
			int before = GameFixture.Loaded.Count;
			for (int i = 0; i < 5 && GameFixture.Scene == "HomeCatalog"; i++) TapCatalogItem(0);
			GameObject line = null;
			Assert.True(GameFixture.RunUntil(() => (line = GameObject.Find("UIDemo2D/Text")) != null && line.GetComponent<UILabel>().text == "Story 1", 30), "no story's line in " + GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeCatalog", 30), "scene " + GameFixture.Scene);
			Assert.Equal(new[] { "CommonDemo2DMain", "HomeCatalog" }, GameFixture.Loaded.Skip(before));
			GameFixture.Home();
		}

		// The result's Retry: the quest select opens on the quest just played, straight to its entry.
		[Fact]
		public void TheResultsRetryOpensThePlayedQuestsEntry()
		{
			int quest = WinStoryQuestAndLeaveBy("UIResultLink/ButtonRetry");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIQuestEntry/Entry") != null, 20), "no entry");
			Assert.Equal(quest, StageQuestID());
			GameFixture.Home();
		}

		[Fact]
		public void AWaveQuestFightsItsWavesOneAfterAnotherToItsClear()
		{
			long money = GameServer.Player.Current.Money;
			var player = cGameManager.GetInstance().ParamManager.Player;
			int clientMoney = 0;
			// The field's load (the battle's resources) and the battle's reads of the quest's local save log no exception.
			var thrown = new System.Collections.Generic.List<string>();
			Application.LogCallback keep = (m, st, t) => { if (t == LogType.Exception) thrown.Add(m); };
			Application.logMessageReceived += keep;
			try
			{
				EnterWaveQuest();
				clientMoney = player.Money;
				Assert.Contains("FieldWaveMain", GameFixture.Loaded);
				Auto();
				Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "FieldResult", 90), "scene " + GameFixture.Scene);
			}
			finally
			{
				Application.logMessageReceived -= keep;
			}
			Assert.Empty(thrown);
			// Both waves were won (50 each on the server) before the clear (100); the client counts them as the server does.
			Assert.Equal(money + 2 * 50 + 100, GameServer.Player.Current.Money);
			Assert.Equal(clientMoney + 2 * 50 + 100, player.Money);
			Assert.NotEqual(0u, GameServer.Player.Current.QuestFlag(6) & GameServer.QuestApi.FlagClear(0));
			GameFixture.Home();
		}

		// The cleared wave quest skipped from its entry with the skip ticket that a new player holds: the server takes the
		// ticket and counts the play; the reward and the result close back to the entry.
		[Fact]
		public void AClearedWaveQuestIsSkippedWithASkipTicket()
		{
			GameServer.Player p = GameServer.Player.Current;
			p.QuestFlags[6] |= GameServer.QuestApi.FlagClear(0);
			int played;
			p.PlayCounts.TryGetValue(6, out played);
			Reach("HomeQuestSelect?Argument=0");
			TapUntil("UIScenarioPartSelect/Grid/1", () => GameObject.Find("UIQuestStageItem/Back") != null);
			TapUntil("UIQuestStageItem/Back", () => GameObject.Find("UIQuestEntry/Wave") != null, () => Swipe("UIQuestStageItem/Back"));
			TapUntil("UIQuestEntry/SkipButton", () => GameObject.Find("UIQuestSkipTicketConfirmDlg/ExecOneButton") != null);
			TapUntil("UIQuestSkipTicketConfirmDlg/ExecOneButton", () => p.PlayCounts.ContainsKey(6) && p.PlayCounts[6] == played + 1);
			Assert.DoesNotContain(p.Items, it => it.Category == 24);
			TapUntil("UIQuestSkipTicketResultReward/OkBtn", () => GameObject.Find("UIResult_SkipTicket/CloseBtn") != null);
			TapUntil("UIResult_SkipTicket/CloseBtn", () => GameObject.Find("UIQuestEntry/SkipTicketCount") != null
				&& GameObject.Find("UIQuestEntry/SkipTicketCount").GetComponent<UILabel>().text == "0");
			GameFixture.Home();
		}

		[Fact]
		public void TheKunoichisRetreatFromAWaveBattleFailsTheQuestAndHurtsHerTillTheSpaBathesHer()
		{
			int played;
			GameServer.Player.Current.PlayCounts.TryGetValue(6, out played);
			EnterWaveQuest();
			var pm = cGameManager.GetInstance().ParamManager;
			GameServer.Kunoichi k = GameServer.Player.Current.FindKunoichi((uint)pm.Player.Kunoichi.ID);
			uint life = k.Life;
			// The kunoichi's commands (the switch button), her first one the retreat, yes; a failed retreat's notice is closed and tried again.
			for (int i = 0; i < 30 && GameFixture.Scene == "BattleMain"; i++)
			{
				GameFixture.RunUntil(() => false, 1);
				string tap = GameObject.Find("YesNoDialog/YesButton") != null ? "YesNoDialog/YesButton"
					: GameObject.Find("CommonDialog/CloseButton") != null ? "CommonDialog/CloseButton"
					: KunoichiMenu() ? "UICommandMenu3/Icon0/Additional/Button"
					: "UICommandMenu3/SwButton";
				if (GameObject.Find(tap) != null) GameFixture.Tap(tap);
			}
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeQuestSelect", 30), "scene " + GameFixture.Scene);
			Assert.Equal(played + 1, GameServer.Player.Current.PlayCounts[6]);
			// A retreat costs her a tenth of her life: the quest's end brings her back hurt. The spa takes her into a bath
			// (a gem, or free in its free hours); the bath over, she comes out rested.
			Assert.True(k.Life < life, "her life stays " + k.Life);
			Reach("HomeSpa");
			GameFixture.RunUntil(() => cSceneManager.GetInstance().CurrentSceneController.ExecWait, 30);
			GameFixture.RunUntil(() => false, 3);
			GameFixture.Tap("UISpaMain/Grid/UISpaItemKunoichi/Button");
			GameFixture.TapWhenShown("UISpaSpa/0/UISpaSpaItem/Button");
			GameFixture.TapWhenShown("UISpaDialog/BathButton");
			Assert.True(GameFixture.RunUntil(() => k.Spa == 1, 10), "not in the bath on the server");
			Assert.True(GameFixture.RunUntil(() => k.Spa == 0 && GameFixture.Scene == "HomeSpa", 30), "not out of the bath");
			Assert.Equal(100u, k.Life);
			Assert.Equal(GameServer.Player.Current.Gem, pm.Player.Gem);
			GameFixture.Home();
		}

		[Fact]
		public void ASamuraiFallenToAnOgreWhoseContinueIsDeclinedFailsTheQuest()
		{
			int played;
			GameServer.Player.Current.PlayCounts.TryGetValue(7, out played);
			EnterWaveQuest(2);
			// The enemy is quicker and fells the only samurai at once: the continue is offered and declined.
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIContinue/NoButton") != null, 30), "no continue offered");
			TapUntil("UIContinue/NoButton", () => GameFixture.Scene != "BattleMain");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeQuestSelect", 30), "scene " + GameFixture.Scene);
			Assert.Equal(played + 1, GameServer.Player.Current.PlayCounts[7]);
			GameFixture.Home();
		}

		[Fact]
		public void AWoundedSamuraiIsCuredByAnItemTheKunoichiOffersInBattle()
		{
			EnterWaveQuest();
			var player = cGameManager.GetInstance().ParamManager.Player;
			var samurai = player.Deck.getSamuraiOnReserve(0);
			samurai.HP = 1;
			// The kunoichi's commands (the switch button), her second one the items; the first slot's item on the samurai.
			for (int i = 0; i < 30 && GameObject.Find("UIUseMobileItem/itemRangeSingle/front0") == null; i++)
			{
				GameFixture.RunUntil(() => false, 1);
				string tap = KunoichiMenu() ? "UICommandMenu3/Icon1/Additional/Button" : "UICommandMenu3/SwButton";
				if (GameObject.Find(tap) != null) GameFixture.Tap(tap);
			}
			int carried = player.MobileItemList.getCount(0);
			uint owned = GameServer.Player.Current.Items.Find(it => it.Category == 5 && it.ID == 1).Count;
			GameFixture.TapWhenShown("UIUseMobileItem/itemRangeSingle/front0");
			Assert.True(GameFixture.RunUntil(() => player.MobileItemList.getCount(0) == carried - 1, 10), "the carried count stays " + carried);
			Assert.Equal(1 + samurai.HPMax * 30 / 100, samurai.HP);
			Assert.Equal(owned - 1, GameServer.Player.Current.Items.Find(it => it.Category == 5 && it.ID == 1).Count);
			GameFixture.Home();
		}

		/// <summary>The battle's command menu shows the kunoichi's commands (the samurai's shows three icons too).</summary>
		static bool KunoichiMenu()
		{
			var battle = cSceneManager.GetInstance().CurrentSceneController as Samurai.App.Battle.cSceneControllerBattleMain;
			return battle != null && battle.UIMain.isKunoichiMode() && GameObject.Find("UICommandMenu3/Icon2/Additional/Button") != null;
		}

		/// <summary>The quest of the story part at that place of the part list (1: part 2, its waves; 2: part 3, the ogre), fought in waves only (its entry offers the wave button), until its first battle.</summary>
		static void EnterWaveQuest(int part = 1)
		{
			Reach("HomeQuestSelect?Argument=0");
			TapUntil("UIScenarioPartSelect/Grid/" + part, () => GameObject.Find("UIQuestStageItem/Back") != null);
			TapUntil("UIQuestStageItem/Back", () => GameObject.Find("UIQuestEntry/Wave") != null, () => Swipe("UIQuestStageItem/Back"));
			TapUntil("UIQuestEntry/Wave", () => GameFixture.Scene != "HomeQuestSelect");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "BattleMain", 30), "scene " + GameFixture.Scene);
		}

		[Fact]
		public void TheStoryButtonOpensTheChapterListWhoseChapterShowsItsPartsAndWhoseBackGoesHome()
		{
			Reach("HomeQuestSelect?Argument=0");
			int before = GameFixture.Loaded.Count;
			TapUntil("UIScenarioPartSelect/StoryButton", () => GameFixture.Scene == "HomeScenarioSelect");
			// A row a chapter opened (the master data has one); its row chosen, the quest select lists that chapter's parts.
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIScenarioSelect/Grid/0/Title") != null, 20), "no chapter row");
			Assert.Equal("Story 1", GameObject.Find("UIScenarioSelect/Grid/0/Title").GetComponent<UILabel>().text);
			TapUntil("UIScenarioSelect/Grid/0", () => GameFixture.Scene == "HomeQuestSelect");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIScenarioPartSelect/Grid/2") != null, 20), "no part list in " + GameFixture.Scene);
			Assert.Equal("Story 1", GameObject.Find("UIScenarioPartSelect/Title").GetComponent<UILabel>().text);
			// Back from the chapter list goes home, not to the quest select.
			TapUntil("UIScenarioPartSelect/StoryButton", () => GameFixture.Scene == "HomeScenarioSelect");
			TapUntil("UICharaQuestMenu/Back", () => GameFixture.Scene != "HomeScenarioSelect");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 20), "scene " + GameFixture.Scene);
			Assert.Equal(new[] { "HomeScenarioSelect", "HomeQuestSelect", "HomeScenarioSelect", "HomeMain" }, GameFixture.Loaded.Skip(before));
		}

		/// <summary>The chara tab lists samurai 1's quest (10), the event tab the quest its campaign holds (11, the server publishes it).</summary>
		[Theory]
		[InlineData(1, "UICharaQuestSelect/Grid/SamuraiThumb(Clone)", 10)]
		[InlineData(2, "UIEventQuestSelect/Grid/0", 11)]
		public void ACharaOrEventQuestChosenInItsTabOpensItsField(int tab, string item, int quest)
		{
			Reach("HomeQuestSelect?Argument=" + tab);
			TapUntil(item, () => GameObject.Find("UIQuestStageItem/Back") != null);
			TapUntil("UIQuestStageItem/Back", () => GameObject.Find("UIQuestEntry/Entry") != null, () => Swipe("UIQuestStageItem/Back"));
			TapUntil("UIQuestEntry/Entry", () => GameFixture.Scene != "HomeQuestSelect");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "FieldMain", 30), "scene " + GameFixture.Scene);
			Assert.Equal(quest, cGameManager.GetInstance().ParamManager.FieldID);
			// The field starts the quest on the server.
			Assert.True(GameFixture.RunUntil(() => (GameServer.Player.Current.QuestFlag(quest) & GameServer.QuestApi.FlagPlayed) != 0, 20), "quest " + quest + " not started");
			cGameManager.Abort();
			GameFixture.Home();
		}

		[Fact]
		public void AStoryQuestChosenInTheQuestSelectOpensItsFieldAndSpendsStamina()
		{
			int ap = GameServer.Player.Current.Ap;
			EnterStoryQuest();
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "FieldMain", 30), "scene " + GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(() => GameServer.Player.Current.Ap == ap - 1, 20), "stamina " + GameServer.Player.Current.Ap + " of " + ap);
			int quest = cGameManager.GetInstance().ParamManager.FieldID;
			Assert.Equal(GameServer.QuestApi.FlagUnlock | GameServer.QuestApi.FlagPlayed, GameServer.Player.Current.QuestFlag(quest) & ~GameServer.QuestApi.FlagClear(0));
			// The client's quest table reads the server's flags as the bits it sets: unlocked and played.
			var table = cGameManager.GetInstance().ParamManager.QuestTable;
			bool synced = false;
			cGameManager.StartCoroutine(Sync(table.syncQuestFlag(table.get(quest).Genre), () => synced = true));
			Assert.True(GameFixture.RunUntil(() => synced, 10), "no flag sync");
			Assert.True(table.get(quest).checkQuestFlag(Samurai.App.Common.eQuestClearFlag.Played));
			Assert.True(table.get(quest).isOpened);
			cGameManager.Abort();
			GameFixture.Home();
		}
	}
}
