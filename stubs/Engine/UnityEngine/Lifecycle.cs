// Part of the UnityEngine stand-in (no Unity counterpart): the script lifecycle - Awake when a script comes alive
// in an active GameObject, OnEnable/OnDisable as it is enabled or its GameObject (de)activated, Start before its
// first Update, OnDestroy - and the list of live scripts that EngineLoop updates each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal sealed class InvokeEntry
		{
			internal string methodName;
			internal float due;
			internal float repeatRate;
		}

		// Scene scripts in the order they came alive.
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> s_Invokers = new List<MonoBehaviour>();

		static bool InScene(Component c) { return c.m_GameObject != null && !c.m_GameObject.m_IsAsset && !c.m_Destroyed; }

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !InScene(mb)) return;
			// A script a placeholder makes up was part of its prefab: it woke when the prefab was first active.
			if (mb.m_GameObject.activeInHierarchy || mb.m_GameObject.m_IsPlaceholder && mb.m_GameObject.m_WasActive) Wake(mb);
		}

		/// <summary>Awake (once) and OnEnable (when enabled) for a script whose GameObject is active in the scene.</summary>
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				if (!s_Behaviours.Contains(mb)) s_Behaviours.Add(mb);
				Messages.Call(mb, "Awake");
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			}
			if (mb.m_Enabled && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Messages.Call(mb, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		/// <summary>The GameObject has become active in the hierarchy: wake its scripts and those of its active children.</summary>
		internal static void Activated(GameObject go)
		{
			if (go.m_IsAsset || go.m_Destroyed || !go.activeInHierarchy) return;
			go.m_WasActive = true;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed && go.activeInHierarchy) Wake(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf) Activated(child.m_GameObject);
		}

		/// <summary>The GameObject is about to become inactive in the hierarchy: OnDisable and stop coroutines.</summary>
		internal static void Deactivating(GameObject go)
		{
			if (go.m_IsAsset || go.m_Destroyed || !go.m_ActiveSelf) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				Sleep(mb);
				mb.StopAllCoroutines();
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				Deactivating(child.m_GameObject);
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !InScene(mb) || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled) Wake(mb);
			else Sleep(mb);
		}

		internal static void OnComponentDestroyed(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			Sleep(mb);
			mb.StopAllCoroutines();
			mb.m_Invokes.Clear();
			if (mb.m_Awoken)
			{
				mb.m_Awoken = false;
				Messages.Call(mb, "OnDestroy");
			}
			s_Behaviours.Remove(mb);
			s_Invokers.Remove(mb);
		}

		/// <summary>An asset GameObject put under a scene object becomes part of the scene.</summary>
		internal static void MoveIntoScene(GameObject go)
		{
			MarkScene(go);
			Activated(go);
		}

		static void MarkScene(GameObject go)
		{
			go.m_IsAsset = false;
			foreach (Transform child in go.m_Transform.m_Children) MarkScene(child.m_GameObject);
		}

		internal static int RootIndex(Transform t)
		{
			int i = 0;
			foreach (GameObject go in GameObject.s_All)
			{
				if (go.m_Transform.m_Parent != null || go.m_IsAsset) continue;
				if (go.m_Transform == t) return i;
				i++;
			}
			return -1;
		}

		internal static void RegisterInvoker(MonoBehaviour mb)
		{
			if (!s_Invokers.Contains(mb)) s_Invokers.Add(mb);
		}

		// ---- per-frame passes, called by EngineLoop ----

		internal static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
				mb.m_Started = true;
				object r = Messages.Call(mb, "Start");
				Messages.StartIfRoutine(mb, r);
			}
		}

		internal static void RunMessage(string name)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
				Messages.Call(mb, name);
			}
		}

		internal static void RunInvokes()
		{
			foreach (MonoBehaviour mb in s_Invokers.ToArray())
			{
				if (mb.m_Destroyed) { s_Invokers.Remove(mb); continue; }
				if (!mb.m_GameObject.activeInHierarchy) continue;
				foreach (InvokeEntry e in mb.m_Invokes.ToArray())
				{
					if (Time.time < e.due || !mb.m_Invokes.Contains(e)) continue;
					if (e.repeatRate > 0f) e.due += e.repeatRate;
					else mb.m_Invokes.Remove(e);
					System.Reflection.MethodInfo m = Messages.FindMethod(mb.GetType(), e.methodName, 0);
					if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + e.methodName + " couldn't be called."); continue; }
					Messages.Invoke(mb, m, null);
					if (mb.m_Destroyed) break;
				}
				if (mb.m_Invokes.Count == 0) s_Invokers.Remove(mb);
			}
		}
	}
}
