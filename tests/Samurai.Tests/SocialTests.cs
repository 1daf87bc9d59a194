// The social and menu jobs (gift box, friends, options, settings, migration code, catalog, help, profile, gacha,
// movie, 2D demo), driven as a player does from HomeMain.
using System.Linq;
using Samurai.App;
using Samurai.App.Common;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// Tests in the shared "game" collection are run one at a time by xUnit, together with the
	/// other classes in that collection. Every test first goes to HomeMain through
	/// GameFixture.Home, directly or through OpenOption, and then goes on from there.
	/// </summary>
	[Collection("game")]
	public class SocialTests
	{
		[Fact]
		public void TheGiftBoxHandsOverOnePresentAndTheRestAtOnce()
		{
			GameFixture.Home();
			GameFixture.GoTo("HomeGiftBox");
			// The count is read from the server's player, not the client. At least two presents
			// are needed so that the single receive leaves something for Open to hand over; with
			// three, the first step leaves two and the second leaves none.
			int before = GameServer.Player.Current.Presents.Count;
			Assert.True(before >= 2, "presents: " + before);

			// One present: its row, then Receive in the dialog.
			GameFixture.TapWhenShown("UIGiftBox/VGrid/Item/Button");
			GameFixture.TapWhenShown("UIGiftGet/Receive");
			// The server's present list is the proof of the hand-over; the client's list is not
			// checked.
			Assert.True(GameFixture.RunUntil(() => GameServer.Player.Current.Presents.Count == before - 1, 20),
				"presents left: " + GameServer.Player.Current.Presents.Count);
			// LeaveDialog taps OK only if the dialog is still up, so a dialog that has already
			// closed does not fail the test.
			LeaveDialog("UIGiftGet/Ok");

			// All the rest: Open, then Receive in the category dialog.
			GameFixture.TapWhenShown("UIGiftBox/Open");
			GameFixture.TapWhenShown("UIGiftCategoryGet/Receive");
			Assert.True(GameFixture.RunUntil(() => GameServer.Player.Current.Presents.Count == 0, 20),
				"presents left: " + GameServer.Player.Current.Presents.Count);

			BackHome("UIGiftBox/Back");
		}

		[Fact]
		public void SettingsKeepTheSliderAndSwitchThePlayerChanged()
		{
			// Button05 on the options top leads to the settings scene.
			OpenOption("Button05", "HomeSettings");
			cPlayerOption option = cGameManager.GetInstance().ParamManager.Option;
			// The switch's state is read before the tap so the saved flag can be checked against
			// its opposite.
			bool auto = option.GetFlag(ePlayerOptionFlag.AutoBattle);

			// Drag the BGM slider to 3 of 10, and flip the auto-battle switch.
			GameObject bgm = GameObject.Find("SliderRootBGM");
			// Passing true also searches inactive children. First() throws if the slider root
			// holds no progress bar.
			UIProgressBar bar = bgm.GetComponentsInChildren<UIProgressBar>(true).First();
			// The bar runs from 0 to 1. A position of 0.3 is expected to be stored as 3 in the
			// prefs key below.
			bar.value = 0.3f;
			GameFixture.RunUntil(() => false, 1);
			// The switch's first child is looked up at run time, so the button's path is built
			// without knowing that child's name.
			GameFixture.Tap("ToggleSwitchRoot05/" + GameObject.Find("ToggleSwitchRoot05").transform.GetChild(0).name + "/Button");
			GameFixture.RunUntil(() => false, 1);

			// Return saves them on the device and goes back to the options.
			GameFixture.Tap("UIOptionTopCommon/ReturnButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeOptionTop", 20), "scene: " + GameFixture.Scene);
			// The -1 default separates a missing key from a stored value.
			Assert.Equal(3, PlayerPrefs.GetInt("PLAYERPREFS_OPTION_BGM", -1));
			// A new option object is expected to carry the stored values, which shows they reached
			// the device and are not only held by the live option.
			cPlayerOption saved = new cPlayerOption();
			Assert.Equal(3, saved.BgmVolume);
			Assert.Equal(!auto, saved.GetFlag(ePlayerOptionFlag.AutoBattle));
			LeaveOption();
		}

		[Theory]
		[InlineData(0f, true)]
		[InlineData(0.5f, false)]
		public void TheBgmMuteIconTurnsRedOnlyAtZero(float position, bool red)
		{
			OpenOption("Button05", "HomeSettings");
			// With position 0 the icon must be exactly Color.red. With 0.5 it must be exactly
			// Color.white.
			GameObject.Find("SliderRootBGM").GetComponentsInChildren<UIProgressBar>(true).First().value = position;
			GameFixture.RunUntil(() => false, 1);
			Assert.Equal(red ? Color.red : Color.white, GameObject.Find("IconMuteBGM").GetComponent<UISprite>().color);

			GameFixture.Tap("UIOptionTopCommon/ReturnButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeOptionTop", 20), "scene: " + GameFixture.Scene);
			LeaveOption();
		}

		[Fact]
		public void ThePlayerChangesHisNameFromTheProfile()
		{
			OpenOption("Button01", "HomePlayerProfile");
			// The profile opens with a yes/no question; yes leads to the name input.
			GameFixture.TapWhenShown("YesNoDialog/YesButton");
			// The player taps the name field, types a name and ends the edit with Enter.
			GameFixture.TapWhenShown("UINameInput/Input");
			string name = "Kenji";
			Input.InjectText(name + "\n");
			// The frames let the field take the injected text before SignUp is tapped.
			EngineLoop.RunFrames(5);
			GameFixture.Tap("UINameInput/SignUp");
			// The server is checked first. The client's copy is then given its own short wait,
			// because it can update later.
			Assert.True(GameFixture.RunUntil(() => GameServer.Player.Current.Name == name, 20), "server name: " + GameServer.Player.Current.Name);
			Assert.True(GameFixture.RunUntil(() => cGameManager.GetInstance().ParamManager.Player.Name == name, 5));

			// The profile asks again; no ends it, and Back returns to the options.
			LeaveDialog("CommonDialog/OKButton");
			LeaveDialog("CommonDialog/CloseButton");
			GameFixture.TapWhenShown("YesNoDialog/NoButton");
			GameFixture.TapWhenShown("UIHelp/BackButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeOptionTop", 20), "scene: " + GameFixture.Scene);
			LeaveOption();
		}

		[Fact]
		public void HelpListsItsTopicsAndReturnsToTheOptions()
		{
			OpenOption("Button02", "CommonHelp");
			TapButton("UIHelpItem");
			GameFixture.TapWhenShown("UIHelpDialog/BackBtn");
			GameFixture.TapWhenShown("UIHelp/BackButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeOptionTop", 20), "scene: " + GameFixture.Scene);
			LeaveOption();
		}

		[Fact]
		public void FriendsAreFoundByIdRequestedAcceptedAndRemoved()
		{
			// Button03 on the options top leads to the friend list.
			OpenOption("Button03", "HomeFriendList");
			GameServer.Player server = GameServer.Player.Current;

			// Search by ID and apply.
			GameFixture.TapWhenShown("UIFriendList/SearchButton");
			// A RunUntil whose condition is never true is a fixed pause. Here it lets the search
			// dialog finish opening before its input is set.
			GameFixture.RunUntil(() => false, 1);
			// The ID is written straight into the UIInput instead of being typed.
			GameObject.Find("UIFriendListSearchDlg/Input").GetComponent<UIInput>().value = "200003";
			GameFixture.Tap("UIFriendListSearchDlg/SearchButton");
			GameFixture.TapWhenShown("UIFriendListConfirmDlg/YesButton");
			// The other player's state on the server must become Request once the search is
			// confirmed.
			Assert.True(GameFixture.RunUntil(() => server.FindOther(200003).State == GameServer.FriendState.Request, 20),
				"Goemon: " + server.FindOther(200003).State);
			GameFixture.TapWhenShown("UIFriendListResultDlg/OkButton");

			// Accept the one who asked.
			GameFixture.RunUntil(() => false, 2);
			GameFixture.TapWhenShown("UIFriendList/RequestedButton");
			// The row is found by the name its labels show, not by its place in the list.
			TapRowButton("AgreeButton", "Kotaro");
			GameFixture.TapWhenShown("UIFriendListConfirmDlg/YesButton");
			Assert.True(GameFixture.RunUntil(() => server.FindOther(200002).State == GameServer.FriendState.Normal, 20),
				"Kotaro: " + server.FindOther(200002).State);
			GameFixture.TapWhenShown("UIFriendListResultDlg/OkButton");

			// And remove him again from the friend list.
			GameFixture.RunUntil(() => false, 2);
			GameFixture.TapWhenShown("UIFriendList/FriendListButton");
			TapRowButton("RemoveButton", "Kotaro");
			GameFixture.TapWhenShown("UIFriendListConfirmDlg/YesButton");
			Assert.True(GameFixture.RunUntil(() => server.FindOther(200002).State == GameServer.FriendState.None, 20),
				"Kotaro: " + server.FindOther(200002).State);
			GameFixture.TapWhenShown("UIFriendListResultDlg/OkButton");

			GameFixture.RunUntil(() => false, 2);
			GameFixture.TapWhenShown("UIFriendListCommon/ReturnButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeOptionTop", 20), "scene: " + GameFixture.Scene);
			LeaveOption();
		}

		// At the spa a friend's kunoichi is washed (a tap on the friend's name): the player's exp grows as on the server.
		[Fact]
		public void WashingAFriendsKunoichiAtTheSpaGivesThePlayerTheServersExp()
		{
			GameFixture.Home();
			GameFixture.GoTo("HomeSpa");
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			long exp = player.Exp, serverExp = GameServer.Player.Current.Exp;
			// This waits for the scene controller's ExecWait, then pauses a little longer, before
			// the tap. The first wait is not asserted.
			GameFixture.RunUntil(() => cSceneManager.GetInstance().CurrentSceneController.ExecWait, 30);
			GameFixture.RunUntil(() => false, 3);
			GameFixture.Tap("UISpaFriendName/Back");
			Assert.True(GameFixture.RunUntil(() => player.Exp > exp, 20), "no exp");
			// Gains are compared, not totals, so the player's starting exp does not matter.
			Assert.Equal(GameServer.Player.Current.Exp - serverExp, player.Exp - exp);
			GameFixture.Home();
		}

		[Theory]
		[InlineData("abc", "SearchNotFound")]
		[InlineData("4294967296", "SearchNotFound")]
		[InlineData("999999", "SearchNotFound")]
		[InlineData("200001", "SearchAlreadyFriend")]
		[InlineData("me", "SearchMyID")]
		public void AFriendSearchThatFindsNoOneToAskSaysWhy(string input, string shown)
		{
			OpenOption("Button03", "HomeFriendList");
			// The player's own ID is only known at run time, so "me" stands for it in the data.
			if (input == "me") input = cGameManager.GetInstance().ParamManager.Player.ID.ToString();

			GameFixture.TapWhenShown("UIFriendList/SearchButton");
			GameFixture.RunUntil(() => false, 1);
			GameObject.Find("UIFriendListSearchDlg/Input").GetComponent<UIInput>().value = input;
			GameFixture.Tap("UIFriendListSearchDlg/SearchButton");
			// The result dialog must show the child named after the reason.
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIFriendListResultDlg/" + shown) != null, 20), "no " + shown);
			// No confirm dialog means no request could be sent.
			Assert.Null(GameObject.Find("UIFriendListConfirmDlg/YesButton"));
			GameFixture.TapWhenShown("UIFriendListResultDlg/OkButton");

			GameFixture.RunUntil(() => false, 2);
			GameFixture.TapWhenShown("UIFriendListCommon/ReturnButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeOptionTop", 20), "scene: " + GameFixture.Scene);
			LeaveOption();
		}

		/// <summary>Taps the button of the list row that shows the name.</summary>
		static void TapRowButton(string button, string name)
		{
			GameObject found = null;
			// Every active button of that name is checked inside a RunUntil, so rows that are
			// still loading are retried.
			GameFixture.RunUntil(() =>
			{
				foreach (Samurai.UI.cMbUIControlButton b in Object.FindObjectsOfType<Samurai.UI.cMbUIControlButton>())
				{
					if (!b.gameObject.activeInHierarchy || b.name != button) continue;
					// The climb goes from the button's parent upward. At each ancestor it looks
					// for a label, active or not, showing the name. The ancestor is checked before
					// the row-name test, so the row itself is searched, and the climb stops there,
					// so a label in another row cannot match.
					for (Transform t = b.transform.parent; t != null; t = t.parent)
						if (t.GetComponentsInChildren<UILabel>(true).Any(l => l.text == name)) { found = b.gameObject; return true; }
						else if (t.name.StartsWith("UIFriendListItem")) break;
				}
				return false;
			}, 20);
			// On failure the message lists each button of that name with its path, "(off)" if it
			// is inactive, and the labels under its grandparent.
			Assert.True(found != null, "no " + button + " for " + name + ": " + string.Join(" | ",
				Object.FindObjectsOfType<Samurai.UI.cMbUIControlButton>().Where(b => b.name == button).Select(b => PathOf(b.transform) + (b.gameObject.activeInHierarchy ? "" : "(off)") + " "
					+ string.Join(",", b.transform.parent.parent.GetComponentsInChildren<UILabel>(true).Select(l => l.text)))));
			GameFixture.RunUntil(() => false, 1);
			// The tap goes through UICamera on the found object, because the row's path cannot be
			// known ahead.
			UICamera.Tap(found);
			EngineLoop.RunFrames(5);
		}

		[Fact]
		public void AMigrationCodeIsIssuedAndShown()
		{
			OpenOption("Button06", "HomeMigrate");
			GameFixture.TapWhenShown("UIMigrateCode/IssueButton");
			// The server must issue a non-empty passcode, and the label must then show exactly
			// that code.
			Assert.True(GameFixture.RunUntil(() => !string.IsNullOrEmpty(GameServer.Player.Current.Passcode), 20), "no passcode issued");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIMigrateCode/PassCode").GetComponent<UILabel>().text == GameServer.Player.Current.Passcode, 10),
				"shown: " + GameObject.Find("UIMigrateCode/PassCode").GetComponent<UILabel>().text);

			// With a code issued only the menu leaves the screen.
			GameFixture.TapWhenShown("UIOptionTopCommon/MenuButton");
			GameFixture.Home();
		}

		[Fact]
		public void AGachaTenDrawPlaysItsDemoAndTheNewUnitsAreThePlayersAndItsResultCloses()
		{
			System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
			// Only exceptions are kept, each with the first stack line that mentions Samurai. The
			// log is added to the failure messages below.
			Application.LogCallback keep = (m, st, t) => { if (t == LogType.Exception) log.Add(m + " @ " + st.Split('\n').FirstOrDefault(l => l.Contains("Samurai"))); };
			Application.logMessageReceived += keep;
			try
			{
				GameServer.Player server = GameServer.Player.Current;
				// The free gems are added on the server before the test goes home and to the
				// gacha.
				server.GemFree += 100;
				GameFixture.Home();
				GameFixture.GoTo("HomeGacha");
				int units = server.SamuraiList.Count, weapons = server.WeaponList.Count;
				cPlayer player = cGameManager.GetInstance().ParamManager.Player;
				int owned = player.SamuraiList.Count + player.WeaponList.Count;
				// The count of scenes loaded so far lets Skip(before) see only the scenes loaded
				// by this draw.
				int before = GameFixture.Loaded.Count;

				GameFixture.RunUntil(() => false, 2);
				GameFixture.TapWhenShown("UIGachaFront/BtnG10");
				GameFixture.RunUntil(() => false, 2);
				Assert.True(Button("BtnConfirmOK") != null, "no confirm: " + string.Join(" | ", Object.FindObjectsOfType<Samurai.UI.cMbUIControlButton>().Where(b => b.gameObject.activeInHierarchy && !PathOf(b.transform).Contains("UIGachaFront/")).Select(b => PathOf(b.transform))) + "\n" + string.Join("\n", log));
				TapButton("BtnConfirmOK");
				// The ten draws may be any mix of samurai and weapons, so the server's two lists
				// are counted together.
				Assert.True(GameFixture.RunUntil(() => server.SamuraiList.Count + server.WeaponList.Count == units + weapons + 10, 20),
					"no unit drawn\n" + string.Join("\n", log));
				Assert.True(GameFixture.RunUntil(() => GameFixture.Loaded.Skip(before).Contains("CommonDemoMain"), 30),
					"no demo: " + GameFixture.Scene + "\n" + string.Join("\n", log));
				// After the demo the game must come back to HomeGacha; only then can the result
				// appear.
				Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeGacha", 60), "scene: " + GameFixture.Scene + "\n" + string.Join("\n", log));
				Assert.True(GameFixture.RunUntil(() => Button("BtnResultOK") != null, 20), "no result\n" + string.Join("\n", log));
				Assert.Equal(owned + 10, player.SamuraiList.Count + player.WeaponList.Count);
				// Samurai and weapons mixed: the result's thumbs are told apart whatever order their loads ended in.
				TapButton("BtnResultOK");
				Assert.True(GameFixture.RunUntil(() => Button("BtnResultOK") == null, 10), "the result stays\n" + string.Join("\n", log));
			}
			finally
			{
				// The handler is taken off in finally so it does not outlive the test.
				Application.logMessageReceived -= keep;
			}
		}

		/// <summary>From HomeMain to the options, then one of its buttons (Button01 profile .. Button06 migration).</summary>
		// The catalog from the options: its samurai list, then the detail of a samurai in it.
		[Fact]
		public void TheCatalogListsTheSamuraiAndOpensOnesDetail()
		{
			OpenOption("Button04", "HomeCatalog");
			// The second entry of the menu grid is tapped, and the thumbnail named 0000 is then
			// opened.
			UICamera.Tap(GameObject.Find("UICatalog/MenuGrid").transform.GetChild(1).Find("Button").gameObject);
			GameFixture.TapWhenShown("UICatalog/ThumbGrid/0000");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UICatalogDetail/Return") != null, 10), "no samurai detail");
			GameFixture.RunUntil(() => false, 2);
			GameFixture.Tap("UICatalogDetail/Return");
			// The detail must be gone and the thumbnail grid shown again.
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UICatalogDetail/Return") == null && GameObject.Find("UICatalog/ThumbGrid/0000") != null, 10));
		}

		// A mission the player has cleared (a weapon strengthened at the smith) pays its reward when claimed on the home.
		[Fact]
		public void AClearedMissionPaysItsRewardWhenClaimed()
		{
			GameFixture.Home();
			GameServer.Player p = GameServer.Player.Current;
			// The server's WeaponComposites count is raised directly, without a visit to the
			// smith.
			p.WeaponComposites++;
			long money = p.Money;
			GameFixture.TapWhenShown("UIMain/Mission");
			GameFixture.TapWhenShown("UIGenericMission/Game");
			GameFixture.TapWhenShown("UIGenericMission/Grid/UIGenericMissionItem/AcceptanceButton");
			// The server's money must grow by 1000 before the client is compared with it.
			Assert.True(GameFixture.RunUntil(() => p.Money == money + 1000, 10), "reward on the server");
			GameFixture.TapWhenShown("UIItemGet/OnNextButton");
			Assert.Equal(p.Money, cGameManager.GetInstance().ParamManager.Player.Money);
			// The claimed reward must be recorded in the server's MissionRewards.
			Assert.Contains(1u, p.MissionRewards);
			GameFixture.TapWhenShown("UIGenericMission/Close");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIGenericMission/Close") == null, 10), "the missions stay");
		}

		/// <summary>
		/// Each visit starts again from HomeMain and the options top. The scene wait is longer than
		/// the others, and the pause after it lets the new screen settle.
		/// </summary>
		static void OpenOption(string button, string scene)
		{
			GameFixture.Home();
			GameFixture.GoTo("HomeOptionTop");
			GameFixture.TapWhenShown("UIOptionTop/" + button);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == scene, 30), "scene: " + GameFixture.Scene);
			GameFixture.RunUntil(() => false, 2);
		}

		/// <summary>Back from the options to HomeMain.</summary>
		static void LeaveOption()
		{
			GameFixture.TapWhenShown("UIOptionTopCommon/ReturnButton");
			// This wait is not asserted, so a test that has not reached HomeMain goes on without
			// failing.
			GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 20);
		}

		[Fact]
		public void AFullSamuraiBoxStopsTheDrawBeforeItReachesTheServer()
		{
			GameServer.Player server = GameServer.Player.Current;
			int slots = server.SamuraiSlots;
			try
			{
				// The box is full once the client has synced the player (as the home screen does when its data is stale).
				server.SamuraiSlots = 0;
				GameFixture.Home();
				cGameParamManager pm = cGameManager.GetInstance().ParamManager;
				cGameManager.StartCoroutine(pm.GameServer.syncPlayer());
				// The sync runs as a coroutine. The wait holds until the client sees no free slot.
				Assert.True(GameFixture.RunUntil(() => pm.Player.FreeSamuraiSlotCount <= 0, 20));

				GameFixture.GoTo("HomeGacha");
				int units = server.SamuraiList.Count + server.WeaponList.Count;
				GameFixture.RunUntil(() => false, 2);
				GameFixture.TapWhenShown("UIGachaFront/BtnG01");
				GameFixture.TapWhenShown("UICapacityLimitDlg/CloseButton");
				// With the capacity dialog closed, no confirm button must be shown.
				Assert.Null(Button("BtnConfirmOK"));
				// The server's combined unit count must be unchanged.
				Assert.Equal(units, server.SamuraiList.Count + server.WeaponList.Count);
			}
			finally
			{
				// The slots are restored and synced in finally, so later tests get free slots even
				// when an assertion failed. The wait here is not asserted.
				server.SamuraiSlots = slots;
				cGameParamManager pm = cGameManager.GetInstance().ParamManager;
				cGameManager.StartCoroutine(pm.GameServer.syncPlayer());
				GameFixture.RunUntil(() => pm.Player.FreeSamuraiSlotCount > 0, 20);
			}
			GameFixture.RunUntil(() => false, 2);
			// The test leaves the gacha only after the slots are restored.
			GameFixture.TapWhenShown("UIGachaFront/Return");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 20), "scene: " + GameFixture.Scene);
		}

		/// <summary>Taps the first active button whose path holds the part (rows named after their prefab's clone).</summary>
		static void TapButton(string part)
		{
			GameObject found = null;
			// The lambda stores each lookup in found, so the last match is at hand once the wait
			// ends.
			GameFixture.RunUntil(() => (found = Button(part)) != null, 20);
			Assert.True(found != null, "no button under " + part + " in " + GameFixture.Scene);
			GameFixture.RunUntil(() => false, 1);
			UICamera.Tap(found);
			EngineLoop.RunFrames(5);
		}

		static GameObject Button(string part)
		{
			foreach (Samurai.UI.cMbUIControlButton b in Object.FindObjectsOfType<Samurai.UI.cMbUIControlButton>())
				if (b.gameObject.activeInHierarchy && PathOf(b.transform).Contains(part)) return b.gameObject;
			return null;
		}

		/// <summary>
		/// Paths are built root first, for example "UIGachaFront/BtnG10" for a button under the
		/// root of that name.
		/// </summary>
		static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

		/// <summary>Taps the dialog's button while it is still shown.</summary>
		static void LeaveDialog(string path)
		{
			// One pause before the check lets the dialog appear, and one after lets it close.
			GameFixture.RunUntil(() => false, 1);
			if (GameObject.Find(path) != null) GameFixture.Tap(path);
			GameFixture.RunUntil(() => false, 1);
		}

		/// <summary>Leaves the screen by its back button and waits for HomeMain.</summary>
		static void BackHome(string back)
		{
			GameFixture.RunUntil(() => false, 1);
			GameFixture.TapWhenShown(back);
			// This wait is not asserted, so the test ends without failing if HomeMain is not
			// reached.
			GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 20);
		}
	}
}
