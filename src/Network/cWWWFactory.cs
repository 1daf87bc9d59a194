namespace Samurai.Network
{
	/// <summary>
	/// cWWW を作り, cResourceManager の一覧(同じアセットバンドルを二重に開かないため)に入れる.
	/// </summary>
	public static class cWWWFactory
	{
		/// <summary> アセットバンドル読み込み用の cWWW を作る. </summary>
		public static cWWW CreateForLoadAssetBundle(Samurai.SDebug.cMemoryUsedChecker checker)
		{
			cWWW www = new cWWW();
			App.cResourceManager mng = App.cResourceManager.GetInstance();
			if (mng != null)
			{
				mng.AddWWWList(www);
			}
			return www;
		}
	}
}
