namespace Samurai.App.Common {
	/// <summary>
	/// 侍スキルの全体適用.
	/// </summary>
	public enum eSamuraiSkillEnableForAll {
		None = 0,
		Disable,
	}
}
