/*
 * Nine quest genres numbered 1 to 9, with None at 0.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// クエストジャンル.
	/// </summary>
	public enum eQuestGenre {
		None = 0,
		Scenario,
		Chara,
		Event,
		Key,
		Week,
		Kunoichi,
		Multi,
		Advent,
		Infinity,
	}
}
