using Samurai.App.Common;

namespace Samurai.App.Battle
{
    // 敵の増援数
    public class cPrefabControllerBattleUINumber : cPrefabControllerCommonUINumber
    {
        // コンストラクタ
        public cPrefabControllerBattleUINumber( aSceneController parentScene ) : base( parentScene )
        {
        }
    }
}
