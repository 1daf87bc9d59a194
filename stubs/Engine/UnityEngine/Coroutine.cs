// Stands in for UnityEngine.Coroutine: a running coroutine (a stack of nested IEnumerators) owned by a MonoBehaviour.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Waiting;          // what the top routine yielded last
		internal float m_ResumeAt;          // for WaitForSeconds, in Time.time
		internal int m_LastStepFrame = -1;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			if (m_Done) return;
			m_Done = true;
			m_Stack.Clear();
			if (m_Owner != null) m_Owner.m_Coroutines.Remove(this);
		}
	}
}
