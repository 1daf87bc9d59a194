// Stands in for the game's realtime co-op servers: the rooms and what each message does (see RealtimeServer.cs).
// Every call runs under RealtimeServer.Lock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	/// <summary> A field room: the players of one (quest, room), its enemies, its chat and the quest's end time. </summary>
	internal class FieldRoom
	{
		public string Key;
		public readonly List<Session> Players = new List<Session>();
		public readonly List<Dictionary<string, object>> Enemys = new List<Dictionary<string, object>>();
		public readonly List<Dictionary<string, object>> Chat = new List<Dictionary<string, object>>();
		public long EndTicks;
	}

	/// <summary> A battle room: the players fighting one field enemy, its HP and chat. </summary>
	internal class BattleRoom
	{
		public string Key;
		public FieldRoom Field;
		public Dictionary<string, object> Unit;
		public int EnemyHp, EnemyHpMax;
		public bool Won;
		public readonly List<Session> Players = new List<Session>();
		public readonly List<Dictionary<string, object>> Chat = new List<Dictionary<string, object>>();
	}

	internal static class Rooms
	{
		/// <summary> Damage of one hit on the enemy. </summary>
		const int Damage = 40;
		/// <summary> Time limit of a co-op quest. </summary>
		static readonly TimeSpan QuestTime = TimeSpan.FromMinutes(30);

		static readonly Dictionary<string, FieldRoom> s_Fields = new Dictionary<string, FieldRoom>();
		static readonly Dictionary<string, BattleRoom> s_Battles = new Dictionary<string, BattleRoom>();
		static readonly Dictionary<string, Session> s_Suspended = new Dictionary<string, Session>();
		static readonly Dictionary<Session, string> s_Tokens = new Dictionary<Session, string>();
		static int s_NextId = 1000000;
		static long s_NextChat = 1;

		static T Arg<T>(JsonElement args, string name)
		{
			JsonElement e;
			if (args.ValueKind != JsonValueKind.Object || args.TryGetProperty(name, out e) == false || e.ValueKind == JsonValueKind.Null) return default(T);
			try { return e.Deserialize<T>(RealtimeServer.Json); }
			catch (Exception) { return default(T); }
		}

		static Dictionary<string, object> A(params object[] kv)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
			return d;
		}

		public static void Handle(Session s, string method, JsonElement args)
		{
			switch (method)
			{
				case "Gateway":
					s.Send("Gateway", A("Host", RealtimeServer.Host, "Port", RealtimeServer.ListenPort));
					break;
				case "MultiplayAuth":
					if (args.ValueKind == JsonValueKind.Object && args.TryGetProperty("EnemyID", out _)) BattleAuth(s, args);
					else FieldAuth(s, args);
					break;
				case "MultiplayResume": Resume(s, args); break;
				case "MultiplaySuspended": s.Suspended = true; break;
				case "MultiplayFieldPlayerMove":
					s.X = Arg<int>(args, "X"); s.Y = Arg<int>(args, "Y"); s.Dir = Arg<int>(args, "Dir");
					if (s.Field != null) SendLogins(s.Field, s);
					break;
				case "MultiplayFieldReturnFromBattle":
					s.Hp = Arg<int>(args, "Hp");
					if (s.Field != null) SendLogins(s.Field, s);
					break;
				case "MultiplayFieldEncount": Encount(s, args); break;
				case "MultiplayFieldRetire": LeaveField(s); break;
				case "MultiplayBattleExecSamuraiCommandOverallForAlly":
				case "MultiplayBattleExecSamuraiCommandOverallForEnemy":
				case "MultiplayBattleExecSamuraiCommandSimpleForAlly":
				case "MultiplayBattleExecSamuraiCommandSimpleForEnemy":
					Command(s, method.EndsWith("ForEnemy"), args);
					break;
				case "MultiplayBattleEscape":
					if (s.Battle != null)
					{
						s.Send("MultiplayBattleExitBattleEscape", A("code", 0));
						LeaveBattle(s);
					}
					break;
				case "MultiplayBattleContinue":
					if (s.Battle == null) break;
					if (Arg<bool>(args, "isContinue"))
					{
						s.Hp = s.HpMax;
						s.Send("MultiplayAuth", A("Result", 1, "Session", Token(s), "StartInfo", StartInfo(s.Battle, s)));
					}
					else LeaveBattle(s);
					break;
				case "ChatSendMessage": Chat(s, Arg<string>(args, "Message") ?? ""); break;
				case "ChatList":
				{
					List<Dictionary<string, object>> log = s.Battle != null ? s.Battle.Chat : s.Field != null ? s.Field.Chat : new List<Dictionary<string, object>>();
					long index = Arg<long>(args, "index");
					s.Send("ChatList", A("messages", log.Where(m => (long)m["Id"] >= index).ToArray()));
					break;
				}
			}
		}

		public static void Disconnected(Session s)
		{
			if (s.Battle != null)
			{
				if (s.Suspended) Console.WriteLine("RealtimeServer: " + s.Name + " suspended in battle " + s.Battle.Key);
				else LeaveBattle(s);
			}
			if (s.Field != null)
			{
				FieldRoom room = s.Field;
				room.Players.Remove(s);
				s.Field = null;
				Console.WriteLine("RealtimeServer: " + s.Name + " left field " + room.Key);
				SendLogins(room, null);
			}
		}

		/// <summary> Two clients of one player (one in-memory player serves them all) get apart by a new number id. </summary>
		static void NameAndId(Session s, List<Session> room)
		{
			if (s.PlayerIntId == 0 || room.Any(o => o != s && o.PlayerIntId == s.PlayerIntId)) s.PlayerIntId = s_NextId++;
			if (string.IsNullOrEmpty(s.PlayerId)) s.PlayerId = "p" + s.PlayerIntId;
			if (string.IsNullOrEmpty(s.Name)) s.Name = "Player" + s.PlayerIntId;
		}

		// ---- field ----

		static void FieldAuth(Session s, JsonElement args)
		{
			s.PlayerId = Arg<string>(args, "PlayerId") ?? "";
			s.ReadPlayer(Arg<string>(args, "Json"));
			string key = Arg<long>(args, "QuestId") + "/" + Arg<long>(args, "Room");
			FieldRoom room;
			if (s_Fields.TryGetValue(key, out room) == false)
			{
				room = new FieldRoom { Key = key, EndTicks = (DateTime.UtcNow + QuestTime).Ticks };
				// Three units up the co-op field's corridor (quest 1's map, x 5, start y 10), each its field party 0.
				for (int i = 1; i <= 3; i++)
				{
					room.Enemys.Add(A("Id", i, "EnemyId", 0, "X", 5, "Y", 10 - 2 * i, "Hp", 100, "HpMax", 100));
				}
				s_Fields[key] = room;
			}
			NameAndId(s, room.Players);
			if (Arg<bool>(args, "ExitMulti") == false)
			{
				room.Players.Add(s);
				s.Field = room;
			}
			Console.WriteLine("RealtimeServer: " + s.Name + " (" + s.PlayerId + ") logged in to field " + key + ", " + room.Players.Count + " in the room");
			s.Send("MultiplayAuth", A("Result", 1, "logins", Logins(room), "field", FieldState(room)));
			SendLogins(room, s);
		}

		static object[] Logins(FieldRoom room)
		{
			return room.Players.Select(p => (object)A("PlayerId", p.PlayerId, "PlayerIntId", p.PlayerIntId, "Name", p.Name, "Kunoichi", p.Kunoichi,
				"X", p.X, "Y", p.Y, "Dir", p.Dir, "Hp", p.Hp, "HpMax", p.HpMax)).ToArray();
		}

		static Dictionary<string, object> FieldState(FieldRoom room)
		{
			return A("nowTicks", DateTime.UtcNow.Ticks, "endTicks", room.EndTicks, "Enemys", room.Enemys.ToArray());
		}

		/// <summary> The room's players to everyone in it but except. </summary>
		static void SendLogins(FieldRoom room, Session except)
		{
			object logins = Logins(room);
			foreach (Session p in room.Players)
			{
				if (p != except) p.Send("MultiplayFieldPlayerLoginRutine", A("logins", logins));
			}
		}

		static void Encount(Session s, JsonElement args)
		{
			if (s.Field == null) return;
			int id = Arg<int>(args, "Id");
			Dictionary<string, object> unit = s.Field.Enemys.FirstOrDefault(e => (int)e["Id"] == id);
			if (unit == null || (int)unit["Hp"] <= 0) return;
			s.Send("MultiplayFieldEncount", A("unit", unit, "Host", RealtimeServer.Host, "Port", RealtimeServer.ListenPort));
		}

		static void LeaveField(Session s)
		{
			if (s.Field == null) return;
			FieldRoom room = s.Field;
			room.Players.Remove(s);
			s.Field = null;
			Console.WriteLine("RealtimeServer: " + s.Name + " retired from field " + room.Key);
			SendLogins(room, null);
			if (room.Players.Count == 0) s_Fields.Remove(room.Key);
		}

		// ---- battle ----

		static string Token(Session s)
		{
			string token;
			if (s_Tokens.TryGetValue(s, out token) == false)
			{
				token = Guid.NewGuid().ToString("N");
				s_Tokens[s] = token;
			}
			return token;
		}

		static void BattleAuth(Session s, JsonElement args)
		{
			s.ReadPlayer(Arg<string>(args, "Json"));
			int enemyId = Arg<int>(args, "EnemyID");
			int hp = Arg<int>(args, "Hp");
			if (hp > 0) { s.Hp = hp; s.HpMax = Math.Max(s.HpMax, hp); }
			// The battle of the field room the player is in, else one battle per enemy id.
			FieldRoom field = s_Fields.Values.FirstOrDefault(f => f.Players.Any(p => p.PlayerId == s.PlayerId && p.PlayerId.Length > 0));
			string key = (field != null ? field.Key : "-") + "#" + enemyId;
			BattleRoom battle;
			if (s_Battles.TryGetValue(key, out battle) == false || battle.Won)
			{
				Dictionary<string, object> unit = field != null ? field.Enemys.FirstOrDefault(e => (int)e["Id"] == enemyId) : null;
				if (unit == null) unit = A("Id", enemyId, "EnemyId", enemyId, "X", 0, "Y", 0, "Hp", 100, "HpMax", 100);
				battle = new BattleRoom { Key = key, Field = field, Unit = unit, EnemyHp = Math.Max(1, (int)unit["Hp"]), EnemyHpMax = (int)unit["HpMax"] };
				s_Battles[key] = battle;
			}
			NameAndId(s, battle.Players);
			battle.Players.Add(s);
			s.Battle = battle;
			Console.WriteLine("RealtimeServer: " + s.Name + " joined battle " + key + ", " + battle.Players.Count + " in the battle");
			s.Send("MultiplayAuth", A("Result", 1, "Session", Token(s), "StartInfo", StartInfo(battle, s)));
			foreach (Session p in battle.Players)
			{
				if (p != s) p.Send("MultiplayBattleAssign", A("logins", new object[] { BattleLogin(s) }, "logouts", new int[0]));
			}
		}

		static Dictionary<string, object> BattleLogin(Session p)
		{
			return A("Kunoichi", p.Kunoichi, "PlayerIntId", p.PlayerIntId, "Name", p.Name, "Hp", p.Hp, "HpMax", p.HpMax, "TotalPower", 0, "BattleStatus", new object[0]);
		}

		/// <summary> The battle's start as s receives it: s first (the client takes slot 0 as itself), then the others. </summary>
		static Dictionary<string, object> StartInfo(BattleRoom battle, Session s)
		{
			Dictionary<string, object> unit = new Dictionary<string, object>(battle.Unit);
			unit["Hp"] = battle.EnemyHp;
			List<Session> players = battle.Players.OrderBy(p => p != s).ToList();
			return A("nowTicks", DateTime.UtcNow.Ticks,
				"logins", players.Select(p => (object)BattleLogin(p)).ToArray(),
				"PlayerCondition", players.Select(p => (object)A("BattleStatus", new object[0])).ToArray(),
				"EnemyCondition", new object[] { A("BattleStatus", new object[0], "point", 0, "HP", battle.EnemyHp, "isDown", battle.EnemyHp <= 0) },
				"FieldEnemyUnit", unit);
		}

		static void Command(Session s, bool forEnemy, JsonElement args)
		{
			BattleRoom battle = s.Battle;
			if (battle == null || battle.Won) return;
			int command = Arg<int>(args, "command");
			int target = Math.Max(0, Arg<int>(args, "target"));
			JsonElement info;
			if (args.TryGetProperty("info", out info) == false) info = default(JsonElement);
			int afterHp = s.Hp;
			if (forEnemy)
			{
				battle.EnemyHp = Math.Max(0, battle.EnemyHp - Damage);
				afterHp = battle.EnemyHp;
			}
			Dictionary<string, object> queue = A("actionId", command, "isPlayer", true, "isCounter", false, "actorIndexInt", s.PlayerIntId,
				"samuraiIndex", Arg<int>(info, "samurai"), "weaponIndex", Arg<int>(info, "weapon"), "skillIndex", Arg<int>(info, "skill"),
				"Condition", new object[] { A("targetIndex", target, "AfterHP", afterHp, "Hit", true, "Critical", false, "ElementCritical", false,
					"SupportHit", false, "SkillSamurai", 0, "SkillID", 0, "BattleStatus", new object[0]) },
				"ConditionExecutor", A("AfterHP", s.Hp, "Poison", false, "BattleStatus", new object[0]));
			Console.WriteLine("RealtimeServer: " + s.Name + " command " + command + " in battle " + battle.Key + ", enemy HP " + battle.EnemyHp);
			foreach (Session p in battle.Players) p.Send("MultiplayBattleQueue", A("queues", new object[] { queue }));
			if (battle.EnemyHp <= 0) Won(battle);
		}

		/// <summary> The battle's end: each player gets the first reward and its HP; the field enemy is beaten. </summary>
		static void Won(BattleRoom battle)
		{
			battle.Won = true;
			Console.WriteLine("RealtimeServer: battle " + battle.Key + " won");
			foreach (Session p in battle.Players)
			{
				p.Send("MultiplayBattleExitBattle", A("reward", A("reward", new byte[] { 0 }, "hp", p.Hp)));
			}
			battle.Unit["Hp"] = 0;
			FieldRoom field = battle.Field;
			if (field == null) return;
			foreach (Session p in field.Players) p.Send("MultiplayFieldRutine", A("field", FieldState(field)));
			if (field.Enemys.All(e => (int)e["Hp"] <= 0))
			{
				Console.WriteLine("RealtimeServer: field " + field.Key + " cleared");
				foreach (Session p in field.Players) p.Send("MultiplayFieldResult", A("clear", true));
			}
		}

		static void LeaveBattle(Session s)
		{
			BattleRoom battle = s.Battle;
			if (battle == null) return;
			battle.Players.Remove(s);
			s.Battle = null;
			foreach (Session p in battle.Players) p.Send("MultiplayBattleAssign", A("logins", new object[0], "logouts", new[] { s.PlayerIntId }));
			if (battle.Players.Count == 0 && s_Battles.ContainsKey(battle.Key) && s_Battles[battle.Key] == battle) s_Battles.Remove(battle.Key);
		}

		/// <summary> Takes back a suspended or cut battle session on a new connection. </summary>
		static void Resume(Session s, JsonElement args)
		{
			string token = Arg<string>(args, "Session");
			Session old = s_Tokens.FirstOrDefault(t => t.Value == token).Key;
			BattleRoom battle = old != null ? old.Battle : null;
			if (old == null || battle == null)
			{
				s.Send("MultiplayResume", A("Result", 0));
				return;
			}
			s.PlayerId = old.PlayerId; s.PlayerIntId = old.PlayerIntId; s.Name = old.Name; s.Kunoichi = old.Kunoichi; s.Hp = old.Hp; s.HpMax = old.HpMax;
			int index = battle.Players.IndexOf(old);
			if (index >= 0) battle.Players[index] = s; else battle.Players.Add(s);
			old.Battle = null;
			s.Battle = battle;
			s_Tokens.Remove(old);
			s_Tokens[s] = token;
			s.Send("MultiplayResume", A("Result", battle.Won ? 3 : 1, "StartInfo", StartInfo(battle, s)));
			if (battle.Won) s.Send("MultiplayBattleExitBattle", A("reward", A("reward", new byte[] { 0 }, "hp", s.Hp)));
		}

		// ---- chat ----

		static void Chat(Session s, string text)
		{
			List<Session> members = s.Battle != null ? s.Battle.Players : s.Field != null ? s.Field.Players : null;
			if (members == null) return;
			Dictionary<string, object> message = A("Id", s_NextChat++, "DateTime", DateTime.Now, "KunoichiId", s.Kunoichi,
				"PlayerId", s.PlayerId, "DisplayName", s.Name, "Message", text);
			(s.Battle != null ? s.Battle.Chat : s.Field.Chat).Add(message);
			foreach (Session p in members) p.Send("ChatNotifyMessage", A("message", message));
		}
	}
}
