using System;
using UnityEngine;

namespace Samurai.App.ActorSettings
{
	public class cReservedParticle
	{
	}
}
