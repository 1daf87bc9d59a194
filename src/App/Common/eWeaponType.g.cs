namespace Samurai.App.Common {
	// file = 武器種別

	public enum eWeaponType {
		None = 0, 
		Sword = 1, 
		Axe = 2, 
		Spear = 3, 
		Bow = 4, 
		Gun = 5, 
		Staff = 6, 
		Material = 7, 
		Kunoichi1 = 8, 
		Kunoichi2 = 9, 
		Kunoichi3 = 10, 
		Kunoichi4 = 11, 
		Max = 12, 
		// names read by cBattleConstantsData's chakra table, in its order, on the six weapon kinds
		NormalSword1 = Sword, 
		NormalSword2 = Axe, 
		NormalSword3 = Bow, 
		BigSword = Gun, 
		Harisen = Staff, 
	}
}
