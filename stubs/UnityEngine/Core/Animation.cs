// Stand-in for the Unity engine (UnityEngine.Animator, Animation, AnimationClip, AnimationEvent, AnimatorStateInfo, AnimatorClipInfo, RuntimeAnimatorController): clips from the prefab data play in simulated time and send their events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		internal float m_Length = 1f;
		internal bool m_Loop;
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt)
		{
			int i = m_Events.Count;
			while (i > 0 && m_Events[i - 1].time > evt.time)
				i--;
			m_Events.Insert(i, evt);
		}

		internal List<AnimationEvent> EventList { get { return m_Events; } }
	}

	public sealed class RuntimeAnimatorController : Object
	{
		readonly List<AnimationClip> m_Clips;

		internal RuntimeAnimatorController(List<AnimationClip> clips)
		{
			m_Clips = clips;
		}

		public AnimationClip[] animationClips { get { return m_Clips.ToArray(); } }
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_NormalizedTime;
		internal float m_Length;

		public float normalizedTime { get { return m_NormalizedTime; } }

		/// <summary>
		/// Only the bare clip name matches here. Unity's IsName also accepts the layer-qualified
		/// name, such as "Base Layer.Idle".
		/// </summary>
		public bool IsName(string name)
		{
			return m_Name != null && m_Name == name;
		}
	}

	public struct AnimatorClipInfo
	{
		internal AnimationClip m_Clip;

		public AnimationClip clip { get { return m_Clip; } }
	}

	// Playback of one clip: advances in time and sends the events it passes.
	internal sealed class ClipPlayer
	{
		internal AnimationClip Clip;
		internal float Time;
		internal int Loops;
		internal bool Playing;
		bool m_Fresh;
		int m_Version;

		internal static List<AnimationClip> Clips(GameObject go)
		{
			if (go.m_Clips == null)
				go.m_Clips = new List<AnimationClip>();
			return go.m_Clips;
		}

		internal static AnimationClip Find(GameObject go, string name)
		{
			List<AnimationClip> clips = Clips(go);
			foreach (AnimationClip c in clips)
			{
				if (c.name == name)
					return c;
			}
			// A clip without data: length 1, no events.
			AnimationClip blank = new AnimationClip();
			blank.name = name;
			clips.Add(blank);
			return blank;
		}

		internal void Play(AnimationClip clip, float normalizedTime)
		{
			m_Version++;
			Clip = clip;
			Loops = 0;
			float n = Math.Max(0f, normalizedTime);
			if (clip.m_Loop)
				n -= (float)Math.Floor(n);
			if (!clip.m_Loop && n >= 1f)
			{
				Time = clip.m_Length;
				Playing = false;
				return;
			}
			Time = n * clip.m_Length;
			Playing = true;
			m_Fresh = true;
		}

		internal void Stop()
		{
			m_Version++;
			Playing = false;
		}

		internal void Reset()
		{
			Stop();
			Clip = null;
			Time = 0f;
			Loops = 0;
		}

		internal float NormalizedTime
		{
			get
			{
				if (Clip == null)
					return 0f;
				if (Clip.m_Length <= 0f)
					return 1f;
				// A finished non-looping clip stays at 1 here, because Tick stops it at its end.
				// In Unity, the normalized time of a non-looping state keeps growing past 1.
				return Loops + Time / Clip.m_Length;
			}
		}

		internal void Tick(Behaviour owner, float dt)
		{
			if (!Playing || dt <= 0f)
				return;
			AnimationClip clip = Clip;
			int version = m_Version;
			float start = Time;
			float end = Time + dt;
			bool inclusive = m_Fresh;
			m_Fresh = false;
			for (int guard = 0; guard < 1000; guard++)
			{
				float segmentEnd = Math.Min(end, clip.m_Length);
				foreach (AnimationEvent e in clip.EventList.ToArray())
				{
					if (e.time > segmentEnd || e.time < start || (e.time == start && !inclusive))
						continue;
					if (!World.SendMessage(owner.m_GameObject, e.functionName, null, SendMessageOptions.DontRequireReceiver) && owner.m_GameObject.activeInHierarchy)
						StandIn.ReportError("AnimationEvent '" + e.functionName + "' on animation '" + clip.name + "' has no receiver! (" + owner.name + ")");
					if (version != m_Version || !owner.isActiveAndEnabled)
						return;
				}
				if (end < clip.m_Length)
				{
					Time = end;
					return;
				}
				if (!clip.m_Loop || clip.m_Length <= 0f)
				{
					Time = clip.m_Length;
					Playing = false;
					return;
				}
				Loops++;
				end -= clip.m_Length;
				start = 0f;
				inclusive = true;
				Time = 0f;
			}
		}
	}

	public class Animator : Behaviour
	{
		float m_Speed = 1f;
		[NonSerialized]
		readonly ClipPlayer m_Player = new ClipPlayer();

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			// Each read builds a new controller from the GameObject's clips, and it is never null.
			// Unity returns the assigned controller asset itself, or null when none is set.
			get { return new RuntimeAnimatorController(ClipPlayer.Clips(m_GameObject)); }
		}

		// As in Unity, an inactive Animator ignores Play; without a time, playing the current state again does not restart it.
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (!isActiveAndEnabled)
				return;
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (m_Player.Clip != null && m_Player.Clip.name == stateName)
					return;
				normalizedTime = 0f;
			}
			// An unknown state name plays a blank one-second clip here. Unity's Animator only logs
			// a warning that the state could not be found.
			m_Player.Play(ClipPlayer.Find(m_GameObject, stateName), normalizedTime);
		}

		// Hash 0 means the current state (the first clip when none plays yet).
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			// A nonzero hash does nothing here, while Unity's Animator plays the state with that
			// name hash.
			if (!isActiveAndEnabled || stateNameHash != 0)
				return;
			AnimationClip clip = m_Player.Clip;
			if (clip == null)
			{
				List<AnimationClip> clips = ClipPlayer.Clips(m_GameObject);
				if (clips.Count == 0)
					return;
				clip = clips[0];
			}
			m_Player.Play(clip, float.IsNegativeInfinity(normalizedTime) ? m_Player.NormalizedTime : normalizedTime);
		}

		public void Rebind()
		{
			m_Player.Reset();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimationClip clip = m_Player.Clip;
			return new AnimatorStateInfo
			{
				m_Name = clip != null ? clip.name : null,
				m_NormalizedTime = m_Player.NormalizedTime,
				m_Length = clip != null ? clip.m_Length : 0f
			};
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			if (m_Player.Clip == null)
				return new AnimatorClipInfo[0];
			return new[] { new AnimatorClipInfo { m_Clip = m_Player.Clip } };
		}

		internal void Tick(float dt)
		{
			m_Player.Tick(this, dt * m_Speed);
		}

		internal override void EngineEnable()
		{
			World.AddListed(World.s_Tickers, (Component)this);
		}

		// Deactivation resets the Animator's state, as Unity does.
		internal override void EngineDisable()
		{
			m_Player.Reset();
		}
	}

	public class Animation : Behaviour
	{
		[NonSerialized]
		readonly ClipPlayer m_Player = new ClipPlayer();

		public bool isPlaying { get { return m_Player.Playing; } }

		// Plays the default clip (the first clip of the data).
		public bool Play()
		{
			List<AnimationClip> clips = ClipPlayer.Clips(m_GameObject);
			if (clips.Count == 0 || !isActiveAndEnabled)
				return false;
			m_Player.Play(clips[0], 0f);
			return true;
		}

		public bool Play(string animation)
		{
			if (!isActiveAndEnabled)
				return false;
			// An unknown name still plays a blank clip here and returns true. Unity's
			// Animation.Play returns false for a clip it cannot find.
			m_Player.Play(ClipPlayer.Find(m_GameObject, animation), 0f);
			return true;
		}

		public void Stop()
		{
			m_Player.Stop();
		}

		internal void Tick(float dt)
		{
			m_Player.Tick(this, dt);
		}

		internal override void EngineEnable()
		{
			World.AddListed(World.s_Tickers, (Component)this);
		}

		internal override void EngineDisable()
		{
			m_Player.Stop();
		}
	}
}
