/*
 * Eight samurai types numbered 1 to 8, with None at 0.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// 侍タイプ.
	/// </summary>
	public enum eSamuraiType {
		None = 0,
		Normal,
		Attack,
		Defence,
		Balance,
		Physical,
		Agile,
		Lucky,
		Ghost,
	}
}
