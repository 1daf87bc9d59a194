// The program's start. It does Unity's part and no more: the boot scene "TitleEntryPoint" holds one object with
// cMbSupervisor (rebuilt when the game reloads the boot scene after an abort), the stand-in engine's frames run
// in real time, each scene change is printed, and typed lines from standard input act as the player's input:
//   tap NAME      taps the active object whose name (or path ending) is NAME: OnPress(true/false) and OnClick
//   hold NAME N   holds a finger on NAME for N frames: OnPress(true), then OnPress(false) (walks on the field)
//   drag NAME X Y drags a finger on NAME by X, Y screen pixels: OnPress(true), OnDrag in 5 steps, OnPress(false)
//   touch         touches the screen itself, on no object (Input's touch at the centre)
//   type TEXT     types TEXT and Enter (Input's keys) into the selected input (tap the input first)
//   back          presses the phone's back key (Input's Escape, down for one frame)
//   buttons       lists the active buttons of the game (cMbUIControlButton, NGUI's UIButton) with their paths
//   wait N        runs N frames at once
//   quit          ends the program (so does the end of the input)
using System;
using System.Collections.Concurrent;
using System.Threading;
using Samurai.App;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static void Main()
	{
		string boot = cSceneFactory.BOOT_SCENE_NAME;
		SceneManager.RegisterSceneBuilder(boot, () => new GameObject("Supervisor").AddComponent<cMbSupervisor>());
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[engine scene] " + scene.name);
		SceneManager.LoadScene(boot);

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		string shown = null;
		while (!lines.IsCompleted)
		{
			string line;
			if (lines.TryTake(out line))
			{
				if (!Command(line.Trim())) break;
			}
			else
			{
				EngineLoop.Frame();
				Thread.Sleep((int)(EngineLoop.frameStep * 1000));
			}
			cSceneManager sm = cSceneManager.GetInstance();
			string name = sm != null ? sm.CurrentSceneName : null;
			if (name != shown && !string.IsNullOrEmpty(name)) Console.WriteLine("[scene] " + name);
			shown = name;
		}
	}

	static bool Command(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		GameObject go = w.Length > 1 ? GameObject.Find(w[1]) : null;
		if (go == null && (w[0] == "tap" || w[0] == "hold" || w[0] == "drag"))
		{
			Console.WriteLine("no active object " + (w.Length > 1 ? w[1] : ""));
			return true;
		}
		switch (w[0])
		{
			case "quit":
				return false;
			case "wait":
				EngineLoop.RunFrames(w.Length > 1 ? int.Parse(w[1]) : 1);
				break;
			case "buttons":
				foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
					if ((b is Samurai.UI.cMbUIControlButton || b is UIButton) && b.gameObject.activeInHierarchy) Console.WriteLine("  " + PathOf(b.transform));
				break;
			case "tap":
				UICamera.Tap(go);
				break;
			case "hold":
				UICamera.Press(go, true);
				EngineLoop.RunFrames(w.Length > 2 ? int.Parse(w[2]) : 1);
				UICamera.Press(go, false);
				break;
			case "drag":
				Vector2 step = new Vector2(w.Length > 2 ? float.Parse(w[2]) : 0f, w.Length > 3 ? float.Parse(w[3]) : 0f) / 5f;
				UICamera.Press(go, true);
				for (int i = 0; i < 5; i++)
				{
					EngineLoop.Frame();
					UICamera.Drag(go, step);
				}
				EngineLoop.Frame();
				UICamera.Press(go, false);
				break;
			case "touch":
				Input.InjectTap(Screen.width * 0.5f, Screen.height * 0.5f);
				break;
			case "type":
				Input.InjectText(line.Substring(4).Trim() + "\n");
				break;
			case "back":
				Input.InjectKey(KeyCode.Escape);
				break;
			default:
				Console.WriteLine("commands: tap NAME, hold NAME N, drag NAME X Y, touch, type TEXT, back, buttons, wait N, quit");
				break;
		}
		return true;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
