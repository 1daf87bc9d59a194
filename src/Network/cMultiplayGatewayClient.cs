namespace Samurai.Network
{
	/// <summary>
	/// 受付サーバから取得したゲートウェイ情報. クエストとルームを受け持つフィールドサーバを返す.
	/// </summary>
	public class cMultiplayGatewayClient
	{
		private HostEndpoint m_Field;

		public cMultiplayGatewayClient(HostEndpoint field)
		{
			m_Field = field;
		}

		/// <summary>
		/// フィールドサーバのホスト. 受付サーバの答えたサーバがすべてのクエストとルームを受け持つ.
		/// </summary>
		public HostEndpoint Field(long questId, long room)
		{
			return m_Field;
		}
	}
}
