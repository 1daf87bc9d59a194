/*
 * Drives the battle scene's cameras by delegating to a battle-point object that owns the actual
 * cameras and moves them. The constructor copies the calculator, demo and battle point from the
 * scene controller. Each method then either switches the active camera or moves the global camera,
 * picking camera indices from the calculator's state: actor, target and the enemy action's range.
 * A samurai position becomes a camera index by adding 6 to its demo node index. Most methods
 * return without effect when the battle point is null.
 */
using UnityEngine;
using Samurai.ThreeD;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cBattleCamera:aBattleCameraBase
	{
		private cSceneControllerBattleMain m_BattleMain;
		private cBattleCalc m_BattleCalc;
		private cBattleDemo m_BattleDemo;
		private cMbBattlePoint m_BattlePoint;

        //モニタ演出で敵がいなくなって見えてしまうことがある
        private Vector3 m_PreEnemyPosAvg = Vector3.zero;
        
        /// <summary>
        /// These references are copied once, so the scene controller must have created them first.
        /// Later replacements on the controller are only seen through the setters below.
        /// </summary>
        public cBattleCamera( cSceneControllerBattleMain main )
        {
            m_BattleMain = main;
            m_BattleCalc = m_BattleMain.BattleCalc;
            m_BattleDemo = m_BattleMain.BattleDemo;
            m_BattlePoint = m_BattleMain.BattlePoint;
        }

		//　n_BattleCalc
		public cBattleCalc BattleCalc {
			get { return m_BattleCalc; }
			set { m_BattleCalc = value; }
		}
		//　n_BattleDemo
		public cBattleDemo BattleDemo {
			get { return m_BattleDemo; }
			set { m_BattleDemo = value; }
		}
		//　n_BattlePoint
		public cMbBattlePoint BattlePoint {
			get { return m_BattlePoint; }
			set { m_BattlePoint = value; }
		}

		//　カメラのアクティブ化
		public void changeEntireCamera( int num )
		{
			if (m_BattlePoint == null) {
				return;
			}

			m_BattlePoint.SetActiveEntireCamera( num );
		}
		//　カメラのアクティブ化
		public void changeSamuraiEntireCamera( int index )
		{
			// The samurai index is converted to its entire-camera index before switching.
			changeEntireCamera( getSamuraiEntireIndex( index ) );
		}
		//　カメラのアクティブ化
		public void changeLastEntireCamera()
		{
			if (m_BattlePoint == null) {
				return;
			}

			m_BattlePoint.SetActiveLastEntireCamera();
		}

		//　カメラをアクティブ化した位置に戻す
		public void changeActorSamuraiEntireCamera()
		{
			// Switches to the camera of the calculator's current actor.
			changeSamuraiEntireCamera( m_BattleCalc.ActorIndex );
		}

		//　カメラをアクティブ化した位置に戻す
		public void changeTargetSamuraiEntireCamera()
		{
			// Only EnemySingle and EnemyAll are handled; any other range leaves the camera
			// unchanged. Camera 0 is used for an attack on the whole party.
			if( m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemySingle) {
				changeSamuraiEntireCamera( m_BattleCalc.TargetIndex );
			}
			else if( m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemyAll) {
				m_BattlePoint.SetActiveEntireCamera( 0 );
			}
		}

		//　指定したカメラ位置にグローバルカメラを移動
		public void moveGlobalCameraToEntire( int index, float sec = 0.375f, float dist = 0, bool isRateControl = false )
		{
			if (m_BattlePoint == null) {
				return;
			}

			m_BattlePoint.moveGlobalCameraToEntire( index, sec, dist, isRateControl );
		}

        //--------------------------------------------------
        /// <summary>
        /// 部隊全体を見るように移動させる
        /// </summary>
        /// <param name="index">部隊全体カメラのインデックス</param>
        public override void moveGlobalCameraToEnemyEntireBase( int index, bool isEnemyAttack, cMbBattlePoint battlePoint )
        {
            // The battlePoint argument is not used; the move always takes 0.375 seconds with no
            // distance offset.
            moveGlobalCameraToEnemyEntire( index, 0.375f, 0.0f, isEnemyAttack );
        }
        
		//　指定したカメラ位置にグローバルカメラを移動
        public void moveGlobalCameraToEnemyEntire( int index, float sec = 0.375f, float dist = 0.0f, bool isEnemyAttack = false, bool isRateControl = false)
        {
			if (m_BattlePoint == null) {
				return;
			}
			//相手の位置が一定なら遠景からの位置でよし、一定でないならば遠景位置と対応する中間点

			if (isEnemyAttack)
			{
				//　相手本体から見る際の遠景はサムライ遠景扱い
				//　同時にアクティブの値も変更する
				moveGlobalCameraToEntire(index,sec,dist,false);
				return;
			}

			// The cancel flag is one-shot: it is reset here, so only this one move is skipped.
			if(m_BattlePoint.isCancelMoveGlobalCameraToEnemyEntire){
				m_BattlePoint.isCancelMoveGlobalCameraToEnemyEntire=false;
				return;
			}

			// The camera aims at the average position of enemies that were alive at the start and
			// still have a model.
			cMbActorControllerCommonEnemy[] enemyModels = m_BattleDemo.Enemy;

			//　敵部隊全体への平均値
			Vector3 centerPos = Vector3.zero;
			int num = 0;
            for (int i = 0; i < enemyModels.Length; i++)
            {
				//　死んでいる物は含めない
				if (m_BattleCalc.isEnemyDeadOnStart[i]) {
					continue;
				}
				// Unity's bool conversion skips models that are missing or destroyed.
				if (!enemyModels[i])
				{
					continue;
				}
				centerPos += enemyModels[i].transform.position;
				num++;
            }

            //モニタ演出で敵がいなくなって見えてしまうことがある
            if (num == 0)
            {
                // With no enemies counted, the last stored average is reused, which is the zero
                // vector until one has been computed.
                centerPos = m_PreEnemyPosAvg;
            }
            else
            {
                // For example, two enemies at x=2 and x=4 give a center at x=3, and that center is
                // stored for later fallback.
                centerPos *= 1f / (float)num;
                m_PreEnemyPosAvg = centerPos;
            }

			//　どのサムライの方向から見るか
			int attackIndex = -1;
			// Picks the samurai whose side the camera looks from. Solo uses the actor, falling
			// back to the first acting samurai when the actor index is -1. Multi always uses the
			// first acting samurai. PvP uses the target when the enemy side acts, otherwise the
			// actor. Any other mode leaves -1.
			switch (m_BattleMain.Mode) {
			case cSceneControllerBattleMain.eMode.Solo:
				attackIndex = m_BattleCalc.ActorIndex == -1 ? m_BattleCalc.getFirstActionSamurai() : m_BattleCalc.ActorIndex;
				break;

			case cSceneControllerBattleMain.eMode.Multi:
				attackIndex = m_BattleCalc.getFirstActionSamurai();
				break;
			case cSceneControllerBattleMain.eMode.PVPStandard:
                    if (BattleCalc.ActorSide == eActorSide.Enemy)
                    {
                        attackIndex = m_BattleCalc.TargetIndex == -1 ? m_BattleCalc.getFirstActionSamurai() : m_BattleCalc.TargetIndex;
                    }
                    else
                    {
				        attackIndex = m_BattleCalc.ActorIndex == -1 ? m_BattleCalc.getFirstActionSamurai() : m_BattleCalc.ActorIndex;
                    }
				break;

			}

				// With no usable samurai the move is abandoned after logging.
				if (attackIndex == -1 || m_BattleDemo.Samurai[ attackIndex ] == null) {
					Debug.Log( eTTY.Battle, "BattleDemo.Samurai["+attackIndex+"] is null." );
					return;
				}

			// 巫女の位置を取得
			// 巫女の位置を使用して侍の座標のオフセット値を求める
			Vector3 kunoichiPos = new Vector3( 0.0f, 0.0f, -100.0f );
			// Without a Kunoichi model the fallback position (0, 0, -100) is used for the offset.
			if (m_BattleDemo.Kunoichi != null) { kunoichiPos = m_BattleDemo.Kunoichi.transform.position; }

			m_BattlePoint.moveGlobalCameraToEntire( index, kunoichiPos, centerPos, attackIndex, sec, dist, isRateControl );
        }

		//　指定したカメラ位置にグローバルカメラを移動
		public void moveGlobalCameraToSamuraiEntire( int index, float sec = 0.375f, float dist = 0.0f, bool isEnemyAttack = false, bool isRateControl = false )
		{
			moveGlobalCameraToEnemyEntire(  getSamuraiEntireIndex( index ), sec, dist, isEnemyAttack, isRateControl );
		}

		//　指定したカメラ位置にグローバルカメラを移動
		public void moveGlobalCameraToActorSamuraiEntire( int index, float sec = 0.375f, float dist = 0.0f )
		{
			//　滑腔砲は移動しない
			if (m_BattleCalc.FirstAction) {
				return;
            }

			moveGlobalCameraToSamuraiEntire( index, sec, dist, false, true );
		}

		//　指定したカメラ位置にグローバルカメラを移動
		public void moveGlobalCameraToTargetSamuraiEntire( float sec = 0.375f, float dist = 0.0f )
		{
			cEnemyActionData ed = m_BattleCalc.EnemyActionData;
			if (ed != null) {
				//　敵から見る際の遠景はサムライ遠景扱い
				//　同時にアクティブの値も変更する
				if (ed.Range == eAttackRange.EnemySingle) {
					// The sec argument is not forwarded here; this move always takes 0.375
					// seconds.
					moveGlobalCameraToSamuraiEntire( m_BattleCalc.TargetIndex, 0.375f, dist, true );
				}
				else if (ed.Range == eAttackRange.EnemyAll) {
					moveGlobalCameraToEntire( 0, sec, dist );
				}
			}
		}

		//　指定カメラに(巫女の)技カメラ
		public void moveGlobalCameraToKunoichiEntire( Transform cameraParameter, float sec = 0.375f )
		{
			if (cameraParameter != null) {
				// The parameter transform's position and rotation become the camera pose, and its
				// x scale is passed as a numeric argument.
				m_BattlePoint.moveGlobalCameraTransform
					(	cameraParameter.position
						, cameraParameter.rotation
						, 45f
						, cameraParameter.localScale.x, 1.0f, 1.0f, cMbBattlePoint.eCameraMoveType.EaseIn );
			}
			else {
				// Without a parameter transform the camera falls back to entire camera index 12.
				moveGlobalCameraToEntire( 12, sec, 0 );
			}
		}
		
		//　指定カメラに(巫女の)技カメラ
		public void moveGlobalCemaraToKunoichiNearEntire( Transform cameraParameter, float sec = 0.375f )
		{
			if (cameraParameter != null) {
				m_BattlePoint.moveGlobalCameraTransform
					(	cameraParameter.position
						, cameraParameter.rotation
						, 20f
						, cameraParameter.localScale.x, 1.0f, 1.0f, cMbBattlePoint.eCameraMoveType.Lenear );
				}
			else {
				//　なし
				moveGlobalCameraToEntire( 12, sec, 0 );
			}
		}

		//　指定したカメラ位置にグローバルカメラを移動
		public void moveGlobalCameraToLastEntire( )
		{
			if (m_BattlePoint == null) {
				return;
			}
			//　決められた方向から撮る
			m_BattlePoint.moveGlobalCameraToLastEntire( 0.25f );
		}
		//　指定したカメラ位置にグローバルカメラを移動
		public void moveGlobalCameraToLastSamuraiEntire( )
		{
			if (m_BattlePoint == null) {
				return;
			}
			//　決められた方向から撮る
			m_BattlePoint.moveGlobalCameraToLastSamuraiEntire( 0.25f );
		}

		//　指定したカメラ位置にグローバルカメラを移動
		public void moveGlobalCameraToLastSamuraiEnemyEntire( )
		{
			if (m_BattlePoint == null) {
				return;
			}
			//　決められた方向から撮る
			moveGlobalCameraToEnemyEntire( m_BattlePoint.LastSamuraiEntireCameraIndex, 0.25f );
		}
		//　最終位置
		public void setLastEntireCameraIndex( int index )
		{
			m_BattlePoint.setLastEntireCameraIndex( index );
		}
		//　最終位置
		public void setLastSamuraiEntireCameraIndex( int index )
		{
			// The position is converted by adding 6 to its demo node index, so node 2 becomes
			// camera 8.
			setLastEntireCameraIndex( getSamuraiEntireIndex( index ) );
		}

		/// <summary>
		/// Update does nothing; camera motion is driven by the calls above.
		/// </summary>
		public void Update()
		{
		}

		//　サムライのモデルインデックスから
		//　部隊全体カメラのインデックスへ
		private int getSamuraiEntireIndex( int index )
		{
			//　+enumEntireCenterと同値　6
			return (m_BattleDemo.getSamuraiNodeIndex( index ) + 6);
		}

		//　部隊全体カメラの移行中かどうかを返す
		public bool isGlobalCameraMoving()
		{
			if (m_BattlePoint == null) {
				return false;
			}

			// Returns true while a global camera move is in progress, and false when there is no
			// battle point.
			return m_BattlePoint.MoveGlobalCamera;
		}

		//	現在の移動を瞬間的に終了させる
		public void skipGlobalCameraMoving()
		{
			if (m_BattlePoint == null) {
				return ;
			}

			// Ends the current move at once instead of letting it finish.
			m_BattlePoint.skipCamera();
		}
	}
}
