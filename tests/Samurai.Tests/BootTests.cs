using Samurai.App;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class BootTests
	{
		[Fact]
		public void TheBootReachesTheTitle()
		{
			Assert.True(GameFixture.RunUntil(() => GameFixture.Loaded.Contains("TitleMain")), "scene: " + GameFixture.Scene);
			Assert.Equal(new[] { "TitleEntryPoint", "TitleMain" }, GameFixture.Loaded.GetRange(0, 2));
		}

		[Fact]
		public void TheHomeShowsThePlayersNameMoneyAndGems()
		{
			GameFixture.Home();
			GameFixture.RunUntil(() => false, 1);
			global::GameServer.Player p = global::GameServer.Player.Current;
			Assert.Equal(p.Name, Label("UIHome2D", "Name"));
			Assert.Equal(p.Money.ToString(), Label("UIHome2D", "MoneyA"));
			Assert.Equal(p.Gem.ToString(), Label("UIHome2D", "MoneyB"));
		}

		// The mission data holds no mission: the dialog fetches the list, says there is none, and closes back to the home.
		[Fact]
		public void TheMissionDialogListsNoMissionAndCloses()
		{
			GameFixture.Home();
			GameFixture.TapWhenShown("UIMain/Mission");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIGenericMission/Close") != null, 10), "no mission dialog");
			GameFixture.RunUntil(() => false, 1);
			Assert.NotNull(GameObject.Find("UIGenericMission/NoItem"));
			GameFixture.Tap("UIGenericMission/Close");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIGenericMission/Close") == null, 10), "the dialog stays");
			Assert.Equal("HomeMain", GameFixture.Scene);
		}

		static string Label(string root, string name)
		{
			foreach (UILabel l in Object.FindObjectsOfType<UILabel>())
			{
				if (!l.gameObject.activeInHierarchy || l.gameObject.name != name) continue;
				for (Transform t = l.transform; t != null; t = t.parent)
					if (t.name == root) return l.text;
			}
			return null;
		}
	}
}
