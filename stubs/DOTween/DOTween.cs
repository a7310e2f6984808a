// Stand-in for DOTween (DG.Tweening): a small tween engine ticked once a frame by the engine
// loop. Tweens really interpolate their values over time, with eases or curves, delays, loops
// (restart or yoyo, -1 forever), speed-based durations, pause, goto, kill and callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();
	/// <summary>
	/// Only seven eases exist here; DOTween has many more, such as OutBounce or InOutBack, which
	/// code using this stub cannot name.
	/// </summary>
	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad }
	public enum LoopType { Restart, Yoyo }
	public enum UpdateType { Normal }
	public enum RotateMode { Fast }

	public class Tween
	{
		internal object target;
		internal float duration, delay, elapsed, waited;
		internal int loops = 1, completed;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve curve;
		internal bool speedBased, autoKill = true, independent, paused, started, active = true;
		internal Action startup;
		internal Action<float> apply;
		internal Func<float> distance;
		internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

		public int CompletedLoops() { return completed; }
		public void Pause() { paused = true; }
		public void TogglePause() { paused = !paused; }
		public void Kill() { Kill(false); }
		public void Kill(bool complete)
		{
			if (!active) return;
			if (complete) { Begin(); Apply(loops < 0 ? 1 : End()); onComplete?.Invoke(); }
			active = false;
			DOTween.tweens.Remove(this);
		}
		public void Goto(float to, bool andPlay)
		{
			Begin();
			waited = delay;
			elapsed = to;
			Apply(Position());
			paused = !andPlay;
		}

		float End() { return loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1; }
		// The eased 0..1 position within the current loop (yoyo runs odd loops backwards).
		float Position()
		{
			float p = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
			return loopType == LoopType.Yoyo && completed % 2 == 1 ? 1 - p : p;
		}
		void Apply(float p) { apply(curve != null ? curve.Evaluate(p) : DOTween.Evaluate(ease, p)); }
		void Begin()
		{
			if (started) return;
			started = true;
			startup?.Invoke();
			if (speedBased && distance != null) duration = duration > 0 ? distance() / duration : 0;
			onStart?.Invoke();
		}

		internal void Tick(float dt)
		{
			if (paused) return;
			if (target is UnityEngine.Object && !(UnityEngine.Object)target) { Kill(false); return; }
			if (waited < delay) { waited += dt; if (waited < delay) return; dt = waited - delay; }
			Begin();
			elapsed += dt;
			while (elapsed >= duration && active)
			{
				elapsed -= duration;
				completed++;
				Apply(loopType == LoopType.Yoyo && completed % 2 == 0 ? 0 : 1);
				onUpdate?.Invoke();
				onStepComplete?.Invoke();
				if (loops >= 0 && completed >= loops)
				{
					onComplete?.Invoke();
					if (autoKill) Kill(false); else paused = true;
					return;
				}
				if (duration <= 0) return;
			}
			Apply(Position());
			onUpdate?.Invoke();
		}
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();

		// Called once a frame by the engine loop.
		internal static void Tick(float dt, float unscaledDt)
		{
			foreach (Tween t in tweens.ToList()) if (t.active) t.Tick(t.independent ? unscaledDt : dt);
		}
		internal static void KillTarget(object target) { foreach (Tween t in tweens.Where(t => t.target == target).ToList()) t.Kill(false); }
		public static int KillAll() { int n = tweens.Count; foreach (Tween t in tweens.ToList()) t.Kill(false); return n; }

		internal static float Evaluate(Ease e, float p)
		{
			switch (e)
			{
				case Ease.Linear: return p;
				case Ease.InSine: return 1 - Mathf.Cos(p * Mathf.PI / 2);
				case Ease.OutSine: return Mathf.Sin(p * Mathf.PI / 2);
				case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * p) - 1) / 2;
				case Ease.InQuad: return p * p;
				case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : 1 - (-2 * p + 2) * (-2 * p + 2) / 2;
				default: return 1 - (1 - p) * (1 - p);
			}
		}

		internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, float> dist = null)
		{
			Tweener t = new Tweener { target = target, duration = duration };
			T start = default(T);
			t.startup = () => start = getter();
			t.apply = p => setter(lerp(start, endValue, p));
			if (dist != null) t.distance = () => dist(start, endValue);
			tweens.Add(t);
			return t;
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Make(setter.Target, getter, setter, endValue, duration, Mathf.LerpUnclamped, (a, b) => Mathf.Abs(b - a));
		}
		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Make(setter.Target, getter, setter, endValue, duration, (a, b, p) => (int)Math.Round(a + (b - a) * p), (a, b) => Math.Abs(b - a));
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
		public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType type) where T : Tween { t.loopType = type; return t.SetLoops(loops); }
		public static T SetUpdate<T>(this T t, UpdateType type, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
		public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { t.speedBased = isSpeedBased; return t; }
		public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
		public static T OnStart<T>(this T t, TweenCallback a) where T : Tween { t.onStart = a; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback a) where T : Tween { t.onUpdate = a; return t; }
		public static T OnStepComplete<T>(this T t, TweenCallback a) where T : Tween { t.onStepComplete = a; return t; }
		public static T OnComplete<T>(this T t, TweenCallback a) where T : Tween { t.onComplete = a; return t; }
	}

	// The DO* shortcuts on engine components.
	public static class ShortcutExtensions
	{
		static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return Vector3.LerpUnclamped(a, b, p); }
		static float Distance(Vector3 a, Vector3 b) { return (b - a).magnitude; }

		/// <summary>
		/// snapping is ignored in this stub; in DOTween, snapping true rounds the tweened values to
		/// whole numbers.
		/// </summary>
		public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false)
		{
			return DOTween.Make(t, () => t.localPosition, v => t.localPosition = v, end, duration, Lerp, Distance);
		}
		public static Tweener DOScale(this Transform t, Vector3 end, float duration)
		{
			return DOTween.Make(t, () => t.localScale, v => t.localScale = v, end, duration, Lerp, Distance);
		}
		public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
		{
			Quaternion to = Quaternion.Euler(end);
			return DOTween.Make(t, () => t.localRotation, q => t.localRotation = q, to, duration, Quaternion.Slerp);
		}
		/// <summary>
		/// snapping is ignored here too, unlike DOTween, which rounds to whole numbers.
		/// </summary>
		public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration, bool snapping = false)
		{
			return DOTween.Make(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, (a, b, p) => a + (b - a) * p, (a, b) => (b - a).magnitude);
		}
		public static Tweener DOFade(this UnityEngine.UI.Graphic g, float end, float duration)
		{
			return DOTween.Make(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, end, duration, Mathf.LerpUnclamped);
		}
		public static Tweener DOFade(this CanvasGroup g, float end, float duration)
		{
			return DOTween.Make(g, () => g.alpha, a => g.alpha = a, end, duration, Mathf.LerpUnclamped);
		}

		// Random offsets within strength, fading out over the duration, back to the start at the end.
		static Tweener Shake(Transform t, DOGetter<Vector3> get, DOSetter<Vector3> set, float duration, Vector3 strength, int vibrato, float randomness)
		{
			Vector3 origin = Vector3.zero;
			Tweener tw = DOTween.Make(t, get, set, Vector3.zero, duration, (a, b, p) =>
			{
				if (p >= 1) return origin;
				float phase = p * vibrato * Mathf.PI * 2, fade = 1 - p;
				float r = randomness / 180f;
				return origin + new Vector3(strength.x * Mathf.Sin(phase + UnityEngine.Random.Range(-r, r)),
					strength.y * Mathf.Sin(phase * 1.3f + UnityEngine.Random.Range(-r, r)),
					strength.z * Mathf.Sin(phase * 0.7f + UnityEngine.Random.Range(-r, r))) * fade;
			});
			Action start = tw.startup;
			tw.startup = () => { start(); origin = get(); };
			tw.ease = Ease.Linear;
			return tw;
		}
		public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false)
		{
			return t.DOShakePosition(duration, Vector3.one * strength, vibrato, randomness, snapping);
		}
		/// <summary>
		/// snapping is ignored in this stub, unlike DOTween, which rounds the shaken values to
		/// whole numbers.
		/// </summary>
		public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false)
		{
			return Shake(t, () => t.localPosition, v => t.localPosition = v, duration, strength, vibrato, randomness);
		}
		public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90)
		{
			return t.DOShakeRotation(duration, Vector3.one * strength, vibrato, randomness);
		}
		public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90)
		{
			return Shake(t, () => t.localEulerAngles, v => t.localEulerAngles = v, duration, strength, vibrato, randomness);
		}
	}
}
