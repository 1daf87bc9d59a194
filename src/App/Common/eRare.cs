namespace Samurai.App.Common {
	/// <summary>
	/// レアリティ. Counts from zero: Level1 shows one star.
	/// </summary>
	public enum eRare {
		Level1 = 0,
		Level2 = 1,
		Level3 = 2,
		Level4 = 3,
		Level5 = 4,
		Level6 = 5,
		Level7 = 6,
		Level8 = 7,
		Rare4 = Level4,	// 星4
		Star4 = Level4,	// 星4
		Num = 8,	// Param/Management holds Num rare weapon gem costs
		Max = Num,
	}
}
