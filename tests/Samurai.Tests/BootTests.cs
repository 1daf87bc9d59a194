/*
 * Drives the booted game through its first screens and checks what they show against the server's
 * player record. Each test gets the game home with GameFixture.Home, taps UI objects found by
 * path, and runs frames until a scene or object appears or a time limit passes. All tests share
 * one running game and one server player, so changes such as the last sign-in date carry over to
 * later tests.
 */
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
			// Loaded records scenes from the fixture's first load, so its first two entries are
			// the boot's first scenes, whichever test runs first.
			Assert.Equal(new[] { "TitleEntryPoint", "TitleMain" }, GameFixture.Loaded.GetRange(0, 2));
		}

		// The first sign-in of a day shows the login bonus on the way home and sends the day's bonus to the present box.
		[Fact]
		public void TheFirstSignInOfADayShowsTheLoginBonus()
		{
			GameFixture.Home();
			global::GameServer.Player p = global::GameServer.Player.Current;
			// Moving the last sign-in back one day makes the next sign-in the first of a new day.
			p.LastSignIn = p.LastSignIn.AddDays(-1);
			// These counts are taken before the restart, so the check searches only scenes loaded
			// after it and expects exactly one new present.
			int presents = p.Presents.Count, loaded = GameFixture.Loaded.Count;
			// Abort returns the game to the boot scene, so the following Home signs in again.
			cGameManager.Abort();
			GameFixture.Home();
			Assert.Contains("TitleLoginBonus", GameFixture.Loaded.GetRange(loaded, GameFixture.Loaded.Count - loaded));
			Assert.Equal(presents + 1, p.Presents.Count);
			Assert.Equal("Login bonus", p.Presents[p.Presents.Count - 1].Comment);
		}

		[Fact]
		public void TheHomeShowsThePlayersNameMoneyAndGems()
		{
			GameFixture.Home();
			// One more second of frames lets the home's labels take the player's values before
			// they are read.
			GameFixture.RunUntil(() => false, 1);
			global::GameServer.Player p = global::GameServer.Player.Current;
			Assert.Equal(p.Name, Label("UIHome2D", "Name"));
			Assert.Equal(p.Money.ToString(), Label("UIHome2D", "MoneyA"));
			Assert.Equal(p.Gem.ToString(), Label("UIHome2D", "MoneyB"));
		}

		// The notices button opens the official-info headline over the home and closing it goes back to the home loop.
		[Fact]
		public void TheNoticesOpenOverTheHomeAndClose()
		{
			GameFixture.Home();
			GameFixture.TapWhenShown("UIMain/InfoButton");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIWebViewHeadline/CloseButton") != null, 10), "no notices");
			GameFixture.TapWhenShown("UIWebViewHeadline/CloseButton");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIWebViewHeadline/CloseButton") == null, 10), "the notices stay");
			Assert.Equal(0, cGameManager.GetInstance().ParamManager.InfomationNewestID);
			Assert.Equal("HomeMain", GameFixture.Scene);
			// Opening the mission dialog shows that the home loop still takes taps after the
			// notices close.
			GameFixture.TapWhenShown("UIMain/Mission");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIGenericMission/Close") != null, 10), "the home takes no tap after the notices");
			GameFixture.Tap("UIGenericMission/Close");
			GameFixture.RunUntil(() => GameObject.Find("UIGenericMission/Close") == null, 10);
		}

		// The mission data holds no mission: the dialog fetches the list, says there is none, and closes back to the home.
		[Fact]
		public void TheMissionDialogListsNoMissionAndCloses()
		{
			GameFixture.Home();
			GameFixture.TapWhenShown("UIMain/Mission");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIGenericMission/Close") != null, 10), "no mission dialog");
			// A second of frames lets the fetched list arrive before the empty-list marker is
			// checked.
			GameFixture.RunUntil(() => false, 1);
			Assert.NotNull(GameObject.Find("UIGenericMission/NoItem"));
			GameFixture.Tap("UIGenericMission/Close");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIGenericMission/Close") == null, 10), "the dialog stays");
			Assert.Equal("HomeMain", GameFixture.Scene);
		}

		// Choosing the current partner in the list closes it and asks the server nothing (the game sets a partner only
		// when another one is picked).
		[Fact]
		public void ThePartnerListOfTheGlobalMenuKeepsTheCurrentKunoichi()
		{
			global::GameServer.Player p = global::GameServer.Player.Current;
			GameFixture.Home();
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			Samurai.App.Common.eKunoichi current = pm.Player.Kunoichi.ID;
			// The server's partner is read before the tap, so the test can show that the tap
			// changed nothing there.
			uint onServer = p.Kunoichi;

			GameFixture.TapWhenShown("UIGenericMenu/Btn_Kunoichi");
			// The list counts as open only once its active thumbnails match KunoichiList's count,
			// so the index below picks the current partner's button.
			Assert.True(GameFixture.RunUntil(() => Thumbnails().Count == pm.Player.KunoichiList.Count, 10), "no kunoichi list");
			GameFixture.RunUntil(() => false, 1);
			UICamera.Tap(Thumbnails()[pm.Player.KunoichiList.IndexOf(pm.Player.Kunoichi)]);

			Assert.True(GameFixture.RunUntil(() => Thumbnails().Count == 0, 10), "the list stays");
			Assert.Equal(current, pm.Player.Kunoichi.ID);
			Assert.Equal(onServer, p.Kunoichi);
			Assert.Equal("HomeMain", GameFixture.Scene);
		}

		/// <summary>
		/// Collects the Btn_Thumbnail child of each active grid row, in grid order. A missing grid
		/// gives an empty list, which the test reads as the list being closed.
		/// </summary>
		static System.Collections.Generic.List<GameObject> Thumbnails()
		{
			System.Collections.Generic.List<GameObject> list = new System.Collections.Generic.List<GameObject>();
			GameObject grid = GameObject.Find("UIKunoichiList/Grid");
			if (grid == null) return list;
			foreach (Transform t in grid.transform)
			{
				Transform b = t.Find("Btn_Thumbnail");
				if (t.gameObject.activeInHierarchy && b != null) list.Add(b.gameObject);
			}
			return list;
		}

		/// <summary>
		/// Returns the text of the first active UILabel with that object name whose transform, or
		/// any ancestor, is named root. Otherwise it returns null. The root check tells apart
		/// same-named labels in other UI.
		/// </summary>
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
