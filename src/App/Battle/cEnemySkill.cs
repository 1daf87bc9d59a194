using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cEnemySkill
	{
	}
}
