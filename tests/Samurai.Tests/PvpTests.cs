// PvP, tower and co-op: the jobs run from the program's start, and the rules they rest on.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Battle;
using Battle.BattleRpc;
using Chat.RpcDefine;
using Samurai.App.Common;
using Samurai.App;
using Samurai.App.PVP;
using Samurai.App.Pvp;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class PvpTests
	{
		[Fact]
		public void APvPBattleIsFoughtOnTheClientAndTheServerKeepsItsResult()
		{
			ToScene("PVPMain");
			Shown<cMbPrefabControllerPVPUIPvPTop>();
			cPvPGenericInfo before = new cPvPGenericInfo();
			Wait(cGameManager.GetInstance().ParamManager.GameServer.bootPvP(before));
			uint fought = before.WinCount + before.LoseCount;

			// The top's VS button; the opponent list's redraw shows another opponent; its battle button.
			TapUntil("UIPvPTop/VSButton", () => Running<cMbPrefabControllerPVPUIPvPVS>() != null);
			System.Func<string> opponent = () => GameObject.Find("UIPvPVS/LabelOpponentUserName").GetComponent<UILabel>().text;
			Assert.True(GameFixture.RunUntil(() => opponent() != ""), "no opponent shown");
			string first = opponent();
			TapUntil("UIPvPVS/OnRefind", () => opponent() != first);
			TapUntil("UIPvPVS/OnBattleStart", () => GameFixture.Scene != "PVPMain");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "BattleMain"), "scene: " + GameFixture.Scene);

			cPvPData pvp = cGameManager.GetInstance().ParamManager.PvPData;
			cPvPGenericInfo after = pvp.ApiInfo;
			Assert.NotNull(after);
			// The server read the encrypted report: the record grew by one, with the client's own verdict.
			Assert.Equal(fought + 1, after.WinCount + after.LoseCount);
			Assert.Equal(pvp.DstInfo.Victory, after.IsWin);
			Assert.Equal(before.Bp - 1, after.Bp);

			// The replay ends on the PvP result, which offers the opponent a friend request.
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "PVPMain" && Object.FindObjectOfType<cMbPrefabControllerPVPUIPvPResult>() != null), "scene: " + GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIFriendListConfirmDlg/NoButton") != null), "no friend request");
			GameFixture.Tap("UIFriendListConfirmDlg/NoButton");
		}

		[Fact]
		public void WithNoBattlePointsLeftTheBattleStartTakesNoTap()
		{
			GameFixture.Home();
			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			cPvPGenericInfo info = new cPvPGenericInfo();
			Wait(server.bootPvP(info));
			while (info.Bp > 0) Wait(server.battlePvP(info, "0", false, 100, ""));

			// The VS screen with no points left: its battle start takes no tap, and the screen still takes its refind.
			GameFixture.GoTo("PVPMain");
			TapUntil("UIPvPTop/VSButton", () => Running<cMbPrefabControllerPVPUIPvPVS>() != null);
			System.Func<string> opponent = () => GameObject.Find("UIPvPVS/LabelOpponentUserName").GetComponent<UILabel>().text;
			Assert.True(GameFixture.RunUntil(() => opponent() != ""), "no opponent shown");
			string first = opponent();
			GameFixture.TapWhenShown("UIPvPVS/OnBattleStart");
			GameFixture.RunUntil(() => false, 3);
			TapUntil("UIPvPVS/OnRefind", () => opponent() != first);
			Assert.Equal("PVPMain", GameFixture.Scene);

			// The points back for the other PvP tests, and the PvP screens left so they show them.
			Wait(server.BPRecovery(new cPvPBPRecoveryInfo()));
			GameFixture.Home();
		}

		[Theory]
		[InlineData(true, "turn 1\nP0 \"attack\" E0 \\ 120")]
		[InlineData(false, "")]
		public void TheEncryptedReportReadsBackOnTheServer(bool victory, string log)
		{
			ToScene("PVPMain");
			cPvPGenericInfo info = new cPvPGenericInfo();
			Wait(cGameManager.GetInstance().ParamManager.GameServer.battlePvP(info, "0", victory, 100, log));
			Assert.Equal(victory, info.IsWin);
			Assert.Equal(victory ? 10 : 0, info.AddPoint);
		}

		[Fact]
		public void TheTowersFirstFloorWonInBattleOpensTheNextFloor()
		{
			ToScene("TowerMain");
			System.Func<int> floor = () => cGameManager.GetInstance().ParamManager.Tower.EnterableFloor;
			// The floor list once it shows the open floor's enemy: the server has opened the first floor.
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UITowerMain/EnemyIcon1/EnemyThumb") != null), "no floor list");
			Assert.Equal(1, floor());
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			long exp = player.Exp, serverExp = GameServer.Player.Current.Exp;
			TapUntil("UITowerMain/ChallengeButton", () => GameObject.Find("UIQuestEntry/Wave") != null);
			TapUntil("UIQuestEntry/Wave", () => GameFixture.Scene != "TowerMain");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "BattleMain"), "scene: " + GameFixture.Scene);
			const string attack = "UICommandMenu3/Icon1/Additional/Button";
			// Once the battle takes commands, the turn order (the panel's turn button) shows, and closes with a tap.
			Assert.True(GameFixture.RunUntil(() => GameObject.Find(attack) != null), "no command menu");
			GameFixture.TapWhenShown("UIControlPanel/TurnButton");
			GameFixture.TapWhenShown("UIMainOrderMenu/Touch");
			// The samurai's plain attack, chosen and confirmed each turn, until the floor's enemy falls.
			for (int i = 0; i < 1000 && GameFixture.Scene == "BattleMain"; i++)
			{
				EngineLoop.RunFrames(10);
				if (GameObject.Find(attack) != null) GameFixture.Tap(attack);
			}
			// The tower's result (a row a samurai, the player's exp gained as on the server), closed, goes back to the tower, where the server has opened the second floor.
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "FieldResult"), "scene: " + GameFixture.Scene);
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIResult/Samurai0/UIResultSamurai") != null, 10), "no samurai row");
			TapUntil("UIResult/CloseBtn", () => GameFixture.Scene != "FieldResult");
			Assert.Equal(GameServer.Player.Current.Exp - serverExp, player.Exp - exp);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "TowerMain" && floor() == 2), "scene " + GameFixture.Scene + ", floor " + floor());
		}

		// The screen's menu button (the PvP header's; the tower's quest menu, still shown while its affection button's
		// holder hides) opens the global menu, whose home button takes the screen home.
		[Theory]
		[InlineData("PVPMain", "UIPvPGeneric/Menu")]
		[InlineData("TowerMain", "UIQuestCommon/Menu")]
		public void TheScreenLeavesByTheGlobalMenusHomeButton(string scene, string menu)
		{
			ToScene(scene);
			TapUntil(menu, () => GameObject.Find("UIGenericMenu/Btn_Home") != null);
			GameFixture.TapWhenShown("UIGenericMenu/Btn_Home");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 10), "scene " + GameFixture.Scene);
		}

		// A side wiped out loses at once; past the turn limit more fighters standing win, and a tie (same count,
		// same HP) goes to the player. (Damage is turned off here, so no one falls in the fight and the turn limit decides.)
		[Theory]
		[InlineData(1, 0, true)]
		[InlineData(0, 1, false)]
		[InlineData(2, 1, true)]
		[InlineData(1, 2, false)]
		[InlineData(1, 1, true)]
		public void ThePvPVerdict(int players, int rivals, bool victory)
		{
			ToScene("PVPMain");
			cPvPGenericInfo info = new cPvPGenericInfo();
			Wait(cGameManager.GetInstance().ParamManager.GameServer.bootPvP(info));
			Samurai.Network.cPvpPlayerListParam opponent = info.OpponentPlayers[0];
			cPvpDstInfo result = new cPvpDstInfo();
			object constants = cGameManager.GetInstance().ParamManager.BattleConstantsData;
			System.Reflection.FieldInfo rate = constants.GetType().GetField("m_PvpDamageRate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			object shipped = rate.GetValue(constants);
			rate.SetValue(constants, 0);
			try { Samurai.App.Battle.cBattleCalcPvp.Calc(Side(opponent, players), Side(opponent, rivals), result); }
			finally { rate.SetValue(constants, shipped); }
			Assert.Equal(victory, result.Victory);
		}

		/// <summary>A side of four slots with that many fighters, each a samurai of the opponent as the opponent list makes it.</summary>
		static cSamurai[] Side(Samurai.Network.cPvpPlayerListParam opponent, int count)
		{
			cSamurai[] side = new cSamurai[4];
			for (int i = 0; i < count; i++)
			{
				side[i] = new cSamurai(opponent.Samurai[0], false, true);
				side[i].setWeapon(new cWeapon(opponent.Weapon[0]));
			}
			return side;
		}

		[Fact]
		public void TwoCoopPlayersInOneBattleSeeEachOthersChatAndActions()
		{
			Assert.True(GameFixture.RunUntil(() => !string.IsNullOrEmpty(GameFixture.Scene)), "no game");
			int port = int.Parse(System.Environment.GetEnvironmentVariable("SAMURAI_REALTIME_PORT"));
			BattleRpcClient a = Player(port, "coop-a", 7001, "Aoi"), b = Player(port, "coop-b", 7002, "Ren");
			List<MultiplayBattlePlayerLogin> joined = new List<MultiplayBattlePlayerLogin>();
			a.Rpc.OnMultiplayBattleAssign = (logins, logouts) => joined.AddRange(logins);
			List<ChatMessage> heard = new List<ChatMessage>();
			b.Chat.OnNewMessage = heard.Add;
			List<MultiplayBattleQueue> seenByA = new List<MultiplayBattleQueue>(), seenByB = new List<MultiplayBattleQueue>();
			a.Rpc.OnMultiplayBattleQueue = q => seenByA.AddRange(q);
			b.Rpc.OnMultiplayBattleQueue = q => seenByB.AddRange(q);
			try
			{
				a.Begin();
				Assert.True(Pump(() => a.Logined, a, b), "a never logged in");
				b.Begin();
				Assert.True(Pump(() => b.Logined && joined.Count > 0, a, b), "b never joined a's battle");
				Assert.Equal(2, b.StartInfo.logins.Length);
				Assert.Equal("Ren", joined[0].Name);

				a.Chat.Send("ready");
				Assert.True(Pump(() => heard.Count > 0, a, b), "no chat line");
				Assert.Equal("ready", heard[0].Message);
				Assert.Equal("Aoi", heard[0].DisplayName);

				b.Rpc.MultiplayBattleExecSamuraiCommandSimpleForEnemy(1, 0, new MultiplayBattleActionInfo { samurai = 2 });
				Assert.True(Pump(() => seenByA.Count > 0 && seenByB.Count > 0, a, b), "the action reached no one");
				Assert.Equal(7002, seenByA[0].actorIndexInt);
				Assert.Equal(2, seenByA[0].samuraiIndex);
				Assert.True(seenByA[0].Condition[0].AfterHP < b.StartInfo.FieldEnemyUnit.HpMax, "the enemy took no damage");
			}
			finally
			{
				a.Close("test end");
				b.Close("test end");
			}
		}

		static BattleRpcClient Player(int port, string id, int intId, string name)
		{
			string json = "{\"param\":{\"PlayerId\":\"" + id + "\",\"Id\":" + intId + ",\"Name\":\"" + name + "\"}}";
			// One enemy of no field room: both players meet in its battle.
			return new BattleRpcClient("127.0.0.1", port, 9901, 100, json, "1", "1", ReauthStatus.None, 10000);
		}

		/// <summary>Moves both connections on, frame by frame, until the condition holds.</summary>
		static bool Pump(System.Func<bool> condition, params BattleRpcClient[] clients)
		{
			return GameFixture.RunUntil(() =>
			{
				foreach (BattleRpcClient c in clients) c.Update();
				return condition();
			}, 10);
		}

		/// <summary>Runs a server call of the game to its end.</summary>
		static void Wait(IEnumerator call)
		{
			bool done = false;
			cGameManager.StartCoroutine(Then(call, () => done = true));
			Assert.True(GameFixture.RunUntil(() => done), "no answer");
		}

		static IEnumerator Then(IEnumerator co, System.Action end)
		{
			yield return cGameManager.StartCoroutine(co);
			end();
		}

		/// <summary>The screen once it runs (takes its buttons).</summary>
		static T Shown<T>() where T : cMbPrefabControllerPvPBase
		{
			T screen = null;
			Assert.True(GameFixture.RunUntil(() => (screen = Running<T>()) != null), "not shown: " + typeof(T).Name);
			return screen;
		}

		static T Running<T>() where T : cMbPrefabControllerPvPBase
		{
			PropertyInfo running = typeof(cMbPrefabControllerPvPBase).GetProperty("IsExecute", BindingFlags.Instance | BindingFlags.NonPublic);
			T screen = Object.FindObjectOfType<T>();
			return screen != null && (bool)running.GetValue(screen) ? screen : null;
		}

		/// <summary>Presses until the press shows.</summary>
		static void Shown(System.Action press, System.Func<bool> shown)
		{
			for (int i = 0; i < 20 && !shown(); i++)
			{
				press();
				GameFixture.RunUntil(shown, 3);
			}
			Assert.True(shown(), "the press did nothing in " + GameFixture.Scene);
		}

		/// <summary>Taps the object, while it shows, until the tap shows.</summary>
		static void TapUntil(string path, System.Func<bool> shown)
		{
			Shown(() => { if (GameObject.Find(path) != null) GameFixture.Tap(path); }, shown);
		}

		/// <summary>Gets the game to the scene through home and its global menu, unless it is there already.</summary>
		static void ToScene(string scene)
		{
			if (GameFixture.Scene == scene) return;
			GameFixture.Home();
			GameFixture.GoTo(scene);
		}
	}
}
