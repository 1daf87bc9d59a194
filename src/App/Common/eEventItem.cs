namespace Samurai.App.Common {
	/// <summary>
	/// イベントアイテムID. Record i of the event item section of Param/Item is value i.
	/// </summary>
	public enum eEventItem {
		None = 0,
	}
}
