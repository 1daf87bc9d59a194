// The rules every job rests on: formulas, the master-data reader, the decoding of the server's JSON, the local
// cache, the scene parameters and the network's error paths.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Samurai.Network;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	public class CoreRuleTests
	{
		/// <summary>
		/// Evaluate and EvaluateInteger must agree on whole-number formulas: "1+2*3" gives 7, so *
		/// binds before +, and "8-3-2" gives 3 and "16/4/2" gives 2, so operators of one rank group
		/// from the left. Spaces and redundant parentheses change nothing.
		/// </summary>
		[Theory]
		[InlineData("1+2*3", 7)]
		[InlineData("(1+2)*3", 9)]
		[InlineData("8-3-2", 3)]
		[InlineData("16/4/2", 2)]
		[InlineData(" 2 * ( 3 + 4 ) ", 14)]
		[InlineData("1000/10+30*2", 160)]
		[InlineData("((5))", 5)]
		public void AFormulaEvaluatesWithPrecedenceAndLeftToRight(string formula, int expected)
		{
			Assert.Equal(expected, cMath.Evaluate(formula));
			Assert.Equal(expected, cMath.EvaluateInteger(formula));
		}

		/// <summary>
		/// Evaluate keeps the exact decimal while EvaluateInteger floors after each operation.
		/// "7/2" is 3.5 exact and 3 floored. "1.5*2" is 3 exact, but the floored form drops 1.5 to
		/// 1 before multiplying, so it gives 2.
		/// </summary>
		[Theory]
		[InlineData("7/2", 3.5, 3)]
		[InlineData("10/3*3", 9.9999999999999999999999999999, 9)]
		[InlineData("1.5*2", 3, 2)]
		public void AnIntegerFormulaFloorsEveryStep(string formula, double exact, int floored)
		{
			Assert.Equal((decimal)exact, cMath.Evaluate(formula));
			Assert.Equal(floored, cMath.EvaluateInteger(formula));
		}

		/// <summary>
		/// An empty formula, an unmatched parenthesis on either side, or a name the evaluator
		/// doesn't know all give 0 from both methods.
		/// </summary>
		[Theory]
		[InlineData("")]
		[InlineData("(1+2")]
		[InlineData("1+2)")]
		[InlineData("Level*10")]
		public void ABadFormulaGivesZero(string formula)
		{
			Assert.Equal(0m, cMath.Evaluate(formula));
			Assert.Equal(0, cMath.EvaluateInteger(formula));
		}

		[Fact]
		public void SceneParametersComeFromTheNameAndTheExtraStrings()
		{
			// A manager of its own (not the game's): a name no factory entry has changes the parameters only.
			Samurai.App.cSceneManager sm = new Samurai.App.cSceneManager();
			// The name's query carries Argument, Tab and a bare Flag; the extra strings add Count
			// and a second Tab. The later "Tab=y" is the one kept.
			sm.NextScene("NoSuchScene?Argument=2&Tab=x=1&Flag", "Count=12", "Tab=y");
			// NextScene only reserves the change; the name and parameters take effect on the next
			// Update.
			Assert.True(sm.IsReserved);
			sm.Update();
			Assert.False(sm.IsReserved);
			Assert.Equal("NoSuchScene", sm.CurrentSceneName);
			Assert.Equal(2, sm.Argument);
			Assert.Equal(12, sm.GetValueInt("Count"));
			Assert.Equal("y", sm.GetValue("Tab"));
			Assert.True(sm.HasValue("Flag"));
			// A key written without '=' is present with an empty value.
			Assert.Equal(string.Empty, sm.GetValue("Flag"));
			Assert.Equal(string.Empty, sm.GetValue("Missing", false));
			// "y" isn't a number, so the int read gives 0.
			Assert.Equal(0, sm.GetValueInt("Tab", false));

			// Each NextScene replaces the whole set: Count from the earlier call is gone, and a
			// value is split at its first '=' only, so "Tab=x=1" keeps "x=1".
			sm.NextScene("Other", "Tab=x=1");
			sm.Update();
			Assert.Equal("x=1", sm.GetValue("Tab"));
			Assert.False(sm.HasValue("Count"));
			Assert.Equal("NoSuchScene", sm.PreviousSceneName);
		}

		static byte[] Table(System.Action<BinaryWriter> write)
		{
			MemoryStream ms = new MemoryStream();
			// Disposing the writer closes the MemoryStream, but ToArray still returns its bytes
			// after closing.
			using (BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8)) write(w);
			return ms.ToArray();
		}

		[Fact]
		public void TheReaderReadsEachFieldFormAndKnowsTheEnd()
		{
			byte[] bytes = Table(w =>
			{
				// Little-endian fixed widths: 1, 2, 2, 4 and 4 bytes. 65000 only fits the unsigned
				// short, and 4000000000 only fits the unsigned int.
				w.Write((byte)7); w.Write((short)-2); w.Write((ushort)65000); w.Write(-70000); w.Write(4000000000u);
				// BinaryWriter.Write(string) puts a 7-bit-encoded length before the UTF-8 bytes,
				// and getString() with no width reads that form.
				w.Write("侍の名");
				// A fixed 8-byte field: "刀" is 3 UTF-8 bytes padded with 5 zeros, and getString(8)
				// returns the text without the padding.
				w.Write(Encoding.UTF8.GetBytes("刀")); w.Write(new byte[5]);
				// Exactly 8 bytes with no padding, and the last field, so IsEndOfFile turns true
				// only after it is read.
				w.Write(Encoding.UTF8.GetBytes("12345678"));
			});
			cBinaryStreamer r = new cBinaryStreamer();
			Assert.True(r.open(bytes));
			Assert.Equal(7, r.getByte());
			Assert.Equal(-2, r.getShort());
			Assert.Equal(65000, r.getUShort());
			Assert.Equal(-70000, r.getInt());
			Assert.Equal(4000000000u, r.getUInt());
			Assert.Equal("侍の名", r.getString());
			Assert.Equal("刀", r.getString(8));
			Assert.False(r.IsEndOfFile);
			Assert.Equal("12345678", r.getString(8));
			Assert.True(r.IsEndOfFile);
		}

		[Fact]
		public void AReaderThatFailedToOpenReadsNothingAndDoesNotThrow()
		{
			cBinaryStreamer r = new cBinaryStreamer();
			Assert.False(r.open(null));
			Assert.False(r.IsOpen);
			Assert.True(r.IsEndOfFile);
			// On a reader that never opened, every getter returns its default instead of throwing.
			Assert.Equal(0, r.getInt());
			Assert.Equal(0u, r.getUInt());
			Assert.Equal(string.Empty, r.getString());
			Assert.Equal(string.Empty, r.getString(16));
			// An empty asset (the engine's stand-in for a missing file) opens as nothing, too.
			Assert.False(r.open(new byte[0]));
			Assert.Equal(0, r.getInt());
		}

		static Dictionary<string, object> Json(string text)
		{
			// The cast throws unless the top-level JSON value is an object.
			return (Dictionary<string, object>)MiniJSON.Json.Deserialize(text);
		}

		[Fact]
		public void APlayerAnswerReadsNumbersInAnyFormAndMissingKeysAsDefaults()
		{
			cApiPlayerParamGetResponse res = new cApiPlayerParamGetResponse();
			// The numbers come in three forms: ID as the string "42", Level as 3.0, and Money
			// above int's range. GemFree is null and Comment, SamuraiList and Deck are absent, so
			// they read as 0, null and empty lists.
			res.Deserialize(Json("{\"code\":0,\"param\":{\"ID\":\"42\",\"Name\":\"太郎\",\"Level\":3.0,\"Money\":4000000000," +
				"\"GemFree\":null,\"ItemList\":[{\"Category\":1,\"ID\":5,\"Count\":\"2\"}]}}"));
			Assert.Equal(cApiPlayerParamGetResponse.eCode.OK, res.code);
			Assert.Empty(res.Notices);
			Assert.Equal(42u, res.param.ID);
			Assert.Equal("太郎", res.param.Name);
			Assert.Equal(3, res.param.Level);
			Assert.Equal(4000000000u, res.param.Money);
			Assert.Equal(0u, res.param.GemFree);
			Assert.Null(res.param.Comment);
			Assert.Single(res.param.ItemList);
			Assert.Equal(2u, res.param.ItemList[0].Count);
			Assert.Empty(res.param.SamuraiList);
			Assert.Empty(res.param.Deck);
		}

		[Fact]
		public void AnAnswerWithoutItsObjectStillReads()
		{
			cApiPlayerParamGetResponse res = new cApiPlayerParamGetResponse();
			// Even "{}" yields a param object and empty lists, so callers can read fields without
			// null checks.
			res.Deserialize(Json("{}"));
			Assert.NotNull(res.param);
			Assert.Equal(0u, res.param.Money);
			Assert.Empty(res.param.ItemList);
			Assert.Empty(res.Notices);
		}

		[Theory]
		[InlineData("true", true)]
		[InlineData("1", true)]
		[InlineData("\"1\"", true)]
		[InlineData("\"true\"", true)]
		[InlineData("false", false)]
		[InlineData("0", false)]
		[InlineData("\"0\"", false)]
		[InlineData("null", false)]
		public void AFlagReadsFromABoolANumberOrAString(string value, bool expected)
		{
			// true, 1, "1" and "true" read as true; false, 0, "0" and null read as false.
			Assert.Equal(expected, aParam.Cast<bool>(Json("{\"Exist\":" + value + "}"), "Exist"));
		}
	}
}

namespace Samurai.Tests
{
	/// <summary>
	/// These tests boot the game and share the one run of the "game" collection, so each starts
	/// with Home() and ends wherever the next test's Home() can recover from.
	/// </summary>
	[Collection("game")]
	public class CoreGameTests
	{
		/// <summary>
		/// The route key whose handler Send swaps out for a request's lifetime.
		/// </summary>
		const string PlayerParam = "api/v1/player/param";

		/// <summary> Runs the request as the game's Request* coroutines do and counts the server's answers. </summary>
		static cNetworkRequest Send(aApiRequest api, System.Func<GameServer.Call, object> answer, ref int calls, bool notAbort, System.Func<cNetworkRequest, bool> until,
			System.Action<cApiErrorHandler> abortCallback = null)
		{
			// The count lives in an array because a lambda can't capture the ref parameter calls.
			int[] count = { 0 };
			System.Func<GameServer.Call, object> real = GameServer.Program.Routes[PlayerParam];
			// A null from answer falls through to the real handler, so a test can fail some calls
			// and let others be served as usual.
			GameServer.Program.Routes[PlayerParam] = c => { count[0]++; return answer(c) ?? real(c); };
			try
			{
				cNetworkRequest req = cNetworkManager.GetInstance().request(api, true, abortCallback);
				req.NotAbort = notAbort;
				// The request's coroutine runs on the game manager, so it advances only while
				// RunUntil runs frames.
				Samurai.App.cGameManager.StartCoroutine(req.request(null));
				Assert.True(GameFixture.RunUntil(() => until(req), 30), "no end of " + api.apiName + " in " + GameFixture.Scene);
				// The count is copied out before the route is restored.
				calls = count[0];
				return req;
			}
			finally
			{
				// The real route is restored in finally even when an assert fails. A request still
				// pending afterwards, such as one waiting on a retry dialog, meets the real
				// handler.
				GameServer.Program.Routes[PlayerParam] = real;
			}
		}


		/// <summary>
		/// Returns object only so it can stand as a lambda's result; it always throws.
		/// </summary>
		static object Fail(int status) { throw new GameServer.HttpError(status, "test"); }

		[Theory]
		[InlineData(500)]
		[InlineData(404)]
		public void WithNotAbortAFailedRequestEndsInErrorWithoutADialog(int status)
		{
			GameFixture.Home();
			int calls = 0;
			// With NotAbort the request stops after its first failed call: it is done, carries the
			// HTTP status, has no response and shows no dialog.
			cNetworkRequest req = Send(new cApiPlayerParamGetRequest(), c => Fail(status), ref calls, true, r => r.isDone);
			Assert.True(req.isError);
			Assert.Equal(status, req.statusCode);
			Assert.Null(req.getResponseData());
			Assert.Equal(1, calls);
			Assert.False(Samurai.App.cGameManager.GetInstance().GenericUI.IsShowDialog);
		}

		[Theory]
		[InlineData(500)]
		[InlineData(200)]
		public void AFailedRequestAsksToRetryAndTheRetryGetsTheAnswer(int status)
		{
			GameFixture.Home();
			int calls = 0;
			// 500: a server error; 200 with a JSON string instead of an object: an answer the client can't read.
			// The server fails until the dialog is up, and answers as usual after.
			cNetworkRequest req = Send(new cApiPlayerParamGetRequest(), c => status == 200 ? "maintenance" : Fail(status),
				ref calls, false, r => r.isDone || GameObject.Find("RetryButton") != null);
			// The wait ended on the retry dialog, not on completion, after one call.
			Assert.False(req.isDone);
			Assert.Equal(1, calls);
			Assert.True(Samurai.App.cGameManager.GetInstance().GenericUI.IsShowDialog);
			// Send has already restored the real route, so the retried call is served normally.
			// Its Money must match the server's current player.
			GameFixture.TapWhenShown("RetryButton");
			Assert.True(GameFixture.RunUntil(() => req.isDone, 30), "no retry in " + GameFixture.Scene);
			Assert.False(req.isError);
			cApiPlayerParamGetResponse res = (cApiPlayerParamGetResponse)req.getResponseData();
			Assert.Equal((uint)GameServer.Player.Current.Money, res.param.Money);
			Assert.False(Samurai.App.cGameManager.GetInstance().GenericUI.IsShowDialog);
		}

		[Fact]
		public void AnExpiredTokenIsFetchedAgainBeforeTheRequest()
		{
			GameFixture.Home();
			cNetworkManager nm = cNetworkManager.GetInstance();
			// Marking the token invalid makes the request fetch a new one first. The real route
			// answers (null from answer), and the token then equals the server player's, with a
			// positive lifetime.
			nm.isAccessTokenValid = false;
			Assert.False(nm.isAccessTokenValid);
			int calls = 0;
			cNetworkRequest req = Send(new cApiPlayerParamGetRequest(), c => null, ref calls, false, r => r.isDone);
			Assert.False(req.isError);
			Assert.True(nm.isAccessTokenValid);
			Assert.Equal(GameServer.Player.Current.AccessToken, nm.accessToken);
			Assert.True(nm.expiresIn > 0);
		}

		[Fact]
		public void ARefusedConnectionWithNotAbortEndsInError()
		{
			GameFixture.Home();
			// Binding port 0 gets a free loopback port, and stopping the listener leaves it with
			// nothing listening.
			System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			l.Start();
			int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			string server = System.Environment.GetEnvironmentVariable(cServerSettings.ENV_SERVER);
			cNetworkRequest req;
			// The server address is swapped only while the request is built and restored right
			// after. The request still fails, so the address in use is the one read at
			// construction.
			System.Environment.SetEnvironmentVariable(cServerSettings.ENV_SERVER, "http://127.0.0.1:" + port + "/");
			try
			{
				req = cNetworkManager.GetInstance().request(new cApiAuthAccessTokenRequest(), true);
			}
			finally
			{
				System.Environment.SetEnvironmentVariable(cServerSettings.ENV_SERVER, server);
			}
			req.NotAbort = true;
			Samurai.App.cGameManager.StartCoroutine(req.request(null));
			Assert.True(GameFixture.RunUntil(() => req.isDone, 60), "no end in " + GameFixture.Scene);
			Assert.True(req.isError);
			// No HTTP answer ever arrived, so the status stays 0.
			Assert.Equal(0, req.statusCode);
			Assert.Null(req.getResponseData());
		}

		/// <summary>
		/// Thresholds in the shipped table: 0–99 is level 1, 100–299 level 2, from 300 level 3, and
		/// from 4500 the cap of 10. The command level follows the same table but stops at 5.
		/// </summary>
		[Theory]
		[InlineData(0, 1)]
		[InlineData(99, 1)]
		[InlineData(100, 2)]
		[InlineData(299, 2)]
		[InlineData(300, 3)]
		[InlineData(4500, 10)]
		[InlineData(999999, 10)]
		public void TheShippedExpTableGivesTheLevelOfAnExp(int exp, int level)
		{
			GameFixture.Home();
			Samurai.App.cExpTable table = Samurai.App.cGameManager.GetInstance().ParamManager.ExpTable;
			Assert.Equal(level, table.getSamuraiLevelFromExp(exp, (Samurai.App.Common.eRare)1, 0));
			Assert.Equal(System.Math.Min(level, 5), table.getCommandLevelFromExp(exp));
			// The exp a level needs never exceeds an exp that reaches it.
			Assert.True(table.getSamuraiExpFromLevel(level, (Samurai.App.Common.eRare)1, 0) <= exp);
		}

		[Fact]
		public void TheLocalCacheKeepsTextAndBytesAndForgetsWhatItCannotRead()
		{
			GameFixture.Home();
			cDataCache text = new cDataCache("CoreTestsText");
			cDataCache bytes = new cDataCache("CoreTestsBytes", "salt");
			try
			{
				Assert.True(text.SaveText("ログイン 2026-12-13"));
				Assert.True(bytes.SaveBinary(new byte[] { 0, 1, 2, 250, 255 }));
				Assert.True(text.Exists());
				// A new instance with the same name reads the text back, so the data is stored
				// outside the object.
				Assert.Equal("ログイン 2026-12-13", new cDataCache("CoreTestsText").LoadText());
				Assert.Equal(new byte[] { 0, 1, 2, 250, 255 }, new cDataCache("CoreTestsBytes", "salt").LoadBinary());
				// Another secret key gives another mask: the data can't be read and is dropped.
				Assert.Null(new cDataCache("CoreTestsBytes", "other").LoadBinary());
				// A read that fails deletes the stored data, so it no longer exists even for the
				// original key.
				Assert.False(bytes.Exists());
				text.Delete();
				Assert.False(text.Exists());
				// After Delete, LoadText returns null rather than throwing.
				Assert.Null(text.LoadText());
			}
			finally
			{
				text.Delete();
				bytes.Delete();
			}
		}

		[Fact]
		public void MaintenanceOffersOnlyReturnAndReturnAbortsToTheTitle()
		{
			GameFixture.Home();
			int calls = 0;
			cApiErrorHandler aborted = null;
			// A 503 brings up the maintenance dialog. It offers ReturnButton and no RetryButton,
			// and the server is called once.
			cNetworkRequest req = Send(new cApiPlayerParamGetRequest(), c => Fail(503), ref calls, false,
				r => r.isDone || GameObject.Find("CommonDialog/ReturnButton") != null, h => aborted = h);
			Assert.Equal(1, calls);
			Assert.Null(GameObject.Find("RetryButton"));
			// TitleMain was loaded before, so the test counts its loads and waits for one more,
			// not just for the scene name.
			int titles = GameFixture.Loaded.FindAll(n => n == "TitleMain").Count;
			GameFixture.TapWhenShown("CommonDialog/ReturnButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Loaded.FindAll(n => n == "TitleMain").Count > titles && GameFixture.Scene == "TitleMain"),
				"scene: " + GameFixture.Scene);
			Assert.True(req.isError);
			// Returning aborts without completing: the request is in error but never done, and the
			// abort callback gets the handler with the Maintenance code.
			Assert.False(req.isDone);
			Assert.Equal(cApiErrorHandler.eErrorCode.Maintenance, aborted.ErrorCode);

			GameFixture.Home();
		}

		[Fact]
		public void AnAdditiveSceneReturnsToTheKeptSceneWhichReloads()
		{
			GameFixture.Home();
			Samurai.App.cSceneManager sm = Samurai.App.cSceneManager.GetInstance();
			GameFixture.TapWhenShown("OptionButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeOptionTop" && sm.CurrentSceneController.ExecWait), "scene: " + GameFixture.Scene);
			Samurai.App.aSceneController top = sm.CurrentSceneController;
			GameFixture.TapWhenShown("UIOptionTop/Button05");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeSettings" && sm.CurrentSceneController.ExecWait), "scene: " + GameFixture.Scene);
			// While HomeSettings runs, the option top's controller waits in the pool as the same
			// object.
			Assert.Same(top, sm.GetPoolSceneController("HomeOptionTop"));

			GameFixture.TapWhenShown("UIOptionTopCommon/ReturnButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeOptionTop" && top.ExecWait), "scene: " + GameFixture.Scene);
			// Returning makes that same controller current again and takes it out of the pool.
			// Going home afterwards leaves neither scene pooled.
			Assert.Same(top, sm.CurrentSceneController);
			Assert.Equal("HomeSettings", sm.PreviousSceneName);
			Assert.Null(sm.GetPoolSceneController("HomeOptionTop"));

			GameFixture.TapWhenShown("UIOptionTopCommon/ReturnButton");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain" && sm.CurrentSceneController.ExecWait), "scene: " + GameFixture.Scene);
			Assert.Null(sm.GetPoolSceneController("HomeSettings"));
			Assert.Null(sm.GetPoolSceneController("HomeOptionTop"));
		}

		[Fact]
		public void AMissingTableOpensAsClosedAndAShippedOneReadsToItsEnd()
		{
			GameFixture.Home();
			cBinaryReader missing = new cBinaryReader();
			missing.loadAndOpen("Param/NoSuchTable");
			// Loading is asynchronous, so frames run until IsLoading clears; a missing table then
			// reads as closed and at its end.
			Assert.True(GameFixture.RunUntil(() => !missing.IsLoading, 10));
			Assert.False(missing.IsOpen);
			Assert.True(missing.IsEndOfFile);
			Assert.Equal(0, missing.getInt());
			missing.unload();

			cBinaryReader all = new cBinaryReader();
			all.loadAll("Param/");
			Assert.True(GameFixture.RunUntil(() => !all.IsLoading, 10));
			// loadAll loads the folder once, and open picks a table by name, returning false for
			// an unknown one.
			Assert.False(all.open("NoSuchTable"));
			Assert.True(all.open("Exp"));
			new Samurai.App.cExpTable().loadExpData(all);
			// loadExpData closes the table it reads, so the same reader can open the next one.
			Assert.False(all.IsOpen);
			Assert.True(all.open("QuestTable"));
			int quests = all.getInt();
			// The quest table starts with its count, which must equal the server's quest ids.
			Assert.Equal(GameServer.Player.QuestIds.Length, quests);
			all.close();
			all.unload();
		}

		[Fact]
		public void NoticesInAnAnswerReachTheGame()
		{
			GameFixture.Home();
			Samurai.App.cGameParamManager pm = Samurai.App.cGameManager.GetInstance().ParamManager;
			Samurai.App.Common.cKunoichi kuno = pm.Player.findKunoichi((Samurai.App.Common.eKunoichi)GameServer.Player.KunoichiId);
			Samurai.App.Common.eSamurai samurai = (Samurai.App.Common.eSamurai)1;
			// Won quests raise it by tens; the notice's 5 is new.
			Assert.NotEqual(5, kuno.GetIntimacy(samurai));
			int calls = 0;
			cNetworkRequest req = Send(new cApiPlayerParamGetRequest(), c =>
			{
				// The usual param from the route, plus one notice: kunoichi id, samurai 1 and the
				// value 5 in ValuesA.
				GameServer.Ok ok = new GameServer.Ok { { "param", c.P.ToParam() } };
				ok["Notices"] = new object[] {
					new GameServer.J { { "NoticeType", 2 }, { "ValuesA", new[] { (int)GameServer.Player.KunoichiId, 1, 5 } }, { "ValuesB", new int[0] } } };
				return ok;
			}, ref calls, false, r => r.isDone);
			Assert.Single(req.getResponseData().Notices);
			// Reading the answer applies the notice to the game's own kunoichi object.
			Assert.Equal(5, kuno.GetIntimacy(samurai));
		}

		[Fact]
		public void ASyncThroughTheRequestQueueBringsTheServersPlayer()
		{
			GameFixture.Home();
			Samurai.App.cGameParamManager pm = Samurai.App.cGameManager.GetInstance().ParamManager;
			// Only the server's copy changes; the sync must carry it to the game's player.
			GameServer.Player.Current.Money += 1234;
			bool done = false;
			Samurai.App.cGameManager.StartCoroutine(Run(pm.GameServer.syncPlayer(), () => done = true));
			Assert.True(GameFixture.RunUntil(() => done, 30), "no sync in " + GameFixture.Scene);
			Assert.Equal(eApiResponseCode.OK, pm.GameServer.ResponseCode);
			Assert.Equal(GameServer.Player.Current.Money, pm.Player.Money);
		}

		static System.Collections.IEnumerator Run(System.Collections.IEnumerator routine, System.Action done)
		{
			// Yielding the started coroutine waits for it to finish, so done runs only after
			// syncPlayer ends.
			yield return Samurai.App.cGameManager.StartCoroutine(routine);
			done();
		}

		[Fact]
		public void TheLocalCacheSavedOnThreadsLoadsBack()
		{
			GameFixture.Home();
			cDataCache cache = new cDataCache("CoreTestsAsync", string.Empty);
			string saved = null;
			try
			{
				// The save runs off the main thread and reports through the callback, so the test
				// waits frames for it. A fresh instance with the same name and key then
				// deserializes the same array.
				cache.SerializeAsync(new[] { "クエスト", "5" }, key => saved = key);
				Assert.True(GameFixture.RunUntil(() => saved != null, 10), "never saved");
				Assert.Equal(string.Empty, saved);
				Assert.Equal(new[] { "クエスト", "5" }, new cDataCache("CoreTestsAsync", string.Empty).Deserialize<string[]>());
			}
			finally
			{
				cache.Delete();
			}
		}
	}
}
