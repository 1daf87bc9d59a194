/*
 * Base MonoBehaviour for the program's scripts. It caches the Transform and finds objects by name
 * through cUtility, starting from this GameObject. It can also write text into a UILabel found
 * that way, either directly or as an App.Text ID lookup.
 */
using UnityEngine;

namespace Samurai
{
	public abstract class aMb : MonoBehaviour
	{
		private Transform					m_transform;
		/// <summary>
		/// Hides Component.transform with a cached reference. Awake fills it, and the getter fills
		/// it on first read if Awake has not run.
		/// </summary>
		public Transform transform
		{
			get
			{
				if ( m_transform == null )
				{
					m_transform = gameObject.transform;
				}
				return m_transform;
			}
		}

		public GameObject SearchObjectFromName( string name )
		{
			return cUtility.SearchObjectFromNameFromPath( name, gameObject, true );
		}

		/// <summary>
		/// Returns false and changes nothing when no object has that name or the object has no
		/// UILabel.
		/// </summary>
		public bool SearchUILabelAndSetText( string name, string text )
		{
			GameObject playerNum = SearchObjectFromName( name );
			if ( null != playerNum )
			{
				UILabel label = playerNum.GetComponent<UILabel>();
				if( null != label )
				{
                    label.text = text;
                    return true;
				}
			}
            return false;
		}

        public bool SearchUILabelAndSetTextID(string name, string str_tID)
        {
            return SearchUILabelAndSetText(name, App.Text.Get(str_tID));
        }

		public virtual void Awake()
		{
			// Turning off useGUILayout skips Unity's OnGUI layout pass for this script.
			useGUILayout = false;

			m_transform = gameObject.transform;
		}

		public virtual void OnDestroy() { }

		public static void printf( object message )
		{
			Debug.Log( message );
		}

	}
}
