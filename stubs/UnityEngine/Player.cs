// Stand-in for the Unity engine (UnityEngine.dll): the player loop that Unity runs for a game.
// Written for building and running the game here without Unity. The host builds each scene
// through a builder registered here and calls Step() once a frame; a frame lasts 1/30 s of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>
		/// Each Step moves game time on by exactly this amount, times timeScale, whatever real time
		/// passes. In Unity, a frame's length follows the real time that frame took.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
		static readonly Queue<Action> hostActions = new Queue<Action>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int suspended, order;
		static string pendingLevel;
		static GameObject mouseTarget;

		/// <summary>Errors the game's code threw; Unity logs them and goes on, so does this loop.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static int FrameCount { get; private set; }
		public static float Time { get; private set; }
		public static float LevelStartTime { get; private set; }
		public static string LoadedLevel { get; private set; } = "";

		/// <summary>Forgets every object, scene and timer: a new start of the player.</summary>
		public static void Reset()
		{
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear(); toAwake.Clear();
			hostActions.Clear(); scenes.Clear(); Errors.Clear();
			suspended = 0; pendingLevel = null; mouseTarget = null; FrameCount = 0; Time = 0; LevelStartTime = 0; LoadedLevel = "";
			UnityEngine.Time.timeScale = 1f;
			Input.Reset(); GUI.Reset(); Screen.Reset(); Application.Reset();
		}

		public static void AddScene(string name, Action build) { scenes[name] = build; }
		public static IEnumerable<GameObject> Objects() { return objects.Where(o => !o.destroyed && !o.isTemplate).ToList(); }
		/// <summary>Runs an action of the host's (a touch on a button) at the start of the next frame.</summary>
		public static void Post(Action a) { hostActions.Enqueue(a); }
		internal static int NextOrder() { return ++order; }

		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>Marks a game object as a prefab: an inactive template, not part of the scene.</summary>
		public static GameObject Template(GameObject go) { go.activeSelfFlag = false; go.isTemplate = true; return go; }

		public static void LoadLevel(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			pendingLevel = name;
		}

		/// <summary>Builds a scene at once (the first scene of a start).</summary>
		public static void Boot(string name) { pendingLevel = name; Load(); }

		static void Load()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in objects.ToList())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			objects.RemoveAll(o => o.destroyed);
			LoadedLevel = scenes.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
			LevelStartTime = Time;
			suspended++;
			try { scenes[name](); }
			finally { suspended--; }
			AwakePending();
		}

		public static void Step()
		{
			if (pendingLevel != null) Load();
			FrameCount++;
			Time += FrameTime * UnityEngine.Time.timeScale;
			Input.BeginFrame();
			while (hostActions.Count > 0) Safe(hostActions.Dequeue());
			MouseEvents();
			foreach (MonoBehaviour b in Live())
				if (!b.started && b.awoken) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Send(b, "Update");
			foreach (Coroutine c in coroutines.ToList())
			{
				// A coroutine whose owner is disabled is skipped here and resumes once the owner
				// is enabled again. In Unity, disabling a component leaves its coroutines running;
				// only deactivating or destroying its game object stops them.
				if (c.done || !Runs(c.owner)) continue;
				if (c.waitFor != null && !c.waitFor.done) continue;
				if (c.waitFrame > FrameCount || c.waitUntil > Time) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
			foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Send(b, "LateUpdate");
			GUI.BeginPass();
			// Here OnGUI is sent once per frame. Unity calls it several times a frame, once for
			// each GUI event such as layout, repaint and input.
			foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Send(b, "OnGUI");
			GUI.EndPass();
			foreach (var d in toDestroy.ToList())
				if (d.Value <= Time) { toDestroy.Remove(d); DestroyNow(d.Key); }
			objects.RemoveAll(o => o.destroyed);
			Input.EndFrame();
		}

		/// <summary>Runs frames for that much game time.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Step();
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Live()) Send(b, "OnApplicationPause", paused);
		}

		static List<MonoBehaviour> Live()
		{
			behaviours.RemoveAll(b => b.destroyed);
			return behaviours.Where(Runs).OrderBy(b => b.order).ToList();
		}
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabledFlag && b.go != null && !b.go.destroyed && b.go.activeInHierarchy; }

		static void MouseEvents()
		{
			if (Input.GetMouseButtonDown(0))
			{
				mouseTarget = null;
				Camera cam = Camera.main;
				RaycastHit hit;
				if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
				{
					mouseTarget = hit.collider.go;
					SendTo(mouseTarget, "OnMouseDown");
				}
			}
			else if (Input.GetMouseButton(0) && mouseTarget)
				SendTo(mouseTarget, "OnMouseDrag");
			if (Input.GetMouseButtonUp(0) && mouseTarget)
			{
				GameObject t = mouseTarget;
				mouseTarget = null;
				SendTo(t, "OnMouseUp");
				RaycastHit hit;
				Camera cam = Camera.main;
				if (t && cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.go == t)
					SendTo(t, "OnMouseUpAsButton");
			}
		}
		static void SendTo(GameObject go, string message)
		{
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>().ToList()) if (Runs(b)) Send(b, message);
		}

		public static MethodInfo FindMethod(Type t, string name)
		{
			string key = t.FullName + "." + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type s = t; s != null && m == null; s = s.BaseType)
				m = s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methods[key] = m;
			return m;
		}

		static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null) return;
			object r = Call(b, m, m.GetParameters().Length == 0 ? null : args);
			if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, null);
		}
		static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Fail(e.InnerException); return null; }
		}
		static void Safe(Action a)
		{
			try { a(); } catch (Exception e) { Fail(e); }
		}
		internal static void Fail(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e.ToString());
		}

		// ---- components and activation ----

		internal static Component AddComponent(GameObject go, Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(go, c);
			if (c is MonoBehaviour) { if (suspended > 0) { SceneStrings(c); toAwake.Add((MonoBehaviour)c); } else if (go.activeInHierarchy) Awake((MonoBehaviour)c); }
			return c;
		}
		/// <summary>A scene's components come from the scene file, where a serialized string is "", never null.</summary>
		static void SceneStrings(Component c)
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.FieldType == typeof(string) && Serialized(f) && f.GetValue(c) == null) f.SetValue(c, "");
		}
		static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
		}
		static void Awake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			Send(b, "Awake");
			if (b.enabledFlag && !b.destroyed) Send(b, "OnEnable");
		}
		static void AwakePending()
		{
			List<MonoBehaviour> list = toAwake.ToList();
			toAwake.Clear();
			foreach (MonoBehaviour b in list.OrderBy(x => x.order))
				if (!b.destroyed && b.go.activeInHierarchy) Awake(b);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeSelfFlag == value) return;
			List<MonoBehaviour> before = go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.go.activeInHierarchy).ToList();
			go.activeSelfFlag = value;
			if (!value)
			{
				foreach (MonoBehaviour b in before)
				{
					StopCoroutines(b, null);
					if (b.awoken && b.enabledFlag) Send(b, "OnDisable");
				}
			}
			else if (suspended == 0)
			{
				foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.go.activeInHierarchy && !before.Contains(b)).OrderBy(b => b.order).ToList())
				{
					if (!b.awoken) Awake(b);
					else if (b.enabledFlag) Send(b, "OnEnable");
				}
			}
			else
				toAwake.AddRange(go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => !b.awoken));
		}

		// ---- destruction ----

		internal static void DestroyLater(Object o, float t)
		{
			if (o is null) return;
			toDestroy.Add(new KeyValuePair<Object, float>(o, Time + Math.Max(0, t)));
		}
		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform.Descendants().Reverse().ToList())
				{
					foreach (Component c in t.go.components.ToList()) DestroyComponent(c);
					t.go.destroyed = true;
				}
				go.transform.SetParentLocal(null);
				return;
			}
			Component comp = o as Component;
			if (comp is Transform) { DestroyNow(comp.go); return; }
			if (comp != null) { DestroyComponent(comp); comp.go.components.Remove(comp); return; }
			o.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				StopCoroutines(b, null);
				if (b.awoken && !b.destroyed)
				{
					if (b.enabledFlag && b.go.activeInHierarchy) Send(b, "OnDisable");
					Send(b, "OnDestroy");
				}
			}
			c.destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Fail(e); c.done = true; break; }
				if (c.done) break;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				c.waitFor = null; c.waitUntil = 0; c.waitFrame = FrameCount + 1;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				// Any other yielded value, such as null or WaitForEndOfFrame, resumes on the next
				// frame through the waitFrame set above. In Unity, WaitForEndOfFrame resumes at
				// the end of the same frame.
				if (y is WaitForSeconds) c.waitUntil = Time + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine && !((Coroutine)y).done) c.waitFor = (Coroutine)y;
				break;
			}
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == owner && (name == null || c.methodName == name)) c.done = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject root = original as GameObject ?? ((Component)original).go;
			Dictionary<object, object> map = new Dictionary<object, object>();
			suspended++;
			try
			{
				foreach (Transform t in root.transform.Descendants())
				{
					GameObject src = t.go;
					GameObject dst = new GameObject(src == root ? src.name + "(Clone)" : src.name);
					// The clone's root is active here even when the original is inactive, so an
					// object marked by Template comes out live. Unity's Instantiate keeps the
					// original's active state.
					dst.tag = src.tag; dst.layer = src.layer; dst.activeSelfFlag = src == root || src.activeSelfFlag;
					map[src] = dst; map[src.transform] = dst.transform;
					if (t != root.transform) dst.transform.SetParentLocal((Transform)map[t.parent]);
					foreach (Component c in src.components)
					{
						if (c is Transform || c.destroyed) continue;
						Component n = (Component)Activator.CreateInstance(c.GetType(), true);
						Attach(dst, n);
						map[c] = n;
					}
				}
				Func<object, object> remap = o => o != null && map.ContainsKey(o) ? map[o] : o;
				foreach (var kv in map.ToList())
				{
					Component s = kv.Key as Component;
					if (s == null) continue;
					Component d = (Component)kv.Value;
					d.CopyFrom(s, remap);
					if (s is Behaviour) ((Behaviour)d).enabledFlag = ((Behaviour)s).enabledFlag;
					if (s is MonoBehaviour) CopyFields(s, d, remap);
					if (d is MonoBehaviour) toAwake.Add((MonoBehaviour)d);
				}
				Transform rt = ((GameObject)map[root]).transform;
				rt.localPosition = position ?? root.transform.position;
				rt.localRotation = rotation ?? root.transform.rotation;
				rt.localScale = root.transform.localScale;
			}
			finally { suspended--; }
			if (suspended == 0) AwakePending();
			return (Object)map[original];
		}

		static void CopyFields(object src, object dst, Func<object, object> remap)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f)) continue;
					object v;
					if (CloneValue(f.GetValue(src), f.FieldType, remap, 0, out v)) f.SetValue(dst, v);
				}
		}
		static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}
		static bool CloneValue(object v, Type type, Func<object, object> remap, int depth, out object result)
		{
			result = v;
			if (v == null) return true;
			if (v is Object) { result = remap(v); return true; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return true;
			if (depth > 6) return false;
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (CloneValue(a.GetValue(i), t.GetElementType(), remap, depth + 1, out e)) n.SetValue(e, i); }
				result = n; return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object x in l) { object e; CloneValue(x, t.GetGenericArguments()[0], remap, depth + 1, out e); n.Add(e); }
				result = n; return true;
			}
			if (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(v is IEnumerable))
			{
				object n = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsNotSerialized) continue;
					object e;
					if (CloneValue(f.GetValue(v), f.FieldType, remap, depth + 1, out e)) f.SetValue(n, e);
				}
				result = n; return true;
			}
			return false;
		}
	}
}
