/*
 * Yes/No confirmation dialog for selling a samurai; it shows the money to be gained and either a
 * normal message or a message specific to rare samurai. Create loads and instantiates the prefab,
 * Awake binds the indexer and buttons, and SetInit fills the labels, so SetInit must come after
 * Create. Update recomputes the press flags each frame once the dialog is initialized and not
 * animating, so PressYes and PressNo are true only on the frame a button reports Release. PressNo
 * is also true whenever the back button is pressed.
 */
namespace Samurai.App.Home {
    using Samurai.App.Common;
    using System;
    using System.Collections;
    using UnityEngine;

    public class cPrefabControllerHomeUISamuraiSellDialog : aPrefabController {
        public cPrefabControllerHomeUISamuraiSellDialog(aSceneController parentScene) : base(parentScene) {
        }

        public IEnumerator Create() {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIUnitSamuraiSellDialog");
            while (ab.IsLoading) yield return (null);
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload();
            yield return (null);
        }

        public override void Awake() {
            this.m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_YesButton = this.m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("YesButton");
            this.m_NoButton = this.m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("NoButton");
            this.ShowInit();
        }

        public override void Start() {
            this.InitializeEnd();
        }

        public override void Update() {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;

            this.m_PressYes = false;
            if (this.m_YesButton.State == eBtnState.Release) this.m_PressYes = true;

            this.m_PressNo = false;
            if (this.m_NoButton.State == eBtnState.Release) this.m_PressNo = true;
        }

        public void SetInit(bool rare, int getMoney) {
            // getMoney is shown as a plain number, and rare selects the
            // HomeSamuraiSellConfirmMesRare text instead of HomeSamuraiSellConfirmMes.
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "GetMoney", text => { text.text = getMoney.ToString(); });
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "Confirm", text => {
                if (rare) text.text = String.Format(Text.Get("HomeSamuraiSellConfirmMesRare"));
                else text.text = String.Format(Text.Get("HomeSamuraiSellConfirmMes"));
            });
        }

        private Samurai.UI.cMbUIControlIndexer m_Indexer;
        private Samurai.UI.cMbUIControlButton m_YesButton;
        private bool m_PressYes;
        private Samurai.UI.cMbUIControlButton m_NoButton;
        private bool m_PressNo;

        public bool PressNo { get { return this.m_PressNo || this.BackButton; } }
        public bool PressYes { get { return this.m_PressYes; } }
    }
}
