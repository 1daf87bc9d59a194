// Stands in for the game's server (its auth, game, CDN and banner hosts), which can't be had here: a console
// program serving HTTP on 127.0.0.1 with one in-memory player (Player.cs). The port is the first argument, else
// the environment variable SAMURAI_SERVER_PORT, else 8080; the client finds it through SAMURAI_SERVER.
// Every API path of the client (api/v1/<group>/<name>, handlers in *Api.cs) answers 200 with a JSON object holding
// "code" 0 (or an eApiResponseCode the client branches on), "Notices" [] and every key its response class reads; a
// call the player can't make (an unknown serial or quest, too little money) answers an HTTP error status. Request
// bodies are read as the client sends them: JSON whose objects end in a trailing comma (or form fields), GET
// parameters in the query (arrays as one comma list).
// HostGet and GameStatusGet name this server as Game, <base>cdn/ as CDN and <base>banner/ as Banner. The CDN answers
// the DLC manifests empty and the asset-bundle manifest as an empty bundle, so assets load from the local resources.
// In-app purchases answer unpaid: the gem list is served, and no call here turns money into gems. Signatures,
// nonces and access tokens are accepted unchecked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
	/// <summary> One JSON object of an answer. </summary>
	public class J : Dictionary<string, object>
	{
	}

	/// <summary> A game answer: "code" 0 (OK) and no notices, plus the keys added to it. </summary>
	public class Ok : J
	{
		public Ok()
		{
			this["code"] = 0;
			this["Notices"] = new object[0];
		}
	}

	/// <summary> Thrown by a handler to answer with an HTTP error status. </summary>
	public class HttpError : Exception
	{
		public readonly int Status;
		public HttpError(int status, string message) : base(message) { Status = status; }
	}

	/// <summary> The fields of a request: a JSON object (POST body, nested object) or the query (GET). </summary>
	public class Fields
	{
		readonly JsonElement m_Obj;
		readonly bool m_IsJson;
		readonly Dictionary<string, string> m_Query;

		public Fields(JsonElement obj) { m_Obj = obj; m_IsJson = obj.ValueKind == JsonValueKind.Object; }
		public Fields(Dictionary<string, string> query) { m_Query = query ?? new Dictionary<string, string>(); }

		public static readonly Fields Empty = new Fields(new Dictionary<string, string>());

		public bool Has(string key)
		{
			if (m_Query != null) return m_Query.ContainsKey(key);
			JsonElement e;
			return m_IsJson && m_Obj.TryGetProperty(key, out e) && e.ValueKind != JsonValueKind.Null;
		}

		JsonElement? Get(string key)
		{
			JsonElement e;
			if (m_IsJson && m_Obj.TryGetProperty(key, out e) && e.ValueKind != JsonValueKind.Null) return e;
			return null;
		}

		static string Text(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return "true";
				case JsonValueKind.False: return "false";
				case JsonValueKind.Number: return e.GetRawText();
				default: return null;
			}
		}

		static long ToLong(string s)
		{
			if (string.IsNullOrWhiteSpace(s)) return 0;
			s = s.Trim();
			if (s == "true") return 1;
			if (s == "false") return 0;
			long l;
			if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
			double d;
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
		}

		static bool ToBool(string s)
		{
			if (s == null) return false;
			s = s.Trim().ToLowerInvariant();
			return s == "true" || (s != "false" && s != "" && ToLong(s) != 0);
		}

		public string Str(string key)
		{
			if (m_Query != null) { string q; return m_Query.TryGetValue(key, out q) ? q : ""; }
			JsonElement? e = Get(key);
			return e.HasValue ? (Text(e.Value) ?? "") : "";
		}

		public long Long(string key) { return ToLong(Str(key)); }
		public int Int(string key) { return (int)Long(key); }
		public uint UInt(string key) { return (uint)Long(key); }
		public bool Bool(string key) { return ToBool(Str(key)); }

		/// <summary> An array as its items' text (a JSON array, or a comma list in the query). </summary>
		public string[] Strs(string key)
		{
			if (m_Query != null)
			{
				string q;
				if (m_Query.TryGetValue(key, out q) == false || q.Length == 0) return new string[0];
				return q.Split(',');
			}
			JsonElement? e = Get(key);
			if (e.HasValue == false) return new string[0];
			if (e.Value.ValueKind != JsonValueKind.Array) return new[] { Text(e.Value) ?? "" };
			List<string> list = new List<string>();
			foreach (JsonElement x in e.Value.EnumerateArray()) list.Add(Text(x) ?? "");
			return list.ToArray();
		}

		public long[] Longs(string key) { return Array.ConvertAll(Strs(key), ToLong); }
		public int[] Ints(string key) { return Array.ConvertAll(Strs(key), s => (int)ToLong(s)); }
		public uint[] UInts(string key) { return Array.ConvertAll(Strs(key), s => (uint)ToLong(s)); }
		public bool[] Bools(string key) { return Array.ConvertAll(Strs(key), ToBool); }

		/// <summary> A nested object (empty when absent). </summary>
		public Fields Obj(string key)
		{
			JsonElement? e = Get(key);
			return (e.HasValue && e.Value.ValueKind == JsonValueKind.Object) ? new Fields(e.Value) : Empty;
		}

		/// <summary> An array of nested objects. </summary>
		public List<Fields> Objs(string key)
		{
			List<Fields> list = new List<Fields>();
			JsonElement? e = Get(key);
			if (e.HasValue && e.Value.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement x in e.Value.EnumerateArray()) list.Add(new Fields(x));
			}
			return list;
		}
	}

	/// <summary> One call as a handler sees it. </summary>
	public class Call
	{
		/// <summary> The request's fields. </summary>
		public Fields In;
		/// <summary> This server's base URL as the client reached it (ends in "/"). </summary>
		public string BaseUrl;
		/// <summary> The player. </summary>
		public Player P { get { return Player.Current; } }
	}

	public static class Program
	{
		/// <summary> path (no leading "/") to handler. </summary>
		public static readonly Dictionary<string, Func<Call, object>> Routes = new Dictionary<string, Func<Call, object>>();

		/// <summary> The file name of the DLC manifests (cDefine.DLCMANIFEST_FILE_NAME). </summary>
		const string DlcManifestName = "03729d9a8612fade0d05838f49d32fb2";
		/// <summary> The asset-bundle folder, whose bundle of the same name is the asset-bundle manifest. </summary>
		const string AssetBundleFolder = "5c8c7cf0973a7f89471fdf7863f94be4";

		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary> A time as the client reads it (2015-04-01T09:30:00+09:00). </summary>
		public static string Time(DateTimeOffset t)
		{
			return t.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
		}

		public static int Main(string[] args)
		{
			int port = 8080;
			string text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SAMURAI_SERVER_PORT");
			if (string.IsNullOrEmpty(text) == false && int.TryParse(text, out port) == false)
			{
				Console.Error.WriteLine("usage: GameServer [port]   (or SAMURAI_SERVER_PORT; default 8080)");
				return 2;
			}

			AuthApi.Register();
			UnitApi.Register();
			ShopApi.Register();
			QuestApi.Register();
			FriendApi.Register();

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try
			{
				RealtimeServer.Start(RealtimeServer.Port);
				listener.Start();
			}
			catch (HttpListenerException e)
			{
				Console.Error.WriteLine("GameServer: can't listen on 127.0.0.1:" + port + " (" + e.Message + ")");
				return 1;
			}
			Console.WriteLine("GameServer: listening on http://127.0.0.1:" + port + "/ (" + Routes.Count + " API paths)");

			// One request at a time, so that each call sees the player as the one before left it.
			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				try
				{
					Handle(ctx);
				}
				catch (Exception e)
				{
					Console.WriteLine("GameServer: " + e);
				}
			}
		}

		static void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string path = req.Url.AbsolutePath.TrimStart('/');
			string baseUrl = "http://" + (string.IsNullOrEmpty(req.UserHostName) ? req.Url.Authority : req.UserHostName) + "/";
			int status = 200;
			byte[] body;
			string type = "application/json; charset=utf-8";

			Func<Call, object> handler;
			if (Routes.TryGetValue(path.TrimEnd('/'), out handler))
			{
				string text = "";
				if (req.HasEntityBody)
				{
					using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) text = r.ReadToEnd();
				}
				Call call = new Call { BaseUrl = baseUrl, In = ReadFields(req, text) };
				object answer;
				try
				{
					answer = handler(call);
				}
				catch (HttpError e)
				{
					status = e.Status;
					answer = new J { { "code", status }, { "message", e.Message } };
				}
				catch (Exception e)
				{
					Console.WriteLine("GameServer: " + path + ": " + e);
					status = 500;
					answer = new J { { "code", status }, { "message", e.Message } };
				}
				body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, s_Json));
			}
			else if (path.StartsWith("cdn/"))
			{
				type = "application/octet-stream";
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (name == DlcManifestName)
				{
					// No DLC: every asset loads from the local resources.
					body = new byte[0];
				}
				else if (name == AssetBundleFolder)
				{
					body = EmptyBundle();
				}
				else
				{
					status = 404;
					body = new byte[0];
				}
			}
			else if (path.StartsWith("banner/"))
			{
				// Banner texts and images: none are published.
				type = "text/plain; charset=utf-8";
				body = new byte[0];
			}
			else
			{
				status = 404;
				body = Encoding.UTF8.GetBytes("{\"code\":404,\"message\":\"no such path\"}");
			}

			Console.WriteLine(req.HttpMethod + " /" + path + (req.Url.Query.Length > 0 ? req.Url.Query : "") + " -> " + status);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		/// <summary> The fields of a request: the JSON body if there is one, else the form fields and the query. </summary>
		static Fields ReadFields(HttpListenerRequest req, string body)
		{
			if (string.IsNullOrWhiteSpace(body) == false && body.TrimStart().StartsWith("{"))
			{
				try
				{
					JsonDocument doc = JsonDocument.Parse(body, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
					return new Fields(doc.RootElement);
				}
				catch (JsonException e)
				{
					Console.WriteLine("GameServer: unreadable body (" + e.Message + "): " + body);
				}
			}
			Dictionary<string, string> query = new Dictionary<string, string>();
			foreach (string key in req.QueryString.AllKeys)
			{
				if (key != null) query[key] = req.QueryString[key];
			}
			if (string.IsNullOrWhiteSpace(body) == false && body.Contains('='))
			{
				System.Collections.Specialized.NameValueCollection form = System.Web.HttpUtility.ParseQueryString(body);
				foreach (string key in form.AllKeys)
				{
					if (key != null) query[key] = form[key];
				}
			}
			return new Fields(query);
		}

		/// <summary> A bundle holding nothing (the engine's stand-in reads a bundle as a zip archive). </summary>
		static byte[] EmptyBundle()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (System.IO.Compression.ZipArchive zip = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create, true))
				{
				}
				return ms.ToArray();
			}
		}
	}
}
