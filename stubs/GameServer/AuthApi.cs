// Stands in for the game server's boot and account APIs: auth (host, register, access token, passcode, migration),
// player (sign-up, sign-in, record, name, profile, stamina), common (status, time, options, error report),
// officialinfo, tutorial, notification, campaign and debug.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public static class AuthApi
	{
		/// <summary> The DLC version the server names (the CDN's folder; no DLC is published). </summary>
		public const string DlcVersion = "1";
		/// <summary> Seconds an access token lives. </summary>
		const long TokenSeconds = 3600;
		/// <summary> Gems for a full stamina charge (Param/Management GemCost row 0). </summary>
		const long ApChargeGem = 0;
		/// <summary> The login bonus of each day of ten (Param/Management login bonus): money, the tenth day gems. </summary>
		static readonly Item[] LoginBonus = {
			new Item(Cat.Money, 0, 1000), new Item(Cat.Money, 0, 1000), new Item(Cat.Money, 0, 1000), new Item(Cat.Money, 0, 1000),
			new Item(Cat.Money, 0, 1000), new Item(Cat.Money, 0, 1000), new Item(Cat.Money, 0, 1000), new Item(Cat.Money, 0, 1000),
			new Item(Cat.Money, 0, 1000), new Item(Cat.Gem, 0, 5),
		};

		static readonly Random s_Random = new Random();

		public static void Register()
		{
			var r = Program.Routes;
			// auth
			r["api/v1/auth/host"] = HostGet;
			r["api/v1/auth/register"] = AuthRegister;
			r["api/v1/auth/accesstoken"] = AuthAccessToken;
			r["api/v1/auth/passcode"] = AuthPasscode;
			r["api/v1/auth/migrate"] = AuthMigrate;
			r["api/v1/auth/achievementmigrate"] = AchievementMigrate;
			// player
			r["api/v1/player/signup"] = Signup;
			r["api/v1/player/signin"] = Signin;
			r["api/v1/player/param"] = c => new Ok { { "param", c.P.ToParam() } };
			r["api/v1/player/name"] = PlayerSetName;
			r["api/v1/player/profile"] = PlayerSetProfile;
			r["api/v1/player/charge"] = PlayerChargeAp;
			// common
			r["api/v1/common/status"] = GameStatusGet;
			// The clock to the millisecond, so the client's clock is not behind the whole-second times the server hands out.
			r["api/v1/common/time"] = c => new Ok { { "param", DateTimeOffset.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", System.Globalization.CultureInfo.InvariantCulture) } };
			r["api/v1/common/optionget"] = OptionParamGet;
			r["api/v1/common/optionset"] = OptionParamSet;
			r["api/v1/common/errorreport"] = ErrorReport;
			// official info
			r["api/v1/officialinfo/maintenance"] = c => new Ok {
				{ "is_maintenance", false }, { "hardware_maintenance", false }, { "message_schedule", "" }, { "message_body", "" },
			};
			r["api/v1/officialinfo/simple"] = c => new Ok { { "newestID", 0 } };
			// tutorial
			r["api/v1/tutorial/get"] = c => new Ok { { "process", c.P.Tutorial }, { "updated_at", Program.Time(c.P.TutorialAt) } };
			r["api/v1/tutorial/set"] = TutorialProcessSet;
			// notification
			r["api/v1/notification/get"] = c => new Ok { { "Param", c.P.Notifications } };
			r["api/v1/notification/set"] = LocalNotificationSet;
			// campaign: the home's banners, from the server's start for a week (IDs apart from campaign 0, the event quest's)
			r["api/v1/campaign/get"] = c => new Ok { { "Param", new[] {
				Banner(1, "HomeTraining", "banner_training.png"),
				Banner(2, "CommonMovieMain?Movie=Movie/op&ReturnScene=HomeMain", "banner_movie.png") } } };
			// debug
			r["api/v1/debug/questunlock"] = DebugQuestUnlock;
			r["api/v1/debug/simple"] = c => new Ok { { "helloWorld", "Hello World " + c.In.Int("num") } };
			r["api/v1/debug/test"] = DebugTest;
		}

		/// <summary> A campaign banner in service now that links to the scene. </summary>
		static J Banner(int id, string scene, string banner)
		{
			return new J { { "ID", id }, { "Priority", id }, { "Banner", banner }, { "Scene", scene },
				{ "StartTime", Program.Time(QuestApi.CampaignStart) }, { "EndTime", Program.Time(QuestApi.CampaignStart.AddDays(7)) } };
		}

		static string Hex(int bytes)
		{
			byte[] b = new byte[bytes];
			s_Random.NextBytes(b);
			return Convert.ToHexString(b).ToLowerInvariant();
		}

		// ---- auth ----

		static object HostGet(Call c)
		{
			return new Ok { { "Game", c.BaseUrl }, { "CDN", c.BaseUrl + "cdn/" }, { "Banner", c.BaseUrl + "banner/" } };
		}

		static object AuthRegister(Call c)
		{
			Player p = c.P;
			p.Udid = c.In.Str("udid");
			p.SecretKey = c.In.Str("secret_key");
			p.DeviceId = Hex(16);
			return new Ok { { "device_id", p.DeviceId } };
		}

		static object AuthAccessToken(Call c)
		{
			Player p = c.P;
			// The one player answers to any device: a device registered before the server restarted keeps playing.
			if (string.IsNullOrEmpty(p.DeviceId)) p.DeviceId = c.In.Str("device_id");
			p.AccessToken = Hex(32);
			return new Ok { { "access_token", p.AccessToken }, { "expires_in", TokenSeconds } };
		}

		static object AuthPasscode(Call c)
		{
			c.P.Passcode = s_Random.Next(10000000, 100000000).ToString();
			return new Ok { { "passcode", c.P.Passcode }, { "expires_in", 86400 } };
		}

		static object AuthMigrate(Call c)
		{
			string code = c.In.Str("passcode");
			if (string.IsNullOrEmpty(c.P.Passcode) || code != c.P.Passcode)
			{
				throw new HttpError(404, "no account has this passcode");
			}
			c.P.Passcode = "";
			return new Ok { { "old_device_id", c.P.DeviceId } };
		}

		static object AchievementMigrate(Call c)
		{
			// The account SDK's stand-in signs nobody in, so no account is linked to a mail address.
			throw new HttpError(404, "no account is linked to " + c.In.Str("email"));
		}

		// ---- common ----

		static object GameStatusGet(Call c)
		{
			return new Ok {
				{ "Game", c.BaseUrl }, { "CDN", c.BaseUrl + "cdn/" }, { "Banner", c.BaseUrl + "banner/" }, { "Chat", "" },
				{ "Exist", c.P.Exists }, { "Terms", false }, { "DlcVersion", DlcVersion }, { "Banned", false }, { "Closed", false },
				{ "CloseUntil", "" }, { "ShortId", c.P.InviteCode.ToString() }, { "FgGstatus", "Hide" }, { "FgGurl", "" },
				{ "Host", "" }, { "Port", 0 }, { "RoomId", 0 }, { "QuestId", 0 },
			};
		}

		static object OptionParamGet(Call c)
		{
			int[] o = c.P.Option;
			return new Ok { { "Param", new J { { "BgmVol", o[0] }, { "SeVol", o[1] }, { "VoiceVol", o[2] }, { "PushFlag", o[3] } } } };
		}

		static object OptionParamSet(Call c)
		{
			Fields f = c.In.Obj("Param");
			c.P.Option = new[] { f.Int("BgmVol"), f.Int("SeVol"), f.Int("VoiceVol"), f.Int("PushFlag") };
			return new Ok();
		}

		static object ErrorReport(Call c)
		{
			foreach (Fields f in c.In.Objs("report"))
			{
				Console.WriteLine("GameServer: error report: " + f.Str("subject") + ": " + f.Str("body"));
			}
			return new Ok();
		}

		// ---- player ----

		static object Signup(Call c)
		{
			Player p = c.P;
			p.Name = c.In.Str("name");
			if (c.In.Has("udid")) p.Udid = c.In.Str("udid");
			bool created = p.Exists == false;
			p.Exists = true;
			return new Ok { { "is_created", created } };
		}

		static object Signin(Call c)
		{
			Player p = c.P;
			DateTimeOffset last = p.LastSignIn;
			p.LastSignIn = DateTimeOffset.Now;
			J none = new J { { "Item", Item.None }, { "Number", 0 }, { "Campaign", 0 } };
			J bonus = none;
			// The first sign-in of a day counts a login day and sends that day's bonus to the present box.
			if (last.Date != p.LastSignIn.Date)
			{
				Item it = LoginBonus[p.LoginDays++ % LoginBonus.Length];
				p.AddPresent(new Item(it.Category, it.ID, it.Count), "Login bonus");
				bonus = new J { { "Item", it.ToJson() }, { "Number", p.LoginDays }, { "Campaign", 0 } };
			}
			return new Ok {
				{ "last_signed_in_at", Program.Time(last == DateTimeOffset.MinValue ? p.LastSignIn : last) },
				{ "bonus_normal", bonus }, { "bonus_campaign", none }, { "bonus", bonus == none ? new object[0] : new object[] { bonus } },
			};
		}

		static object PlayerSetName(Call c)
		{
			c.P.Name = c.In.Str("name");
			return new Ok { { "name", c.P.Name } };
		}

		static object PlayerSetProfile(Call c)
		{
			c.P.Comment = c.In.Str("comment");
			return new Ok { { "comment", c.P.Comment } };
		}

		static object PlayerChargeAp(Call c)
		{
			Player p = c.P;
			Player.Require(p.PayGem(ApChargeGem), "gems");
			p.SetAp(p.ApMax);
			return new Ok { { "Ap", p.Ap }, { "ApAt", Program.Time(p.ApAt) }, { "GemFree", p.GemFree }, { "GemPaid", p.GemPaid } };
		}

		// ---- tutorial, notification ----

		static object TutorialProcessSet(Call c)
		{
			c.P.Tutorial = c.In.Int("process");
			c.P.TutorialAt = DateTimeOffset.Now;
			return new Ok();
		}

		static object LocalNotificationSet(Call c)
		{
			c.P.Notifications = c.In.Objs("Param").Select(f => new J {
				{ "title", f.Str("title") }, { "content", f.Str("content") }, { "time", f.Str("time") }, { "tag", f.Int("tag") },
			}).ToList();
			return new Ok();
		}

		// ---- debug ----

		static object DebugQuestUnlock(Call c)
		{
			for (int id = c.In.Int("start_id"); id <= c.In.Int("end_id"); id++)
			{
				c.P.QuestFlags[id] = c.P.QuestFlag(id) | QuestApi.FlagUnlock;
			}
			return new Ok();
		}

		static object DebugTest(Call c)
		{
			return new Ok {
				{ "typeBool", c.In.Bool("typeBool") }, { "typeSbyte", c.In.Int("typeSbyte") }, { "typeByte", 1 }, { "typeShort", 2 },
				{ "typeUshort", 3 }, { "typeInt", 4 }, { "typeUint", 5 }, { "typeLong", 6 }, { "typeUlong", 7 },
			};
		}
	}
}
