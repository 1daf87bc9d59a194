using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Test
{
    /// <summary>
    /// Cutscene viewer prefab. The 3D demo is chosen by scene and cut name, the 2D demo by ID;
    /// each button raises its flag, which the scene reads.
    /// </summary>
    public class cPrefabControllerTestDemoViewer : aPrefabController
    {
        private UIInput m_SceneInput;
        private UIInput m_CutInput;
        private UIInput m_Demo2DInput;
        private cMbUIControlButton m_Demo3DButton;
        private cMbUIControlButton m_Demo2DButton;
        private cMbUIControlButton m_ExitButton;

        private bool m_Demo3D;
        private bool m_Demo2D;
        private bool m_Exit;

        /// <summary>
        /// The 3D demo button was tapped.
        /// </summary>
        public bool Demo3D { get { return m_Demo3D; } }

        /// <summary>
        /// The 2D demo button was tapped.
        /// </summary>
        public bool Demo2D { get { return m_Demo2D; } }

        /// <summary>
        /// The exit button was tapped.
        /// </summary>
        public bool Exit { get { return m_Exit; } }

        /// <summary>
        /// Demo name of the 3D demo (cSceneManager.DEMO_KEY).
        /// </summary>
        public string Demo3DScene { get { return m_SceneInput.value; } }

        /// <summary>
        /// Cut name of the 3D demo (cSceneManager.DEMO_CUT_KEY).
        /// </summary>
        public string Demo3DCut { get { return m_CutInput.value; } }

        /// <summary>
        /// ID of the 2D demo; 0 when the input is not a number.
        /// </summary>
        public int Demo2DID
        {
            get
            {
                int id;
                return int.TryParse(m_Demo2DInput.value, out id) ? id : 0;
            }
        }

        public cPrefabControllerTestDemoViewer(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// Clears the flags so the viewer waits for a new choice.
        /// </summary>
        public void Setup()
        {
            m_Demo3D = false;
            m_Demo2D = false;
            m_Exit = false;
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_SceneInput = indexer.getGameObject("SceneInput").GetComponent<UIInput>();
            m_CutInput = indexer.getGameObject("CutInput").GetComponent<UIInput>();
            m_Demo2DInput = indexer.getGameObject("Demo2DInput").GetComponent<UIInput>();
            m_Demo3DButton = indexer.getGameObject("Demo3DButton").GetComponent<cMbUIControlButton>();
            m_Demo2DButton = indexer.getGameObject("Demo2DButton").GetComponent<cMbUIControlButton>();
            m_ExitButton = indexer.getGameObject("ExitButton").GetComponent<cMbUIControlButton>();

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

            if (IsPlaying)
                return;

            if (m_Demo3DButton.State == eBtnState.Release)
                m_Demo3D = true;
            if (m_Demo2DButton.State == eBtnState.Release)
                m_Demo2D = true;
            if (m_ExitButton.State == eBtnState.Release)
                m_Exit = true;
        }
    }
}
