/*
 * Holds serialized references for the versus screen: formation slots for each side (arrays that
 * default to four), the fast-forward button and its sprite, and the turn labels. Both setters skip
 * any reference left unassigned, so a partly wired prefab still works.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 対戦画面の本体: 両陣営の隊列の置き場, 早送りボタン, ターン表示.
	/// </summary>
	public class cMbBattleUIPvpMain : aMb
	{
		private const string FastForwardOnSprite = "btn_ff_on";
		private const string FastForwardOffSprite = "btn_ff_off";

		[SerializeField]
		private GameObject[] m_PlayerObj = new GameObject[4];
		[SerializeField]
		private GameObject[] m_EnemyObj = new GameObject[4];
		[SerializeField]
		private cMbUIControlButton m_FastForwardButton;
		[SerializeField]
		private UISprite m_FastForwardSprite;
		[SerializeField]
		private UILabel m_Turn;
		[SerializeField]
		private UILabel m_TurnMax;

		public GameObject[] PlayerObj { get { return m_PlayerObj; } }
		public GameObject[] EnemyObj { get { return m_EnemyObj; } }
		public cMbUIControlButton FastForwardButton { get { return m_FastForwardButton; } }

		public void SetFastForwardSprite( bool fastForward )
		{
			if ( m_FastForwardSprite != null )
			{
				// Swaps between the two sprite names to show whether fast-forward is on.
				m_FastForwardSprite.spriteName = fastForward ? FastForwardOnSprite : FastForwardOffSprite;
			}
		}

		/// <summary>
		/// 今のターンと最大ターン. animation なら表示を揺らして知らせる.
		/// </summary>
		public void SetTurn( int turn, int turnMax, bool animation )
		{
			if ( m_Turn != null )
			{
				m_Turn.text = turn.ToString();
				if ( animation )
				{
					// Tweens the label's scale to (1,1,1) over 0.2 seconds.
					TweenScale.Begin( m_Turn.gameObject, 0.2f, Vector3.one );
				}
			}
			if ( m_TurnMax != null )
			{
				// The maximum is written even when the turn label is missing.
				m_TurnMax.text = turnMax.ToString();
			}
		}
	}
}
