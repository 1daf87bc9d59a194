namespace Samurai.App.Home.MyPageStore {
	/// <summary>
	/// v1.8より前のショップ商品ID (compared with cShopItemData.ID). The slot increments change the confirm dialog's caption.
	/// </summary>
	public enum eShopProductIDBeforeV1_8 {
		None = 0,
		SlotIncrementForOnlySamurai,
		SlotIncrementUpper,
	}
}
