using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
    /// <summary>
    /// 2D story scene. Plays the 2D demo (Demo2D/dmNNNN) whose ID the caller put in
    /// SceneManager.Argument (the quest sequence of cQuestTable, the demo viewer); without an ID
    /// the debug panel asks for one. Then the quest sequence goes on; when it has nothing more, the
    /// scene returns to where the story was entered from (the quest select for a quest scene).
    /// </summary>
    public class cSceneControllerCommonDemo2DMain : aSceneController
    {
        //-----------------------------------------------------
        private cPrefabControllerCommonDemo2D      m_Demo2D;
        private cPrefabControllerCommonDemo2DDebug m_Debug;
        private int m_DemoID;

        /// <summary>
        /// Where the story goes back to; kept while one demo follows another.
        /// </summary>
        private static string m_ReturnSceneName = string.Empty;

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

            m_DemoID = SceneManager.Argument;

            string prev = SceneManager.PreviousSceneName;
            if( prev != SceneManager.CurrentSceneName )
            {
                m_ReturnSceneName = Utility.checkQuestScene( prev ) ? ParamManager.QuestTable.getHomeScene( false ) : prev;
            }

            if( cUtility.GetRoot( eLayer.UI_Over ) == null )
            {
                yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
            }

            // IDの指定が無い時はデバッグ入力
            if( m_DemoID <= 0 )
            {
                m_Debug = new cPrefabControllerCommonDemo2DDebug( this );
                yield return cGameManager.StartCoroutine( m_Debug.Create() );
            }

            m_Demo2D = new cPrefabControllerCommonDemo2D( this, true, true );
            yield return cGameManager.StartCoroutine( m_Demo2D.Create() );

            GenericUI.ShowLoading( false );

            LoadEnd();
        }

        //---------------------------------------------------------------------
        // 実行
        //---------------------------------------------------------------------
        public override IEnumerator Exec()
        {
            while( !ExecWait ) yield return null;

            while( !m_Demo2D.IsInitialize ) yield return null;

            if( m_Debug != null )
            {
                while( !m_Debug.IsInitialize ) yield return null;
                yield return cGameManager.StartCoroutine( m_Debug.Execute() );
                m_DemoID = m_Debug.InputID;
                m_Debug.Destroy( true );
                m_Debug = null;
            }

            while( IsFirstShowWait() ) yield return null;

            // 前のBGMが終わるのを待つ
            while( SoundManager.IsPlayLastBGM ) yield return null;

            yield return cGameManager.StartCoroutine( m_Demo2D.Load( m_DemoID ) );
            yield return cGameManager.StartCoroutine( m_Demo2D.Execute() );

            m_Demo2D.Destroy( true );
            m_Demo2D = null;

            while( IsLastHideWait() ) yield return null;

            //----------------------
            // 話数の続き (無ければ入って来たシーンへ)
            if( !ParamManager.changeQuestSequence() )
            {
                string next = string.IsNullOrEmpty( m_ReturnSceneName ) ? "HomeMain" : m_ReturnSceneName;
                m_ReturnSceneName = string.Empty;
                SceneManager.NextScene( next );
            }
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
