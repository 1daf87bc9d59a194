namespace Samurai.App.Home {
	// file = ホーム.md
	// file = フレンドリスト.md
	public enum eHomeFriendListResultDlgMode {
		RemoveResult = 0,
		AgreeResult = 1,
		AgreeFailed = 2,
		RejectResult = 3,
		NotFound = 4,
		RequestResult = 5,
	}
}
