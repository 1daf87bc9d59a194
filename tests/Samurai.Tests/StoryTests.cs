// Story scenes: the movie scene (the catalog's replay of a cleared quest's 2D story is in QuestTests, after the quest's clear).
using System.Linq;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class StoryTests
	{
		/// <summary>The home's second banner (the server's campaign 2) plays the opening movie and returns home.</summary>
		[Fact]
		public void TheMovieScenePlaysItsMovieThenGoesToItsReturnScene()
		{
			GameFixture.Home();
			int before = GameFixture.Loaded.Count;
			GameFixture.TapWhenShown("UIBanner/Grid/1");
			Assert.True(GameFixture.RunUntil(() => Object.FindObjectsOfType<Samurai.App.Generic.cMbGenericMoviePlayer>().Any(m => m.isPlaying), 30), "no movie played in " + GameFixture.Scene);
			Assert.Equal("CommonMovieMain", GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 30), "scene " + GameFixture.Scene);
			Assert.Equal(new[] { "CommonMovieMain", "HomeMain" }, GameFixture.Loaded.Skip(before));
		}
	}
}
