using UnityEngine;
using Samurai.Sound;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Plays a fixed sound effect when the object is clicked (NGUI OnClick).
/// </summary>
[AddComponentMenu("Samurai/UI/Control Play Sound")]
public class cMbUIControlPlaySound : MonoBehaviour
{
	public ePermanentlySE m_SE = ePermanentlySE.None;

	public void OnClick()
	{
		if( m_SE == ePermanentlySE.None ) {
			return;
		}
		cSoundManager sm = cSoundManager.GetInstance();
		if( sm != null ) {
			sm.PlaySE( m_SE );
		}
	}
}

}
