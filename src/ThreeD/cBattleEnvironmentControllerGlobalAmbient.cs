using UnityEngine;

namespace Samurai.ThreeD
{
	public class cBattleEnvironmentControllerGlobalAmbient
	{
	}
}
