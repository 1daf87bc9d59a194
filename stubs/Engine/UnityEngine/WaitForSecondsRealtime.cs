// Stands in for UnityEngine.WaitForSecondsRealtime: a coroutine wait of unscaled time.
namespace UnityEngine
{
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_WaitUntil = -1f;

		public WaitForSecondsRealtime(float time) { waitTime = time; }

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (m_WaitUntil < 0f) m_WaitUntil = Time.unscaledTime + waitTime;
				if (Time.unscaledTime < m_WaitUntil) return true;
				m_WaitUntil = -1f;
				return false;
			}
		}
	}
}
