using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Swipe control: a drag (NGUI OnPress/OnDrag) longer than m_Distance pixels is reported once,
/// for one frame, as a swipe in its main direction.
/// </summary>
[AddComponentMenu("Samurai/UI/Control Swipe")]
public class cMbUIControlSwipe : aMbUIControl
{
	/// <summary>
	/// Pixels a drag must cover to count as a swipe.
	/// </summary>
	public float m_Distance = 40.0f;

	private Vector2	m_Drag;
	private bool	m_Down;
	private bool	m_Fired;
	private bool	m_Pending;
	private bool	m_Swiped;
	private eSwipeDirection m_PendingDirection;
	private eSwipeDirection m_Direction;
	private int		m_PendingCount;
	private int		m_Count;

	//----------------------------------------------------------------------------
	/// <summary>
	/// A swipe in the direction happened this frame.
	/// </summary>
	public bool IsSwipe( eSwipeDirection direction )
	{
		return m_Swiped && m_Direction == direction;
	}

	/// <summary>
	/// A swipe in the direction happened this frame with at least count touches.
	/// </summary>
	public bool IsSwipe( eSwipeDirection direction, int count )
	{
		return IsSwipe( direction ) && m_Count >= count;
	}

	public override void Reset()
	{
		m_Swiped = false;
		m_Pending = false;
		m_Drag = Vector2.zero;
	}

	//----------------------------------------------------------------------------
	// NGUI messages

	public void OnPress( bool isDown )
	{
		m_Down = isDown;
		m_Drag = Vector2.zero;
		m_Fired = false;
	}

	public void OnDrag( Vector2 delta )
	{
		if( !m_Down || m_Fired ) {
			return;
		}
		m_Drag += delta;
		if( m_Drag.magnitude < m_Distance ) {
			return;
		}
		m_Fired = true;
		m_Pending = true;
		m_PendingCount = Input.touchCount > 0 ? Input.touchCount : 1;
		if( Mathf.Abs( m_Drag.x ) >= Mathf.Abs( m_Drag.y ) ) {
			m_PendingDirection = ( m_Drag.x < 0.0f ) ? eSwipeDirection.Left : eSwipeDirection.Right;
		} else {
			m_PendingDirection = ( m_Drag.y < 0.0f ) ? eSwipeDirection.Down : eSwipeDirection.Up;
		}
	}

	//----------------------------------------------------------------------------
	void Update()
	{
		m_Swiped = false;
		if( m_Pending ) {
			m_Pending = false;
			m_Swiped = true;
			m_Direction = m_PendingDirection;
			m_Count = m_PendingCount;
		}
	}
}

}
