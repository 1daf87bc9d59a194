using UnityEngine;

namespace Samurai {
    namespace App {
        namespace Common {
			/// <summary>
			/// モバイルポイントチケット使用用途種別
			/// </summary>
			public enum eUseMobileItemSituation {
				/// <summary>
				/// There is no Max entry here, so code cannot take a count of situations from this
				/// enum.
				/// </summary>
				None,		// なし
				Field,		// 戦場メニュー
				Battle,		// バトル中
			}
        }
    }
}
