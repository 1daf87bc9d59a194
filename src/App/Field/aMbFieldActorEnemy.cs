/*
 * Base for enemy symbols on the field. It extends the field actor with the number of its enemy
 * record, a weapon actor and a display flag that works together with the object's own active
 * state.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールドの敵シンボル. Index は cFieldData の敵情報の番号.
	/// </summary>
	public abstract class aMbFieldActorEnemy : cMbFieldActor
	{
		private const string HeadLabel = "Head";

		protected int					m_Index;
		protected bool					m_Display = true;
		protected cMbFieldActorWeapon	m_Weapon;

		public int Index {
			get { return m_Index; }
			set { m_Index = value; }
		}

		public cMbFieldActorWeapon Weapon {
			get { return m_Weapon; }
			set { m_Weapon = value; }
		}

		/// <summary>
		/// 頭の位置のノード (名前表示用). なければ本体.
		/// </summary>
		public GameObject Head {
			get {
				// The child is searched on every read. When no child is named Head, the actor's
				// own object is returned.
				GameObject head = cUtility.SearchObjectFromName( HeadLabel, gameObject );
				return ( head != null ) ? head : gameObject;
			}
		}

		public bool isDisplay()
		{
			// Needs both the flag and activeSelf. activeSelf ignores inactive parents.
			return m_Display && gameObject.activeSelf;
		}

		public void setDisplay( bool display )
		{
			m_Display = display;
		}
	}
}
