namespace Samurai.App.Common {
	/// <summary>
	/// 石ショップの商品. Param/Management holds Num records, one per value.
	/// </summary>
	public enum eGemShopItem {
		SamuraiSlot = 0,
		WeaponSlot,
		Num,
	}
}
