// Stands in for UnityEngine.GameObject: a node of the scene with a Transform and components, its active state,
// tag and layer, component lookups, Find/FindWithTag and SendMessage/BroadcastMessage.
// A placeholder GameObject (from an asset that is not on disk) makes a missing component on GetComponent<T>() (the
// script named after the placeholder where T is its base, see Placeholders.ScriptFor).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every GameObject that is alive (scene objects and loaded placeholder assets).
		internal static readonly List<GameObject> s_All = new List<GameObject>();

		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;          // a loaded prefab/asset, not part of the scene: no lifecycle calls
		internal bool m_IsPlaceholder;    // made up for an asset that is not on disk
		internal bool m_WasActive;        // has been active in the scene (its prefab's scripts have woken)
		internal bool m_DontDestroyOnLoad;
		string m_Tag = "Untagged";

		/// <summary>Optional filter for the components a placeholder may make up on GetComponent (null = any concrete type).</summary>
		public static Func<Type, bool> PlaceholderComponentFilter;

		public GameObject() : this("GameObject") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asAsset)
		{
			m_Name = name ?? "";
			m_IsAsset = asAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			s_All.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return m_Transform; } }

		/// <summary>
		/// Any int is kept as the layer here, while Unity accepts only layers 0 to 31 and reports
		/// an error for others.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return m_Tag; }
			// Any string is accepted and null becomes "Untagged", while Unity throws for a tag
			// that is not defined in the project.
			set { m_Tag = value ?? "Untagged"; }
		}

		/// <summary>
		/// This is a plain string comparison, so an undefined tag just gives false, while Unity
		/// also reports an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }


		/// <summary>
		/// This always gives the active scene, while Unity gives the scene the GameObject belongs
		/// to.
		/// </summary>
		public Scene scene { get { return SceneManager.GetActiveScene(); } }

		/// <summary>True for a placeholder made up for an asset that is not on disk (and its made-up parts).</summary>
		public bool isPlaceholder { get { return m_IsPlaceholder; } }

		// ---- active state ----

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}


		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool parentActive = m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy;
			if (!value && parentActive) Lifecycle.Deactivating(this);
			m_ActiveSelf = value;
			if (value && parentActive) Lifecycle.Activated(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent: " + componentType + " is not a concrete component type");
				return null;
			}
			if (componentType == typeof(Transform)) return m_Transform;
			foreach (Type req in RequiredComponents(componentType))
				if (GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (m_IsPlaceholder) Placeholders.FillSerializedFields(c);
			Lifecycle.ComponentAdded(c);
			return c;
		}

		static IEnumerable<Type> RequiredComponents(Type t)
		{
			foreach (object a in t.GetCustomAttributes(true))
			{
				if (a.GetType().Name != "RequireComponent") continue;
				foreach (FieldInfo f in a.GetType().GetFields())
				{
					Type req = f.GetValue(a) as Type;
					if (req != null && typeof(Component).IsAssignableFrom(req)) yield return req;
				}
			}
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		/// <summary>
		/// Unity never adds a component here, but this stub does: a placeholder that lacks the type
		/// gets the script from Placeholders.ScriptFor added, so its Awake and OnEnable may run
		/// during the lookup.
		/// </summary>
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && m_IsPlaceholder)
			{
				Type script = Placeholders.ScriptFor(type, m_Name);
				if (script != null) c = AddComponent(script);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}

		/// <summary>
		/// This looks only at existing components, so a placeholder makes nothing up, unlike
		/// GetComponent in this stub (in Unity the two agree).
		/// </summary>
		public bool TryGetComponent<T>(out T component)
		{
			component = (T)(object)FindComponent(typeof(T));
			return component != null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> r = new List<Component>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
			return r.ToArray();
		}

		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			GetComponents(r);
			return r.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T) results.Add((T)(object)c);
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = FindComponent(type);
			if (c != null) return c;
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			// A placeholder holds what is asked of it (as GetComponent).
			return m_IsPlaceholder ? GetComponent(type) : null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		/// <summary>
		/// This searches every ancestor whatever its active state, while Unity's overload without
		/// includeInactive skips inactive GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				Component c = t.m_GameObject.FindComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			if (includeInactive || activeInHierarchy) CollectInChildren(type, includeInactive, r);
			if (r.Count == 0 && m_IsPlaceholder && (includeInactive || activeInHierarchy))
			{
				Component c = GetComponent(type);
				if (c != null) r.Add(c);
			}
			return r.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> r)
		{
			if (!includeInactive && !m_ActiveSelf) return;
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
			foreach (Transform child in m_Transform.m_Children)
				child.m_GameObject.CollectInChildren(type, includeInactive, r);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> r = new List<T>();
			GetComponentsInChildren(includeInactive, r);
			return r.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) results.Add((T)(object)c);
		}

		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
				foreach (Component c in t.m_GameObject.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			Component[] cs = GetComponentsInParent(typeof(T), includeInactive);
			T[] r = new T[cs.Length];
			for (int i = 0; i < cs.Length; i++) r[i] = (T)(object)cs[i];
			return r;
		}

		// ---- finding ----

		/// <summary>Finds an active scene GameObject by name, or by a path "A/B/C" (a leading '/' means a root).</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rootOnly = name.StartsWith("/");
			string path = rootOnly ? name.Substring(1) : name;
			string[] parts = path.Split('/');
			foreach (GameObject go in s_All.ToArray())
			{
				if (go.m_Destroyed || go.m_IsAsset || !go.activeInHierarchy) continue;
				if (go.m_Name != parts[parts.Length - 1]) continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = t != null && t.m_GameObject.m_Name == parts[i];
				}
				if (ok && rootOnly && t.m_Parent != null) ok = false;
				if (ok) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that is not defined just gives an empty array here, while Unity throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject go in s_All.ToArray())
				if (!go.m_Destroyed && !go.m_IsAsset && go.activeInHierarchy && go.m_Tag == tag) r.Add(go);
			return r.ToArray();
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Messages.Send(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + m_Name + ")");
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				received |= Messages.Send(t.m_GameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver! (" + m_Name + ")");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + m_Name + ")");
		}

		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool received = Messages.Send(this, methodName, parameter);
			foreach (Transform child in m_Transform.m_Children.ToArray())
				received |= child.m_GameObject.Broadcast(methodName, parameter);
			return received;
		}

		// ---- destruction ----

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			if (activeInHierarchy) Lifecycle.Deactivating(this);
			DestroyTree();
			Transform self = m_Transform;
			if (self.m_Parent != null) self.m_Parent.m_Children.RemoveAll(c => ReferenceEquals(c, self));
			self.m_Parent = null;
		}

		void DestroyTree()
		{
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.m_GameObject.DestroyTree();
			foreach (Component c in m_Components.ToArray())
			{
				if (c is Transform) continue;
				c.DestroyNow();
			}
			s_All.RemoveAll(g => ReferenceEquals(g, this));
			m_Transform.m_Destroyed = true;
			m_Destroyed = true;
		}
	}
}
