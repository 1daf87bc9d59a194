using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Samurai.App.Common {
	public class cPartsQuestTable {

		/// <summary>
		/// Holds at most one entry per item and difficulty pair, because later candidates for a
		/// pair already present are skipped; the quest recorded for a pair comes from the first
		/// field in enumeration order that qualifies.
		/// </summary>
		private List<Info> m_Infos = new List<Info>();
		public cPartsQuestTable() {}
		/// <summary>
		/// Runs as a coroutine that yields once per field with trophy parts, so the lookups below
		/// reflect only the fields processed so far.
		/// </summary>
		public IEnumerator load() {
			var fieldsData = cs.ToList();
			ArrayList ary = new ArrayList();
			ary.Add(cs.QuestData.QuestInfomation);
			ary.AddRange(cs.QuestData.HeroQuestInfomations);
			cQuestInfomation[] questInfo = ary.ToArray(typeof(cQuestInfomation)) as cQuestInfomation[];
			// The list is reversed, so the search below checks hero quest entries before the main
			// quest entry, starting from the last hero entry, and the first ID match wins.
			cQuestInfomation[] questInfoSorted = System.Linq.Enumerable.Reverse(questInfo).ToArray();
			var questFields = fieldsData.Where(v => v.QuestData.getTrophyParts().Length > 0);
			var trophyData = questFields.Select(v => new cli<int, Samurai.App.Field.cQuestData.sDifficultyParam[]>(v.ID, v.QuestData.getTrophyParts()));

			foreach (var t in trophyData) {
				// クエストからアイテム取得確率を取る
				cQuestInfomation qsInfo = null;
				foreach ( var qv in questInfoSorted ) {
					if ( qv.ID == t.first ) {
						qsInfo = qv;
						break;
					}
				}
				foreach ( var data in t.second ) {
					bool exists = m_Infos.Any(v => v.item == data.Item && v.difficulty == data.Difficulty);
					if ( !exists ) {
						eQuestDifficulty	difficulty		= data.Difficulty;
						double			percent	= 0.0;
						switch ( difficulty ) {
						case eQuestDifficulty.EASY:	percent = qsInfo.DropItemPercentEasy.Percentage;	break;
						case eQuestDifficulty.NORMAL:	percent = qsInfo.DropItemPercentNormal.Percentage;	break;
						case eQuestDifficulty.HARD:	percent = qsInfo.DropItemPercentHard.Percentage;	break;
						case eQuestDifficulty.HARD_2:	percent = qsInfo.DropItemPercentHard2.Percentage;	break;
						case eQuestDifficulty.HARD_3:	percent = qsInfo.DropItemPercentHard3.Percentage;	break;
						case eQuestDifficulty.HARD_4:	percent = qsInfo.DropItemPercentHard4.Percentage;	break;
						}
						if ( true ) {
							// Difficulties outside the six listed cases keep a percent of 0.0, so
							// they are never recorded; a listed difficulty is recorded only when
							// its drop percent is above 0.1.
							if ( 0.1 < percent ) {
								decimal per = (decimal)percent;
								per = per * data.Num * qsInfo.ItemDropProb / 100.0m;
								m_Infos.Add( new Info { quest_id=t.first, item=data.Item, difficulty=difficulty } );
							}
						}
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Both lookups scan every entry.
		/// </summary>
		public Info[] getPartsList(cItem item) { return m_Infos.Where(v => v.item == item).ToArray(); }
		public bool isPartsList(cItem item) { return m_Infos.Any(v => v.item == item); }
		public struct Info {
			public int		quest_id;
			public cItem	item;
			public eQuestDifficulty	difficulty;
		}
	}
}
