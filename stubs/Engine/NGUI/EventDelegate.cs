// Stand-in for NGUI's EventDelegate: a callback (a delegate, or a target and method name) that NGUI
// components keep in lists and run when something happens (a click, a tween's end, a value change).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of a method called by name.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		public Type expectedType = typeof(void);
		public object value;

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { value = val; }
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;

	/// <summary>Whether the delegate is removed from its list after it has run once.</summary>
	public bool oneShot = false;

	Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mCachedCallback = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mCachedCallback = null; }
	}

	public Parameter[] parameters
	{
		get { return mParameters; }
	}

	public bool isValid
	{
		get { return mCachedCallback != null || (!ReferenceEquals(mTarget, null) && mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	public bool isEnabled
	{
		get
		{
			if (mCachedCallback != null) return true;
			if (ReferenceEquals(mTarget, null) || mTarget == null) return false;
			return mTarget.enabled;
		}
	}

	public void Set(Callback call)
	{
		Clear();
		if (call == null) return;
		mCachedCallback = call;
		mTarget = call.Target as MonoBehaviour;
		mMethodName = call.Method.Name;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
	}

	public void Clear()
	{
		mTarget = null;
		mMethodName = null;
		mParameters = null;
		mCachedCallback = null;
	}

	/// <summary>Runs the callback. Returns whether something was called.</summary>
	public bool Execute()
	{
		if (mCachedCallback != null)
		{
			mCachedCallback();
			return true;
		}
		if (ReferenceEquals(mTarget, null) || mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;

		MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
		if (method == null) return false;

		ParameterInfo[] info = method.GetParameters();
		object[] args = null;
		if (info.Length > 0)
		{
			args = new object[info.Length];
			for (int i = 0; i < info.Length; ++i)
			{
				Parameter p = (mParameters != null && i < mParameters.Length) ? mParameters[i] : null;
				args[i] = p != null ? ParameterValue(p) : null;
			}
		}
		method.Invoke(mTarget, args);
		return true;
	}

	static object ParameterValue(Parameter p)
	{
		if (p.value != null) return p.value;
		if (ReferenceEquals(p.obj, null) || p.obj == null) return null;
		if (string.IsNullOrEmpty(p.field)) return p.obj;
		Type t = p.obj.GetType();
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		PropertyInfo prop = t.GetProperty(p.field, flags);
		if (prop != null) return prop.GetValue(p.obj, null);
		FieldInfo fi = t.GetField(p.field, flags);
		return fi != null ? fi.GetValue(p.obj) : null;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
				if (m.Name == name) return m;
		}
		return null;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Callback)
		{
			Callback cb = (Callback)obj;
			if (mCachedCallback != null) return mCachedCallback.Equals(cb);
			return ReferenceEquals(mTarget, cb.Target) && mMethodName == cb.Method.Name;
		}
		EventDelegate del = obj as EventDelegate;
		if (del == null) return false;
		if (mCachedCallback != null || del.mCachedCallback != null)
			return Equals(mCachedCallback, del.mCachedCallback);
		return ReferenceEquals(mTarget, del.mTarget) && mMethodName == del.mMethodName;
	}

	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public override string ToString()
	{
		if (mTarget != null) return mTarget.GetType().Name + "/" + mMethodName;
		return mMethodName ?? "[delegate]";
	}

	/// <summary>Runs every delegate of the list, dropping the one-shot ones afterwards.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A null entry is removed from the list here, while NGUI skips it and leaves it in place.
		// An exception from a delegate ends this loop and propagates. Outside the editor, NGUI
		// logs the exception and goes on to the next delegate.
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null) { list.RemoveAt(i); continue; }
			del.Execute();
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate del in list)
			if (del != null && del.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(ev)) return;
		EventDelegate copy = new EventDelegate();
		copy.mTarget = ev.mTarget;
		copy.mMethodName = ev.mMethodName;
		copy.mParameters = ev.mParameters;
		// The copy shares ev's parameter array, so setting an entry of one array shows in both;
		// NGUI gives the copy its own array.
		copy.mCachedCallback = ev.mCachedCallback;
		copy.oneShot = oneShot;
		list.Add(copy);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		}
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		}
		return false;
	}
}
