/*
 * Counts a notice's lifetime down by frame time in Update, and Finished becomes true once it
 * reaches zero. Update never removes the object; the owner calls Destroy for that.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 出したお知らせ (ダメージ表示など) を決めた時間だけ残し, その後消す.
	/// </summary>
	public class cNoticePlayer
	{
		private GameObject	m_Object;
		private float		m_Time;
		private bool		m_Finished;

		public cNoticePlayer( GameObject obj, float time )
		{
			m_Object = obj;
			m_Time = time;
		}

		public void Update()
		{
			if ( m_Finished )
			{
				return;
			}
			m_Time -= Time.deltaTime;
			if ( m_Time <= 0.0f )
			{
				m_Finished = true;
			}
		}

		public bool Finished { get { return m_Finished; } }

		/// <summary>
		/// Also marks the notice finished; a second call finds no object and does nothing more.
		/// </summary>
		public void Destroy()
		{
			if ( m_Object != null )
			{
				Object.Destroy( m_Object );
				m_Object = null;
			}
			m_Finished = true;
		}
	}
}
