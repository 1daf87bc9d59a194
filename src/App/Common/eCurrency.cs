namespace Samurai.App.Common {
	/// <summary>
	/// 施設ショップの通貨.
	/// </summary>
	public enum eCurrency {
		None = 0,
		Money,
		Gem,
		Medal,
	}
}
