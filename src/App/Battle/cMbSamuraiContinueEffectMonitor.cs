using UnityEngine;

namespace Samurai.App.Battle
{
	public class cMbSamuraiContinueEffectMonitor : aMb
	{
	}
}
