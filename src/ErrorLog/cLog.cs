using System.Collections.Generic;
using UnityEngine;

namespace Samurai.ErrorLog {

//------------------------------------------------------------------------------
/// <summary>
/// Error log pool: errors are pooled where they happen and written out once a frame
/// (Update, from the supervisor).
/// </summary>
public class cLog
{
	private class cEntry
	{
		public string message;
		public string title;
		public cEntry( string _message, string _title )
		{
			message = _message;
			title = _title;
		}
	}

	private static cLog g_instance = null;

	private List<cEntry> m_pool = new List<cEntry>();
	private object m_lock = new object();

	public static cLog Get()
	{
		if( g_instance == null ) {
			g_instance = new cLog();
		}
		return g_instance;
	}

	/// <summary>
	/// Pools an error (may be called from any thread).
	/// </summary>
	public void PoolErrorLog( string message, string title )
	{
		lock( m_lock ) {
			m_pool.Add( new cEntry( message, title ) );
		}
	}

	/// <summary>
	/// Number of errors written so far.
	/// </summary>
	public int Count { get; private set; }

	public void Update()
	{
		cEntry[] list;
		lock( m_lock ) {
			if( m_pool.Count == 0 ) {
				return;
			}
			list = m_pool.ToArray();
			m_pool.Clear();
		}
		foreach( cEntry e in list ) {
			UnityEngine.Debug.LogError( "[" + e.title + "] " + e.message );
			++Count;
		}
	}
}

}
