namespace Samurai.App.Common {
	// file = 武器ソート

	public enum eWeaponSort {
		None = 0,
		Rare = 1,
		Level = 2,
		Element = 3,
		WeaponType = 4,
		HP = 5,
		Atk = 6,
		Def = 7,
		MAtk = 8,
		MDef = 9,
		Agi = 10,
		Luck = 11,
		Faith = 12,
		Care = 13,
		AtkCrt = 14,
		DefCrt = 15,
		MAtkCrt = 16,
		MDefCrt = 17,
		Favorite = 18,
		Serial = 19,
		Max = 20,
		Non = None,
		Invalid = None,
	}
}
