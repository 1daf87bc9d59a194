namespace Samurai.App.Home {
	// file = グレードランク.md
	public enum eTrainingSamuraiSort {
		None = 0,
		/// <summary>
		/// 属性
		/// </summary>
		Element = 1,
		/// <summary>
		/// レア度
		/// </summary>
		Rare = 2,
		/// <summary>
		/// タイプ
		/// </summary>
		Type = 3,
		/// <summary>
		/// レベル
		/// </summary>
		Level = 4,
		/// <summary>
		/// コスト
		/// </summary>
		Cost = 5,
		/// <summary>
		/// 戦場下血
		/// </summary>
		Luck = 6,
		Rank = 7,
		Grade = 8,
		Favo = 9,
		Max = 10,

	}
}
