// Stand-in for the DOTween library (namespace DG.Tweening): tweens and sequences that really
// interpolate frame by frame with their ease and end on their end values. Not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, OutQuad, InOutSine, InOutQuart, InOutQuint, InBack, OutBack }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Full3D, TopDown2D }

	public abstract class Tween
	{
		internal float duration;
		internal int loops = 1;
		internal object target;
		internal TweenCallback onComplete;
		internal bool active = true, started;
		internal Sequence parent;
		float _elapsed;
		int _loopsDone;

		/// <summary>Puts the tween at position p (0..duration) of its current loop.</summary>
		internal abstract void Goto(float p);
		/// <summary>Back to the start values, for a restarting loop.</summary>
		internal abstract void Rewind();
		internal bool TargetGone => target is UnityEngine.Object o && o == null;

		internal void Step(float dt)
		{
			if (TargetGone) { Stop(); return; }
			_elapsed += dt;
			while (active)
			{
				if (_elapsed < duration) { Goto(_elapsed); return; }
				Goto(duration);
				if (!active) return;
				if (duration <= 0 || (loops >= 0 && ++_loopsDone >= loops)) { Stop(); onComplete?.Invoke(); return; }
				_elapsed -= duration;
				Rewind();
			}
		}

		internal void Stop() { active = false; DOTween.Remove(this); }

		public void Kill(bool complete = false)
		{
			if (!active) return;
			if (complete) Goto(duration);
			Stop();
			if (complete) onComplete?.Invoke();
		}

		public bool IsPlaying() => active;
	}

	public class Tweener : Tween
	{
		internal Ease ease = Ease.OutQuad;
		Action _capture, _setEnd;
		internal Tweener() { }
		Action<float> _set;

		/// <summary>A tween of one value: the start is read when it starts playing, the end is set exactly.</summary>
		internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
		{
			T start = default;
			var t = new Tweener { target = target, duration = duration };
			t._capture = () => start = get();
			t._set = k => set(lerp(start, end, k));
			t._setEnd = () => set(end);
			return DOTween.Add(t);
		}

		internal override void Goto(float p)
		{
			if (!started) { started = true; _capture(); }
			if (p >= duration) _setEnd(); else _set(Evaluate(ease, p / duration));
		}
		internal override void Rewind() { if (started) _set(0); }

		internal static float Evaluate(Ease e, float t)
		{
			const float s = 1.70158f;
			switch (e)
			{
				case Ease.Linear: return t;
				case Ease.OutQuad: return -t * (t - 2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
				case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * (float)Math.Pow(t - 1, 4);
				case Ease.InOutQuint: return t < 0.5f ? 16 * t * t * t * t * t : 1 + 16 * (float)Math.Pow(t - 1, 5);
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				default: return t;
			}
		}
	}

	/// <summary>A timeline of tweens, intervals and callbacks; its nested tweens are driven by it only.</summary>
	public sealed class Sequence : Tween
	{
		class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }
		readonly List<Item> _items = new List<Item>();
		float _lastInsert;

		internal Sequence() { }

		Sequence Insert(float at, Tween t, TweenCallback cb)
		{
			if (t != null) { t.parent = this; DOTween.Remove(t); }
			_items.Add(new Item { at = at, tween = t, callback = cb });
			_lastInsert = at;
			duration = Math.Max(duration, at + (t?.duration ?? 0));
			return this;
		}
		public Sequence Append(Tween t) => Insert(duration, t, null);
		public Sequence Join(Tween t) => Insert(_lastInsert, t, null);
		public Sequence AppendCallback(TweenCallback callback) => Insert(duration, null, callback);
		public Sequence AppendInterval(float interval) { _lastInsert = duration; duration += interval; return this; }
		public Sequence PrependInterval(float interval)
		{
			foreach (var i in _items) i.at += interval;
			_lastInsert = 0;
			duration += interval;
			return this;
		}

		internal override void Goto(float p)
		{
			started = true;
			foreach (var i in _items.ToArray())
			{
				if (i.done || p < i.at) continue;
				if (i.callback != null) { i.done = true; i.callback(); if (!active) return; continue; }
				// A nested tween whose target is gone ends the whole sequence, silently.
				if (i.tween.TargetGone) { Stop(); return; }
				float local = p - i.at;
				i.tween.Goto(Math.Min(local, i.tween.duration));
				i.done = local >= i.tween.duration;
			}
		}
		internal override void Rewind()
		{
			for (int n = _items.Count - 1; n >= 0; n--)
			{
				_items[n].done = false;
				if (_items[n].tween != null && _items[n].tween.started) _items[n].tween.Rewind();
			}
		}
	}
}
