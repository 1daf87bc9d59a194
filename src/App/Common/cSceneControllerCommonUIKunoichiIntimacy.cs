/*
 * Load resolves the kunoichi from "KunoichiID" or falls back to the partner, without keeping it
 * between visits. It ensures the UI_Over layer, creates the intimacy UI while the SamuraiThumb
 * binder is held, and loads the generic menu if needed. Exec gives the UI the kunoichi and the
 * samurai icons before fading in, then hands control to the UI's own execute until back or a menu
 * choice. It leaves for the UI's SceneName, or for the kunoichi detail when that name is empty.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
    /// <summary>
    /// Kunoichi intimacy scene (from the kunoichi detail). Shows the intimacy of one kunoichi
    /// ("KunoichiID", else the player's partner) with each samurai; a samurai's thumb opens the
    /// intimacy dialog. Back returns to the kunoichi detail, the generic menu to its scene.
    /// </summary>
    public class cSceneControllerCommonUIKunoichiIntimacy : aSceneController
    {
        //-----------------------------------------------------
        private cPrefabControllerCommonUIKunoichiIntimacy m_Intimacy;
        /// <summary>
        /// This is set once in Load and handed to the UI in Exec.
        /// </summary>
        private cKunoichi m_Kunoichi;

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

            cPlayer player = ParamManager.Player;
            int id = SceneManager.GetValueInt( "KunoichiID", false );
            // An ID of 0 or below, or one findKunoichi cannot find, falls back to the player's
            // partner.
            m_Kunoichi = ( id > 0 ) ? player.findKunoichi( (eKunoichi)id ) : null;
            if( m_Kunoichi == null )
            {
                m_Kunoichi = player.Kunoichi;
            }

            // The UI_Over root is created only if it is missing.
            if( cUtility.GetRoot( eLayer.UI_Over ) == null )
            {
                yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
            }

            // The thumb prefabs are held only while the intimacy UI is being created.
            cAssetBundleBinder CommonBinder = ResourceManager.LoadBinder( "UI/Common", "SamuraiThumb" );
            while( CommonBinder.IsLoading ) yield return null;

            //--------------------------------------------------
            m_Intimacy = new cPrefabControllerCommonUIKunoichiIntimacy( this );
            yield return cGameManager.StartCoroutine( m_Intimacy.create() );

            CommonBinder.Release();

            //--------------------------------------------------
            if( GenericUI.IsNotExistGenericMenu )
            {
                yield return cGameManager.StartCoroutine( GenericUI.LoadGenericMenu() );
            }

            GenericUI.ShowLoading( false );

            LoadEnd();
        }

        //---------------------------------------------------------------------
        // 実行
        //---------------------------------------------------------------------
        public override IEnumerator Exec()
        {
            while( !ExecWait ) yield return null;

            while( !m_Intimacy.IsInitialize ) yield return null;

            // 立ち絵とサムライのサムネイル
            yield return cGameManager.StartCoroutine( m_Intimacy.SetKunoichi( m_Kunoichi ) );
            // The stand-up picture and the samurai icons are loaded before the fade-in, so the
            // screen appears complete.
            yield return cGameManager.StartCoroutine( m_Intimacy.LoadSamuraiIcon() );

            while( IsFirstShowWait() ) yield return null;

            GenericUI.FadeIn();

            // 戻るかメニューから遷移するまで
            yield return cGameManager.StartCoroutine( m_Intimacy.execute() );

            // The UI's execute returns only on back or a menu choice, so the fade-out follows
            // directly.
            GenericUI.FadeOut();
            while( GenericUI.IsFadePlaying ) yield return null;

            GenericUI.HideGenericMenu();
            while( IsLastHideWait() ) yield return null;

            //----------------------
            string next = m_Intimacy.SceneName;
            // An empty SceneName means back was pressed.
            if( string.IsNullOrEmpty( next ) )
            {
                // The detail is entered with no parameters, so it shows the kunoichi and return
                // target it remembered.
                next = "CommonKunoichiDetail";
            }
            SceneManager.NextScene( next );
        }

        protected override bool IsFirstShowWait()
        {
            return false;
        }

        protected override bool IsLastHideWait()
        {
            return false;
        }
    }
}
