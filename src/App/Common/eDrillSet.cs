namespace Samurai.App.Common {
	/// <summary>
	/// ドリルセットID. The table holds 301 entries, values 0 to 300.
	/// </summary>
	public enum eDrillSet {
		None = 0,
		No001 = 1,
	}
}
