namespace Samurai.App.Common {
	/// <summary>
	/// 鍵アイテムID. Record i of the key item section of Param/Item is value i.
	/// </summary>
	public enum eKeyItem {
		None = 0,
	}
}
