
namespace Samurai.SDebug
{
	public class cLoadCheck
	{
	}
}
