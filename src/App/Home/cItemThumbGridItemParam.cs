using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 持ち物一覧のサムネイルグリッドの 1 件: 表示するアイテムと, 並べ替えの最後のキー(一覧での位置).
	/// </summary>
	public class cItemThumbGridItemParam
	{
		/// <summary> 表示するアイテム. </summary>
		public cItem Item;
		/// <summary> カテゴリー順の一覧での位置. </summary>
		public int SortKey;

		public cItemThumbGridItemParam(cItem item)
		{
			Item = item;
			SortKey = 0;
		}
	}
}
