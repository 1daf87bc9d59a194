namespace Samurai.Network {
// file = サーバーの選択.cs
	/// <summary>
	/// サーバー選択
	/// </summary>
	public enum eServerType {
		/// <summary>
		/// 認証サーバー
		/// </summary>
		Auth,
		/// <summary>
		/// ゲームサーバー
		/// </summary>
		Game,
		/// <summary>
		/// CDNサーバー
		/// </summary>
		CDN,
		/// <summary>
		/// バナー用サーバー
		/// </summary>
		Banner,
		/// <summary>
		/// チャット用サーバー
		/// </summary>
		Chat,
		/// <summary>
		/// Webパネル用マルチプレイサーバー
		/// </summary>
		Multiplay,
	}
}
