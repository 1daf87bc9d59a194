// Stands in for the game server's player store: the one player of the server's stand-in, kept in memory and built
// from the requests (sign-up name, money, gems, stamina, samurai, weapons, kunoichi, items, decks, presents,
// friends), so that a change made by one call shows in the next. Ids fit the master data that ships with the game
// (src/Resources/masterdata.json): samurai 1 (2 its evolved form), weapons 1..10 (eWeapon), kunoichi 1 and 2, gacha 1, tower 1,
// quests 1, 5, 6, 7, 10 and 11, facilities 1..8; item categories follow eItemCategory (Money 11, Gem 14, ...).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary> eItemCategory numbers used here. </summary>
	public static class Cat
	{
		public const int Samurai = 1, Weapon = 2, Event = 10, Money = 11, Kunoichi = 13, Gem = 14, Point = 15,
			MultiContinue = 17, PlayerExp = 19, Medal = 20, PlayerLife = 22;
	}

	/// <summary> eApiResponseCode numbers used here. </summary>
	public static class Code
	{
		public const int OK = 0, FriendRequestNoCapacity = 1, FriendRequestNoMyCapacity = 2, FriendNoCapacity = 3,
			FriendNoMyCapacity = 4, SpaNoFreeTime = 5, FriendAlreadyFriend = 6, WeaponRepairFail = 7,
			SamuraiPartsNotReached = 8, QuestKunoichiLifeFew = 9, SpaAlreadyWashed = 10, FriendAlreadyRemoved = 11;
	}

	public class Item
	{
		public int Category;
		public uint ID;
		public uint Count;

		public Item(int category, uint id, uint count) { Category = category; ID = id; Count = count; }

		public static Item From(Fields f) { return new Item(f.Int("Category"), f.UInt("ID"), f.UInt("Count")); }

		public J ToJson() { return new J { { "Category", Category }, { "ID", ID }, { "Count", Count } }; }

		public static readonly J None = new Item(0, 0, 0).ToJson();
	}

	public class Samurai
	{
		public uint Serial, ID, Weapon, Exp, Parts, Training;
		public int Type, Level = 1, Rank, Team, Luck, EquipComp, CustomCommand;
		public string TrainingFinish = "";
		public int[] CommandLevel = { 1, 1 };
		public uint[] CommandExp = { 0, 0 };
		public bool[] Equip = new bool[6];
		public bool Star5Action;

		public J ToJson()
		{
			return new J {
				{ "Serial", Serial }, { "ID", ID }, { "Weapon", Weapon }, { "Type", Type }, { "Level", Level }, { "Exp", Exp },
				{ "Rank", Rank }, { "Parts", Parts }, { "Team", Team }, { "Luck", Luck }, { "Training", Training },
				{ "TrainingFinish", TrainingFinish }, { "EquipComp", EquipComp }, { "CommandLevel", CommandLevel },
				{ "CommandExp", CommandExp }, { "Equip", Equip }, { "Star5Action", Star5Action }, { "CustomCommand", CustomCommand },
				{ "aHP", 0 }, { "aMP", 0 }, { "aAtk", 0 }, { "aDef", 0 }, { "aMAtk", 0 }, { "aMDef", 0 }, { "aAgi", 0 },
				{ "aLuck", 0 }, { "aFaith", 0 }, { "aCare", 0 },
			};
		}
	}

	public class Weapon
	{
		public uint Serial, ID, DrillSet, Effect, Exp;
		public int Level = 1, EffectRatio, Team;

		public J ToJson()
		{
			return new J {
				{ "Serial", Serial }, { "ID", ID }, { "DrillSet", DrillSet }, { "Level", Level }, { "Effect", Effect },
				{ "EffectRatio", EffectRatio }, { "Team", Team }, { "Exp", Exp },
			};
		}
	}

	public class Kunoichi
	{
		public uint ID, Life = 100, Weapon;
		public int Spa, Grade;
		public DateTimeOffset LifeAt = DateTimeOffset.Now;
		public bool[] Equip = new bool[6];
		/// <summary> The friend whose kunoichi washed this one at the spa (0: none). </summary>
		public uint WashedBy;

		public J ToJson()
		{
			return new J {
				{ "ID", ID }, { "Life", Life }, { "Spa", Spa }, { "LifeAt", Program.Time(LifeAt) }, { "Grade", Grade },
				{ "Weapon", Weapon }, { "Equip", Equip },
			};
		}
	}

	public class Present
	{
		public string Rid;
		public Item Item;
		public DateTimeOffset Time = DateTimeOffset.Now;
		public string Comment = "";

		public J ToJson()
		{
			return new J { { "Item", Item.ToJson() }, { "Time", Program.Time(Time) }, { "Rid", Rid }, { "Comment", Comment }, { "Received", false } };
		}
	}

	/// <summary> eFriendList: where another player stands to this one. </summary>
	public enum FriendState { None = -1, Normal = 0, Request = 1, Requested = 2 }

	/// <summary> Another player (friends, friend requests, PvP opponents, quest helpers). </summary>
	public class Other
	{
		public uint ID;
		public string Name;
		public int Level;
		public string Comment = "";
		public Samurai Samurai;
		public Weapon Weapon;
		public uint KunoichiId = 1;
		public FriendState State;
		public DateTimeOffset Time = DateTimeOffset.Now;

		public J ToJson()
		{
			return new J {
				{ "ID", ID }, { "Level", Level }, { "Name", Name }, { "Comment", Comment }, { "Samurai", Samurai.ToJson() },
				{ "Weapon", Weapon.ToJson() }, { "Time", Program.Time(Time) }, { "Status", State == FriendState.Normal },
			};
		}
	}

	public class Player
	{
		/// <summary> The one player (made on first use, after the tables below). </summary>
		public static Player Current { get { return s_Current ?? (s_Current = new Player()); } }
		static Player s_Current;

		// ---- master data the ids come from ----
		public const uint SamuraiId = 1;
		public const uint KunoichiId = 1;
		public const uint KunoichiWeaponId = 7;		// eWeapon.Kunoichi1001
		public const uint KunoichiCount = 2;
		public const int WeaponIdMax = 10;			// eWeapon.Kunoichi4001
		public static readonly int[] QuestIds = { 1, 5, 6, 7, 10, 11 };
		public const int FacilityMax = 8;
		/// <summary> Player exp per level (Param/Exp PlayerExp); ApMax is 49 + level. </summary>
		static readonly uint[] s_LevelExp = { 0, 100, 300, 600, 1000, 1500, 2100, 2800, 3600, 4500 };
		/// <summary> Seconds for one stamina point (Constants ApRecoverSec). </summary>
		public const int ApRecoverSec = 300;
		public const int DeckMax = 10, DeckSamuraiMax = 4;

		// ---- account ----
		public string Udid = "", DeviceId = "", SecretKey = "", AccessToken = "", Passcode = "";
		public bool Exists;

		// ---- player ----
		public uint ID = 100001, InviteCode = 31415926;
		public string Name = "", Comment = "";
		public int Level = 1;
		public uint Exp;
		public long Money = 10000, GemFree = 100, GemPaid, GachaPoint = 100, Medal = 100, MultiContinueItem;
		public int SamuraiSlots = 100, WeaponSlots = 100;
		public uint AppealSamurai;
		public uint Kunoichi = KunoichiId;
		public int ApBase = 50;
		public DateTimeOffset ApAt = DateTimeOffset.Now;
		public uint UsedCount;
		public DateTimeOffset LastSignIn = DateTimeOffset.MinValue;
		/// <summary> Days with a sign-in (login bonus), weapons strengthened and the missions whose reward was taken. </summary>
		public int LoginDays, WeaponComposites;
		/// <summary> Casino plays (every third wins, the first of them included) and the money of the battles won in the open quest (paid at its end). </summary>
		public int CasinoPlays;
		public uint QuestBattleMoney;
		public readonly HashSet<uint> MissionRewards = new HashSet<uint>();

		public readonly List<Samurai> SamuraiList = new List<Samurai>();
		/// <summary> Every samurai and weapon id the player has owned (the book keeps a unit that evolved or left). </summary>
		public readonly HashSet<uint> BookSamurai = new HashSet<uint>(), BookWeapons = new HashSet<uint>();
		public readonly List<Weapon> WeaponList = new List<Weapon>();
		public readonly List<Kunoichi> KunoichiList = new List<Kunoichi>();
		public readonly List<Item> Items = new List<Item>();
		public readonly List<Item> EventItems = new List<Item>();
		public List<Item> MobileItems = new List<Item>();
		public readonly uint[][] Decks = new uint[DeckMax][];
		public readonly List<Present> Presents = new List<Present>();
		public readonly int[] FacilityLevel = new int[FacilityMax + 1];
		public readonly uint[] FacilityAmount = new uint[FacilityMax + 1];
		public readonly List<Other> Others = new List<Other>();
		/// <summary> Quest flags by quest id (bits 1 << eQuestClearFlag: 1 Unlock, 2 Played, 3 ClearLv1, ...). </summary>
		public readonly Dictionary<int, uint> QuestFlags = new Dictionary<int, uint>();
		public readonly Dictionary<int, int> PlayCounts = new Dictionary<int, int>();
		/// <summary> Intimacy by kunoichi id, then by samurai unique id (the samurai id: Param/Samurai row 1 has UniqueId 1). </summary>
		public readonly Dictionary<uint, Dictionary<uint, uint>> Intimate = new Dictionary<uint, Dictionary<uint, uint>>();

		// ---- settings kept for the client ----
		public int Tutorial;
		public DateTimeOffset TutorialAt = DateTimeOffset.Now;
		public int[] Option = { 100, 100, 100, 1 };
		public List<J> Notifications = new List<J>();

		uint m_NextSerial = 1;
		int m_NextRid = 1;
		uint m_NextUid = 1;

		Player()
		{
			Samurai s = AddSamurai(SamuraiId);
			Weapon w = AddWeapon(1);
			s.Weapon = w.Serial;
			w.Team = s.Team;
			// Each kunoichi of the master data (1 and 2), with her own weapon (Kunoichi1001, Kunoichi2001).
			for (uint k = 0; k < KunoichiCount; k++)
				KunoichiList.Add(new Kunoichi { ID = KunoichiId + k, Weapon = AddWeapon(KunoichiWeaponId + k).Serial });
			for (int i = 0; i < DeckMax; i++) Decks[i] = new uint[DeckSamuraiMax];
			Decks[0][0] = s.Serial;
			for (int i = 1; i <= FacilityMax; i++) FacilityLevel[i] = 1;
			foreach (int id in QuestIds) QuestFlags[id] = QuestApi.FlagUnlock;
			// Three of mobile item 1 (eItemCategory.Mobile = 5), carried on quests.
			Items.Add(new Item(5, 1, 3));
			MobileItems.Add(new Item(5, 1, 3));
			// Progress item 1 (eItemCategory.WeaponProgress = 3), which evolves Sword001 at the smith, and skip
			// ticket 1 (SkipTicket = 24), which skips the wave quest once it is cleared.
			Items.Add(new Item(3, 1, 1));
			Items.Add(new Item(24, 1, 1));

			AddPresent(new Item(Cat.Money, 0, 5000), "Welcome");
			AddPresent(new Item(Cat.Gem, 0, 50), "Welcome");
			AddPresent(new Item(Cat.Weapon, 2, 1), "Welcome");

			Others.Add(MakeOther(200001, "Hanzo", 5, FriendState.Normal));
			Others.Add(MakeOther(200002, "Kotaro", 3, FriendState.Requested));
			Others.Add(MakeOther(200003, "Goemon", 8, FriendState.None));
		}

		Other MakeOther(uint id, string name, int level, FriendState state)
		{
			return new Other {
				ID = id, Name = name, Level = level, State = state, Comment = "",
				Samurai = new Samurai { Serial = id * 10, ID = SamuraiId, Level = level },
				Weapon = new Weapon { Serial = id * 10 + 1, ID = 1, Level = 1 },
			};
		}

		// ---- ids ----
		public uint NextUid() { return m_NextUid++; }

		// ---- units ----
		public Samurai AddSamurai(uint id)
		{
			Samurai s = new Samurai { Serial = m_NextSerial++, ID = id == 0 ? SamuraiId : id };
			SamuraiList.Add(s);
			BookSamurai.Add(s.ID);
			return s;
		}

		public Weapon AddWeapon(uint id)
		{
			Weapon w = new Weapon { Serial = m_NextSerial++, ID = (id == 0 || id > WeaponIdMax) ? 1 : id };
			WeaponList.Add(w);
			BookWeapons.Add(w.ID);
			return w;
		}

		public Samurai FindSamurai(uint serial) { return SamuraiList.FirstOrDefault(x => x.Serial == serial); }
		public Weapon FindWeapon(uint serial) { return WeaponList.FirstOrDefault(x => x.Serial == serial); }

		public Kunoichi FindKunoichi(uint id)
		{
			return KunoichiList.FirstOrDefault(x => x.ID == id) ?? KunoichiList[0];
		}

		/// <summary> Raises the intimacy of a kunoichi with a samurai; returns the INTIMATE notice (2) the client reads: [kunoichi, samurai, intimacy]. </summary>
		public J RaiseIntimate(uint kunoichi, uint samurai, uint by)
		{
			if (Intimate.ContainsKey(kunoichi) == false) Intimate[kunoichi] = new Dictionary<uint, uint>();
			uint now;
			Intimate[kunoichi].TryGetValue(samurai, out now);
			Intimate[kunoichi][samurai] = now += by;
			return new J { { "NoticeType", 2 }, { "ValuesA", new[] { (int)kunoichi, (int)samurai, (int)now } }, { "ValuesB", new int[0] } };
		}

		public Other FindOther(uint id) { return Others.FirstOrDefault(x => x.ID == id); }

		/// <summary> Removes a samurai, taking it out of the decks and freeing its weapon. </summary>
		public void RemoveSamurai(Samurai s)
		{
			SamuraiList.Remove(s);
			foreach (uint[] deck in Decks)
			{
				for (int i = 0; i < deck.Length; i++) if (deck[i] == s.Serial) deck[i] = 0;
			}
		}

		/// <summary> Removes a weapon, taking it off whoever holds it. </summary>
		public void RemoveWeapon(Weapon w)
		{
			WeaponList.Remove(w);
			foreach (Samurai s in SamuraiList) if (s.Weapon == w.Serial) s.Weapon = 0;
			foreach (Kunoichi k in KunoichiList) if (k.Weapon == w.Serial) k.Weapon = 0;
		}

		// ---- money and gems ----
		public long Gem { get { return GemFree + GemPaid; } }

		/// <summary> Pays with gems, the free ones first; false (and nothing paid) when there are too few. </summary>
		public bool PayGem(long amount)
		{
			if (amount <= 0) return true;
			if (Gem < amount) return false;
			long free = Math.Min(GemFree, amount);
			GemFree -= free;
			GemPaid -= amount - free;
			return true;
		}

		public bool PayMoney(long amount)
		{
			if (amount <= 0) return true;
			if (Money < amount) return false;
			Money -= amount;
			return true;
		}

		/// <summary> Pays in an eCurrency (1 Money, 2 Gem, 3 Medal). </summary>
		public bool Pay(int currency, long amount)
		{
			switch (currency)
			{
				case 2: return PayGem(amount);
				case 3:
					if (Medal < amount) return false;
					Medal -= amount;
					return true;
				default: return PayMoney(amount);
			}
		}

		/// <summary> Answers 400 when the player can't pay (the client checks before it asks). </summary>
		public static void Require(bool paid, string what)
		{
			if (paid == false) throw new HttpError(400, "not enough " + what);
		}

		// ---- stamina ----
		public int ApMax { get { return 49 + Level; } }

		/// <summary> Stamina now: the base recovers one point each ApRecoverSec up to ApMax. </summary>
		public int Ap
		{
			get
			{
				if (ApBase >= ApMax) return ApBase;
				int gained = (int)((DateTimeOffset.Now - ApAt).TotalSeconds / ApRecoverSec);
				return Math.Min(ApMax, ApBase + gained);
			}
		}

		public void SetAp(int ap)
		{
			ApBase = Math.Max(0, ap);
			ApAt = DateTimeOffset.Now;
		}

		// ---- exp ----
		public void AddExp(uint exp)
		{
			Exp += exp;
			while (Level < s_LevelExp.Length && Exp >= s_LevelExp[Level])
			{
				Level++;
				SetAp(ApMax);
			}
		}

		// ---- items ----
		/// <summary>
		/// Gives an item of any category: currencies to the wallet, units to their lists, the rest to the item box.
		/// Answers the items as the client is told of them: a new samurai or weapon one entry each, its Count
		/// holding the new record's serial (the client fetches the record by it).
		/// </summary>
		public List<Item> Give(Item it)
		{
			List<Item> told = new List<Item>();
			switch (it.Category)
			{
				case 0: return told;
				case Cat.Money: Money += it.Count; break;
				case Cat.Gem: GemFree += it.Count; break;
				case Cat.Point: GachaPoint += it.Count; break;
				case Cat.Medal: Medal += it.Count; break;
				case Cat.MultiContinue: MultiContinueItem += it.Count; break;
				case Cat.PlayerExp: AddExp(it.Count); break;
				case Cat.PlayerLife: break;
				case Cat.Samurai:
					for (uint i = 0; i < Math.Max(1u, it.Count); i++)
					{
						Samurai s = AddSamurai(it.ID);
						told.Add(new Item(Cat.Samurai, s.ID, s.Serial));
					}
					return told;
				case Cat.Weapon:
					for (uint i = 0; i < Math.Max(1u, it.Count); i++)
					{
						Weapon w = AddWeapon(it.ID);
						told.Add(new Item(Cat.Weapon, w.ID, w.Serial));
					}
					return told;
				case Cat.Kunoichi:
					if (KunoichiList.Any(k => k.ID == it.ID) == false) KunoichiList.Add(new Kunoichi { ID = it.ID });
					break;
				default:
					List<Item> box = it.Category == Cat.Event ? EventItems : Items;
					Item have = box.FirstOrDefault(x => x.Category == it.Category && x.ID == it.ID);
					if (have != null) have.Count += it.Count;
					else box.Add(new Item(it.Category, it.ID, it.Count));
					break;
			}
			told.Add(it);
			return told;
		}

		/// <summary> Takes items from the item box; false (nothing taken) when there are too few. </summary>
		public bool Take(Item it)
		{
			List<Item> box = it.Category == Cat.Event ? EventItems : Items;
			Item have = box.FirstOrDefault(x => x.Category == it.Category && x.ID == it.ID);
			if (have == null || have.Count < it.Count) return false;
			have.Count -= it.Count;
			if (have.Count == 0) box.Remove(have);
			return true;
		}

		public Present AddPresent(Item it, string comment)
		{
			Present p = new Present { Rid = "P" + (m_NextRid++).ToString("D8"), Item = it, Comment = comment };
			Presents.Add(p);
			return p;
		}

		// ---- quests ----
		public uint QuestFlag(int id)
		{
			uint f;
			return QuestFlags.TryGetValue(id, out f) ? f : 0;
		}

		/// <summary> Flags of every quest id from 0 to the highest known (the client indexes them by id). </summary>
		public uint[] AllQuestFlags()
		{
			int max = QuestFlags.Count == 0 ? 0 : QuestFlags.Keys.Max();
			uint[] flags = new uint[max + 1];
			foreach (KeyValuePair<int, uint> kv in QuestFlags) flags[kv.Key] = kv.Value;
			return flags;
		}

		// ---- the player's record as cPlayerParam ----
		public J ToParam()
		{
			List<J> facilities = new List<J>();
			for (int i = 1; i <= FacilityMax; i++)
			{
				facilities.Add(new J { { "ID", i }, { "Level", FacilityLevel[i] }, { "Amount", FacilityAmount[i] } });
			}
			return new J {
				{ "ID", ID }, { "InviteCode", InviteCode }, { "Name", Name }, { "Comment", Comment }, { "Level", Level },
				{ "Exp", Exp }, { "Money", Money }, { "GemFree", GemFree }, { "GemPaid", GemPaid },
				{ "MultiContinueItem", MultiContinueItem }, { "SamuraiSlots", SamuraiSlots }, { "WeaponSlots", WeaponSlots },
				{ "AppealSamurai", AppealSamurai }, { "GachaPoint", GachaPoint },
				{ "KunoichiList", KunoichiList.Select(k => k.ToJson()).ToList() },
				{ "SamuraiList", SamuraiList.Select(s => s.ToJson()).ToList() },
				{ "WeaponList", WeaponList.Select(w => w.ToJson()).ToList() },
				{ "ItemList", Items.Select(i => i.ToJson()).ToList() },
				{ "FacilityList", facilities },
				{ "Deck", Decks.Select(d => new J { { "Samurai", d } }).ToList() },
				{ "MobileItemList", MobileItems.Select(i => i.ToJson()).ToList() },
				{ "PresentCount", Presents.Count }, { "Kunoichi", Kunoichi },
				{ "EventItemList", EventItems.Select(i => i.ToJson()).ToList() },
				{ "MissionList", new object[0] }, { "UsedCount", UsedCount }, { "Ap", Ap }, { "ApAt", Program.Time(DateTimeOffset.Now) },
				{ "Medal", Medal }, { "Friends", Others.Count(o => o.State == FriendState.Normal) },
				{ "IntimateList", Intimate.Select(k => new J {
					{ "KunoichiID", k.Key }, { "SamuraiUniqueID", k.Value.Keys.ToArray() }, { "Intimate", k.Value.Values.ToArray() } }).ToList() },
			};
		}
	}
}
