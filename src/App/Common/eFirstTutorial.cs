namespace Samurai.App.Common {
	/// <summary>
	/// 初回チュートリアル. NoNNN is the tutorial ID.
	/// </summary>
	public enum eFirstTutorial {
		None = 0,
		No007 = 7,
		No008 = 8,
		No009 = 9,
	}
}
