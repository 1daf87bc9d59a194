/*
 * Reports what the player is standing on and applies its effect. The check methods read the floor
 * code under the player and test it against runs of consecutive codes, counted from a first code.
 * The action methods then act on that cell, most of them by clearing it with cleanFloor so that a
 * pickup or trap fires only once. The actions read the floor again instead of trusting an earlier
 * check; switchGate and switchBarrier repeat their own check and do nothing when it fails.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// プレイヤーの足元の配置物 (シンボル) の判定と実行.
	/// </summary>
	public class cFieldSymbol
	{
		private aFieldController	m_Controller;
		private cFieldData			m_FieldData;

		public cFieldSymbol( aFieldController controller, cFieldData fieldData )
		{
			m_Controller	= controller;
			m_FieldData		= fieldData;
		}

		private eFieldObject Current {
			get { return m_Controller.Player.getCurrentFloor(); }
		}

		/// <summary>
		/// Half-open range: a count of 3 accepts first, first + 1 and first + 2.
		/// </summary>
		private static bool inRange( eFieldObject obj, eFieldObject first, int count )
		{
			return (int)obj >= (int)first && (int)obj < (int)first + count;
		}

		private void clean()
		{
			m_FieldData.cleanFloor( m_Controller.Player.X, m_Controller.Player.Y );
		}

		//----------------------------------------------------------------------------
		// 判定

		public bool checkChakraGet()	{ return inRange( Current, eFieldObject.Chakra1, 3 ); }
		public bool checkWarp()			{ return inRange( Current, eFieldObject.Warp1, cFieldData.WarpMax ); }
		public bool checkGateSwitch()	{ return inRange( Current, eFieldObject.KgSta, cFieldData.GateMax ); }
		public bool checkBarrierSwitch(){ return inRange( Current, eFieldObject.BarRGa, cFieldData.GateMax ); }
		/// <summary>
		/// The count spans TrapA1 through TrapE1 inclusive, hence the + 1.
		/// </summary>
		public bool checkTrap()			{ return inRange( Current, eFieldObject.TrapA1, (int)eFieldObject.TrapE1 - (int)eFieldObject.TrapA1 + 1 ); }
		public bool checkTrapD1()		{ return Current == eFieldObject.TrapD1; }
		public bool checkPowerSpot()	{ return inRange( Current, eFieldObject.PowerSpot1, 3 ); }
		public bool checkChest()		{ return m_FieldData.getChest( m_Controller.Player.X, m_Controller.Player.Y ) != null; }
		public bool checkTarget()		{ return Current == eFieldObject.EventTarget; }
		public bool checkStair()		{ return inRange( Current, eFieldObject.Up1, 8 ); }
		public bool checkPortal()		{ return false; }
		public bool checkGoal()			{ return m_FieldData.checkGoal(); }

		/// <summary>
		/// 足元のチャクラの量 (小, 中, 大).
		/// </summary>
		public int Chakra {
			get {
				int index = (int)Current - (int)eFieldObject.Chakra1;
				// Codes outside the three chakra codes give 0; otherwise index 0..2 selects the
				// amount from CureMP.
				if ( index < 0 || index > 2 ) return 0;
				return cFieldData.CureMP[index];
			}
		}

		//----------------------------------------------------------------------------
		// 実行

		/// <summary>
		/// チャクラを取る (床から消す).
		/// </summary>
		public string getChakraMessage()
		{
			eFieldObject obj = Current;
			// The code is read before clean erases it, because the message depends on it: Chakra2
			// gives index 1 and the key "FieldChakraGet2".
			clean();
			int index = (int)obj - (int)eFieldObject.Chakra1;
			return Text.Get( "FieldChakraGet" + ( index + 1 ) );
		}

		public void warp()
		{
			sPoint2 p = m_FieldData.GetWarpPoint( Current );
			// A returned point of (255, 255) leaves the player where they are.
			if ( p.x == 255 && p.y == 255 ) return;
			// Updates the actor, the stored player position and the stamp map together, so all
			// three agree on the destination.
			m_Controller.Player.setPosition( p.x, p.y, m_Controller.Player.Dir );
			m_FieldData.setPlayerInfo( p.x, p.y, m_Controller.Player.Dir );
			m_FieldData.putStamp( p.x, p.y );
		}

		/// <summary>
		/// 扉のスイッチ: 対応する扉の開閉を切り替える.
		/// </summary>
		public void switchGate()
		{
			eFieldObject obj = Current;
			if ( !checkGateSwitch() ) return;
			// Switch codes and gate codes run in parallel: the nth code from KgSta toggles the nth
			// code from GateC.
			eFieldObject gate = (eFieldObject)( (int)eFieldObject.GateC + (int)obj - (int)eFieldObject.KgSta );
			m_FieldData.SetGateState( gate, !m_FieldData.GetGateState( gate ) );
		}

		/// <summary>
		/// 結界のスイッチ: 対応する結界の開閉を切り替える.
		/// </summary>
		public void switchBarrier()
		{
			eFieldObject obj = Current;
			if ( !checkBarrierSwitch() ) return;
			// Same pairing for barriers: the nth code from BarRGa toggles the nth code from
			// BarRTa.
			eFieldObject barrier = (eFieldObject)( (int)eFieldObject.BarRTa + (int)obj - (int)eFieldObject.BarRGa );
			m_FieldData.SetBarrierState( barrier, !m_FieldData.GetBarrierState( barrier ) );
		}

		/// <summary>
		/// 正面の鍵の掛かった扉を開ける.
		/// </summary>
		public void openLockedGate()
		{
			cMbFieldActor player = m_Controller.Player;
			// Uses the cell in front of the player, not the one underfoot.
			m_FieldData.SetLockedGateState( player.getFrontFloor(), player.getFrontX(), player.getFrontY(), true );
		}

		public IEnumerator executeTrapA1()	{ clean(); yield break; }
		public void executeTrapA2()			{ clean(); }
		public void executeTrapA3()			{ clean(); }
		public void executeTrapB1()			{ clean(); }
		public void executeTrapB2()			{ clean(); }
		public void executeTrapB3()			{ clean(); }
		public void executeTrapB4()			{ clean(); }
		public void executeTrapB5()			{ clean(); }
		public void executeTrapC1()			{ clean(); }
		public IEnumerator executeTrapC2()	{ clean(); yield break; }
		/// <summary>
		/// Unlike the other traps, D1 leaves its cell in place.
		/// </summary>
		public void executeTrapD1()			{ }
		public void executeTrapD2()			{ clean(); }

		public void executePowerSpot()
		{
			clean();
		}

		/// <summary>
		/// 足元の宝箱を開ける (取得済みにして床から消す).
		/// </summary>
		public cChest executeChest()
		{
			cChest chest = m_FieldData.getChest( m_Controller.Player.X, m_Controller.Player.Y );
			if ( chest != null ) {
				chest.Got = true;
				clean();
			}
			// Returns null when there is no chest underfoot, so callers must handle an empty
			// result.
			return chest;
		}

		public void executeTarget()
		{
			clean();
		}

		public void executeGoal()
		{
			// Only raises GameClear on the field data.
			m_FieldData.GameClear = true;
		}
	}
}
