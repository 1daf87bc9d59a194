namespace Samurai.App.Home {
	
	public enum eFriendListMode {
		FriendList = 0,
		Requested = 1,
		Search = 2,
	}
}
