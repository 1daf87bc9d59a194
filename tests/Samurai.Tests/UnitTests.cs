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
			GameFixture.TapWhenShown("Button");
			GameFixture.RunUntil(() => GameFixture.Scene != "TitleDataDownloadMain", 20);
			Console.WriteLine("=== now " + GameFixture.Scene);
			GameFixture.RunUntil(() => false, 5);
			Console.WriteLine("=== now " + GameFixture.Scene);
			Buttons();
			foreach (string scene in new[] { "HomeUnitGrowthDetail", "HomeFusionUpgrade", "HomeFusionEvolve", "HomePartyOrganization", "HomeWeaponList", "HomeSmith", "HomeInventry", "CommonKunoichiDetail", "CommonUIKunoichiIntimacy" })
			{
				Console.WriteLine("=== go " + scene);
				cSceneManager.GetInstance().NextScene(scene);
				GameFixture.RunUntil(() => GameFixture.Scene == scene, 15);
				GameFixture.RunUntil(() => false, 3);
				Console.WriteLine("=== now " + GameFixture.Scene);
				Buttons();
			}
		}
	}
}
