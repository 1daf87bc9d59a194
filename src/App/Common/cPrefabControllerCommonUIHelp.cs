/*
 * Handles the shared header with Menu and Back buttons and a title image. Update samples both
 * buttons once per frame after initialization. Execute is polled by the dialog and list loops and
 * turns those samples into a continue or stop result. On Menu it opens the generic menu, and it
 * reports any scene chosen there through NextScene.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common{
    /// <summary>
    /// 共通ヘッダーメニュー.
    /// </summary>
    public class cPrefabControllerCommonUIHelp : aPrefabController {

        private bool m_MenuPress;
        private bool m_BackPress;
        private cMbUIControlButton m_MenuButton;
        private cMbUIControlButton m_BackButton;
        private UISprite m_TitleImage;
        private string m_NextScene;

        /// <summary>
        /// constructor.
        /// </summary>
        public cPrefabControllerCommonUIHelp(aSceneController parentScene) : base(parentScene) { }

        /// <summary>
        /// メニューをおしたか.
        /// </summary>
        public bool MenuPress {
			get { return m_MenuPress; }
        }
        /// <summary>
        /// 戻るを押したか.
        /// </summary>
        public bool BackPress {
        	get { return m_BackPress; }
        }
        /// <summary>
        /// ジェネリックメニューから他へ遷移あれば次のシーン名が返ります.
        /// </summary>
        public string NextScene {
            get { return m_NextScene; }
        }

        /// <summary>
        /// 処理します.
        /// falseで終了します.
        /// </summary>
        public bool Execute() {
            // While the generic menu is open the buttons are not checked, and the loop continues
            // until the menu gives a non-empty scene name.
            if( GenericUI.IsGenericMenuShow ) {
                m_NextScene = GenericUI.GetNextSceneName();
                if( m_NextScene != string.Empty ) {
                    return false;
                }
            } else {
                // Menu wins over Back when both were released in the same frame.
                if( m_MenuPress ) {
                    GenericUI.ShowGenericMenu();
                } else {
                    if( m_BackPress ) {
                        // 戻る時は空文字.
                        m_NextScene = string.Empty;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 初期化します.
        /// </summary>
        public override void Awake() {
            cMbUIControlIndexer indexer     
                = Object.GetComponent<cMbUIControlIndexer>();
            m_MenuButton = indexer.getGameObject("MenuButton")
                .GetComponent<cMbUIControlButton>();
            m_BackButton = indexer.getGameObject("BackButton")
                .GetComponent<cMbUIControlButton>();
            m_TitleImage = indexer.getGameObject("Title/Image").GetComponent<UISprite>();
            ShowInit();
        }

        /// <summary>
        /// 初期化します.
        /// </summary>
        public override void Start() {
            InitializeEnd();
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update() {
            if( !IsInitialize ) {
                return;
            }
            if( IsPlaying ) {
                return;
            }
            // Recomputed on every Update, so a press stays reported only until the next Update
            // reads the button again.
            m_MenuPress = m_MenuButton.State == eBtnState.Release;
            // Back also counts when the inherited BackButton flag is set.
            m_BackPress = m_BackButton.State == eBtnState.Release || BackButton;
        }
        public void SetTitle(bool help){
            // false selects one title sprite and true selects the other.
            m_TitleImage.spriteName = (help == false)?"mnop_title04":"mnop_title03";
        }
    }
}
