using UnityEngine;

namespace Samurai.Network
{
	/// <summary>
	/// The in-app web view (cNetworkManager.OpenWebView/CloseWebView): url, margins, tool bar and
	/// back button settings, shown and hidden. There is no browser here, so Show only records the
	/// page that would be open (IsShowing, url) and logs it.
	/// </summary>
	public class cMbUniWebViewHelper : MonoBehaviour
	{
		public int aTop = 0;
		public int aLeft = 0;
		public int aBottom = 0;
		public int aRight = 0;

		public string url = string.Empty;
		public bool toolBarShow = true;
		public bool backButtonEnable = true;

		private bool m_Showing = false;

		public bool IsShowing
		{
			get { return m_Showing; }
		}

		public void Show()
		{
			m_Showing = true;
			Debug.Log("WebView open : " + url);
		}

		public void Hide()
		{
			m_Showing = false;
		}
	}
}
