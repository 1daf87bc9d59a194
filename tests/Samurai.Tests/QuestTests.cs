// Quests: the quest select (story part, stage list, entry), the field it starts, and the rules behind them.
using System.Reflection;
using Samurai.App;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class QuestTests
	{
		/// <summary>
		/// Gets the game to the scene: from the title as a new player (sign-up, the download's tap), going there where the
		/// game would head home; from elsewhere as the game's menus move.
		/// </summary>
		static void Reach(string scene)
		{
			string name = scene.Split('?')[0];
			GameFixture.SignUp();
			if (GameFixture.Scene != "TitleDataDownloadMain" && GameFixture.Scene != "TitleTutorial")
			{
				GameFixture.GoTo(scene);
				return;
			}
			FieldInfo next = typeof(cSceneManager).GetField("m_nextName", BindingFlags.NonPublic | BindingFlags.Instance);
			int frame = 0;
			Assert.True(GameFixture.RunUntil(() =>
			{
				cSceneManager sm = cSceneManager.GetInstance();
				if (GameFixture.Scene == "TitleDataDownloadMain" && ++frame % 30 == 0 && GameObject.Find("UIDownloadMain/Button") != null)
					GameFixture.Tap("UIDownloadMain/Button");
				if (sm.IsReserved && (string)next.GetValue(sm) == "HomeMain") sm.NextScene(scene);
				return GameFixture.Scene == name;
			}, 60), "scene " + GameFixture.Scene);
		}

		/// <summary>A swipe on the list under the object that ends with its first item at the centre (the list's centring reports it).</summary>
		static void Swipe(string path)
		{
			Assert.True(GameFixture.RunUntil(() => GameObject.Find(path) != null, 20), "never shown: " + path);
			UICenterOnChild center = GameObject.Find(path).GetComponentInChildren<UICenterOnChild>();
			Assert.True(center != null, "no centring list under " + path);
			center.CenterOn(center.transform.GetChild(0));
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
			TapUntil("UIScenarioPartSelect/Grid/0", () => GameObject.Find("UIQuestStageItem/Back") != null);
			TapUntil("UIQuestStageItem/Back", () => GameObject.Find("UIQuestEntry/Entry") != null, () => Swipe("UIQuestStageSelect"));
			TapUntil("UIQuestEntry/Entry", () => GameFixture.Scene != "HomeQuestSelect");
		}

		[Fact]
		public void AStoryQuestChosenInTheQuestSelectOpensItsFieldAndSpendsStamina()
		{
			int ap = GameServer.Player.Current.Ap;
			EnterStoryQuest();
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "FieldMain", 30), "scene " + GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(() => GameServer.Player.Current.Ap == ap - 1, 20), "stamina " + GameServer.Player.Current.Ap + " of " + ap);
			int quest = cGameManager.GetInstance().ParamManager.FieldID;
			Assert.Equal(GameServer.QuestApi.FlagUnlock | GameServer.QuestApi.FlagPlayed, GameServer.Player.Current.QuestFlag(quest));
		}
	}
}
