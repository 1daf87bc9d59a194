namespace Samurai {
	namespace App {
		namespace Common {
			/// <summary>
			/// 性別区分
			/// </summary>
			public enum eSex {
				None,	// なし
				Male,	// 男性
				Female,	// 女性
				/// <summary>
				/// Max equals the number of entries including None, so a loop up to Max covers
				/// every value.
				/// </summary>
				Max,	// 最大数
			}
		}
	}
}
