// Stand-in for the Unity engine (UnityEngine.ParticleSystem): play state and lifetime only; nothing is emitted.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		/// <summary>
		/// Of Unity's main module, this stub exposes only duration and loop.
		/// </summary>
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public float duration
			{
				get { return system.duration; }
				set { system.duration = value; }
			}

			public bool loop
			{
				get { return system.loop; }
				set { system.loop = value; }
			}
		}

		// Unity's defaults for a new particle system.
		float duration = 5f;
		bool loop = true;
		float startLifetime = 5f;
		bool playOnAwake = true;

		bool m_Started;
		bool m_Stopped;
		float m_PlayTime;
		float m_StopTime;
		bool m_Cleared;

		public MainModule main { get { return new MainModule(this); } }

		float EmissionEnd
		{
			get
			{
				float end = loop ? float.PositiveInfinity : m_PlayTime + duration;
				return m_Stopped && m_StopTime < end ? m_StopTime : end;
			}
		}

		public bool isPlaying
		{
			get { return m_Started && !m_Stopped && Time.time < EmissionEnd + startLifetime; }
		}

		public void Play()
		{
			if (isPlaying)
				return;
			m_Started = true;
			m_Stopped = false;
			m_Cleared = false;
			m_PlayTime = Time.time;
		}

		public void Stop()
		{
			if (!m_Started || m_Stopped)
				return;
			m_Stopped = true;
			m_StopTime = Time.time;
		}

		/// <summary>
		/// Unity removes every particle at once. Here Clear only sets a flag, and AliveSelf reports
		/// the system dead only once Stop was called or emission has ended.
		/// </summary>
		public void Clear()
		{
			m_Cleared = true;
		}

		// Play on awake: the system starts afresh each time its object becomes active.
		internal override void EngineEnable()
		{
			if (!playOnAwake)
				return;
			m_Started = true;
			m_Stopped = false;
			m_Cleared = false;
			m_PlayTime = Time.time;
		}

		// Deactivating the object ends its particles.
		internal override void EngineDisable()
		{
			m_Started = false;
		}

		public bool IsAlive(bool withChildren = true)
		{
			if (AliveSelf())
				return true;
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
				{
					if (child != this && child.AliveSelf())
						return true;
				}
			}
			return false;
		}

		bool AliveSelf()
		{
			if (!m_Started)
				return false;
			if (m_Cleared && (m_Stopped || Time.time >= EmissionEnd))
				return false;
			return Time.time < EmissionEnd + startLifetime;
		}
	}
}
