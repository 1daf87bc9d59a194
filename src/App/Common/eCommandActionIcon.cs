/*
 * Action icons numbered from None = 0 in order; cUseMobileItem treats only Heal (value 4) as HP
 * recovery.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// 行動アイコン種別 (Param/CommandAction Icon).
	/// </summary>
	public enum eCommandActionIcon {
		None = 0,
		Physical,
		Physical2,
		Magic,
		Heal,
		Positive,
		Negative,
		Special,
		Typical,
		Typical2,
		Chakra,
		Guard,
		Leave,
		Item,
		Transparence,
	}
}
