namespace Samurai.App.Common {
	/// <summary>
	/// アイテムカテゴリ. The value is the number in the "CommonItmCateNN" text keys and the top bits of cItem.Serial; the gift box counts 28 categories (0..27).
	/// </summary>
	public enum eItemCategory {
		None = 0,
		Unknown = None,
		INVALID = None,
		No = None,
		Samurai = 1,
		Weapon = 2,
		WeaponProgress = 3,
		Boost = 4,
		Mobile = 5,
		Equip = 6,
		Material = 7,
		Parts = 8,
		Ticket = 9,	// ガチャチケット
		GachaTicket = Ticket,
		Event = 10,
		Money = 11,
		Casino = 12,
		Kunoichi = 13,
		Gem = 14,
		Point = 15,
		Mark = 16,
		MultiContinue = 17,
		Key = 18,
		PlayerExp = 19,
		Medal = 20,
		ItemPack = 21,
		PlayerLife = 22,
		BattleCure = 23,
		SkipTicket = 24,
		Enemy = 25,
		Rune = 26,
	}
}
