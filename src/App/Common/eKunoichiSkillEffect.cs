/*
 * A chakra boost, then six balance effects in the same Fire-to-Dark order as eElement; None is 0.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// くノ一スキルの効果 (フィールド).
	/// </summary>
	public enum eKunoichiSkillEffect {
		None = 0,
		BoostChakra,
		ChakraBalanceFire,
		ChakraBalanceWater,
		ChakraBalanceThunder,
		ChakraBalanceWind,
		ChakraBalanceLight,
		ChakraBalanceDark,
	}
}
