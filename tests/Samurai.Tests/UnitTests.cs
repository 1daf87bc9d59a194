using System;
using Samurai.App;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[Collection("game")]
	public class UnitTests
	{
		static void Buttons()
		{
			foreach (Samurai.UI.cMbUIControlButton b in UnityEngine.Object.FindObjectsOfType<Samurai.UI.cMbUIControlButton>())
				if (b.gameObject.activeInHierarchy) Console.WriteLine("  btn " + Path(b.transform));
		}
		static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

		[Fact]
		public void Explore()
		{
			GameFixture.SignUp();
			Console.WriteLine("=== now " + GameFixture.Scene);
			GameFixture.RunUntil(() => GameObject.Find("UIDownloadMain/Button") != null, 20);
			Buttons();
			for (int i = 0; i < 10 && GameFixture.Scene == "TitleDataDownloadMain"; i++)
			{
				GameFixture.RunUntil(() => false, 1);
				if (GameObject.Find("UIDownloadMain/Button") != null) GameFixture.Tap("UIDownloadMain/Button");
			}
			for (int i = 0; i < 30 && GameFixture.Scene != "HomeMain"; i++)
			{
				GameFixture.RunUntil(() => false, 1);
				Console.WriteLine("=== at " + GameFixture.Scene);
				Buttons();
			}
			Console.WriteLine("=== now " + GameFixture.Scene);
			GameFixture.RunUntil(() => false, 5);
			Console.WriteLine("=== now " + GameFixture.Scene);
			Buttons();
			foreach (string btn in new[] { "Btn_UnitList", "Btn_DeckEdit", "Btn_EquipmentList", "Btn_Items", "Btn_Kunoichi", "Btn_Smith" })
			{
				if (GameFixture.Scene != "HomeMain") { Console.WriteLine("=== home"); if (GameObject.Find("UIGenericMenu/Btn_Home") != null) GameFixture.Tap("UIGenericMenu/Btn_Home"); GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 15); }
				Console.WriteLine("=== tap " + btn + " in " + GameFixture.Scene);
				if (GameObject.Find("UIGenericMenu/" + btn) == null) { Console.WriteLine("=== no " + btn); continue; }
				GameFixture.Tap("UIGenericMenu/" + btn);
				GameFixture.RunUntil(() => GameFixture.Scene != "HomeMain", 15);
				GameFixture.RunUntil(() => false, 3);
				Console.WriteLine("=== now " + GameFixture.Scene);
				Buttons();
			}
		}
	}
}
