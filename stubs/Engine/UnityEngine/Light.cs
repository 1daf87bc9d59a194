// Stand-in for UnityEngine.Light: lights nothing, keeps its settings.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		private LightType m_Type = LightType.Point;
		private Color m_Color = Color.white;
		private float m_Intensity = 1f;
		private float m_Range = 10f;
		private float m_SpotAngle = 30f;
		private int m_CullingMask = -1;

		public LightType type { get { return m_Type; } set { m_Type = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
		public float range { get { return m_Range; } set { m_Range = value; } }
		public float spotAngle { get { return m_SpotAngle; } set { m_SpotAngle = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
	}
}
