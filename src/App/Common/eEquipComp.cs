namespace Samurai.App.Common {
	/// <summary>
	/// 装備構成ID. Record i of Param/EquipComp is value i.
	/// </summary>
	public enum eEquipComp {
		None = 0,
	}
}
