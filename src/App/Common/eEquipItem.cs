namespace Samurai.App.Common {
	/// <summary>
	/// 装備品ID. Record i of the equip section of Param/Item is value i.
	/// </summary>
	public enum eEquipItem {
		None = 0,
	}
}
