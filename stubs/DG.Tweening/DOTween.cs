// Stand-in for the DOTween tween library (DG.Tweening): tweens that really move values each frame,
// ticked with scaled time by a hidden DontDestroyOnLoad object. Only the calls the game makes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Real DOTween has many more eases, such as the Cubic, Expo, Elastic and Bounce families; this
	/// stub knows only these six, and any value not handled in Evaluate runs linear.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, InOutQuint }

	/// <summary>
	/// Real DOTween also has LoopType.Incremental; this stub offers only Restart and Yoyo.
	/// </summary>
	public enum LoopType { Restart, Yoyo }

	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public class Tween
	{
		internal object target;
		internal float duration, delay, elapsed, waited;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1, completedLoops;
		internal LoopType loopType;
		internal bool speedBased, started, killed;
		internal TweenCallback onComplete;
		internal Action begin;
		internal Action<float> apply;
		internal Func<float> distance;

		/// <summary>Seconds of one loop; for a speed-based tween, known once it has started or been forced.</summary>
		public float Duration() { return duration; }

		/// <summary>Takes the start value now, and for a speed-based tween turns speed into seconds.</summary>
		public void ForceInit()
		{
			if (started)
			{
				return;
			}
			started = true;
			begin();
			if (speedBased)
			{
				duration = duration > 0 ? distance() / duration : 0;
			}
		}

		/// <summary>Advances the tween; true once it is complete or killed.</summary>
		internal bool Tick(float dt)
		{
			if (killed || (target is UnityEngine.Object o && !o))
			{
				return true;
			}
			waited += dt;
			if (waited < delay)
			{
				return false;
			}
			ForceInit();
			elapsed += Mathf.Min(dt, waited - delay);
			while (true)
			{
				float t = duration <= 0 ? 1 : Mathf.Min(1, elapsed / duration);
				bool backwards = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
				apply(Evaluate(ease, backwards ? 1 - t : t));
				if (t < 1)
				{
					return false;
				}
				completedLoops++;
				elapsed -= duration;
				if (loops != -1 && completedLoops >= loops)
				{
					if (onComplete != null)
					{
						onComplete();
					}
					return true;
				}
				if (duration <= 0)
				{
					return false;
				}
			}
		}

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
				case Ease.InOutQuint: return t < 0.5f ? 16 * t * t * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 5) / 2;
				default: return t;
			}
		}
	}

	public sealed class Tweener : Tween { }

	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static GameObject _ticker;

		/// <summary>
		/// Real DOTween.To has overloads for float, int, Vector3 and other value types; this stub
		/// has only the Color one.
		/// </summary>
		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Create(getter, setter, endValue, duration, Color.Lerp, (a, b) => 0f);
		}

		/// <summary>Stops the target's tweens where they are, without their OnComplete.</summary>
		public static int Kill(object target)
		{
			int killed = 0;
			// DOTween.Kill also matches a tween's id set with SetId; this stub has no ids and
			// compares only the target, with object.Equals.
			foreach (Tween t in _tweens)
			{
				if (!t.killed && Equals(t.target, target))
				{
					t.killed = true;
					killed++;
				}
			}
			return killed;
		}

		internal static Tweener Create<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
		{
			T start = default(T);
			Tweener tween = new Tweener { duration = duration };
			tween.begin = () => start = getter();
			tween.apply = p => setter(lerp(start, endValue, p));
			tween.distance = () => distance(start, endValue);
			_tweens.Add(tween);
			if (!_ticker)
			{
				_ticker = new GameObject("DOTween", typeof(TweenTicker));
				UnityEngine.Object.DontDestroyOnLoad(_ticker);
			}
			return tween;
		}

		internal static void Tick(float dt)
		{
			foreach (Tween t in _tweens.ToArray())
			{
				if (t.Tick(dt))
				{
					_tweens.Remove(t);
				}
			}
		}
	}

	internal class TweenTicker : MonoBehaviour
	{
		private void Update()
		{
			DOTween.Tick(Time.deltaTime);
		}
	}

	public static class ShortcutExtensions
	{
		private static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return Vector3.Lerp(a, b, t); }
		private static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

		public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration)
		{
			return DOTween.Create(() => transform.position, v => transform.position = v, endValue, duration, Lerp, Vector3.Distance).SetTarget(transform);
		}

		public static Tweener DOMoveY(this Transform transform, float endValue, float duration)
		{
			return DOTween.Create(() => transform.position.y, y => transform.position = new Vector3(transform.position.x, y, transform.position.z),
				endValue, duration, Lerp, (a, b) => Mathf.Abs(b - a)).SetTarget(transform);
		}

		public static Tweener DOLocalMove(this Transform transform, Vector3 endValue, float duration)
		{
			return DOTween.Create(() => transform.localPosition, v => transform.localPosition = v, endValue, duration, Lerp, Vector3.Distance).SetTarget(transform);
		}

		public static Tweener DOLocalMoveY(this Transform transform, float endValue, float duration)
		{
			return DOTween.Create(() => transform.localPosition.y, y => transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z),
				endValue, duration, Lerp, (a, b) => Mathf.Abs(b - a)).SetTarget(transform);
		}

		/// <summary>Shakes the scale by punch, vibrato times, fading out; elasticity below 1 softens the swing back.</summary>
		public static Tweener DOPunchScale(this Transform transform, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Func<Vector3, Vector3, float, Vector3> shake = (start, p, t) =>
			{
				float swing = Mathf.Sin(t * Mathf.PI * vibrato);
				return start + p * (swing < 0 ? swing * Mathf.Clamp01(elasticity) : swing) * (1 - t);
			};
			return DOTween.Create(() => transform.localScale, v => transform.localScale = v, punch, duration, shake, (a, b) => 0f).SetTarget(transform).SetEase(Ease.Linear);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
		public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }

		/// <summary>-1 loops forever.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}
	}
}
