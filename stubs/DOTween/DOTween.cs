// Stand-in for the DOTween library (namespace DG.Tweening): the static entry and the driver that
// steps every running tween from the engine stand-in's frame loop. Not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T x);

	public static class DOTween
	{
		static readonly List<Tween> _tweens = new List<Tween>();
		static bool _hooked;
		static int _lastFrame;

		public static Sequence Sequence() => Add(new Sequence());

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
			=> Tweener.Make(null, () => getter(), x => setter(x), endValue, duration, (a, b, k) => a + (b - a) * k);

		/// <summary>Kills every running tween whose target is the given object; returns how many.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (var t in _tweens.ToArray())
				if (t.active && Equals(t.target, targetOrId)) { t.Kill(complete); n++; }
			return n;
		}

		internal static T Add<T>(T t) where T : Tween
		{
			if (!_hooked) { _hooked = true; Engine.onFrameUpdate += Update; }
			CheckReset();
			_tweens.Add(t);
			return t;
		}
		internal static void Remove(Tween t) => _tweens.Remove(t);

		// Engine.Reset starts the frame count again: tweens of the world before it are dropped.
		static void CheckReset()
		{
			if (Time.frameCount < _lastFrame) { foreach (var t in _tweens) t.active = false; _tweens.Clear(); }
			_lastFrame = Time.frameCount;
		}

		static void Update()
		{
			CheckReset();
			foreach (var t in _tweens.ToArray())
				if (t.active && t.parent == null) t.Step(Time.deltaTime);
		}
	}
}
