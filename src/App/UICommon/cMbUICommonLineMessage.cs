using UnityEngine;

namespace Samurai.App.UICommon
{
	public class cMbUICommonLineMessage : aMb
	{
	}
}
