// Stand-in for UnityEngine.AnimationCurve: keys sorted by time, evaluated by cubic Hermite segments as Unity does,
// with the pre/post wrap modes (clamp, loop, ping-pong).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		private List<Keyframe> m_Keys = new List<Keyframe>();
		private WrapMode m_PreWrapMode = WrapMode.ClampForever;
		private WrapMode m_PostWrapMode = WrapMode.ClampForever;

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = value != null ? new List<Keyframe>(value) : new List<Keyframe>();
				Sort();
			}
		}

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		public int length { get { return m_Keys.Count; } }

		public WrapMode preWrapMode { get { return m_PreWrapMode; } set { m_PreWrapMode = value; } }
		public WrapMode postWrapMode { get { return m_PostWrapMode; } set { m_PostWrapMode = value; } }

		private void Sort()
		{
			// stable by time
			List<Keyframe> sorted = new List<Keyframe>(m_Keys);
			int[] order = new int[sorted.Count];
			for (int i = 0; i < order.Length; i++) order[i] = i;
			Array.Sort(order, (a, b) =>
			{
				int c = sorted[a].time.CompareTo(sorted[b].time);
				return c != 0 ? c : a.CompareTo(b);
			});
			m_Keys.Clear();
			foreach (int i in order) m_Keys.Add(sorted[i]);
		}

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		public int AddKey(Keyframe key)
		{
			for (int i = 0; i < m_Keys.Count; i++)
			{
				if (m_Keys[i].time == key.time) return -1;
			}
			m_Keys.Add(key);
			Sort();
			return m_Keys.IndexOf(key);
		}

		/// <summary>
		/// Unlike Unity, which keeps the old key's time when another key already sits at key.time,
		/// this stub always moves the key to key.time, so two keys can end up with the same time.
		/// </summary>
		public int MoveKey(int index, Keyframe key)
		{
			m_Keys.RemoveAt(index);
			m_Keys.Add(key);
			Sort();
			return m_Keys.IndexOf(key);
		}

		public void RemoveKey(int index) { m_Keys.RemoveAt(index); }

		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0) return 0f;
			if (n == 1) return m_Keys[0].value;
			float start = m_Keys[0].time;
			float end = m_Keys[n - 1].time;
			float span = end - start;
			if (time < start) time = Wrap(time, start, span, m_PreWrapMode);
			else if (time > end) time = Wrap(time, start, span, m_PostWrapMode);
			if (time <= start) return m_Keys[0].value;
			if (time >= end) return m_Keys[n - 1].value;
			for (int i = 0; i < n - 1; i++)
			{
				Keyframe k0 = m_Keys[i];
				Keyframe k1 = m_Keys[i + 1];
				if (time < k0.time || time > k1.time) continue;
				float dt = k1.time - k0.time;
				if (dt <= 0f) return k1.value;
				if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
				float s = (time - k0.time) / dt;
				float s2 = s * s, s3 = s2 * s;
				float m0 = k0.outTangent * dt;
				float m1 = k1.inTangent * dt;
				return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
			}
			return m_Keys[n - 1].value;
		}

		private static float Wrap(float time, float start, float span, WrapMode mode)
		{
			if (span <= 0f) return start;
			switch (mode)
			{
				case WrapMode.Loop:
					return start + Mathf.Repeat(time - start, span);
				case WrapMode.PingPong:
					return start + Mathf.PingPong(time - start, span);
				default:
					return time;
			}
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
		{
			return Linear(timeStart, value, timeEnd, value);
		}
	}
}
