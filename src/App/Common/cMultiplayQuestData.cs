namespace Samurai.App.Common
{
	public class cMultiplayQuestData
	{
	}
}
