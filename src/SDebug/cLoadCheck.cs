using System.Diagnostics;

namespace Samurai.SDebug
{
	/// <summary>
	/// Load timing log: TimeLog prints a label with the time since the check was made and since
	/// the previous label, on the given TTY.
	/// </summary>
	public class cLoadCheck
	{
		private eTTY		m_Tty;
		private Stopwatch	m_Watch = Stopwatch.StartNew();
		private long		m_Last;

		public cLoadCheck( eTTY tty )
		{
			m_Tty = tty;
		}

		public void TimeLog( string label )
		{
			long now = m_Watch.ElapsedMilliseconds;
			Samurai.Debug.LogInfo( m_Tty, string.Format( "[LoadCheck] {0} : {1}ms (+{2}ms)", label, now, now - m_Last ) );
			m_Last = now;
		}

		public long ElapsedMilliseconds { get { return m_Watch.ElapsedMilliseconds; } }
	}
}
