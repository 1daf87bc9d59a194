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
	public ePermanentlySE m_SE = ePermanentlySE.SE_NONE;

	public void OnClick()
	{
		if( m_SE == ePermanentlySE.SE_NONE ) {
			return;
		}
		cSoundManager sm = cSoundManager.GetInstance();
		if( sm != null ) {
			sm.PlaySE( m_SE );
		}
	}
}

}
