// Stands in for the game server's shops and rewards: shop (gem and money shops, slot extension, gem exchange, the
// in-app purchase list), market, medal store, gacha, casino, present box and missions. Prices are paid from the
// in-memory player and the goods are given to it. In-app purchases are the store's: nothing here sells gems for money.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public static class ShopApi
	{
		/// <summary> Gems for 10 more samurai or weapon slots (Constants: gem for a slot). </summary>
		const long SlotGem = 10;
		const int SlotStep = 10;
		/// <summary> Money for one free gem (Constants MoneyExchangeRate). </summary>
		const long MoneyExchangeRate = 100;
		/// <summary> The share of an item's price that selling it brings, in percent (Constants: item SaleRate). </summary>
		const long SaleRate = 50;
		/// <summary> The prices of the salable items (Param/Item: carry item 1, equipment 1; no material has a price). </summary>
		static readonly Dictionary<(int, uint), long> s_ItemPrice = new Dictionary<(int, uint), long> {
			{ (5, 1), 100 }, { (6, 1), 100 },
		};
		/// <summary> Gems for a new market stock. </summary>
		const long MarketUpdateGem = 5;
		/// <summary> Gacha 1 (Param/GachaOperation): gems for one draw, for ten. </summary>
		const uint GachaSingleGem = 5, GachaSerialGem = 45, GachaSerialCount = 10;
		/// <summary> Money for one casino play. </summary>
		const long CasinoCost = 100;

		static readonly Random s_Random = new Random();
		/// <summary> Market stock by market id (eFacility Market 6, Store 7). </summary>
		static readonly Dictionary<int, List<Stock>> s_Stock = new Dictionary<int, List<Stock>>();
		static readonly Dictionary<int, int> s_StockUpdates = new Dictionary<int, int>();
		/// <summary> The medal store's goods. </summary>
		static readonly List<MedalGoods> s_Medal = new List<MedalGoods> {
			new MedalGoods { ID = 1, Item = new Item(Cat.Weapon, 5, 1), Count = 5, Price = 10 },
			new MedalGoods { ID = 2, Item = new Item(Cat.MultiContinue, 1, 1), Count = 10, Price = 5 },
		};

		class Stock
		{
			public Item Item;
			public int Currency;
			public uint Price;
			public bool Soldout;

			public J ToJson(int slot)
			{
				return new J {
					{ "Category", Item.Category }, { "ID", Item.ID }, { "Count", Item.Count }, { "Currency", Currency },
					{ "Price", Price }, { "Soldout", Soldout }, { "Slot", slot },
				};
			}
		}

		class MedalGoods
		{
			public uint ID;
			public Item Item;
			public int Count;
			public int Price;

			public J ToJson()
			{
				return new J {
					{ "ID", ID }, { "ItemCategory", Item.Category }, { "ItemID", Item.ID }, { "ItemCount", Item.Count },
					{ "Count", Count }, { "Price", Price }, { "EndAt", Program.Time(DateTimeOffset.Now.AddDays(30)) },
					{ "DetailItems", new object[0] }, { "Currency", 3 },
				};
			}
		}

		public static void Register()
		{
			var r = Program.Routes;
			r["api/v1/shop/purchaseparam"] = ShopPurchaseParam;
			r["api/v1/shop/gemparam"] = ShopGemParam;
			r["api/v1/shop/gembuy"] = ShopGemBuy;
			r["api/v1/shop/moneyparam"] = ShopMoneyParam;
			r["api/v1/shop/moneybuy"] = ShopMoneyBuy;
			r["api/v1/shop/exchange"] = ShopExchange;
			r["api/v1/shop/extend"] = ShopExtend;

			r["api/v1/market/stock"] = ItemStockGet;
			r["api/v1/market/update"] = ItemStockUpdate;
			r["api/v1/market/buy"] = ItemStockBuy;
			r["api/v1/market/sell"] = ItemStockSell;

			r["api/v1/medalstore/list"] = c => new Ok { { "ShopList", new[] { new J {
				{ "ShopID", 1 }, { "BannerName", "" }, { "EndAt", Program.Time(DateTimeOffset.Now.AddDays(30)) } } } } };
			r["api/v1/medalstore/items"] = c => new Ok { { "ItemList", s_Medal.Select(g => g.ToJson()).ToList() } };
			r["api/v1/medalstore/buy"] = FacilityShopItemBuy;

			r["api/v1/gacha/param"] = GachaParam;
			r["api/v1/gacha/play"] = GachaPlay;

			r["api/v1/casino/param"] = CasinoSlotParamGet;
			r["api/v1/casino/play"] = CasinoSlotPlay;

			r["api/v1/present/list"] = c => new Ok { { "present", c.P.Presents.Select(p => p.ToJson()).ToList() } };
			r["api/v1/present/get"] = PresentGet;

			r["api/v1/mission/list"] = c => new Ok { { "MissionList", Missions(c.P) } };
			r["api/v1/mission/reward"] = MissionReward;
			r["api/v1/mission/send"] = c => new Ok();
		}

		// Param/Mission row 1: strengthen a weapon once (eMissionCategory.Game, eMissionType.WeaponCompose), 1000 money.
		const uint ComposeMission = 1;
		const uint ComposeMissionMoney = 1000;

		static object[] Missions(Player p)
		{
			return new object[] { new J {
				{ "ID", ComposeMission }, { "Category", 1 }, { "Count", Math.Min(p.WeaponComposites, 1) },
				{ "Clear", p.WeaponComposites >= 1 }, { "Acquisition", p.MissionRewards.Contains(ComposeMission) } } };
		}

		static object MissionReward(Call c)
		{
			Player p = c.P;
			uint id = c.In.UInt("id");
			Player.Require(id == ComposeMission && p.WeaponComposites >= 1 && p.MissionRewards.Add(id), "cleared missions");
			List<Item> told = p.Give(new Item(Cat.Money, 0, ComposeMissionMoney));
			return new Ok {
				{ "rewardItems", told.Select(i => i.ToJson()).ToList() }, { "Ap", p.Ap }, { "ApAt", Program.Time(p.ApAt) },
				{ "MissionList", Missions(p) }, { "PresentCount", 0 },	// given at once: none sent to the present box
			};
		}

		static J ShopItem(uint id, int category, uint itemId, uint unit, int price)
		{
			return new J { { "ID", id }, { "ItemCategory", category }, { "ItemID", itemId }, { "Unit", unit }, { "Count", -1 }, { "Price", price } };
		}

		// ---- shop ----

		static object ShopPurchaseParam(Call c)
		{
			// ePurchaseShopItem None (Param/Management PurchaseShop "gem001"): 100 gems. Paying is the store's.
			return new Ok { { "ItemList", new[] { new J {
				{ "ID", 0 }, { "Category", Cat.Gem }, { "Number", 100 }, { "Addition", 0 }, { "Price", 120 }, { "Bonus", 0 } } } } };
		}

		static object ShopGemParam(Call c)
		{
			// eGemShopItem SamuraiSlot, WeaponSlot
			return new Ok { { "ItemList", new[] {
				ShopItem(0, Cat.Samurai, 0, SlotStep, (int)SlotGem), ShopItem(1, Cat.Weapon, 0, SlotStep, (int)SlotGem) } } };
		}

		static object ShopGemBuy(Call c)
		{
			Player p = c.P;
			switch (c.In.UInt("ID"))
			{
				case 0:
					Player.Require(p.PayGem(SlotGem), "gems");
					p.SamuraiSlots += SlotStep;
					break;
				case 1:
					Player.Require(p.PayGem(SlotGem), "gems");
					p.WeaponSlots += SlotStep;
					break;
				default:
					throw new HttpError(404, "no gem shop item " + c.In.UInt("ID"));
			}
			return new Ok();
		}

		static object ShopMoneyParam(Call c)
		{
			// eMoneyShopItem None: one multi-play continue item.
			return new Ok { { "ItemList", new[] { ShopItem(0, Cat.MultiContinue, 1, 1, 1000) } } };
		}

		static object ShopMoneyBuy(Call c)
		{
			Player p = c.P;
			if (c.In.UInt("ID") != 0) throw new HttpError(404, "no money shop item " + c.In.UInt("ID"));
			Player.Require(p.PayMoney(1000), "money");
			p.Give(new Item(Cat.MultiContinue, 1, 1));
			return new Ok { { "kunoichi", new uint[0] }, { "money", p.Money } };
		}

		static object ShopExchange(Call c)
		{
			Player p = c.P;
			if (p.GemFree < 1) throw new HttpError(400, "not enough free gems");
			p.GemFree -= 1;
			p.Money += MoneyExchangeRate;
			return new Ok { { "GemFree", p.GemFree }, { "money", p.Money } };
		}

		static object ShopExtend(Call c)
		{
			Player p = c.P;
			Player.Require(p.PayGem(SlotGem), "gems");
			int slots;
			if (c.In.Int("Category") == Cat.Weapon) slots = p.WeaponSlots += SlotStep;
			else slots = p.SamuraiSlots += SlotStep;
			return new Ok { { "Slots", slots } };
		}

		// ---- market ----

		static List<Stock> NewStock()
		{
			return new List<Stock> {
				new Stock { Item = new Item(Cat.Weapon, (uint)s_Random.Next(1, 7), 1), Currency = 1, Price = 500 },
				new Stock { Item = new Item(Cat.Weapon, (uint)s_Random.Next(1, 7), 1), Currency = 1, Price = 800 },
				new Stock { Item = new Item(Cat.MultiContinue, 1, 1), Currency = 2, Price = 5 },
				new Stock { Item = new Item(Cat.Samurai, Player.SamuraiId, 1), Currency = 3, Price = 20 },
			};
		}

		static List<Stock> StockOf(int id)
		{
			List<Stock> stock;
			if (s_Stock.TryGetValue(id, out stock) == false) s_Stock[id] = stock = NewStock();
			return stock;
		}

		static J StockUpdate(int id)
		{
			int n;
			s_StockUpdates.TryGetValue(id, out n);
			return new J { { "UpdateCount", n }, { "Cost", MarketUpdateGem }, { "Currency", 2 } };
		}

		static object ItemStockGet(Call c)
		{
			int id = c.In.Int("id");
			return new Ok {
				{ "item", StockOf(id).Select((s, i) => s.ToJson(i)).ToList() },
				{ "time", Program.Time(DateTimeOffset.Now.Date.AddDays(1)) }, { "param", StockUpdate(id) },
			};
		}

		static object ItemStockUpdate(Call c)
		{
			Player p = c.P;
			int id = c.In.Int("id");
			Player.Require(p.PayGem(MarketUpdateGem), "gems");
			s_Stock[id] = NewStock();
			int n;
			s_StockUpdates.TryGetValue(id, out n);
			s_StockUpdates[id] = n + 1;
			return new Ok {
				{ "param", StockUpdate(id) }, { "gem", p.GemPaid }, { "gem_free", p.GemFree },
				{ "item", s_Stock[id].Select((s, i) => s.ToJson(i)).ToList() },
			};
		}

		static object ItemStockBuy(Call c)
		{
			Player p = c.P;
			List<Stock> stock = StockOf(c.In.Int("id"));
			int slot = c.In.Int("slot");
			if (slot < 0 || slot >= stock.Count || stock[slot].Soldout) throw new HttpError(400, "slot " + slot + " is sold out");
			Stock s = stock[slot];
			Player.Require(p.Pay(s.Currency, s.Price), "money");
			List<Item> got = p.Give(s.Item);
			s.Soldout = true;
			return new Ok {
				{ "Items", got.Select(x => x.ToJson()).ToList() }, { "kunoichi", new uint[0] }, { "money", p.Money },
				{ "gem", p.GemPaid }, { "gem_free", p.GemFree },
			};
		}

		static object ItemStockSell(Call c)
		{
			Player p = c.P;
			foreach (Fields f in c.In.Objs("item"))
			{
				Item it = Item.From(f);
				long price;
				s_ItemPrice.TryGetValue((it.Category, it.ID), out price);
				// As the client's cItem.SellPrice: the rate's share of the price, rounded up.
				if (p.Take(it)) p.Money += (SaleRate * price + 99) / 100 * it.Count;
			}
			return new Ok { { "kunoichi", new uint[0] }, { "money", p.Money } };
		}

		// ---- medal store ----

		static object FacilityShopItemBuy(Call c)
		{
			Player p = c.P;
			uint id = c.In.Obj("item").UInt("ID");
			int count = Math.Max(1, c.In.Int("count"));
			MedalGoods g = s_Medal.FirstOrDefault(x => x.ID == id);
			if (g == null) throw new HttpError(404, "no medal store item " + id);
			if (g.Count < count) throw new HttpError(400, "only " + g.Count + " left");
			Player.Require(p.Pay(3, (long)g.Price * count), "medals");
			g.Count -= count;
			List<Item> got = p.Give(new Item(g.Item.Category, g.Item.ID, g.Item.Count * (uint)count));
			return new Ok {
				{ "Items", got.Select(x => x.ToJson()).ToList() }, { "Kunoichi", new uint[0] }, { "Money", p.Money }, { "Gem", p.GemPaid },
				{ "Gem_free", p.GemFree }, { "Medal", p.Medal }, { "ItemList", s_Medal.Select(x => x.ToJson()).ToList() },
				{ "PresentCount", p.Presents.Count },
			};
		}

		// ---- gacha ----

		static object GachaParam(Call c)
		{
			// Param/GachaOperation GachaList: gacha 1, paid in gems.
			return new Ok { { "Param", new[] { new J {
				{ "Id", 1 }, { "Bet", "Gem" }, { "Ticket", "None" }, { "SingleBetNum", GachaSingleGem }, { "SingleGetNum", 1 },
				{ "SerialBetNum", GachaSerialGem }, { "SerialGetNum", GachaSerialCount }, { "StepNum", 0 }, { "MaxStepNum", 0 },
				{ "DetailList", new object[0] },
			} } } };
		}

		static object GachaPlay(Call c)
		{
			Player p = c.P;
			if (c.In.UInt("Id") != 1) throw new HttpError(404, "no gacha " + c.In.UInt("Id"));
			bool serial = c.In.Bool("IsSerial");
			uint count = Math.Max(1u, c.In.UInt("Count"));
			Player.Require(p.PayGem((serial ? GachaSerialGem : GachaSingleGem) * count), "gems");

			List<J> items = new List<J>(), samurais = new List<J>(), weapons = new List<J>();
			uint draws = (serial ? GachaSerialCount : 1) * count;
			for (uint i = 0; i < draws; i++)
			{
				// Half the draws give the samurai, half one of the samurai weapons (eWeapon 1..6). The result's Count is
				// the new unit's serial: the result dialog finds the unit by it (player.findSamurai/findWeapon).
				if (s_Random.Next(2) == 0)
				{
					Samurai s = p.AddSamurai(Player.SamuraiId);
					samurais.Add(s.ToJson());
					items.Add(new Item(Cat.Samurai, s.ID, s.Serial).ToJson());
				}
				else
				{
					Weapon w = p.AddWeapon((uint)s_Random.Next(1, 7));
					weapons.Add(w.ToJson());
					items.Add(new Item(Cat.Weapon, w.ID, w.Serial).ToJson());
				}
			}
			return new Ok {
				{ "Items", items }, { "AddItems", new object[0] }, { "SetItems", new object[0] }, { "samurais", samurais }, { "weapons", weapons },
			};
		}

		// ---- casino ----

		// The client takes a prize into its item box only (cGameServer.playCasinoSlot): carry items 1 (eItemCategory.Mobile 5) and weapon progress items 1 (3).
		static readonly Item[] s_Drum = { new Item(5, 1, 1), new Item(3, 1, 1), new Item(5, 1, 2) };

		static object CasinoSlotParamGet(Call c)
		{
			J param = new J { { "DrumCount", 3 }, { "DrumUpCount", 0 }, { "PlayCost", CasinoCost } };
			for (int i = 1; i <= 7; i++)
			{
				param["Drum" + i] = i <= 3 ? s_Drum.Select(x => x.ToJson()).ToList() : new List<J>();
				param["Up" + i] = i <= 3 ? new bool[s_Drum.Length] : new bool[0];
			}
			return new Ok { { "param", param } };
		}

		static object CasinoSlotPlay(Call c)
		{
			Player p = c.P;
			Player.Require(p.PayMoney(CasinoCost), "money");
			// One play in three wins a prize of the drums.
			J item = Item.None;
			if (p.CasinoPlays++ % 3 == 0)
			{
				item = p.Give(s_Drum[s_Random.Next(s_Drum.Length)])[0].ToJson();
			}
			return new Ok { { "item", item } };
		}

		// ---- presents ----

		static object PresentGet(Call c)
		{
			Player p = c.P;
			List<J> got = new List<J>();
			foreach (string rid in c.In.Strs("Rid"))
			{
				Present present = p.Presents.FirstOrDefault(x => x.Rid == rid);
				if (present == null) continue;
				p.Presents.Remove(present);
				got.AddRange(p.Give(present.Item).Select(x => x.ToJson()));
			}
			return new Ok {
				{ "present", got }, { "GemFree", p.GemFree }, { "GemPaid", p.GemPaid }, { "money", p.Money },
				{ "Ap", p.Ap }, { "ApAt", Program.Time(DateTimeOffset.Now) },
			};
		}
	}
}
