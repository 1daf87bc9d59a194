namespace Samurai.App.Common
{
	public class cKunoichiData
	{
	}
}
