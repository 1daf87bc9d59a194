/*
 * Shared top panel for a store screen: back, menu and town buttons, plus labels for the player's
 * money and gems. The public constructor uses the default prefab path. The protected one lets a
 * subclass supply another prefab with the same named children, which Create then loads. Awake
 * finds the three buttons, fills the labels once through UpdateShow and calls ShowInit. After
 * initialization, Update samples the buttons each frame, and callers poll PressBack, PressMenu and
 * PressTown. UpdateShow must be called again whenever money or gems change, because nothing here
 * refreshes the labels on its own.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
    /// <summary>
    /// よろず屋UI共通部 (戻る・メニュー・街へ, 所持金表示)
    /// </summary>
    public class cPrefabControllerHomeUIFacilityStoreCommon : aPrefabController
    {
        // UIコントロールインデクサ
        private cMbUIControlIndexer m_Indexer = null;

        // 戻るボタン
        private cMbUIControlButton m_BackButton = null;
        // 戻る選択
        private bool m_PressBack = false;
        /// <summary>
        /// True if either the panel's own back button was released or the base class's BackButton
        /// flag is set.
        /// </summary>
        public bool PressBack { get { return (m_PressBack || this.BackButton); } }

        // メニューボタン
        private cMbUIControlButton m_MenuButton = null;

        // メニュー選択
        private bool m_PressMenu = false;
        public bool PressMenu { get { return m_PressMenu; } }

        // 街へ戻るボタン
        private cMbUIControlButton m_TownButton = null;

        // 街へ戻る選択
        private bool m_PressTown = false;
        public bool PressTown { get { return m_PressTown; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cPrefabControllerHomeUIFacilityStoreCommon( aSceneController parentScene ) : this( parentScene, "UI/Home/UIFacilityStoreCommon" )
        {
        }

        // 共通部のプレハブ
        private string m_PrefabPath;

        /// <summary>
        /// A facility whose common panel is another prefab of the same layout.
        /// </summary>
        protected cPrefabControllerHomeUIFacilityStoreCommon( aSceneController parentScene, string prefabPath ) : base( parentScene )
        {
            // Kept only for Create, which loads this path instead of a fixed one.
            m_PrefabPath = prefabPath;
        }

        /// <summary>
        /// 生成
        /// </summary>
        public IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load( m_PrefabPath, false );

            while ( ab.IsLoading ) yield return null;

            rm.InstantiatePrefabUI( ab.Object, this );

            ab.Unload( false );
        }

        /// <summary>
        /// 表示更新
        /// </summary>
        public void UpdateShow()
        {
            // Looked up by the child paths "Money/num" and "Gem/num". The values are read from the
            // player each time this method runs, not cached.
            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money/num", delegate( UILabel text )
                {
                    text.text = GameManager.ParamManager.Player.Money.ToString();
                } );

            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Gem/num", delegate( UILabel text )
                {
                    text.text = GameManager.ParamManager.Player.Gem.ToString();
                } );

		}

        /// <summary>
        /// 覚醒時に呼ばれます。
        /// </summary>
        public override void Awake()
        {
            m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_BackButton = m_Indexer.getUIController<cMbUIControlButton>( "BackButton" );
			m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>( "MenuButton" );
            m_TownButton = m_Indexer.getUIController<cMbUIControlButton>( "TownButton" );

            // Must come after the m_Indexer assignment, because UpdateShow looks up its labels
            // through the indexer.
            this.UpdateShow();

            this.ShowInit();
        }

        /// <summary>
        /// 開始時に呼ばれます。
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update()
        {
            // Before initialization or during an animation, the three flags keep whatever values
            // they last had.
            if ( IsInitialize == false ) return;
            if ( IsPlaying ) return;

            // The three buttons are read without null checks, so the prefab must provide
            // BackButton, MenuButton and TownButton. Each flag is true only on a frame when its
            // button reports Release.
            m_PressBack = ( m_BackButton.State == eBtnState.Release );
            m_PressMenu = ( m_MenuButton.State == eBtnState.Release );
            m_PressTown = ( m_TownButton.State == eBtnState.Release );
        }

    }
}
