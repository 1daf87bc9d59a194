using System;
using System.Threading;

namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// Runs an action on a background thread; Done tells when it ended, Error holds what it threw.
/// </summary>
public class cThread
{
	private Thread m_thread;
	private volatile bool m_done;
	private Exception m_error;

	private cThread( Action action )
	{
		m_thread = new Thread( () => {
			try {
				action();
			} catch( Exception e ) {
				m_error = e;
			} finally {
				m_done = true;
			}
		});
		m_thread.IsBackground = true;
	}

	public static cThread Start( Action action )
	{
		cThread t = new cThread( action );
		t.m_thread.Start();
		return t;
	}

	public bool Done { get { return m_done; } }

	public Exception Error { get { return m_error; } }

	/// <summary>
	/// Waits for the end.
	/// </summary>
	public void Join()
	{
		m_thread.Join();
	}
}

}
