/*
 * Enumerates friend-search results, with OK fixed at 0 and the four error kinds following as 1 to
 * 4.
 */
using UnityEngine;



namespace Samurai {
namespace App {
namespace Common {
    /// <summary>
    /// フレンド検索エラー種別
    /// </summary>
    public enum eSearchFriendError
    {
        OK = 0,
        MyID,
        AlreadyFriend,
        AlreadyRequest,
        NotFound,
    }
}
}
}
