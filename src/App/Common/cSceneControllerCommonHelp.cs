/*
 * Builds the help screen in Load: background, header, topic list with one item per topic, and the
 * text dialog. Exec then loops: the list runs until a topic is picked or cancelled, and the dialog
 * shows the picked topic's web text. A cancel, or a scene chosen from the menu while the dialog is
 * open, ends the loop. A topic's ID is its index, shared by the list items and m_UrlList, so both
 * are filled in the same pass. After the fade-out, an empty next scene returns to the options top;
 * any other name is loaded normally.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
    /// <summary>
    /// Help scene (from the options top). A header with menu and back, the list of help topics and
    /// the dialog that shows the topic's text from the web. The topics are the text entries
    /// "HelpTitle_NN" (title) and "HelpURL_NN" (web text name), NN from 00 while they exist.
    /// Back leaves for the options top, which stays loaded; the generic menu leaves for its scene.
    /// </summary>
    public class cSceneControllerCommonHelp : aSceneController
    {
        //-----------------------------------------------------
        private const string TitleKey = "HelpTitle_{0:00}";
        /// <summary>
        /// "{0:00}" pads to at least two digits: topic 3 gives "HelpURL_03", topic 123 gives
        /// "HelpURL_123".
        /// </summary>
        private const string UrlKey   = "HelpURL_{0:00}";
        private const string ReturnScene = "HomeOptionTop";

        private cPrefabControllerCommonBackground   m_Background;
        private cPrefabControllerCommonUIHelp       m_Help;
        private cPrefabControllerCommonUIHelpList   m_List;
        private cPrefabControllerCommonUIHelpDialog m_Dialog;
        /// <summary>
        /// Index i holds topic i's web text name; the dialog looks it up by the ID the list
        /// reports.
        /// </summary>
        private System.Collections.Generic.List<string> m_UrlList = new System.Collections.Generic.List<string>();

        //---------------------------------------------------------------------
        // 覚醒
        //---------------------------------------------------------------------
        public override void Awake()
        {
            base.Awake();
        }

        //---------------------------------------------------------------------
        // 更新
        //---------------------------------------------------------------------
        public override void Update()
        {
            // Until ExecWait is set, the base update does not run.
            if (!ExecWait) return;

            base.Update();
        }

        //---------------------------------------------------------------------
        // ロード
        //---------------------------------------------------------------------
        public override IEnumerator Load()
        {
            GenericUI.ShowLoading( true );

            while( !LoadWait ) yield return null;

            // The binder holds the Common UI prefabs while this scene instantiates them, and is
            // released only after the dialog is created.
            cAssetBundleBinder binder = ResourceManager.LoadBinder( "UI/Common", "Background", "UIHelp", "UIHelpList", "UIHelpItem" );
            while( binder.IsLoading ) yield return null;

            m_Background = new cPrefabControllerCommonBackground( this );
            yield return cGameManager.StartCoroutine( m_Background.create() );

            // ヘッダー
            cAssetBundle ab = ResourceManager.Load( "UI/Common/UIHelp", false );
            while( ab.IsLoading ) yield return null;
            m_Help = new cPrefabControllerCommonUIHelp( this );
            ResourceManager.InstantiatePrefabUI( ab.Object, m_Help, eLayer.UI, string.Empty );
            ab.Unload( false );

            // リスト
            ab = ResourceManager.Load( "UI/Common/UIHelpList", false );
            while( ab.IsLoading ) yield return null;
            m_List = new cPrefabControllerCommonUIHelpList( this );
            ResourceManager.InstantiatePrefabUI( ab.Object, m_List, eLayer.UI, string.Empty );
            ab.Unload( false );

            // 項目
            ab = ResourceManager.Load( "UI/Common/UIHelpItem", false );
            while( ab.IsLoading ) yield return null;
            // The scan stops at the first missing title. If HelpTitle_00 to _02 exist and _03 is
            // missing, only topics 0 to 2 appear, even when _04 exists.
            for( int i = 0; Text.Exists( string.Format( TitleKey, i ) ); i++ )
            {
                cPrefabControllerCommonUIHelpItem item = new cPrefabControllerCommonUIHelpItem( this );
                ResourceManager.InstantiatePrefabUI( ab.Object, item, eLayer.UI, string.Empty );
                // The ID is the loop index, so it matches the position of this topic's entry in
                // m_UrlList.
                item.ID = i;
                item.SetLabel( Text.Get( string.Format( TitleKey, i ) ) );
                m_List.AddItem( item );
                // This is appended in the same iteration as the list item, which keeps titles and
                // web text names paired by index.
                m_UrlList.Add( Text.Get( string.Format( UrlKey, i ) ) );
            }
            ab.Unload( false );

            // ダイアログ
            m_Dialog = new cPrefabControllerCommonUIHelpDialog( this );
            yield return cGameManager.StartCoroutine( m_Dialog.create() );

            binder.Release();

            // The generic menu is loaded only when it is not already present, so scenes that share
            // it do not load it twice.
            if( GenericUI.IsNotExistGenericMenu )
            {
                yield return cGameManager.StartCoroutine( GenericUI.LoadGenericMenu() );
            }

            GenericUI.ShowLoading( false );

            // LoadEnd is called only after every part, including the menu, has been created.
            LoadEnd();
        }

        //---------------------------------------------------------------------
        // 実行
        //---------------------------------------------------------------------
        public override IEnumerator Exec()
        {
            while( !ExecWait ) yield return null;

            while( !m_Background.IsInitialize ) yield return null;
            while( !m_Help.IsInitialize ) yield return null;
            while( !m_List.IsInitialize ) yield return null;
            while( !m_Dialog.IsInitialize ) yield return null;

            // The list is reset before the first show, so the loop starts from a fresh selection.
            m_List.Reset( true );

            m_Background.Show( 0 );
            // The header's title is turned on before it is shown.
            m_Help.SetTitle( true );
            m_Help.Show( 0 );
            while( IsFirstShowWait() ) yield return null;

            // The fade-in waits until the header and background are shown, so they appear fully
            // built.
            GenericUI.FadeIn();

            string next = string.Empty;
            while( !IsDestroy )
            {
                // The list runs with the header, so the header's back and menu can cancel it. It
                // returns either with a picked topic or with Cancel set.
                yield return cGameManager.StartCoroutine( m_List.Execute( m_Help ) );
                // A cancel ends the loop. The header's NextScene tells apart a back press (empty)
                // from a menu choice.
                if( m_List.Cancel )
                {
                    // 戻る (空文字) かメニューからの遷移.
                    next = m_Help.NextScene;
                    break;
                }

                // The dialog title uses the same key as the list label, so the two always match.
                m_Dialog.SetTitle( Text.Get( string.Format( TitleKey, m_List.ID ) ) );
                // The picked ID indexes m_UrlList, which is valid because IDs were assigned from
                // the same loop.
                yield return cGameManager.StartCoroutine( m_Dialog.Execute( m_Help, m_UrlList[ m_List.ID ] ) );

                // ダイアログ中にメニューから遷移が決まった.
                if( !string.IsNullOrEmpty( m_Help.NextScene ) )
                {
                    // Without this check, a menu choice made in the dialog would only take effect
                    // after another pass through the list.
                    next = m_Help.NextScene;
                    break;
                }
            }

            // Hiding waits for the fade-out, so the parts disappear behind the fade.
            GenericUI.FadeOut();
            while( GenericUI.IsFadePlaying ) yield return null;

            m_Help.Hide( 0 );
            m_Background.Hide( 0 );
            // The generic menu is hidden together with this scene's own parts before the scene
            // changes.
            GenericUI.HideGenericMenu();
            while( IsLastHideWait() ) yield return null;

            //----------------------
            // 戻る時はオプションのトップ (残っているのでAdditive)
            if( string.IsNullOrEmpty( next ) )
            {
                // Back loads the options top as Additive; any other target goes through the
                // default NextScene.
                SceneManager.NextScene( ReturnScene, eSceneMode.Additive );
            }
            else
            {
                SceneManager.NextScene( next );
            }
        }

        /// <summary>
        /// This returns false, so the wait loops in Exec pass at once.
        /// </summary>
        protected override bool IsFirstShowWait()
        {
            return false;
        }

        /// <summary>
        /// This returns false, so the wait after hiding ends at once.
        /// </summary>
        protected override bool IsLastHideWait()
        {
            return false;
        }
    }
}
