
/*
 * Read-only record of a map landmark: its symbol kind and grid coordinates, all fixed by the
 * constructor.
 */
namespace Samurai.App.Field
{
	/// <summary>
	/// マップ上の目印 (ゴール、上り/下り階段、ポータル) とその位置.
	/// </summary>
	public class cLandMark
	{
		private eFieldSymbol	m_Object;
		private int				m_X;
		private int				m_Y;

		public cLandMark( eFieldSymbol obj, int x, int y )
		{
			m_Object	= obj;
			m_X			= x;
			m_Y			= y;
		}

		public eFieldSymbol Object { get { return m_Object; } }
		public int X { get { return m_X; } }
		public int Y { get { return m_Y; } }
	}
}
