namespace Samurai.App
{
	public class cExpTable
	{
	}
}
