// Part of the UnityEngine stand-in (no Unity counterpart): the blank placeholders that stand for prefabs and
// assets that are not on disk. On a placeholder GameObject, transform.Find makes missing children, GetComponent<T>
// of a concrete type adds T, and a game script added there gets its serialized object fields filled with blank
// children (arrays and lists empty, strings "", as Unity's deserialisation leaves them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const int MaxFillDepth = 4;
		static int s_FillDepth;

		/// <summary>A blank placeholder GameObject named after the last part of the asset path.</summary>
		internal static GameObject MakeGameObject(string path, bool asAsset)
		{
			GameObject go = new GameObject(AssetName(path), asAsset);
			go.m_IsPlaceholder = true;
			return go;
		}

		internal static string AssetName(string path)
		{
			if (path == null) return "";
			string n = path.Replace('\\', '/');
			int slash = n.LastIndexOf('/');
			if (slash >= 0) n = n.Substring(slash + 1);
			int dot = n.LastIndexOf('.');
			if (dot > 0) n = n.Substring(0, dot);
			return n;
		}

		internal static bool CanMakeUp(Type t)
		{
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			if (t == typeof(Transform) || t.ContainsGenericParameters) return false;
			Func<Type, bool> filter = GameObject.PlaceholderComponentFilter;
			return filter == null || filter(t);
		}

		static readonly System.Collections.Generic.Dictionary<Type, Type> s_Concrete = new System.Collections.Generic.Dictionary<Type, Type>();

		/// <summary>The one concrete class deriving from the abstract type in its assembly, or null (none or several).</summary>
		internal static Type OnlyConcrete(Type t)
		{
			lock (s_Concrete)
			{
				Type found;
				if (s_Concrete.TryGetValue(t, out found)) return found;
				Type[] types;
				try { types = t.Assembly.GetTypes(); }
				catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type x in types)
				{
					if (x == null || x.IsAbstract || x.IsInterface || !t.IsAssignableFrom(x)) continue;
					if (found != null) { found = null; break; }
					found = x;
				}
				s_Concrete[t] = found;
				return found;
			}
		}

		/// <summary>A blank placeholder child of the parent (an asset child if the parent is one).</summary>
		internal static Transform MakeChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name, parent.m_GameObject.m_IsAsset);
			go.m_IsPlaceholder = true;
			go.layer = parent.m_GameObject.layer;
			go.m_Transform.m_Parent = parent;
			parent.m_Children.Add(go.m_Transform);
			return go.m_Transform;
		}

		static Transform FindOrMakeChild(Transform parent, string name)
		{
			foreach (Transform c in parent.m_Children)
				if (!c.m_Destroyed && c.m_GameObject.m_Name == name) return c;
			return MakeChild(parent, name);
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (f.IsPublic) return true;
			foreach (object a in f.GetCustomAttributes(true))
			{
				string n = a.GetType().Name;
				if (n == "SerializeField" || n == "SerializeFieldAttribute") return true;
			}
			return false;
		}

		internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		/// <summary>Fills the null serialized fields of a game script added to a placeholder.</summary>
		internal static void FillSerializedFields(Component c)
		{
			if (IsEngineType(c.GetType()) || s_FillDepth >= MaxFillDepth) return;
			s_FillDepth++;
			try
			{
				for (Type t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!IsSerializedField(f) || f.GetValue(c) != null) continue;
						Type ft = f.FieldType;
						if (ft == typeof(GameObject))
							f.SetValue(c, FindOrMakeChild(c.transform, FieldPartName(f.Name)).m_GameObject);
						else if (ft == typeof(Transform))
							f.SetValue(c, FindOrMakeChild(c.transform, FieldPartName(f.Name)));
						else if (typeof(Component).IsAssignableFrom(ft))
						{
							if (!CanMakeUp(ft)) continue;
							GameObject child = FindOrMakeChild(c.transform, FieldPartName(f.Name)).m_GameObject;
							f.SetValue(c, child.GetComponent(ft));
						}
						else if (ft == typeof(string))
							f.SetValue(c, "");
						else if (ft.IsArray && ft.GetArrayRank() == 1)
							f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
							f.SetValue(c, Activator.CreateInstance(ft));
					}
				}
			}
			finally
			{
				s_FillDepth--;
			}
		}

		static string FieldPartName(string fieldName)
		{
			return fieldName.StartsWith("m_") && fieldName.Length > 2 ? fieldName.Substring(2) : fieldName;
		}

		/// <summary>A placeholder asset of the requested type: a GameObject, a component on one, or a blank instance.</summary>
		internal static Object MakeAsset(string path, Type type)
		{
			if (type == null || type == typeof(Object) || type == typeof(GameObject))
				return MakeGameObject(path, true);
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (!CanMakeUp(type)) return null;
				GameObject go = MakeGameObject(path, true);
				return go.AddComponent(type);
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
			Object o = typeof(ScriptableObject).IsAssignableFrom(type)
				? ScriptableObject.CreateInstance(type)
				: (Object)Cloner.NewInstance(type);
			o.name = AssetName(path);
			return o;
		}
	}
}
