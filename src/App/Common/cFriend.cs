/*
 * Represents a friend or guest helper, built either from server data or from a suspended-quest
 * atom; convertToAtom turns it back into that atom. Null names and comments become empty strings.
 * The guest flag is copied onto the attached samurai so both agree at construction.
 */
using System;
using Samurai.Network;

namespace Samurai.App.Common
{
	/// <summary>
	/// フレンド (または助っ人のゲスト) 一人: プレイヤー ID, 名前, レベル, コメント, 最終ログイン時刻と
	/// 助っ人に出すサムライ (武器付き).
	/// </summary>
	public class cFriend
	{
		private uint		m_ID;
		private int			m_Level;
		private string		m_Name;
		private string		m_Comment;
		private cTime		m_LoginTime;
		private cSamurai	m_Samurai;
		private bool		m_Guest;
		private bool		m_Requesting;

		/// <summary>
		/// サーバーの値から. Status はフレンドなら true, false はゲスト (まだフレンドでない助っ人).
		/// </summary>
		public cFriend( cFriendParam param )
		{
			m_ID		= param.ID;
			m_Level		= param.Level;
			m_Name		= param.Name ?? string.Empty;
			m_Comment	= param.Comment ?? string.Empty;
			// A missing or empty time string gives null instead of a parsed time.
			m_LoginTime	= string.IsNullOrEmpty( param.Time ) ? null : new cTime( param.Time );
			m_Guest		= !param.Status;
			if( param.Samurai != null ) {
				m_Samurai = new cSamurai( param.Samurai, true );
				// A samurai that comes without weapon data gets setWeapon(null).
				m_Samurai.setWeapon( ( param.Weapon != null ) ? new cWeapon( param.Weapon ) : null );
				m_Samurai.Guest = m_Guest;
			}
		}

		/// <summary>
		/// クエスト中断データから.
		/// </summary>
		public cFriend( cFriendAtom atom )
		{
			m_ID		= atom.m_ID;
			m_Level		= atom.m_Level;
			m_Name		= atom.m_Name ?? string.Empty;
			m_Comment	= atom.m_Comment ?? string.Empty;
			// The atom carries no login time, so a restored friend always has a null LoginTime.
			m_LoginTime	= null;
			m_Guest		= atom.m_Guest;
			// Only the atom path restores Requesting; the server constructor leaves it false.
			m_Requesting = atom.m_Requesting;
			if( atom.m_Samurai != null ) {
				m_Samurai = new cSamurai( atom.m_Samurai );
				m_Samurai.setWeapon( ( atom.m_Weapon != null ) ? new cWeapon( atom.m_Weapon ) : null );
				m_Samurai.Guest = m_Guest;
			}
		}

		/// <summary>
		/// クエスト中断データに保存する形へ.
		/// </summary>
		public cFriendAtom convertToAtom()
		{
			cFriendAtom atom	= new cFriendAtom();
			atom.m_ID			= m_ID;
			atom.m_Level		= m_Level;
			atom.m_Name			= m_Name;
			atom.m_Comment		= m_Comment;
			atom.m_Guest		= m_Guest;
			atom.m_Requesting	= m_Requesting;
			if( m_Samurai != null ) {
				atom.m_Samurai	= m_Samurai.convertToAtom();
				// The weapon is taken from the samurai, so a friend without a samurai saves no
				// weapon either. LoginTime is not saved at all.
				atom.m_Weapon	= ( m_Samurai.getWeapon() != null ) ? m_Samurai.getWeapon().convertToAtom() : null;
			}
			return atom;
		}

		public uint		ID			{ get { return m_ID; } }
		public int		Level		{ get { return m_Level; } }
		public string	Name		{ get { return m_Name; } }
		public string	Comment		{ get { return m_Comment; } }
		/// <summary>最終ログイン時刻 (無ければ null)</summary>
		public cTime	LoginTime	{ get { return m_LoginTime; } }
		public cSamurai	Samurai		{ get { return m_Samurai; } }
		/// <summary>フレンドでない助っ人</summary>
		public bool		Guest		{ get { return m_Guest; } set { m_Guest = value; } }
		/// <summary>フレンド申請を送った</summary>
		public bool		Requesting	{ get { return m_Requesting; } set { m_Requesting = value; } }
	}
}
