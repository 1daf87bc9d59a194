namespace Samurai.App.Common
{
	public class cTutorialTable
	{
	}
}
