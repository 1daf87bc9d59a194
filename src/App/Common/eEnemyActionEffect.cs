namespace Samurai.App.Common {
	/// <summary>
	/// 敵行動の演出種別 (Param/EnemyAction).
	/// </summary>
	public enum eEnemyActionEffect {
		None = 0,
	}
}
