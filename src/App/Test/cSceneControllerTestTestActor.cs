/*
 * Debug scene that loads and removes home-screen kunoichi actors from the keyboard. Exec polls
 * keys once per frame: keys 1 to 4 load a chosen actor into slots 0 to 3 through LoadKunoichi, Q,
 * W, E and R destroy the actor in those slots, and F asks the engine to unload unused assets.
 * LoadKunoichi first clears its slot. It then loads the actor and shadow bundles, instantiates and
 * places the actor, waits for the actor's related resources and only then stores it.
 * DeleteKunoichiActor destroys an actor and frees unused assets.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Home;
using UnityEngine;

namespace Samurai.App.Test
{
	//---------------------------------------------------------------------------
	/// <summary>
	/// アクターロードテストシーン管理クラス
	/// </summary>
	///---------------------------------------------------------------------------
	public class cSceneControllerTestTestActor : aSceneController
	{

		/// <summary>
		/// Four slots, one per load key; an entry is null until LoadKunoichi finishes for that
		/// slot, and null again after DeleteKunoichiActor.
		/// </summary>
		cMbActorControllerHomeKunoichi[] m_KunoichiActor = new cMbActorControllerHomeKunoichi[4];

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

			while( IsDestroy == false )
			{
				// The else-if chain handles at most one key per frame, and a load is awaited, so
				// keys pressed during a load are not polled.
				if( Input.GetKeyDown( KeyCode.Alpha1 ) )
				{
					yield return cGameManager.StartCoroutine( LoadKunoichi( eKunoichi.No001, 0 ) );
				}
				else
				if( Input.GetKeyDown( KeyCode.Alpha2 ) )
				{
					yield return cGameManager.StartCoroutine( LoadKunoichi( eKunoichi.No002, 1 ) );
				}
				else
				if( Input.GetKeyDown( KeyCode.Alpha3 ) )
				{
					yield return cGameManager.StartCoroutine( LoadKunoichi( eKunoichi.No003, 2 ) );
				}
				else
				if( Input.GetKeyDown( KeyCode.Alpha4 ) )
				{
					yield return cGameManager.StartCoroutine( LoadKunoichi( eKunoichi.No004, 3 ) );
				}
				else
				if( Input.GetKeyDown( KeyCode.Q ) )
				{
					DeleteKunoichiActor( 0 );
				}
				else
				if( Input.GetKeyDown( KeyCode.W ) )
				{
					DeleteKunoichiActor( 1 );
				}
				else
				if( Input.GetKeyDown( KeyCode.E ) )
				{
					DeleteKunoichiActor( 2 );
				}
				else
				if( Input.GetKeyDown( KeyCode.R ) )
				{
					DeleteKunoichiActor( 3 );
				}
				else
				if( Input.GetKeyDown( KeyCode.F ) )
				{
					UnloadUnusedMaterials();
				}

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

		public IEnumerator LoadKunoichi( eKunoichi kunoichi, int index )
		{
			// Any actor already in this slot is destroyed first, so loading into the same slot
			// replaces it; the index must be 0 to 3 to fit the array.
			DeleteKunoichiActor( index );

			// ファイル名にに連結する数値の文字列
			string num = string.Format( "{0:D3}", (int)kunoichi );

			// 拠点にいる女性キャラクターのアクターをロード
			string actorStr = "Actor/Kunoichi/kunoichi_" + num + "/kunoichi_" + num;

			cAssetBundle ab = null;
			// The path is built from the three-digit number: an enum value of 7 gives "007" and so
			// "Actor/Kunoichi/kunoichi_007/kunoichi_007".
			ab = ResourceManager.Load( actorStr );
			while( ab.IsLoading == true ) yield return null;

			cKunoichiData data = GameManager.ParamManager.getKunoichiData( kunoichi );

			// Falls back to a scale of 1 when there is no kunoichi data for this value.
			float scale = 1.0f;
			if( data != null )
			{
				scale = data.Scale;
			}

			// アクターに影を付ける
			cAssetBundle shadow_ab = null;
			shadow_ab = ResourceManager.Load( "Actor/Public/shadow/shadow" );
			while( shadow_ab.IsLoading == true ) yield return null;

			cMbActorControllerHomeKunoichi actor = (cMbActorControllerHomeKunoichi)ResourceManager.InstantiatePrefabActor( ab.Object, cResourceManager.eActorScene.Home, null, "Home.cMbActorControllerHomeKunoichi", this, eLayer.Detail3D, "Kunoichi" + index, scale );
			// The x position depends on the index: 0 gives 1.25, 1 gives 0.75, 2 gives 0.25 and 3
			// gives -0.25, so the four slots sit 0.5 apart.
			actor.transform.localPosition = new Vector3( -( ( index - 1.0f ) * 0.5f - 0.75f ), 0.0f, 0.0f );
			actor.changeAlpha( 1.0f, 0.0f );

			actor.LoadRelatedResource( eActorCommonSetting.Home );
			while( actor.IsLoading == true ) yield return null;

			// The actor bundle is unloaded only after the related resources finish loading, and
			// the shadow bundle only after createShadow has used it.
			ab.Unload();
			actor.createShadow( shadow_ab );
			shadow_ab.Unload();

			actor.setRimLightParam( Color.red, 1.0f );
			actor.setOutlineParam( Color.green, 1.0f );
			// The actor is stored last, so a slot holds it only once the whole set-up is done.
			m_KunoichiActor[index] = actor;
		}

		private void DeleteKunoichiActor( int index )
		{
			if( m_KunoichiActor[index] != null )
			{
				// Destroys the whole GameObject rather than just the component, then clears the
				// slot and unloads unused assets; an empty slot does nothing.
				Object.Destroy( m_KunoichiActor[index].gameObject );
				m_KunoichiActor[index] = null;
				UnloadUnusedMaterials();
			}
		}

		private void UnloadUnusedMaterials()
		{
			// Unity starts this unload asynchronously, and the returned operation is not awaited.
			Resources.UnloadUnusedAssets();
		}
	}
}
