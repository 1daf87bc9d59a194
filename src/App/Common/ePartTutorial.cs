namespace Samurai.App.Common {
	/// <summary>
	/// 機能別チュートリアル. NoNNN is the tutorial ID.
	/// </summary>
	public enum ePartTutorial {
		None = 0,
		No001 = 1,
		No002 = 2,
		No003 = 3,
		No004 = 4,
		No006 = 6,
		No007 = 7,
		No008 = 8,
		No009 = 9,
		No011 = 11,
		No012 = 12,
		No014 = 14,
		No015 = 15,
	}
}
