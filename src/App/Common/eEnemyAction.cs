namespace Samurai.App.Common {
	/// <summary>
	/// 敵行動ID. Record i of Param/EnemyAction is value i.
	/// </summary>
	public enum eEnemyAction {
		None = 0,
		No552 = 552,
	}
}
