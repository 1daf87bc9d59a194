// Stand-in for UnityEngine.ParticleSystem: emits nothing; keeps its settings, and Play/Stop/isPlaying/IsAlive follow
// the frame clock (a system that does not loop ends after its duration).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private Color m_StartColor = Color.white;
		private float m_Duration = 5f;
		private bool m_Loop = true;
		private bool m_PlayOnAwake = true;
		private bool m_Playing;
		private bool m_Paused;
		private float m_PlayStart;

		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public float duration { get { return m_Duration; } set { m_Duration = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		/// <summary>
		/// Always 0, since nothing is emitted; Unity's counts the live particles.
		/// </summary>
		public int particleCount { get { return 0; } }

		private bool Running
		{
			get
			{
				if (m_Playing && !m_Paused && !m_Loop && Time.time - m_PlayStart >= m_Duration) m_Playing = false;
				return m_Playing;
			}
		}

		public bool isPlaying { get { return Running && !m_Paused; } }
		public bool isPaused { get { return m_Playing && m_Paused; } }
		public bool isStopped { get { return !Running; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			if (!Running || m_Paused)
			{
				if (!m_Paused) m_PlayStart = Time.time;
				m_Playing = true;
				m_Paused = false;
			}
			if (withChildren) ForChildren(p => p.Play(false));
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_Playing = false;
			m_Paused = false;
			if (withChildren) ForChildren(p => p.Stop(false));
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			if (Running) m_Paused = true;
			if (withChildren) ForChildren(p => p.Pause(false));
		}

		public void Clear() { }
		public void Clear(bool withChildren) { }

		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren)
		{
			// True only while playing: with no particles, nothing lingers after Stop or the end of
			// the duration, unlike Unity, where the system stays alive until its last particle
			// dies.
			if (Running) return true;
			if (!withChildren) return false;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
			{
				if (p != this && p.Running) return true;
			}
			return false;
		}

		private void ForChildren(System.Action<ParticleSystem> action)
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
			{
				if (p != this) action(p);
			}
		}
	}
}
