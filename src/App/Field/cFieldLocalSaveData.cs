namespace Samurai.App.Field
{
	public class cFieldLocalSaveData
	{
	}
}
