/*
 * Fills one status icon slot from a battle status. It resolves the sprite through
 * cBattleUIUtility.GetStatusIcon, then writes the sprite and the remaining turns. It returns false
 * without touching the UI when the status, its data or the sprite is missing.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// ステータス (バフ, 状態異常) のアイコン1つと残りターン.
	/// </summary>
	public class cMbStatusIcon : aMb
	{
		[SerializeField]
		private UISprite m_Icon;
		[SerializeField]
		private UILabel m_Turn;

		/// <summary>
		/// status のアイコンを出す. アイコンのないステータスなら false (何も変えない).
		/// </summary>
		public bool setBattleStatus( cBattleStatus status )
		{
			if ( status == null || status.Data == null )
			{
				return false;
			}
			string sprite = cBattleUIUtility.GetStatusIcon( status.Data.Icon );
			if ( sprite == null )
			{
				return false;
			}
			if ( m_Icon != null )
			{
				m_Icon.spriteName = sprite;
			}
			if ( m_Turn != null )
			{
				// Zero or negative turns leave the label empty; e.g. 3 shows "3" and 0 shows
				// nothing.
				m_Turn.text = ( status.ActiveTurn > 0 ) ? status.ActiveTurn.ToString() : string.Empty;
			}
			return true;
		}
	}
}
