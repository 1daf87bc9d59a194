namespace Samurai.App.Battle {

//------------------------------------------------------------------------------
/// <summary>
/// Sizes of the battle parties.
/// </summary>
public static class AppDefine
{
	/// <summary>
	/// Samurai in the player's party.
	/// </summary>
	public const int TEAM_MEMBER_NUM = 5;

	/// <summary>
	/// Enemies in a party.
	/// </summary>
	public const int ENEMY_MEMBER_NUM = 5;
}

}
