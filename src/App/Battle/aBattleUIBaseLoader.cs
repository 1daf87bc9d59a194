using UnityEngine;

namespace Samurai.App.Battle
{
	public abstract class aBattleUIBaseLoader
	{
	}
}
