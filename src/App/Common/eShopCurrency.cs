namespace Samurai.App.Common {
	/// <summary>
	/// ショップの通貨 (compared with the server's Currency numbers).
	/// </summary>
	public enum eShopCurrency {
		None = 0,
		Money,
		Gem,
		Medal,
	}
}
