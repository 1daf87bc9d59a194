namespace Samurai.App {
	/// <summary>
	/// アプリイベント. Only named by a using alias in cPrefabControllerBattleUIBattleResult2.cs; no member is used.
	/// </summary>
	public enum eAppEvent {
		None = 0,
	}
}
