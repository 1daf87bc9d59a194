namespace Samurai.App.Common {
	/// <summary>
	/// ガチャチケットID. Record i of the gacha ticket section of Param/Item is value i.
	/// </summary>
	public enum eGachaTicket {
		None = 0,
	}
}
