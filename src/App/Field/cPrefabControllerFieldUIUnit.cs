/*
 * Reuses cPrefabControllerBattleUIOrderItem on the field: the constructor ignores samurai and
 * index and passes false for both base flags, and updateParam forwards force with the first flag
 * false.
 */
using Samurai.App.Common;
using Samurai.App.Battle;
using UnityEngine;

namespace Samurai.App.Field {
    public class cPrefabControllerFieldUIUnit : cPrefabControllerBattleUIOrderItem {
        public cPrefabControllerFieldUIUnit
            (aSceneController parentScene, cSamurai samurai, int index)
            : base(parentScene, false, false) {
        }
        public void updateParam(bool force = false) {
            this.UpdateParam(false, force);
        }
    }
}
