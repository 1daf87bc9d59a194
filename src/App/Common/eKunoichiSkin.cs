namespace Samurai.App.Common {
	/// <summary>
	/// くノ一スキンID. Record i of the skin table is value i.
	/// </summary>
	public enum eKunoichiSkin {
		None = 0,
	}
}
