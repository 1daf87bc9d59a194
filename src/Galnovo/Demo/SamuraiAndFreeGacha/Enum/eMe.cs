namespace Galnovo.Demo.SamuraiAndFreeGacha.Enum {
	/// <summary>
	/// 鏡の色. The mirror effect list is indexed by this value.
	/// </summary>
	public enum eMe {
		NonColor = 0,
		Blue,
		Gold,
		Red,
		Failure,
	}
}
