namespace Samurai.Network
{
	/// <summary>
	/// 接続先(ホストとポート).
	/// </summary>
	public class HostEndpoint
	{
		/// <summary>
		/// Host and Port are set only here, so an endpoint never changes after it is created.
		/// </summary>
		public HostEndpoint(string host, int port)
		{
			Host = host;
			Port = port;
		}

		public string Host { get; private set; }
		public int Port { get; private set; }
	}
}
