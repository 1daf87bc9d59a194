/*
 * Serializable state of one locked gate: its code, open flag and byte grid position. checkPosition
 * lets callers find a gate by cell, and Opened can also be changed directly through its property.
 */
using System;

namespace Samurai.App.Field
{
	/// <summary>
	/// 鍵の掛かった配置物 (扉). Key はマップの配置物コード (74..77).
	/// </summary>
	[Serializable]
	public class cLockedObject
	{
		private int		m_Key;
		private bool	m_Opened;
		private byte	m_X;
		private byte	m_Y;

		public void set( int key, bool opened )
		{
			m_Key		= key;
			m_Opened	= opened;
		}

		public void setPosition( byte x, byte y )
		{
			m_X = x;
			m_Y = y;
		}

		public bool checkPosition( byte x, byte y )
		{
			return m_X == x && m_Y == y;
		}

		public int Key { get { return m_Key; } }
		public byte X { get { return m_X; } }
		public byte Y { get { return m_Y; } }

		public bool Opened {
			get { return m_Opened; }
			set { m_Opened = value; }
		}
	}
}
