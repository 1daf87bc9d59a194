namespace Samurai.App.Common {
	/// <summary>
	/// 侍ID. Record i of Param/Samurai is value i; the empty value has several spellings.
	/// </summary>
	public enum eSamurai {
		None = 0,
		NON = None,
		Non = None,
		Name_None = None,
	}
}
