namespace Samurai.App.Common {
	/// <summary>
	/// クエスト難易度. Quest files hold three difficulty slots (Normal, Hard, VeryHard); Max means none chosen. The upper-case names are the drop-rate levels of the parts quest table.
	/// </summary>
	public enum eQuestDifficulty {
		Normal = 0,
		Hard = 1,
		VeryHard = 2,
		Max = 3,
		NORMAL = Normal,
		HARD = Hard,
		HARD_2 = VeryHard,
		HARD_3 = 4,
		HARD_4 = 5,
		EASY = 6,
	}
}
