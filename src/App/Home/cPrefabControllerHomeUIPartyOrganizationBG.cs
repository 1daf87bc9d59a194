using UnityEngine;
using UnityEngine.UI;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIPartyOrganizationBG : aPrefabController
    {
        /// <summary>
        /// Passes the owning scene controller to the base class; this class keeps no state of its
        /// own.
        /// </summary>
        public cPrefabControllerHomeUIPartyOrganizationBG (aSceneController parentScene)
            : base (parentScene)
        {
        }

        public override void Awake()
        {
            // Awake only calls ShowInit, and Start only calls InitializeEnd.
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            // Each Update returns early until IsInitialize is true.
            if (!IsInitialize)
            {
                return;
            }

            if (IsPlaying)
            {
                return;
            }
        }
    }
}
