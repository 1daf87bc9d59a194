// Stand-in for UnityEngine.Rigidbody: no physics runs; keeps the sleeping state and settings.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		private bool m_Sleeping;
		private bool m_IsKinematic;
		private bool m_UseGravity = true;
		private Vector3 m_Velocity;

		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		/// <summary>
		/// Only WakeUp ends sleep here, while Unity also wakes bodies itself.
		/// </summary>
		public void Sleep() { m_Sleeping = true; }
		public void WakeUp() { m_Sleeping = false; }
		public bool IsSleeping() { return m_Sleeping; }
	}
}
