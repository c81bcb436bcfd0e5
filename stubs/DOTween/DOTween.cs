// Stand-in for DOTween (DG.Tweening.DOTween, Tween, Tweener, Sequence): tweens over simulated time, advanced each frame by a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only Fast exists here, while DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and
	/// LocalAxisAdd.
	/// </summary>
	public enum RotateMode
	{
		Fast
	}

	public static class DOTween
	{
		static readonly List<Tween> s_Active = new List<Tween>();
		static DOTweenComponent s_Runner;

		static DOTween()
		{
			StandIn.OnReset += () => s_Active.Clear();
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Play(new Tweener(duration, null, () =>
			{
				float start = getter();
				return f => setter(start + (endValue - start) * f);
			}));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Play(new Tweener(duration, null, () =>
			{
				Vector3 start = getter();
				return f => setter(Vector3.LerpUnclamped(start, endValue, f));
			}));
		}

		public static Sequence Sequence()
		{
			return Play(new Sequence());
		}

		// Kills every playing tween whose id (SetId) or target equals targetOrId.
		public static void Kill(object targetOrId, bool complete = false)
		{
			// DOTween's Kill returns how many tweens it killed, while this one returns nothing.
			foreach (Tween t in s_Active.ToArray())
			{
				if (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId))
					t.Kill(complete);
			}
		}

		internal static T Play<T>(T tween) where T : Tween
		{
			if (s_Runner == null)
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<DOTweenComponent>();
			}
			s_Active.Add(tween);
			return tween;
		}

		internal static void Remove(Tween tween)
		{
			s_Active.Remove(tween);
		}

		internal static void Update()
		{
			foreach (Tween t in s_Active.ToArray())
			{
				if (t.killed)
					continue;
				if (t.TargetDestroyed())
				{
					t.killed = true;
					s_Active.Remove(t);
					continue;
				}
				t.Goto(t.elapsed + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime), true);
				if (t.complete)
					t.Kill();
			}
		}
	}

	class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update();
		}
	}

	public abstract class Tween
	{
		internal object id;
		internal UnityEngine.Object target;
		internal float duration;
		internal Ease ease;
		internal bool unscaled;
		internal TweenCallback onUpdate;
		internal TweenCallback onComplete;
		internal float elapsed;
		internal bool started;
		internal bool complete;
		internal bool killed;

		public void Kill(bool complete = false)
		{
			if (killed)
				return;
			if (complete && !this.complete && !TargetDestroyed())
				Goto(duration, false);
			killed = true;
			DOTween.Remove(this);
		}

		internal virtual bool TargetDestroyed()
		{
			return (object)target != null && target == null;
		}

		// Moves to time t (clamped to the duration), applies the value and fires the callbacks;
		// byUpdate is false when Kill(true) jumps to the end (a Sequence then skips its own callbacks).
		internal void Goto(float t, bool byUpdate)
		{
			if (complete)
				return;
			if (!started)
			{
				started = true;
				Startup();
			}
			elapsed = Math.Min(t, duration);
			complete = elapsed >= duration;
			Apply(duration > 0f ? Easing.Evaluate(ease, elapsed / duration) : 1f, byUpdate);
			if (onUpdate != null)
				onUpdate();
			if (complete && onComplete != null)
				onComplete();
		}

		internal abstract void Startup();

		internal abstract void Apply(float easedFraction, bool byUpdate);
	}

	public class Tweener : Tween
	{
		readonly Func<Action<float>> m_Startup;
		Action<float> m_Apply;

		// startup reads the start value when the tween first runs and returns the setter for an eased fraction.
		internal Tweener(float duration, UnityEngine.Object target, Func<Action<float>> startup)
		{
			this.duration = duration;
			this.target = target;
			ease = Ease.OutQuad;
			m_Startup = startup;
		}

		internal override void Startup()
		{
			m_Apply = m_Startup();
		}

		internal override void Apply(float easedFraction, bool byUpdate)
		{
			m_Apply(easedFraction);
		}
	}

	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			public float start;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		readonly List<Item> m_Items = new List<Item>();

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		public Sequence Append(Tween t)
		{
			// Appending still works here after the sequence has started, and it makes the duration
			// longer. DOTween locks a Sequence once it starts and refuses further elements.
			DOTween.Remove(t);
			m_Items.Add(new Item { start = duration, tween = t });
			duration += t.duration;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			m_Items.Add(new Item { start = duration, callback = callback });
			return this;
		}

		internal override bool TargetDestroyed()
		{
			foreach (Item item in m_Items)
			{
				if (item.tween != null && item.tween.TargetDestroyed())
					return true;
			}
			return false;
		}

		internal override void Startup()
		{
		}

		internal override void Apply(float easedFraction, bool byUpdate)
		{
			float position = easedFraction * duration;
			foreach (Item item in m_Items)
			{
				if (item.start > position && !complete)
					break;
				if (item.tween != null)
				{
					item.tween.Goto(complete ? item.tween.duration : position - item.start, byUpdate);
				}
				else if (!item.fired)
				{
					item.fired = true;
					if (byUpdate)
						item.callback();
				}
			}
		}
	}
}
