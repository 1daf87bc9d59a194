/*
 * Holds one treasure chest on the field: a byte cell position, its contents (category, id, count,
 * rare flag) and whether it has been taken. It is serializable, so it can be stored with the rest
 * of the field state.
 */
using System;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// 宝箱 (戦利品). 位置と中身、取得済みかどうかを持つ.
	/// </summary>
	[Serializable]
	public class cChest
	{
		/// <summary>
		/// Byte coordinates limit chest positions to 0 through 255, and checkPosition needs both to
		/// match exactly.
		/// </summary>
		private byte			m_X;
		private byte			m_Y;
		private eItemCategory	m_Category;
		private uint			m_ID;
		private int				m_Count;
		private bool			m_Rare;
		private bool			m_Got;

		public cChest()
		{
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

		/// <summary>
		/// 中身を設定する.
		/// </summary>
		public void set( eItemCategory category, uint id, int count, bool rare )
		{
			// Leaves the position and Got untouched, so filling a chest does not reset whether it
			// was taken.
			m_Category	= category;
			m_ID		= id;
			m_Count		= count;
			m_Rare		= rare;
		}

		public byte X { get { return m_X; } }
		public byte Y { get { return m_Y; } }
		public eItemCategory Category { get { return m_Category; } }
		public uint ID { get { return m_ID; } }
		public int Count { get { return m_Count; } }

		public bool Rare {
			get { return m_Rare; }
			set { m_Rare = value; }
		}

		public bool Got {
			get { return m_Got; }
			set { m_Got = value; }
		}
	}
}
