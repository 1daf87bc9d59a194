// Part of the UnityEngine stand-in (no Unity counterpart): Object.Instantiate. A GameObject (or a component's
// GameObject) is cloned with its whole tree, its components and their serialized fields; references to objects
// inside the cloned tree are remapped to the clones. Other objects (ScriptableObjects, materials, ...) are copied
// field by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;

		internal static object NewInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		internal static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place)
		{
			if (ReferenceEquals(original, null) || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");

			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).m_GameObject;
			if (srcGo == null)
			{
				Object copy;
				// Unity copies an object that is not a GameObject or component by serializing it,
				// while this stub calls a constructor that takes the object's own type when there
				// is one, and copies fields only when there is none.
				ConstructorInfo copyCtor = original.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, new[] { original.GetType() }, null);
				if (copyCtor != null) copy = (Object)copyCtor.Invoke(new object[] { original });
				else
				{
					copy = (Object)NewInstance(original.GetType());
					CopyFields(original, copy, new Dictionary<Object, Object>());
				}
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(srcGo, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				CopyFields(p.Key, p.Value, map);
				if (p.Key is Behaviour) ((Behaviour)p.Value).m_Enabled = ((Behaviour)p.Key).m_Enabled;
			}
			root.m_Name = srcGo.m_Name + "(Clone)";

			Transform rt = root.m_Transform;
			Transform st = srcGo.m_Transform;
			rt.m_LocalPosition = st.position;
			rt.m_LocalRotation = st.rotation;
			rt.m_LocalScale = st.m_LocalScale;
			if (parent != null)
			{
				if (!worldStays)
				{
					rt.m_LocalPosition = st.m_LocalPosition;
					rt.m_LocalRotation = st.m_LocalRotation;
				}
				Vector3 wp = rt.m_LocalPosition; Quaternion wr = rt.m_LocalRotation;
				rt.m_Parent = parent;
				parent.m_Children.Add(rt);
				if (worldStays) { rt.position = wp; rt.rotation = wr; }
			}
			if (place != null) place(rt);

			bool asset = parent != null && parent.m_GameObject.m_IsAsset;
			if (!asset)
			{
				MarkScene(root);
				if (root.activeInHierarchy) Lifecycle.Activated(root);
			}
			Object result;
			map.TryGetValue(original, out result);
			return result;
		}

		static void MarkScene(GameObject go)
		{
			go.m_IsAsset = false;
			foreach (Transform c in go.m_Transform.m_Children) MarkScene(c.m_GameObject);
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.m_Name, true);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			go.m_IsPlaceholder = src.m_IsPlaceholder;
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			go.m_Transform.m_LocalPosition = src.m_Transform.m_LocalPosition;
			go.m_Transform.m_LocalRotation = src.m_Transform.m_LocalRotation;
			go.m_Transform.m_LocalScale = src.m_Transform.m_LocalScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)NewInstance(c.GetType());
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				if (child.m_Destroyed) continue;
				GameObject cc = CloneTree(child.m_GameObject, map, pairs);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return go;
		}

		/// <summary>Copies the fields Unity would serialise (for engine stand-ins: every serialisable field).</summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			CopyFields(src, dst, map, 0);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
				&& t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = Placeholders.IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsNotSerialized) continue;
					if (!engine && !Placeholders.IsSerializedField(f)) continue;
					if (f.IsInitOnly && !engine) continue;
					if (!IsSerializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsValueType || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsInterface || t.IsAbstract || t.IsPointer) return false;
			return t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
		{
			// A null list, array or serializable-class field stays null in the copy, unlike Unity,
			// whose deserialization fills such fields with empty instances.
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || t == typeof(string)) return v;
			if (depth >= MaxDepth) return null;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v;
				IList r = (IList)Activator.CreateInstance(t, l.Count);
				Type et = t.GetGenericArguments()[0];
				foreach (object e in l) r.Add(CopyValue(e, et, map, depth + 1));
				return r;
			}
			if (!IsSerializable(t)) return v;
			// The copy takes the value's runtime type, so a subclass instance stays a subclass,
			// whereas Unity's serializer rebuilds a plain serializable field as its declared type.
			object copy = NewInstance(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
