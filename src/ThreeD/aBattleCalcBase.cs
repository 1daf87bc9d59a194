using UnityEngine;

namespace Samurai.ThreeD
{
	public abstract class aBattleCalcBase
	{
	}
}
