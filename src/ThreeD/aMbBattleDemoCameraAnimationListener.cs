using System;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App;
using Samurai.App.Battle;

namespace Samurai.ThreeD
{
	public abstract class aMbBattleDemoCameraAnimationListener : aMb
	{
	}
}
