using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Home.Catalog {
	/// <summary>
	/// 図鑑の一覧作り.
	/// </summary>
	public class cCatalogUtil {
		/// <summary>
		/// クエスト ID の範囲 (クエストテーブルは u16 で持つ).
		/// </summary>
		public const int QuestIDMax = 0xFFFF;

		/// <summary>
		/// genre のクエストを ID 順に.
		/// </summary>
		public static List<cQuestInfomation> ListQuest( eQuestGenre genre ) {
			List<cQuestInfomation> list = new List<cQuestInfomation>();
			cQuestTable table = cGameManager.GetInstance().ParamManager.QuestTable;
			for( int id = 1; id <= QuestIDMax; id++ ) {
				cQuestInfomation q = table.get( id );
				if( q != null && q.Genre == genre ) {
					list.Add( q );
				}
			}
			return list;
		}
	}
}
