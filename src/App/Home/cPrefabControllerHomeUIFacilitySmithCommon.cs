/*
 * Runs the header shared by the smith screens: the back, menu and town buttons, the per-phase
 * title and the player's money. Update samples the buttons into press flags each frame once
 * initialized. Callers read PressReturn, PressMenu and PressTown and pick a title with SetTitle.
 * They call UpdateShow again after money changes, since the label is only set in Awake, SetTitle
 * and UpdateShow.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
    /// <summary>
    /// 鍛冶屋UI共通部: 戻る・メニュー・街へのボタン, 画面ごとの見出し (フェーズ名の子を出す) と所持金表示.
    /// </summary>
    public class cPrefabControllerHomeUIFacilitySmithCommon : aPrefabController
    {
        private cMbUIControlIndexer m_Indexer = null;
        private cMbUIControlButton m_ReturnButton = null;
        private cMbUIControlButton m_MenuButton = null;
        private cMbUIControlButton m_TownButton = null;
        /// <summary>
        /// These three flags keep their last sampled value while the controller is playing, because
        /// Update returns before rewriting them.
        /// </summary>
        private bool m_PressReturn = false;
        private bool m_PressMenu = false;
        private bool m_PressTown = false;

        /// <summary>戻る (端末の戻るを含む)</summary>
        public bool PressReturn { get { return (m_PressReturn || this.BackButton); } }
        public bool PressMenu { get { return m_PressMenu; } }
        public bool PressTown { get { return m_PressTown; } }

        public cPrefabControllerHomeUIFacilitySmithCommon( aSceneController parentScene ) : base( parentScene )
        {
        }

        public IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load( "UI/Home/UIFacilitySmithCommon", false );
            while ( ab.IsLoading ) yield return null;
            rm.InstantiatePrefabUI( ab.Object, this );
            ab.Unload( false );
        }

        /// <summary>
        /// 見出し: "Title" + フェーズ名 の子だけを出す.
        /// </summary>
        public void SetTitle( eHomeSmithPhase phase )
        {
            // Walks every phase value so that only the child named Title plus the phase name is
            // active, e.g. TitleEvolutionBaseSelect; all other title children are deactivated.
            foreach ( eHomeSmithPhase p in Enum.GetValues( typeof( eHomeSmithPhase ) ) )
            {
                CSTransform.SetSafeActive( m_Indexer.getGameObject( "Title" + p.ToString() ), p == phase );
            }
            // Money is refreshed along with the title on each phase change.
            UpdateShow();
        }

        /// <summary>街へ戻るボタンの表示</summary>
        public void ShowTownButton( bool flag )
        {
            if ( m_TownButton != null )
            {
                // Hiding the town button also blocks PressTown, which checks activeInHierarchy.
                CSTransform.SetSafeActive( m_TownButton.gameObject, flag );
            }
        }

        /// <summary>所持金の表示</summary>
        public void UpdateShow()
        {
            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money/num", delegate( UILabel text )
                {
                    text.text = GameManager.ParamManager.Player.Money.ToString();
                } );
        }

        public override void Awake()
        {
            m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_ReturnButton = m_Indexer.getUIController<cMbUIControlButton>( "BackButton" );
            m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>( "MenuButton" );
            m_TownButton = m_Indexer.getUIController<cMbUIControlButton>( "TownButton" );
            // Money is written once at wake, so the label is set before the first SetTitle.
            this.UpdateShow();
            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if ( IsInitialize == false ) return;
            if ( IsPlaying ) return;
            m_PressReturn = ( m_ReturnButton.State == eBtnState.Release );
            m_PressMenu = ( m_MenuButton.State == eBtnState.Release );
            // The town press also needs the button to be active in the hierarchy, so a hidden
            // button that still reports Release is ignored.
            m_PressTown = ( m_TownButton.State == eBtnState.Release && m_TownButton.gameObject.activeInHierarchy );
        }
    }
}
