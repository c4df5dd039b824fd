// A small working replacement for the DOTween tweening library, which can't be had here: real tweens that
// move linearly on the stand-in's scaled time, sequences, punches, OnComplete and Kill. Only the members
// that the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public static class DOTween
	{
		static readonly List<Tween> playing = new List<Tween>();

		public static Sequence Sequence() { return Add(new Sequence()); }

		internal static T Add<T>(T tween) where T : Tween
		{
			playing.Add(tween);
			return tween;
		}

		internal static void Remove(Tween tween) { playing.Remove(tween); }

		internal static void Clear() { playing.Clear(); }

		// Every playing tween advances once by the frame's scaled time; ended ones leave play.
		internal static void Update(float deltaTime)
		{
			foreach (Tween tween in playing.ToArray())
				if (tween.done || tween.Advance(deltaTime) >= 0)
					playing.Remove(tween);
		}
	}

	public abstract class Tween
	{
		internal bool done;
		internal TweenCallback onComplete;

		// Moves the tween on by deltaTime; the time left over once it has ended, or -1 while it runs.
		internal abstract float Advance(float deltaTime);

		protected float End(float left)
		{
			done = true;
			if (onComplete != null)
				onComplete();
			return left;
		}

		public void Kill(bool complete = false)
		{
			if (complete && !done)
				Advance(float.MaxValue);
			done = true;
		}
	}

	public class Tweener : Tween
	{
		readonly float duration;
		readonly Func<Action<float>> begin;		// Reads the start value and gives the setter for a progress 0..1
		Action<float> apply;
		float elapsed;

		internal Tweener(float duration, Func<Action<float>> begin)
		{
			this.duration = duration;
			this.begin = begin;
		}

		internal override float Advance(float deltaTime)
		{
			if (apply == null)
				apply = begin();
			elapsed += deltaTime;
			if (elapsed < duration - 1e-5f)
			{
				apply(elapsed / duration);
				return -1;
			}
			apply(1);
			return End(Math.Max(0, elapsed - duration));
		}
	}

	public class Sequence : Tween
	{
		readonly List<Tween> queue = new List<Tween>();
		int current;

		public Sequence Append(Tween tween)
		{
			DOTween.Remove(tween);
			queue.Add(tween);
			return this;
		}

		internal override float Advance(float deltaTime)
		{
			for (; current < queue.Count; current++)
			{
				deltaTime = queue[current].Advance(deltaTime);
				if (deltaTime < 0)
					return -1;
			}
			return End(deltaTime);
		}
	}

	public static class ShortcutExtensions
	{
		public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
		{
			tween.onComplete = action;
			return tween;
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { return To(duration, () => target.localScale, v => target.localScale = v, endValue); }

		public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }

		public static Tweener DOScaleY(this Transform target, float endValue, float duration) { return To(duration, () => target.localScale.y, v => target.localScale = new Vector3(target.localScale.x, v, target.localScale.z), endValue); }

		public static Tweener DOScaleZ(this Transform target, float endValue, float duration) { return To(duration, () => target.localScale.z, v => target.localScale = new Vector3(target.localScale.x, target.localScale.y, v), endValue); }

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) { return To(duration, () => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue); }

		public static Tweener DOFade(this Image target, float endValue, float duration) { return To(duration, () => target.color.a, v => target.color.a = v, endValue); }

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) { return Punch(duration, () => target.localScale, v => target.localScale = v, punch, vibrato); }

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) { return Punch(duration, () => target.eulerAngles, v => target.eulerAngles = v, punch, vibrato); }

		static Tweener To(float duration, Func<float> get, Action<float> set, float endValue)
		{
			return DOTween.Add(new Tweener(duration, () => { float from = get(); return p => set(from + (endValue - from) * p); }));
		}

		static Tweener To(float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
		{
			return DOTween.Add(new Tweener(duration, () => { Vector3 from = get(); return p => set(Vector3.Lerp(from, endValue, p)); }));
		}

		// Swings out by the punch vector and back, vibrato times (at least once), fading to end where it began.
		static Tweener Punch(float duration, Func<Vector3> get, Action<Vector3> set, Vector3 punch, int vibrato)
		{
			int swings = Math.Max(1, vibrato);
			return DOTween.Add(new Tweener(duration, () => { Vector3 from = get(); return p => set(from + punch * (float)(Math.Sin(p * swings * Math.PI) * (1 - p))); }));
		}
	}
}
