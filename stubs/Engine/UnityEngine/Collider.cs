// Stand-in for UnityEngine.Collider: no physics runs; keeps enabled, trigger and material settings.
namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_Enabled = true;
		private bool m_IsTrigger;
		private PhysicMaterial m_SharedMaterial;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public PhysicMaterial sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; } }
	}
}
