/*
 * Counts the enemies defeated during a quest as a list of enemy ids. Add collects ids from each
 * defeated party. Save and Load keep the list in PlayerPrefs as comma-separated numbers, so the
 * count survives an interruption. Clear empties both the list and the stored key.
 */
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// クエスト中に倒した敵のID一覧. 中断しても続きから数えられるよう端末に保存する.
	/// </summary>
	public class cEnemyKilled
	{
		private const string SaveKey = "FieldEnemyKilled";

		private List<eEnemy> m_List = new List<eEnemy>();

		public void Add( cEnemyParty party )
		{
			if ( party == null ) return;
			eEnemy[] enemies = party.getEnemies();
			for ( int i = 0; i < enemies.Length; i++ ) {
				// Empty slots are skipped. Repeated ids are kept, so every defeated enemy counts.
				if ( enemies[i] != eEnemy.None ) {
					m_List.Add( enemies[i] );
				}
			}
		}

		public void Clear()
		{
			m_List.Clear();
			// Clear also deletes the stored value, while Add only changes memory until Save runs.
			PlayerPrefs.DeleteKey( SaveKey );
		}

		public void Save()
		{
			string[] ids = new string[m_List.Count];
			for ( int i = 0; i < ids.Length; i++ ) {
				ids[i] = ((int)m_List[i]).ToString();
			}
			// For example, the ids 3, 3 and 7 are stored as "3,3,7", and an empty list stores an
			// empty string.
			PlayerPrefs.SetString( SaveKey, string.Join( ",", ids ) );
			PlayerPrefs.Save();
		}

		public void Load()
		{
			m_List.Clear();
			string text = PlayerPrefs.GetString( SaveKey, string.Empty );
			if ( string.IsNullOrEmpty( text ) ) return;
			// Pieces that don't parse as integers are dropped and the rest are kept.
			foreach ( string s in text.Split( ',' ) ) {
				int id;
				if ( int.TryParse( s, out id ) ) {
					m_List.Add( (eEnemy)id );
				}
			}
		}

		public int Count { get { return m_List.Count; } }

		public List<eEnemy> List { get { return m_List; } }
	}
}
