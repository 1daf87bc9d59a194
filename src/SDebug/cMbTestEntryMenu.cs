using UnityEngine;

namespace Samurai.SDebug
{
	/// <summary>
	/// Test entry menu, added at run time to the EntryManager object of the TestEntryMain scene.
	/// Up and down choose one of m_SceneNames and Return accepts it: nextSceneName is set first
	/// and then end becomes true. The choice is written to the log because the menu has no
	/// widgets of its own.
	/// </summary>
	public class cMbTestEntryMenu : MonoBehaviour
	{
		/// <summary>
		/// Scenes offered by the menu (names of the scene factory).
		/// </summary>
		public string[] m_SceneNames = new string[] {
			"TitleEntryPoint",
			"TitleMain",
			"TitleDataDownloadMain",
			"HomeMain",
			"FieldMain",
			"PVPMain",
			"TowerMain",
		};

		/// <summary>
		/// The menu finished; nextSceneName holds the choice.
		/// </summary>
		public bool end = false;

		/// <summary>
		/// The chosen scene.
		/// </summary>
		public string nextSceneName = string.Empty;

		private int m_Select = 0;

		void Start()
		{
			m_Select = 0;
			LogSelect();
		}

		void Update()
		{
			if( end == true || m_SceneNames.Length == 0 ) {
				return;
			}

			if( Input.GetKeyDown( KeyCode.UpArrow ) ) {
				m_Select = ( m_Select + m_SceneNames.Length - 1 ) % m_SceneNames.Length;
				LogSelect();
			}
			else if( Input.GetKeyDown( KeyCode.DownArrow ) ) {
				m_Select = ( m_Select + 1 ) % m_SceneNames.Length;
				LogSelect();
			}
			else if( Input.GetKeyDown( KeyCode.Return ) ) {
				nextSceneName = m_SceneNames[ m_Select ];
				end = true;
			}
		}

		private void LogSelect()
		{
			if( m_SceneNames.Length == 0 ) {
				return;
			}
			Debug.Log( "TestEntryMenu : " + m_SceneNames[ m_Select ] + " (" + ( m_Select + 1 ) + "/" + m_SceneNames.Length + ")" );
		}
	}
}
