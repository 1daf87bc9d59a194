namespace Samurai.App.Common {
	/// <summary>
	/// 敵ID. Record i of Param/Enemy is value i; the empty value has several spellings.
	/// </summary>
	public enum eEnemy {
		None = 0,
		Empty = None,
		Enemy000 = None,
		NONE_ENEMY = None,
	}
}
