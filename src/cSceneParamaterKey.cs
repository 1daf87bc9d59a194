//------------------------------------------------------------------------------
/// <summary>
/// Scene parameters ("key=value") for SceneManager.NextScene, read back with GetValue.
/// </summary>
public static class cSceneParamaterKey
{
	public enum Key
	{
		questID,
		stageQuestID,
		stageDifficulty,
		Argument,
		ReturnSceneName,
		backFromHomePartyOrganization,
	}

	public static string MakeParamater( string key, string value )
	{
		return key + "=" + value;
	}

	public static string MakeParamater( Key key, string value )
	{
		return MakeParamater( key.ToString(), value );
	}

	/// <summary>
	/// A flag parameter (value 1).
	/// </summary>
	public static string MakeParamater( Key key )
	{
		return MakeParamater( key.ToString(), "1" );
	}
}
