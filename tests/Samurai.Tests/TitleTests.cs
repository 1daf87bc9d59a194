/*
 * Drives the title flow from start to finish against the server's player: a new player's sign-up,
 * a returning player's restart through title, download and tutorial to home, take-over by code or
 * by mail ID, and a new player's tutorial. Tests set the server's player directly, step through
 * the screens by tapping named objects, then check both the server's Player.Current and the
 * client's ParamManager. TakeOver aborts to a fresh title and stops at the result dialog, so each
 * take-over test taps its OK and then goes home.
 */
using System;
using Samurai.App;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class TitleTests
	{
		[Fact]
		public void ANewPlayerSignsUpAndTheMasterDataLoads()
		{
			GameFixture.SignUp();
			Assert.True(Samurai.App.cGameManager.GetInstance().ParamManager.IsLoadFinished);
		}

		[Fact]
		public void AReturningPlayerSignsInAfterARestartAndReachesHome()
		{
			GameFixture.Home();
			// Read before the abort so the later comparison shows that the restart signed in
			// again.
			DateTimeOffset before = global::GameServer.Player.Current.LastSignIn;
			// Marks where the restart's scenes begin in Loaded; GetRange then takes only those,
			// e.g. 5 scenes loaded before and 10 after gives entries 5 to 9.
			int loaded = GameFixture.Loaded.Count;
			cGameManager.Abort();
			GameFixture.Home();

			Assert.Equal(new[] { "TitleEntryPoint", "TitleMain", "TitleDataDownloadMain", "TitleTutorial", "HomeMain" },
				GameFixture.Loaded.GetRange(loaded, GameFixture.Loaded.Count - loaded));
			Assert.True(global::GameServer.Player.Current.LastSignIn > before);
			Assert.Equal(global::GameServer.Player.Current.Name, cGameManager.GetInstance().ParamManager.Player.Name);
		}

		// A code of the wrong length is refused before any request; an unknown code of the right length by the server.
		[Theory]
		[InlineData("1234")]
		[InlineData("99999999")]
		public void AWrongTakeOverCodeIsRefused(string code)
		{
			// The server's code is set first; the later check shows that a refusal leaves it as it
			// was.
			global::GameServer.Player.Current.Passcode = "12345678";
			TakeOver(code);
			// Compared after going home: the refused take-over leaves the account's device as it
			// was.
			string device = global::GameServer.Player.Current.DeviceId;
			Assert.True(ShownText(Text.Get("TitleInheritFailure")), "no failure dialog");
			GameFixture.Tap("CommonDialog/OKButton");
			Assert.Equal("12345678", global::GameServer.Player.Current.Passcode);
			GameFixture.Home();
			Assert.Equal(device, global::GameServer.Player.Current.DeviceId);
		}

		[Fact]
		public void TheTakeOverCodeRestoresTheAccount()
		{
			global::GameServer.Player.Current.Passcode = "24681357";
			TakeOver("24681357");
			Assert.True(ShownText(Text.Get("TitleInheritSuccess")), "no success dialog");
			GameFixture.Tap("CommonDialog/OKButton");
			// A code that is used is cleared on the server.
			Assert.Equal("", global::GameServer.Player.Current.Passcode);
			GameFixture.Home();
			Assert.Equal(global::GameServer.Player.Current.Name, cGameManager.GetInstance().ParamManager.Player.Name);
		}

		[Fact]
		public void AnFgGIdTakeOverIsRefusedByTheSignInService()
		{
			TakeOver(null, "player@example.com", "secret");
			Assert.True(ShownText(Text.Get("TitleInheritFailure")), "no failure dialog");
			GameFixture.Tap("CommonDialog/OKButton");
			GameFixture.Home();
		}

		// The download screen waits for the player's tap once it is done, then the tutorial scene takes over.
		[Fact]
		public void TheDataDownloadWaitsForTheTapThenGoesToTheTutorial()
		{
			GameFixture.Home();
			cGameManager.Abort();
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "TitleMain"), "scene: " + GameFixture.Scene);
			GameFixture.RunUntil(() => false, 2);
			// Start is tapped until the title is left, since the button may not be shown yet or a
			// tap may be missed.
			while (GameFixture.Scene == "TitleMain")
			{
				if (GameObject.Find("UIMain/StartButton") != null) GameFixture.Tap("UIMain/StartButton");
				GameFixture.RunUntil(() => false, 1);
			}
			Assert.Equal("TitleDataDownloadMain", GameFixture.Scene);
			GameFixture.TapWhenShown("UIDownloadMain/Button");
			GameFixture.RunUntil(() => false, 2);
			// Data downloads may not be skipped: the first tap lands while the gauge still runs or once it is done.
			if (GameFixture.Scene == "TitleDataDownloadMain") GameFixture.TapWhenShown("UIDownloadMain/Button");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene != "TitleDataDownloadMain"), "scene: " + GameFixture.Scene);
			// If the tutorial is still the current scene it is the last one loaded; if it has
			// already moved on, it is the one before, e.g. Loaded ending in TitleTutorial,
			// TitleLoginBonus gives Count - 2.
			Assert.Equal("TitleTutorial", GameFixture.Loaded[GameFixture.Loaded.Count - 1 - (GameFixture.Scene == "TitleTutorial" ? 0 : 1)]);
			GameFixture.Home();
		}

		// The server's new player has no tutorial progress (None): the tutorial scene saves nothing (setTutorialProcess
		// sends no None), starts no quest and goes home, by the login bonus that the new player's first sign-in brings.
		[Fact]
		public void WithNoTutorialProgressTheTutorialSceneGoesHome()
		{
			GameFixture.Home();
			Samurai.App.Common.cTutorialTable table = cGameManager.GetInstance().ParamManager.TutorialTable;
			Assert.Equal(Samurai.App.Common.cTutorialTable.eFirstProcess.None, table.FirstProcess);
			Assert.Equal(0, global::GameServer.Player.Current.Tutorial);
			// The first TitleTutorial loaded; the two scenes after it must be the login bonus and
			// then home.
			int i = GameFixture.Loaded.IndexOf("TitleTutorial");
			Assert.Equal(new[] { "TitleLoginBonus", "HomeMain" }, GameFixture.Loaded.GetRange(i + 1, 2));
			Assert.DoesNotContain("FieldWaveMain", GameFixture.Loaded);
		}

		/// <summary>From a fresh title: Inherit, agree, by code, type the code, OK; runs until the result dialog.</summary>
		static void TakeOver(string code, string mail = null, string password = null)
		{
			Assert.True(GameFixture.RunUntil(() => GameFixture.Loaded.Contains("TitleMain")), "scene: " + GameFixture.Scene);
			cGameManager.Abort();
			// Waits until the title's controller is running so that its buttons answer taps.
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "TitleMain" && cSceneManager.GetInstance().CurrentSceneController.ExecWait), "scene: " + GameFixture.Scene);
			GameFixture.RunUntil(() => false, 3);
			// Inherit is tapped until the agreement dialog's Yes appears, since early taps may not
			// open it.
			while (GameObject.Find("UIDialog/YesButton") == null)
			{
				GameFixture.Tap("UIMain/InheritButton");
				GameFixture.RunUntil(() => false, 1);
			}
			GameFixture.Tap("UIDialog/YesButton");
			// A null code takes the mail and password path instead of the code path.
			if (code == null)
			{
				GameFixture.TapWhenShown("UIDialog/FgGInheritButton");
				Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIDialog/Password") != null), "no FgG ID input");
				// The inputs' values are set directly rather than typed.
				GameObject.Find("UIDialog/MailAddress").GetComponent<UIInput>().value = mail;
				GameObject.Find("UIDialog/Password").GetComponent<UIInput>().value = password;
			}
			else
			{
				GameFixture.TapWhenShown("UIDialog/CodeInheritButton");
				Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIDialog/Code") != null), "no code input");
				GameObject.Find("UIDialog/Code").GetComponent<UIInput>().value = code;
			}
			GameFixture.TapWhenShown("UIDialog/YesButton");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("CommonDialog/OKButton") != null), "no result dialog");
		}

		static bool ShownText(string text)
		{
			// Only labels active in the hierarchy count, so hidden text with the same words does
			// not match.
			foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (l.gameObject.activeInHierarchy && l.text == text) return true;
			return false;
		}
	}
}
