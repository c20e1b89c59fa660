// Stand-in for Unity's audio: clips, sources and the listener keep their state; nothing is heard.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		[SerializeField]
		private float _length;

		// In seconds; a placeholder clip made with new has no length and never runs out.
		public float length
		{
			get { return _length; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, _length = (float)lengthSamples / frequency };
		}
	}

	// The play position follows real time (audio ignores the time scale) and wraps or ends at the clip's length.
	public sealed class AudioSource : Behaviour
	{
		[SerializeField]
		private AudioClip _clip;
		public float volume = 1f;
		public bool loop;
		private bool _playing;
		private float _position;
		private float _since;

		public AudioClip clip
		{
			get { return _clip; }
			set
			{
				_clip = value;
				Stop();
			}
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return _playing;
			}
		}

		public float time
		{
			get
			{
				Advance();
				return _position;
			}
			set
			{
				Advance();
				_position = value;
			}
		}

		// Starts, or goes on from where Pause left it, as in Unity 4.
		public void Play()
		{
			Advance();
			_playing = _clip != null;
			_since = Time.realtimeSinceStartup;
		}

		public void Pause()
		{
			Advance();
			_playing = false;
		}

		public void Stop()
		{
			_playing = false;
			_position = 0f;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
		}

		private void Advance()
		{
			if (!_playing)
			{
				return;
			}
			float now = Time.realtimeSinceStartup, length = _clip ? _clip.length : 0f;
			_position += now - _since;
			_since = now;
			if (length > 0f && _position >= length)
			{
				if (loop)
				{
					_position %= length;
				}
				else
				{
					Stop();
				}
			}
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
