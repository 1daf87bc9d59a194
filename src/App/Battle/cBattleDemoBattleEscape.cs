using System.Collections;
using UnityEngine;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	public class cBattleDemoBattleEscape
	{
	}
}
