namespace Samurai.App.Common {
	/// <summary>
	/// ガチャの種別. GachaType rows are listed in this order.
	/// </summary>
	public enum eGachaType {
		None = 0,
		Samurai,
		Weapon,
	}
}
