// Part of the UnityEngine stand-in (no Unity counterpart): the blank placeholders that stand for prefabs and
// assets that are not on disk. On a placeholder GameObject, transform.Find makes missing children, GetComponent<T>
// of a concrete type adds T, and a game script added there gets its serialized object fields filled with blank
// children (arrays of parts with PartArrayLength blank children, other arrays and lists empty, strings ""); a part
// with a handler of the script named after it (m_Menu, OnMenuButton; m_VSButton, OnVS) is a button calling it, and
// the prefab's own script's other handlers (OnRefind) get buttons named after them; a collider m_<X>Collider beside a
// handler On<X> is on that handler's button (the part On<X>). Numbered parts are bounded.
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
					if (!NamedAfter(t, name)) continue;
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

		/// <summary>True for the script named after the prefab (its name ends with the prefab's, "(Clone)" aside).</summary>
		static bool NamedAfter(Type script, string goName)
		{
			string name = goName == null ? "" : goName.Replace("(Clone)", "").Trim();
			return name.Length > 0 && script.Name.EndsWith(name, StringComparison.Ordinal);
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
			HashSet<string> wired = new HashSet<string>();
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
							WireButton(c, (GameObject)f.GetValue(c), wired);
						}
						else if (ft == typeof(Transform))
							f.SetValue(c, FindOrMakeChild(c.transform, FieldPartName(f.Name)));
						else if (typeof(Component).IsAssignableFrom(ft))
						{
							// A reference to a part the object itself already carries (e.g. a list row's grid item) is
							// that part, as a prefab wires it; otherwise a blank child made up for the field.
							Component own = c.gameObject.FindComponent(ft);
							if (own != null && own != c) { f.SetValue(c, own); continue; }
							// An abstract part (e.g. an in/out animation) is its first concrete kind, as GetComponent makes it.
							if (ScriptFor(ft, FieldPartName(f.Name)) == null) continue;
							GameObject child = FindOrMakeChild(c.transform, ColliderPartName(c, FieldPartName(f.Name))).m_GameObject;
							f.SetValue(c, child.GetComponent(ft));
							WireButton(c, child, wired);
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
				if (c is MonoBehaviour && NamedAfter(c.GetType(), c.gameObject.m_Name)) WireHandlers(c, wired);
			}
			finally
			{
				s_FillDepth--;
			}
		}

		/// <summary>
		/// A part whose script has a handler named after it (m_Menu, OnMenuButton(); m_VSButton, OnVS()) is the
		/// prefab's button for it: a UIButton whose click calls the handler, as the prefab sets its onClick.
		/// </summary>
		static void WireButton(Component c, GameObject part, HashSet<string> wired)
		{
			string name = part.m_Name;
			string handler = "On" + name + "Button";
			if (c.GetType().GetMethod(handler, Type.EmptyTypes) == null && name.EndsWith("Button", StringComparison.Ordinal))
				handler = "On" + name.Substring(0, name.Length - "Button".Length);
			if (!(c is MonoBehaviour) || c.GetType().GetMethod(handler, Type.EmptyTypes) == null) return;
			ButtonOf(part).onClick.Add(new EventDelegate((MonoBehaviour)c, handler));
			wired.Add(handler);
		}

		// Messages the engine and NGUI send to a script: not handlers a prefab wires to a button.
		static readonly string[] s_Messages = { "OnEnable", "OnDisable", "OnDestroy", "OnApplicationQuit", "OnGUI", "OnValidate", "OnClick", "OnDoubleClick", "OnLocalize" };

		/// <summary>
		/// The handlers a prefab wires to its buttons in the editor (NGUI's onClick) and no part above calls: each
		/// public parameterless On.../on... method that the prefab's own script declares gets a button named after it.
		/// </summary>
		static void WireHandlers(Component c, HashSet<string> wired)
		{
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (m.DeclaringType != c.GetType() || m.IsSpecialName || m.IsGenericMethodDefinition || m.ReturnType != typeof(void) || m.GetParameters().Length != 0) continue;
				if (m.Name.Length < 3 || !m.Name.StartsWith("On", StringComparison.OrdinalIgnoreCase) || !char.IsUpper(m.Name[2])) continue;
				if (Array.IndexOf(s_Messages, m.Name) >= 0 || !wired.Add(m.Name)) continue;
				ButtonOf(FindOrMakeChild(c.transform, m.Name).m_GameObject).onClick.Add(new EventDelegate((MonoBehaviour)c, m.Name));
			}
		}

		static UIButton ButtonOf(GameObject part)
		{
			return (UIButton)(part.FindComponent(typeof(UIButton)) ?? part.AddComponent(typeof(UIButton)));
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

		/// <summary>
		/// A placeholder holds numbered parts (Status00, Icon7) up to a bound, as a prefab holds a few of them, so a loop
		/// over them up to the first missing number ends. The bound is above the most the game numbers by name (the
		/// option top's Button01 to Button20).
		/// </summary>
		internal const int NumberedPartLimit = 32;

		/// <summary>True for a part name a placeholder makes up when asked (not a number at or above NumberedPartLimit).</summary>
		internal static bool HoldsPart(string name)
		{
			int digits = name.Length;
			while (digits > 0 && char.IsDigit(name[digits - 1])) digits--;
			int n;
			return !int.TryParse(name.Substring(digits), out n) || n < NumberedPartLimit;
		}

		/// <summary>
		/// The part of a collider field named after a handler of the script (m_BattleStartCollider, OnBattleStart()): the
		/// handler's button (OnBattleStart), as the prefab's collider is its button's; another part keeps its name.
		/// </summary>
		static string ColliderPartName(Component c, string name)
		{
			if (!name.EndsWith("Collider", StringComparison.Ordinal)) return name;
			string handler = "On" + name.Substring(0, name.Length - "Collider".Length);
			return c.GetType().GetMethod(handler, Type.EmptyTypes) != null ? handler : name;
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
