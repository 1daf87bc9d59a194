namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// The application's version (sent to the server and stored with saved results).
/// </summary>
public static class cRevision
{
	public static string AppVersion {
		get { return UnityEngine.Application.version; }
	}
}

}
