/*
 * A field actor for another player in the same field, carrying a display name and a friend flag
 * that other code sets.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// マルチプレイで同じフィールドにいる他のプレイヤー.
	/// </summary>
	public class cMbFieldActorMultiplay : cMbFieldActor
	{
		private string	m_PlayerName = string.Empty;
		private bool	m_Friend;

		public string PlayerName {
			get { return m_PlayerName; }
			set { m_PlayerName = value; }
		}

		public bool Friend {
			get { return m_Friend; }
			set { m_Friend = value; }
		}
	}
}
