/*
 * Five display types numbered 0 to 4, starting with Attack.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// 表示用侍タイプ.
	/// </summary>
	public enum eDispSamuraiType {
		Attack = 0,
		Defence,
		Universal,
		Support,
		Recovery,
	}
}
