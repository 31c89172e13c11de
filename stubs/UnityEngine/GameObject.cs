// Stand-in for the Unity engine: GameObject.
// Design rule for missing art: a placeholder GameObject (blank art: EngineHost.Placeholder, a placeholder the engine put
// in a serialized reference field, a Resources/bundle asset that is not here, and their Instantiate copies) answers
// GetComponent/GetComponentInChildren of a concrete component it lacks with a new blank one (its own references filled
// with placeholders), so the blank prefab holds what the code asks of it. Abstract types are not answered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isAsset;		// a prefab or loaded asset: not in the scene, never updated
		internal bool m_dontDestroy;
		internal bool m_placeholder;	// blank art: answers GetComponent of a component it lacks with a new blank one
		int m_layer;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			m_name = name;
			m_isAsset = Engine.s_assetScope > 0;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!m_isAsset) Engine.s_objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_isAsset || m_destroyed) return false;
				Transform p = m_transform.m_parent;
				return p == null || p.m_gameObject.activeInHierarchy;
			}
		}
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public string tag { get { return m_tag; } set { m_tag = value; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			m_activeSelf = value;
			Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = AddComponentQuiet(type);
			if (c != null) foreach (Component each in m_components.ToArray()) if (each is Behaviour) Engine.Refresh((Behaviour)each);
			return c;
		}
		// Adds the component (and the ones it requires) without sending Awake: the caller refreshes.
		internal Component AddComponentQuiet(Type type)
		{
			if (m_destroyed) return null;
			if (type == typeof(Transform)) return m_transform;
			foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type t = ((RequireComponent)a).m_Type0;
				if (!t.IsAbstract && GetComponent(t) == null) AddComponentQuiet(t);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Serializer.FillDefaults(c);
			Engine.Register(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return m_placeholder ? AddBlank(type) : null;
		}
		// The placeholder rule: a new blank component of a concrete type, its references filled with placeholders.
		Component AddBlank(Type type)
		{
			if (m_destroyed || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
			Component c = AddComponentQuiet(type);
			c.m_answered = true;
			// Its own budget; a fill this happens inside of goes on with what it had left.
			int budget = Serializer.s_placeholderBudget;
			Serializer.s_placeholderBudget = 500;
			Serializer.FillPlaceholders(c, this, EngineHost.PlaceholderDepth - 2);
			Serializer.s_placeholderBudget = budget;
			if (EngineHost.Made != null) EngineHost.Made(c);
			foreach (Component each in m_components.ToArray()) if (each is Behaviour) Engine.Refresh((Behaviour)each);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			Collect(type, l, false, false);
			return l.ToArray();
		}
		public T[] GetComponents<T>() { return ToArray<T>(GetComponents(typeof(T))); }

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : m_placeholder ? GetComponent(type) : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			Collect(type, l, true, includeInactive);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		void Collect(Type type, List<Component> l, bool children, bool includeInactive)
		{
			if (m_destroyed) return;
			if (children && !includeInactive && !activeInHierarchy && !m_isAsset) return;
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) l.Add(c);
			if (!children) return;
			foreach (Transform t in m_transform.m_children.ToArray())
				t.m_gameObject.Collect(type, l, true, includeInactive);
		}
		static T[] ToArray<T>(Component[] a)
		{
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
			return r;
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// A path with '/' is a hierarchy path from a root object; a plain name matches any active object.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.s_objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy || go.name != parts[0]) continue;
				if (parts.Length == 1) return go;
				if (go.m_transform.m_parent != null) continue;
				Transform t = go.m_transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			if (!activeInHierarchy) return;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed) found |= Engine.SendArg((MonoBehaviour)c, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform t in m_transform.m_children.ToArray())
				t.m_gameObject.BroadcastMessage(methodName, value, options);
		}
	}
}
