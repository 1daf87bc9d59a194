namespace Samurai.App.Common {
	/// <summary>
	/// くノ一グレード. Record i of Param/KunoichiGrade is value i.
	/// </summary>
	public enum eKunoichiGrade {
		None = 0,
	}
}
