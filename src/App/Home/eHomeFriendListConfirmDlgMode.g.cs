namespace Samurai.App.Home {
	// file = ホーム.md
	// file = フレンドリスト.md
	
	public enum eHomeFriendListConfirmDlgMode {
		RemoveConfirm = 0,
		AgreeConfirm = 1,
		RejectConfirm = 2,
		RequestConfirm = 3,
	}
}
