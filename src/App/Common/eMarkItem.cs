namespace Samurai.App.Common {
	/// <summary>
	/// 印アイテムID. Record i of the mark section of Param/Item is value i.
	/// </summary>
	public enum eMarkItem {
		None = 0,
	}
}
