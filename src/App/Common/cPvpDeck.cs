using System.Collections.Generic;

namespace Samurai.App.Common
{
	public class cPvpDeck
	{
	}
}
