using UnityEngine;

namespace Samurai.App.Battle
{
	public class cMbChakraParticleMonitor : aMb
	{
	}
}
