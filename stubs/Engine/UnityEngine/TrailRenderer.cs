// Stand-in for UnityEngine.TrailRenderer (a Renderer that draws a trail; nothing is drawn, settings are kept).
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
		private float m_Time = 5f;

		public float time { get { return m_Time; } set { m_Time = value; } }

		public void Clear() { }
	}
}
