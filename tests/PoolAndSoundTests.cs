// The spawn pool through TimeDestroy, and the sound switches of the settings screen across a restart.
using UnityEngine;
using Xunit;

public class PoolAndSoundTests
{
	[Fact]
	public void PooledCopiesComeBackAndWakeAgain()
	{
		GameObject prefab = Host.Prefab("hitFx");
		prefab.AddComponent<TimeDestroy>().duration = 0.5f;

		GameObject a = KSpawnPool.Spawn(prefab, new Vector3(1, 2, 0), Quaternion.identity);
		GameObject b = KSpawnPool.Spawn(prefab);
		Assert.True(a.activeSelf);
		Assert.Equal(new Vector3(1, 2, 0), a.transform.position);
		Assert.NotSame(a, b);

		// TimeDestroy hands both back after half a second: inactive, kept for reuse.
		Host.Run(6, 0.1f);
		Assert.False(a.activeSelf);
		Assert.False(b.activeSelf);
		GameObject c = KSpawnPool.Spawn(prefab, new Vector3(5, 0, 0), Quaternion.identity);
		Assert.True(c == a || c == b);
		Assert.True(c.activeSelf);
		Assert.Equal(5f, c.transform.position.x);

		// OnEnable ran again: the countdown starts over and the copy goes back once more.
		Host.Run(3, 0.1f);
		Assert.True(c.activeSelf);
		Host.Run(3, 0.1f);
		Assert.False(c.activeSelf);
	}

	// The settings screen as a scene holds it, its toggles calling Sound and Music on change.
	static MoreUIController Settings()
	{
		GameObject go = new GameObject("MoreUIController");
		go.SetActive(false);
		MoreUIController more = go.AddComponent<MoreUIController>();
		more.soundToggle = new GameObject("sound").AddComponent<UIToggle>();
		more.musicToggle = new GameObject("music").AddComponent<UIToggle>();
		more.lowEffectToggle = new GameObject("lowEffect").AddComponent<UIToggle>();
		EventDelegate.Add(more.soundToggle.onChange, more.Sound);
		EventDelegate.Add(more.musicToggle.onChange, more.Music);
		go.SetActive(true);
		return more;
	}

	[Fact]
	public void SoundSwitchesSurviveARestart()
	{
		// KConfig as the launch scene holds it; the settings screen reads only its lowSwitch.
		if (!KConfig.Instance)
		{
			GameObject config = new GameObject("KConfig");
			config.SetActive(false);
			KConfig.Instance = config.AddComponent<KConfig>();
		}
		KSoundManager.AudioEnable = true;
		KSoundManager.MusicEnable = true;
		KSoundManager.PlayMusic(new AudioClip(), false);
		AudioSource music = KSoundManager.CurrentMusicLayer.audio;
		Assert.True(music.isPlaying);

		// Both switched off on the settings screen: the music stops.
		MoreUIController more = Settings();
		Assert.True(more.soundToggle.value && more.musicToggle.value);
		UICamera.Click(more.soundToggle.gameObject);
		UICamera.Click(more.musicToggle.gameObject);
		Assert.False(music.isPlaying);

		// After a restart the next settings screen shows them off; switched on, the music plays again.
		PlayerPrefs.Reload();
		MoreUIController next = Settings();
		Assert.False(next.soundToggle.value);
		Assert.False(next.musicToggle.value);

		UICamera.Click(next.soundToggle.gameObject);
		UICamera.Click(next.musicToggle.gameObject);
		Assert.True(music.isPlaying);
		PlayerPrefs.Reload();
		Assert.True(KSoundManager.AudioEnable && KSoundManager.MusicEnable);
	}

	[Fact]
	public void AResultScreensOneShotInterludeHoldsTheMusicOnlyWhileItPlays()
	{
		KSoundManager.MusicEnable = true;
		// A looping interlude (a mount's, a skill's) holds the next music back until it is stopped.
		KSoundManager.PlayInterlude(new AudioClip(), true);
		KSoundManager.PlayMusic(new AudioClip(), false);
		AudioSource music = KSoundManager.CurrentMusicLayer.audio;
		Assert.False(music.isPlaying);
		KSoundManager.StopInterlude();
		Assert.True(music.isPlaying);

		// The success screen's two-second jingle: the map's music waits for it, then plays.
		KSoundManager.PlayInterlude(AudioClip.Create("success", 88200, 1, 44100, false), false);
		KSoundManager.PlayMusic(new AudioClip(), false);
		Assert.False(KSoundManager.CurrentMusicLayer.audio.isPlaying);
		Host.Run(150, 0.02f);
		KSoundManager.PlayMusic(new AudioClip(), false);
		Assert.True(KSoundManager.CurrentMusicLayer.audio.isPlaying);
	}
}
