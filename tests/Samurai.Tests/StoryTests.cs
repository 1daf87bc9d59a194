// Story scenes: the catalog's scenario replay (the 2D story) and the movie scene.
using System.Linq;
using Samurai.App;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class StoryTests
	{
		/// <summary>Taps the list item at that place in the catalog's menu, once the list has it.</summary>
		static void TapItem(int index)
		{
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("MenuGrid") != null && GameObject.Find("MenuGrid").transform.childCount > index, 20), "no item " + index);
			EngineLoop.RunFrames(5);
			UICamera.Tap(GameObject.Find("MenuGrid").transform.GetChild(index).Find("Button").gameObject);
			EngineLoop.RunFrames(5);
		}

		[Fact]
		public void TheCatalogReplaysAClearedQuestsStoryAndComesBack()
		{
			// Quest 1 cleared; the quest select takes the flags from the server.
			uint flag = GameServer.Player.Current.QuestFlag(1);
			GameServer.Player.Current.QuestFlags[1] = flag | GameServer.QuestApi.FlagClear(0);
			GameFixture.Home();
			GameFixture.GoTo("HomeQuestSelect?Argument=0");
			GameFixture.Home();
			GameFixture.TapWhenShown("OptionButton");
			GameFixture.TapWhenShown("UIOptionTop/Button04");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeCatalog", 30), "scene " + GameFixture.Scene);
			int before = GameFixture.Loaded.Count;
			// Scenario, story quests, story 1, part 1, stage 1.
			for (int i = 0; i < 5 && GameFixture.Scene == "HomeCatalog"; i++) TapItem(0);
			GameObject line = null;
			Assert.True(GameFixture.RunUntil(() => (line = GameObject.Find("UIDemo2D/Text")) != null && line.GetComponent<UILabel>().text == "Story 1", 30), "no story's line in " + GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeCatalog", 30), "scene " + GameFixture.Scene);
			Assert.Equal(new[] { "CommonDemo2DMain", "HomeCatalog" }, GameFixture.Loaded.Skip(before));
			GameServer.Player.Current.QuestFlags[1] = flag;
			GameFixture.Home();
		}

		/// <summary>No screen names the movie scene: the test hands it over in place of the scene the player's tap asked for, as a caller would.</summary>
		[Fact]
		public void TheMovieScenePlaysItsMovieThenGoesToItsReturnScene()
		{
			GameFixture.Home();
			cSceneManager sm = cSceneManager.GetInstance();
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("OptionButton") != null, 30), "no option button");
			EngineLoop.RunFrames(5);
			GameFixture.Tap("OptionButton");
			Assert.True(GameFixture.RunUntil(() => sm.IsReserved, 10), "not leaving " + GameFixture.Scene);
			int before = GameFixture.Loaded.Count;
			sm.NextScene("CommonMovieMain?Movie=Movie/op&ReturnScene=HomeOptionTop");
			Assert.True(GameFixture.RunUntil(() => Object.FindObjectsOfType<Samurai.App.Generic.cMbGenericMoviePlayer>().Any(m => m.isPlaying), 30), "no movie played in " + GameFixture.Scene);
			Assert.Equal("CommonMovieMain", GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeOptionTop", 30), "scene " + GameFixture.Scene);
			Assert.Equal(new[] { "CommonMovieMain", "HomeOptionTop" }, GameFixture.Loaded.Skip(before));
			GameFixture.Home();
		}
	}
}
