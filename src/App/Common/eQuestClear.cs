namespace Samurai.App.Common {
	/// <summary>
	/// クエストのクリア条件. No000 defeats the boss party, No001 reaches the goal.
	/// </summary>
	public enum eQuestClear {
		No000 = 0,
		No001 = 1,
		No002 = 2,
	}
}
