// Part of the UnityEngine stand-in (no Unity counterpart): the blank placeholders that stand for prefabs and
// assets that are not on disk. On a placeholder GameObject, transform.Find makes missing children, GetComponent<T>
// of a concrete type adds T, and a game script added there gets its serialized object fields filled with blank
// children (arrays of parts with PartArrayLength blank children, other arrays and lists empty, strings ""); a part
// with a handler of the script named after it (m_Menu, OnMenuButton) is a button calling it.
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

		static readonly Dictionary<string, Type> s_Scripts = new Dictionary<string, Type>();

		/// <summary>
		/// The script a placeholder prefab named goName carries when asked for the type: the one concrete subclass
		/// of the type whose name ends with the prefab's name (the game names a prefab's script after the prefab,
		/// e.g. UIPvPTop carries cMbPrefabControllerPVPUIPvPTop), else the type itself if it can be made up, else
		/// (an abstract type) its first concrete subclass by name.
		/// </summary>
		internal static Type ScriptFor(Type type, string goName)
		{
			string name = goName == null ? "" : goName.Replace("(Clone)", "").Trim();
			string key = type.AssemblyQualifiedName + "|" + name;
			Type found;
			if (s_Scripts.TryGetValue(key, out found)) return found;
			found = null;
			if (name.Length > 0 && !IsEngineType(type))
			{
				foreach (Type t in type.Assembly.GetTypes())
				{
					if (t == type || !type.IsAssignableFrom(t) || !CanMakeUp(t)) continue;
					if (!t.Name.EndsWith(name, StringComparison.Ordinal)) continue;
					if (found != null) { found = null; break; }
					found = t;
				}
			}
			if (found == null && CanMakeUp(type)) found = type;
			if (found == null && type.IsAbstract)
			{
				// An abstract base (e.g. an in/out animation, NGUI's tweener) with no script named after the prefab:
				// its first concrete script by name.
				foreach (Type t in type.Assembly.GetTypes())
					if (type.IsAssignableFrom(t) && CanMakeUp(t) && (found == null || string.CompareOrdinal(t.Name, found.Name) < 0)) found = t;
			}
			s_Scripts[key] = found;
			return found;
		}

		/// <summary>A blank placeholder child of the parent (an asset child if the parent is one).</summary>
		internal static Transform MakeChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name, parent.m_GameObject.m_IsAsset);
			go.m_IsPlaceholder = true;
			go.m_WasActive = parent.m_GameObject.m_WasActive;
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
						{
							f.SetValue(c, FindOrMakeChild(c.transform, FieldPartName(f.Name)).m_GameObject);
							WireButton(c, (GameObject)f.GetValue(c), "On" + FieldPartName(f.Name) + "Button");
						}
						else if (ft == typeof(Transform))
							f.SetValue(c, FindOrMakeChild(c.transform, FieldPartName(f.Name)));
						else if (typeof(Component).IsAssignableFrom(ft))
						{
							// A reference to a part the object itself already carries (e.g. a list row's grid item) is
							// that part, as a prefab wires it; otherwise a blank child made up for the field.
							Component own = c.gameObject.FindComponent(ft);
							if (own != null && own != c) { f.SetValue(c, own); continue; }
							if (!CanMakeUp(ft)) continue;
							GameObject child = FindOrMakeChild(c.transform, FieldPartName(f.Name)).m_GameObject;
							f.SetValue(c, child.GetComponent(ft));
						}
						else if (ft == typeof(string))
							f.SetValue(c, "");
						else if (ft.IsArray && ft.GetArrayRank() == 1)
							f.SetValue(c, MakeArray(c, f.Name, ft.GetElementType()));
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
							f.SetValue(c, Activator.CreateInstance(ft));
						// Unity's serializer never leaves a field of a [Serializable] plain class null.
						else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
							f.SetValue(c, Activator.CreateInstance(ft, true));
					}
				}
			}
			finally
			{
				s_FillDepth--;
			}
		}

		/// <summary>
		/// A part whose script has a handler named after it (m_Menu, OnMenuButton()) is the prefab's button for it:
		/// a UIButton whose click calls the handler, as the prefab sets its onClick.
		/// </summary>
		static void WireButton(Component c, GameObject part, string handler)
		{
			if (!(c is MonoBehaviour) || c.GetType().GetMethod(handler, Type.EmptyTypes) == null) return;
			part.AddComponent<UIButton>().onClick.Add(new EventDelegate((MonoBehaviour)c, handler));
		}

		/// <summary>
		/// A serialized array of a placeholder's script. A prefab sets its arrays of parts (icons, slots, thumbs) to
		/// the parts it holds, which the script then indexes: such an array gets PartArrayLength blank children
		/// ("Name0", "Name1", ...). Arrays of other elements stay empty.
		/// </summary>
		static Array MakeArray(Component c, string fieldName, Type et)
		{
			bool parts = et == typeof(GameObject) || et == typeof(Transform) || (typeof(Component).IsAssignableFrom(et) && CanMakeUp(et));
			Array a = Array.CreateInstance(et, parts ? PartArrayLength : 0);
			for (int i = 0; i < a.Length; i++)
			{
				Transform t = FindOrMakeChild(c.transform, FieldPartName(fieldName) + i);
				if (et == typeof(GameObject)) a.SetValue(t.m_GameObject, i);
				else if (et == typeof(Transform)) a.SetValue(t, i);
				else a.SetValue(t.m_GameObject.GetComponent(et), i);
			}
			return a;
		}

		/// <summary>The length of a placeholder's serialized array of parts.</summary>
		internal const int PartArrayLength = 8;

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
