/*
 * Effects numbered implicitly from None = 0 in declaration order, so inserting a member shifts
 * every later value; the run from Atk to SpMDef names single parameters.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// くノ一コマンドの効果.
	/// </summary>
	public enum eKunoichiCommandEffect {
		None = 0,
		GetElementChakra,
		GetRandomChakra,
		ReGenerateHp,
		Escape,
		HealHp,
		ClearNegativeStatus,
		ClearPositiveStatus,
		AttackUp,
		UnderPhysicalDamage,
		UnderMagicDamage,
		BoostAllParam,
		LuckUp,
		BoostSpAtk,
		BoostSpMAtk,
		SetIncapacitate,
		SetPoison,
		SetConfuse,
		Ban_Physical,
		Ban_Magic,
		Atk,
		Def,
		MAtk,
		MDef,
		Agi,
		Luck,
		Care,
		SpAtk,
		SpDef,
		SpMAtk,
		SpMDef,
	}
}
