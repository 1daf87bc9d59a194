namespace Samurai.App.Common {
	/// <summary>
	/// アイテムサムネイル表示種別.
	/// </summary>
	public enum eItemThumbType {
		None = 0,
		Simple,
		Normal,
		Full,
	}
}
