/*
 * Lists the kunoichi follow-up attack kinds, numbered from zero.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// くノ一の追撃種別.
	/// </summary>
	public enum eKunoichiPursuit {
		None = 0,
		Critical,
		AttackForAll,
		InstantDeath,
	}
}
