namespace Samurai.App.Common {
	/// <summary>
	/// 敵スキルID. Record i of Param/EnemySkill is value i.
	/// </summary>
	public enum eEnemySkill {
		None = 0,
	}
}
