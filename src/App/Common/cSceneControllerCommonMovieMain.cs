/*
 * Load reads the movie path, the return scene and the skip flag from the scene parameters, with
 * HomeMain as the default return scene. It then waits for the generic UI, which owns the movie
 * player. Exec stops the BGM and plays the movie through the generic UI, passing a callback that
 * asks for a skip. Afterwards it goes to the return scene. No loading screen or fade is used.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
    /// <summary>
    /// Movie scene. Plays the movie named by the scene parameter "Movie" (a movie path as
    /// cResourceManager.LoadMovie takes it) through the generic UI's movie player; a tap skips it
    /// when "Skip" is given. Then it goes to "ReturnScene" (HomeMain when absent).
    /// Example: NextScene("CommonMovieMain?Movie=Movie/op&amp;Skip=1&amp;ReturnScene=TitleMain").
    /// </summary>
    public class cSceneControllerCommonMovieMain : aSceneController
    {
        //-----------------------------------------------------
        private string m_MoviePath   = string.Empty;
        /// <summary>
        /// This is filled in Load and is never empty by the time Exec runs.
        /// </summary>
        private string m_ReturnScene = string.Empty;
        /// <summary>
        /// Only whether the skip parameter is present is checked; its value is not read.
        /// </summary>
        private bool   m_Skip        = false;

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
            while( !LoadWait ) yield return null;

            m_MoviePath   = SceneManager.GetValue( "Movie", false );
            m_ReturnScene = SceneManager.GetValue( "ReturnScene", false );
            m_Skip        = SceneManager.HasValue( "Skip" );
            if( string.IsNullOrEmpty( m_ReturnScene ) )
            {
                m_ReturnScene = "HomeMain";
            }

            // 汎用UI (ムービー再生) の準備を待つ
            while( !GenericUI.IsInitialize ) yield return null;

            LoadEnd();
        }

        //---------------------------------------------------------------------
        // 実行
        //---------------------------------------------------------------------
        public override IEnumerator Exec()
        {
            while( !ExecWait ) yield return null;

            while( IsFirstShowWait() ) yield return null;

            // The BGM is stopped even when no movie path was given.
            SoundManager.StopBGM();

            if( !string.IsNullOrEmpty( m_MoviePath ) )
            {
                if( m_Skip )
                {
                    // Full-screen touch is turned on only when skipping is allowed, and turned off
                    // again after playback.
                    GenericUI.SetEnabledTouchFullscreen( true );
                }

                // The callback returns true once skipping is allowed and the screen has been
                // touched.
                yield return cGameManager.StartCoroutine( GenericUI.MoviePlay( m_MoviePath, false, () => {
                    // タップでスキップ
                    return m_Skip && GenericUI.IsTouchFullscreen;
                } ) );

                // Full-screen touch is turned off only when this scene turned it on.
                if( m_Skip )
                {
                    GenericUI.SetEnabledTouchFullscreen( false );
                }
            }
            else
            {
                // With no movie path, only a warning is logged, and the scene still moves on to
                // the return scene.
                Debug.LogWarning( "CommonMovieMain: no Movie parameter" );
            }

            while( IsLastHideWait() ) yield return null;

            // The return scene is used exactly as given, so it may carry parameters of its own.
            SceneManager.NextScene( m_ReturnScene );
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
