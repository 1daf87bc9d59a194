namespace Samurai.App.Common {
	/// <summary>
	/// 侍スキルID. Record i of Param/SamuraiSkill is value i; the empty value has several spellings.
	/// </summary>
	public enum eSamuraiSkill {
		None = 0,
		NONE = None,
		Null = None,
		NoneSkill = None,
		No_0000 = None,
	}
}
