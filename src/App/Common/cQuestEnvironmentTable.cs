namespace Samurai.App.Common
{
	public class cQuestEnvironmentTable
	{
	}
}
