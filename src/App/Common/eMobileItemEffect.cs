namespace Samurai.App.Common {
	/// <summary>
	/// 道具の効果.
	/// </summary>
	public enum eMobileItemEffect {
		None = 0,
		Escape,
	}
}
