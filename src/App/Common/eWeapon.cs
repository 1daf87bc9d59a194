namespace Samurai.App.Common {
	/// <summary>
	/// 武器ID. Record i of the weapon section of Param/Item is value i. The default weapon of each weapon type follows None.
	/// </summary>
	public enum eWeapon {
		None = 0,
		NONE = None,
		Empty = None,
		Sword001 = 1,
		Axe001 = 2,
		Spear001 = 3,
		Bow001 = 4,
		Gun001 = 5,
		Staff001 = 6,
		Kunoichi1001 = 7,
		Kunoichi2001 = 8,
		Kunoichi3001 = 9,
		Kunoichi4001 = 10,
	}
}
