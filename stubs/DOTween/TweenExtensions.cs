// Stand-in for DOTween (DG.Tweening.TweenSettingsExtensions, ShortcutExtensions): chained settings and the Transform shortcuts the game calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// These setters have no null or active check. A null tween throws NullReferenceException here,
	/// and a killed tween still takes the setting. DOTween's settings methods return either one
	/// unchanged.
	/// </summary>
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		// true: advance with unscaled time (ignores Time.timeScale).
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.unscaled = isIndependentUpdate;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.id = id;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOTween.Play(new Tweener(duration, target, () =>
			{
				Vector3 start = target.localScale;
				Vector3 end = new Vector3(endValue, endValue, endValue);
				return f => target.localScale = Vector3.LerpUnclamped(start, end, f);
			}));
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.Play(new Tweener(duration, target, () =>
			{
				float start = target.position.y;
				return f =>
				{
					Vector3 p = target.position;
					p.y = start + (endValue - start) * f;
					target.position = p;
				};
			}));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Play(new Tweener(duration, target, () =>
			{
				Vector3 start = target.localPosition;
				return f => target.localPosition = Vector3.LerpUnclamped(start, endValue, f);
			}));
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.Play(new Tweener(duration, target, () =>
			{
				float start = target.localPosition.y;
				return f =>
				{
					Vector3 p = target.localPosition;
					p.y = start + (endValue - start) * f;
					target.localPosition = p;
				};
			}));
		}

		// RotateMode.Fast: each Euler axis turns the short way (at most 180 degrees).
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.Play(new Tweener(duration, target, () =>
			{
				Vector3 start = target.localEulerAngles;
				Vector3 change = new Vector3(ShortAngle(endValue.x - start.x), ShortAngle(endValue.y - start.y), ShortAngle(endValue.z - start.z));
				return f => target.localRotation = Quaternion.Euler(start + change * f);
			}));
		}

		static float ShortAngle(float delta)
		{
			delta %= 360f;
			if (delta > 180f)
				delta -= 360f;
			else if (delta < -180f)
				delta += 360f;
			return delta;
		}
	}
}
