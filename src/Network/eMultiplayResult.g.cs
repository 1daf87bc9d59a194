namespace Samurai.Network {
	// file = マルチプレイクエスト

	public enum eMultiplayResult {
		None = 0,
		Clear = 1,
		Failure = 2,
		ReauthFailure = 3,
	}
}
