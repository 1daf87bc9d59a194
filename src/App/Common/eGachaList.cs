namespace Samurai.App.Common {
	/// <summary>
	/// ガチャID (GachaList.ID, matched with the server's gacha param Id).
	/// </summary>
	public enum eGachaList {
		None = 0,
	}
}
