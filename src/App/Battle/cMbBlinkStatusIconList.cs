using UnityEngine;

namespace Samurai.App.Battle
{
	public class cMbBlinkStatusIconList : aMb
	{
	}
}
