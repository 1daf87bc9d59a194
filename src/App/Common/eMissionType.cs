/*
 * Eight mission kinds numbered 1 to 8 after None (0), from quest clears to external missions.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// ミッションの種別.
	/// </summary>
	public enum eMissionType {
		None = 0,
		QuestClear,
		QuestMissionAllClear,
		SamuraiRankUp,
		SamuraiGradeUp,
		SamuraiRarityUp,
		WeaponCompose,
		FacilityShopBuy,
		ExternalMission,
	}
}
