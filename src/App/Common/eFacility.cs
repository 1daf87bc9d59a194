/*
 * Seven home facilities numbered 1 to 7, with None at 0.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// ホームの施設.
	/// </summary>
	public enum eFacility {
		None = 0,
		Spa,
		Casino,
		Training,
		Pharmacy,
		Smith,
		Market,
		Store,
	}
}
