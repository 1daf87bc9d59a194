// Stand-in for UnityEngine.BoxCollider (a box-shaped Collider; keeps its centre and size).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		private Vector3 m_Center = Vector3.zero;
		private Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Bounds WorldBounds() { return LocalBoxToWorld(m_Center, m_Size); }
	}
}
