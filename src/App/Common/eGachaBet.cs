namespace Samurai.App.Common {
	/// <summary>
	/// ガチャの支払い種別. Sent to the server as its name.
	/// </summary>
	public enum eGachaBet {
		None = 0,
		Gem,
		Point,
		Ticket,
	}
}
