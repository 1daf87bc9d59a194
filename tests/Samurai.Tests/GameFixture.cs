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
			SceneManager.sceneLoaded += (scene, mode) => Loaded.Add(scene.name);
			SceneManager.LoadScene(cSceneFactory.BOOT_SCENE_NAME);
		}

		/// <summary>Every scene the engine has loaded, in order.</summary>
		public static readonly System.Collections.Generic.List<string> Loaded = new System.Collections.Generic.List<string>();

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

		/// <summary>Taps the active object of that name or path ending, as a finger on the UI camera would.</summary>
		public static void Tap(string path)
		{
			GameObject go = GameObject.Find(path);
			Assert.True(go != null, "no active object " + path + " in " + Scene);
			UICamera.Tap(go);
		}

		/// <summary>Taps the object once it is active and the frames have let the screen take the tap.</summary>
		public static void TapWhenShown(string path, int seconds = 30)
		{
			Assert.True(RunUntil(() => GameObject.Find(path) != null, seconds), "never shown: " + path + " in " + Scene);
			EngineLoop.RunFrames(5);
			Tap(path);
			EngineLoop.RunFrames(5);
		}

		/// <summary>
		/// From the title, as a new player does: start, agree to the terms, take a random name and sign up.
		/// Does nothing once the game has left the title.
		/// </summary>
		public static void SignUp()
		{
			Assert.True(RunUntil(() => !string.IsNullOrEmpty(Scene) && Scene != cSceneFactory.BOOT_SCENE_NAME), "scene: " + Scene);
			if (Scene != "TitleMain") return;
			RunUntil(() => false, 3);
			while (Scene == "TitleMain" && GameObject.Find("UIDialog/YesButton") == null)
			{
				Tap("UIMain/StartButton");
				RunUntil(() => false, 1);
			}
			Tap("UIDialog/YesButton");
			TapWhenShown("UINameInput/Random");
			Tap("UINameInput/SignUp");
			Assert.True(RunUntil(() => Scene != "TitleMain"), "scene: " + Scene);
		}

		/// <summary>Moves the game to the scene as its menus do, and runs it until it is the current one.</summary>
		public static void GoTo(string scene)
		{
			cSceneManager.GetInstance().NextScene(scene);
			string name = scene.Split('?')[0];
			Assert.True(RunUntil(() => Scene == name), "scene: " + Scene);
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
