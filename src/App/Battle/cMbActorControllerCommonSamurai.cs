using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cMbActorControllerCommonSamurai : aMbActorControllerCommonBattle
	{
	}
}
