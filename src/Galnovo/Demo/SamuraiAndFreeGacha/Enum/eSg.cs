namespace Galnovo.Demo.SamuraiAndFreeGacha.Enum {
	/// <summary>
	/// 式神の種類 (shikigami pattern entries); NA shows none.
	/// </summary>
	public enum eSg {
		NA = 0,
		Ko,
		Sh,
		Ry,
	}
}
