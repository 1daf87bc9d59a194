namespace Samurai.App.Common {
	/// <summary>
	/// 課金商品のカテゴリ.
	/// </summary>
	public enum ePurchaseCategory {
		None = 0,
		SpecialBonus,
	}
}
