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
			Console.WriteLine("=== in " + GameFixture.Scene);
			foreach (Samurai.UI.cMbUIControlButton b in UnityEngine.Object.FindObjectsOfType<Samurai.UI.cMbUIControlButton>())
				if (b.gameObject.activeInHierarchy && !b.name.StartsWith("Btn_") && !b.name.StartsWith("UICommandButton")) Console.WriteLine("  btn " + Path(b.transform));
		}
		static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
		static void Step(string tap)
		{
			Console.WriteLine("=== tap " + tap);
			if (GameObject.Find(tap) == null) { Console.WriteLine("=== missing " + tap); return; }
			GameFixture.Tap(tap);
			GameFixture.RunUntil(() => false, 2);
			Buttons();
		}

		[Theory]
		[InlineData("HomeUnitGrowthDetail", "SamuraiThumb(Clone)")]
		[InlineData("HomePartyOrganization", "")]
		[InlineData("HomeWeaponList", "UIWeaponList/SellButton")]
		[InlineData("HomeSmith", "UIFacilitySmithTop/CompositeButton")]
		[InlineData("HomeInventry", "UIInventry/Filter2")]
		[InlineData("HomeMain", "UIHome2D/CurrentKunoichi")]
		public void Explore(string scene, string tap)
		{
			GameFixture.Home();
			Console.WriteLine("=== go " + scene);
			if (scene != "HomeMain") GameFixture.GoTo(scene);
			GameFixture.RunUntil(() => false, 2);
			Buttons();
			if (tap != "") Step(tap);
			foreach (string n in new[] { "UIWeaponList/Grid/WeaponThumb(Clone)", "WeaponThumb(Clone)", "ItemThumb(Clone)", "UIWeaponList/OKButton", "YesButton", "SamuraiThumb(Clone)" })
				if (GameObject.Find(n) != null) { Step(n); break; }
		}
	}
}
