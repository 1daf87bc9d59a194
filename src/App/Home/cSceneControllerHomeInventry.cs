/*
 * Runs the inventory screen. Load waits until server access is allowed and loads the common
 * Background and ItemThumb bundles. It then builds the background and inventory UI, releases the
 * binder and adds the generic menu if missing. Exec waits for both views, shows the background,
 * runs the inventory UI once, hides the background and moves to the scene the UI names, falling
 * back to HomeMain.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    public class cSceneControllerHomeInventry : aSceneController
    {
        //-----------------------------------------------------
        private cPrefabControllerHomeUIInventry    m_Inventry;
		private Common.cPrefabControllerCommonBackground			m_Background;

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
			
			//-----------------------------------------
			// サーバー通信ウェイト
			while( !LoadWait ) yield return null;
			//-----------------------------------------

			cAssetBundleBinder CommonBinder = ResourceManager.LoadBinder( "UI/Common", "Background", "ItemThumb" );
			
            //--------------------------------------------------
			while( CommonBinder.IsLoading ) yield return null;

			m_Background = new cPrefabControllerCommonBackground( this );
			yield return cGameManager.StartCoroutine( m_Background.create() );

			//--------------------------------------------------
			m_Inventry = new cPrefabControllerHomeUIInventry( this );
			yield return cGameManager.StartCoroutine( m_Inventry.create() );

			// Released only after both views have been created.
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
			// UI wait
			while( !ExecWait ) yield return null;

			while( !m_Background.IsInitialize ) yield return null;
			while( !m_Inventry.IsInitialize ) yield return null;

			m_Background.Show( 0 );
			while( IsFirstShowWait() ) yield return null;

			//---------------------------------
			{
				// The break means the inventory UI runs at most once, and not at all if the scene
				// is already destroyed; the scene change below happens either way.
				while( !IsDestroy )
				{
					yield return cGameManager.StartCoroutine( m_Inventry.execute() );
					break;
				}
			}

			m_Background.Hide( 0 );
			while( IsLastHideWait() ) yield return null;

            //----------------------
			// 遷移先が指定されていない場合はホームのトップに戻ってくる仕様にしたので戻り先は footer.cs から指定されたやつにしておく
			//
			string next = m_Inventry.NextScene != null ? m_Inventry.NextScene : "HomeMain";
			// E.g. a null NextScene from the inventory UI leads to HomeMain.
			SceneManager.NextScene( next );
        }
		//同一シーンのリロードを許可しないシーンであるか
		protected override bool IsFirstShowWait()
		{
			// Returns false, so the show and hide wait loops in Exec end at once.
			return false;
		}

		protected override bool IsLastHideWait()
		{
			return false;
		}
    }
}
