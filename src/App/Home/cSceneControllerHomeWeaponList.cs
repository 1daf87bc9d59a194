using UnityEngine;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    /// <summary>
    /// Weapon list scene: the list over a common background (sort, lock, sell, detail, and the
    /// jump to HomeSmith for upgrade or evolution), then the scene the list chose. "Return" goes
    /// back to where the list was entered from; that place is kept across the trips to HomeSmith
    /// and its demo and is reset when the generic menu changes the scene.
    /// </summary>
    public class cSceneControllerHomeWeaponList : aSceneController
    {
        //-----------------------------------------------------
        private cPrefabControllerHomeUIWeaponList m_WeaponList;
        private cPrefabControllerCommonBackground m_Background;

        /// <summary>
        /// Where "Return" goes. Static, so it survives the round trip through HomeSmith.
        /// </summary>
        private static string m_ReturnSceneName = string.Empty;

        /// <summary>
        /// 装備一覧シーンのパラメーターをリセット (グローバルメニューからの遷移時).
        /// </summary>
        public static void OnGenericMenuSceneChange()
        {
            m_ReturnSceneName = string.Empty;
        }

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

            // Returning from the smith (or its demo) keeps the place the list was first entered
            // from; any other entry records it anew.
            string prev = SceneManager.PreviousSceneName;
            if( prev != "HomeSmith" && prev != "CommonDemoMain" )
            {
                m_ReturnSceneName = SceneManager.GetValue( cSceneParamaterKey.Key.ReturnSceneName.ToString(), false );
            }

            if( cUtility.GetRoot( eLayer.UI_Over ) == null )
            {
                yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
            }

            cAssetBundleBinder CommonBinder = ResourceManager.LoadBinder( "UI/Common", "Background", "ItemThumb" );
            while( CommonBinder.IsLoading ) yield return null;

            m_Background = new cPrefabControllerCommonBackground( this );
            yield return cGameManager.StartCoroutine( m_Background.create() );

            //--------------------------------------------------
            m_WeaponList = new cPrefabControllerHomeUIWeaponList( this );
            yield return cGameManager.StartCoroutine( m_WeaponList.Create() );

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

            while( !m_Background.IsInitialize ) yield return null;
            while( !m_WeaponList.IsInitialize ) yield return null;

            m_Background.Show( 0 );
            while( IsFirstShowWait() ) yield return null;

            // The list fades in, runs its modes, fades out and hides itself.
            yield return cGameManager.StartCoroutine( m_WeaponList.Execute() );

            m_Background.Hide( 0 );
            GenericUI.HideGenericMenu();
            while( IsLastHideWait() ) yield return null;

            //----------------------
            string next = m_WeaponList.NextScene;
            if( string.IsNullOrEmpty( next ) )
            {
                // 「もどる」
                next = string.IsNullOrEmpty( m_ReturnSceneName ) ? "HomeMain" : m_ReturnSceneName;
                m_ReturnSceneName = string.Empty;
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
