using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// A button that can also be dragged: DragIn is true while a press on it is being dragged.
/// </summary>
[AddComponentMenu("Samurai/UI/Control Button Drag")]
public class cMbUIControlButtonDrag : cMbUIControlButton
{
	/// <summary>
	/// Pixels a press must move to become a drag.
	/// </summary>
	public float m_DragDistance = 10.0f;

	private bool m_Down;
	private Vector2 m_Drag;
	private bool m_DragIn;

	/// <summary>
	/// The press is being dragged.
	/// </summary>
	public bool DragIn {
		get { return m_DragIn; }
	}

	public override void OnPress( bool isDown )
	{
		base.OnPress( isDown );
		m_Down = isDown;
		m_Drag = Vector2.zero;
		if( !isDown ) {
			m_DragIn = false;
		}
	}

	public void OnDrag( Vector2 delta )
	{
		if( !m_Down ) {
			return;
		}
		m_Drag += delta;
		if( m_Drag.magnitude >= m_DragDistance ) {
			m_DragIn = true;
		}
	}

	public override void Reset()
	{
		base.Reset();
		m_DragIn = false;
	}
}

}
