namespace Samurai.App.Common {
	/// <summary>
	/// 道具ID. Record i of the mobile section of Param/Item is value i.
	/// </summary>
	public enum eMobileItem {
		None = 0,
		Null = None,
	}
}
