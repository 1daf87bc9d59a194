namespace Samurai.App.Common {
	/// <summary>
	/// 侍パーツID. Record i of the parts section of Param/Item is value i.
	/// </summary>
	public enum eSamuraiParts {
		None = 0,
	}
}
