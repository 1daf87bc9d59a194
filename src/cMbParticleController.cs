using UnityEngine;

namespace Samurai
{
	public class cMbParticleController : aMb
	{
	}
}
