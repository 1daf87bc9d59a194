// Stand-in for CRI ADX2's CriAtomEx: the ACF registration and the cue information record.
// The ACF path is kept; no file is read.
public static class CriAtomEx
{
	public struct CueInfo
	{
		public int id;
		public string name;
		public string userData;
		public long length;
	}

	private static string registeredAcf;

	/// <summary>The ACF registered last (null when none).</summary>
	public static string RegisteredAcf { get { return registeredAcf; } }

	public static void RegisterAcf(CriFsBinder binder, string acfPath)
	{
		registeredAcf = acfPath;
	}

	public static void UnregisterAcf()
	{
		registeredAcf = null;
	}
}
