namespace Samurai.App.Field {
// file = フィールドアクター.md

	public enum eMove {
		/// <summary>
		/// 待機
		/// </summary>
		Stop = 0,
		/// <summary>
		/// 前進
		/// </summary>
		Forward = 1,
		/// <summary>
		/// 左回転
		/// </summary>
		TurnLeft = 2,
		/// <summary>
		/// 後退
		/// </summary>
		Back = 3,
		/// <summary>
		/// 右回転
		/// </summary>
		TurnRight = 4,
		/// <summary>
		/// 移動(左)
		/// </summary>
		StepLeft = 5,
		/// <summary>
		/// 移動(右)
		/// </summary>
		StepRight = 6,
		/// <summary>
		/// 移動(前進好きなだけ)
		/// </summary>
		Slip = 7,
		/// <summary>
		/// マルチプレイでほかの処理待ちのための待機
		/// </summary>
		Wait = 8,
	}
}
