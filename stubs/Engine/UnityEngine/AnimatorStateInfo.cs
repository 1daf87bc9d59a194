// Stand-in for UnityEngine.AnimatorStateInfo (what an Animator layer is playing: state hashes, normalised time).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private int m_FullPath;
		private int m_ShortName;
		private float m_NormalizedTime;
		private float m_Length;
		private float m_Speed;
		private bool m_Loop;
		private string m_ShortNameText;
		private string m_FullPathText;

		internal AnimatorStateInfo(string layerName, string stateName, float normalizedTime, float length, float speed, bool loop)
		{
			m_ShortNameText = stateName ?? "";
			m_FullPathText = layerName + "." + m_ShortNameText;
			m_ShortName = Animator.StringToHash(m_ShortNameText);
			m_FullPath = Animator.StringToHash(m_FullPathText);
			m_NormalizedTime = normalizedTime;
			m_Length = length;
			m_Speed = speed;
			m_Loop = loop;
		}

		/// <summary>True for the state's short name ("Idle") or its full path ("Base Layer.Idle").</summary>
		public bool IsName(string name)
		{
			if (name == null || m_ShortNameText == null) return false;
			return name == m_ShortNameText || name == m_FullPathText || name.EndsWith("." + m_ShortNameText);
		}

		/// <summary>
		/// Always false here, and tagHash is always 0, since states carry no tag in this stub;
		/// Unity matches the state's tag.
		/// </summary>
		public bool IsTag(string tag) { return false; }

		public int fullPathHash { get { return m_FullPath; } }
		public int shortNameHash { get { return m_ShortName; } }
		public int nameHash { get { return m_FullPath; } }
		public int tagHash { get { return 0; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public float speed { get { return m_Speed; } }
		/// <summary>
		/// Fixed at 1 in this stub; Unity reports the value of the state's speed multiplier
		/// parameter.
		/// </summary>
		public float speedMultiplier { get { return 1f; } }
		public bool loop { get { return m_Loop; } }
	}
}
