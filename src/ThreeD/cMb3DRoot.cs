using UnityEngine;

namespace Samurai.ThreeD
{
	public class cMb3DRoot : aMb
	{
	}
}
