namespace Samurai.App.Common {
	/// <summary>
	/// 敵の見た目種別. Samurai and AXE figures take a samurai model and weapon from the enemy data.
	/// </summary>
	public enum eEnemyFigure {
		None = 0,
		Soldier,
		Samurai,
		AXE,
	}
}
