namespace Samurai.Network
{
	public class cMultiplayFieldData
	{
	}
}
