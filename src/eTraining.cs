namespace Samurai {
	namespace App {
		namespace Common {
			/// <summary>
			/// 修行種別
			/// </summary>
			public enum eTraining {
				/// <summary>
				/// Levels rise in value from Beginner at 1 to Master at 4.
				/// </summary>
				None,
				Beginner,	// 初級
				Middle,		// 中級
				Senior,		// 上級
				Master,		// 奥義
				Max,
			}
		}
	}
}
