/*
 * Asks a reception server for the gateway, that is, the field server endpoint. Each attempt opens
 * a new RPC connection, sends "Gateway", and polls once per frame until a reply arrives, an error
 * occurs, or TIMEOUT (10 s) passes. With allowRetry there are up to RETRY_MAX (3) attempts,
 * otherwise one. Client holds the result; Retryout is set only when retries were allowed and every
 * attempt failed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.Json;
using RpcClient;

namespace Samurai.Network
{
	/// <summary>
	/// 受付サーバへ接続してゲートウェイ情報を取得する.
	/// ホストが空なら cServerSettings のリアルタイムサーバへ接続する.
	/// </summary>
	public class cMultiplayGatewayInfo
	{
		/// <summary> 1回の接続の待ち時間(ミリ秒) </summary>
		private const int TIMEOUT = 10000;
		/// <summary> リトライ回数 </summary>
		private const int RETRY_MAX = 3;

		private string m_Host;
		private int m_Port;
		private cMultiplayGatewayClient m_Client;
		private bool m_Retryout;

		public cMultiplayGatewayInfo(string host, int port)
		{
			// An empty host or a port of zero or less falls back to the realtime server settings.
			m_Host = string.IsNullOrEmpty(host) ? cServerSettings.realtimeIP : host;
			m_Port = (port > 0) ? port : cServerSettings.realtimePort;
		}

		/// <summary> 取得したゲートウェイ. 取得できなければ null. </summary>
		public cMultiplayGatewayClient Client
		{
			get { return m_Client; }
		}

		/// <summary> リトライしても取得できなかった. </summary>
		public bool Retryout
		{
			get { return m_Retryout; }
		}

		/// <summary>
		/// 受付サーバに問い合わせる. allowRetry なら失敗しても RETRY_MAX 回まで繰り返し, それでも駄目なら Retryout.
		/// </summary>
		public IEnumerator Get(Samurai.App.cGameManager gm, bool allowRetry)
		{
			int tryCount = allowRetry ? RETRY_MAX : 1;
			// The loop also stops as soon as an earlier attempt has set the client.
			for (int i = 0; i < tryCount && m_Client == null; i++)
			{
				RpcConnection connection = new RpcConnection(m_Host, m_Port);
				connection.OnReceive = (method, args) =>
				{
					if (method == "Gateway")
					{
						// The reply's host and port become the field endpoint returned by the
						// gateway client.
						m_Client = new cMultiplayGatewayClient(new HostEndpoint(RpcConnection.Get<string>(args, "Host"), RpcConnection.Get<int>(args, "Port")));
					}
				};
				connection.Connect();
				connection.Send("Gateway", new Dictionary<string, object>());
				Stopwatch time = Stopwatch.StartNew();
				while (m_Client == null && connection.Error == null && time.ElapsedMilliseconds < TIMEOUT)
				{
					connection.Poll();
					yield return null;
				}
				// Each attempt closes its own connection, whether it succeeded or not.
				connection.Close();
			}
			// Without allowRetry, a failure leaves Retryout false and Client null, so callers have
			// to check Client.
			if (m_Client == null && allowRetry)
			{
				m_Retryout = true;
			}
		}
	}
}
