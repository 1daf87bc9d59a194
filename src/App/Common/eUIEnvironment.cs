namespace Samurai.App.Common
{
    // クラス：独自UIエンバイロメント区分
    public enum eUIEnvironment : int
    {
        // ストーリーモード中の汎用バフエフェクト
        P00_Common_StoryMode = 0,
        // ヒーロー詳細画面中の汎用バフエフェクト
        P00_Common_UnitDetail,
        // 桜花宮中の汎用バフエフェクト
        P01_MyPage,
        // 桜花宮ヒーロー詳細画面中の汎用バフエフェクト
        P01_MyPage_HeroDetail,
        // ユニット編成中の汎用バフエフェクト
        P04_Unit_DeckEdit,
        // ユニット編成調整中の汎用バフエフェクト
        P04_Unit_UnitGrowthDetailStatus,
        // ガチャ中の夏用バフエフェクト
        P06_Gacha_RareUnitGacha,
        // 宿場町TOP画面用
        P20_City_Top,
        // li・俗界 店子屋　画面用
        P21_Healing_Top,
        // 演武試練場用
        Demo3D,
    }
} // namespace Samurai.App.Common
