namespace Samurai.App.Home
{
    /// <summary>
    /// 葉隠市場UI共通部 (戻る・メニュー・街へ, 所持金表示): the store's common panel from the market's prefab.
    /// </summary>
    public class cPrefabControllerHomeUIFacilityMarketCommon : cPrefabControllerHomeUIFacilityStoreCommon
    {
        public cPrefabControllerHomeUIFacilityMarketCommon( aSceneController parentScene ) : base( parentScene, "UI/Home/UIFacilityMarketCommon" )
        {
        }
    }
}
