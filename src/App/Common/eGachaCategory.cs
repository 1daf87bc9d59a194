namespace Samurai.App.Common {
	/// <summary>
	/// ガチャのカテゴリ.
	/// </summary>
	public enum eGachaCategory {
		None = 0,
		Tutorial,
	}
}
