using System.Linq;
using Samurai.App;
using Samurai.App.Common;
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


		/// <summary>After the test changed the server's player: the client takes it again when it next comes home (its sync reset, a trip out of home).</summary>
		static void Resync()
		{
			cGameManager.GetInstance().ParamManager.GameServer.initialize();
			GameFixture.GoTo("HomeInventry");
		}

		static void OpenSamuraiDetail()
		{
			Open("HomeUnitGrowthDetail");
			GameFixture.TapWhenShown("UIUnitList/Grid/SamuraiThumb(Clone)");
			Assert.True(GameFixture.RunUntil(() => Shown("UIUnitGrowthDetailOver/LockBtn") && Shown("UIUnitGrowthDetailAccessory/BtnPowerUp"), 15));
			GameFixture.RunUntil(() => false, 2);
		}

		[Fact]
		public void TheSamuraiDetailLocksTheSamuraiAndUnlockingAsksFirst()
		{
			OpenSamuraiDetail();
			global::GameServer.Samurai sam = global::GameServer.Player.Current.SamuraiList[0];
			Assert.Equal(0, sam.Team);

			GameFixture.Tap("UIUnitGrowthDetailOver/LockBtn");
			Assert.True(GameFixture.RunUntil(() => sam.Team == 1, 10), "locked on the server");
			GameFixture.RunUntil(() => false, 1);

			GameFixture.Tap("UIUnitGrowthDetailOver/LockBtn");
			GameFixture.RunUntil(() => false, 1);
			Assert.Equal(1, sam.Team);
			GameFixture.TapWhenShown("YesNoDialog/YesButton");
			Assert.True(GameFixture.RunUntil(() => sam.Team == 0, 10), "unlocked on the server");
		}

		[Fact]
		public void PowerUpInTheSamuraiDetailOpensTheMaterialSelectionWithTheSamuraiAsBase()
		{
			OpenSamuraiDetail();
			GameFixture.Tap("UIUnitGrowthDetailAccessory/BtnPowerUp");
			Assert.True(GameFixture.RunUntil(() => Shown("UIFusionMaterialSelect/BaseThumb/SamuraiThumb") && Shown("UIFusionMaterialSelect/FusionButton"), 10));
		}

		// The material selection is left by the detail base's return button (the first entry is from the list).
		[Fact]
		public void TheMaterialSelectionGoesBackToTheSamuraiDetailWithoutFusing()
		{
			OpenSamuraiDetail();
			GameFixture.Tap("UIUnitGrowthDetailAccessory/BtnPowerUp");
			Assert.True(GameFixture.RunUntil(() => Shown("UIFusionMaterialSelect/FusionButton"), 10));
			GameFixture.RunUntil(() => false, 2);
			GameFixture.Tap("UIUnitGrowthDetailBase/BtReturn");
			Assert.True(GameFixture.RunUntil(() => !Shown("UIFusionMaterialSelect/FusionButton") && Shown("UIUnitGrowthDetailAccessory/BtnPowerUp"), 10));
		}

		// Upgrade from the samurai detail: another samurai as material, fused on the server; the demo returns to the
		// detail's material selection.
		[Fact]
		public void TheSamuraiDetailUpgradesTheSamuraiWithAnotherAsMaterial()
		{
			GameFixture.Home();
			global::GameServer.Player p = global::GameServer.Player.Current;
			global::GameServer.Samurai sam = p.SamuraiList[0];
			global::GameServer.Samurai material = p.AddSamurai(sam.ID);
			uint exp = sam.Exp;
			Resync();
			OpenSamuraiDetail();
			GameFixture.Tap("UIUnitGrowthDetailAccessory/BtnPowerUp");
			// Each samurai but the base is listed once.
			Assert.True(GameFixture.RunUntil(() => Shown("UIFusionMaterialSelect/BaseThumb/SamuraiThumb"), 10));
			Assert.Equal(p.SamuraiList.Count - 1, GameObject.Find("UIFusionMaterialSelect/Grid").transform.Cast<Transform>().Count(t => t.name == "SamuraiThumb(Clone)"));
			GameFixture.TapWhenShown("UIFusionMaterialSelect/Grid/SamuraiThumb(Clone)");
			GameFixture.TapWhenShown("UIFusionMaterialSelect/FusionButton");
			Assert.True(GameFixture.RunUntil(() => p.FindSamurai(material.Serial) == null, 10), "the material stays on the server");
			Assert.True(sam.Exp > exp);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Loaded[GameFixture.Loaded.Count - 2] == "CommonDemoMain" && Shown("UIFusionMaterialSelect/FusionButton"), 30));
			Assert.Equal((int)sam.Exp, cGameManager.GetInstance().ParamManager.Player.findSamurai(sam.Serial).Exp);
		}

		// Evolution from the samurai detail: at its level limit (2) samurai 1 becomes its next form, samurai 2, on the server;
		// the demo returns to the detail, which the player leaves for home.
		[Fact]
		public void TheSamuraiDetailEvolvesASamuraiAtItsLevelLimit()
		{
			GameFixture.Home();
			global::GameServer.Player p = global::GameServer.Player.Current;
			foreach (global::GameServer.Samurai s in p.SamuraiList) s.Level = 2;
			Resync();
			OpenSamuraiDetail();
			GameFixture.Tap("UIUnitGrowthDetailAccessory/BtnEvolution");
			GameFixture.TapWhenShown("UIEvolutionConfirmDlg/YesButton");
			Assert.True(GameFixture.RunUntil(() => p.SamuraiList.Exists(s => s.ID == 2), 10), "not evolved on the server");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Loaded[GameFixture.Loaded.Count - 2] == "CommonDemoMain" && Shown("UIUnitGrowthDetailAccessory/BtnEvolution"), 30));
			Assert.Contains(cGameManager.GetInstance().ParamManager.Player.SamuraiList, s => s.Data.ID == (eSamurai)2);
			// Home as a player leaves: back to the list, and the global menu's home button there.
			GameFixture.RunUntil(() => false, 2);
			GameFixture.Tap("UIUnitGrowthDetailBase/BtReturn");
			Assert.True(GameFixture.RunUntil(() => Shown("UIUnitList/ReturnButton"), 10), "not back in the list");
			GameFixture.TapWhenShown("UIUnitGrowthDetailBase/BtMenu");
			GameFixture.TapWhenShown("UIGenericMenu/Btn_Home");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 10), "scene " + GameFixture.Scene);
			// Back to samurai 1 for the tests after (the list shows it first; the title's tutorial looks for it).
			p.SamuraiList.Find(s => s.ID == 2).ID = 1;
			GameFixture.Home();
			Resync();
		}

		// A slot of the samurai detail: its piece of equipment made in the craft dialog, then equipped, on both sides alike.
		[Fact]
		public void TheSamuraiDetailMakesAPieceOfEquipmentAndEquipsIt()
		{
			OpenSamuraiDetail();
			global::GameServer.Player p = global::GameServer.Player.Current;
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			long money = p.Money, clientMoney = player.Money;
			GameFixture.Tap("UIUnitGrowthDetailAccessory/AccessorySlot/0/Button");
			GameFixture.TapWhenShown("UIUnitCraftTreeDlg/ExecButton");
			Assert.True(GameFixture.RunUntil(() => player.Money < clientMoney, 10), "not made");
			Assert.Equal(money - p.Money, clientMoney - player.Money);
			GameFixture.RunUntil(() => false, 1);	// the making's effect
			GameFixture.Tap("UIUnitCraftTreeDlg/BtnAdd");
			Assert.True(GameFixture.RunUntil(() => p.SamuraiList.Exists(s => s.Equip[0]), 10), "not equipped on the server");
			GameFixture.RunUntil(() => false, 1);
			global::GameServer.Item held = p.Items.Find(i => i.Category == 6);
			Assert.Equal(held != null ? (int)held.Count : 0, player.ItemList.find(eItemCategory.Equip, 1)?.Count ?? 0);
		}

		// Grade-up from the samurai detail: with one piece of equipment held, the empty slots equipped at once (the held
		// piece used, the rest made), then the grade-up.
		[Fact]
		public void TheSamuraiDetailGradesUpASamuraiWithAllItsEquipment()
		{
			GameFixture.Home();
			global::GameServer.Player p = global::GameServer.Player.Current;
			p.Give(new global::GameServer.Item(6, 1, 1));
			Resync();
			OpenSamuraiDetail();
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			long money = p.Money, clientMoney = player.Money;
			GameFixture.Tap("UIUnitGrowthDetailAccessory/EquipAll");
			GameFixture.TapWhenShown("UIUnitEquipAllConfirmDialog/EquipAllButton");
			Assert.True(GameFixture.RunUntil(() => p.SamuraiList.Exists(s => s.Equip[5]), 10), "not equipped on the server");
			GameFixture.RunUntil(() => false, 1);
			GameFixture.Tap("UIUnitGrowthDetailAccessory/BtnGradeUp");
			GameFixture.TapWhenShown("YesNoDialog/YesButton");
			Assert.True(GameFixture.RunUntil(() => p.SamuraiList.Exists(s => s.EquipComp == 1), 10), "not graded up on the server");
			uint serial = p.SamuraiList.Find(s => s.EquipComp == 1).Serial;
			Assert.True(GameFixture.RunUntil(() => cGameManager.GetInstance().ParamManager.Player.findSamurai(serial).EquipCompCount == 1, 10));
			// The making of the equipment and the grade-up cost the same on both sides; the held piece is used up on both.
			Assert.Equal(money - p.Money, clientMoney - player.Money);
			Assert.Null(player.ItemList.find(eItemCategory.Equip, 1));
			Assert.DoesNotContain(p.Items, i => i.Category == 6);
		}

		[Fact]
		public void APartySlotDoesNotTakeTheSamuraiOfAnotherSlot()
		{
			Open("HomePartyOrganization");
			uint[] deck = global::GameServer.Player.Current.Decks[0];
			uint leader = deck[0];
			GameFixture.RunUntil(() => false, 2);
			GameFixture.TapWhenShown("UIPartyOrganization/Btn_Samurai02");
			string thumb = "UIPartyOrganizationDialog/ItemGridParent1/VGrid/SamuraiThumb(Clone)";
			Assert.True(GameFixture.RunUntil(() => Shown(thumb), 10));
			GameFixture.RunUntil(() => false, 2);
			GameFixture.Tap(thumb);
			GameFixture.RunUntil(() => false, 2);
			Assert.True(Shown(thumb), "the dialog stays open");
			Assert.Equal(new uint[] { leader, 0, 0, 0 }, deck);
		}

		// An all-members edit taken with Ok, then one slot opened and left by the global menu's home: the party keeps its
		// leader (the all-members backup, emptied after the Ok, is not put back). The server keeps it either way: an empty
		// party is not sent (cGameServer.setDeck).
		[Fact]
		public void ASlotLeftForHomeAfterAnAllMembersEditKeepsThePartysLeader()
		{
			Open("HomePartyOrganization");
			uint leader = global::GameServer.Player.Current.Decks[0][0];
			GameFixture.RunUntil(() => false, 2);
			GameFixture.TapWhenShown("UIPartyOrganization/Btn_BatchSelect");
			GameFixture.TapWhenShown("UIPartyOrganizationDialog/Btn_Ok");
			GameFixture.TapWhenShown("UIPartyOrganization/Btn_Samurai02");
			GameFixture.TapWhenShown("UIPartyOrganization/Btn_Menu");
			GameFixture.TapWhenShown("UIGenericMenu/Btn_Home");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 10), "scene " + GameFixture.Scene);
			Assert.Equal(leader, cGameManager.GetInstance().ParamManager.Player.getDeck(0).getSamurai(0)?.Serial ?? 0);
		}

		[Fact]
		public void TheWeaponListListsTheSamuraiWeaponsButNotTheKunoichiOnes()
		{
			Open("HomeWeaponList");
			int samuraiWeapons = global::GameServer.Player.Current.WeaponList.FindAll(w => w.ID < global::GameServer.Player.KunoichiWeaponId).Count;
			Assert.Equal(samuraiWeapons, cGameManager.GetInstance().ParamManager.Player.WeaponList.Count);
			Assert.True(Shown("UIWeaponList/SortButton"));
		}

		static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

		[Fact]
		public void AWeaponSoldFromTheListLeavesThePlayerForMoney()
		{
			GameFixture.Home();
			global::GameServer.Player p = global::GameServer.Player.Current;
			global::GameServer.Weapon w = p.AddWeapon(2);
			Resync();
			Open("HomeWeaponList");
			GameFixture.RunUntil(() => false, 2);
			GameFixture.Tap("UIWeaponList/SellButton");
			GameFixture.RunUntil(() => false, 2);
			long money = p.Money;
			GameObject thumb = null;
			foreach (Samurai.UI.cMbUIControlButton b in UnityEngine.Object.FindObjectsOfType<Samurai.UI.cMbUIControlButton>())
				if (b.gameObject.activeInHierarchy && Path(b.transform).EndsWith("UIWeaponList/Grid/ItemThumb(Clone)")) thumb = b.gameObject;
			UICamera.Tap(thumb);
			GameFixture.RunUntil(() => false, 2);
			GameFixture.Tap("UIWeaponList/OKButton");
			GameFixture.TapWhenShown("UIWeaponListSellDialog/YesButton");
			Assert.True(GameFixture.RunUntil(() => p.FindWeapon(w.Serial) == null, 10), "sold on the server");
			Assert.True(p.Money > money);
			GameFixture.TapWhenShown("CommonDialog/OKButton");
			Assert.Single(cGameManager.GetInstance().ParamManager.Player.WeaponList);
		}

		// Strengthening at the smith: the base weapon (the equipped one, listed first), then another weapon as material.
		[Fact]
		public void TheSmithStrengthensAWeaponWithAnother()
		{
			GameFixture.Home();
			global::GameServer.Player p = global::GameServer.Player.Current;
			global::GameServer.Weapon material = p.AddWeapon(2);
			Resync();
			Open("HomeSmith");
			GameFixture.TapWhenShown("UIFacilitySmithTop/CompositeButton");
			GameFixture.TapWhenShown("UIFacilitySmithBaseWeaponList/Grid/ItemThumb(Clone)");
			GameFixture.TapWhenShown("UIFacilitySmithMaterialWeaponList/Grid/ItemThumb(Clone)");
			GameFixture.TapWhenShown("UIFacilitySmithMaterialWeaponList/DecideButton");
			long money = p.Money;
			GameFixture.TapWhenShown("UIFacilitySmithStreDialog/YesButton");
			Assert.True(GameFixture.RunUntil(() => p.FindWeapon(material.Serial) == null, 10), "the material stays on the server");
			Assert.Equal(money - 100, p.Money);
			Assert.True(GameFixture.RunUntil(() => cGameManager.GetInstance().ParamManager.Player.WeaponList.Find(w => w.Serial == material.Serial) == null, 10));
		}

		// The smith's weapon info popup (a finger held on the base weapon), opened and closed: the atlases it loaded are let go.
		[Fact]
		public void TheSmithsWeaponInfoPopupLetsGoOfItsAtlasesWhenClosed()
		{
			Open("HomeSmith");
			GameFixture.TapWhenShown("UIFacilitySmithTop/CompositeButton");
			Assert.True(GameFixture.RunUntil(() => Shown("UIFacilitySmithBaseWeaponList/Grid/ItemThumb(Clone)"), 10));
			GameFixture.RunUntil(() => false, 2);
			int refs = cResourceManager.GetInstance().UIAtlasList.Sum(a => a.ReferenceCount);
			GameObject thumb = GameObject.Find("UIFacilitySmithBaseWeaponList/Grid/ItemThumb(Clone)");
			UICamera.Press(thumb, true);
			Assert.True(GameFixture.RunUntil(() => Shown("UIItemInfoPopup/CloseBtn"), 10), "no weapon info");
			UICamera.Press(thumb, false);
			GameFixture.RunUntil(() => false, 1);
			GameFixture.TapWhenShown("UIItemInfoPopup/CloseBtn");
			Assert.True(GameFixture.RunUntil(() => !Shown("UIItemInfoPopup/CloseBtn"), 10), "the weapon info stays");
			GameFixture.RunUntil(() => false, 2);
			Assert.Equal(refs, cResourceManager.GetInstance().UIAtlasList.Sum(a => a.ReferenceCount));
		}

		// Evolution at the smith: the samurai's sword at its highest level (2) and the progress item that a new player holds
		// become the sword it evolves into.
		[Fact]
		public void TheSmithEvolvesAWeaponAtItsHighestLevel()
		{
			GameFixture.Home();
			global::GameServer.Player p = global::GameServer.Player.Current;
			global::GameServer.Weapon w = p.WeaponList[0];	// the samurai's sword, listed first
			w.Level = 2;
			Resync();
			Open("HomeSmith");
			GameFixture.TapWhenShown("UIFacilitySmithTop/EvolButton");
			GameFixture.TapWhenShown("UIFacilitySmithBaseWeaponList/Grid/ItemThumb(Clone)");
			GameFixture.TapWhenShown("UIFacilitySmithEvolMaterials/ExecButton");
			GameFixture.TapWhenShown("UIFacilitySmithEvolDialog/YesButton");
			Assert.True(GameFixture.RunUntil(() => w.ID == 11, 10), "not evolved on the server");
			Assert.DoesNotContain(p.Items, i => i.Category == 3);
			Assert.True(GameFixture.RunUntil(() => cGameManager.GetInstance().ParamManager.Player.WeaponList.Exists(x => x.Serial == w.Serial && (int)x.ID == 11), 10));
		}

		[Fact]
		public void TheSmithInvestmentPaysTheRestOfTheLevelAndRaisesIt()
		{
			Open("HomeSmith");
			global::GameServer.Player p = global::GameServer.Player.Current;
			var smith = cGameManager.GetInstance().ParamManager.Smith;
			int level = smith.Level;
			int rest = smith.getNextLevelAmount();
			long money = p.Money;
			Assert.True(rest > 0);
			GameFixture.TapWhenShown("UIFacilitySmithTop/InvestButton");
			GameFixture.TapWhenShown("UITownInvestDlg/YesButton");
			Assert.True(GameFixture.RunUntil(() => smith.Level == level + 1, 10), "level " + smith.Level);
			Assert.Equal(money - rest, p.Money);
			Assert.Equal(level + 1, p.FacilityLevel[(int)eFacility.Smith]);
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

		// The carry items' tab (after the empty materials' tab cleared the thumb): the item's detail opens and sells one.
		[Fact]
		public void TheInventorySellsACarryItemFromItsDetail()
		{
			Open("HomeInventry");
			global::GameServer.Player p = global::GameServer.Player.Current;
			global::GameServer.Item item = p.Items.Find(i => i.Category == 5 && i.ID == 1);
			uint count = item.Count;
			long money = p.Money;
			GameFixture.TapWhenShown("UIInventry/Filter2");
			GameFixture.TapWhenShown("UIInventry/Grid/ItemThumb(Clone)");
			long price = 0;
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIItemSell/Price") != null
				&& long.TryParse(GameObject.Find("UIItemSell/Price").GetComponent<UILabel>().text, out price) && price > 0, 10), "no price");
			GameFixture.TapWhenShown("UIItemSell/SellButton");
			Assert.True(GameFixture.RunUntil(() => item.Count == count - 1, 10), "not sold on the server");
			// The server pays the price that the dialog shows.
			Assert.Equal(money + price, p.Money);
			Assert.True(GameFixture.RunUntil(() => cGameManager.GetInstance().ParamManager.Player.Money == p.Money, 10), "the client's money isn't the server's");
		}

		// The global menu opened from a screen: its home button, tapped, takes the screen home (the scene it names is read
		// while the menu hides).
		[Fact]
		public void TheInventoryLeavesByTheGlobalMenusHomeButton()
		{
			Open("HomeInventry");
			GameFixture.TapWhenShown("UIInventry/Menu");
			GameFixture.TapWhenShown("UIGenericMenu/Btn_Home");
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain", 10), "scene " + GameFixture.Scene);
		}

		static cSamurai NewSamurai()
		{
			GameFixture.Home();
			return new cSamurai(cGameManager.GetInstance().ParamManager.getSamuraiData((eSamurai)1));
		}

		// The sell price: each sub-formula (level, growth, equipment, luck) is evaluated with its value put in, then the
		// price formula sums them with the rarity factor (masterdata: Level*10, GrowCount*10, CompCount*10, Luck).
		[Theory]
		[InlineData(1, 0, 0)]
		[InlineData(3, 0, 0)]
		[InlineData(2, 7, 0)]
		[InlineData(1, 0, 2)]
		public void TheSellPriceAddsLevelGrowthLuckAndRarity(int level, int luck, int parts)
		{
			cSamurai sam = NewSamurai();
			sam.Level = level;
			sam.SamuraiLuck = luck;
			sam.SamuraiPartsLevel = parts;
			int rarity = cGameManager.GetInstance().ParamManager.ConstantsSamuraiSell.RareFactor[(int)sam.Rare];
			Assert.Equal(sam.Level * 10 + sam.SamuraiPartsLevel * 10 + sam.SamuraiLuck + rarity, sam.SellPrice);
		}

		// The weapon sort: equipped weapons first in every mode, then the mode's key (higher first), then the
		// lower serial for weapons that look the same.
		[Theory]
		[InlineData(eWeaponSort.Level, new uint[] { 4, 2, 3, 1 })]
		[InlineData(eWeaponSort.Serial, new uint[] { 4, 1, 2, 3 })]
		public void TheWeaponSortPutsEquippedFirstThenTheKeyThenTheSerial(eWeaponSort sort, uint[] order)
		{
			GameFixture.Home();
			var list = new System.Collections.Generic.List<cWeapon>();
			int[] levels = { 3, 5, 5, 1 };
			for (uint i = 1; i <= 4; i++) list.Add(new cWeapon((eWeapon)1, i) { Level = levels[i - 1] });
			list[3].Equip = true;
			cWeaponSortComparer comparer = new cWeaponSortComparer();
			eWeaponSort was = comparer.SortType;
			comparer.SortType = sort;
			list.Sort(comparer);
			comparer.SortType = was;
			Assert.Equal(order, list.ConvertAll(w => w.Serial).ToArray());
		}
	}
}
