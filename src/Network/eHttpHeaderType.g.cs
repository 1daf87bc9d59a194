namespace Samurai.Network {
// file = iMediaPlatformRequest.cs

	/// <summary>
	/// ヘッダー
	/// </summary>
	public enum eHttpHeaderType {
		/// <summary>
		/// ゲーム
		/// </summary>
		Game = 0,
		/// <summary>
		/// 認証
		/// </summary>
		Auth,
		/// <summary>
		/// フレーム
		/// </summary>
		Get,
	}
}
