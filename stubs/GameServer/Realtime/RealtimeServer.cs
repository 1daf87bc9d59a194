// Stands in for the game's realtime co-op servers (reception/gateway, field and battle servers, and the chat of
// their rooms), which can't be had here. One TCP listener on 127.0.0.1 serves them all; the port is
// SAMURAI_REALTIME_PORT, else 8082 (the client's cServerSettings.realtimePort, and what MultiBegin should answer).
// The wire is the client's (src/RpcClient/RpcConnection.cs): one JSON object a line, {"m":"<MethodId name>","a":{...}}.
// It logs players in (MultiplayAuth), puts them in a field room per (quest, room) and a battle room per field enemy,
// relays moves, battle actions and chat to the room, and reports the battle's end (MultiplayBattleExitBattle) and the
// quest's (MultiplayFieldResult) when every field enemy is beaten. Enemies take a fixed damage a hit and never attack.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	/// <summary> The realtime servers' stand-in: Start(port) listens in the background and returns. </summary>
	public static class RealtimeServer
	{
		public const int DefaultPort = 8082;
		public const string Host = "127.0.0.1";

		/// <summary> SAMURAI_REALTIME_PORT, else 8082. </summary>
		public static int Port
		{
			get
			{
				int port;
				string text = Environment.GetEnvironmentVariable("SAMURAI_REALTIME_PORT");
				return (string.IsNullOrEmpty(text) == false && int.TryParse(text, out port)) ? port : DefaultPort;
			}
		}

		internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };
		internal static readonly object Lock = new object();
		internal static int ListenPort;

		static TcpListener s_Listener;

		public static void Start(int port)
		{
			s_Listener = new TcpListener(IPAddress.Loopback, port);
			s_Listener.Start();
			ListenPort = ((IPEndPoint)s_Listener.LocalEndpoint).Port;
			Console.WriteLine("RealtimeServer: listening on " + Host + ":" + ListenPort);
			Thread accept = new Thread(AcceptLoop) { IsBackground = true, Name = "RealtimeServer" };
			accept.Start();
		}

		public static void Stop()
		{
			if (s_Listener != null) s_Listener.Stop();
		}

		static void AcceptLoop()
		{
			while (true)
			{
				TcpClient tcp;
				try { tcp = s_Listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				Session session = new Session(tcp);
				Thread t = new Thread(session.Run) { IsBackground = true, Name = "RealtimeSession" };
				t.Start();
			}
		}
	}

	/// <summary> One client connection: reads its lines and hands them to Rooms under the lock. </summary>
	internal class Session
	{
		readonly TcpClient m_Tcp;
		readonly NetworkStream m_Stream;
		readonly object m_WriteLock = new object();

		// Who is on this connection, once logged in.
		public string PlayerId = "";
		public int PlayerIntId;
		public string Name = "";
		public int Kunoichi;
		public int Hp = 100, HpMax = 100;
		public int X, Y, Dir;
		public FieldRoom Field;
		public BattleRoom Battle;
		public bool Suspended;

		public Session(TcpClient tcp)
		{
			m_Tcp = tcp;
			m_Tcp.NoDelay = true;
			m_Stream = tcp.GetStream();
		}

		public void Run()
		{
			try
			{
				StreamReader reader = new StreamReader(m_Stream, new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Trim().Length == 0) continue;
					using (JsonDocument doc = JsonDocument.Parse(line))
					{
						JsonElement root = doc.RootElement;
						string method = root.GetProperty("m").GetString();
						JsonElement args;
						if (root.TryGetProperty("a", out args) == false) args = default(JsonElement);
						lock (RealtimeServer.Lock)
						{
							Rooms.Handle(this, method, args);
						}
					}
				}
			}
			catch (Exception e)
			{
				if ((e is IOException) == false && (e is ObjectDisposedException) == false) Console.WriteLine("RealtimeServer: " + e);
			}
			lock (RealtimeServer.Lock)
			{
				Rooms.Disconnected(this);
			}
			Close();
		}

		public void Send(string method, object args)
		{
			Dictionary<string, object> message = new Dictionary<string, object> { { "m", method }, { "a", args } };
			byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(message, RealtimeServer.Json) + "\n");
			lock (m_WriteLock)
			{
				try { m_Stream.Write(bytes, 0, bytes.Length); }
				catch (Exception) { }
			}
		}

		public void Close()
		{
			try { m_Tcp.Close(); }
			catch (Exception) { }
		}

		/// <summary> Reads the player from the MultiBegin answer the client passes on (param.PlayerId, Id, Name, Kunoichi.ID). </summary>
		public void ReadPlayer(string json)
		{
			if (string.IsNullOrEmpty(json)) return;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					JsonElement param;
					if (doc.RootElement.TryGetProperty("param", out param) == false || param.ValueKind != JsonValueKind.Object) return;
					JsonElement e;
					if (param.TryGetProperty("PlayerId", out e) && e.ValueKind == JsonValueKind.String && e.GetString().Length > 0) PlayerId = e.GetString();
					if (param.TryGetProperty("Id", out e) && e.ValueKind == JsonValueKind.Number) PlayerIntId = (int)e.GetInt64();
					if (param.TryGetProperty("Name", out e) && e.ValueKind == JsonValueKind.String) Name = e.GetString();
					JsonElement kunoichi;
					if (param.TryGetProperty("Kunoichi", out kunoichi) && kunoichi.ValueKind == JsonValueKind.Object
						&& kunoichi.TryGetProperty("ID", out e) && e.ValueKind == JsonValueKind.Number) Kunoichi = (int)e.GetInt64();
				}
			}
			catch (JsonException)
			{
			}
		}
	}
}
