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
