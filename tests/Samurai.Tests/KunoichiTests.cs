// The kunoichi jobs: the kunoichi detail (grade-up, skill, equip), the intimacy screen and switching the partner,
// driven as a player does from HomeMain's global menu.
using System.Linq;
using Samurai.App;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class KunoichiTests
	{
		static void OpenList()
		{
			GameFixture.Home();
			GameFixture.TapWhenShown("UIGenericMenu/Btn_SamuraiMenu");
			GameFixture.TapWhenShown("UIGenericMenu/Btn_Kunoichi");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIKunoichiListThumbnail/Btn_Detail") != null, 20), "no kunoichi list");
			GameFixture.RunUntil(() => false, 1);	// the list's thumbnails come in before it takes taps
		}

		[Fact]
		public void TheDetailOpensFromTheKunoichiList()
		{
			OpenList();
			GameFixture.TapWhenShown("UIKunoichiListThumbnail/Btn_Detail");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "CommonKunoichiDetail", 20), "scene: " + GameFixture.Scene);
		}
	}
}
