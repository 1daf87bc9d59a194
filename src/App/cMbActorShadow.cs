using UnityEngine;

namespace Samurai.App
{
	public class cMbActorShadow : aMb
	{
	}
}
