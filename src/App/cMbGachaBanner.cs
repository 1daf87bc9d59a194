/*
 * Shows or hides the "new" marker on a gacha banner.
 */
using UnityEngine;

namespace Samurai.App
{
	public class cMbGachaBanner : MonoBehaviour {

		public GameObject m_New;

		public void SetNewEnable(  bool enable ){
			CSTransform.SetSafeActive( m_New, enable );
		}
	}
}
