namespace Samurai.App.Home.Catalog {
	// file = 図鑑.md
	public enum eMenuMode {
		None = 0,
		Top = 1,
		Scenario = 2,
		Samurai = 3,
		Weapon = 4,
		KunoichiWeapon = 5,
		Item = 6,
		Enemy = 7,
		StoryQuest = 8,
		CharaQuest = 9,
		EventQuest = 10,
		StoryQuestPart = 11,
		CharaQuestSub = 12,
		EventQuestStage = 13,// MISSION -> EventQuerst+mission
		StoryQuestStage = 14,
		Exit = 15,
		Num = 14,	// 一覧の項目数 (cPrefabControllerHomeUICatalogListItem の表)
	}
}
