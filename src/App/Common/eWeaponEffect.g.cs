namespace Samurai.App.Common {
	// file = 武器スキル

	public enum eWeaponEffect {
		None = 0, 
		No001 = 1, 
		No002 = 2, 
		No003 = 3, 
		No004 = 4, 
		No005 = 5, 
		No006 = 6, 
		No007 = 7, 
		No008 = 8, 
		No009 = 9, 
		No010 = 10, 
		No011 = 11, 
		No012 = 12, 
		Max = 13, 
		// 効果名 (cBattleCalcCommon.getCommandAction の表の順)
		NONE = None, 
		Non = None, 
		TurnUp = No001, 
		HpRecovery = No002, 
		SpAtkUp = No003, 
		SpMAtkUp = No004, 
		CriticalUp = No005, 
		AvoidanceUp = No006, 
		FireAtkUp = No007, 
		WaterAtkUp = No008, 
		ThunderAtkUp = No009, 
		WindAtkUp = No010, 
		LightAtkUp = No011, 
		DarkAtkUp = No012, 
	}
}
