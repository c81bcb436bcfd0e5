// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip): playback state only; nothing is heard.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get { return 1f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;

		bool m_Playing;
		float m_StartTime;

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || clip == null)
					return false;
				return loop || Time.time - m_StartTime < clip.length / Mathf.Abs(pitch);
			}
		}

		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.time;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}
}
