namespace Samurai.App.Common {
	/// <summary>
	/// 課金ショップの商品. Param/Management holds Num records, one per value.
	/// </summary>
	public enum ePurchaseShopItem {
		None = 0,
		Num,
	}
}
