namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// The device clipboard (copy of a player ID or a migration code). The stand-in engine has no
/// system clipboard, so the text is kept here and logged.
/// </summary>
public static class cClipboard
{
	private static string g_text = string.Empty;

	/// <summary>
	/// Puts text on the clipboard.
	/// </summary>
	public static void ExportText( string text )
	{
		g_text = text ?? string.Empty;
		Debug.Log( "cClipboard: " + g_text );
	}

	/// <summary>
	/// The text last put on the clipboard.
	/// </summary>
	public static string Text
	{
		get { return g_text; }
	}
}

}
