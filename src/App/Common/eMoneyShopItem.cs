namespace Samurai.App.Common {
	/// <summary>
	/// お金ショップの商品. Param/Management holds Num records, one per value.
	/// </summary>
	public enum eMoneyShopItem {
		None = 0,
		Num,
	}
}
