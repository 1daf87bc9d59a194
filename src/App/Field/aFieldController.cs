/*
 * Base controller for a grid field. It creates the player actor on the field data, moves it one
 * cell at a time, and keeps landmarks, enemies and the current encounter. Callers run create, then
 * init, then update every frame. update writes the new cell and a stamp back to cFieldData after
 * each finished step, then runs onMoved and the registered callback in that order. Subclasses
 * decide encounters and may override movement, item use and escape handling. destroy removes the
 * actors and sets isDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールド (ダンジョン) の制御. 床データ (cFieldData) の上でくノ一 (Player) を1マスずつ動かし、
	/// 移動が終わるたびに (update の中で) 登録されたコールバックを呼ぶ. シングルプレイとマルチプレイで派生する.
	/// 向き (Dir) は 0=北 (y-1), 1=西 (x-1), 2=南 (y+1), 3=東 (x+1); 入力の eDir はそこからの相対.
	/// </summary>
	public abstract class aFieldController
	{
		protected aSceneController				m_ParentScene;
		protected cFieldData					m_FieldData;
		protected cMbFieldActor					m_Player;
		protected cFieldSymbol					m_Symbol;
		protected cFieldMinimap					m_Minimap;
		protected List<cLandMark>				m_LandMark	= new List<cLandMark>();
		protected List<aMbFieldActorEnemy>		m_Enemies	= new List<aMbFieldActorEnemy>();
		protected aMbFieldActorEnemy			m_Boss;
		protected cEnemyParty					m_Encount;
		protected FieldControllerCallback		m_Callback;
		protected Camera						m_Camera;
		protected bool							m_Lose;
		protected bool							m_Destroy;

		/// <summary>
		/// The symbol and minimap get this controller before create runs, when m_Player is still
		/// null.
		/// </summary>
		public aFieldController( aSceneController parentScene, cFieldData fieldData )
		{
			m_ParentScene	= parentScene;
			m_FieldData		= fieldData;
			m_Symbol		= new cFieldSymbol( this, fieldData );
			m_Minimap		= new cFieldMinimap( this, fieldData );
		}

		//----------------------------------------------------------------------------
		// 生成と破棄

		/// <summary>
		/// プレイヤーと敵を配置する. handler は中断からの復帰情報 (null可).
		/// </summary>
		public virtual IEnumerator create( cQuestResumptionHandler handler )
		{
			// The player object goes under the Action3D root when there is one, and otherwise
			// stays at the scene root.
			GameObject root = cUtility.GetRoot( eLayer.Action3D );
			GameObject obj = new GameObject( "FieldPlayer" );
			if ( root != null ) {
				obj.transform.parent = root.transform;
			}
			m_Player = obj.AddComponent<cMbFieldActor>();
			cFieldCharaInfo info = m_FieldData.getPlayerInfo();
			m_Player.setup( this, m_FieldData, info.X, info.Y, info.Dir );

			// Camera.main is read once here, so a later camera change is not picked up.
			m_Camera = Camera.main;
			createLandMark();
			yield return null;
		}

		/// <summary>
		/// 生成後の初期化.
		/// </summary>
		public virtual void init()
		{
			m_Lose = false;
			// Stamps the starting cell. This needs m_Player, so init has to follow create.
			m_FieldData.putStamp( m_Player.X, m_Player.Y );
		}

		/// <summary>
		/// 戦闘などから戻ったときの再配置. eraseEncountEnemy なら遭遇した敵を消す.
		/// </summary>
		public virtual void reload( bool eraseEncountEnemy )
		{
			// The encounter is kept unless eraseEncountEnemy is set. The player is always put back
			// at the position saved in the field data.
			if ( eraseEncountEnemy && m_Encount != null ) {
				m_Encount = null;
			}
			cFieldCharaInfo info = m_FieldData.getPlayerInfo();
			if ( m_Player != null ) {
				m_Player.setPosition( info.X, info.Y, info.Dir );
			}
		}

		/// <summary>
		/// 毎フレーム: プレイヤーの移動を進め、着いたら足跡を付けてコールバックを呼ぶ.
		/// </summary>
		public virtual void update()
		{
			if ( m_Player == null ) {
				return;
			}
			// updateMove is true on the frame the player arrives. The position is stored first, so
			// onMoved and the callback both see the new cell.
			if ( m_Player.updateMove() ) {
				m_FieldData.setPlayerInfo( m_Player.X, m_Player.Y, m_Player.Dir );
				m_FieldData.putStamp( m_Player.X, m_Player.Y );
				onMoved();
				if ( m_Callback != null ) {
					m_Callback( this );
				}
			}
		}

		public virtual void destroy()
		{
			// The flag is set before anything is destroyed. Object.Destroy takes effect at frame
			// end, so the enemies and player may still exist during this frame.
			m_Destroy = true;
			foreach ( aMbFieldActorEnemy enemy in m_Enemies ) {
				if ( enemy != null ) {
					Object.Destroy( enemy.gameObject );
				}
			}
			m_Enemies.Clear();
			if ( m_Player != null ) {
				Object.Destroy( m_Player.gameObject );
				m_Player = null;
			}
		}

		public bool isDestroy
		{
			get { return m_Destroy; }
		}

		public void setCallback( FieldControllerCallback callback )
		{
			m_Callback = callback;
		}

		/// <summary>
		/// 目印 (ゴール、階段) を床データから集める.
		/// </summary>
		protected void createLandMark()
		{
			m_LandMark.Clear();
			// Both bounds are inclusive. The Up and Down checks depend on Up1..Up4 and
			// Down1..Down4 being consecutive enum values.
			for ( int y = m_FieldData.yMin; y <= m_FieldData.yMax; y++ ) {
				for ( int x = m_FieldData.xMin; x <= m_FieldData.xMax; x++ ) {
					eFieldObject obj = m_FieldData.getFloor( x, y );
					if ( obj == eFieldObject.Goal ) {
						m_LandMark.Add( new cLandMark( eFieldSymbol.Goal, x, y ) );
					}
					else if ( obj >= eFieldObject.Up1 && obj <= eFieldObject.Up4 ) {
						m_LandMark.Add( new cLandMark( eFieldSymbol.Up, x, y ) );
					}
					else if ( obj >= eFieldObject.Down1 && obj <= eFieldObject.Down4 ) {
						m_LandMark.Add( new cLandMark( eFieldSymbol.Down, x, y ) );
					}
				}
			}
		}

		//----------------------------------------------------------------------------
		// プレイヤー操作

		public void playerMove()
		{
			movePlayer( eDir.Forward );
		}

		public void playerBack()
		{
			movePlayer( eDir.Back );
		}

		public void playerSideStep( bool left )
		{
			movePlayer( left ? eDir.Left : eDir.Right );
		}

		public void playerTurn( eDir dir )
		{
			m_Player.turn( dir );
		}

		public void playerStop()
		{
			if ( m_Player != null ) {
				m_Player.stop();
			}
		}

		/// <summary>
		/// 1マスの移動を始める. 着いたときの処理は update が行う.
		/// </summary>
		protected virtual void movePlayer( eDir dir )
		{
			// Only starts the step, and update handles the arrival later.
			m_Player.move( dir );
		}

		/// <summary>
		/// 移動後 (コールバックの前) の処理.
		/// </summary>
		protected virtual void onMoved()
		{
		}

		//----------------------------------------------------------------------------
		// 遭遇

		public abstract bool checkEncount();

		/// <summary>
		/// 遭遇した敵がランダムエンカウントか.
		/// </summary>
		public bool isRandomEncount()
		{
			return m_FieldData.isRandomEncountEnemy();
		}

		/// <summary>
		/// 逃走 (遭遇を解除する).
		/// </summary>
		public virtual void escape()
		{
			// The escape is recorded in the field data before the local encounter is cleared.
			m_FieldData.escapeEnemyParty();
			m_Encount = null;
		}

		public virtual void setEscapedPlayer()
		{
		}

		/// <summary>
		/// 道具を使う (鍵など). 既定では何もしない.
		/// </summary>
		public virtual IEnumerator itemUse( cItem item )
		{
			// Finishes at once, so callers that wait on it continue in the same frame.
			yield break;
		}

		/// <summary>
		/// ミニマップに表示しないシンボルか.
		/// </summary>
		public virtual bool updateIgnoreMinimapSymbol( eFieldSymbol symbol, int x, int y )
		{
			return false;
		}

		//----------------------------------------------------------------------------
		public cMbFieldActor Player { get { return m_Player; } }
		public cFieldSymbol Symbol { get { return m_Symbol; } }
		public cFieldMinimap Minimap { get { return m_Minimap; } }
		public List<cLandMark> LandMark { get { return m_LandMark; } }
		public List<aMbFieldActorEnemy> enemies { get { return m_Enemies; } }
		public aMbFieldActorEnemy Boss { get { return m_Boss; } }
		public cEnemyParty Encount { get { return m_Encount; } }
		public Camera Camera { get { return m_Camera; } }
		public bool Lose { get { return m_Lose; } }
		public cFieldData FieldData { get { return m_FieldData; } }
	}
}
