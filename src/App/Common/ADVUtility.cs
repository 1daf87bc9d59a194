namespace Samurai.App.Common
{
	/// <summary>
	/// アイテムの種類の番号(アイテム画像のバンドルを種類ごとに分ける番号).
	/// </summary>
	public static class ADVUtility
	{
		public static class sItemBoxList
		{
			/// <summary>
			/// 種類. 番号は eItemCategory と同じ.
			/// </summary>
			public enum ListKind
			{
				None = 0,
				BattleCureItem = 23,
			}
		}
	}
}
