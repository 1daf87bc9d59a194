// Stands in for UnityEngine.ScriptableObject: a data asset object; CreateInstance calls its Awake and OnEnable.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Cloner.NewInstance(type);
			so.name = "";
			Call(so, "Awake");
			Call(so, "OnEnable");
			return so;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type t in a.GetTypes())
					if ((t.Name == className || t.FullName == className) && typeof(ScriptableObject).IsAssignableFrom(t))
						return CreateInstance(t);
			}
			Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
			return null;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		static void Call(ScriptableObject so, string name)
		{
			for (Type t = so.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				System.Reflection.MethodInfo m = t.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
					| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				Messages.Invoke(so, m, null);
				return;
			}
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			Call(this, "OnDisable");
			Call(this, "OnDestroy");
			base.DestroyNow();
		}
	}
}
