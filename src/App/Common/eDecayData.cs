namespace Samurai.App.Common {
	/// <summary>
	/// Named by the extern-enum using aliases of cSceneControllerBattleMain.11.cs; no member is used.
	/// </summary>
	public enum eDecayData {
		None = 0,
	}
}
