/*
 * Moves a field character one grid cell at a time. move checks the target cell with canEnter and
 * stores it in m_ToX and m_ToY. updateMove, called each frame, slides the transform over MoveTime
 * and commits X and Y through finishMove when the step ends. stop ends a step early through the
 * same commit, while turn resets the pose with setPosition. The directions passed to move and to
 * the checks are relative to Dir; toAbsolute turns them into absolute directions.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールドのキャラクター (くノ一). マス目上の位置 (X, Y) と向き (Dir) を持ち、
	/// 床データで通れるマスにだけ動く. 1マスの移動は MoveTime 秒かかり、その間 Move が
	/// 移動の向きで checkStay は false. X, Y は移動が終わったときに次のマスになる.
	/// </summary>
	public class cMbFieldActor : aMbActorController
	{
		public const float ChipSize = 1.0f;
		public const float MoveTime = 0.25f;

		protected aFieldController	m_Controller;
		protected cFieldData		m_FieldData;
		protected int				m_X;
		protected int				m_Y;
		protected eDir				m_Dir	= eDir.Forward;
		protected eDir				m_Move	= eDir.None;
		/// <summary>
		/// Only stored here and exposed through Boring.
		/// </summary>
		protected bool				m_Boring;
		protected int				m_ToX;
		protected int				m_ToY;
		protected float				m_MoveElapsed;
		/// <summary>
		/// Set by stop so that the next updateMove still reports the arrival, exactly once.
		/// </summary>
		protected bool				m_Arrived;

		public void setup( aFieldController controller, cFieldData fieldData, int x, int y, eDir dir )
		{
			m_Controller	= controller;
			m_FieldData		= fieldData;
			setPosition( x, y, dir );
		}

		public void setPosition( int x, int y, eDir dir )
		{
			m_X		= x;
			m_Y		= y;
			// None is not a facing, so it becomes Forward.
			m_Dir	= ( dir == eDir.None ) ? eDir.Forward : dir;
			m_Move	= eDir.None;
			m_ToX	= x;
			m_ToY	= y;
			transform.localPosition = toLocalPosition( x, y );
			// Direction code n gives a Y rotation of -90n degrees.
			transform.localRotation = Quaternion.Euler( 0.0f, -(int)m_Dir * 90.0f, 0.0f );
		}

		private static Vector3 toLocalPosition( int x, int y )
		{
			// Grid Y runs along the world's -Z axis; for example, cell (2, 3) sits at (2, 0, -3).
			return new Vector3( x * ChipSize, 0.0f, -y * ChipSize );
		}

		/// <summary>
		/// 相対の向き dir の絶対の向き.
		/// </summary>
		public eDir toAbsolute( eDir dir )
		{
			// Adds the two codes and wraps them with & 3 to stay in 0..3; for example, facing 3
			// plus relative 2 gives 5 & 3 = 1.
			return (eDir)( ( (int)m_Dir + (int)dir ) & 3 );
		}

		private static void offset( eDir abs, out int dx, out int dy )
		{
			dx = 0;
			dy = 0;
			switch ( abs ) {
			// Forward lowers y, which raises world Z in toLocalPosition.
			case eDir.Forward:	dy = -1;	break;
			case eDir.Left:		dx = -1;	break;
			case eDir.Back:		dy = 1;		break;
			case eDir.Right:	dx = 1;		break;
			}
		}

		/// <summary>
		/// マス (x, y) に入れるか. BoxTr 未満の配置物は歩け、閉じた扉は通れない.
		/// </summary>
		public bool canEnter( int x, int y )
		{
			if ( m_FieldData == null ) return false;
			// The bounds include both ends.
			if ( x < m_FieldData.xMin || x > m_FieldData.xMax || y < m_FieldData.yMin || y > m_FieldData.yMax ) return false;
			eFieldObject obj = m_FieldData.getFloor( x, y );
			if ( (int)obj >= (int)eFieldObject.BoxTr ) return false;
			// Gates and barriers can be passed only while their state is true.
			if ( obj >= eFieldObject.GateC && (int)obj < (int)eFieldObject.GateC + cFieldData.GateMax ) {
				return m_FieldData.GetGateState( obj );
			}
			if ( obj >= eFieldObject.BarC && (int)obj < (int)eFieldObject.BarC + cFieldData.GateMax ) {
				return m_FieldData.GetBarrierState( obj );
			}
			if ( (int)obj >= 74 && (int)obj <= 77 ) {
				return m_FieldData.GetLockedGateState( obj, x, y );
			}
			return true;
		}

		public bool checkMove()
		{
			return checkMove( eDir.Forward );
		}

		public bool checkMove( eDir dir )
		{
			// No new step can start while one is in progress.
			if ( m_Move != eDir.None ) return false;
			int dx, dy;
			offset( toAbsolute( dir ), out dx, out dy );
			return canEnter( m_X + dx, m_Y + dy );
		}

		/// <summary>
		/// dir の方向に進めるか (サイドステップボタンの表示用).
		/// </summary>
		public bool checkDirection( eDir dir )
		{
			// Unlike checkMove, this ignores a step already in progress.
			int dx, dy;
			offset( toAbsolute( dir ), out dx, out dy );
			return canEnter( m_X + dx, m_Y + dy );
		}

		public bool checkTurn()
		{
			return m_Move == eDir.None;
		}

		/// <summary>
		/// 止まっているか (移動の完了).
		/// </summary>
		public bool checkStay()
		{
			return m_Move == eDir.None;
		}

		/// <summary>
		/// 1マスの移動を始める. 動けなければ false.
		/// </summary>
		public bool move( eDir dir )
		{
			if ( !checkMove( dir ) ) return false;
			int dx, dy;
			offset( toAbsolute( dir ), out dx, out dy );
			m_ToX = m_X + dx;
			m_ToY = m_Y + dy;
			m_Move = dir;
			m_MoveElapsed = 0.0f;
			return true;
		}

		/// <summary>
		/// 移動を進める. 着いたフレームに true (一度だけ).
		/// </summary>
		public bool updateMove()
		{
			if ( m_Move == eDir.None ) {
				bool arrived = m_Arrived;
				m_Arrived = false;
				return arrived;
			}
			m_MoveElapsed += Time.deltaTime;
			// Clamped so that a long frame cannot overshoot; for example, 0.1 s elapsed gives 0.1
			// / 0.25 = 0.4 of the way.
			float rate = Mathf.Clamp01( m_MoveElapsed / MoveTime );
			// Interpolates from the committed cell, which stays the start point until finishMove.
			transform.localPosition = Vector3.Lerp( toLocalPosition( m_X, m_Y ), toLocalPosition( m_ToX, m_ToY ), rate );
			if ( rate < 1.0f ) {
				return false;
			}
			finishMove();
			// Clears any arrival left by an earlier stop so that it is not reported a second time.
			m_Arrived = false;
			return true;
		}

		private void finishMove()
		{
			m_X = m_ToX;
			m_Y = m_ToY;
			m_Move = eDir.None;
			transform.localPosition = toLocalPosition( m_X, m_Y );
		}

		public void turn( eDir dir )
		{
			// setPosition keeps the committed cell and cancels any step in progress, so the actor
			// snaps back to the cell it was leaving.
			setPosition( m_X, m_Y, toAbsolute( dir ) );
		}

		/// <summary>
		/// 移動中ならその場で着かせる (着いたことは次の updateMove が返す).
		/// </summary>
		public void stop()
		{
			if ( m_Move != eDir.None ) {
				finishMove();
				m_Arrived = true;
			}
		}

		public eFieldObject getCurrentFloor()
		{
			// Reads the committed cell, so during a step this is still the cell being left.
			return m_FieldData.getFloor( m_X, m_Y );
		}

		public eFieldObject getFrontFloor()
		{
			int dx, dy;
			// Uses the absolute facing directly, without toAbsolute.
			offset( m_Dir, out dx, out dy );
			return m_FieldData.getFloor( m_X + dx, m_Y + dy );
		}

		public int getFrontX()
		{
			int dx, dy;
			offset( m_Dir, out dx, out dy );
			return m_X + dx;
		}

		public int getFrontY()
		{
			int dx, dy;
			offset( m_Dir, out dx, out dy );
			return m_Y + dy;
		}

		/// <summary>
		/// 放置モーションの許可.
		/// </summary>
		public void setBoringFlag( bool flag )
		{
			m_Boring = flag;
		}

		public int X { get { return m_X; } }
		public int Y { get { return m_Y; } }
		public eDir Dir { get { return m_Dir; } }
		public eDir Move { get { return m_Move; } }
		public bool Boring { get { return m_Boring; } }
	}
}
