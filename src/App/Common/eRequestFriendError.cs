/*
 * Friend request results: zero is OK, the others are upper-limit errors.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// フレンド申請の結果.
	/// </summary>
	public enum eRequestFriendError {
		OK = 0,
		OwnUpperLimit,
		OpponentUpperLimit,
	}
}
