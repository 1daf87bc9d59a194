/*
 * Lists spa kinds, with No1 to No3 valued 1 to 3 between None and Max.
 */
using UnityEngine;

namespace Samurai {
    namespace App {
        namespace Common {
			/// <summary>
			/// スパ種別
			/// </summary>
            public enum eSpa {
                None,
                No1,	// いろまぶし小屋
				No2,	// 夕規理の湯
				No3,	// エステティックサロン
                Max,
                /// <summary>
                /// Non is a second name for value 0, the same as None.
                /// </summary>
                Non = None,
            }
        }
    }
}
