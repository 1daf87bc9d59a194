// Stand-in for UnityEngine.AnimationState (one clip's playback in a legacy Animation: time, speed, length, wrap).
// Time runs with the scaled frame clock while the state is enabled; a state that is not looped stops at its length.
namespace UnityEngine
{
	public class AnimationState
	{
		private readonly string m_Name;
		private readonly AnimationClip m_Clip;
		private bool m_Enabled;
		private float m_BaseTime;
		private float m_StartClock;
		private float m_Speed = 1f;
		private float m_Weight = 1f;
		private WrapMode m_WrapMode;

		internal AnimationState(string name, AnimationClip clip, WrapMode wrapMode)
		{
			m_Name = name;
			m_Clip = clip;
			m_WrapMode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
		}

		public string name { get { return m_Name; } }
		public AnimationClip clip { get { return m_Clip; } }

		/// <summary>The clip's length, or one second for a clip that is not there.</summary>
		public float length { get { return m_Clip != null ? m_Clip.length : 1f; } }

		public float weight { get { return m_Weight; } set { m_Weight = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		private bool Loops { get { return m_WrapMode == WrapMode.Loop || m_WrapMode == WrapMode.PingPong || m_WrapMode == WrapMode.ClampForever; } }

		public bool enabled
		{
			get { Check(); return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_BaseTime = time;
				m_StartClock = Time.time;
				m_Enabled = value;
			}
		}

		public float speed
		{
			get { return m_Speed; }
			set
			{
				m_BaseTime = time;
				m_StartClock = Time.time;
				m_Speed = value;
			}
		}

		public float time
		{
			get { return m_Enabled ? m_BaseTime + (Time.time - m_StartClock) * m_Speed : m_BaseTime; }
			set
			{
				m_BaseTime = value;
				m_StartClock = Time.time;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		/// <summary>Stops a state that is not looped once its time passes the length (or 0 when played backwards).</summary>
		internal void Check()
		{
			if (!m_Enabled || Loops) return;
			float t = time;
			if ((m_Speed >= 0f && t >= length) || (m_Speed < 0f && t <= 0f))
			{
				m_Enabled = false;
				m_BaseTime = 0f;
			}
		}

		internal void Start()
		{
			m_Enabled = true;
			m_StartClock = Time.time;
			if (m_Speed < 0f && m_BaseTime <= 0f) m_BaseTime = length;
		}
	}
}
