using System;
using Samurai.App;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>Units, weapons, items, party and kunoichi: the samurai list and growth, the party, the weapon list, the smith and the inventory.</summary>
	[Collection("game")]
	public class UnitTests
	{
		static bool Shown(string path) { return GameObject.Find(path) != null; }

		static bool Running()
		{
			cSceneManager sm = cSceneManager.GetInstance();
			return sm.CurrentSceneController != null && sm.CurrentSceneController.ExecWait;
		}

		static void Open(string scene)
		{
			GameFixture.Home();
			GameFixture.GoTo(scene);
			Assert.True(GameFixture.RunUntil(Running, 30), "not running: " + scene);
		}

		static void Buttons()
		{
			Console.WriteLine("=== in " + GameFixture.Scene);
			foreach (Samurai.UI.cMbUIControlButton b in UnityEngine.Object.FindObjectsOfType<Samurai.UI.cMbUIControlButton>())
				if (b.gameObject.activeInHierarchy && !b.name.StartsWith("Btn_") && !b.name.StartsWith("UICommandButton")) Console.WriteLine("  btn " + Path(b.transform));
		}
		static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

		[Fact]
		public void TheSamuraiListOpensTheDetailOfTheSamurai()
		{
			Open("HomeUnitGrowthDetail");
			GameFixture.TapWhenShown("UIUnitList/Grid/SamuraiThumb(Clone)");
			Assert.True(GameFixture.RunUntil(() => Shown("UIUnitGrowthDetailAccessory/BtnGradeUp") && Shown("UIUnitGrowthDetailOver/LockBtn"), 10));
		}

		[Fact]
		public void ThePartyScreenShowsTheDecks()
		{
			Open("HomePartyOrganization");
			Assert.True(Shown("UIPartyOrganization"));
		}

		[Fact]
		public void TheWeaponListListsTheSamuraiWeaponsButNotTheKunoichiOnes()
		{
			Open("HomeWeaponList");
			int samuraiWeapons = global::GameServer.Player.Current.WeaponList.FindAll(w => w.ID < global::GameServer.Player.KunoichiWeaponId).Count;
			Assert.Equal(samuraiWeapons, cGameManager.GetInstance().ParamManager.Player.WeaponList.Count);
			Assert.True(Shown("UIWeaponList/SortButton"));
		}

		[Fact]
		public void TheSmithOpensTheListOfWeaponsToStrengthen()
		{
			Open("HomeSmith");
			GameFixture.TapWhenShown("UIFacilitySmithTop/CompositeButton");
			Assert.True(GameFixture.RunUntil(() => Shown("UIFacilitySmithBaseWeaponList/SortButton"), 10));
			GameFixture.Tap("UIFacilitySmithCommon/BackButton");
			Assert.True(GameFixture.RunUntil(() => Shown("UIFacilitySmithTop/EvolButton"), 10));
		}

		[Theory]
		[InlineData("UIInventry/Filter1")]
		[InlineData("UIInventry/Filter5")]
		public void TheInventoryShowsEachTab(string tab)
		{
			Open("HomeInventry");
			GameFixture.TapWhenShown(tab);
			Assert.Equal("HomeInventry", GameFixture.Scene);
			Assert.True(Shown("UIInventry/Sort"));
		}
	}
}
