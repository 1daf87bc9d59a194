using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Base of the UI input controls (button, swipe, drag). A control turns the NGUI messages it
/// receives into a state that the prefab controllers poll each frame.
/// </summary>
public abstract class aMbUIControl : MonoBehaviour
{
	/// <summary>
	/// Forgets any input received so far.
	/// </summary>
	public virtual void Reset()
	{
	}
}

}
