namespace Samurai.App.Common {
	/// <summary>
	/// フレンド一覧の種別 (FriendListGet id).
	/// </summary>
	public enum eFriendList {
		Normal = 0,
		Request,
		Requested,
		Quest,
	}
}
