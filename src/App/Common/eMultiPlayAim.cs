namespace Samurai.App.Common {
	/// <summary>
	/// マルチプレイクエストの目的.
	/// </summary>
	public enum eMultiPlayAim {
		None = 0,
		Goal,
		Hunt,
	}
}
