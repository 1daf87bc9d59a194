using UnityEngine;

namespace Samurai.Sound {
// file = サウンド用 シーン切り替え時の挙動リスト.md

	/// <summary>
	/// シーンを跨ぐときの挙動
	/// </summary>
	public enum eSoundSourceSceneChangeBehaviour {
		/// <summary>
		/// 何もしない
		/// </summary>
		None = 0,
		/// <summary>
		///                 フェード処理 * 切り替え時にフェードする
		///                 フェードの時間は別途定義
		///             </summary>
		AutoFade,
		/// <summary>
		///                 強制再生 * 切り替え時に同じクリップでも再生し直す
		///             </summary>
		PlayForcibility,
		/// <summary>
		///                 BGM次回再生へ変更 * 切り替え時に次のBGMとして設定する
		///             </summary>
		PlayBGMNextPlay,
	}
}
