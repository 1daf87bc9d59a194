/*
 * Debug scene that, while loading, puts a web-loaded banner image on a UI object named Banner.
 * Exec then waits only for permission to run and yields frame by frame until the scene is
 * destroyed, after which it changes scene.
 */
using System.Collections;
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.Test
{
	//---------------------------------------------------------------------------
	/// <summary>
	/// チュートリアルテストシーン管理クラス
	/// </summary>
	///---------------------------------------------------------------------------
	public class cSceneControllerTestTutorial : aSceneController
	{
		///---------------------------------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Awake()
		{
			base.Awake();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 更新
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Update()
		{
			// The base per-frame update runs only once the scene may execute.
			if( ExecWait == false ) return;

			base.Update();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 読み込み
		/// </summary>
		///---------------------------------------------------------------------------
		public override IEnumerator Load()
		{
			while( LoadWait == false ) yield return null;

			// Expects an object named Banner with a UI2DSprite component under the UI layer root;
			// the lookup happens before the image is requested.
			GameObject bannerObj = cUtility.SearchObjectFromName( "Banner", cUtility.GetRoot( eLayer.UI ) );
			UI2DSprite banner = bannerObj.GetComponent<UI2DSprite> ();

			cWebImage webimage = ResourceManager.LoadWebImage( "testbanner.png" );
			while (webimage.IsLoading) yield return null;

			// The sprite is set only after the web image finishes loading, and LoadEnd is called
			// only after that.
			banner.sprite2D = webimage.sprite;
			LoadEnd();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 実行
		/// </summary>
		///---------------------------------------------------------------------------
		public override IEnumerator Exec()
		{
			while( ExecWait == false ) yield return null;
			while( IsFirstShowWait() == true ) yield return null;

			// There is nothing to poll here: the loop just yields one frame at a time until the
			// scene is destroyed.
			while( IsDestroy == false )
			{
				yield return null;
			}

			// ロード終了待ち
			while( IsLastHideWait() == true ) yield return null;

			// 次のシーンへ
			SceneManager.NextScene( "" );
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 初回表示終了待ってるかどうか
		/// </summary>
		///---------------------------------------------------------------------------
		protected override bool IsFirstShowWait()
		{
			// Returning false means no first show is awaited before the idle loop.
			return false;
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 最終非表示終了待ってるかどうか
		/// </summary>
		///---------------------------------------------------------------------------
		protected override bool IsLastHideWait()
		{
			return false;
		}
	}
}
