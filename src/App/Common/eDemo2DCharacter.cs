namespace Samurai.App.Common {
	/// <summary>
	/// 2Dデモの登場キャラ種別.
	/// </summary>
	public enum eDemo2DCharacter {
		Test = 0,
		Samurai,
		Kunoichi,
		Mob,
	}
}
