namespace Samurai.Network {
// file = API レスポンスの統一形式.md

	public enum eApiResponseCode {
		/// <summary>
		/// リクエストの受付完了、処理が成功
		/// </summary>
		OK = 0,
		/// <summary>
		/// 友達申請の数が上限値に達している
		/// </summary>
		FriendRequestNoCapacity = 1,
		/// <summary>
		/// 相手がフレンド申請の数が上限値に達している
		/// </summary>
		FriendRequestNoMyCapacity = 2,
		/// <summary>
		/// NGフレンド数超過、フレンド数がオーバー
		/// </summary>
		FriendNoCapacity = 3,
		/// <summary>
		/// 相手側フレンド満員。対象プレイヤが別のプレイヤをフレンド登録した等、対象プレイヤのフレンドが満員
		/// </summary>
		FriendNoMyCapacity = 4,
		/// <summary>
		/// SPA残り时间不足
		/// </summary>
		SpaNoFreeTime = 5,
		/// <summary>
		/// 既にフレンドになっている
		/// </summary>
		FriendAlreadyFriend = 6,
		/// <summary>
		/// 武器修繕失敗。武器の耐久値がデフォルト値の場合等
		/// </summary>
		WeaponRepairFail = 7,
		/// <summary>
		/// サムライの要素不足
		/// </summary>
		SamuraiPartsNotReached = 8,
		/// <summary>
		/// クエスト開始可能くノ一の生命力不足
		/// </summary>
		QuestKunoichiLifeFew = 9,
		/// <summary>
		/// 既に溫泉に入った状態
		/// </summary>
		SpaAlreadyWashed = 10,
		/// <summary>
		/// 既に友達解除ずみ
		/// </summary>
		FriendAlreadyRemoved = 11,
		/// <summary>
		/// 紹介成功報酬キャンペーンが存在しない
		/// </summary>
		CampaignSuccessIsGone = 12,
		/// <summary>
		/// 値引きキャンペーンが存在しない
		/// </summary>
		CampaignDiscountIsGone = 13,
	}
}
