using UnityEngine;

namespace Samurai.App.Home {
	
	/// <summary>
	/// 解放ボタンの状態
	/// </summary>
	public enum eFragBtnState {
		Default = 0,
		/// <summary>
		/// 解放できる状態
		/// </summary>
		Add = 1,
		/// <summary>
		/// 解放テーブル未指定や相手が残り回数ゼロで押せるけど選択肢が有るよ
		/// </summary>
		AddForce = 2,
	}
}
