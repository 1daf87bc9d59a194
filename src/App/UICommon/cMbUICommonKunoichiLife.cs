using UnityEngine;

namespace Samurai.App.UICommon
{
	public class cMbUICommonKunoichiLife : aMb
	{
	}
}
