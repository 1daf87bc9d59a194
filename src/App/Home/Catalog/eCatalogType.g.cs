namespace Samurai.App.Home.Catalog {
	// file = 図鑑.md
	public enum eCatalogType {
		None = 0,
		Scenario = 1,
		Samurai = 2,
		Weapon = 3,
		KunoichiWeapon = 4,
		Item = 5,
		Enemy = 6,
		StoryQuest = 7,
		CharaQuest = 8,
		EventQuest = 9,
	}
}
