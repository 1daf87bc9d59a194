namespace Samurai.App.Common {
	/// <summary>
	/// 侍の並び順. None and Max bound the sort cycle.
	/// </summary>
	public enum eSamuraiSort {
		None = 0,
		Non = None,
		Rare,
		Level,
		Rank,
		Grade,
		Element,
		SLuck,
		Cost,
		WeaponType,
		HP,
		Power,
		Atk,
		Def,
		MAtk,
		MDef,
		Agi,
		Luck,
		Faith,
		Care,
		AtkCrt,
		DefCrt,
		MAtkCrt,
		MDefCrt,
		Favorite,
		Serial,
		Material,
		Type,
		Count,
		SamuraiType,
		Max,
	}
}
