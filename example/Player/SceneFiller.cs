// Gives every serialized field of the game's components that the builder left null a blank
// object named after the field, as a scene file would have held one; points a field whose type
// is a scene-unique component at that component; binds inspector handlers (public OnClick...
// methods) to their buttons, unless the builder bound them already.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
	public static class SceneFiller
	{
		static readonly Assembly Game = typeof(GameSystem).Assembly;
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Lengths of the serialized arrays and lists that the code assumes, by "Type.field".</summary>
		public static Dictionary<string, int> Lengths = new Dictionary<string, int>();

		/// <summary>The inactive root that holds prefab templates (the prefab assets of the project).</summary>
		public static Transform Templates;

		public static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t.Assembly == Game; t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (!f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
						yield return f;
		}

		/// <summary>Fills every game component under the given roots (templates included).</summary>
		public static void Fill(IEnumerable<GameObject> roots)
		{
			var all = roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList();
			var unique = all.Where(c => !c.transform.IsChildOf(Templates)).GroupBy(c => c.GetType()).Where(g => g.Count() == 1).ToDictionary(g => g.Key, g => (Component)g.First());
			var done = new HashSet<Component>();
			var queue = new Queue<Component>(all.Where(c => c.GetType().Assembly == Game));
			while (queue.Count > 0)
			{
				var c = queue.Dequeue();
				if (!done.Add(c)) continue;
				foreach (var created in FillOne(c, unique)) queue.Enqueue(created);
			}
		}

		static Transform Holder(Component c)
		{
			var f = SerializedFields(c.GetType()).FirstOrDefault(x => x.Name == "MainGroup" && x.FieldType == typeof(GameObject));
			if (f == null) return c.transform;
			var mg = (GameObject)f.GetValue(c);
			if (mg == null)
			{
				mg = Child(c.transform, "MainGroup");
				mg.SetActive(false);
				f.SetValue(c, mg);
			}
			return mg.transform;
		}

		public static GameObject Child(Transform parent, string name, params Type[] components)
		{
			var go = parent.transform is RectTransform || components.Any(t => typeof(Graphic).IsAssignableFrom(t) || typeof(Selectable).IsAssignableFrom(t))
				? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			go.transform.SetParent(parent, false);
			foreach (var t in components) go.AddComponent(t);
			return go;
		}

		static IEnumerable<Component> FillOne(Component c, Dictionary<Type, Component> unique)
		{
			var created = new List<Component>();
			var holder = Holder(c);
			foreach (var f in SerializedFields(c.GetType()))
			{
				var type = f.FieldType;
				var value = f.GetValue(c);
				var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
				if (element != null)
				{
					var list = value as System.Collections.IList;
					if (Lengths.TryGetValue(c.GetType().Name + "." + f.Name, out var n) && (list == null || list.Count == 0))
					{
						list = type.IsArray ? Array.CreateInstance(element, n) : (System.Collections.IList)Activator.CreateInstance(type);
						if (!type.IsArray) for (int i = 0; i < n; i++) list.Add(null);
						f.SetValue(c, list);
					}
					if (list == null) f.SetValue(c, list = type.IsArray ? Array.CreateInstance(element, 0) : (System.Collections.IList)Activator.CreateInstance(type));
					for (int i = 0; i < list.Count; i++)
						if (list[i] == null || (list[i] is Object o && o == null)) list[i] = MakeAny(element, f.Name + "_" + i, holder, c, unique, created);
					continue;
				}
				if (typeof(Object).IsAssignableFrom(type) ? value as Object != null : value != null) continue;
				var made = OnNamedObject(f, c, holder, unique, created) ?? MakeAny(type, f.Name, holder, c, unique, created);
				if (made != null) f.SetValue(c, made);
			}
			BindHandlers(c, holder);
			return created;
		}

		/// <summary>A component field named after an object field of the same owner (ButtonShopScript, ImageButtonShop,
		/// ImageClickStep3RectTransform) is that object's own component: one button with its image.</summary>
		static Component OnNamedObject(FieldInfo f, Component c, Transform holder, Dictionary<Type, Component> unique, List<Component> created)
		{
			if (!typeof(Component).IsAssignableFrom(f.FieldType)) return null;
			var name = f.Name.EndsWith("Script") ? f.Name[..^6] : f.Name.EndsWith("RectTransform") ? f.Name[..^13] : f.Name.StartsWith("Image") ? f.Name[5..] : null;
			var owner = name == null ? null : SerializedFields(c.GetType()).FirstOrDefault(x => x.Name == name && x != f);
			if (owner == null) return null;
			if (owner.GetValue(c) as Object == null) owner.SetValue(c, MakeAny(owner.FieldType, owner.Name, holder, c, unique, created));
			var go = (owner.GetValue(c) as Component)?.gameObject ?? owner.GetValue(c) as GameObject;
			if (go == null) return null;
			var comp = f.FieldType == typeof(RectTransform) ? go.transform as RectTransform : go.GetComponent(f.FieldType) ?? go.AddComponent(f.FieldType);
			if (comp == null) return null;
			if (comp.GetType().Assembly == Game && !created.Contains(comp)) created.Add(comp);
			return comp;
		}

		/// <summary>An object, or a [Serializable] class whose object fields are filled under a holder of that name.</summary>
		static object MakeAny(Type type, string name, Transform holder, Component owner, Dictionary<Type, Component> unique, List<Component> created)
		{
			if (typeof(Object).IsAssignableFrom(type)) return Make(type, name, holder, owner, unique, created);
			if (type.IsValueType || type == typeof(string) || type.GetCustomAttribute<SerializableAttribute>() == null) return null;
			var instance = Activator.CreateInstance(type, true);
			var sub = Child(holder, name.TrimStart('_')).transform;
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Object).IsAssignableFrom(f.FieldType) && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetValue(instance) as Object == null)
					f.SetValue(instance, Make(f.FieldType, f.Name, sub, owner, unique, created));
			return instance;
		}

		static Object Make(Type type, string name, Transform holder, Component owner, Dictionary<Type, Component> unique, List<Component> created)
		{
			var clean = name.TrimStart('_');
			if (type == typeof(GameObject)) return clean.ToLowerInvariant().Contains("prefab") ? Templates.Find(clean)?.gameObject ?? Child(Templates, clean) : Child(holder, clean);
			if (type == typeof(Sprite)) return Sprite.Blank(clean);
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = clean };
			if (type == typeof(Material)) return new Material((Shader)null) { name = clean };
			if (type == typeof(AudioClip)) return new AudioClip { name = clean };
			if (type == typeof(Transform) || type == typeof(RectTransform))
			{
				if (clean.StartsWith("This") || clean == owner.GetType().Name + "Transform") return owner.transform;
				return Child(holder, clean, type == typeof(RectTransform) ? new[] { typeof(RectTransform) } : new Type[0]).transform;
			}
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
			// A field named after its own class (CatSpriteRenderer on Cat) is the owner's own component.
			if (clean.StartsWith(owner.GetType().Name) && owner.GetComponent(type) != null) return owner.GetComponent(type);
			if (unique.TryGetValue(type, out var u) && u != owner) return u;
			if (type == typeof(Camera) && Camera.main != null) return Camera.main;
			if (type == typeof(Canvas) && owner.GetComponentInParent<Canvas>() != null) return owner.GetComponentInParent<Canvas>();
			var go = Child(holder, clean, typeof(Graphic).IsAssignableFrom(type) || typeof(Selectable).IsAssignableFrom(type) ? new[] { typeof(RectTransform) } : new Type[0]);
			var comp = go.AddComponent(type);
			if (type.Assembly == Game) created.Add(comp);
			return comp;
		}

		/// <summary>Public OnClickX() handlers that no code calls: the scene bound them to the button field btnX.</summary>
		static void BindHandlers(Component c, Transform holder)
		{
			foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (!m.Name.StartsWith("OnClick") || m.GetParameters().Length != 0 || m.ReturnType != typeof(void)) continue;
				var key = m.Name.Substring("OnClick".Length).ToLowerInvariant();
				var field = SerializedFields(c.GetType()).FirstOrDefault(f =>
				{
					var n = f.Name.TrimStart('_').ToLowerInvariant();
					return n == key || n == "btn" + key.Replace("btn", "") || n == "button" + key.Replace("btn", "") || "btn" + n == key;
				});
				GameObject target = null;
				if (field != null) target = (field.GetValue(c) as Component)?.gameObject ?? field.GetValue(c) as GameObject;
				// A handler the builder already bound to a button of its own is not given another.
				else if (c.GetComponentsInChildren<Button>(true).Any(b => Enumerable.Range(0, b.onClick.GetPersistentEventCount())
					.Any(i => b.onClick.GetPersistentTarget(i) == c && b.onClick.GetPersistentMethodName(i) == m.Name))) continue;
				if (target == null) target = Child(holder, "Btn" + (m.Name.StartsWith("OnClickBtn") ? m.Name.Substring(10) : m.Name.Substring(7)));
				var button = target.GetComponent<Button>() ?? target.AddComponent<Button>();
				button.onClick.AddPersistentListener(c, m.Name);
			}
		}
	}
}
