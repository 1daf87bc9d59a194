namespace Samurai.App.Field {
	// プロジェクト名 = Samurai

	/// <summary>
	/// エネミーの強さ
	/// </summary>
	public enum eFieldEnemyPower {
		A = 0,
		B = 1,
		C = 2,
		D = 3,
		E = 4,
	}
}
