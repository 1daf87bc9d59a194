using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Tells when this object comes into the view collider (onEnter) and leaves it (onExit).
/// Without a view collider the object counts as inside.
/// </summary>
[AddComponentMenu("Samurai/UI/View Collider Event")]
public class cMbUIViewColliderEvent : MonoBehaviour
{
	public delegate void dEvent();

	public dEvent onEnter;
	public dEvent onExit;

	private Collider m_ViewCollider;
	private bool m_Inside;

	public Collider ViewCollider {
		get { return m_ViewCollider; }
		set { m_ViewCollider = value; }
	}

	public bool isInCollider { get { return m_Inside; } }

	void Update()
	{
		bool inside = ( m_ViewCollider == null ) || m_ViewCollider.bounds.Contains( transform.position );
		if( inside == m_Inside ) {
			return;
		}
		m_Inside = inside;
		if( inside ) {
			if( onEnter != null ) {
				onEnter();
			}
		} else {
			if( onExit != null ) {
				onExit();
			}
		}
	}
}

}
