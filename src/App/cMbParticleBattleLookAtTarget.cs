using UnityEngine;
using Samurai.ThreeD;

namespace Samurai.App
{
		/// <summary>
		/// Always looks at a target.
		/// </summary>
		[AddComponentMenu ("Samurai/Particle/Look At Target (Battle only) ")]
		public class cMbParticleBattleLookAtTarget : MonoBehaviour
		{
				/// <summary>
				/// 対象の位置情報
				/// </summary>
				public Transform target;
				/// <summary>
				/// 自分の位置情報
				/// </summary>
				private Transform mTrans;
				/// <summary>
				/// 初期化状態
				/// </summary>
				private bool mBattlePointInitialize = false;

				/// <summary>
				/// Start this instance.
				/// </summary>
				void Start ()
				{
						//自分の位置情報を取得
						mTrans = transform;

						//BattlePointのカメラ切り替え通達先に登録
						if (cMbBattlePoint.GetInstance () != null) {
								// When a battle point object is registered, camera changes are
								// pushed to this object. Otherwise Update looks up the camera
								// itself every frame.
								cMbBattlePoint.GetInstance ().AddCameraChangeProcess (this, UpdateCamera);
								mBattlePointInitialize = true;
						}
				}

				/// <summary>
				/// Raises the destroy event.
				/// </summary>
				void OnDestroy ()
				{
						//BattlePointのカメラ切り替え通達先から破棄
						if (cMbBattlePoint.GetInstance () != null) {
								// The object is unregistered so the battle point never calls back
								// into a destroyed object.
								cMbBattlePoint.GetInstance ().RemoveCameraChangeProcess (this);
								mBattlePointInitialize = false;
						}
				}
		
				/// <summary>
				/// Updates the camera.
				/// </summary>
				/// <param name="cam">Cam.</param>
				private void UpdateCamera (Camera cam)
				{
						//カメラの取得

						//もしBattlePointからカメラの参照が取得できたらそれを適用
						if (cam != null) {
								target = cam.transform;
						}

						//BattlePointの参照用オブジェクトが存在しないケースにおいて、CameraからRootを取得して参照
						//トレーニングのカットインエフェクトが該当
						else if (cUtility.GetRootCamera ((eLayer)gameObject.layer) != null) {
								Camera camera = cUtility.GetRootCamera ((eLayer)gameObject.layer);	
								target = camera.transform;
						}

						//カメラ向きの更新
						LateUpdate ();
				}
		
				/// <summary>
				/// Update this instance.
				/// </summary>
				void Update ()
				{
						//初期化が終わっていないケースではカメラ通知がない。直接取得を実行する
						if (!mBattlePointInitialize) {
								UpdateCamera (null);
						}
				}

				/// <summary>
				/// Lates the update.
				/// </summary>
				void LateUpdate ()
				{
						if (target != null) {
								// If the target and this object are at the same position,
								// LookRotation gets a zero vector and the facing is not well
								// defined.
								Vector3 Position = target.position - mTrans.position;
								mTrans.rotation = Quaternion.LookRotation (Position);
						}
				}
		}
}
