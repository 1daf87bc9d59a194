using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// Debug record on a resource loader's object: what it loads and why it was made
	/// (shown in the hierarchy while it lives).
	/// </summary>
	[AddComponentMenu("Samurai/Resource/Resource Checker")]
	public class cMbResourceChecker : MonoBehaviour
	{
		public eResourceChecker m_Type = eResourceChecker.Loader;
		public string m_Name = string.Empty;
		public string m_Comment = string.Empty;

		private cMbResourceAsyncLoader m_Loader;

		public cMbResourceAsyncLoader Loader { get { return m_Loader; } }

		public void InitializeFromLoader(cMbResourceAsyncLoader loader, string comment)
		{
			m_Type = eResourceChecker.Loader;
			m_Loader = loader;
			m_Name = (loader != null) ? loader.DetermineName : string.Empty;
			m_Comment = comment;
		}
	}
}
