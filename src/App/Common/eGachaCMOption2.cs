namespace Samurai.App.Common {
	/// <summary>
	/// ガチャCMのオプション2 (表示するスキル).
	/// </summary>
	public enum eGachaCMOption2 {
		None = 0,
		SamuraiSkill1,
		SamuraiSkill2,
		LeaderSkill1,
		LeaderSkill2,
	}
}
