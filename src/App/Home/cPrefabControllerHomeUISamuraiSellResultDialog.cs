/*
 * Result dialog shown after a sale, with a single OK button, the player's money and a message that
 * carries the sale amount. Create instantiates the prefab on the UI layer, Awake binds the indexer
 * and the OK button, and SetResult then writes the labels. PressOK is recomputed in Update each
 * frame, so it is true only on the frame the OK button reports Release.
 */
namespace Samurai.App.Home {
    using Samurai.App.Common;
    using System;
    using System.Collections;
    using UnityEngine;

    public class cPrefabControllerHomeUISamuraiSellResultDialog : aPrefabController {
        public cPrefabControllerHomeUISamuraiSellResultDialog(aSceneController parentScene) : base(parentScene) {
        }

        public IEnumerator Create() {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIWeaponListSellResultDialog");
            while (ab.IsLoading) yield return (null);
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload();
        }

        public override void Awake() {
            this.m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_OKButton = this.m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("OKButton");
            this.ShowInit();
        }

        public override void Start() {
            this.InitializeEnd();
        }

        public override void Update() {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;

            this.m_PressOK = false;
            if (this.m_OKButton.State == eBtnState.Release) this.m_PressOK = true; 
        }

        private Samurai.UI.cMbUIControlIndexer m_Indexer;
        private Samurai.UI.cMbUIControlButton m_OKButton;
        private bool m_PressOK;

        public bool PressOK { get { return this.m_PressOK; } }

        public void SetResult(int getMoney) {
            // Money is read from the player at the moment SetResult is called, so the label shows
            // whatever total the player holds then.
            cPlayer player = cGameManager.GetInstance().ParamManager.Player;

            // 現在の所持金
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "Money", text => { text.text = player.Money.ToString(); });

            // 売却金額
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "Result", text => { text.text = String.Format(Text.Get("HomeSamuraiSellResultMes"), getMoney); });
        }
    }
}
