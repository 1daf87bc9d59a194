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
			int realtime = FreePort();
			while (realtime == port) realtime = FreePort();	// both were only free a moment ago
			Environment.SetEnvironmentVariable("SAMURAI_REALTIME_PORT", realtime.ToString());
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

		/// <summary>
		/// Gets the game to HomeMain as a player does, from wherever it is: through the title (sign-up for a new player,
		/// start and sign-in for a returning one), the data download's tap, the first tutorial and the login bonus.
		/// A game that gets stuck on the way is reset with cGameManager.Abort() (back to the boot scene) and tried again.
		/// </summary>
		public static void Home()
		{
			for (int attempt = 0; attempt < 3; attempt++)
			{
				if (TryHome(60)) return;
				Console.WriteLine("[fixture] stuck in " + Scene + "; abort to the title");
				cGameManager.Abort();
			}
			Assert.Fail("never reached HomeMain: " + Scene);
		}

		static bool TryHome(int seconds)
		{
			Stopwatch sw = Stopwatch.StartNew();
			Stopwatch inScene = Stopwatch.StartNew();
			string was = Scene;
			while (sw.Elapsed.TotalSeconds < seconds)
			{
				string scene = Scene;
				if (scene != was) { was = scene; inScene.Restart(); }
				if (scene == "HomeMain" && IsRunning()) return true;
				switch (scene)
				{
					case null:
					case "":
					case "TitleEntryPoint":
					case "TitleTutorial":
						break;
					case "TitleMain":
						if (!IsRunning()) break;
						if (Tapped("UIDialog/YesButton") || Tapped("UINameInput/Random") && Tapped("UINameInput/SignUp")) break;
						Tapped("UIMain/StartButton");
						break;
					case "TitleDataDownloadMain":
						Tapped("UIDownloadMain/Button");
						break;
					case "TitleLoginBonus":
						Tapped("UILoginBonus/Button");
						break;
					default:
						// Elsewhere the global menu's home button, as a player goes home; a scene that doesn't leave by it
						// in a few seconds is left by an abort (quicker than waiting on it).
						if (inScene.Elapsed.TotalSeconds > 6) return false;
						if (IsRunning() && (Tapped("UIGenericMenu/Btn_Home") || (Tapped("Menu") || Tapped("MenuButton") || Tapped("Btn_Menu")) && RunUntil(() => false, 1) | Tapped("UIGenericMenu/Btn_Home"))) break;
						break;
				}
				RunUntil(() => false, 1);
				if (Scene != scene) Console.WriteLine("[fixture] " + Scene);
			}
			return false;
		}

		/// <summary>True when the current scene's controller has loaded and runs its flow.</summary>
		static bool IsRunning()
		{
			cSceneManager sm = cSceneManager.GetInstance();
			return sm != null && sm.CurrentSceneController != null && sm.CurrentSceneController.ExecWait;
		}

		/// <summary>Taps the object if it is active now.</summary>
		static bool Tapped(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) return false;
			UICamera.Tap(go);
			EngineLoop.RunFrames(5);
			return true;
		}

		/// <summary>Moves the game to the scene as its menus do, and runs it until it is the current one.</summary>
		public static void GoTo(string scene)
		{
			string name = scene.Split('?')[0];
			string button = Scene == "HomeMain" ? MenuButton(scene) : null;
			if (button != null)
			{
				// HomeMain runs its loop until one of its buttons or the global menu names the next scene.
				TapWhenShown("UIGenericMenu/" + button);
			}
			else
			{
				cSceneManager.GetInstance().NextScene(scene);
			}
			Assert.True(RunUntil(() => Scene == name), "scene: " + Scene);
		}

		/// <summary>The global menu's button for the scene (as cPrefabControllerHomeMainUIGenericMenu lists them), or null.</summary>
		static string MenuButton(string scene)
		{
			string name = scene.Split('?')[0];
			if (name == "HomeQuestSelect")
			{
				if (scene.Contains("Argument=1")) return "Btn_Chara";
				if (scene.Contains("Argument=2")) return "Btn_Event";
				return "Btn_Story";
			}
			switch (name)
			{
				case "HomeMain": return "Btn_Home";
				case "HomeOptionTop": return "Btn_Option";
				case "HomeGacha": return "Btn_Gacha";
				case "HomeMyPageStore": return "Btn_Shop";
				case "HomeGiftBox": return "Btn_Present";
				case "HomeMultiPlay": return "Btn_Multi";
				case "PVPMain": return "Btn_PVP";
				case "TowerMain": return "Btn_Yomotu";
				case "HomeUnitGrowthDetail": return "Btn_UnitList";
				case "HomePartyOrganization": return "Btn_DeckEdit";
				case "HomeWeaponList": return "Btn_EquipmentList";
				case "HomeInventry": return "Btn_Items";
				case "HomeSmith": return "Btn_Smith";
				case "HomeStore": return "Btn_Store";
				case "HomeMarket": return "Btn_Market";
				case "HomeSpa": return "Btn_Spa";
				case "HomeMedalStore": return "Btn_MedalShop";
			}
			return null;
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
