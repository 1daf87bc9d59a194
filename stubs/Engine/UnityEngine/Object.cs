// Stands in for UnityEngine.Object: the base of every engine object (names, Instantiate as a deep clone,
// Destroy at the end of the frame, DontDestroyOnLoad, FindObjectOfType and Unity's rule that a destroyed
// object compares equal to null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId = 1;
		// Every live Object that is not a GameObject or Component (ScriptableObjects, materials, ...), for FindObjectsOfType.
		internal static readonly List<WeakReference<Object>> s_Assets = new List<WeakReference<Object>>();

		internal bool m_Destroyed;
		internal bool m_DestroyPending;
		internal string m_Name = "";
		readonly int m_InstanceId;

		public Object()
		{
			m_InstanceId = s_NextId++;
			if (!(this is GameObject) && !(this is Component))
				s_Assets.Add(new WeakReference<Object>(this));
		}

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName() { return m_Name; }
		internal virtual void SetObjectName(string value) { m_Name = value ?? ""; }

		public int GetInstanceID() { return m_InstanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override int GetHashCode() { return m_InstanceId; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null) return false;
			return CompareBaseObjects(this, o);
		}

		static bool IsNullOrDestroyed(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool an = IsNullOrDestroyed(a), bn = IsNullOrDestroyed(b);
			if (an && bn) return true;
			if (an || bn) return false;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !IsNullOrDestroyed(exists); }

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false, null);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Cloner.Clone(original, parent, instantiateInWorldSpace, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, false, t => { t.position = position; t.rotation = rotation; });
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Clone(original, parent, false, t => { t.position = position; t.rotation = rotation; });
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		// ---- Destroy ----

		/// <summary>Destroys the object at the end of the current frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNullOrDestroyed(obj)) return;
			if (t > 0f) { EngineLoop.ScheduleDestroy(obj, Time.time + t); return; }
			Destroy(obj);
		}

		public static void Destroy(Object obj)
		{
			if (IsNullOrDestroyed(obj) || obj.m_DestroyPending) return;
			obj.m_DestroyPending = true;
			EngineLoop.QueueDestroy(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNullOrDestroyed(obj)) return;
			// allowDestroyingAssets is ignored here, so assets are destroyed too; Unity refuses to
			// destroy an asset unless it is true.
			obj.DestroyNow();
		}

		/// <summary>Does the actual destruction: callbacks, unlinking, and the object then equals null.</summary>
		internal virtual void DestroyNow()
		{
			if (m_Destroyed) return;
			m_Destroyed = true;
		}

		internal bool IsAlive { get { return !m_Destroyed; } }

		// ---- DontDestroyOnLoad ----

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNullOrDestroyed(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			// A child is handled through its root, which gets marked; Unity applies
			// DontDestroyOnLoad only to root GameObjects and just warns when given a child.
			Transform root = go.transform.root;
			root.gameObject.m_DontDestroyOnLoad = true;
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type) { return FindObjects(type, false); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}

		/// <summary>Live objects of the type; active scene objects only unless includeInactiveAndAssets.</summary>
		internal static Object[] FindObjects(Type type, bool includeInactiveAndAssets)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in GameObject.s_All.ToArray())
			{
				if (go.m_Destroyed) continue;
				if (!includeInactiveAndAssets && (go.m_IsAsset || !go.activeInHierarchy)) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) { result.Add(go); continue; }
				foreach (Component c in go.m_Components)
				{
					if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
					result.Add(c);
				}
			}
			if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
			{
				s_Assets.RemoveAll(w => { Object o; return !w.TryGetTarget(out o) || o.m_Destroyed; });
				foreach (WeakReference<Object> w in s_Assets)
				{
					Object o;
					if (w.TryGetTarget(out o) && type.IsInstanceOfType(o)) result.Add(o);
				}
			}
			return result.ToArray();
		}
	}
}
