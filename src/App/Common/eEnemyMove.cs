namespace Samurai.App.Common {
	/// <summary>
	/// フィールドの敵の移動種別 (cEnemyParty.Move).
	/// </summary>
	public enum eEnemyMove {
		None = 0,
	}
}
