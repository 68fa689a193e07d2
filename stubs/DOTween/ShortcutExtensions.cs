// Stand-in for the DOTween library (namespace DG.Tweening): the DO... shortcuts on engine objects
// and the settings chained onto tweens. Not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// SetEase takes only Tweeners in this stub, so a Sequence can't be given an ease, unlike
		/// DOTween, where SetEase works on any Tween.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tweener { t.ease = ease; return t; }
		/// <summary>Restart loops; -1 loops forever.</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class ShortcutExtensions
	{
		static readonly Func<float, float, float, float> F = (a, b, k) => a + (b - a) * k;
		static readonly Func<Vector3, Vector3, float, Vector3> V3 = Vector3.LerpUnclamped;
		static readonly Func<Vector2, Vector2, float, Vector2> V2 = (a, b, k) => a + (b - a) * k;
		static readonly Func<Color, Color, float, Color> C = Color.LerpUnclamped;

		// Transform
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
			=> Tweener.Make(t, () => t.position, v => t.position = v, endValue, duration, V3);
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
			=> Tweener.Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, V3);
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
			=> Tweener.Make(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration, F);
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
			=> Tweener.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, V3);
		public static Tweener DOScale(this Transform t, float endValue, float duration)
			=> t.DOScale(new Vector3(endValue, endValue, endValue), duration);
		public static Tweener DOScaleX(this Transform t, float endValue, float duration)
			=> Tweener.Make(t, () => t.localScale.x, x => { var s = t.localScale; s.x = x; t.localScale = s; }, endValue, duration, F);
		public static Tweener DOScaleY(this Transform t, float endValue, float duration)
			=> Tweener.Make(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration, F);

		/// <summary>Turns to the given world Euler angles by the shortest way on each axis.</summary>
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
		{
			Vector3 to = endValue;
			return Tweener.Make(t, () =>
			{
				var from = t.eulerAngles;
				to = from + new Vector3(Delta(from.x, endValue.x), Delta(from.y, endValue.y), Delta(from.z, endValue.z));
				return from;
			}, e => t.rotation = Quaternion.Euler(e), endValue, duration, (a, b, k) => Vector3.LerpUnclamped(a, to, k));
		}
		static float Delta(float from, float to)
		{
			float d = (to - from) % 360;
			return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
		}

		/// <summary>Moves along the waypoints from where it starts, at an even speed along the (Catmull-Rom) curve.</summary>
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color? gizmoColor = null)
		{
			// pathMode and gizmoColor are ignored in this stub, while DOTween uses the path mode
			// to orient a look-at along the path and the color to draw the path gizmo in the
			// editor.
			var points = new List<Vector3>();
			var lengths = new List<float>();
			Vector3 At(float k)
			{
				if (k >= 1) return points[points.Count - 1];
				k = Mathf.Clamp01(k) * lengths[lengths.Count - 1];
				int i = lengths.FindIndex(l => l >= k);
				if (i <= 0) return points[0];
				float seg = lengths[i] - lengths[i - 1];
				return Vector3.LerpUnclamped(points[i - 1], points[i], seg <= 0 ? 1 : (k - lengths[i - 1]) / seg);
			}
			return Tweener.Make(t, () =>
			{
				var wp = new List<Vector3> { t.position };
				wp.AddRange(path);
				points.Add(wp[0]);
				int steps = pathType == PathType.CatmullRom ? Math.Max(1, resolution) : 1;
				for (int i = 0; i + 1 < wp.Count; i++)
				{
					Vector3 p0 = wp[Math.Max(0, i - 1)], p1 = wp[i], p2 = wp[i + 1], p3 = wp[Math.Min(wp.Count - 1, i + 2)];
					for (int s = 1; s <= steps; s++)
					{
						float u = (float)s / steps, u2 = u * u, u3 = u2 * u;
						points.Add(s == steps ? p2 : 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u2 + (3 * p1 - p0 - 3 * p2 + p3) * u3));
					}
				}
				float total = 0;
				for (int i = 0; i < points.Count; i++) lengths.Add(total += i == 0 ? 0 : Vector3.Distance(points[i - 1], points[i]));
				return 0f;
			}, k => t.position = At(k), 1f, duration, F);
		}

		// RectTransform
		public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
			=> Tweener.Make(t, () => t.anchoredPosition.y, y => { var p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; }, endValue, duration, F);

		// UI
		public static Tweener DOColor(this Image g, Color endValue, float duration)
			=> Tweener.Make(g, () => g.color, c => g.color = c, endValue, duration, C);
		public static Tweener DOFade(this Graphic g, float endValue, float duration)
			=> Tweener.Make(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration, F);
		public static Tweener DOValue(this Slider s, float endValue, float duration)
			=> Tweener.Make(s, () => s.value, v => s.value = v, endValue, duration, F);

		// Rendering
		public static Tweener DOOrthoSize(this Camera c, float endValue, float duration)
			=> Tweener.Make(c, () => c.orthographicSize, v => c.orthographicSize = v, endValue, duration, F);
		public static Tweener DOFloat(this Material m, float endValue, string property, float duration)
			=> Tweener.Make(m, () => m.GetFloat(property), v => m.SetFloat(property, v), endValue, duration, F);
	}
}
