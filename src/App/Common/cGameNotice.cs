/*
 * Queues notices and shows them later in two groups. Add queues a title and text, and Check
 * reports whether any are waiting. Execute runs as a coroutine after SetUI has supplied the UI. It
 * first enters every mission notice into the UI and starts them together once. It then shows each
 * other notice as a dialog, waiting for it to close, and finally clears the queue.
 */
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common
{
	//-----------------------------------------------------------------------
	// 表示
	//-----------------------------------------------------------------------
	public class cGameNotice
	{
		private struct sData {
			public string Title;
			public string Text;
			public bool Mission;

			public sData( string title, string text, bool mission )
			{
				Title = title;
				Text = text;
				Mission = mission;
			}
		};

		private ArrayList m_List;
		Samurai.App.Generic.cSceneControllerGenericMain m_GenericUI;

		public cGameNotice() {
			m_List = new ArrayList();
		}

		public void SetUI(Samurai.App.Generic.cSceneControllerGenericMain GenericUI)
		{
			m_GenericUI = GenericUI;
		}

		public bool Check()
		{
			return( m_List.Count > 0 );
		}

		//-----------------------------------------------------------------------
		//通知
		//-----------------------------------------------------------------------
		public IEnumerator Execute()
		{
			int missions = 0;
			foreach(sData e in m_List) {
				if( e.Mission ) {
					m_GenericUI.EntryMissionClear(e.Text);
					++missions;
				}
			}
			if( missions > 0 ) {
				m_GenericUI.KickMissionClear();
			}
			// Iterating a copy means Add can run while a dialog is waited on without breaking the
			// loop. Notices added during that wait are removed by the Clear below without being
			// shown.
			foreach(sData e in m_List.ToArray()) {
				if( !e.Mission ) {
					m_GenericUI.ShowCommonDialog( e.Title, e.Text, 3 );
					while (m_GenericUI.IsShowDialog)
					{
						yield return null;
					}
				}
			}
			m_List.Clear();
		}

		public void Add( string title, string text, bool mission = false )
		{
			m_List.Add( new sData( title, text, mission ) );
		}
	}
}
