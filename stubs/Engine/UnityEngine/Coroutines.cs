// Part of the UnityEngine stand-in (no Unity counterpart): steps the running coroutines. A coroutine runs at once
// up to its first yield; then null/numbers wait a frame, WaitForSeconds waits scaled time, WaitForEndOfFrame and
// WaitForFixedUpdate wait for those points, a nested IEnumerator runs inside, a Coroutine/AsyncOperation/
// CustomYieldInstruction is waited for (a
// coroutine waiting on another goes on in the frame the other ends).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Coroutines
	{
		internal enum Phase { Fixed, Update, EndOfFrame }

		static readonly List<Coroutine> s_Running = new List<Coroutine>();

		internal static void Start(Coroutine co)
		{
			s_Running.Add(co);
			Step(co);
		}

		/// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
		static void Step(Coroutine co)
		{
			co.m_LastStepFrame = Time.frameCount;
			co.m_Waiting = null;
			while (!co.m_Done && co.m_Stack.Count > 0)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
					co.Stop();
					break;
				}
				if (co.m_Done) break;
				if (!moved)
				{
					co.m_Stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					co.m_Stack.Push((IEnumerator)y);
					continue;
				}
				co.m_Waiting = y;
				if (y is WaitForSeconds) co.m_ResumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
			if (!co.m_Done) co.Stop();
			// As in Unity, a coroutine waiting on this one goes on in the same frame it ends.
			foreach (Coroutine waiter in s_Running.ToArray())
			{
				if (!waiter.m_Done && waiter.m_Waiting == co) Step(waiter);
			}
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			object w = co.m_Waiting;
			bool nextFrame = co.m_LastStepFrame < Time.frameCount;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed && nextFrame;
			if (phase != Phase.Update) return false;
			if (w is WaitForSeconds) return nextFrame && Time.time >= co.m_ResumeAt;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			return nextFrame;
		}

		internal static void Run(Phase phase)
		{
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner != null && (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)) { co.Stop(); continue; }
				if (Ready(co, phase)) { Step(co); if (co.m_Done) ResumeWaiters(co); }
			}
			s_Running.RemoveAll(c => c.m_Done);
		}

		/// <summary>As in Unity, a coroutine waiting for one that has just ended goes on in the same frame.</summary>
		static void ResumeWaiters(Coroutine done)
		{
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (co.m_Done || co.m_Waiting != done) continue;
				if (co.m_Owner != null && (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)) continue;
				Step(co);
				if (co.m_Done) ResumeWaiters(co);
			}
		}
	}
}
