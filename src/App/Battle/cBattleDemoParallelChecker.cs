using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Battle
{
	public class cBattleDemoParallelChecker
	{
	}
}
