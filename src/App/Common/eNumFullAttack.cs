namespace Samurai.App.Common {
	/// <summary>
	/// 総攻撃の人数. Slot NONE of the start rate table is fixed at 0.
	/// </summary>
	public enum eNumFullAttack {
		NONE = 0,
	}
}
