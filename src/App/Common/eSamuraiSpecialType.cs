namespace Samurai.App.Common {
	/// <summary>
	/// 侍の特殊行動種別.
	/// </summary>
	public enum eSamuraiSpecialType {
		None = 0,
		Attack1,
		Heal1,
		Effect1,
	}
}
