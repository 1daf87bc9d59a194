// Stand-in for the SmartBeat crash-reporting SDK's SmartBeatBehaviour component. It keeps the user ID it is
// given; it reports nothing.
using UnityEngine;

namespace SmartBeat
{
	public class SmartBeatBehaviour : MonoBehaviour
	{
		private string m_UserId;

		public string UserId { get { return m_UserId; } }

		public void setUserID(string userId)
		{
			m_UserId = userId;
		}
	}
}
