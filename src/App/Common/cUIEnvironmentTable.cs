namespace Samurai.App.Common
{
	public class cUIEnvironmentTable
	{
	}
}
