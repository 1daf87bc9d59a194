/*
 * Lists tutorial item kinds: None 0, Image 1, Text 2, Both 3, Max 4.
 */
using UnityEngine;


namespace Samurai {
namespace App {
namespace Common {
    /// <summary>
    /// チュートリアル項目種別
    /// </summary>
    public enum eTutorialItem {
        None,
        Image,
        Text,
        Both,
        Max
    }
}
}
}
