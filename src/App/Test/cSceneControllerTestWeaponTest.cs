/*
 * Runs a weapon loading test scene. Load waits for the game manager's register initialization,
 * instantiates battle point 0 and calls LoadEnd. Exec fades in and then, every frame until the
 * scene is destroyed, runs LoadWeapon on a right or left arrow press and prints the weapon ID and
 * the latest memory dump as debug text. LoadWeapon searches the weapon table for the neighbouring
 * usable ID, removes the actors in slots 0 and 1, and loads the weapon's actor twice: with a
 * battle controller, then with a field controller. LoadActor measures memory across each load.
 */
using System.Collections;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.ThreeD;
using UnityEngine;

namespace Samurai.App.Test
{
	//---------------------------------------------------------------------------
	/// <summary>
	/// 武器ロードテストシーン管理クラス
	/// バトルポイントを置き、右/左キーで SortNo が 0 でない次/前の武器を選んで、
	/// バトル用とフィールド用の武器アクターを Player/Samurai0 と Player/Samurai1 に読み込む。
	/// 読み込みごとのメモリ増分（m_memLog）を画面に出す。
	/// </summary>
	///---------------------------------------------------------------------------
	public class cSceneControllerTestWeaponTest : aSceneController
	{
		/// <summary>
		/// Four actor slots, attached to the battle point nodes Player/Samurai0 to Player/Samurai3.
		/// </summary>
		protected aMbActorController[] m_ActorController = new aMbActorController[4];

		/// <summary>
		/// バトルポイント
		/// </summary>
		protected cMbBattlePoint m_BattlePointInstance;

		/// <summary>
		/// 最後の読み込みのメモリ使用量ダンプ
		/// </summary>
		protected ArrayList m_memLog;

		/// <summary>
		/// 表示中の武器ID
		/// </summary>
		private int m_WeaponID = 0;

		/// <summary>
		/// 武器IDの上限（この値を含む）
		/// </summary>
		private const int WeaponIDMax = 2000;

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
			// The base update is skipped on every frame where ExecWait is false; Exec waits on the
			// same flag before starting its loop.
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

			yield return cGameManager.StartCoroutine( cGameManager.GetInstance().initializeRegister() );

			cAssetBundle ab = ResourceManager.Load( "BattlePoint/BattlePoint" + 0 );
			while( ab.IsLoading ) yield return null;

			// The battle point has to exist before any weapon loads, because LoadActor attaches
			// every actor to one of its Player/Samurai nodes.
			m_BattlePointInstance = ResourceManager.InstantiateBattlePoint( ab.Object, Vector3.zero, Quaternion.identity, eLayer.Action3D, string.Empty );
			ab.Unload( false );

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

			GenericUI.FadeIn( 0 );

			// One iteration per frame. While a weapon loads, the loop waits on that coroutine, so
			// arrow presses are not seen and no debug text is added until the load finishes.
			while( IsDestroy == false )
			{
				if( Input.GetKeyDown( KeyCode.RightArrow ) )
				{
					yield return cGameManager.StartCoroutine( LoadWeapon( 1 ) );
				}
				else
				if( Input.GetKeyDown( KeyCode.LeftArrow ) )
				{
					yield return cGameManager.StartCoroutine( LoadWeapon( -1 ) );
				}

				GameManager.AddDebugScreenText( "Weapon : " + m_WeaponID + " (Right/Left)" );
				// LoadActor overwrites m_memLog on each successful load, so after a weapon change
				// this shows the dump from the field actor in slot 1.
				if( m_memLog != null )
				{
					foreach( object line in m_memLog )
					{
						GameManager.AddDebugScreenText( line.ToString() );
					}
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
		/// 次（dir が 1）または前（dir が -1）の武器を読み込む
		/// </summary>
		///---------------------------------------------------------------------------
		private IEnumerator LoadWeapon( int dir )
		{
			cWeaponData weapon = null;
			// The search starts from the current ID, so the first ID tested is its neighbour. The
			// loop visits each of the WeaponIDMax + 1 IDs at most once and, on its last pass,
			// returns to the starting ID.
			int id = m_WeaponID;
			for( int i = 0; i <= WeaponIDMax; ++i )
			{
				// Adding WeaponIDMax + 1 before the modulo keeps the value non-negative when
				// stepping back. From 0 with dir -1, (0 - 1 + 2001) % 2001 = 2000; from 2000 with
				// dir 1, (2000 + 1 + 2001) % 2001 = 0.
				id = ( id + dir + WeaponIDMax + 1 ) % ( WeaponIDMax + 1 );
				weapon = ParamManager.getWeaponData( (eWeapon)id );
				// IDs with no weapon data, or whose SortNo is 0, are skipped.
				if( weapon != null && weapon.SortNo != 0 )
				{
					break;
				}
				// Cleared on each miss so that running out of IDs leaves weapon null.
				weapon = null;
			}
			if( weapon == null )
			{
				// With no usable weapon, m_WeaponID and both actors stay as they were.
				yield break;
			}
			m_WeaponID = id;

			// The old actors are removed only after a new weapon is found. If a later load fails,
			// that slot stays empty.
			DeleteActor( 0 );
			DeleteActor( 1 );

			string controller_name;
			switch( weapon.Type )
			{
				case eWeaponType.Sword:
				// Sword and any type not listed below both use the sword controller.
				default:
					controller_name = "Battle.cMbActorControllerCommonWeaponSword";
					break;
				case eWeaponType.Axe:
					controller_name = "Battle.cMbActorControllerCommonWeaponAxe";
					break;
				case eWeaponType.Spear:
					controller_name = "Battle.cMbActorControllerCommonWeaponSpear";
					break;
				case eWeaponType.Bow:
					controller_name = "Battle.cMbActorControllerCommonWeaponBow";
					break;
				case eWeaponType.Gun:
					controller_name = "Battle.cMbActorControllerCommonWeaponGun";
					break;
				case eWeaponType.Staff:
					controller_name = "Battle.cMbActorControllerCommonWeaponStaff";
					break;
			}

			// Both slots load the same ActorPath, one after the other: slot 0 in the battle scene
			// and slot 1 in the field scene.
			yield return cGameManager.StartCoroutine( LoadActor( 0, controller_name, cResourceManager.eActorScene.Battle, weapon.ActorPath ) );
			yield return cGameManager.StartCoroutine( LoadActor( 1, "Field.cMbFieldActorWeapon", cResourceManager.eActorScene.Field, weapon.ActorPath ) );
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// アクターを読み込んで index 番のスロットのノードに付け、メモリ増分を記録する
		/// </summary>
		///---------------------------------------------------------------------------
		private IEnumerator LoadActor( int index, string controller_name, cResourceManager.eActorScene actorScene, string path )
		{
			// Taken before the bundle load, so the difference covers the bundle, the instantiated
			// actor and its related resources.
			uint preTotalMemSize = Debug.getUsedMemorySize();

			cAssetBundle ab = ResourceManager.Load( path );
			while( ab.IsLoading ) yield return null;

			// A missing asset releases the bundle and leaves the slot null; m_memLog keeps the
			// previous dump.
			if( ab.Object == null )
			{
				ab.Unload( false );
				yield break;
			}

			m_ActorController[index] = ResourceManager.InstantiatePrefabActor( ab.Object, actorScene, null, controller_name, this, eLayer.Action3D, string.Empty );
			// The battle actor scene selects the Battle common setting; any other scene selects
			// Field.
			m_ActorController[index].LoadRelatedResource( actorScene == cResourceManager.eActorScene.Battle ? eActorCommonSetting.Battle : eActorCommonSetting.Field );
			while( m_ActorController[index].IsLoading ) yield return null;

			// The node name comes from the slot index, so slot 0 attaches to "Player/Samurai0" and
			// slot 1 to "Player/Samurai1".
			cMbBattlePointNode node = m_BattlePointInstance.GetTargetNode( "Player/Samurai" + index );
			node.AttachActor( m_ActorController[index] );

			ab.Unload( false );

			// Avoids unsigned wraparound: if usage drops, e.g. 5000 before and 4800 after, size is
			// 0 instead of a huge uint.
			uint size = Debug.getUsedMemorySize() > preTotalMemSize ? Debug.getUsedMemorySize() - preTotalMemSize : 0;
			m_memLog = Samurai.SDebug.cMemoryUsedChecker.Dump( size );
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// index 番のスロットのアクターを破棄する
		/// </summary>
		///---------------------------------------------------------------------------
		private void DeleteActor( int index )
		{
			if( m_ActorController[index] != null )
			{
				// DestroyImmediate removes the actor at once, before the next actor is
				// instantiated in the same frame. The slot is nulled so a later call skips it.
				UnityEngine.Object.DestroyImmediate( m_ActorController[index].gameObject );
				m_ActorController[index] = null;
			}
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 初回表示終了待ってるかどうか
		/// </summary>
		///---------------------------------------------------------------------------
		protected override bool IsFirstShowWait()
		{
			// Always false, so Exec's wait for the first show passes at once.
			return false;
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 最終非表示終了待ってるかどうか
		/// </summary>
		///---------------------------------------------------------------------------
		protected override bool IsLastHideWait()
		{
			// Always false, so once the loop ends Exec goes straight to NextScene.
			return false;
		}
	}
}
