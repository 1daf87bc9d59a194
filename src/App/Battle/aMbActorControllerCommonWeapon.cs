using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public abstract class aMbActorControllerCommonWeapon : aMbActorController
	{
	}
}
