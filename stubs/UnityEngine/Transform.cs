// Stand-in for the Unity engine (UnityEngine): the Transform and RectTransform hierarchy with
// parent math for position, rotation and scale. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform() { }

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];
		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

		public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
		public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
		public Vector3 localScale { get => _localScale; set => _localScale = value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
			set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 position
		{
			get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
			set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}


		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			var pos = position; var rot = rotation; var scale = lossyScale;
			if (_parent != null) _parent._children.Remove(this); else Engine.RemoveRoot(gameObject);
			_parent = p;
			if (p != null) p._children.Add(this); else Engine.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			Engine.Refresh(gameObject);
		}
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }

		/// <summary>Finds a child by name, or by a path of names joined by '/'.</summary>
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var c in t._children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		/// <summary>
		/// A root transform always gives 0 in this stub, while Unity gives its index among the
		/// scene's root objects.
		/// </summary>
		public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			// A root transform is left in place in this stub, while Unity reorders it among the
			// scene's root objects.
			if (_parent == null) return;
			_parent._children.Remove(this);
			_parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public void SetAsFirstSibling() => SetSiblingIndex(0);
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 _sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		/// <summary>The position against the anchors, taken here as the local position.</summary>
		public Vector2 anchoredPosition
		{
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
		public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
		public Rect rect => new Rect(-pivot.x * _sizeDelta.x, -pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y);
		public void SetSizeWithCurrentAnchors(Axis axis, float size) { if (axis == Axis.Horizontal) _sizeDelta.x = size; else _sizeDelta.y = size; }
		public enum Axis { Horizontal, Vertical }
	}
}
