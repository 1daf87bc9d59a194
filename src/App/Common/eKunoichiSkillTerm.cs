namespace Samurai.App.Common {
	/// <summary>
	/// くノ一スキルの発動条件.
	/// </summary>
	public enum eKunoichiSkillTerm {
		None = 0,
	}
}
