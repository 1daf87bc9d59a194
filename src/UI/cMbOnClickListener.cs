using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Calls back when the object is clicked (NGUI OnClick), with its link (m_Link, or the object's
/// name when empty).
/// </summary>
[AddComponentMenu("Samurai/UI/On Click Listener")]
public class cMbOnClickListener : MonoBehaviour
{
	public delegate void Callback( string link );

	public string m_Link = string.Empty;

	public Callback callback;

	public void OnClick()
	{
		if( callback != null ) {
			callback( string.IsNullOrEmpty( m_Link ) ? gameObject.name : m_Link );
		}
	}
}

}
