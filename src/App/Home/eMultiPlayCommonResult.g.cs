namespace Samurai.App.Home {
	// file = サムライセレクトコンポーネントの_マルチプレイ中ボタン戻り値

	public enum eMultiPlayCommonResult {
		/// <summary>
		/// 続行する
		/// </summary>
		Continue = 0,
		/// <summary>
		/// 前のパーティに変更
		/// </summary>
		Prev = 1,
		/// <summary>
		/// 次のパーティに変更
		/// </summary>
		Next = 2,
		/// <summary>
		/// マルチプレイを終了して元の画面に戻る
		/// </summary>
		Exit = 3,
		/// <summary>
		/// メンバーを見るを押された、もしくは他の場所からメンバー画面に変更が発生
		/// </summary>
		Party = 4,
		/// <summary>
		/// 前のクエストに変更
		/// </summary>
		PrevStory = 5,
		/// <summary>
		/// 次のクエストに変更
		/// </summary>
		NextStory = 6,
		Kunoichi = 7,
	}
}
