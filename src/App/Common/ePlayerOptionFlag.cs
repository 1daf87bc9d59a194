/*
 * Each member is a bit position counted from BattleEffect at 0, so Push1 is bit 13 and its mask is
 * 1 << 13 = 8192.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// オプション設定のフラグ (ビット番号).
	/// </summary>
	public enum ePlayerOptionFlag {
		BattleEffect = 0,
		AutoBattle,
		AutoBattleWave,
		AutoBattleCommand,
		AutoBattleCommandWave,
		OwnAutoCommand,
		OwnAutoCommandWave,
		CommandWindow,
		CommandWindowWave,
		BattleDemoSpeed,
		BattleDemoSpeedWave,
		BattleDemoSpeedPVP,
		HighResolution,
		Push1,
	}
}
