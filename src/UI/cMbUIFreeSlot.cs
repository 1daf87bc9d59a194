using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// A row of slots whose active children are spread evenly, centred on this object.
/// </summary>
[AddComponentMenu("Samurai/UI/Free Slot")]
public class cMbUIFreeSlot : MonoBehaviour
{
	public float m_Spacing = 100.0f;
	public bool m_Vertical = false;

	/// <summary>
	/// Lays the active children out.
	/// </summary>
	public void Reposition()
	{
		int count = 0;
		for( int i = 0; i < transform.childCount; ++i ) {
			if( transform.GetChild( i ).gameObject.activeSelf ) {
				++count;
			}
		}
		float start = -( count - 1 ) * m_Spacing * 0.5f;
		int n = 0;
		for( int i = 0; i < transform.childCount; ++i ) {
			Transform child = transform.GetChild( i );
			if( !child.gameObject.activeSelf ) {
				continue;
			}
			float v = start + n * m_Spacing;
			child.localPosition = m_Vertical ? new Vector3( 0.0f, -v, 0.0f ) : new Vector3( v, 0.0f, 0.0f );
			++n;
		}
	}

	void Start()
	{
		Reposition();
	}
}

}
