// Part of the UnityEngine stand-in (no Unity counterpart): finds and calls script methods by name, as Unity does
// for Awake/Start/Update/... and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>The most derived instance method of that name taking argCount parameters (0 or 1), any access.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			MethodInfo found;
			if (s_Cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length != argCount) continue;
					found = m;
					break;
				}
				if (found != null) break;
			}
			s_Cache[key] = found;
			return found;
		}

		/// <summary>Calls an engine message (no arguments); exceptions are logged, as Unity does.</summary>
		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return null;
			return Invoke(mb, m, null);
		}

		internal static bool Has(MonoBehaviour mb, string name) { return FindMethod(mb.GetType(), name, 0) != null; }

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		/// <summary>SendMessage to every script of the GameObject; true if some script had the method.</summary>
		internal static bool Send(GameObject go, string methodName, object value)
		{
			if (go == null || go.m_Destroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), methodName, 1);
				if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				{
					received = true;
					object r = Invoke(mb, m, new object[] { value });
					StartIfRoutine(mb, r);
					continue;
				}
				m = FindMethod(mb.GetType(), methodName, 0);
				if (m != null)
				{
					received = true;
					object r = Invoke(mb, m, null);
					StartIfRoutine(mb, r);
				}
			}
			return received;
		}

		internal static void StartIfRoutine(MonoBehaviour mb, object r)
		{
			System.Collections.IEnumerator e = r as System.Collections.IEnumerator;
			if (e != null && !mb.m_Destroyed) mb.StartCoroutine(e);
		}
	}
}
