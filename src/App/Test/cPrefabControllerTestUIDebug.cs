using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Test
{
    /// <summary>
    /// Debug menu prefab. Execute waits for one of its buttons and leaves the choice in Next:
    /// 1 demo viewer, 2 pharmacy, 3 casino, 0 home.
    /// </summary>
    public class cPrefabControllerTestUIDebug : aPrefabController
    {
        private cMbUIControlButton m_DemoViewerButton;
        private cMbUIControlButton m_PharmacyButton;
        private cMbUIControlButton m_CasinoButton;
        private cMbUIControlButton m_HomeButton;

        private int m_Next = -1;

        /// <summary>
        /// The chosen next scene (see the class summary); -1 until a button is tapped.
        /// </summary>
        public int Next
        {
            get { return m_Next; }
        }

        public cPrefabControllerTestUIDebug(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// Loads and instantiates the menu prefab.
        /// </summary>
        public IEnumerator Create()
        {
            cAssetBundle ab = ResourceManager.Load("UI/Test/UIDebug");
            while (ab.IsLoading)
                yield return null;

            ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload(false);
        }

        /// <summary>
        /// Shows the menu, waits for a choice and hides it again.
        /// </summary>
        public IEnumerator Execute()
        {
            while (IsInitialize == false)
                yield return null;

            m_Next = -1;
            Show();

            while (m_Next < 0)
                yield return null;

            Hide();
            while (IsPlaying)
                yield return null;
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_DemoViewerButton = indexer.getGameObject("DemoViewer").GetComponent<cMbUIControlButton>();
            m_PharmacyButton = indexer.getGameObject("Pharmacy").GetComponent<cMbUIControlButton>();
            m_CasinoButton = indexer.getGameObject("Casino").GetComponent<cMbUIControlButton>();
            m_HomeButton = indexer.getGameObject("Home").GetComponent<cMbUIControlButton>();

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (IsInitialize == false)
                return;

            if (IsPlaying || IsHide)
                return;

            if (m_DemoViewerButton.State == eBtnState.Release)
                m_Next = 1;
            else if (m_PharmacyButton.State == eBtnState.Release)
                m_Next = 2;
            else if (m_CasinoButton.State == eBtnState.Release)
                m_Next = 3;
            else if (m_HomeButton.State == eBtnState.Release)
                m_Next = 0;
        }
    }
}
