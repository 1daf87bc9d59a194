/*
 * Turns field data into what the mini map and full map draw: a floor sprite and rotation for each
 * walkable cell, the stamp value, and one symbol per cell picked by priority. getSymbol tests
 * pickups, chests, the goal and stairs before it looks at enemies, so an enemy standing on such a
 * cell shows the cell's symbol instead.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// ミニマップと全体マップ用に床データを読む.
	/// </summary>
	public class cFieldMinimap
	{
		private aFieldController	m_Controller;
		private cFieldData			m_FieldData;

		public cFieldMinimap( aFieldController controller, cFieldData fieldData )
		{
			m_Controller	= controller;
			m_FieldData		= fieldData;
		}

		/// <summary>
		/// 床のチップ (画像名と回転). 床がなければ false.
		/// </summary>
		public bool getFloorChip( ref sFloorChip chip, int x, int y )
		{
			eFieldObject obj = m_FieldData.getFloor( x, y );
			// Codes from BoxTr upward are not floor, the same cells that cMbFieldActor.canEnter
			// refuses.
			if ( (int)obj >= (int)eFieldObject.BoxTr ) {
				return false;
			}
			chip.sprite = "map_floor";
			// Rotates the sprite about the Z axis by the floor model's angle.
			chip.rotate = Quaternion.Euler( 0.0f, 0.0f, m_FieldData.getFloorModelAngle( x, y ) );
			return true;
		}

		public byte getStamp( int x, int y )
		{
			return m_FieldData.getStamp( x, y );
		}

		public eFieldSymbol getSymbol( int x, int y )
		{
			eFieldObject obj = m_FieldData.getFloor( x, y );
			if ( obj == eFieldObject.Chakra1 || obj == eFieldObject.Chakra2 ) return eFieldSymbol.ChakraS;
			if ( obj == eFieldObject.Chakra3 ) return eFieldSymbol.ChakraL;
			// PowerSpot1 and the next code give the small symbol; PowerSpot1 + 2 gives the large
			// one.
			if ( (int)obj >= (int)eFieldObject.PowerSpot1 && (int)obj < (int)eFieldObject.PowerSpot1 + 2 ) return eFieldSymbol.PowerSpotS;
			if ( (int)obj == (int)eFieldObject.PowerSpot1 + 2 ) return eFieldSymbol.PowerSpotL;
			if ( obj == eFieldObject.MoneyBox ) return eFieldSymbol.Money;
			if ( m_FieldData.getChest( x, y ) != null ) return eFieldSymbol.TreasureS;
			if ( obj == eFieldObject.Goal ) return eFieldSymbol.Goal;
			if ( obj >= eFieldObject.Up1 && obj <= eFieldObject.Up4 ) return eFieldSymbol.Up;
			if ( obj >= eFieldObject.Down1 && obj <= eFieldObject.Down4 ) return eFieldSymbol.Down;
			for ( int i = 0; i < m_FieldData.EnemyCount; i++ ) {
				cFieldCharaInfo info = m_FieldData.getEnemyInfo( i );
				if ( info != null && info.ID >= 0 && info.X == x && info.Y == y ) {
					// An enemy with ID 0 is drawn as the boss; negative IDs were already skipped
					// by the condition above.
					return ( info.ID == 0 ) ? eFieldSymbol.Boss : eFieldSymbol.Enemy;
				}
			}
			return eFieldSymbol.None;
		}

		/// <summary>
		/// シンボルのスプライト名.
		/// </summary>
		public string getSymbolName( eFieldSymbol symbol )
		{
			// For example, eFieldSymbol.Goal becomes "map_goal".
			return "map_" + symbol.ToString().ToLower();
		}
	}
}
