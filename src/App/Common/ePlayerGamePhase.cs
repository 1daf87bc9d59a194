namespace Samurai.App.Common {
	/// <summary>
	/// プレイヤーのゲーム進行状態.
	/// </summary>
	public enum ePlayerGamePhase {
		None = 0,
		Home,
		Quest,
		QuestDemo,
	}
}
