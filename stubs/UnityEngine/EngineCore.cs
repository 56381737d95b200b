// Stand-in for the game engine (UnityEngine): the engine's inner loop (not engine API): the scene's
// objects and behaviours, the lifecycle calls (Awake, OnEnable, Start, Update, LateUpdate, OnGUI,
// OnDisable, OnDestroy), messages, coroutines, Invoke, end-of-frame destroys and scene loads.
// Methods are found by name over a class and its bases (public or not) and cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineCore
	{
		/// <summary>Every scene GameObject in creation order (destroyed ones until the next Compact).</summary>
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<AsyncOperation> pendingLoadOps = new List<AsyncOperation>();

		static readonly Dictionary<string, List<GameObject>> s_ByTag = new Dictionary<string, List<GameObject>>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
		static string s_PendingScene;
		static List<MonoBehaviour> s_Deferred;		// set while the host builds a scene: Awake waits
		static bool s_Dirty;

		const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		sealed class PendingInvoke
		{
			public MonoBehaviour target;
			public string methodName;
			public float time;
			public int frame;
		}

		/// <summary>The lifecycle methods a class has (parameterless, found by name).</summary>
		internal sealed class Callbacks
		{
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy;
		}

		// --- registries ---

		internal static void RegisterObject(GameObject go)
		{
			sceneObjects.Add(go);
			TagList(go.tag).Add(go);
		}

		internal static void Retag(GameObject go, string oldTag, string newTag)
		{
			if (oldTag == newTag)
				return;
			List<GameObject> old = TagList(oldTag);
			for (int i = old.Count - 1; i >= 0; i--)	// from the end: new objects are retagged most
			{
				if (ReferenceEquals(old[i], go))
				{
					old.RemoveAt(i);
					break;
				}
			}
			TagList(newTag).Add(go);
		}

		internal static List<GameObject> ObjectsWithTag(string tag)
		{
			return TagList(tag);
		}

		static List<GameObject> TagList(string tag)
		{
			List<GameObject> list;
			if (!s_ByTag.TryGetValue(tag, out list))
			{
				list = new List<GameObject>();
				s_ByTag[tag] = list;
			}
			return list;
		}

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			mb.m_Callbacks = CallbacksOf(mb.GetType());
			s_Behaviours.Add(mb);
			s_PendingStart.Add(mb);
		}

		static void Compact()
		{
			s_Coroutines.RemoveAll(c => c.m_Done);
			if (!s_Dirty)
				return;
			s_Dirty = false;
			sceneObjects.RemoveAll(go => go.m_Destroyed);
			foreach (List<GameObject> list in s_ByTag.Values)
				list.RemoveAll(go => go.m_Destroyed);
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			s_PendingStart.RemoveAll(mb => mb.m_Destroyed);
		}

		// --- types and methods ---

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static readonly Dictionary<Type, Callbacks> s_Callbacks = new Dictionary<Type, Callbacks>();

		/// <summary>
		/// The engine-object class (a UnityEngine.Object subclass) with this full name or, failing
		/// that, this short name, from any loaded assembly that can hold one.
		/// </summary>
		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found))
				return found;
			LoadScriptAssembly();
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(CanHoldEngineObjects).ToArray();
			foreach (Assembly a in assemblies)
			{
				found = a.GetType(name);
				if (found != null && typeof(Object).IsAssignableFrom(found))
					break;
				found = null;
			}
			if (found == null)
				found = assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && typeof(Object).IsAssignableFrom(t));
			if (found != null)
				s_Types[name] = found;
			return found;
		}

		static bool s_ScriptsLoaded;

		/// <summary>The engine loads the game's scripts (assembly "Game") before it reads an asset naming them.</summary>
		static void LoadScriptAssembly()
		{
			if (s_ScriptsLoaded)
				return;
			s_ScriptsLoaded = true;
			try { Assembly.Load("Game"); }
			catch (System.IO.IOException) { }
		}

		static bool CanHoldEngineObjects(Assembly a)
		{
			Assembly stubs = typeof(Object).Assembly;
			return a == stubs || a.GetReferencedAssemblies().Any(n => n.Name == stubs.GetName().Name);
		}

		/// <summary>Instance methods of this name, public or not, most derived first (an override hides what it overrides).</summary>
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_Methods[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && seen.Add(m.GetBaseDefinition()))
						list.Add(m);
				}
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static MethodInfo Parameterless(Type type, string name)
		{
			return FindMethods(type, name).FirstOrDefault(m => m.GetParameters().Length == 0);
		}

		static Callbacks CallbacksOf(Type type)
		{
			Callbacks cb;
			if (!s_Callbacks.TryGetValue(type, out cb))
			{
				cb = new Callbacks
				{
					Awake = Parameterless(type, "Awake"),
					OnEnable = Parameterless(type, "OnEnable"),
					Start = Parameterless(type, "Start"),
					Update = Parameterless(type, "Update"),
					LateUpdate = Parameterless(type, "LateUpdate"),
					OnGUI = Parameterless(type, "OnGUI"),
					OnDisable = Parameterless(type, "OnDisable"),
					OnDestroy = Parameterless(type, "OnDestroy")
				};
				s_Callbacks[type] = cb;
			}
			return cb;
		}

		/// <summary>Calls a game method; an exception from it is logged as an error and the caller goes on.</summary>
		static object Call(object target, MethodInfo method, object[] args)
		{
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		/// <summary>Calls the parameterless method of this name if the object's class has one.</summary>
		internal static void CallCallback(object target, string name)
		{
			Call(target, Parameterless(target.GetType(), name), null);
		}

		internal static Component CreateComponent(Type type)
		{
			return (Component)Activator.CreateInstance(type, true);
		}

		// --- lifecycle ---

		/// <summary>Awake (once) and OnEnable (when enabled) for a behaviour on an active scene object.</summary>
		internal static void Awaken(MonoBehaviour mb)
		{
			if (s_Deferred != null)
			{
				s_Deferred.Add(mb);
				return;
			}
			if (mb.m_Destroyed)
				return;
			Callbacks cb = CallbacksOf(mb.GetType());
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, cb.Awake, null);
			}
			if (mb.enabled && !mb.m_Live && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_Live = true;
				Call(mb, cb.OnEnable, null);
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_Awoken || mb.m_Destroyed)
				return;
			if (mb.enabled && !mb.m_Live && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_Live = true;
				Call(mb, CallbacksOf(mb.GetType()).OnEnable, null);
			}
			else if (!mb.enabled && mb.m_Live)
			{
				mb.m_Live = false;
				Call(mb, CallbacksOf(mb.GetType()).OnDisable, null);
			}
		}

		/// <summary>After SetActive or a parent change: wakes or disables the subtree whose activeInHierarchy changed.</summary>
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset)
				return;
			bool now = go.activeInHierarchy;
			if (!wasActive && now)
				Activate(go);
			else if (wasActive && !now)
				Deactivate(go);
		}

		/// <summary>go has just become active in the hierarchy: Awake / OnEnable on it, then its active children.</summary>
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && go.activeInHierarchy)
					Awaken(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
					Activate(child.m_GameObject);
			}
		}

		/// <summary>go has just become inactive in the hierarchy: OnDisable and coroutines stopped, on it and its children.</summary>
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null)
					continue;
				mb.StopAllCoroutines();
				if (mb.m_Live)
				{
					mb.m_Live = false;
					Call(mb, CallbacksOf(mb.GetType()).OnDisable, null);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf)
					Deactivate(child.m_GameObject);
			}
		}

		/// <summary>Start, once, for every enabled behaviour on an active object that has not had it (also those made by a Start).</summary>
		static void StartPhase()
		{
			bool started = true;
			while (started)
			{
				started = false;
				List<MonoBehaviour> pending = s_PendingStart;
				s_PendingStart = new List<MonoBehaviour>();
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.m_Destroyed || mb.m_Started)
						continue;
					if (!mb.m_Live)
					{
						s_PendingStart.Add(mb);
						continue;
					}
					mb.m_Started = true;
					started = true;
					IEnumerator routine = Call(mb, CallbacksOf(mb.GetType()).Start, null) as IEnumerator;
					if (routine != null)
						StartCoroutine(mb, routine);
				}
			}
		}

		static void UpdatePhase(bool late)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				MethodInfo m = late ? mb.m_Callbacks.LateUpdate : mb.m_Callbacks.Update;
				if (m != null && mb.m_Live && mb.m_Started && !mb.m_Destroyed)
					Call(mb, m, null);
			}
		}

		/// <summary>OnGUI, once a frame after LateUpdate, on every live behaviour that has it.</summary>
		static void GUIPhase()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				MethodInfo m = mb.m_Callbacks.OnGUI;
				if (m != null && mb.m_Live && mb.m_Started && !mb.m_Destroyed)
					Call(mb, m, null);
			}
		}

		// --- messages ---

		internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (!Deliver(go, methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal static void BroadcastMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (!DeliverDown(go, methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static bool DeliverDown(GameObject go, string methodName, object value, bool hasValue)
		{
			bool received = Deliver(go, methodName, value, hasValue);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				received |= DeliverDown(child.m_GameObject, methodName, value, hasValue);
			return received;
		}

		/// <summary>Calls the method on every MonoBehaviour of go that has it; a returned IEnumerator runs as a coroutine.</summary>
		static bool Deliver(GameObject go, string methodName, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed)
					continue;
				MethodInfo m;
				object[] args;
				if (!Pick(mb, methodName, value, hasValue, out m, out args))
					continue;
				received = true;
				IEnumerator routine = Call(mb, m, args) as IEnumerator;
				if (routine != null)
					StartCoroutine(mb, routine);
			}
			return received;
		}

		/// <summary>
		/// Whether the behaviour has a method of this name, and which to call with this argument:
		/// with a value, a one-parameter method that takes it, else a parameterless one (the value
		/// is dropped); without one, a parameterless method. A method that cannot be called so is
		/// reported as the engine does (method null).
		/// </summary>
		static bool Pick(MonoBehaviour mb, string methodName, object value, bool hasValue, out MethodInfo method, out object[] args)
		{
			method = null;
			args = null;
			MethodInfo none = null, one = null, fits = null;
			foreach (MethodInfo m in FindMethods(mb.GetType(), methodName))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0 && none == null)
					none = m;
				else if (ps.Length == 1)
				{
					if (one == null)
						one = m;
					if (fits == null && hasValue && Fits(ps[0].ParameterType, value))
						fits = m;
				}
			}
			if (hasValue && (fits != null || (none == null && one != null)))
			{
				method = fits ?? one;		// one that does not fit fails in Call, as the engine reports it
				args = new object[] { value };
			}
			else if (none != null)
				method = none;
			else if (one != null)
				Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name + "\nCalling function " + methodName + " with no parameters but the function requires 1.");
			return method != null || one != null;
		}

		static bool Fits(Type parameter, object value)
		{
			if (value == null)
				return !parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null;
			return parameter.IsInstanceOfType(value);
		}

		// --- coroutines and Invoke ---

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value, bool hasValue)
		{
			if (!CanRunCoroutines(owner))
				return null;
			MethodInfo m;
			object[] args;
			Pick(owner, methodName, value, hasValue, out m, out args);
			IEnumerator routine = m == null ? null : Call(owner, m, args) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine(owner, routine);
		}

		/// <summary>Runs the routine now up to its first yield; it goes on in later frames.</summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!CanRunCoroutines(owner))
				return null;
			Coroutine c = new Coroutine(owner, routine);
			owner.m_Coroutines.Add(c);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		static bool CanRunCoroutines(MonoBehaviour owner)
		{
			if (!owner.m_GameObject.isAsset && owner.m_GameObject.activeInHierarchy)
				return true;
			Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
			return false;
		}

		/// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
		static void Advance(Coroutine c)
		{
			while (true)
			{
				bool more;
				try
				{
					more = c.m_Routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					EndCoroutine(c);
					return;
				}
				if (c.m_Done)
					return;		// it stopped itself
				if (!more)
				{
					EndCoroutine(c);
					return;
				}
				object yielded = c.m_Routine.Current;
				Coroutine child = yielded as Coroutine;
				if (child != null)
				{
					if (child.m_Done)
						continue;
					c.m_Waiting = child;
					child.m_Waiters.Add(c);
					return;
				}
				c.m_Waiting = yielded;
				c.m_ReadyFrame = Time.frameCount + 1;
				WaitForSeconds wait = yielded as WaitForSeconds;
				if (wait != null)
					c.m_ReadyTime = Time.time + wait.m_Seconds;
				return;
			}
		}

		/// <summary>Ends a coroutine (finished, stopped, failed or its object gone); those waiting for it go on now.</summary>
		internal static void EndCoroutine(Coroutine c)
		{
			if (c.m_Done)
				return;
			c.m_Done = true;
			c.m_Owner.m_Coroutines.Remove(c);
			Coroutine[] waiters = c.m_Waiters.ToArray();
			c.m_Waiters.Clear();
			foreach (Coroutine w in waiters)
			{
				if (!w.m_Done && w.m_Waiting == c)
					Advance(w);
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.m_Waiting is Coroutine || Time.frameCount < c.m_ReadyFrame)
				return false;
			if (c.m_Waiting is WaitForSeconds)
				return Time.time >= c.m_ReadyTime;
			AsyncOperation op = c.m_Waiting as AsyncOperation;
			return op == null || op.isDone;
		}

		static void CoroutinePhase()
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!c.m_Done && Ready(c))
					Advance(c);
			}
		}

		internal static void Invoke(MonoBehaviour target, string methodName, float time)
		{
			s_Invokes.Add(new PendingInvoke { target = target, methodName = methodName, time = Time.time + time, frame = Time.frameCount + 1 });
		}

		static void InvokePhase()
		{
			foreach (PendingInvoke inv in s_Invokes.ToArray())
			{
				if (!inv.target.m_Destroyed && (Time.frameCount < inv.frame || Time.time < inv.time))
					continue;
				s_Invokes.Remove(inv);
				if (inv.target.m_Destroyed)
					continue;
				MethodInfo m = Parameterless(inv.target.GetType(), inv.methodName);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.methodName + " couldn't be called.");
				else
					Call(inv.target, m, null);
			}
		}

		// --- destroying ---

		static void DestroyPhase()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.m_Destroyed)
				return;
			s_Dirty = true;
			GameObject go = o as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			if (o is Transform)
			{
				o.m_DestroyQueued = false;
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			Component c = o as Component;
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Live)
				{
					mb.m_Live = false;
					Call(mb, CallbacksOf(mb.GetType()).OnDisable, null);
				}
				DestroyComponent(c);
				if (c.m_GameObject != null)
					c.m_GameObject.m_Components.Remove(c);
				return;
			}
			if (o is ScriptableObject)
			{
				CallCallback(o, "OnDisable");
				CallCallback(o, "OnDestroy");
			}
			o.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (!go.isAsset && go.activeInHierarchy)
				Deactivate(go);
			DestroyTree(go);
			Transform t = go.m_Transform;
			if (t.m_Parent != null)
			{
				t.m_Parent.m_Children.Remove(t);
				t.m_Parent = null;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				DestroyComponent(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				DestroyTree(child.m_GameObject);
			go.m_Destroyed = true;
		}

		/// <summary>Stops its coroutines and calls OnDestroy if it was ever awake; then it equals null.</summary>
		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.StopAllCoroutines();
				if (mb.m_Awoken)
					Call(mb, CallbacksOf(mb.GetType()).OnDestroy, null);
			}
			c.m_Destroyed = true;
		}

		// --- scenes ---

		internal static void RequestLoad(string name)
		{
			s_PendingScene = name;
		}

		static void LoadPending()
		{
			if (s_PendingScene == null)
				return;
			string name = s_PendingScene;
			s_PendingScene = null;
			LoadScene(name);
		}

		/// <summary>
		/// Destroys every scene object not kept by DontDestroyOnLoad, records the scene, has the host
		/// build it, then wakes what the host made (Awake / OnEnable, in the order it was made).
		/// </summary>
		internal static void LoadScene(string name)
		{
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
				{
					s_Dirty = true;
					DestroyGameObject(go);
				}
			}
			Application.loadedLevelName = name;
			EngineHost.LoadedScenes.Add(name);
			Debug.Write("[scene] " + name);
			bool known = true;
			List<MonoBehaviour> made = new List<MonoBehaviour>();
			s_Deferred = made;
			try
			{
				if (EngineHost.SceneBuilder != null)
					known = EngineHost.SceneBuilder(name);
			}
			finally
			{
				s_Deferred = null;
			}
			foreach (MonoBehaviour mb in made)
			{
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
					Awaken(mb);
			}
			if (!known)
				Debug.LogWarning("Scene '" + name + "' opens empty: the host does not build it.");
			foreach (AsyncOperation op in pendingLoadOps)
				op.m_IsDone = true;
			pendingLoadOps.Clear();
			Compact();
		}

		// --- the frame ---

		internal static void Frame()
		{
			LoadPending();
			StartPhase();
			UpdatePhase(false);
			CoroutinePhase();
			InvokePhase();
			UpdatePhase(true);
			GUIPhase();
			DestroyPhase();
			LoadPending();
			Compact();
		}

		/// <summary>Forgets every object without callbacks (as when a process ends) and all pending work.</summary>
		internal static void Reset()
		{
			foreach (GameObject go in sceneObjects)
			{
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
				go.m_Destroyed = true;
			}
			foreach (Coroutine c in s_Coroutines)
				c.m_Done = true;
			sceneObjects.Clear();
			s_ByTag.Clear();
			s_Behaviours.Clear();
			s_PendingStart.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			pendingDestroy.Clear();
			pendingLoadOps.Clear();
			s_PendingScene = null;
			s_Dirty = false;
		}
	}
}
