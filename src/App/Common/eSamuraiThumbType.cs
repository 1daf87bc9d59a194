namespace Samurai.App.Common {
	/// <summary>
	/// 侍サムネイル表示種別.
	/// </summary>
	public enum eSamuraiThumbType {
		None = 0,
		Simple,
		Normal,
		Full,
	}
}
