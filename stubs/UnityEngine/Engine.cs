// Stand-in for the Unity engine (UnityEngine): the frame loop, the lifecycle messages found by
// reflection, deferred Destroy, Instantiate as a deep clone, coroutines, Invoke, Time and
// Input, and the pointer dispatch that the host (the Player) and tests use. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> _roots = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float time, float rate)> _invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object obj, float time)> _pendingDestroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static int _deferAwake;
		static bool _inFrame;
		internal static int sceneHandle;

		/// <summary>Raised each frame after Update and the coroutines, before LateUpdate (tweens).</summary>
		public static event Action onFrameUpdate;
		/// <summary>Raised at the end of each frame (scene switch, prefs flush).</summary>
		public static event Action onEndOfFrame;

		// ---------- objects ----------
		internal static void AddRoot(GameObject go) { if (!_roots.Contains(go)) { go._sceneHandle = sceneHandle; _roots.Add(go); } }
		internal static void RemoveRoot(GameObject go) => _roots.Remove(go);
		public static IEnumerable<GameObject> Roots() => _roots.Where(r => !r._destroyed).ToArray();
		public static IEnumerable<GameObject> AllGameObjects()
		{
			var list = new List<GameObject>();
			void Walk(Transform t) { list.Add(t.gameObject); foreach (var c in t._children) Walk(c); }
			foreach (var r in _roots.ToArray()) if (!r._destroyed) Walk(r.transform);
			return list;
		}

		internal static void ReplaceTransform(GameObject go, Transform t)
		{
			var old = go._transform;
			t._gameObject = go; t._parent = old._parent; t._children = old._children;
			t._localPosition = old._localPosition; t._localRotation = old._localRotation; t._localScale = old._localScale;
			foreach (var c in t._children) c._parent = t;
			if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = t;
			go._components[go._components.IndexOf(old)] = t;
			go._transform = t;
		}

		// ---------- lifecycle ----------
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (_methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				if (m != null) break;
			}
			return _methods[(type, name)] = m;
		}
		static object Call(MonoBehaviour b, string name, params object[] args)
		{
			var m = FindMethod(b.GetType(), name);
			if (m == null) return null;
			var p = m.GetParameters();
			try { return m.Invoke(b, p.Length == 0 ? null : args.Length > 0 ? args : new object[] { null }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>Scene building: Awake and OnEnable wait until the whole scene stands.</summary>
		public static void DeferAwake(Action build)
		{
			_deferAwake++;
			try { build(); }
			finally { if (--_deferAwake == 0) foreach (var r in _roots.ToArray()) Refresh(r); }
		}

		/// <summary>Brings Awake/OnEnable/OnDisable up to date for an object's subtree (or one component).</summary>
		internal static void Refresh(GameObject go, Component only = null)
		{
			if (_deferAwake > 0 || go == null) return;
			if (only != null) { if (only is MonoBehaviour mb) RefreshOne(go, mb); return; }
			foreach (var c in go._components.ToArray()) if (c is MonoBehaviour b) RefreshOne(go, b);
			foreach (var child in go._transform._children.ToArray()) Refresh(child.gameObject);
		}
		static void RefreshOne(GameObject go, MonoBehaviour b)
		{
			if (b._destroyed) return;
			if (!_behaviours.Contains(b)) _behaviours.Add(b);
			bool active = go.activeInHierarchy;
			if (active && !b._awoken) { b._awoken = true; Call(b, "Awake"); }
			bool on = active && b._enabled && !b._destroyed;
			if (on && !b._on) { b._on = true; Call(b, "OnEnable"); }
			else if (!on && b._on) { b._on = false; Call(b, "OnDisable"); }
			if (!go.activeInHierarchy) _coroutines.RemoveAll(c => c.owner == b);
		}

		// ---------- destroy ----------
		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null)) return;
			_pendingDestroy.Add((obj, Time.time + t));
		}
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj._destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var child in go._transform._children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go._components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				var p = go._transform._parent;
				if (p != null) p._children.Remove(go._transform); else _roots.Remove(go);
				go._transform._destroyed = true;
				go._destroyed = true;
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b._on) { b._on = false; Call(b, "OnDisable"); }
					if (b._awoken) Call(b, "OnDestroy");
					_behaviours.Remove(b);
					_coroutines.RemoveAll(x => x.owner == b);
					_invokes.RemoveAll(x => x.owner == b);
				}
				c._gameObject?._components.Remove(c);
				c._destroyed = true;
			}
			else obj._destroyed = true;
		}

		// ---------- instantiate ----------
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			// Anything that is neither a GameObject nor a Component comes back as the very same
			// instance in this stub, whereas Unity's Instantiate also copies other objects such as
			// ScriptableObjects.
			if (srcGo == null) return original;
			var map = new Dictionary<object, object>();
			var clone = CloneTree(srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			if (parent != null) clone.transform.SetParent(parent, worldStays);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			clone._activeSelf = srcGo._activeSelf;
			Refresh(clone);
			return (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var t = (Transform)Activator.CreateInstance(src._transform.GetType(), true);
			var go = new GameObject(src.name, t) { tag = src.tag, layer = src.layer };
			go._activeSelf = false;
			AddRoot(go);
			map[src] = go; map[src._transform] = t;
			foreach (var c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._gameObject = go;
				go._components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src._transform._children)
			{
				var cc = CloneTree(child.gameObject, map);
				cc._activeSelf = child.gameObject._activeSelf;
				RemoveRoot(cc);
				cc._transform._parent = t;
				t._children.Add(cc._transform);
			}
			return go;
		}
		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
			return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
		}
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) yield return f;
		}
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in SerializedFields(from.GetType()))
			{
				var v = CopyValue(f.GetValue(from), f.FieldType, map, out bool ok);
				if (ok) f.SetValue(to, v);
			}
		}
		static object CopyValue(object v, Type type, Dictionary<object, object> map, out bool ok)
		{
			ok = true;
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Events.UnityEventBase ev) return ev.CloneFor(map);
			if (v is Array a)
			{
				var et = t.GetElementType();
				var na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map, out _), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = t.GetGenericArguments()[0];
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) nl.Add(CopyValue(e, et, map, out _));
				return nl;
			}
			if (t.GetCustomAttribute<SerializableAttribute>() != null && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				var n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				return n;
			}
			ok = false;
			return null;
		}

		// ---------- coroutines and invokes ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			_coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			while (c.stack.Count > 0)
			{
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); moved = false; c.stack.Clear(); break; }
				if (!moved) { c.stack.Pop(); continue; }
				var cur = top.Current;
				if (cur is IEnumerator e2) { c.stack.Push(e2); continue; }
				c.waitFor = cur;
				// Input given between frames belongs to the next frame, so a yield there waits for the one after.
				c.resumeFrame = Time.frameCount + (_inFrame ? 1 : 2);
				if (cur is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
				if (cur is WaitForSecondsRealtime wr) c.resumeRealtime = Time.realtimeSinceStartup + wr.seconds;
				return;
			}
			c.done = true;
			_coroutines.Remove(c);
		}
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.done || c.owner._destroyed) return false;
			if (c.waitFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount < c.resumeFrame) return false;
			switch (c.waitFor)
			{
				case WaitForSeconds _: return Time.time >= c.resumeTime;
				case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= c.resumeRealtime;
				case Coroutine other: return other.done;
				case WWW www: return www.isDone;
				default: return true;
			}
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in _coroutines.ToArray()) if (_coroutines.Contains(c) && Ready(c, endOfFrame)) Step(c);
		}
		internal static void StopCoroutine(MonoBehaviour owner, object routine)
		{
			foreach (var c in _coroutines.ToArray())
				if (c.owner == owner && (c == routine || c.stack.Contains(routine as IEnumerator) || (routine is string s && c.stack.Last().GetType().Name.Contains("<" + s + ">"))))
				{ c.done = true; _coroutines.Remove(c); }
		}
		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (var c in _coroutines.Where(x => x.owner == owner)) c.done = true;
			_coroutines.RemoveAll(x => x.owner == owner);
		}
		internal static void Invoke(MonoBehaviour owner, string method, float time, float rate) => _invokes.Add((owner, method, Time.time + time, rate));
		internal static void CancelInvoke(MonoBehaviour owner, string method) => _invokes.RemoveAll(x => x.owner == owner && (method == null || x.method == method));
		static void RunInvokes()
		{
			foreach (var inv in _invokes.ToArray())
			{
				if (inv.time > Time.time || !_invokes.Contains(inv)) continue;
				_invokes.Remove(inv);
				if (inv.owner._destroyed) continue;
				if (inv.rate >= 0) _invokes.Add((inv.owner, inv.method, inv.time + Math.Max(inv.rate, 0.0001f), inv.rate));
				Call(inv.owner, inv.method);
			}
		}

		// ---------- frame loop ----------
		/// <summary>Runs one frame with the given deltaTime (seconds).</summary>
		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			_inFrame = true;
			foreach (var b in _behaviours.ToArray())
			{
				if (b._destroyed || !b._on || b._started) continue;
				b._started = true;
				if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
			}
			foreach (var b in _behaviours.ToArray()) if (!b._destroyed && b._on && b._started) Call(b, "Update");
			RunInvokes();
			RunCoroutines(false);
			onFrameUpdate?.Invoke();
			foreach (var b in _behaviours.ToArray()) if (!b._destroyed && b._on && b._started) Call(b, "LateUpdate");
			RunCoroutines(true);
			EndOfFrame();
			_inFrame = false;
		}
		internal static void EndOfFrame()
		{
			Input.EndFrame();
			foreach (var p in _pendingDestroy.ToArray())
				if (p.time <= Time.time) { _pendingDestroy.Remove(p); DestroyNow(p.obj); }
			onEndOfFrame?.Invoke();
		}

		/// <summary>Sends a message with one argument to every live behaviour (OnApplicationPause and the like).</summary>
		public static void Broadcast(string message, params object[] args)
		{
			foreach (var b in _behaviours.ToArray()) if (!b._destroyed && b._awoken) Call(b, message, args);
		}

		/// <summary>Forgets every object, coroutine and time (a fresh start for tests).</summary>
		public static void Reset()
		{
			foreach (var r in _roots.ToArray()) DestroyNow(r);
			_roots.Clear(); _behaviours.Clear(); _coroutines.Clear(); _invokes.Clear(); _pendingDestroy.Clear();
			Time.Reset();
			Input.EndFrame();
		}
		internal static void DestroyRoots(Func<GameObject, bool> which)
		{
			foreach (var r in _roots.ToArray()) if (which(r)) DestroyNow(r);
		}

		// ---------- pointer dispatch ----------
		/// <summary>The screen point of an object: UI positions are screen pixels, others go through Camera.main.</summary>
		public static Vector3 ScreenPoint(GameObject go)
		{
			if (go.transform is RectTransform || Camera.main == null) return go.transform.position;
			return Camera.main.WorldToScreenPoint(go.transform.position);
		}
		/// <summary>Every enabled handler on the nearest object, from the tapped one up, that has one.</summary>
		static T[] Handlers<T>(GameObject go) where T : class
		{
			for (var t = go.transform; t != null; t = t._parent)
			{
				var h = t.gameObject._components.Where(c => c is T && !(c is Behaviour b && !b._enabled)).Cast<T>().ToArray();
				if (h.Length > 0) return h;
			}
			return new T[0];
		}
		static void MouseMessage(GameObject go, string message)
		{
			foreach (var b in go._components.OfType<MonoBehaviour>().ToArray())
				if (b._on && FindMethod(b.GetType(), message) != null) Call(b, message);
		}

		static void Safe(Action a)
		{
			try { a(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
		}
		public static void PointerDown(GameObject go)
		{
			Input.Press(ScreenPoint(go));
			var data = new PointerEventData { position = Input.mousePosition, pointerPress = go };
			foreach (var h in Handlers<IPointerDownHandler>(go)) Safe(() => h.OnPointerDown(data));
			MouseMessage(go, "OnMouseDown");
		}
		public static void PointerUp(GameObject go, bool click)
		{
			Input.Release();
			var data = new PointerEventData { position = Input.mousePosition, pointerPress = go };
			foreach (var h in Handlers<IPointerUpHandler>(go)) Safe(() => h.OnPointerUp(data));
			MouseMessage(go, "OnMouseUp");
			if (click) foreach (var h in Handlers<IPointerClickHandler>(go)) Safe(() => h.OnPointerClick(data));
		}
		/// <summary>What a player could touch: shown, on the screen, taking raycasts, under no disabled Canvas,
		/// with its Button enabled and interactable.</summary>
		public static bool Touchable(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			var p = ScreenPoint(go);
			if (p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height) return false;
			var graphic = go.GetComponent<UI.Graphic>();
			var button = go.GetComponent<UI.Button>();
			if (graphic != null && !graphic.raycastTarget) return false;
			if (button != null && (!button.enabled || !button.IsInteractable())) return false;
			return go.GetComponentsInParent<Canvas>(true).All(c => c.enabled);
		}
		/// <summary>A tap: pointer down, up and click on an object a player could touch.</summary>
		public static bool Tap(GameObject go)
		{
			if (!Touchable(go)) return false;
			PointerDown(go);
			PointerUp(go, true);
			return true;
		}
		/// <summary>Press on an object, drag to a screen point over a few frames, release there.</summary>
		public static bool Drag(GameObject go, Vector3 screenTo, float frameTime = 1f / 30f)
		{
			if (!Touchable(go)) return false;
			PointerDown(go);
			RunFrame(frameTime);
			var from = Input.mousePosition;
			for (int i = 1; i <= 5; i++)
			{
				Input.mousePosition = Vector3.Lerp(from, screenTo, i / 5f);
				MouseMessage(go, "OnMouseDrag");
				RunFrame(frameTime);
			}
			PointerUp(go, false);
			return true;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// In this stub real time is just the sum of unscaled frame steps, so it stands still
		/// between frames and ignores the wall clock, unlike Unity, where realtimeSinceStartup
		/// reads real elapsed time.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		internal static void Advance(float dt)
		{
			// No cap is applied to the step in this stub, unlike Unity, where deltaTime is limited
			// by Time.maximumDeltaTime; here a 5 s frame at timeScale 1 moves time by the full 5
			// s.
			deltaTime = dt * timeScale;
			time += deltaTime; unscaledTime += dt; frameCount++;
		}
		internal static void Reset() { deltaTime = time = unscaledTime = 0; frameCount = 0; timeScale = 1; }
	}

	/// <summary>
	/// Only a handful of keys exist in this stub, unlike Unity's full KeyCode list; the values
	/// shown match Unity's, with A to Z counting up from 97.
	/// </summary>
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public static class Input
	{
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static bool _pressed, _pressedThisFrame, _releasedThisFrame;
		public static Vector3 mousePosition { get; set; }
		/// <summary>
		/// No touch is ever reported in this stub, unlike Unity on touch devices; pointer input
		/// arrives only through the mouse members.
		/// </summary>
		public static int touchCount => 0;
		/// <summary>
		/// Only button 0 is modelled, so any other button reads false in this stub, whereas Unity
		/// also tracks the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int b) => b == 0 && _pressed;
		public static bool GetMouseButtonDown(int b) => b == 0 && _pressedThisFrame;
		public static bool GetMouseButtonUp(int b) => b == 0 && _releasedThisFrame;
		/// <summary>
		/// GetKeyDown and GetKey read the same set, which EndFrame empties after every frame, so in
		/// this stub a key counts as held only for the one frame after PressKey, unlike Unity,
		/// where GetKey stays true for as long as the key is down.
		/// </summary>
		public static bool GetKeyDown(KeyCode k) => _down.Contains(k);
		public static bool GetKey(KeyCode k) => _down.Contains(k);
		/// <summary>A key down for the next frame (host input).</summary>
		public static void PressKey(KeyCode k) => _down.Add(k);
		internal static void Press(Vector3 at) { mousePosition = at; _pressed = _pressedThisFrame = true; }
		internal static void Release() { _pressed = false; _releasedThisFrame = true; }
		internal static void EndFrame()
		{
			// Edge states last for the one frame that follows the host's input.
			_pressedThisFrame = _releasedThisFrame = false;
			_down.Clear();
		}
	}

}
