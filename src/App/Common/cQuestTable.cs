namespace Samurai.App.Common
{
	public class cQuestTable
	{
	}
}
