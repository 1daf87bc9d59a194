namespace Samurai.App.Common {
	/// <summary>
	/// 2Dデモの色指定 (コマンド引数の数値).
	/// </summary>
	public enum eDemo2DColor {
		None = 0,
	}
}
