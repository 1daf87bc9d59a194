namespace Samurai.App.Common {
	/// <summary>
	/// 親密度. Record i of Param/Intimate is value i.
	/// </summary>
	public enum eIntimate {
		Lv000 = 0,
	}
}
