/*
 * Eight field events numbered 1 to 8 after None (0), from quest start to getting chakra.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// くノ一スキルの発動タイミング (フィールド).
	/// </summary>
	public enum eKunoichiSkillTiming {
		None = 0,
		StartQuest,
		MoveField,
		MoveIntoTrap,
		GetPowerSpot,
		GetMoneyBox,
		EncountRandomEnemy,
		EncountSymbolEnemy,
		GetChakra,
	}
}
