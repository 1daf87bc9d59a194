namespace Samurai.App.Common {
	/// <summary>
	/// 素材ID. Record i of the material section of Param/Item is value i.
	/// </summary>
	public enum eMaterialItem {
		None = 0,
		No081 = 81,
	}
}
