// Stand-in for the Unity engine: the player loop (what Unity's native side does each frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Animation> s_animations = new List<Animation>();
		internal static int s_assetScope;
		static List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<InvokeItem> s_invokes = new List<InvokeItem>();
		static List<DestroyItem> s_destroyQueue = new List<DestroyItem>();
		// What the queue destroys at the end of this frame (Destroy without a delay, or a delay that has run out).
		static HashSet<Object> s_dying = new HashSet<Object>();
		static List<AsyncOperation> s_loads = new List<AsyncOperation>();
		internal static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		internal static List<string> s_sceneNames = new List<string>();
		internal static string s_loadedLevelName = "";
		static bool s_inEndOfFrame;

		class InvokeItem { public MonoBehaviour owner; public string name; public float time, repeat; public bool removed; }
		class DestroyItem { public Object obj; public float time; }

		internal static void Clear()
		{
			foreach (GameObject g in s_objects.ToArray()) if (g.m_transform.m_parent == null) DestroyGameObject(g);
			s_objects.Clear(); s_behaviours.Clear(); s_animations.Clear(); s_startQueue.Clear(); s_coroutines.Clear();
			s_invokes.Clear(); s_destroyQueue.Clear(); s_dying.Clear(); s_loads.Clear(); s_scenes.Clear(); s_sceneNames.Clear();
			s_loadedLevelName = ""; s_assetScope = 0;
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour) s_behaviours.Add((MonoBehaviour)c);
			else if (c is Animation) s_animations.Add((Animation)c);
		}

		// ---- messages, found by name through reflection (private ones and those of base classes too) ----
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] FindMethods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_methods.TryGetValue(type, out byName)) s_methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
			return byName[name] = l.ToArray();
		}

		// Calls the message with no argument; a coroutine message (IEnumerator) is started as a coroutine.
		internal static bool Send(Object target, string name) { return Call(target, name, null, false); }
		internal static bool SendArg(Object target, string name, object arg) { return Call(target, name, arg, true); }

		static bool Call(Object target, string name, object arg, bool hasArg)
		{
			MethodInfo[] ms = FindMethods(target.GetType(), name);
			if (ms.Length == 0) return false;
			// As Unity: the one-parameter form takes the argument if there is one, else the method without parameters.
			MethodInfo pick = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
				if (ps.Length == 0 && pick == null) pick = m;
			}
			if (pick == null) return false;
			object r = Invoke(target, pick, pick.GetParameters().Length == 1 ? new object[] { arg } : null);
			if (r is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)r, null);
			return true;
		}

		internal static object CallByName(MonoBehaviour target, string name, object arg)
		{
			MethodInfo[] ms = FindMethods(target.GetType(), name);
			if (ms.Length == 0) { Debug.LogError("Trying to call method " + target.GetType().Name + "." + name + " which does not exist"); return null; }
			MethodInfo m = ms[0];
			foreach (MethodInfo c in ms) if (c.GetParameters().Length == (arg != null ? 1 : 0)) { m = c; break; }
			return Invoke(target, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// ---- activation: Awake on first activation, OnEnable/OnDisable as enabled and active change ----
		internal static void RefreshTree(GameObject g)
		{
			if (g.m_destroyed) return;
			foreach (Component c in g.m_components.ToArray())
				if (c is Behaviour) Refresh((Behaviour)c);
			foreach (Transform t in g.m_transform.m_children.ToArray()) RefreshTree(t.m_gameObject);
		}

		internal static void Refresh(Behaviour b)
		{
			if (b.m_destroyed || b.m_gameObject == null) return;
			GameObject g = b.m_gameObject;
			MonoBehaviour mb = b as MonoBehaviour;
			bool active = g.activeInHierarchy;
			if (active && !b.m_awoken)
			{
				b.m_awoken = true;
				if (mb != null) Send(mb, "Awake");
				if (b.m_destroyed) return;
				active = g.activeInHierarchy;
			}
			bool live = active && b.m_enabled;
			if (live && !b.m_live)
			{
				b.m_live = true;
				if (mb == null) b.OnEngineEnable();
				else
				{
					if (!b.m_started && !b.m_startQueued) { b.m_startQueued = true; s_startQueue.Add(mb); }
					Send(mb, "OnEnable");
				}
			}
			else if (!live && b.m_live)
			{
				b.m_live = false;
				if (mb != null) Send(mb, "OnDisable");
			}
			active = g.activeInHierarchy;
			if (!active && mb != null && b.m_wasActive) StopCoroutines(mb, null, null);
			b.m_wasActive = active;
		}

		// ---- destruction ----
		internal static void QueueDestroy(Object o, float t)
		{
			s_destroyQueue.Add(new DestroyItem { obj = o, time = Time.time + t });
			if (t <= 0f) s_dying.Add(o);
		}

		static void RunDestroys()
		{
			if (s_destroyQueue.Count == 0) return;
			List<DestroyItem> due = s_destroyQueue.FindAll(d => d.time <= Time.time);
			s_destroyQueue.RemoveAll(d => d.time <= Time.time);
			s_dying.Clear();
			foreach (DestroyItem d in due) DestroyNow(d.obj);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.m_destroyed) return;
			if (o is GameObject) DestroyGameObject((GameObject)o);
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component) DestroyComponent((Component)o);
			else
			{
				if (o is ScriptableObject) { Send(o, "OnDisable"); Send(o, "OnDestroy"); }
				o.m_destroyed = true;
			}
		}

		static void DestroyGameObject(GameObject g)
		{
			if (g.m_destroyed) return;
			foreach (Component c in g.m_components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			foreach (Transform t in g.m_transform.m_children.ToArray()) DestroyGameObject(t.m_gameObject);
			g.m_destroyed = true;
			g.m_transform.m_destroyed = true;
			Transform p = g.m_transform.m_parent;
			if (p != null) p.m_children.Remove(g.m_transform);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			Behaviour b = c as Behaviour;
			if (b != null && b.m_live) { b.m_live = false; if (mb != null) Send(mb, "OnDisable"); }
			if (mb != null && mb.m_awoken) Send(mb, "OnDestroy");
			if (mb != null) { StopCoroutines(mb, null, null); CancelInvoke(mb, null); }
			c.m_destroyed = true;
			c.m_gameObject.m_components.Remove(c);
		}

		static void Compact()
		{
			s_objects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_animations.RemoveAll(a => a.m_destroyed);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, name);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.m_done) return;
			object y;
			try
			{
				if (!co.m_routine.MoveNext()) { co.m_done = true; return; }
				y = co.m_routine.Current;
			}
			catch (Exception e) { Debug.LogException(e); co.m_done = true; return; }
			if (co.m_done) return;
			co.m_wait = y;
			co.m_frame = Time.frameCount + 1;
			co.m_kind = Coroutine.Kind.Frame;
			if (y is WaitForSeconds) { co.m_kind = Coroutine.Kind.Seconds; co.m_time = Time.time + ((WaitForSeconds)y).m_seconds; }
			else if (y is WaitForEndOfFrame) { co.m_kind = Coroutine.Kind.EndOfFrame; co.m_frame = s_inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; }
			else if (y is WaitForFixedUpdate) co.m_kind = Coroutine.Kind.Fixed;
			else if (y is Coroutine || y is AsyncOperation || y is WWW) co.m_kind = Coroutine.Kind.Until;
			else if (y is IEnumerator)
			{
				Coroutine child = new Coroutine(co.m_owner, (IEnumerator)y, null);
				co.m_child = child;
				co.m_wait = child;
				co.m_kind = Coroutine.Kind.Until;
				s_coroutines.Add(child);
				Step(child);
			}
		}

		static bool Ready(Coroutine co)
		{
			if (Time.frameCount < co.m_frame) return false;
			switch (co.m_kind)
			{
				case Coroutine.Kind.Frame: return true;
				case Coroutine.Kind.Seconds: return Time.time >= co.m_time;
				case Coroutine.Kind.Until:
					if (co.m_wait is Coroutine) return ((Coroutine)co.m_wait).m_done;
					if (co.m_wait is AsyncOperation) return ((AsyncOperation)co.m_wait).isDone;
					return ((WWW)co.m_wait).isDone;
				default: return false;
			}
		}

		static void RunCoroutines(Coroutine.Kind phase)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed) { Stop(co); continue; }
				bool go = phase == Coroutine.Kind.Frame ? Ready(co)
					: co.m_kind == phase && (phase != Coroutine.Kind.EndOfFrame || Time.frameCount >= co.m_frame);
				if (go) Step(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		internal static void Stop(Coroutine co)
		{
			co.m_done = true;
			if (co.m_child != null) Stop(co.m_child);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner == (object)owner && !co.m_done && ((name == null && routine == null) || (name != null && co.m_name == name) || (routine != null && co.m_routine == routine)))
					Stop(co);
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
		{
			s_invokes.Add(new InvokeItem { owner = owner, name = name, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			foreach (InvokeItem i in s_invokes) if (i.owner == (object)owner && (name == null || i.name == name)) i.removed = true;
			s_invokes.RemoveAll(i => i.removed);
		}
		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			return s_invokes.Exists(i => !i.removed && i.owner == (object)owner && (name == null || i.name == name));
		}
		static void RunInvokes()
		{
			foreach (InvokeItem i in s_invokes.ToArray())
			{
				if (i.removed) continue;
				if (i.owner.m_destroyed) { i.removed = true; continue; }
				if (Time.time < i.time) continue;
				if (i.repeat > 0f) i.time += i.repeat; else i.removed = true;
				CallByName(i.owner, i.name, null);
			}
			s_invokes.RemoveAll(i => i.removed);
		}

		// ---- scenes ----
		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_scene = name; op.m_additive = additive; op.m_frame = Time.frameCount;
			s_loads.Add(op);
			return op;
		}

		static void RunLoads()
		{
			foreach (AsyncOperation op in s_loads.ToArray())
			{
				if (Time.frameCount <= op.m_frame) continue;
				if (!op.allowSceneActivation) { op.m_progress = 0.9f; continue; }
				s_loads.Remove(op);
				LoadNow(op.m_scene, op.m_additive);
				op.m_progress = 1f;
				op.m_done = true;
			}
		}

		internal static int SceneIndex(string name)
		{
			int i = s_sceneNames.IndexOf(name);
			if (i < 0) { s_sceneNames.Add(name); i = s_sceneNames.Count - 1; }
			return i;
		}

		internal static void LoadNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject g in s_objects.ToArray())
					if (!g.m_destroyed && g.m_transform.m_parent == null && !g.m_dontDestroy) DestroyGameObject(g);
				Compact();
				s_loadedLevelName = name;
			}
			Action builder;
			if (s_scenes.TryGetValue(name, out builder))
			{
				try { builder(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			if (!additive)
			{
				// The index is the position of the name in s_sceneNames, added at the end when
				// first met, not the scene's place in the build list as in Unity.
				int index = SceneIndex(name);
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (mb.m_live) SendArg(mb, "OnLevelWasLoaded", index);
			}
			EngineHost.RaiseSceneLoaded(name);
		}

		// ---- one frame ----
		internal static void Tick(float dt)
		{
			if (dt < 0f) dt = 0f;
			Time.BeginFrame(dt);
			Input.BeginFrame();
			RunLoads();
			int steps = 0;
			// At most 10 fixed steps run per frame, and then the fixed clock jumps to the frame
			// time, dropping the steps not taken: with a fixed step of 0.02 and a frame 0.5 past
			// the fixed clock, 10 steps reach 0.2 and the other 15 are skipped. Unity bounds the
			// catch-up by its maximum allowed timestep instead.
			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.time && steps++ < 10)
			{
				Time.s_fixedTime += Time.fixedDeltaTime;
				Time.s_inFixed = true;
				ForEachLive("FixedUpdate");
				RunCoroutines(Coroutine.Kind.Fixed);
				Time.s_inFixed = false;
			}
			if (Time.s_fixedTime + Time.fixedDeltaTime <= Time.time) Time.s_fixedTime = Time.time;
			// Start runs after the fixed steps and FixedUpdate needs m_started, so a script
			// enabled since the last frame misses FixedUpdate in its first frame; Unity calls
			// Start before the first FixedUpdate.
			RunStarts();
			ForEachLive("Update");
			RunInvokes();
			RunCoroutines(Coroutine.Kind.Frame);
			foreach (Animation a in s_animations.ToArray()) if (a.m_live && !a.m_destroyed) a.Step(Time.deltaTime);
			ForEachLive("LateUpdate");
			RunDestroys();
			// No camera renders between LateUpdate and OnGUI, unlike Unity, which draws the scene
			// at this point of the frame.
			GUI.BeginFrame();
			// OnGUI runs once per frame here; Unity calls it several times a frame, once for each
			// GUI event such as layout, repaint and input.
			ForEachLive("OnGUI");
			GUI.EndFrame();
			s_inEndOfFrame = true;
			RunCoroutines(Coroutine.Kind.EndOfFrame);
			s_inEndOfFrame = false;
			RunDestroys();
			Compact();
		}

		static void RunStarts()
		{
			while (s_startQueue.Count > 0)
			{
				MonoBehaviour[] q = s_startQueue.ToArray();
				s_startQueue.Clear();
				foreach (MonoBehaviour b in q)
				{
					b.m_startQueued = false;
					if (b.m_destroyed || !b.m_live || b.m_started) continue;
					b.m_started = true;
					Send(b, "Start");
				}
			}
		}

		static void ForEachLive(string message)
		{
			foreach (DestroyItem d in s_destroyQueue) if (d.time <= Time.time) s_dying.Add(d.obj);
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_live && b.m_started && !b.m_destroyed && !Dying(b)) Send(b, message);
		}

		// As Unity: a script that Destroy was called on this frame (or on its GameObject or a parent of it) gets no more
		// Update or LateUpdate, though it is gone only at the end of the frame.
		static bool Dying(Component c)
		{
			if (s_dying.Count == 0) return false;
			if (s_dying.Contains(c)) return true;
			for (Transform t = c.m_gameObject.m_transform; t != null; t = t.m_parent) if (s_dying.Contains(t.m_gameObject)) return true;
			return false;
		}

		internal static void SendAll(string message, object arg)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_live && !b.m_destroyed) SendArg(b, message, arg);
		}
	}
}
