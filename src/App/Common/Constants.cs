namespace Samurai.App.Common {

//------------------------------------------------------------------------------
/// <summary>
/// Battle constants: party sizes, hate added per action (hate is capped at 100), and the voice
/// cue names played by samurai and kunoichi.
/// </summary>
public static class Constants
{
	// Party sizes
	public const int TEAM_MAX = 5;
	public const int PVP_TEAM_MAX = 4;	// a PvP side: the deck's four samurai
	public const int c_SamuraiCountMax = 5;
	/// <summary>
	/// Turn order slots: the samurai, then the enemies.
	/// </summary>
	public const int c_BattleOrderMax = c_SamuraiCountMax * 2;

	// Hate
	public const int c_HateSingleAttack = 10;
	public const int c_HateAllAttack = 5;
	public const int c_HateDown = 20;
	public const int c_HateFatal = 30;

	// Samurai voices
	public const string SAMURAI_VOICE_START = "voice_samurai_start";
	public const string SAMURAI_VOICE_VICTORY = "voice_samurai_victory";
	public const string SAMURAI_VOICE_DEAD = "voice_samurai_dead";
	public const string SAMURAI_VOICE_ALLATTACK_DIALOG = "voice_samurai_allattack_dialog";
	public const string SAMURAI_VOICE_ALLATTACK_GO = "voice_samurai_allattack_go";
	public const string SAMURAI_VOICE_ALLATTACK_CANCEL = "voice_samurai_allattack_cancel";

	// Kunoichi voices
	public const string KUNOICHI_VOICE_START_R = "voice_kunoichi_start_r";
	public const string KUNOICHI_VOICE_WIN = "voice_kunoichi_win";
	public const string KUNOICHI_VOICE_LOSE = "voice_kunoichi_lose";
	public const string KUNOICHI_VOICE_ENEMYDOWN = "voice_kunoichi_enemydown";
	public const string KUNOICHI_VOICE_SAMURAIDOWN_R = "voice_kunoichi_samuraidown_r";
	public const string KUNOICHI_VOICE_SAMURAIERR = "voice_kunoichi_samuraierr";
	public const string KUNOICHI_VOICE_USEITEM = "voice_kunoichi_useitem";
	public const string KUNOICHI_VOICE_PURSUIT = "voice_kunoichi_pursuit";
	public const string KUNOICHI_VOICE_EXEC_CONTINUE = "voice_kunoichi_exec_continue";
}

}
