using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// A text file fetched from the web (terms, help, notices).
	/// </summary>
	public class cWebText : aWebContent
	{
		private string m_Text = string.Empty;

		public cWebText(MonoBehaviour host) : base(host)
		{
		}

		public string text
		{
			get { return m_Text; }
		}

		protected override bool OnLoaded(WWW www)
		{
			m_Text = www.text;
			return true;
		}
	}
}
