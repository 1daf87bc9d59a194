namespace Samurai.App.Common {
	/// <summary>
	/// くノ一ID. Record i of Param/Kunoichi is value i.
	/// </summary>
	public enum eKunoichi {
		None = 0,
		No001 = 1,
		No002 = 2,
		No003 = 3,
		No004 = 4,
	}
}
