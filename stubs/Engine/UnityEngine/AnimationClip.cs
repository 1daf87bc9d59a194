// Stand-in for UnityEngine.AnimationClip: a clip with a length (one second unless set up otherwise); no curves play.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		private float m_Length = 1f;
		private float m_FrameRate = 30f;
		private WrapMode m_WrapMode = WrapMode.Default;
		private bool m_Legacy;

		public AnimationClip() { }

		public float length { get { return m_Length; } }
		public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public bool legacy { get { return m_Legacy; } set { m_Legacy = value; } }
		public bool isLooping { get { return m_WrapMode == WrapMode.Loop || m_WrapMode == WrapMode.PingPong; } }
	}
}
