/*
 * Placeholder prefab controller with no content: Awake calls ShowInit, Start calls InitializeEnd,
 * and Update does nothing.
 */
using UnityEngine;

namespace Samurai.App
{
    public class cPrefabControllerEmpty : aPrefabController
    {
        public cPrefabControllerEmpty(aSceneController parentScene)
            : base(parentScene)
        {
        }

        public override void Awake()
        {
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// Intentionally empty; there is no per-frame work.
        /// </summary>
        public override void Update()
        {
            
        }
    }
}
