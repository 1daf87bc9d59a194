/*
 * Lists skip ticket kinds: None is 0 and No001 to No010 take 1 to 10.
 */
using UnityEngine;



namespace Samurai {
namespace App {
namespace Common {
    /// <summary>
    /// スキップチケット種別
    /// </summary>
    public enum eSkipTicket {
        None,
        No001,
        No002,
        No003,
        No004,
        No005,
        No006,
        No007,
        No008,
        No009,
        No010,
        /// <summary>
        /// Max is 11, one past the last ticket kind.
        /// </summary>
        Max
    }
}
}
}
