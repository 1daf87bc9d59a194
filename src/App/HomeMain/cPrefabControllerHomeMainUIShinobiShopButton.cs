/*
 * Drives a home screen shop banner button. Create loads the button prefab, clears the banner and
 * downloads the image named from the number, so no 7 requests "ss0007.png". Update sets Press only
 * for frames when the button is released and the control is initialized and idle. Duplicate
 * instantiates a copy of the existing object under a new controller without downloading again.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.HomeMain
{
    public class cPrefabControllerHomeMainUIShinobiShopButton : aPrefabController
    {
        private cMbUIControlButton m_Button;
        private UI2DSprite m_Banner;
        private bool m_Press;

        public cPrefabControllerHomeMainUIShinobiShopButton(aSceneController parentScene) : base(parentScene)
        {
        }

        public bool Press
        {
            get
            {
                return m_Press;
            }
        }

        public override void Awake()
        {
            var indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            this.m_Button = indexer.getComponent<cMbUIControlButton>("Button");
            this.m_Banner = indexer.getComponent<UI2DSprite>("Banner");

            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize) { return; }

            if (this.IsPlaying) { return; }

            this.m_Press = this.m_Button.State == eBtnState.Release;
        }

        public System.Collections.IEnumerator Create(int no = 0, eLayer layer = eLayer.UI)
        {
            var rm = this.ParentScene.ResourceManager;
            var ab = rm.Load("UI/HomeMain/UIShinobiShopButton", false);
            while (ab.IsLoading) { yield return null; }
            rm.InstantiatePrefabUI(ab.Object, this, layer);
            ab.Unload(false);

            var filename = string.Format("ss{0:0000}.png", no);

            // Cleared before the download starts, so the previous banner does not show while the
            // new one loads.
            m_Banner.sprite2D = null;

            yield return cGameManager.StartCoroutine(Samurai.App.Common.cOfficialInfomation.DownLoadWebImage(m_Banner, filename));
        }

        public cPrefabControllerHomeMainUIShinobiShopButton Duplicate(eLayer layer = eLayer.UI)
        {
            var rm = this.ParentScene.ResourceManager;
            var res = new cPrefabControllerHomeMainUIShinobiShopButton(this.ParentScene);

            rm.InstantiatePrefabUI(this.Object, res, layer);

            return res;
        }
    }
}
