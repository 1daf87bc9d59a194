// The program as Unity starts it, for the tests: the server's stand-in on a free loopback port, the boot scene
// with cMbSupervisor, and frames run until a condition holds. The engine and the game are static, so every test
// that boots the game shares one run (the "game" collection).
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Samurai.App;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Samurai.Tests
{
	public sealed class GameFixture
	{
		public GameFixture()
		{
			int port = FreePort();
			Environment.SetEnvironmentVariable("SAMURAI_SERVER", "http://127.0.0.1:" + port + "/");
			Environment.SetEnvironmentVariable("SAMURAI_REALTIME_PORT", FreePort().ToString());
			Environment.SetEnvironmentVariable("SAMURAI_DATA", Path.Combine(Path.GetTempPath(), "samurai-tests-" + port));
			new Thread(() => global::GameServer.Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();

			SceneManager.RegisterSceneBuilder(cSceneFactory.BOOT_SCENE_NAME,
				() => new GameObject("Supervisor").AddComponent<cMbSupervisor>());
			SceneManager.LoadScene(cSceneFactory.BOOT_SCENE_NAME);
		}

		public static string Scene
		{
			get { cSceneManager sm = cSceneManager.GetInstance(); return sm != null ? sm.CurrentSceneName : null; }
		}

		/// <summary>Runs frames (letting the server answer between them) until the condition holds.</summary>
		public static bool RunUntil(Func<bool> condition, int seconds = 60)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (!condition())
			{
				if (sw.Elapsed.TotalSeconds > seconds) return false;
				EngineLoop.Frame();
				Thread.Sleep(1);
			}
			return true;
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}
	}

	[CollectionDefinition("game")]
	public sealed class GameCollection : ICollectionFixture<GameFixture> { }
}
