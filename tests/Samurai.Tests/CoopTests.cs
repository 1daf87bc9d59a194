// Co-op multiplay: HomeMultiPlay's quest, stage and entry screens, the room list, MultiBegin and the field.
using System;
using Samurai.App;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class CoopTests
	{
		/// <summary>From home to the co-op field: the quest banner, its stage, entry's start (the one open room).</summary>
		static void EnterCoopField()
		{
			GameFixture.Home();
			GameFixture.GoTo("HomeMultiPlay");
			TapUntil("UIMultiPlayTop/Grid/0", () => GameObject.Find("UIMultiPlayStageSelect/Grid/0") != null);
			TapUntil("UIMultiPlayStageSelect/Grid/0", () => GameObject.Find("UIMultiPlayStageEntry/StartButton") != null);
			TapUntil("UIMultiPlayStageEntry/StartButton", () => GameFixture.Scene != "HomeMultiPlay");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "FieldMain", 30), "scene " + GameFixture.Scene);
		}

		/// <summary>Taps the button (once shown) until the screen answers, as a player taps again a screen still opening.</summary>
		static void TapUntil(string path, Func<bool> answered)
		{
			Assert.True(GameFixture.RunUntil(() => GameObject.Find(path) != null, 30), "never shown: " + path + " in " + GameFixture.Scene);
			for (int i = 0; i < 20 && !answered(); i++)
			{
				if (GameObject.Find(path) != null) GameFixture.Tap(path);
				GameFixture.RunUntil(answered, 1);
			}
			Assert.True(answered(), "nothing came of tapping " + path + " in " + GameFixture.Scene);
		}

		[Fact]
		public void ACoopQuestEnteredFromItsRoomOpensTheMultiplayFieldAndSpendsStamina()
		{
			GameFixture.Home();
			int ap = GameServer.Player.Current.Ap;
			EnterCoopField();
			Assert.True(GameFixture.RunUntil(() => GameServer.Player.Current.Ap == ap - 1, 20), "stamina " + GameServer.Player.Current.Ap + " of " + ap);
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			Assert.Equal(1u, pm.MultiplayFieldData.room);
			Assert.NotNull(GameObject.Find("UIMain/UIStatusMulti"));
			// The field logs in to the room of the realtime stand-in.
			Assert.True(GameFixture.RunUntil(() => Samurai.Network.cMultiplayFieldController.GetInstance() != null
				&& Samurai.Network.cMultiplayFieldController.GetInstance().isLogin, 20), "no realtime login");
			GameFixture.Home();
		}
	}
}
