using System.Collections.Generic;
using UnityEngine;

namespace Samurai.ThreeD
{
	public class cMbBattlePointNode : aMb
	{
	}
}
