/*
 * Seven triggers numbered 1 to 7 after None (0), from quest start to after an encounter.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// クエストイベントの発生条件.
	/// </summary>
	public enum eQuestEventTerm {
		None = 0,
		QuestStart,
		QuestClear,
		FieldStart,
		FieldClear,
		FieldTouch,
		EncountBefore,
		EncountAfter,
	}
}
