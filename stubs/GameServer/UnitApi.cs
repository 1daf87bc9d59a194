// Stands in for the game server's unit and growth APIs: samurai, weapon, kunoichi, deck, item, training, book,
// facility and pharmacy. Each changes the in-memory player and answers with the changed records.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public static class UnitApi
	{
		/// <summary> Exp a material gives in a composite. </summary>
		const uint MaterialExp = 100;
		/// <summary> Money a composite costs per material. </summary>
		const long CompositeCost = 100;
		/// <summary> Money a rarity composite (evolution) costs (Constants RarityUpCost). </summary>
		const long RarityUpCost = 100;
		/// <summary> Money a samurai grade-up costs (Constants EquipCompCost). </summary>
		const long EquipCompCost = 100;
		/// <summary> Equipment set 1 (Param/EquipComp, every samurai's and grade's): equipment 1 in all six slots, made for its
		/// price 100 (Param/Item EquipItem row 1; Constants CreateCostExpression "EI_cost"). </summary>
		const uint EquipItemId = 1;
		const long EquipCreateCost = 100;
		/// <summary> Samurai evolution (Param/Samurai): samurai 1 becomes samurai 2 (no materials). </summary>
		const uint EvolveFrom = 1, EvolveTo = 2;
		/// <summary> Money a sold samurai or weapon brings. </summary>
		const long SellPrice = 100;
		/// <summary> Money a kunoichi grade-up costs. </summary>
		const long KunoichiGradeCost = 1000;
		/// <summary> The highest kunoichi grade (Param/KunoichiGrade rows 0..2). </summary>
		const int KunoichiGradeMax = 2;
		/// <summary> Samurai and weapon exp per level (Param/Exp), levels 1..10. </summary>
		static readonly uint[] s_UnitExp = { 0, 100, 300, 600, 1000, 1500, 2100, 2800, 3600, 4500 };
		/// <summary> The level limit of rarity Level1 (Param/Exp): samurai 1 and weapons 1..10, the forms that evolve. </summary>
		const int FirstFormLevelMax = 2;
		/// <summary> Facility amount per level (Param/Facility amount tables). </summary>
		static readonly uint[] s_FacilityAmount = { 1000, 2000, 3000 };
		/// <summary> How long a training takes. </summary>
		static readonly TimeSpan TrainingTime = TimeSpan.FromMinutes(1);
		/// <summary> Weapon evolution (Param/Item): Sword001 becomes weapon 11 for one progress item 1. </summary>
		const uint ProgressFrom = 1, ProgressTo = 11, ProgressItem = 1;
		const int CatWeaponProgress = 3, CatEquip = 6;

		static int s_PharmacyCount;

		public static void Register()
		{
			var r = Program.Routes;
			r["api/v1/samurai/params"] = c => new Ok { { "param", Samurais(c, c.In.UInts("serial")) } };
			r["api/v1/samurai/compo"] = SamuraiComposite;
			r["api/v1/samurai/raritycompo"] = SamuraiRarityComposite;
			r["api/v1/samurai/gradeup"] = SamuraiGradeup;
			r["api/v1/samurai/item"] = SamuraiEquip;
			r["api/v1/samurai/itemall"] = SamuraiEquipAll;
			r["api/v1/samurai/parts"] = SamuraiPartsAdd;
			r["api/v1/samurai/sell"] = SamuraiSell;
			r["api/v1/samurai/team"] = SamuraiTeamChange;
			r["api/v1/samurai/create"] = SamuraiCreate;

			r["api/v1/weapon/params"] = c => new Ok { { "param", Weapons(c, c.In.UInts("serial")) } };
			r["api/v1/weapon/compo"] = WeaponComposite;
			r["api/v1/weapon/equip"] = WeaponEquip;
			r["api/v1/weapon/progress"] = WeaponProgress;
			r["api/v1/weapon/repair"] = WeaponRepair;
			r["api/v1/weapon/sell"] = WeaponSell;
			r["api/v1/weapon/team"] = WeaponTeamChange;

			r["api/v1/kunoichi/params"] = KunoichiParamsGet;
			r["api/v1/kunoichi/gradeup"] = KunoichiGradeup;
			r["api/v1/kunoichi/item"] = KunoichiEquip;
			r["api/v1/kunoichi/itemall"] = KunoichiEquipAll;
			r["api/v1/kunoichi/set"] = KunoichiSet;
			r["api/v1/kunoichi/weapon"] = KunoichiWeaponEquip;

			r["api/v1/deck/set"] = DeckSet;

			r["api/v1/item/use"] = ItemUse;
			r["api/v1/item/mobilelist"] = MobileItemListSet;
			r["api/v1/item/equipcreate"] = EquipItemCreate;

			r["api/v1/training/start"] = TrainingStart;
			r["api/v1/training/end"] = TrainingEnd;

			r["api/v1/book/get"] = BookGet;

			r["api/v1/facility/invest"] = FacilityInvest;

			r["api/v1/pharmacy/count"] = c => new Ok { { "count", s_PharmacyCount } };
			r["api/v1/pharmacy/create"] = MobileItemCreate;
		}

		// ---- helpers ----

		static Samurai GetSamurai(Call c, uint serial)
		{
			Samurai s = c.P.FindSamurai(serial);
			if (s == null) throw new HttpError(404, "no samurai " + serial);
			return s;
		}

		static Weapon GetWeapon(Call c, uint serial)
		{
			Weapon w = c.P.FindWeapon(serial);
			if (w == null) throw new HttpError(404, "no weapon " + serial);
			return w;
		}

		/// <summary> The samurai of the serials (all when none are named). </summary>
		static List<J> Samurais(Call c, uint[] serials)
		{
			return c.P.SamuraiList.Where(s => serials.Length == 0 || serials.Contains(s.Serial)).Select(s => s.ToJson()).ToList();
		}

		static List<J> Weapons(Call c, uint[] serials)
		{
			return c.P.WeaponList.Where(w => serials.Length == 0 || serials.Contains(w.Serial)).Select(w => w.ToJson()).ToList();
		}

		/// <summary> Level for unit exp (Param/Exp), capped at 10 or at the first forms' limit. </summary>
		static int LevelOf(uint exp, bool firstForm)
		{
			int level = 1;
			while (level < (firstForm ? FirstFormLevelMax : s_UnitExp.Length) && exp >= s_UnitExp[level]) level++;
			return level;
		}

		// ---- samurai ----

		static object SamuraiComposite(Call c)
		{
			Player p = c.P;
			Samurai s = GetSamurai(c, c.In.UInt("samurai"));
			uint[] materials = c.In.UInts("material");
			Player.Require(p.PayMoney(CompositeCost * materials.Length), "money");
			foreach (uint serial in materials)
			{
				Samurai m = p.FindSamurai(serial);
				if (m == null || m == s) continue;
				p.RemoveSamurai(m);
				s.Exp += MaterialExp;
			}
			s.Level = LevelOf(s.Exp, s.ID == EvolveFrom);
			return new Ok { { "param", s.ToJson() }, { "kunoichi", new uint[0] }, { "money", p.Money } };
		}

		static object SamuraiRarityComposite(Call c)
		{
			Player p = c.P;
			Samurai s = GetSamurai(c, c.In.UInt("samurai"));
			// Evolution: the samurai becomes its next form and keeps its level.
			Player.Require(s.ID == EvolveFrom && p.PayMoney(RarityUpCost), "a next form or money");
			foreach (uint serial in c.In.UInts("material"))
			{
				Samurai m = p.FindSamurai(serial);
				if (m != null && m != s) p.RemoveSamurai(m);
			}
			s.ID = EvolveTo;
			p.BookSamurai.Add(s.ID);
			return new Ok { { "money", p.Money }, { "param", s.ToJson() } };
		}

		static object SamuraiGradeup(Call c)
		{
			Samurai s = GetSamurai(c, c.In.UInt("samurai"));
			// As the client's canGradeUp and setEquipComp: the six equipped items go into the next grade.
			Player.Require(s.Equip.All(e => e) && c.P.PayMoney(EquipCompCost), "equipment or money");
			s.EquipComp++;
			Array.Clear(s.Equip, 0, s.Equip.Length);
			return new Ok();
		}

		static object SamuraiEquip(Call c)
		{
			Samurai s = GetSamurai(c, c.In.UInt("samurai"));
			int slot = c.In.Int("slot");
			// As the client's setSamuraiEquipItem: the slot's equipment is used up from the item box.
			Player.Require(c.P.Take(new Item(CatEquip, EquipItemId, 1)), "equipment");
			if (slot >= 0 && slot < s.Equip.Length) s.Equip[slot] = true;
			return new Ok { { "param", s.ToJson() } };
		}

		static object SamuraiEquipAll(Call c)
		{
			Samurai s = GetSamurai(c, c.In.UInt("samurai"));
			// As the client's canEquipAll: the empty slots use up the held equipment, and what the item box lacks is made;
			// result_items tells the client the count left.
			Item held = c.P.Items.FirstOrDefault(x => x.Category == CatEquip && x.ID == EquipItemId) ?? new Item(CatEquip, EquipItemId, 0);
			uint empty = (uint)s.Equip.Count(e => e == false), used = Math.Min(empty, held.Count);
			Player.Require(c.P.PayMoney(EquipCreateCost * (empty - used)), "money");
			c.P.Take(new Item(CatEquip, EquipItemId, used));
			for (int i = 0; i < s.Equip.Length; i++) s.Equip[i] = true;
			return new Ok { { "result_items", new[] { held.ToJson() } } };
		}

		static object SamuraiPartsAdd(Call c)
		{
			Samurai s = GetSamurai(c, c.In.UInt("samurai"));
			int count = Math.Max(1, c.In.Int("count"));
			// The parts are items of category Parts (8) with the samurai's id.
			if (c.P.Take(new Item(8, s.ID, (uint)count)) == false)
			{
				return new Ok { ["code"] = Code.SamuraiPartsNotReached, ["param"] = s.ToJson() };
			}
			s.Parts += (uint)count;
			return new Ok { { "param", s.ToJson() } };
		}

		static object SamuraiSell(Call c)
		{
			Player p = c.P;
			foreach (uint serial in c.In.UInts("Serials"))
			{
				Samurai s = p.FindSamurai(serial);
				if (s == null) continue;
				p.RemoveSamurai(s);
				p.Money += SellPrice;
			}
			return new Ok { { "kunoichi", new uint[0] }, { "money", p.Money } };
		}

		static object SamuraiTeamChange(Call c)
		{
			GetSamurai(c, c.In.UInt("samurai")).Team = c.In.Int("team");
			return new Ok();
		}

		static object SamuraiCreate(Call c)
		{
			Samurai s = null;
			for (int i = 0; i < Math.Max(1, c.In.Int("count")); i++) s = c.P.AddSamurai((uint)c.In.Int("id"));
			return new Ok { { "param", s.ToJson() } };
		}

		// ---- weapon ----

		static object WeaponComposite(Call c)
		{
			Player p = c.P;
			Weapon w = GetWeapon(c, c.In.UInt("weapon"));
			uint[] materials = c.In.UInts("material");
			Player.Require(p.PayMoney(CompositeCost * materials.Length), "money");
			foreach (uint serial in materials)
			{
				Weapon m = p.FindWeapon(serial);
				if (m == null || m == w) continue;
				p.RemoveWeapon(m);
				w.Exp += MaterialExp;
			}
			w.Level = LevelOf(w.Exp, w.ID <= Player.WeaponIdMax);
			p.WeaponComposites++;
			return new Ok { { "kunoichi", new uint[0] }, { "money", p.Money }, { "param", w.ToJson() } };
		}

		static object WeaponEquip(Call c)
		{
			Player p = c.P;
			Samurai s = GetSamurai(c, c.In.UInt("samurai"));
			uint serial = c.In.UInt("weapon");
			if (serial != 0)
			{
				GetWeapon(c, serial);
				// A weapon is held by one samurai at a time.
				foreach (Samurai o in p.SamuraiList) if (o.Weapon == serial) o.Weapon = 0;
			}
			s.Weapon = serial;
			return new Ok();
		}

		static object WeaponProgress(Call c)
		{
			Weapon w = GetWeapon(c, c.In.UInt("weapon"));
			// The evolved weapon keeps its level; its progress items are used up.
			Player.Require(w.ID == ProgressFrom && c.P.Take(new Item(CatWeaponProgress, ProgressItem, 1)), "progress items");
			w.ID = ProgressTo;
			c.P.BookWeapons.Add(w.ID);
			return new Ok { { "param", w.ToJson() } };
		}

		static object WeaponRepair(Call c)
		{
			foreach (uint serial in c.In.UInts("weapon")) GetWeapon(c, serial);
			return new Ok();
		}

		static object WeaponSell(Call c)
		{
			Player p = c.P;
			foreach (uint serial in c.In.UInts("Serials"))
			{
				Weapon w = p.FindWeapon(serial);
				if (w == null) continue;
				p.RemoveWeapon(w);
				p.Money += SellPrice;
			}
			return new Ok { { "kunoichi", new uint[0] }, { "money", p.Money } };
		}

		static object WeaponTeamChange(Call c)
		{
			GetWeapon(c, c.In.UInt("weapon")).Team = c.In.Int("team");
			return new Ok();
		}

		// ---- kunoichi ----

		static object KunoichiParamsGet(Call c)
		{
			int[] ids = c.In.Ints("id");
			return new Ok { { "param", c.P.KunoichiList.Where(k => ids.Length == 0 || ids.Contains((int)k.ID)).Select(k => k.ToJson()).ToList() } };
		}

		static object KunoichiGradeup(Call c)
		{
			Player p = c.P;
			Kunoichi k = p.FindKunoichi(c.In.UInt("kunoichi"));
			if (k.Grade < KunoichiGradeMax)
			{
				// As the client's cKunoichi.canGradeUp and setEquipComp: all six accessories go into the grade-up.
				Player.Require(k.Equip.All(e => e), "accessories");
				Player.Require(p.PayMoney(KunoichiGradeCost), "money");
				k.Grade++;
				Array.Clear(k.Equip, 0, k.Equip.Length);
			}
			return new Ok { { "money", p.Money } };
		}

		static object KunoichiEquip(Call c)
		{
			Kunoichi k = c.P.FindKunoichi(c.In.UInt("kunoichi"));
			int slot = c.In.Int("slot");
			if (slot >= 0 && slot < k.Equip.Length) k.Equip[slot] = true;
			return new Ok();
		}

		static object KunoichiEquipAll(Call c)
		{
			Kunoichi k = c.P.FindKunoichi(c.In.UInt("kunoichi"));
			for (int i = 0; i < k.Equip.Length; i++) k.Equip[i] = true;
			return new Ok { { "result_items", new object[0] } };
		}

		static object KunoichiSet(Call c)
		{
			c.P.Kunoichi = c.P.FindKunoichi(c.In.UInt("kunoichi")).ID;
			return new Ok();
		}

		static object KunoichiWeaponEquip(Call c)
		{
			Kunoichi k = c.P.FindKunoichi(c.In.UInt("kunoichi"));
			uint serial = c.In.UInt("weapon");
			if (serial != 0) GetWeapon(c, serial);
			k.Weapon = serial;
			return new Ok();
		}

		// ---- deck ----

		static object DeckSet(Call c)
		{
			int index = c.In.Int("index");
			if (index < 0 || index >= Player.DeckMax) throw new HttpError(400, "no deck " + index);
			uint[] serials = c.In.Obj("deck").UInts("Samurai");
			uint[] deck = new uint[Math.Max(Player.DeckSamuraiMax, serials.Length)];
			for (int i = 0; i < serials.Length; i++) deck[i] = c.P.FindSamurai(serials[i]) != null ? serials[i] : 0;
			c.P.Decks[index] = deck;
			return new Ok();
		}

		// ---- items ----

		static object ItemUse(Call c)
		{
			Item it = Item.From(c.In.Obj("item"));
			if (it.Count == 0) it.Count = 1;
			c.P.Take(it);
			return new Ok();
		}

		static object MobileItemListSet(Call c)
		{
			c.P.MobileItems = c.In.Objs("item").Select(Item.From).ToList();
			return new Ok();
		}

		static object EquipItemCreate(Call c)
		{
			// As the client's createEquipItem: made for its price (equipment 1 needs no materials).
			Player.Require(c.P.PayMoney(EquipCreateCost), "money");
			c.P.Give(new Item(CatEquip, c.In.UInt("id"), 1));
			return new Ok();
		}

		// ---- training ----

		static object TrainingStart(Call c)
		{
			Samurai s = GetSamurai(c, c.In.UInt("samurai"));
			// Param/Facility training cost by eTraining, times the samurai's level (Beginner: 50).
			uint course = Math.Max(1u, c.In.UInt("id"));
			Player.Require(c.P.PayMoney((course == 1 ? 50 : 0) * s.Level), "money");
			s.Training = course;
			s.TrainingFinish = Program.Time(DateTimeOffset.Now + TrainingTime);
			return new Ok { { "finish", s.TrainingFinish } };
		}

		static object TrainingEnd(Call c)
		{
			Samurai s = GetSamurai(c, c.In.UInt("samurai"));
			if (s.Training != 0)
			{
				s.Exp += MaterialExp;
				s.Level = LevelOf(s.Exp, s.ID == EvolveFrom);
			}
			s.Training = 0;
			s.TrainingFinish = "";
			return new Ok { { "param", s.ToJson() }, { "item", Item.None } };
		}

		// ---- book ----

		/// <summary> Bit flags of ids (bit id % 32 of word id / 32). </summary>
		static uint[] Flags(IEnumerable<uint> ids)
		{
			List<uint> words = new List<uint>();
			foreach (uint id in ids)
			{
				while (words.Count <= id / 32) words.Add(0);
				words[(int)(id / 32)] |= 1u << (int)(id % 32);
			}
			return words.ToArray();
		}

		static object BookGet(Call c)
		{
			Player p = c.P;
			Func<int, uint[]> items = cat => Flags(p.Items.Where(i => i.Category == cat).Select(i => i.ID));
			return new Ok { { "book", new J {
				{ "Samurai", Flags(p.BookSamurai) }, { "Weapon", Flags(p.BookWeapons) },
				{ "Enemy", new uint[0] }, { "BoostItem", items(4) }, { "MobileItem", items(5) }, { "EquipItem", items(CatEquip) },
				{ "MaterialItem", items(7) }, { "SamuraiParts", items(8) }, { "WeaponProgressItem", items(CatWeaponProgress) },
			} } };
		}

		// ---- facility, pharmacy ----

		static object FacilityInvest(Call c)
		{
			Player p = c.P;
			int id = c.In.Int("id");
			if (id < 1 || id > Player.FacilityMax) throw new HttpError(400, "no facility " + id);
			long money = Math.Max(0, c.In.Long("money"));
			Player.Require(p.PayMoney(money), "money");
			p.FacilityAmount[id] += (uint)money;
			int level = 1;
			foreach (uint need in s_FacilityAmount) if (p.FacilityAmount[id] >= need) level++;
			p.FacilityLevel[id] = Math.Max(p.FacilityLevel[id], level);
			return new Ok();
		}

		static object MobileItemCreate(Call c)
		{
			// eItemCategory.Mobile = 5; the cost is Param/Facility's pharmacy cost by eMobileItem (item 1: 100).
			uint id = c.In.UInt("id");
			Player.Require(c.P.PayMoney(id == 1 ? 100 : 0), "money");
			c.P.Give(new Item(5, id, 1));
			s_PharmacyCount++;
			return new Ok();
		}
	}
}
