using System;

namespace Samurai.Security {

//------------------------------------------------------------------------------
/// <summary>
/// Random unique identifiers.
/// </summary>
public static class cUUID
{
	/// <summary>
	/// A new random identifier ("xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx").
	/// </summary>
	public static string create()
	{
		return Guid.NewGuid().ToString();
	}
}

}
