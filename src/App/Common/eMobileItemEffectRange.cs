namespace Samurai.App.Common {
	/// <summary>
	/// 道具の効果範囲.
	/// </summary>
	public enum eMobileItemEffectRange {
		None = 0,
		PartySingle,
		PartyAll,
	}
}
