namespace Samurai.App.Common {
	/// <summary>
	/// くノ一スキルID. Record i of Param/KunoichiSkill is value i.
	/// </summary>
	public enum eKunoichiSkill {
		None = 0,
		No003 = 3,
		No004 = 4,
		No005 = 5,
	}
}
