namespace Samurai.App.Common {
	/// <summary>
	/// 侍の素材種別. None is a samurai that is not a feed material.
	/// </summary>
	public enum eFeedType {
		None = 0,
		NONE = None,
		DEFAULT = None,
		NotFeed = None,
		Normal = None,
		Samurai = None,
		LevelupType1 = 1,
		LevelupType2 = 2,
		LevelupType3 = 3,
		LevelupType4 = 4,
		LevelupType5 = 5,
		CommandLevelupType1 = 6,
		CommandLevelupType2 = 7,
		CommandLevelupType3 = 8,
		CommandLevelupType4 = 9,
		CommandLevelupType5 = 10,
		PramUp = 11,
		Progress = 12,
		Turtle = 13,
	}
}
