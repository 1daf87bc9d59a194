using Samurai.App.Common;

namespace Samurai.App.Field
{
	public static class cFieldUtility
	{
	}
}
