// Stands in for UnityEngine.AsyncOperation: a background operation a coroutine can wait for (isDone, progress).
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool m_IsDone;
		Action<AsyncOperation> m_Completed;

		public bool isDone
		{
			get
			{
				if (!m_IsDone && CheckDone()) SetDone();
				return m_IsDone;
			}
		}

		public float progress { get { return isDone ? 1f : 0f; } }

		public int priority { get; set; }

		public bool allowSceneActivation { get; set; } = true;

		public event Action<AsyncOperation> completed
		{
			add { if (m_IsDone) value(this); else m_Completed += value; }
			remove { m_Completed -= value; }
		}

		/// <summary>Polled while not done; an operation finishing in the background overrides it.</summary>
		internal virtual bool CheckDone() { return false; }

		internal void SetDone()
		{
			if (m_IsDone) return;
			m_IsDone = true;
			Action<AsyncOperation> c = m_Completed;
			m_Completed = null;
			if (c != null) c(this);
		}
	}
}
