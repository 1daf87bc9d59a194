namespace Samurai.App.Common
{
	public class cCommandSkillDiffData
	{
	}
}
