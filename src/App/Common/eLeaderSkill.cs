namespace Samurai.App.Common {
	/// <summary>
	/// リーダースキルID. Record i of Param/LeaderSkill is value i, so NoNNN is NNN.
	/// </summary>
	public enum eLeaderSkill {
		None = 0,
		Null = None,
		NoneSkill = None,
		No048 = 48,
		No049 = 49,
		No073 = 73,
	}
}
