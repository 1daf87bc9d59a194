namespace Samurai.App.Common {
	// file = 武器成長アイテム

	public enum eWeaponProgressItem {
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
		No013 = 13, 
		No014 = 14, 
		No015 = 15, 
		Max = 16, 
		Non = None, 
		End = Max, 
	}
}
