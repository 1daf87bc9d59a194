namespace Samurai.App.Common {
	/// <summary>
	/// Named by the extern-enum using aliases of cSceneControllerBattleMain.MultiInputAndPvp.cs; no member is used.
	/// </summary>
	public enum eOffenseVariation {
		None = 0,
	}
}
