using System;
using System.Collections;
using Samurai.App;
using Samurai.App.Common;
using UnityEngine;
using Xunit;
using Server = global::GameServer.Player;

namespace Samurai.Tests
{
	/// <summary>
	/// Shops and facilities as a player uses them: premium shop, general store, black market, medal store,
	/// casino, pharmacy and training dojo. The casino and the pharmacy are reached through the home's debug button
	/// and the debug menu, the dojo through the home's banner; the others are entered the way the menus enter a scene
	/// (cSceneManager.NextScene) as the title's download screen leaves for home.
	/// </summary>
	[Collection("game")]
	public class ShopTests
	{
		[Fact]
		public void PremiumShopExtendsTheSamuraiSlotsForGems()
		{
			Enter("HomeMyPageStore");
			Server p = Server.Current;
			int slots = p.SamuraiSlots;
			long gems = p.GemFree + p.GemPaid;
			GameFixture.TapWhenShown("UIMyPageStore/Grid/0");
			GameFixture.TapWhenShown("UIMyPageStoreConfirm/BtnYes");
			GameFixture.TapWhenShown("UIMyPageStoreResult/BtnOK");
			Assert.Equal(slots + 10, p.SamuraiSlots);
			Assert.Equal(gems - 10, p.GemFree + p.GemPaid);
			Assert.Equal(p.SamuraiSlots, cGameManager.GetInstance().ParamManager.Player.SamuraiSlotCount);
		}

		[Fact]
		public void PremiumShopInAppPurchaseIsUnpaidAndGrantsNoGems()
		{
			Enter("HomeMyPageStore");
			Server p = Server.Current;
			long free = p.GemFree, paid = p.GemPaid;
			int clientGem = cGameManager.GetInstance().ParamManager.Player.Gem;
			GameFixture.TapWhenShown("UIMyPageStore/GemButton");
			GameFixture.TapWhenShown("UIGemShopItem/Btn");
			GameFixture.TapWhenShown("UIGemShopConfirm/yes");
			// The birthday, typed and confirmed, gives the store the age; after the note the store answers unpaid.
			GameFixture.TapWhenShown("UIGemShopBirth/input");
			Input.InjectText("19900101\n");
			EngineLoop.RunFrames(5);
			GameFixture.Tap("UIGemShopBirth/yes");
			GameFixture.TapWhenShown("UIGemShopBirthConfirm/yes");
			GameFixture.TapWhenShown("UIGemShopNote/ok");
			GameFixture.TapWhenShown("UIGemShopError/ok");
			Assert.Equal(free, p.GemFree);
			Assert.Equal(paid, p.GemPaid);
			Assert.Equal(clientGem, cGameManager.GetInstance().ParamManager.Player.Gem);
		}

		[Fact]
		public void GeneralStoreSellsAStockItemForMoney()
		{
			Enter("HomeStore");
			Server p = Server.Current;
			long money = p.Money;
			GameFixture.TapWhenShown("UIFacilityStore/Grid/0");
			uint weapon = cGameManager.GetInstance().ParamManager.Store.getStock(0).ID;	// slot 0 holds a weapon
			GameFixture.TapWhenShown("UIFacilitySinglePurchaseDialog/BuyButton");
			Assert.True(GameFixture.RunUntil(() => cGameManager.GetInstance().ParamManager.Player.Money == money - 500, 10));
			Assert.Equal(money - 500, p.Money);
			// The shelf's held count is the player's weapons of that ID.
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIFacilityStore/Grid/0/Held").GetComponent<UILabel>().text
				== p.WeaponList.FindAll(w => w.ID == weapon).Count.ToString(), 10), "held " + GameObject.Find("UIFacilityStore/Grid/0/Held").GetComponent<UILabel>().text);
		}

		/// <summary> Each play is paid in money and ends in the prize dialog, whose close offers the next play; one play in three wins an item. </summary>
		[Fact]
		public void CasinoSlotPlayIsPaidInMoney()
		{
			ByDebugMenu("Casino", "HomeCasino");
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			var casino = cGameManager.GetInstance().ParamManager.Casino;
			cItem prize = null;
			for (int play = 0; play < 3 && prize == null; play++)
			{
				long money = player.Money;
				GameFixture.TapWhenShown("UIFacilityCasinoTop/GameButton");
				GameFixture.TapWhenShown("UIFacilityCasinoPrizeDlg/CloseButton");
				Assert.Equal(money - 100, player.Money);
				Assert.Equal(Server.Current.Money, player.Money);
				prize = casino.getPrize();
			}
			Assert.NotNull(prize);
			Assert.Equal(Count(Server.Current, (int)prize.Category, prize.ID), (uint)player.ItemList.find(prize.Category, prize.ID).Count);
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIFacilityCasinoTop/GameButton") != null, 10), "no next play");
		}

		[Fact]
		public void BlackMarketSellsAStockItemForMoney()
		{
			Enter("HomeMarket");
			Server p = Server.Current;
			long money = p.Money;
			GameFixture.TapWhenShown("UIFacilityMarket/Grid/0");
			GameFixture.TapWhenShown("UIFacilitySinglePurchaseDialog/BuyButton");
			Assert.True(GameFixture.RunUntil(() => cGameManager.GetInstance().ParamManager.Player.Money == money - 500, 10));
			Assert.Equal(money - 500, p.Money);
		}

		[Fact]
		public void MedalStoreExchangesMedalsForGoods()
		{
			Enter("HomeMedalStore");
			Server p = Server.Current;
			long medal = p.Medal;
			int weapons = p.WeaponList.Count;
			GameFixture.TapWhenShown("UIFacilityMedalStore/BannerGrid/0");
			GameFixture.RunUntil(() => false, 2);
			GameFixture.TapWhenShown("UIFacilityMedalStore/GoodsGrid/0/Button");
			GameFixture.TapWhenShown("UIFacilityMultiplePurchaseDialog/BuyButton");
			Assert.True(GameFixture.RunUntil(() => p.WeaponList.Count == weapons + 1, 10), "weapons " + p.WeaponList.Count);
			Assert.Equal(medal - 10, p.Medal);
		}

		[Fact]
		public void PharmacyMakesACarryItemForItsCost()
		{
			ByDebugMenu("Pharmacy", "HomePharmacy");
			Server p = Server.Current;
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			int money = player.Money;
			uint had = Count(p, 5, 1);
			GameFixture.TapWhenShown("UIFacilityPharmacyGoods/Button");
			GameFixture.TapWhenShown("YesNoDialog/YesButton");
			GameFixture.TapWhenShown("CommonDialog/OKButton");
			Assert.Equal(money - 100, player.Money);
			Assert.Equal(player.Money, p.Money);
			Assert.Equal(had + 1, Count(p, 5, 1));
			// The phone's back key is the pharmacy's only way out.
			Input.InjectKey(KeyCode.Escape);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeMain"), "scene: " + GameFixture.Scene);
		}

		[Fact]
		public void GeneralStoreRefreshesItsStockForGems()
		{
			Enter("HomeStore");
			Server p = Server.Current;
			long gems = p.GemFree + p.GemPaid;
			GameFixture.TapWhenShown("UIFacilityStore/UpdateButton");
			GameFixture.TapWhenShown("UIMarketUpdateDialog/UpdateButton");
			Assert.True(GameFixture.RunUntil(() => p.GemFree + p.GemPaid == gems - 5, 10), "gems " + (p.GemFree + p.GemPaid));
		}

		[Fact]
		public void CasinoInvestmentPaysTheRestOfTheLevelAndRaisesIt()
		{
			ByDebugMenu("Casino", "HomeCasino");
			Server p = Server.Current;
			var casino = cGameManager.GetInstance().ParamManager.Casino;
			int level = casino.Level;
			int rest = casino.getNextLevelAmount();
			long money = p.Money;
			Assert.True(rest > 0);
			GameFixture.TapWhenShown("UIFacilityCasinoTop/InvestButton");
			GameFixture.TapWhenShown("UITownInvestDlg/YesButton");
			Assert.True(GameFixture.RunUntil(() => casino.Level == level + 1, 10), "level " + casino.Level);
			Assert.Equal(money - rest, p.Money);
			Assert.Equal(p.Money, cGameManager.GetInstance().ParamManager.Player.Money);
		}

		[Fact]
		public void TrainingDojoTakesASpareSamuraiInAndGivesItBackTrained()
		{
			// A samurai outside the party, bought at the store (stock slot 3).
			Enter("HomeStore");
			Server p = Server.Current;
			int samurais = p.SamuraiList.Count;
			GameFixture.TapWhenShown("UIFacilityStore/Grid/3");
			GameFixture.TapWhenShown("UIFacilitySinglePurchaseDialog/BuyButton");
			Assert.True(GameFixture.RunUntil(() => p.SamuraiList.Count == samurais + 1, 10), "samurai " + p.SamuraiList.Count);
			GameFixture.RunUntil(() => false, 2);

			GameFixture.Home();
			GameFixture.TapWhenShown("UIBanner/Grid/0");	// the home's first banner (the server's campaign 1)
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "HomeTraining"), "scene: " + GameFixture.Scene);
			GameFixture.RunUntil(() => false, 2);	// the home's full-screen touch stays up until the dojo's top takes it over
			long money = p.Money;
			GameFixture.TapWhenShown("TouchFullscreen");
			GameFixture.TapWhenShown("YesNoDialog/YesButton");	// the beginner course is empty: choose samurai
			GameFixture.TapWhenShown("YesNoDialog/YesButton");	// the chosen samurai and the cost
			GameFixture.TapWhenShown("CommonDialog/OKButton");
			var trained = p.SamuraiList.Find(s => s.Training == 1);
			Assert.NotNull(trained);
			Assert.Equal(money - 50 * trained.Level, p.Money);
			Assert.Equal(p.Money, cGameManager.GetInstance().ParamManager.Player.Money);

			// The hour passes (the samurai's finish time moves to the past); the next visit to the top returns it.
			var training = cGameManager.GetInstance().ParamManager.Training;
			training.SamuraiList[0].TrainingTime = new cTime(cGameManager.GetInstance().ParamManager.GameServer.Time.Time.AddSeconds(-1).ToString("yyyy-MM-ddTHH:mm:sszzz"));
			uint exp = trained.Exp;
			GameFixture.TapWhenShown("TouchFullscreen");
			while (GameObject.Find("CommonDialog/OKButton") != null || GameObject.Find("YesNoDialog/NoButton") != null)
			{
				GameFixture.Tap(GameObject.Find("CommonDialog/OKButton") != null ? "CommonDialog/OKButton" : "YesNoDialog/NoButton");
				GameFixture.RunUntil(() => false, 1);
				if (trained.Training == 0) break;
			}
			Assert.True(GameFixture.RunUntil(() => trained.Training == 0, 10), "still training");
			Assert.True(trained.Exp > exp);
			GameFixture.TapWhenShown("CommonDialog/OKButton");
			Assert.Empty(training.SamuraiList);
		}

		/// <summary> Short of money, the casino and the pharmacy say so and ask the server nothing. </summary>
		[Fact]
		public void CasinoWithTooLittleMoneyShowsANoticeAndPlaysNothing()
		{
			Server p = Server.Current;
			long money = p.Money;
			p.Money = 50;
			try
			{
				ByDebugMenu("Casino", "HomeCasino");
				GameFixture.TapWhenShown("UIFacilityCasinoTop/GameButton");
				GameFixture.TapWhenShown("CommonDialog/OKButton");
				Assert.Equal(50, p.Money);
			}
			finally { p.Money = money; }
		}

		[Fact]
		public void PharmacyWithTooLittleMoneyShowsTheShortageAndMakesNothing()
		{
			Server p = Server.Current;
			long money = p.Money;
			uint had = Count(p, 5, 1);
			p.Money = 50;
			try
			{
				ByDebugMenu("Pharmacy", "HomePharmacy");
				GameFixture.TapWhenShown("UIFacilityPharmacyGoods/Button");
				GameFixture.TapWhenShown("YesNoDialog/YesButton");
				GameFixture.TapWhenShown("CommonDialog/OKButton");
				Assert.Equal(50, p.Money);
				Assert.Equal(had, Count(p, 5, 1));
				Assert.Equal(50, cGameManager.GetInstance().ParamManager.Player.Money);
			}
			finally { p.Money = money; }
		}

		static uint Count(Server p, int category, uint id)
		{
			foreach (var it in p.Items) if (it.Category == category && it.ID == id) return it.Count;
			return 0;
		}

		/// <summary>
		/// Moves to the shop as the title's download screen leaves for home (cSceneManager.NextScene, as the
		/// home menus call it), with the player's state read first as HomeMain reads it. From anywhere else
		/// the game is first aborted back to the title and signed in again, as a returning player does.
		/// </summary>
		static void Enter(string scene)
		{
			GameFixture.SignUp();
			if (GameFixture.Scene != "TitleDataDownloadMain" && GameFixture.Scene != "TitleMain")
			{
				cGameManager.Abort();
				Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "TitleMain"), "scene: " + GameFixture.Scene);
			}
			while (GameFixture.Scene == "TitleMain")
			{
				if (GameObject.Find("UIMain/StartButton") != null) GameFixture.Tap("UIMain/StartButton");
				GameFixture.RunUntil(() => GameFixture.Scene != "TitleMain", 2);
			}
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == "TitleDataDownloadMain"), "scene: " + GameFixture.Scene);
			bool synced = false;
			cGameManager.StartCoroutine(SyncPlayer(() => synced = true));
			Assert.True(GameFixture.RunUntil(() => synced, 10));
			GameFixture.RunUntil(() => GameObject.Find("UIWebViewHeadline/CloseButton") != null, 5);
			if (GameObject.Find("UIWebViewHeadline/CloseButton") != null) GameFixture.Tap("UIWebViewHeadline/CloseButton");
			Assert.True(GameFixture.RunUntil(() => GameObject.Find("UIDownloadMain/Button") != null, 10));
			GameFixture.RunUntil(() => false, 1);
			UICamera.Tap(GameObject.Find("UIDownloadMain/Button"));
			cSceneManager sm = cSceneManager.GetInstance();
			Assert.True(GameFixture.RunUntil(() => sm.IsReserved, 10), "not leaving " + GameFixture.Scene);
			sm.NextScene(scene);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == scene), "scene: " + GameFixture.Scene);
			GameFixture.RunUntil(() => false, 2);
		}

		/// <summary>
		/// From home, as a player goes to the casino or the pharmacy: the debug button, then the debug menu's button,
		/// with the player's state read first (a test may have changed it on the server).
		/// </summary>
		static void ByDebugMenu(string button, string scene)
		{
			GameFixture.Home();
			bool synced = false;
			cGameManager.StartCoroutine(SyncPlayer(() => synced = true));
			Assert.True(GameFixture.RunUntil(() => synced, 10));
			GameFixture.TapWhenShown("UIMain/DebugButton");
			GameFixture.TapWhenShown("UIDebug/" + button);
			Assert.True(GameFixture.RunUntil(() => GameFixture.Scene == scene), "scene: " + GameFixture.Scene);
			GameFixture.RunUntil(() => false, 2);
		}

		static IEnumerator SyncPlayer(Action end)
		{
			yield return cGameManager.StartCoroutine(cGameManager.GetInstance().ParamManager.GameServer.syncPlayer());
			end();
		}
	}
}
