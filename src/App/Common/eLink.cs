/*
 * Eighteen destinations numbered 1 to 18 in declaration order, with None at 0 meaning no link.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// キャンペーンのリンク先.
	/// </summary>
	public enum eLink {
		None = 0,
		Information,
		Gift,
		Gacha,
		Shop,
		StoryQuest,
		CharaQuest,
		EventQuest,
		MultiPlay,
		Pharmacy,
		Market,
		Store,
		Training,
		Spa,
		Smith,
		Casino,
		Samurai,
		InfinityQuest,
		PVP,
	}
}
