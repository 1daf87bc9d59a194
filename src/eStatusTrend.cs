namespace Samurai {
	namespace App {
		namespace Common {
			/// <summary>
			/// ステータス種別
			/// </summary>
			public enum eStatusTrend {
				None,		// ステータス
				Positive,	// ポジティブ
				Negative,	// ネガティブ
				/// <summary>
				/// Max is 3, one past Negative, and counts None as a kind.
				/// </summary>
				Max,
			}
		}
	}
}
