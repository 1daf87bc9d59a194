/*
 * Seven command skill choices numbered 1 to 7, so CommandSkillN has value N; None is 0.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// ガチャCMのオプション1 (表示するコマンドスキル).
	/// </summary>
	public enum eGachaCMOption1 {
		None = 0,
		CommandSkill1,
		CommandSkill2,
		CommandSkill3,
		CommandSkill4,
		CommandSkill5,
		CommandSkill6,
		CommandSkill7,
	}
}
