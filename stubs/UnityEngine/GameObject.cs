// Stand-in for the game engine (UnityEngine): GameObject, a named node that holds components and,
// through its Transform, children; Find / FindGameObjectWithTag over active scene objects;
// SetActive, GetComponent*, AddComponent, SendMessage, BroadcastMessage. An asset GameObject
// (a loaded prefab) is outside the scene: no lifecycle, not found by Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		readonly bool m_IsAsset;
		string m_Tag = "Untagged";

		public GameObject(string name) : this(name, false)
		{
		}

		GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_IsAsset = isAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!isAsset)
				EngineCore.RegisterObject(this);
		}

		/// <summary>
		/// Creates an asset GameObject (a prefab being loaded): not in the scene, never found by Find,
		/// and its components get no Awake, OnEnable, Start or Update. Instantiate makes scene copies.
		/// </summary>
		public static GameObject CreateAsset(string name)
		{
			return new GameObject(name, true);
		}

		/// <summary>True for an asset made by CreateAsset (or a child of one).</summary>
		public bool isAsset { get { return m_IsAsset; } }

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public int layer { get; set; }

		public string tag
		{
			get { return m_Tag; }
			set
			{
				if (!m_IsAsset)
					EngineCore.Retag(this, m_Tag, value);
				m_Tag = value;
			}
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			EngineCore.ActiveChanged(this, was);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// --- components ---

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds a component (and those its [RequireComponent] names, on scene objects). On an active
		/// scene object it gets Awake and OnEnable now; on an asset, nothing runs.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			if (!m_IsAsset)
			{
				foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				{
					if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
						AddComponent(req.m_Type0);
				}
			}
			Component c = EngineCore.CreateComponent(componentType);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy && !m_IsAsset)
				EngineCore.Awaken(mb);
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !m_IsAsset)
				EngineCore.RegisterBehaviour(mb);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		/// <summary>The first component of the type on this object or an active descendant (depth first).</summary>
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> all = new List<Component>();
			CollectComponents(this, includeInactive, all);
			List<T> found = new List<T>();
			foreach (Component c in all)
			{
				if (c is T)
					found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		static void CollectComponents(GameObject go, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			found.AddRange(go.m_Components);
			foreach (Transform child in go.m_Transform.m_Children)
				CollectComponents(child.m_GameObject, includeInactive, found);
		}

		// --- messages ---

		public void SendMessage(string methodName)
		{
			EngineCore.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			EngineCore.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			EngineCore.SendMessage(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			EngineCore.SendMessage(this, methodName, value, true, options);
		}

		public void BroadcastMessage(string methodName)
		{
			EngineCore.BroadcastMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			EngineCore.BroadcastMessage(this, methodName, null, false, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			EngineCore.BroadcastMessage(this, methodName, parameter, true, options);
		}

		// --- finding scene objects ---

		/// <summary>
		/// An active scene object with this name; "a/b/c" finds c whose parent is b whose parent is a
		/// ("/a/b" requires a to be a root).
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool rooted = parts[0].Length == 0;
			foreach (GameObject go in EngineCore.sceneObjects)
			{
				if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
					continue;
				if (MatchesPath(go, parts, rooted))
					return go;
			}
			return null;
		}

		static bool MatchesPath(GameObject go, string[] parts, bool rooted)
		{
			Transform t = go.m_Transform;
			int first = rooted ? 1 : 0;
			for (int i = parts.Length - 2; i >= first; i--)
			{
				t = t.m_Parent;
				if (t == null || t.m_GameObject.name != parts[i])
					return false;
			}
			return !rooted || t.m_Parent == null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineCore.ObjectsWithTag(tag))
			{
				if (!go.m_Destroyed && go.activeInHierarchy)
					return go;
			}
			return null;
		}
	}
}
