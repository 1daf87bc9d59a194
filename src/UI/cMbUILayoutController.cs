using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Switches between layouts: Type is the index of the one active object of m_Layouts
/// (the children in order when not set).
/// </summary>
[AddComponentMenu("Samurai/UI/Layout Controller")]
public class cMbUILayoutController : MonoBehaviour
{
	public GameObject[] m_Layouts;

	private int m_Type = 0;

	public int Type {
		get { return m_Type; }
		set {
			m_Type = value;
			Apply();
		}
	}

	private void Apply()
	{
		if( m_Layouts != null && m_Layouts.Length > 0 ) {
			for( int i = 0; i < m_Layouts.Length; ++i ) {
				CSTransform.SetSafeActive( m_Layouts[i], i == m_Type );
			}
			return;
		}
		for( int i = 0; i < transform.childCount; ++i ) {
			CSTransform.SetSafeActive( transform.GetChild( i ).gameObject, i == m_Type );
		}
	}
}

}
