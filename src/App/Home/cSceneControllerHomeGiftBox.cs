/*
 * Runs the gift box screen. Load waits until server access is allowed, then runs together the
 * present box fetch into m_Box, the creation of the UI_Over root and the generic menu when
 * missing, and the background creation. Only after those finish does it build the gift box UI from
 * the filled m_Box. Exec waits for both views to initialize, shows the background, runs the gift
 * box UI and moves to the scene it names, or HomeMain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
    public class cSceneControllerHomeGiftBox : aSceneController
    {
        //-----------------------------------------------------
        private Common.cPresentBox 				 m_Box;
		private Common.cPrefabControllerCommonBackground m_Back;
        private cPrefabControllerHomeUIGiftBox	 m_GiftBox;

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
            // The base update is skipped until ExecWait is true.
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

			m_Box = new cPresentBox();

            ArrayList coroutineList = new ArrayList();

            //-----------------------------------------------------

			cGameServer server = GameManager.ParamManager.GameServer;

			// getPresentBox fills m_Box; the gift box UI reads it only after every pooled
			// coroutine has finished.
			cCoroutine.Pool( server.getPresentBox( m_Box ), coroutineList );

            //-----------------------------------------------------

			if( cUtility.GetRoot( eLayer.UI_Over ) == null )
			{
				// Created only when absent, so an existing UI_Over root is reused.
				cCoroutine.Pool( cUtility.CreateRoot( eLayer.UI_Over ), coroutineList );
			}

            //----------------------------------------------------

			if( GenericUI.IsNotExistGenericMenu )
			{
				cCoroutine.Pool( GenericUI.LoadGenericMenu(), coroutineList );
			}

			//---------------------------------------------------

			// 背景
			m_Back = new cPrefabControllerCommonBackground( this );
			cCoroutine.Pool( m_Back.create(), coroutineList );

            //--------------------------------------------------
			while( cCoroutine.Run( coroutineList ) ) yield return null;

            //--------------------------------------------------
			m_GiftBox = new cPrefabControllerHomeUIGiftBox( this );
			// Must follow the pooled run, since the UI is built from the fetched box.
			yield return cGameManager.StartCoroutine( m_GiftBox.create( m_Box ) );
            GenericUI.ShowLoading( false );

            LoadEnd();
        }

        //---------------------------------------------------------------------
        // 実行
        //---------------------------------------------------------------------
        public override IEnumerator Exec()
        {
			// UI Wait
			while( !ExecWait ) yield return null;

			while( !m_Back.IsInitialize ) yield return null;
			while( !m_GiftBox.IsInitialize ) yield return null;

			m_Back.Show( 0 );
            yield return cGameManager.StartCoroutine( m_GiftBox.execute() );

			while( IsLastHideWait() ) yield return null;

			// 現状、ギフトボックはHOMEメインからのしか飛ばない
			//----------------------
			//--　終了
			
			string next = m_GiftBox.NextScene;
			// A null NextScene from the UI means no destination was picked, so HomeMain is used.
			if( next == null )
			{
				SceneManager.NextScene("HomeMain");
			}
			else
			{
	            SceneManager.NextScene( next );
			}
        }
		//同一シーンのリロードを許可しないシーンであるか
		protected override bool IsFirstShowWait()
		{
			return false;
		}

		/// <summary>
		/// Returns false, so the wait loop in Exec ends at once.
		/// </summary>
		protected override bool IsLastHideWait()
		{
			return false;
		}
    }
}
