namespace Samurai.App.Common {
	/// <summary>
	/// 図鑑のメニュー.
	/// </summary>
	public enum ePictureBookMenuContents {
		None = 0,
		Weapon,
		WeaponProgressItem,
	}
}
