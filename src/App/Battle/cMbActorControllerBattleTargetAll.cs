/*
 * Battle actor controller offered in the component menu as Samurai/Actor
 * Controller/Battle/TargetAll. Each lifecycle override only calls the aMbActorController version,
 * so all of its behavior comes from that base class.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
    [AddComponentMenu("Samurai/Actor Controller/Battle/TargetAll")]
    public class cMbActorControllerBattleTargetAll : aMbActorController
    {
        public cMbActorControllerBattleTargetAll()
        {
        }

        public override void Awake()
        {
            base.Awake();
        }


        // Use this for initialization
        public override void Start()
        {
            base.Start();
        }


        public override void Update()
        {
            base.Update();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
        }
    }
}
