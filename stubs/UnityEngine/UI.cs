// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// UI components as plain data, events, and the pointer handler interfaces. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		internal List<(Object target, MethodInfo method)> _persistent = new List<(Object, MethodInfo)>();
		/// <summary>A listener bound as the scene file binds it (kept, remapped, by Instantiate).</summary>
		public void AddPersistentListener(Object target, string methodName)
		{
			var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(x => x.Name == methodName);
			_persistent.Add((target, m));
		}
		public int GetPersistentEventCount() => _persistent.Count;
		public Object GetPersistentTarget(int index) => _persistent[index].target;
		public string GetPersistentMethodName(int index) => _persistent[index].method.Name;
		protected void InvokePersistent(object[] args)
		{
			foreach (var (target, m) in _persistent.ToArray())
				if (target) m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
		}
		internal UnityEventBase CloneFor(Dictionary<object, object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (var (t, m) in _persistent) copy._persistent.Add((map.TryGetValue(t, out var n) ? (Object)n : t, m));
			return copy;
		}
	}
	public class UnityEvent : UnityEventBase
	{
		UnityAction _calls;
		public void AddListener(UnityAction call) => _calls += call;
		public void Invoke() { InvokePersistent(null); _calls?.Invoke(); }
	}
	public class UnityEvent<T0> : UnityEventBase
	{
		UnityAction<T0> _calls;
		public void AddListener(UnityAction<T0> call) => _calls += call;
		public void Invoke(T0 arg) { InvokePersistent(new object[] { arg }); _calls?.Invoke(arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public class PointerEventData
	{
		public Vector2 position;
		public GameObject pointerPress;
	}
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
	}
}

namespace UnityEngine.UI
{
	public struct UIVertex
	{
		public Vector3 position, normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector2 uv0;
	}
	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> _verts = new List<UIVertex>();
		readonly List<int> _indices = new List<int>();
		public int currentVertCount => _verts.Count;
		public int currentIndexCount => _indices.Count;
		public void Clear() { _verts.Clear(); _indices.Clear(); }
		public void PopulateUIVertex(ref UIVertex v, int i) => v = _verts[i];
		public void SetUIVertex(UIVertex v, int i) => _verts[i] = v;
		public void AddVert(UIVertex v) => _verts.Add(v);
		public void AddVert(Vector3 p, Color32 c, Vector2 uv) => _verts.Add(new UIVertex { position = p, color = c, uv0 = uv, normal = Vector3.back });
		public void AddTriangle(int a, int b, int c) { _indices.Add(a); _indices.Add(b); _indices.Add(c); }
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); foreach (var i in _indices) stream.Add(_verts[i]); }
		public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
		{
			int b = _verts.Count;
			_verts.AddRange(verts);
			foreach (var i in indices) _indices.Add(b + i);
		}
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			for (int i = 0; i + 2 < verts.Count; i += 3) { AddVert(verts[i]); AddVert(verts[i + 1]); AddVert(verts[i + 2]); AddTriangle(_verts.Count - 3, _verts.Count - 2, _verts.Count - 1); }
		}
		public void Dispose() { }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic => GetComponent<Graphic>();
		public abstract void ModifyMesh(VertexHelper vh);
	}
	public class Outline : BaseMeshEffect
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance = new Vector2(1, -1);
		public bool useGraphicAlpha = true;
		/// <summary>
		/// The body is empty in this stub, so the mesh is left unchanged; Unity's Outline adds
		/// offset copies of the vertices in effectColor at effectDistance.
		/// </summary>
		public override void ModifyMesh(VertexHelper vh) { }
	}

	/// <summary>Holds colour and material; builds a simple mesh for its mesh effects when it changes.</summary>
	public class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		public Material material;
		public bool raycastTarget = true;
		public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		/// <summary>
		/// This stub rebuilds the mesh at once, and only when a mesh effect is attached, while
		/// Unity only marks the graphic dirty and rebuilds it at the next canvas update.
		/// </summary>
		public virtual void SetVerticesDirty()
		{
			if (gameObject == null) return;
			var effects = GetComponents<BaseMeshEffect>();
			if (effects.Length == 0) return;
			using var vh = new VertexHelper();
			OnPopulateMesh(vh);
			foreach (var e in effects) if (e.enabled) e.ModifyMesh(vh);
		}
		protected virtual void OnPopulateMesh(VertexHelper vh) => AddQuad(vh, rectTransform != null ? rectTransform.rect : new Rect(-50, -50, 100, 100));
		protected void AddQuad(VertexHelper vh, Rect r)
		{
			int b = vh.currentVertCount;
			vh.AddVert(new Vector3(r.xMin, r.yMin), m_Color, new Vector2(0, 0));
			vh.AddVert(new Vector3(r.xMin, r.yMax), m_Color, new Vector2(0, 1));
			vh.AddVert(new Vector3(r.xMax, r.yMax), m_Color, new Vector2(1, 1));
			vh.AddVert(new Vector3(r.xMax, r.yMin), m_Color, new Vector2(1, 0));
			vh.AddTriangle(b, b + 1, b + 2);
			vh.AddTriangle(b + 2, b + 3, b);
		}
	}
	public class MaskableGraphic : Graphic { public bool maskable = true; }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetVerticesDirty(); } }
		public Type type;
		public float alphaHitTestMinimumThreshold;
		[SerializeField] float m_FillAmount = 1;
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
		public void SetNativeSize() { if (m_Sprite != null && rectTransform != null) rectTransform.sizeDelta = m_Sprite.rect.size; }
	}
	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}
	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
		public int fontSize = 14;
		public float lineSpacing = 1;
		/// <summary>Half the font size a character, widest line.</summary>
		public float preferredWidth => (m_Text ?? "").Split('\n').Max(l => l.Length) * fontSize * 0.5f;
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			// One quad a character, as the text mesh has, newlines included.
			float x = 0, y = 0;
			foreach (var ch in m_Text)
			{
				AddQuad(vh, new Rect(x, y, fontSize * 0.5f, fontSize));
				if (ch == '\n') { x = 0; y -= fontSize * lineSpacing; } else x += fontSize * 0.5f;
			}
		}
	}
	public struct SpriteState { public Sprite highlightedSprite, pressedSprite, disabledSprite, selectedSprite; }
	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public Transition transition = Transition.ColorTint;
		public SpriteState spriteState;
		public bool IsInteractable() => m_Interactable && GetComponentsInParent<CanvasGroup>().All(g => g.interactable);
	}
	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
		/// <summary>
		/// eventData is not read in this stub, so any press clicks, while Unity's Button reacts
		/// only to the left button.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}
	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
		public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
	}
	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";
		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_Value, m_MinValue, m_MaxValue = 1;
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
		public float value
		{
			get => m_Value;
			set
			{
				var v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content, viewport;
		/// <summary>
		/// A plain field in this stub: setting it moves no content, while Unity's ScrollRect
		/// computes it from the content's position and moves the content when it is set.
		/// </summary>
		public Vector2 normalizedPosition;
		public float verticalNormalizedPosition { get => normalizedPosition.y; set => normalizedPosition.y = value; }
	}
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(1080, 1920);
		public float matchWidthOrHeight;
	}
	public class AspectRatioFitter : UIBehaviour
	{
		public float aspectRatio = 1;
	}
}
