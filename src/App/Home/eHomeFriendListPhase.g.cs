namespace Samurai.App.Home {
	// file = ホーム.md
	// file = フレンドリスト.md
	
	public enum eHomeFriendListPhase {
		// リスト変更処理
		FriendList = 0,
		RequestedList = 1,
		SearchFriend = 2,
		// ホーム画面に戻る
		Return = 3,
	}
}
