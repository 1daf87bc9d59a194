// The program's start. It does Unity's part and no more: the boot scene "TitleEntryPoint" holds one object with
// cMbSupervisor (rebuilt when the game reloads the boot scene after an abort), the stand-in engine's frames run
// in real time, each scene change is printed, and typed lines from standard input act as taps:
//   tap NAME      taps the active object whose name (or path ending) is NAME: OnPress(true/false) and OnClick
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
		string[] w = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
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
				GameObject go = w.Length > 1 ? GameObject.Find(w[1]) : null;
				if (go == null) Console.WriteLine("no active object " + (w.Length > 1 ? w[1] : ""));
				else UICamera.Tap(go);
				break;
			default:
				Console.WriteLine("commands: tap NAME, buttons, wait N, quit");
				break;
		}
		return true;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
