namespace Samurai.App.Common
{
	public class cConstantsSamuraiLevelupData
	{
	}
}
