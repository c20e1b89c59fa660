using UnityEngine;

/// <summary>
/// Plays the sound effects, the music (two layers, so one can fade into the other) and the
/// interludes that pause the music. The sound and music switches are device settings kept in
/// PlayerPrefs, so they survive a restart.
/// </summary>
public static class KSoundManager
{
	const float FadeTime = 1f;

	/// <summary>
	/// One music layer: its AudioSource (audio) plays a clip in a loop, numberOfPlays counts the
	/// loops, and fade moves its volume by that much a second.
	/// </summary>
	public class MusicLayer : MonoBehaviour
	{
		public int numberOfPlays;
		internal float fade;
		internal float lastTime;

		void Update()
		{
			// The clip's time goes back to the start each time it has played through.
			if (audio.isPlaying && audio.time < lastTime)
			{
				numberOfPlays++;
			}
			lastTime = audio.time;
			if (fade != 0)
			{
				audio.volume = Mathf.Clamp01(audio.volume + fade * Time.deltaTime);
				if (audio.volume == 0)
				{
					audio.Stop();
				}
				if (audio.volume == 0 || audio.volume == 1)
				{
					fade = 0;
				}
			}
		}
	}

	static MusicLayer[] g_layers;
	static MusicLayer g_current;
	static AudioSource g_interlude;
	static AudioSource g_sound;

	public static bool AudioEnable
	{
		get { return PlayerPrefs.GetInt("AudioEnable", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("AudioEnable", value ? 1 : 0);
			PlayerPrefs.Save();
			if (!value && g_sound)
			{
				g_sound.Stop();
			}
		}
	}

	/// <summary>
	/// Switching off stops what plays; switching on plays the current music again.
	/// </summary>
	public static bool MusicEnable
	{
		get { return PlayerPrefs.GetInt("MusicEnable", 1) == 1; }
		set
		{
			// The toggles set it again when they are shown; that must not restart the music.
			if (value == MusicEnable)
			{
				return;
			}
			PlayerPrefs.SetInt("MusicEnable", value ? 1 : 0);
			PlayerPrefs.Save();
			if (!value && g_interlude)
			{
				g_interlude.Stop();
				g_layers[0].audio.Stop();
				g_layers[1].audio.Stop();
			}
			else if (value && g_current && !InterludeHolds)
			{
				g_current.audio.volume = 1;
				g_current.audio.Play();
			}
		}
	}

	/// <summary>
	/// The layer of the music last played; null before any and after StopMusic.
	/// </summary>
	public static MusicLayer CurrentMusicLayer
	{
		get { return g_current; }
	}

	// A looping interlude holds the music back until StopInterlude; a one-shot only while it plays.
	static bool InterludeHolds
	{
		get { return g_interlude.clip && (g_interlude.loop || g_interlude.isPlaying); }
	}

	// Made on first use and kept across levels.
	static void Init()
	{
		if (!g_interlude)
		{
			GameObject go = new GameObject("KSoundManager");
			Object.DontDestroyOnLoad(go);
			g_interlude = go.AddComponent<AudioSource>();
			g_sound = go.AddComponent<AudioSource>();
			g_layers = new MusicLayer[2];
			for (int i = 0; i < g_layers.Length; i++)
			{
				GameObject layer = new GameObject("MusicLayer");
				layer.transform.parent = go.transform;
				layer.AddComponent<AudioSource>().loop = true;
				g_layers[i] = layer.AddComponent<MusicLayer>();
			}
		}
	}

	public static void PlayAudio(AudioClip clip)
	{
		if (AudioEnable && clip)
		{
			Init();
			g_sound.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// With fade the new music fades in on the other layer while the last one fades out; without,
	/// the last one stops at once.
	/// </summary>
	public static void PlayMusic(AudioClip clip, bool fade)
	{
		Init();
		MusicLayer last = g_current;
		g_current = last == g_layers[0] ? g_layers[1] : g_layers[0];
		if (last)
		{
			last.fade = fade ? -1 / FadeTime : 0;
			if (!fade)
			{
				last.audio.Stop();
			}
		}
		g_current.audio.clip = clip;
		g_current.audio.volume = fade ? 0 : 1;
		g_current.fade = fade ? 1 / FadeTime : 0;
		g_current.numberOfPlays = 0;
		g_current.lastTime = 0;
		if (MusicEnable && !InterludeHolds)
		{
			g_current.audio.Play();
		}
	}

	public static void StopMusic()
	{
		if (g_current)
		{
			g_current.audio.Stop();
			g_current = null;
		}
	}

	/// <summary>
	/// The music pauses; StopInterlude plays it again.
	/// </summary>
	public static void PlayInterlude(AudioClip clip, bool loop)
	{
		Init();
		if (g_current)
		{
			g_current.audio.Pause();
		}
		g_interlude.clip = clip;
		g_interlude.loop = loop;
		if (MusicEnable)
		{
			g_interlude.Play();
		}
	}

	public static void StopInterlude()
	{
		if (g_interlude && g_interlude.clip)
		{
			g_interlude.Stop();
			g_interlude.clip = null;
			if (MusicEnable && g_current)
			{
				g_current.audio.Play();
			}
		}
	}
}
