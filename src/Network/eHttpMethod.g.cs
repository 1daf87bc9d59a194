namespace Samurai.Network {
// file = iMediaPlatformRequest.cs
	
	/// <summary>
	/// メソッド
	/// </summary>
	public enum eHttpMethod {
		/// <summary>
		/// メソッド：Get
		/// </summary>
		Get = 0,
		/// <summary>
		/// メソッド：Post
		/// </summary>
		Post,
	}
}
