namespace Galnovo.Demo.SamuraiAndFreeGacha.Enum {
	/// <summary>
	/// お守りの色.
	/// </summary>
	public enum eAm {
		None = 0,
	}
}
