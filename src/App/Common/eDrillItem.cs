namespace Samurai.App.Common {
	/// <summary>
	/// ドリルアイテムID.
	/// </summary>
	public enum eDrillItem {
		None = 0,
	}
}
