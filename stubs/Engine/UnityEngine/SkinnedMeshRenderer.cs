// Stand-in for UnityEngine.SkinnedMeshRenderer (a Renderer for a skinned mesh; keeps its mesh, bones and local bounds).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		private Bounds m_LocalBounds = new Bounds(Vector3.zero, Vector3.one);
		private Mesh m_SharedMesh;
		private Transform m_RootBone;
		private Transform[] m_Bones = new Transform[0];
		private bool m_UpdateWhenOffscreen;

		public Bounds localBounds { get { return m_LocalBounds; } set { m_LocalBounds = value; } }
		public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
		public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
		public Transform[] bones { get { return m_Bones; } set { m_Bones = value ?? new Transform[0]; } }
		public bool updateWhenOffscreen { get { return m_UpdateWhenOffscreen; } set { m_UpdateWhenOffscreen = value; } }
	}
}
