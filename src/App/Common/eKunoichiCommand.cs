namespace Samurai.App.Common {
	/// <summary>
	/// くノ一コマンドID. Record i of Param/KunoichiCommand is value i. Max is not a record; it marks the special command slot.
	/// </summary>
	public enum eKunoichiCommand {
		None = 0,
		Non = None,
		No001 = 1,
		Max,
	}
}
