namespace Samurai.App.Common {
	/// <summary>
	/// 2Dデモの感情アイコン.
	/// </summary>
	public enum eDemo2DEmotion {
		None = 0,
	}
}
