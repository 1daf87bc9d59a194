// Stands in for the game server's friend and spa APIs. The other players are the in-memory player's fixed
// acquaintances (Player.Others): one friend, one who asked to be a friend, one stranger. Requests, acceptance and
// removal change where each stands; at the spa the player's kunoichi rests and friends' kunoichi can be washed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public static class FriendApi
	{
		/// <summary> Life a kunoichi has when rested (Param/Kunoichi row 1). </summary>
		const uint KunoichiLife = 100;
		/// <summary> Gems for a spa stay outside the free time. </summary>
		const long SpaGem = 1;
		/// <summary> Player exp for washing a friend's kunoichi (Param/Exp PlayerExp SpaExp by the friend's level: 10 at every level). </summary>
		const uint SpaExp = 10;

		/// <summary> The friends whose kunoichi the player washed. </summary>
		static readonly HashSet<uint> s_Washed = new HashSet<uint>();

		public static void Register()
		{
			var r = Program.Routes;
			r["api/v1/friend/get"] = FriendGet;
			r["api/v1/friend/list"] = FriendListGet;
			r["api/v1/friend/request"] = FriendRequest;
			r["api/v1/friend/requestcount"] = c => new Ok { { "count", c.P.Others.Count(o => o.State == FriendState.Requested) } };
			r["api/v1/friend/accept"] = c => new Ok { ["code"] = Accept(c.P, c.In.UInt("player_id"), c.In.Bool("accept")) };
			r["api/v1/friend/acceptlist"] = FriendListAccept;
			r["api/v1/friend/remove"] = FriendRemove;

			r["api/v1/spa/friends"] = SpaFriends;
			r["api/v1/spa/takein"] = SpaTakeIn;
			r["api/v1/spa/takeout"] = SpaTakeOut;
			r["api/v1/spa/wash"] = SpaWash;
		}

		// ---- friend ----

		static object FriendGet(Call c)
		{
			uint id = c.In.UInt("id");
			Other o = c.P.Others.FirstOrDefault(x => x.ID == id);
			if (o == null)
			{
				J blank = new J {
					{ "ID", 0 }, { "Level", 0 }, { "Name", "" }, { "Comment", "" }, { "Samurai", new Samurai().ToJson() },
					{ "Weapon", new Weapon().ToJson() }, { "Time", Program.Time(DateTimeOffset.Now) }, { "Status", false },
				};
				return new Ok { { "exist", false }, { "param", blank } };
			}
			return new Ok { { "exist", true }, { "param", o.ToJson() } };
		}

		static object FriendListGet(Call c)
		{
			int list = c.In.Int("id");
			IEnumerable<Other> others = c.P.Others;
			switch (list)
			{
				case 0: others = others.Where(o => o.State == FriendState.Normal); break;
				case 1: others = others.Where(o => o.State == FriendState.Request); break;
				case 2: others = others.Where(o => o.State == FriendState.Requested); break;
				// Quest: helpers, friends first.
				default: others = others.OrderBy(o => o.State == FriendState.Normal ? 0 : 1); break;
			}
			return new Ok { { "friends", others.Select(o => o.ToJson()).ToList() } };
		}

		static object FriendRequest(Call c)
		{
			Other o = c.P.FindOther(c.In.UInt("player_id"));
			if (o == null) throw new HttpError(404, "no player " + c.In.UInt("player_id"));
			switch (o.State)
			{
				case FriendState.Normal:
					return new Ok { ["code"] = Code.FriendAlreadyFriend };
				case FriendState.Requested:
					o.State = FriendState.Normal;
					break;
				default:
					o.State = FriendState.Request;
					break;
			}
			o.Time = DateTimeOffset.Now;
			return new Ok();
		}

		/// <summary> Answers a friend request; the code (OK, or FriendAlreadyRemoved when there is no request). </summary>
		static int Accept(Player p, uint id, bool accept)
		{
			Other o = p.FindOther(id);
			if (o == null || o.State != FriendState.Requested) return Code.FriendAlreadyRemoved;
			o.State = accept ? FriendState.Normal : FriendState.None;
			o.Time = DateTimeOffset.Now;
			return Code.OK;
		}

		static object FriendListAccept(Call c)
		{
			bool accept = c.In.Bool("accept");
			int code = Code.OK;
			foreach (uint id in c.In.UInts("player_id"))
			{
				int one = Accept(c.P, id, accept);
				if (code == Code.OK) code = one;
			}
			return new Ok { ["code"] = code };
		}

		static object FriendRemove(Call c)
		{
			Other o = c.P.FindOther(c.In.UInt("player_id"));
			if (o == null || o.State != FriendState.Normal) return new Ok { ["code"] = Code.FriendAlreadyRemoved };
			o.State = FriendState.None;
			return new Ok();
		}

		// ---- spa ----

		static object SpaFriends(Call c)
		{
			return new Ok { { "FriendKunoichi", c.P.Others.Where(o => o.State == FriendState.Normal).Select(o => new J {
				{ "KunoichiId", o.KunoichiId }, { "FriendId", o.ID } }).ToList() } };
		}

		static object SpaTakeIn(Call c)
		{
			Player p = c.P;
			Kunoichi k = p.FindKunoichi((uint)c.In.Int("kunoichi"));
			if (c.In.Bool("free") == false) Player.Require(p.PayGem(SpaGem), "gems");
			k.Spa = Math.Clamp(c.In.Int("spa"), 1, 255);
			k.Life = KunoichiLife;
			k.LifeAt = DateTimeOffset.Now;
			return new Ok {
				{ "gem_free", p.GemFree }, { "gem_paid", p.GemPaid }, { "life", k.Life }, { "life_at", Program.Time(k.LifeAt) }, { "money", p.Money },
			};
		}

		static object SpaTakeOut(Call c)
		{
			Player p = c.P;
			Kunoichi k = p.FindKunoichi((uint)c.In.Int("kunoichi"));
			Other washer = p.FindOther(k.WashedBy);
			k.Spa = 0;
			k.WashedBy = 0;
			return new Ok { { "param", k.ToJson() }, { "friend_name", washer != null ? washer.Name : "" } };
		}

		static object SpaWash(Call c)
		{
			uint friend = c.In.UInt("Friend");
			Other o = c.P.FindOther(friend);
			if (o == null || o.State != FriendState.Normal) return new Ok { ["code"] = Code.FriendAlreadyRemoved };
			if (s_Washed.Add(friend) == false) return new Ok { ["code"] = Code.SpaAlreadyWashed };
			c.P.AddExp(SpaExp);
			// Washing a friend's kunoichi is returned in kind: the friend washes the player's kunoichi at the spa.
			foreach (Kunoichi k in c.P.KunoichiList) if (k.Spa != 0 && k.WashedBy == 0) k.WashedBy = friend;
			return new Ok();
		}
	}
}
