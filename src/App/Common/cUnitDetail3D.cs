/*
 * Create and CreateEnemy both go through Load, which first releases any model already shown, then
 * ensures the Detail3D layer exists. Load then loads the bundle, instantiates the actor with the
 * given controller class on that layer, and waits for its related resources. Finally it resets the
 * actor's local position and rotation and sets IsOk. Only one actor is held at a time.
 * UpdateWeaponRotation turns each frame's press, hold or move into a turn about the Y axis.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// 詳細画面の 3D モデル(侍または敵)を Detail3D の層に出す.
/// Create / CreateEnemy で作り、出来ると IsOk。UpdateWeaponRotation で横にドラッグすると回る。
/// Release で消す。
/// </summary>
public class cUnitDetail3D {

	/// <summary>
	/// ドラッグ1ピクセルあたりの回転(度).
	/// </summary>
	private const float RotateRate = 0.5f;

	private aSceneController m_Scene;
	private aMbActorController m_Actor = null;
	/// <summary>
	/// This is set true when Load finishes, even if no actor was created, so SamuraiActor can still
	/// be null. Release sets it false.
	/// </summary>
	private bool m_IsOk = false;
	private bool m_Dragging = false;
	/// <summary>
	/// The pointer's x on the previous drag frame, so each frame turns the model by the change
	/// since then.
	/// </summary>
	private float m_LastX = 0.0f;

	public cUnitDetail3D( aSceneController scene ) {
		m_Scene = scene;
	}

	/// <summary>
	/// 出来た.
	/// </summary>
	public bool IsOk {
		get { return m_IsOk; }
	}

	/// <summary>
	/// 出している侍のアクター(敵の時もこれ).
	/// </summary>
	public aMbActorController SamuraiActor {
		get { return m_Actor; }
	}

	/// <summary>
	/// Detail3D の層がなければ作る.
	/// </summary>
	public static IEnumerator InitLayer() {
		if( cUtility.GetRoot( eLayer.Detail3D ) == null ) {
			yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.Detail3D ) );
		}
	}

	/// <summary>
	/// 侍のモデルを作る.
	/// </summary>
	public IEnumerator Create( cSamurai samurai ) {
		yield return cGameManager.StartCoroutine( Load( samurai.ActorPath, "Battle.cMbActorControllerCommonSamurai", "Samurai", samurai.Scale ) );
	}

	/// <summary>
	/// 敵のモデルを作る.
	/// </summary>
	public IEnumerator CreateEnemy( cEnemy enemy ) {
		cEnemyData data = enemy.Data;
		string controller = "Battle.cMbActorControllerEnemySamurai";
		// Soldiers use the enemy samurai controller. Other figures look up their class name in
		// text by the figure's number: figure 12 reads "EnemyControllerClass012", and "Battle." is
		// put in front.
		if( data.Figure != eEnemyFigure.Soldier ) {
			controller = string.Format( "Battle.{0}", Text.Get( string.Format( "EnemyControllerClass{0:D3}", (int)data.Figure ) ) );
		}
		// The prefab path is prefixed with "Actor/", while a samurai's ActorPath is used as it is.
		yield return cGameManager.StartCoroutine( Load( "Actor/" + data.PrefabNamePath, controller, "Enemy", enemy.Scale ) );
	}

	/// <summary>
	/// 出す・隠す.
	/// </summary>
	public void SetEnable( bool flag ) {
		if( m_Actor != null ) {
			// This does nothing when no model exists.
			CSTransform.SetSafeActive( m_Actor.gameObject, flag );
		}
	}

	/// <summary>
	/// 横のドラッグでモデルを回す(毎フレーム呼ぶ).
	/// </summary>
	public void UpdateWeaponRotation() {
		if( m_Actor == null ) {
			return;
		}
		Vector2 pos;
		cInput.eState state = cInput.GetStateAndScreenPosition( out pos );
		if( state == cInput.eState.Press ) {
			m_Dragging = true;
			m_LastX = pos.x;
		}else if( m_Dragging && ( state == cInput.eState.Hold || state == cInput.eState.Move ) ) {
			// This uses the change since the last frame, not since the press. Dragging 40 pixels
			// right turns the model -20 degrees about Y.
			float dx = pos.x - m_LastX;
			m_LastX = pos.x;
			m_Actor.transform.Rotate( 0.0f, -dx * RotateRate, 0.0f );
		}else {
			// Any other state, such as a release or no touch, ends the drag. The next press starts
			// from the new x, so the model does not jump.
			m_Dragging = false;
		}
	}

	/// <summary>
	/// 消す.
	/// </summary>
	public void Release() {
		if( m_Actor != null ) {
			GameObject.Destroy( m_Actor.gameObject );
			m_Actor = null;
		}
		m_IsOk = false;
	}

	private IEnumerator Load( string path, string controller, string name, float scale ) {
		// Releasing first lets Create be called again to replace the shown model.
		Release();
		yield return cGameManager.StartCoroutine( InitLayer() );

		cResourceManager rm = m_Scene.ResourceManager;
		cAssetBundle ab = rm.Load( path, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		aMbActorController actor = rm.InstantiatePrefabActor( ab.Object, cResourceManager.eActorScene.Home, null, controller, m_Scene, eLayer.Detail3D, name, scale );
		if( actor != null ) {
			// The actor's related resources load with the Home setting, and the actor is placed
			// only after they finish.
			actor.LoadRelatedResource( eActorCommonSetting.Home );
			while( actor.IsLoading ) {
				yield return null;
			}
			// The actor starts at the layer's origin facing forward, so earlier drags do not carry
			// over.
			actor.transform.localPosition = Vector3.zero;
			actor.transform.localRotation = Quaternion.identity;
		}
		// The bundle is unloaded whether or not an actor was created.
		ab.Unload( false );
		m_Actor = actor;
		m_IsOk = true;
	}
}

}
