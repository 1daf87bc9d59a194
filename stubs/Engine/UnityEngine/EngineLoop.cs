// Part of the UnityEngine stand-in (no Unity counterpart): the player loop that example/ and tests drive.
// Frame() runs one frame: clock advance, pending Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate,
// end-of-frame coroutines, destroys and a pending scene load.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
		static bool s_InFrame;

		/// <summary>Raised at the end of each frame.</summary>
		public static event Action frameEnded;

		/// <summary>True while Frame() is running.</summary>
		public static bool inFrame { get { return s_InFrame; } }

		/// <summary>Seconds of unscaled time each frame advances the clock (the fixed step; default 1/30).</summary>
		public static float frameStep
		{
			get { return Time.s_FrameStep; }
			set { Time.s_FrameStep = value; }
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			s_InFrame = true;
			try
			{
				SceneManagement.SceneManager.ProcessPendingLoad();
				Time.Advance();
				Lifecycle.RunStarts();
				Time.s_InFixedTimeStep = true;
				Lifecycle.RunMessage("FixedUpdate");
				Coroutines.Run(Coroutines.Phase.Fixed);
				Time.s_InFixedTimeStep = false;
				Lifecycle.RunStarts();
				Input.BeginFrame();
				Lifecycle.RunMessage("Update");
				Lifecycle.RunInvokes();
				Coroutines.Run(Coroutines.Phase.Update);
				Lifecycle.RunMessage("LateUpdate");
				Coroutines.Run(Coroutines.Phase.EndOfFrame);
				Input.EndFrame();
				ProcessDestroys();
				SceneManagement.SceneManager.ProcessPendingLoad();
			}
			finally
			{
				s_InFrame = false;
			}
			Action a = frameEnded;
			if (a != null) a();
		}

		/// <summary>Runs n frames.</summary>
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		/// <summary>Runs frames until the condition holds or maxFrames have run; true if it held.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		internal static void QueueDestroy(Object obj) { s_DestroyQueue.Add(obj); }

		internal static void ScheduleDestroy(Object obj, float atTime) { s_TimedDestroys.Add(new KeyValuePair<Object, float>(obj, atTime)); }

		static void ProcessDestroys()
		{
			for (int i = s_TimedDestroys.Count - 1; i >= 0; i--)
			{
				if (s_TimedDestroys[i].Value > Time.time) continue;
				Object o = s_TimedDestroys[i].Key;
				s_TimedDestroys.RemoveAt(i);
				Object.Destroy(o);
			}
			while (s_DestroyQueue.Count > 0)
			{
				Object[] batch = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in batch)
				{
					o.m_DestroyPending = false;
					o.DestroyNow();
				}
			}
		}
	}
}
