namespace Samurai.App.Common {
	/// <summary>
	/// アイテムの使用許可.
	/// </summary>
	public enum eItemPermission {
		UseField = 0,
		UseBattle,
		Antiquary,
	}
}
