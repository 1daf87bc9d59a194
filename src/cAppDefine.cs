namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// Application settings of the screen.
/// </summary>
public static class cAppDefine
{
	/// <summary>
	/// Display modes (aMbManager.DisplayMode).
	/// </summary>
	public static class DISPLAY_MODE
	{
		public const eDisplayMode PORTRAIT = eDisplayMode.Portrait;
		public const eDisplayMode LANDSCAPE = eDisplayMode.Landscape;
	}
}

}
