namespace Samurai {
	/// <summary>
	/// ダウンロードデータの種類 (cDlcManifest.dataType).
	/// </summary>
	public enum eDownloadDataType {
		None = 0,
		Cpk,
	}
}
