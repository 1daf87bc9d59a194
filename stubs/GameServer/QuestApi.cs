// Stands in for the game server's play APIs: quest (start, end, map jump, continue, skip, flags, play counts, event
// and key quests), battle, tower, PvP and the HTTP side of multi-play. A quest start spends stamina and opens a
// session (uid); its end gives exp, money and intimacy (with a notice), marks the quest cleared and unlocks the next one. Multi-play rooms
// are one open room a co-op quest; its field and battles are the realtime stand-in's (Realtime/).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	public static class QuestApi
	{
		/// <summary> Stamina a quest or tower floor costs. </summary>
		const int QuestAp = 1;
		/// <summary> Gems a continue costs. </summary>
		const long ContinueGem = 1;
		/// <summary> What a won quest gives: player exp, exp for each samurai of the deck, money, and intimacy of each with the kunoichi. </summary>
		const uint QuestPlayerExp = 10, QuestSamuraiExp = 10, QuestMoney = 100, QuestIntimate = 10;
		/// <summary> Bits of a quest's flag, 1 &lt;&lt; eQuestClearFlag (Unlock 1, Played 2, ClearLv1 3 + difficulty), as the client reads them. </summary>
		public const uint FlagUnlock = 1u << 1, FlagPlayed = 1u << 2;
		public static uint FlagClear(int difficulty) { return 1u << (3 + Math.Max(0, difficulty)); }
		/// <summary> PvP battle points (the client's MaxBP: 3, one back each 600 s). </summary>
		const int BpMax = 3;
		const int BpRecoverSec = 600;
		/// <summary> Tower 1's floors (Tower/Tower0001) and the player exp of a floor. </summary>
		const int TowerFloors = 2;
		const uint TowerPlayerExp = 10;
		/// <summary> The campaign (Param/Campaign row) that holds the event quest, for a week from the server's start. </summary>
		const int EventCampaign = 0;
		/// <summary> The server's start, when its campaigns (the event quest's, the home's banners) begin. </summary>
		internal static readonly DateTimeOffset CampaignStart = DateTimeOffset.Now;

		class Session
		{
			public int QuestId, Difficulty, Deck;
			public uint Kunoichi;
		}

		static readonly Dictionary<uint, Session> s_Quests = new Dictionary<uint, Session>();
		static readonly Dictionary<uint, int> s_Towers = new Dictionary<uint, int>();
		/// <summary> The highest floor cleared (the client enters the one above it) and the tower's play count. </summary>
		static int s_TowerFloor, s_TowerCount;
		static int s_Bp = BpMax;
		static DateTimeOffset s_BpAt = DateTimeOffset.Now;
		static uint s_PvpPoint, s_PvpWin, s_PvpLose, s_PvpStreak, s_PvpBestStreak;

		public static void Register()
		{
			var r = Program.Routes;
			r["api/v1/quest/start"] = c => QuestStart(c, false);
			r["api/v1/quest/startmap"] = c => QuestStart(c, true);
			r["api/v1/quest/end"] = QuestEnd;
			r["api/v1/quest/endmap"] = QuestEnd;
			r["api/v1/quest/jumpmap"] = QuestJump;
			r["api/v1/quest/retry"] = QuestContinue;
			r["api/v1/quest/skip"] = QuestSkip;
			r["api/v1/quest/flag"] = c => new Ok { { "flag", c.P.AllQuestFlags() } };
			r["api/v1/quest/flaglist"] = c => new Ok { { "flag", c.In.Ints("id").Select(id => c.P.QuestFlag(id)).ToArray() } };
			r["api/v1/quest/flagpart"] = QuestFlagPartGet;
			r["api/v1/quest/playcount"] = c => new Ok { { "count", c.In.Ints("id").Select(id => PlayCount(c, id)).ToArray() } };
			r["api/v1/quest/playcount2"] = c => new Ok { { "count", c.In.Ints("id").Select(id => new J { { "PlayCount", new[] { PlayCount(c, id) } } }).ToList() } };
			// The event quest of Param/QuestTable (11) is held by campaign 0 of Param/Campaign, published here; no key quests.
			r["api/v1/quest/event"] = c => new Ok { { "Param", new[] { new J {
				{ "ID", EventCampaign }, { "Publish", true }, { "Priority", 0 },
				{ "StartTime", Program.Time(CampaignStart) }, { "EndTime", Program.Time(CampaignStart.AddDays(7)) } } } } };
			r["api/v1/quest/key"] = c => new Ok { { "story", new int[0] }, { "endtime", new string[0] } };
			r["api/v1/quest/keyopen"] = c => { throw new HttpError(404, "no key quest " + c.In.Int("story")); };

			r["api/v1/battle/start"] = c => new Ok { { "uid", c.P.NextUid() } };
			r["api/v1/battle/end"] = BattleEnd;

			r["api/v1/tower/param"] = c => new Ok { { "Params", new[] { new J { { "TowerId", 1 }, { "Floor", s_TowerFloor }, { "Count", s_TowerCount } } } } };
			r["api/v1/tower/start"] = TowerStart;
			r["api/v1/tower/end"] = TowerEnd;
			r["api/v1/tower/retry"] = c => new Ok();

			r["api/v1/pvp/param"] = c => PvpParam(c, new Ok());
			r["api/v1/pvp/battle"] = PvpBattle;
			r["api/v1/pvp/bprecovery"] = PvpBpRecovery;

			// One open room for the one co-op quest of the master data (multiplay ID 0); its field is the realtime stand-in's.
			r["api/v1/multi/rooms"] = c => new Ok { { "Rooms", new object[] {
				new J { { "quest_id", 0 }, { "room_id", 1 }, { "players", 0 }, { "capacity", 4 }, { "friend", false } } } } };
			r["api/v1/multi/begin"] = MultiBegin;
			r["api/v1/multi/result"] = MultiResult;
		}

		static int PlayCount(Call c, int id)
		{
			int n;
			return c.P.PlayCounts.TryGetValue(id, out n) ? n : 0;
		}

		static void SpendAp(Player p, int ap)
		{
			int now = p.Ap;
			if (now < ap) throw new HttpError(400, "not enough stamina");
			p.SetAp(now - ap);
		}

		// ---- quest ----

		static object QuestStart(Call c, bool map)
		{
			Player p = c.P;
			int id = c.In.Int("id");
			if ((p.QuestFlag(id) & FlagUnlock) == 0) throw new HttpError(400, "quest " + id + " is locked");
			SpendAp(p, QuestAp);
			p.QuestFlags[id] = p.QuestFlag(id) | FlagPlayed;
			p.QuestBattleMoney = 0;
			uint uid = p.NextUid();
			Kunoichi k = p.FindKunoichi(c.In.UInt("kunoichi"));
			s_Quests[uid] = new Session { QuestId = id, Difficulty = c.In.Int("difficulty"), Deck = c.In.Int("deck"), Kunoichi = k.ID };
			Ok res = new Ok {
				{ "uid", uid }, { "itemlist", new int[0] }, { "moneylist", new int[0] }, { "Ap", p.Ap }, { "ApAt", Program.Time(p.ApAt) },
				{ "Life", k.Life }, { "LifeAt", Program.Time(k.LifeAt) },
			};
			if (map)
			{
				res["itemlist2"] = new int[0];
				res["map"] = new uint[0];
				res["gateflag"] = 0;
				res["chestflag"] = 0;
			}
			return res;
		}

		/// <summary> Marks a won quest cleared and unlocks the next quest of the table. </summary>
		static uint Clear(Player p, int id, int difficulty)
		{
			uint flag = p.QuestFlag(id) | FlagClear(difficulty);
			p.QuestFlags[id] = flag;
			int at = Array.IndexOf(Player.QuestIds, id);
			if (at >= 0 && at + 1 < Player.QuestIds.Length && p.QuestFlag(Player.QuestIds[at + 1]) == 0)
			{
				p.QuestFlags[Player.QuestIds[at + 1]] = FlagUnlock;
			}
			return flag;
		}

		/// <summary> Gives each samurai of the deck exp; their exp in deck order. </summary>
		static int[] DeckExp(Player p, int deck, uint exp)
		{
			uint[] serials = p.Decks[Math.Clamp(deck, 0, Player.DeckMax - 1)];
			int[] gained = new int[serials.Length];
			for (int i = 0; i < serials.Length; i++)
			{
				Samurai s = p.FindSamurai(serials[i]);
				if (s == null) continue;
				s.Exp += exp;
				gained[i] = (int)exp;
			}
			return gained;
		}

		static object QuestEnd(Call c)
		{
			Player p = c.P;
			uint uid = c.In.UInt("uid");
			Session q;
			if (s_Quests.Remove(uid, out q) == false) throw new HttpError(409, "no quest " + uid);
			bool win = c.In.UInt("result") == 1;
			PlayCountUp(p, q.QuestId);
			// The kunoichi comes back with the life the client counted down on the quest (its steps, a retreat).
			Kunoichi k = p.FindKunoichi(q.Kunoichi);
			k.Life = (uint)Math.Max(0, c.In.Int("life"));
			k.LifeAt = DateTimeOffset.Now;
			uint flag = p.QuestFlag(q.QuestId);
			J questReward = Item.None;
			int[] samuraiExp = new int[0];
			uint money = 0, exp = 0;
			List<J> notices = new List<J>();
			if (win)
			{
				bool first = (flag & FlagClear(q.Difficulty)) == 0;
				flag = Clear(p, q.QuestId, q.Difficulty);
				exp = QuestPlayerExp;
				// The client adds no money of the battle rewards: its battles' money is in total_money (cGameServer.finishQuest).
				money = QuestMoney + p.QuestBattleMoney;
				p.AddExp(exp);
				p.Money += money;
				samuraiExp = DeckExp(p, q.Deck, QuestSamuraiExp);
				foreach (uint serial in p.Decks[Math.Clamp(q.Deck, 0, Player.DeckMax - 1)])
				{
					Samurai s = p.FindSamurai(serial);
					if (s != null) notices.Add(p.RaiseIntimate(q.Kunoichi, s.ID, QuestIntimate));
				}
				if (first)
				{
					// First clear: 5 gems.
					Item gem = new Item(Cat.Gem, 1, 5);
					p.Give(gem);
					questReward = gem.ToJson();
				}
			}
			Ok res = new Ok {
				{ "playerExp", exp }, { "samuraiExp", samuraiExp }, { "total_money", money }, { "item", new object[0] },
				{ "battleReward", new object[0] }, { "missionReward", new object[0] }, { "questReward", questReward },
				{ "flag", flag }, { "money", p.Money }, { "dlc_update", false },
				{ "friends", p.Others.Count(o => o.State == FriendState.Normal) },
			};
			res["Notices"] = notices;
			return res;
		}

		static void PlayCountUp(Player p, int id)
		{
			int n;
			p.PlayCounts.TryGetValue(id, out n);
			p.PlayCounts[id] = n + 1;
		}

		static object QuestJump(Call c)
		{
			Player p = c.P;
			uint uid = c.In.UInt("uid");
			Session q;
			if (s_Quests.TryGetValue(uid, out q) == false) throw new HttpError(409, "no quest " + uid);
			int id = c.In.Int("id");
			if (id != 0) q.QuestId = id;
			return new Ok {
				{ "missionReward", new object[0] }, { "flag", p.QuestFlag(q.QuestId) }, { "dlc_update", false },
				{ "itemlist", new int[0] }, { "itemlist2", new int[0] }, { "moneylist", new int[0] },
				{ "map", c.In.UInts("map") }, { "gateflag", c.In.Int("gateflag") }, { "chestflag", 0 },
			};
		}

		static object QuestContinue(Call c)
		{
			Player p = c.P;
			if (s_Quests.ContainsKey(c.In.UInt("uid")) == false) throw new HttpError(409, "no quest " + c.In.UInt("uid"));
			Player.Require(p.PayGem(ContinueGem), "gems");
			return new Ok { { "GemFree", p.GemFree }, { "GemPaid", p.GemPaid } };
		}

		static object QuestSkip(Call c)
		{
			Player p = c.P;
			int id = c.In.Int("id");
			if ((p.QuestFlag(id) & FlagClear(0)) == 0) throw new HttpError(400, "quest " + id + " is not cleared");
			SpendAp(p, QuestAp);
			// eItemCategory.SkipTicket = 24
			p.Take(new Item(24, (uint)c.In.Int("ticket"), 1));
			PlayCountUp(p, id);
			p.AddExp(QuestPlayerExp);
			p.Money += QuestMoney;
			int[] samuraiExp = DeckExp(p, c.In.Int("deck"), QuestSamuraiExp);
			Kunoichi k = p.FindKunoichi(c.In.UInt("kunoichi"));
			J result = new J {
				{ "PlayerExp", QuestPlayerExp }, { "SamuraiExp", samuraiExp }, { "QuestReward", new object[0] },
				{ "MissionReward", new object[0] }, { "BattleReward", new object[0] }, { "ItemBox", new object[0] }, { "Money", QuestMoney },
			};
			return new Ok {
				{ "results", new[] { result } }, { "money", p.Money }, { "ap", p.Ap }, { "ap_at", Program.Time(p.ApAt) },
				{ "life", k.Life }, { "life_at", Program.Time(k.LifeAt) },
			};
		}

		static object QuestFlagPartGet(Call c)
		{
			int start = c.In.Int("start_id"), end = c.In.Int("end_id");
			List<uint> flags = new List<uint>();
			for (int id = start; id <= end && id - start < 100000; id++) flags.Add(c.P.QuestFlag(id));
			return new Ok { { "flag", flags } };
		}

		// ---- battle ----

		static object BattleEnd(Call c)
		{
			Player p = c.P;
			List<J> reward = new List<J>();
			if (c.In.UInt("result") == 1)
			{
				// Paid with the quest's end, as the client takes it.
				p.QuestBattleMoney += 50;
				reward.Add(new Item(Cat.Money, 1, 50).ToJson());
			}
			return new Ok { { "reward", reward }, { "bonus", new object[0] } };
		}

		// ---- tower ----

		static object TowerStart(Call c)
		{
			Player p = c.P;
			SpendAp(p, QuestAp);
			uint uid = p.NextUid();
			s_Towers[uid] = Math.Max(1, c.In.Int("Floor"));
			return new Ok { { "Uid", uid }, { "Ap", p.Ap }, { "ApAt", Program.Time(p.ApAt) } };
		}

		static object TowerEnd(Call c)
		{
			Player p = c.P;
			int floor;
			if (s_Towers.Remove(c.In.UInt("Uid"), out floor) == false) throw new HttpError(409, "no tower play " + c.In.UInt("Uid"));
			s_TowerCount++;
			uint exp = 0;
			if (c.In.Bool("Success"))
			{
				exp = TowerPlayerExp;
				p.AddExp(exp);
				// The floor counts as cleared, so the one above it opens (up to Tower/Tower0001's top floor).
				if (floor > s_TowerFloor) s_TowerFloor = Math.Min(TowerFloors, floor);
			}
			return new Ok { { "Rewards", new object[0] }, { "PlayerExp", exp } };
		}

		// ---- PvP ----

		static int Bp()
		{
			if (s_Bp >= BpMax) return s_Bp;
			return Math.Min(BpMax, s_Bp + (int)((DateTimeOffset.Now - s_BpAt).TotalSeconds / BpRecoverSec));
		}

		static void SetBp(int bp)
		{
			s_Bp = bp;
			s_BpAt = DateTimeOffset.Now;
		}

		/// <summary> Adds the PvP state: points, record, the ranking and the opponents (the other players). </summary>
		static Ok PvpParam(Call c, Ok res)
		{
			Player p = c.P;
			res["Bp"] = Bp();
			res["BpAt"] = Program.Time(s_BpAt);
			res["DeckIndex"] = 0;
			List<Other> others = p.Others.OrderByDescending(o => o.Level).ToList();
			res["StandardRankings"] = others.Select((o, i) => new J {
				{ "SamuraiData", o.Samurai.ToJson() }, { "Rank", i + 1 }, { "Name", o.Name }, { "Level", o.Level },
				{ "CombatPower", 100 * o.Level }, { "StandardRankPoint", 100 * o.Level },
			}).ToList();
			res["OpponentPlayers"] = others.Select(o => new J {
				{ "ID", o.ID.ToString() }, { "Name", o.Name }, { "Level", o.Level }, { "Rank", 1 }, { "Point", 100 * o.Level },
				{ "Samurai", new[] { o.Samurai.ToJson() } }, { "Weapon", new[] { o.Weapon.ToJson() } },
			}).ToList();
			res["Rate"] = "1.0";
			res["StandardPoint"] = s_PvpPoint;
			res["StandardPointMax"] = s_PvpPoint;
			res["StandardWinCount"] = s_PvpWin;
			res["StandardMaxWinningStreakCount"] = s_PvpBestStreak;
			res["StandardLoseCount"] = s_PvpLose;
			res["StandardRanking"] = 1 + others.Count(o => 100 * o.Level > s_PvpPoint);
			return res;
		}

		/// <summary> The battle report: Base64 of the UTF-8 JSON XOR the device's secret key (cPVPEncrypt). </summary>
		static JsonElement? ReadReport(Player p, string data)
		{
			try
			{
				byte[] bytes = Convert.FromBase64String(data);
				byte[] key = Encoding.UTF8.GetBytes(p.SecretKey ?? "");
				if (key.Length > 0)
				{
					for (int i = 0; i < bytes.Length; i++) bytes[i] ^= key[i % key.Length];
				}
				string text = Encoding.UTF8.GetString(bytes);
				try
				{
					using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true }))
					{
						return doc.RootElement.Clone();
					}
				}
				catch (JsonException)
				{
					// The log is sent as it is and may hold characters JSON doesn't allow: read the other fields alone.
					int log = text.IndexOf(",\"log\":", StringComparison.Ordinal);
					using (JsonDocument doc = JsonDocument.Parse(log < 0 ? text : text.Substring(0, log) + "}"))
					{
						return doc.RootElement.Clone();
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("GameServer: unreadable PvP report (" + e.Message + ")");
				return null;
			}
		}

		static object PvpBattle(Call c)
		{
			Player p = c.P;
			int bp = Bp();
			if (bp < 1) throw new HttpError(400, "no battle points");
			SetBp(bp - 1);
			JsonElement? report = ReadReport(p, c.In.Str("EncryptedData"));
			Fields f = report.HasValue ? new Fields(report.Value) : Fields.Empty;
			bool win = f.Bool("victory");
			uint opponent;
			uint.TryParse(f.Str("id"), out opponent);
			Other other = p.FindOther(opponent) ?? p.Others.First();
			int add = win ? 10 : 0;
			if (win)
			{
				s_PvpPoint += (uint)add;
				s_PvpWin++;
				s_PvpStreak++;
				s_PvpBestStreak = Math.Max(s_PvpBestStreak, s_PvpStreak);
			}
			else
			{
				s_PvpLose++;
				s_PvpStreak = 0;
			}
			int[] samuraiExp = DeckExp(p, f.Int("deck"), win ? QuestSamuraiExp : 0);
			Ok res = PvpParam(c, new Ok());
			res["IsWin"] = win;
			res["AddPoint"] = add;
			res["SamuraiExp"] = samuraiExp;
			res["RankUpReward"] = new object[0];
			res["PointReward"] = new object[0];
			res["FriendParam"] = other.ToJson();
			res["Samurais"] = p.Decks[Math.Clamp(f.Int("deck"), 0, Player.DeckMax - 1)]
				.Select(s => p.FindSamurai(s)).Where(s => s != null).Select(s => s.ToJson()).ToList();
			return res;
		}

		static object PvpBpRecovery(Call c)
		{
			SetBp(BpMax);
			return new Ok { { "Bp", BpMax }, { "BpAt", Program.Time(s_BpAt) }, { "Error", 0 } };
		}

		// ---- multi-play ----

		static object MultiBegin(Call c)
		{
			Player p = c.P;
			int id = c.In.Int("id");
			SpendAp(p, QuestAp);
			uint uid = p.NextUid();
			s_Quests[uid] = new Session { QuestId = id, Deck = c.In.Int("deck") };
			Kunoichi k = p.FindKunoichi((uint)c.In.Int("kunoichi"));
			uint[] deck = p.Decks[Math.Clamp(c.In.Int("deck"), 0, Player.DeckMax - 1)];
			List<Samurai> samurai = deck.Select(s => p.FindSamurai(s)).Where(s => s != null).ToList();
			// The room is served by the realtime stand-in (Realtime/RealtimeServer) in this process.
			return new Ok {
				{ "uid", uid }, { "itemlist", new int[0] }, { "moneylist", new int[0] }, { "token", Guid.NewGuid().ToString("N") },
				{ "host", "127.0.0.1" }, { "port", RealtimeServer.Port },
				{ "param", new J {
					{ "Id", p.ID }, { "Name", p.Name }, { "Level", p.Level }, { "Kunoichi", k.ToJson() },
					{ "Samurai", samurai.Select(s => s.ToJson()).ToList() },
					{ "Weapon", samurai.Select(s => p.FindWeapon(s.Weapon)).Where(w => w != null).Select(w => w.ToJson()).ToList() },
					{ "ContinueItem", p.MultiContinueItem }, { "MobileItem", p.MobileItems.Select(i => i.ToJson()).ToList() },
					{ "PlayerId", p.ID.ToString() },
				} },
			};
		}

		static object MultiResult(Call c)
		{
			Player p = c.P;
			Session q;
			// An unknown quest may not be retried (409): the client drops its saved quest.
			if (s_Quests.Remove(c.In.UInt("uid"), out q) == false) throw new HttpError(409, "no multi-play quest " + c.In.UInt("uid"));
			PlayCountUp(p, q.QuestId);
			uint exp = 0, money = 0;
			int[] samuraiExp = new int[0];
			if (c.In.Bool("success"))
			{
				Clear(p, q.QuestId, 0);
				exp = QuestPlayerExp;
				money = QuestMoney;
				p.AddExp(exp);
				p.Money += money;
				samuraiExp = DeckExp(p, q.Deck, QuestSamuraiExp);
			}
			foreach (Fields f in c.In.Objs("items")) p.Take(Item.From(f));
			return new Ok {
				{ "PlayerExp", exp }, { "SamuraiExp", samuraiExp }, { "Money", money }, { "Item", new object[0] },
				{ "BattleReward", new object[0] }, { "QuestReward", Item.None }, { "Flag", p.QuestFlag(q.QuestId) },
			};
		}
	}
}
