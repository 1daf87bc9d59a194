/*
 * In ComeWith mode, each LateUpdate moves an actor's shadow to the actor's x and z while keeping
 * the height it had on the first such frame. Setting Mode reparents the shadow: NoAction leaves it
 * where it stands, and ComeWith attaches it to the actor again.
 */
using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// アクターの影 (影のルートに付く). ComeWith ではアクターに付いて地面 (最初の高さ) を動き、
	/// NoAction ではその場に残る.
	/// </summary>
	public class cMbActorShadow : aMb
	{
		public enum eMode
		{
			ComeWith,
			NoAction,
		}

		private GameObject	m_Actor;
		private eMode		m_Mode = eMode.ComeWith;
		private float		m_GroundY;
		private bool		m_GroundSaved;

		public GameObject Actor
		{
			get { return m_Actor; }
			set { m_Actor = value; }
		}

		public eMode Mode
		{
			get { return m_Mode; }
			set
			{
				if ( m_Mode != value && value == eMode.NoAction )
				{
					// その場に残すため、今の場所で親から外す.
					transform.parent = ( m_Actor != null && m_Actor.transform.parent != null ) ? m_Actor.transform.parent : null;
				}
				else if ( m_Mode != value && value == eMode.ComeWith && m_Actor != null )
				{
					transform.parent = m_Actor.transform;
				}
				m_Mode = value;
			}
		}

		void LateUpdate()
		{
			if ( m_Actor == null || m_Mode != eMode.ComeWith )
			{
				return;
			}
			if ( !m_GroundSaved )
			{
				// The ground height is captured once and never reset, so switching back to
				// ComeWith reuses the first height.
				m_GroundSaved = true;
				m_GroundY = transform.position.y;
			}
			Vector3 p = m_Actor.transform.position;
			transform.position = new Vector3( p.x, m_GroundY, p.z );
		}
	}
}
