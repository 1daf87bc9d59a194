// Story scenes: the movie scene (the catalog's replay of a cleared quest's 2D story is in QuestTests, after the quest's clear).
using System.Linq;
using Samurai.App;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class StoryTests
	{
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
