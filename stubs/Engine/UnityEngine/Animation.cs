// Stand-in for UnityEngine.Animation (legacy clip player): keeps its clips and their states; Play runs a state on
// the frame clock and it stops after the clip's length (one second for a clip that is not there), so waits on
// isPlaying finish. Nothing is animated.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		private AnimationClip m_Animation;
		private AnimationClip[] m_Animations = new AnimationClip[0];
		private WrapMode m_WrapMode = WrapMode.Default;
		private bool m_PlayAutomatically = true;
		private List<AnimationState> m_States;

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

		private List<AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new List<AnimationState>();
					if (m_Animation != null) m_States.Add(new AnimationState(m_Animation.name, m_Animation, m_WrapMode));
					foreach (AnimationClip c in m_Animations)
					{
						if (c != null && Find(c.name) == null) m_States.Add(new AnimationState(c.name, c, m_WrapMode));
					}
				}
				return m_States;
			}
		}

		private AnimationState Find(string name)
		{
			foreach (AnimationState s in States) if (s.name == name) return s;
			return null;
		}

		/// <summary>The state of the named clip; a name that is not there gets a one-second state.</summary>
		private AnimationState StateOf(string name)
		{
			List<AnimationState> states = States;
			AnimationState s = Find(name);
			if (s == null)
			{
				s = new AnimationState(name, null, m_WrapMode);
				states.Add(s);
			}
			return s;
		}

		private string DefaultName { get { return m_Animation != null ? m_Animation.name : ""; } }

		public AnimationState this[string name] { get { return Find(name); } }

		public int GetClipCount() { return States.Count; }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			RemoveClip(newName);
			States.Add(new AnimationState(newName, clip, m_WrapMode));
		}

		public void RemoveClip(string clipName)
		{
			AnimationState s = Find(clipName);
			if (s != null) States.Remove(s);
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States) if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		public bool Play() { return Play(DefaultName); }

		/// <summary>Stops the other states and plays the named one from its current time.</summary>
		public bool Play(string animation)
		{
			AnimationState target = StateOf(animation);
			foreach (AnimationState s in States)
			{
				if (s != target) { s.enabled = false; s.time = 0f; }
			}
			if (!target.enabled) target.Start();
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States) { s.enabled = false; s.time = 0f; }
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null) { s.enabled = false; s.time = 0f; }
		}

		public void Rewind()
		{
			foreach (AnimationState s in States) s.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = Find(name);
			if (s != null) s.time = 0f;
		}

		public IEnumerator GetEnumerator() { return States.GetEnumerator(); }
	}
}
