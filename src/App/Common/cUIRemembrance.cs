using System.Collections.Generic;

namespace Samurai.App.Common {

//------------------------------------------------------------------------------
/// <summary>
/// What the screens remember while the game runs: the last quest story and difficulty, the
/// wave battle choice and the scroll position of each list.
/// </summary>
public class cUIRemembrance
{
	private Dictionary<eScrollKind, float> m_ScrollOffset = new Dictionary<eScrollKind, float>();

	public int QuestStory { get; set; }

	public eQuestDifficulty QuestDifficulty { get; set; }

	public bool WaveBattleSelected { get; set; }

	public void SetScrollOffset( eScrollKind kind, float offset )
	{
		m_ScrollOffset[kind] = offset;
	}

	/// <summary>
	/// The remembered scroll offset, 0 when none.
	/// </summary>
	public float GetScrollOffset( eScrollKind kind )
	{
		float offset;
		return m_ScrollOffset.TryGetValue( kind, out offset ) ? offset : 0.0f;
	}

	public void ClearScrollOffsetAll()
	{
		m_ScrollOffset.Clear();
	}
}

}
