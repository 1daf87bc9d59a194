using UnityEngine;

namespace Samurai.ThreeD
{
	public class cAutoBoneWindSource : aMb
	{
	}
}
