using System;

namespace Samurai.Network
{
	/// <summary>
	/// 接続先の設定.
	/// ベース URL は環境変数 SAMURAI_SERVER(既定 http://127.0.0.1:8080/)から取り, 認証・ゲーム・CDN・バナーで共通.
	/// チャットは SAMURAI_CHAT_HOST(既定 127.0.0.1)と SAMURAI_CHAT_PORT(既定 8081).
	/// マルチプレイの受付サーバ(MultiBegin がホストを返さないとき)は SAMURAI_REALTIME_HOST(既定 127.0.0.1)と SAMURAI_REALTIME_PORT(既定 8082).
	/// HostGet / GameStatusGet の応答が来ればそちらが使われる(cNetworkManager).
	/// </summary>
	public static class cServerSettings
	{
		/// <summary> ベース URL の環境変数 </summary>
		public const string ENV_SERVER		= "SAMURAI_SERVER";
		/// <summary> チャットのホストの環境変数 </summary>
		public const string ENV_CHAT_HOST	= "SAMURAI_CHAT_HOST";
		/// <summary> チャットのポートの環境変数 </summary>
		public const string ENV_CHAT_PORT	= "SAMURAI_CHAT_PORT";
		/// <summary> マルチプレイ受付サーバのホストの環境変数 </summary>
		public const string ENV_REALTIME_HOST	= "SAMURAI_REALTIME_HOST";
		/// <summary> マルチプレイ受付サーバのポートの環境変数 </summary>
		public const string ENV_REALTIME_PORT	= "SAMURAI_REALTIME_PORT";

		/// <summary> ベース URL の既定値 </summary>
		public const string DEFAULT_SERVER		= "http://127.0.0.1:8080/";
		/// <summary> チャットのホストの既定値 </summary>
		public const string DEFAULT_CHAT_HOST	= "127.0.0.1";
		/// <summary> チャットのポートの既定値 </summary>
		public const int DEFAULT_CHAT_PORT		= 8081;
		/// <summary> マルチプレイ受付サーバのホストの既定値 </summary>
		public const string DEFAULT_REALTIME_HOST	= "127.0.0.1";
		/// <summary> マルチプレイ受付サーバのポートの既定値 </summary>
		public const int DEFAULT_REALTIME_PORT		= 8082;

		/// <summary> ベース URL("/" で終わる). </summary>
		public static string baseURL
		{
			get
			{
				string url = Environment.GetEnvironmentVariable(ENV_SERVER);
				if (string.IsNullOrEmpty(url))
				{
					url = DEFAULT_SERVER;
				}
				return url.EndsWith("/") ? url : url + "/";
			}
		}

		/// <summary> 認証サーバー. </summary>
		public static string authURL { get { return baseURL; } }
		/// <summary> ゲームサーバー. </summary>
		public static string gameURL { get { return baseURL; } }
		/// <summary> CDN サーバー. </summary>
		public static string cdnURL { get { return baseURL; } }
		/// <summary> バナー用サーバー. </summary>
		public static string bannerURL { get { return baseURL; } }

		/// <summary> チャットサーバーのホスト. </summary>
		public static string chatIP
		{
			get
			{
				string host = Environment.GetEnvironmentVariable(ENV_CHAT_HOST);
				return string.IsNullOrEmpty(host) ? DEFAULT_CHAT_HOST : host;
			}
		}

		/// <summary> チャットサーバーのポート. </summary>
		public static int chatPort
		{
			get
			{
				int port;
				string value = Environment.GetEnvironmentVariable(ENV_CHAT_PORT);
				return (string.IsNullOrEmpty(value) == false && int.TryParse(value, out port)) ? port : DEFAULT_CHAT_PORT;
			}
		}

		/// <summary> マルチプレイ受付サーバのホスト. </summary>
		public static string realtimeIP
		{
			get
			{
				string host = Environment.GetEnvironmentVariable(ENV_REALTIME_HOST);
				return string.IsNullOrEmpty(host) ? DEFAULT_REALTIME_HOST : host;
			}
		}

		/// <summary> マルチプレイ受付サーバのポート. </summary>
		public static int realtimePort
		{
			get
			{
				int port;
				string value = Environment.GetEnvironmentVariable(ENV_REALTIME_PORT);
				return (string.IsNullOrEmpty(value) == false && int.TryParse(value, out port)) ? port : DEFAULT_REALTIME_PORT;
			}
		}

		/// <summary>
		/// "host:port" のホストを返す. 空なら chatIP.
		/// </summary>
		public static string GetIP(string address)
		{
			if (string.IsNullOrEmpty(address))
			{
				return chatIP;
			}
			int index = address.LastIndexOf(':');
			return (index > 0) ? address.Substring(0, index) : address;
		}

		/// <summary>
		/// "host:port" のポートを返す. 無ければ chatPort.
		/// </summary>
		public static int GetPort(string address)
		{
			int port;
			if (string.IsNullOrEmpty(address) == false)
			{
				int index = address.LastIndexOf(':');
				if (index >= 0 && int.TryParse(address.Substring(index + 1), out port))
				{
					return port;
				}
			}
			return chatPort;
		}
	}
}
