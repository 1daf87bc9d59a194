/*
 * Drives a quest entry back panel whose only dynamic part is a number sprite. Awake finds the
 * "Number" child through the indexer, Start marks initialization finished, and setNumber swaps
 * which sprite is shown.
 */
using UnityEngine;

using Samurai.UI;
using Samurai.Network;

using Samurai.App.Common;
using Samurai.App.Battle;
using Samurai.App.Field;


namespace Samurai.App.Home {
    public class cPrefabControllerHomeUIQuestEntryBack : aPrefabController {

        UISprite m_Number;

        public cPrefabControllerHomeUIQuestEntryBack(aSceneController parentScene) : base(parentScene) {
        }

        public override void Awake() {
            cMbUIControlIndexer idxUI = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Number =  idxUI.getGameObject("Number").GetComponent<UISprite>();

            this.ShowInit();
        }

        public override void Start() {
            this.InitializeEnd();

        }
        public override void Update() {
            if(!this.IsInitialize) {
                return;
            }
            if(this.IsPlaying) {
                return;
            }

        }

        /// <summary>
        /// Picks the sprite by formatting the number into its name, so 3 selects "no_t_p3".
        /// MakePixelPerfect then resizes the widget to that sprite's native size.
        /// </summary>
        public void setNumber(int no) {
            this.m_Number.spriteName = string.Format("no_t_p{0}",no);
            this.m_Number.MakePixelPerfect();
        }
    }

}
