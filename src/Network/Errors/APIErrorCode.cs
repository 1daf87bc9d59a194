namespace Samurai.Network.Errors
{
	/// <summary>
	/// 認証・ステータス系 API の応答コード(数値で届く).
	/// </summary>
	public enum APIErrorCode
	{
		/// <summary> 成功 </summary>
		OK = 0,
		/// <summary> 失敗 </summary>
		Error = 1,
	}
}
