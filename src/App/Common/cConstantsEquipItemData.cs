namespace Samurai.App.Common
{
	public class cConstantsEquipItemData
	{
	}
}
