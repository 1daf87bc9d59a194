namespace Samurai.App.Common {
	/// <summary>
	/// 経験値テーブルのレベル上限種別.
	/// </summary>
	public enum eExpLimitLevel {
		None = 0,
	}
}
