namespace Samurai.App.Home {

	/// <summary>
	/// クエストビューやサムライセレクトと言った
	/// クエスト関連画面のコモン用に定義
	/// </summary>
	public enum eQuestCommonResult {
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
		/// オペレーションパートを終了して元の画面に戻る
		/// </summary>
		Exit = 3,
		/// <summary>
		/// メンバーを見るを押された、もしくは他の場所からメンバー画面に変更が発生
		/// </summary>
		Party = 4,
		/// <summary>
		/// 誓いの書を開く
		/// </summary>
		Story = 5,
		/// <summary>
		/// 前のクエストに変更（誓いの書）
		/// </summary>
		PrevStory = 6,
		/// <summary>
		/// 次のクエストに変更（誓いの書）
		/// </summary>
		NextStory = 7,
		/// <summary>
		/// フィールドからクエスト報酬獲得(Exit後)
		/// </summary>
		SafeSceneChange = 8,
		/// <summary>
		/// 血盟画面で血盟相手を選択し、クエストを開始する
		/// <para>終了時に 血盟選択画面 -> サムライセレクト -> 血盟相手選択 の順で戻る</para>
		/// </summary>
		FriendSelect = 9,
	}
}
