using UnityEngine;

namespace Samurai.App.Common
{
	public class cQuestEnvironment
	{
	}
}
