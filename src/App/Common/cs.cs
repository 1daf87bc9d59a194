using System.Collections.Generic;
using Samurai.App.Field;

namespace Samurai.App.Common
{
	/// <summary>
	/// The quests that cPartsQuestTable indexes: the field data that the quest table has loaded
	/// (cQuestTable.LoadSenariolFieldDataLists) and the information of those quests and of the
	/// character (hero) quests.
	/// </summary>
	public static class cs
	{
		private static cQuestTable QuestTable { get { return cGameManager.GetInstance().ParamManager.QuestTable; } }

		public static List<cFieldData> ToList()
		{
			List<cFieldData> list = QuestTable.SenarioFieldDataList;
			return list != null ? new List<cFieldData>( list ) : new List<cFieldData>();
		}

		public static cQuestInfomations QuestData
		{
			get {
				List<cFieldData> list = ToList();
				cQuestInfomations infos = new cQuestInfomations();
				infos.QuestInfomation = list.Count > 0 ? QuestTable.get( list[0].ID ) : null;
				infos.HeroQuestInfomations = QuestTable.listCharaAll();
				return infos;
			}
		}

		public class cQuestInfomations
		{
			public cQuestInfomation QuestInfomation;
			public List<cQuestInfomation> HeroQuestInfomations;
		}
	}
}
