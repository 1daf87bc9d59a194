namespace Samurai.App.Common
{
	public class cShopItemData
	{
	}
}
