namespace Samurai.App.Common.Detail {
/// <summary>
/// Detail等のコンポーネントのモード指定で使用するよ
/// </summary>
public enum eDetailMode {
    /// <summary>
    /// 簡易なステータスを表示するモード
    /// </summary>
    StatusEasy = 0,
    /// <summary>
    /// 高度なステータスを表示するモード
    /// </summary>
    StatusCatalog = 1,
    /// <summary>
    /// 武器専用の図鑑モード
    /// </summary>
    StatusCatalogWeapon,
    /// <summary>
    /// くノ一武器専用の図鑑モード
    /// </summary>
    StatusCatalogKunoichiWeapon,
    /// <summary>
    /// 敵専用の図鑑モード
    /// </summary>
    StatusCatalogEnemy,
    /// <summary>
    /// 共通のステータス詳細モード
    /// </summary>
    StatusCommon,
} // eDetailMode
}
