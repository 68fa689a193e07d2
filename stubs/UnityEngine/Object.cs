// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour and
// MonoBehaviour, with the lifecycle the engine drives (see Engine.cs). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu, int order = 0) { } }

	public class Object
	{
		[NonSerialized] internal bool _destroyed;
		[NonSerialized] string _name = "";
		static int _nextId;
		[NonSerialized] readonly int _id = ++_nextId;

		public virtual string name { get => _name; set => _name = value; }
		public override string ToString() => name + " (" + GetType().Name + ")";
		public override bool Equals(object o) => o is Object other ? this == other : o == null && _destroyed;
		public override int GetHashCode() => _id;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) && IsNull(b)) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject._dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, false, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, position, rotation);
		public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null, null);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
		public static Object FindObjectOfType(Type type, bool includeInactive = false) => FindObjectsOfType(type, includeInactive).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
		{
			var found = new List<Object>();
			foreach (var go in Engine.AllGameObjects())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) { found.Add(go); continue; }
				foreach (var c in go._components)
					if (type.IsInstanceOfType(c) && !c._destroyed) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> _components = new List<Component>();
		[NonSerialized] internal Transform _transform;
		[NonSerialized] internal bool _activeSelf = true;
		[NonSerialized] internal bool _dontDestroy;
		[NonSerialized] internal int _sceneHandle;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_transform = (Transform)Activator.CreateInstance(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), true);
			_transform._gameObject = this;
			_components.Add(_transform);
			Engine.AddRoot(this);
			foreach (var t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		internal GameObject(string name, Transform transform)
		{
			this.name = name;
			_transform = transform;
			_transform._gameObject = this;
			_components.Add(_transform);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && !_destroyed && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);
		public SceneManagement.Scene scene => new SceneManagement.Scene(_sceneHandle);

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(_transform is RectTransform)) Engine.ReplaceTransform(this, new RectTransform());
				return _transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			Engine.Refresh(this, c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
		public Component GetComponent(string type) => _components.FirstOrDefault(c => c.GetType().Name == type && !c._destroyed);
		public T[] GetComponents<T>() => _components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (var child in go._transform._children.ToArray()) Collect(child.gameObject, list, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = _transform; t != null; t = t._parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = _transform; t != null; t = t._parent) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		/// <summary>Finds an active object by name, or by a path of names from a root.</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				var parts = name.TrimStart('/').Split('/', 2);
				foreach (var root in Engine.Roots())
					if (root.name == parts[0] && root.activeInHierarchy)
					{
						var t = root.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Engine.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _gameObject;
		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject?._transform;
		public override string name { get => _gameObject?.name; set { if (_gameObject != null) _gameObject.name = value; } }
		public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public Component GetComponent(string type) => _gameObject.GetComponent(type);
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; Engine.Refresh(gameObject, this); }
		}
		public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeTime, resumeRealtime;
		internal int resumeFrame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _awoken, _started, _on;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
		public void StopCoroutine(string methodName) => Engine.StopCoroutine(this, methodName);
		public void StopAllCoroutines() => Engine.StopAllCoroutines(this);
		public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
		public static void print(object message) => Debug.Log(message);
	}
}
