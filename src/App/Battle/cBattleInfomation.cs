using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cBattleInfomation
	{
	}
}
