// Co-op multiplay: HomeMultiPlay's quest, stage and entry screens, the room list, MultiBegin and the field.
using System;
using System.Collections.Generic;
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
		public void ACoopQuestEnteredFromItsRoomOpensTheMultiplayFieldInTheRealtimeRoomWithItsChat()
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

			// The field's chat is the room's: a stamp sent as cChatManager sends the first of its list comes back from the room.
			Chat.ChatClientLogic chat = Samurai.Network.cMultiplayFieldController.GetInstance().ChatLogic();
			Assert.True(GameFixture.RunUntil(() => chat.OnNewMessage != null, 20), "the field's chat is not joined to the room");
			string got = null, from = null;
			Action<Chat.RpcDefine.ChatMessage> shown = chat.OnNewMessage;
			chat.OnNewMessage = m => { got = m.Message; from = m.PlayerId; shown(m); };
			chat.Send("STAMP\t1");
			Assert.True(GameFixture.RunUntil(() => got != null, 10), "no stamp came back");
			Assert.Equal("STAMP\t1", got);
			Assert.Equal(pm.MultiplayFieldData.PlayerId, from);
			GameFixture.Home();
		}
		[Fact]
		public void StepsUpTheCoopFieldMeetItsEnemyWhoseBattleRoomTheCoopBattleJoinsAndTheSamuraisAttackWins()
		{
			EnterCoopField();
			Assert.True(GameFixture.RunUntil(() => Samurai.Network.cMultiplayFieldController.GetInstance() != null
				&& Samurai.Network.cMultiplayFieldController.GetInstance().isLogin, 20), "no realtime login");
			// Another player of the room (a second device: its field login, then its battle client) fights the room's first
			// enemy already and hits it once (60 HP left), so the game's player joins that battle second.
			Samurai.Network.cMultiplayFieldData data = cGameManager.GetInstance().ParamManager.MultiplayFieldData;
			RpcClient.RpcConnection field = new RpcClient.RpcConnection("127.0.0.1", CoopBattleRpcTests.Port);
			bool inField = false;
			field.OnReceive = (method, args) => inField |= method == "MultiplayAuth";
			field.Connect();
			field.Send(RpcClient.Define.MethodId.MultiplayAuth, new Dictionary<string, object> { { "PlayerId", "700009" }, { "QuestId", data.ID }, { "Room", data.room } });
			Assert.True(GameFixture.RunUntil(() => { field.Poll(); return inField; }, 10), "the other player is not in the room");
			Battle.BattleRpcClient other = CoopBattleRpcTests.Client(CoopBattleRpcTests.Port, 1, 700009, "Other");
			Battle.BattleRpc.MultiplayBattleRewardList otherEnd = null;
			other.Rpc.OnMultiplayBattleExitBattle = r => otherEnd = r;
			other.Begin();
			Assert.True(CoopBattleRpcTests.Pump(() => other.Logined, other), "the other player is not in the battle");
			other.Rpc.MultiplayBattleExecSamuraiCommandSimpleForEnemy(1, 0, new Battle.BattleRpc.MultiplayBattleActionInfo());
			// A finger held on the field's touch area a moment each time: a step forward, up the corridor to the room's first enemy.
			for (int i = 0; i < 10 && GameFixture.Scene == "FieldMain"; i++) QuestTests.Step();
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "BattleMain", 30), "scene " + GameFixture.Scene);
			// The co-op battle (Mode=MULTI) logged in to the battle room of the enemy met.
			Assert.Equal("MULTI", cSceneManager.GetInstance().GetValue("Mode", false));
			Assert.True(GameFixture.RunUntil(() => Samurai.Network.cMultiplayBattleController.GetInstance() != null
				&& Samurai.Network.cMultiplayBattleController.GetInstance().isLogin, 20), "no battle room login");
			// The samurai's co-op attack (after the kunoichi's retreat and the skip), sent to the room until its report ends the battle.
			const string attack = "UICommandMenu3/Icon2/Additional/Button";
			Assert.True(GameFixture.RunUntil(() => { if (GameObject.Find(attack) != null) GameFixture.Tap(attack); EngineLoop.RunFrames(10);
				other.Update(); return GameFixture.Scene != "BattleMain"; }, 60), "the co-op battle never ended");
			Assert.True(CoopBattleRpcTests.Pump(() => otherEnd != null, other), "the battle never ended for the other player");
			other.Close("test");
			field.Close();
			Assert.Equal("FieldMain", GameFixture.Scene);
			Assert.Equal(0, Samurai.Network.cMultiplayFieldController.GetInstance().LastField.Enemys[0].Hp);
			// The game quits in the field: its realtime client logs out, as the app does on quitting.
			Samurai.Network.cMultiplayFieldController.GetInstance().ApplicationQuit();
			cGameManager.Abort();
			GameFixture.Home();
		}
	}

	/// <summary>
	/// The battle's realtime messages (Battle.BattleRpcClient against the realtime stand-in the fixture starts): two players
	/// in one battle room, one's action pushed to both, the room's end-of-battle report, and a refused connection.
	/// </summary>
	[Collection("game")]
	public class CoopBattleRpcTests
	{
		static int s_Enemy = 900;

		internal static int Port
		{
			get { return int.Parse(Environment.GetEnvironmentVariable("SAMURAI_REALTIME_PORT")); }
		}

		/// <summary>A player's battle client as cMultiplayBattleController makes it (its MultiBegin param as the json).</summary>
		internal static Battle.BattleRpcClient Client(int port, int enemy, int id, string name)
		{
			string json = "{\"param\":{\"Id\":" + id + ",\"PlayerId\":\"" + id + "\",\"Name\":\"" + name + "\"}}";
			return new Battle.BattleRpcClient("127.0.0.1", port, enemy, 200, json, "1", "1", Battle.BattleRpc.ReauthStatus.None, 2000);
		}

		internal static bool Pump(Func<bool> condition, params Battle.BattleRpcClient[] clients)
		{
			return GameFixture.RunUntil(() => { foreach (Battle.BattleRpcClient c in clients) c.Update(); return condition(); }, 10);
		}

		[Fact]
		public void AnActionOfOnePlayerIsPushedToBothAndTheBeatenEnemyEndsTheBattleForBoth()
		{
			int enemy = ++s_Enemy;
			Battle.BattleRpcClient a = Client(Port, enemy, 700001, "A"), b = Client(Port, enemy, 700002, "B");
			List<Battle.BattleRpc.MultiplayBattleQueue> toB = new List<Battle.BattleRpc.MultiplayBattleQueue>();
			List<Battle.BattleRpc.MultiplayBattlePlayerLogin> joinedA = new List<Battle.BattleRpc.MultiplayBattlePlayerLogin>();
			Battle.BattleRpc.MultiplayBattleRewardList endA = null, endB = null;
			a.Rpc.OnMultiplayBattleAssign = (logins, logouts) => joinedA.AddRange(logins);
			a.Rpc.OnMultiplayBattleExitBattle = r => endA = r;
			b.Rpc.OnMultiplayBattleQueue = q => toB.AddRange(q);
			b.Rpc.OnMultiplayBattleExitBattle = r => endB = r;
			try
			{
				a.Begin();
				Assert.True(Pump(() => a.Logined, a), "A not logged in");
				b.Begin();
				Assert.True(Pump(() => b.Logined && joinedA.Count == 1, a, b), "B not in A's battle");
				Assert.Equal("B", joinedA[0].Name.ToString());
				Assert.Equal(2, b.StartInfo.logins.Length);

				// A hits the enemy (100 HP, 40 a hit): B's queue shows A's action and the enemy's HP after it.
				a.Rpc.MultiplayBattleExecSamuraiCommandSimpleForEnemy(3, 0, new Battle.BattleRpc.MultiplayBattleActionInfo { samurai = 1, weapon = 2, skill = 0 });
				Assert.True(Pump(() => toB.Count == 1, a, b), "A's action never reached B");
				Assert.Equal(3, toB[0].actionId);
				Assert.Equal(1, toB[0].samuraiIndex);
				Assert.Equal(60, toB[0].Condition[0].AfterHP);
				Assert.Null(endB);

				a.Rpc.MultiplayBattleExecSamuraiCommandSimpleForEnemy(3, 0, new Battle.BattleRpc.MultiplayBattleActionInfo());
				b.Rpc.MultiplayBattleExecSamuraiCommandSimpleForEnemy(3, 0, new Battle.BattleRpc.MultiplayBattleActionInfo());
				Assert.True(Pump(() => endA != null && endB != null, a, b), "no end-of-battle report");
				Assert.Equal(3, toB.Count);
				Assert.Equal(0, toB[2].Condition[0].AfterHP);
				Assert.Equal(200, endA.hp);
				Assert.NotEmpty(endB.reward);
			}
			finally
			{
				a.Close("test");
				b.Close("test");
			}
		}

		[Theory]
		[InlineData(0)]
		[InlineData(2)]
		public void ARefusedConnectionAsksToRetryAndAbortsWhenTold(int retries)
		{
			// A port nothing listens on.
			System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			l.Start();
			int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();

			Battle.BattleRpcClient c = Client(port, ++s_Enemy, 700003, "C");
			int asked = 0;
			c.OnRetry = (ex, retry) => { asked++; retry(asked <= retries); };
			c.Begin();
			Assert.True(Pump(() => c.Abort, c), "never aborted");
			Assert.Equal(retries + 1, asked);
			Assert.False(c.Logined);
		}
	}
}
