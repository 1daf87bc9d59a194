namespace Samurai.App.Field
{
	public class cContinuousFieldData
	{
	}
}
