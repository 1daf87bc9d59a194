using UnityEngine;

namespace Samurai.App.Battle
{
	public class cMbStatusIcon : aMb
	{
	}
}
