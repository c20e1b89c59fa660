// The saved game (the archive file and its backup copy), the settings and KConfig's flags, and the lives survive a restart.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SaveTests
{
	// A restart: the process ends (KGameState's archive leaves memory), PlayerPrefs are read again and
	// the launch scene's KGameState loads the archive file.
	static void Restart()
	{
		KGameState.Save();
		foreach (string name in new[] { "g_persistentArchive", "g_temporaryArchive" })
		{
			typeof(KGameState).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
		PlayerPrefs.Reload();
		Object.DestroyImmediate(new GameObject("KGameState").AddComponent<KGameState>().gameObject);
	}

	// KConfig as the launch scene holds it: Awake reads the flags; it is then kept from its Start.
	static KConfig Config()
	{
		KConfig config = new GameObject("KConfig").AddComponent<KConfig>();
		config.gameObject.SetActive(false);
		return config;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	// The settings panel as the map scene holds it, its toggles wired to its methods; Start shows the stored settings.
	static MoreWidget Settings()
	{
		GameObject go = new GameObject("MoreWidget");
		MoreWidget more = go.AddComponent<MoreWidget>();
		more.widget = go;
		more.soundToggle = Child<UIToggle>(go, "sound");
		more.musicToggle = Child<UIToggle>(go, "music");
		more.lowEffectToggle = Child<UIToggle>(go, "lowEffect");
		more.pushToggle = Child<UIToggle>(go, "push");
		more.messageButton = Child<UIButton>(go, "message");
		more.infoButton = Child<UIButton>(go, "info");
		more.appraiseButton = Child<UIButton>(go, "appraise");
		more.moreGameButton = Child<UIButton>(go, "moreGame");
		EventDelegate.Add(more.lowEffectToggle.onChange, more.LowEffect);
		EventDelegate.Add(more.pushToggle.onChange, more.Push);
		Host.Step(0.02f);
		return more;
	}

	[Fact]
	public void SavedGameComesBackAfterARestartAndFromItsBackup()
	{
		KGameState.Synchronise();
		KGameState.Coin = 1234;
		KGameState.Stone = 56;
		KGameState.SetInt("saves.int", 7);
		KGameState.SetFloat("saves.float", 2.5f);
		KGameState.SetString("saves.text", "kept");

		for (int i = 0; i < 2; i++)
		{
			Restart();
			Assert.Equal(1234, KGameState.Coin);
			Assert.Equal(56, KGameState.Stone);
			Assert.Equal(7, KGameState.GetInt("saves.int"));
			Assert.Equal(2.5f, KGameState.GetFloat("saves.float"));
			Assert.Equal("kept", KGameState.GetString("saves.text"));
			// The local file lost: the next start reads the backup copy.
			File.Delete(Path.Combine(Application.persistentDataPath, KFileUtils.archiveFile));
		}
		KGameState.DeleteKey("saves.int");
		KGameState.DeleteKey("saves.float");
		KGameState.DeleteKey("saves.text");
		KGameState.Save();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, KFileUtils.archiveFile)));
	}

	[Fact]
	public void LowEffectsAndPushSwitchesSurviveARestart()
	{
		KGameState.Synchronise();
		KConfig config = Config();
		MoreWidget more = Settings();
		bool low = more.lowEffectToggle.value, push = more.pushToggle.value;
		Assert.Equal(low, config.lowSwitch);
		Assert.Equal(push, config.pushSwitch);
		UICamera.Click(more.lowEffectToggle.gameObject);
		UICamera.Click(more.pushToggle.gameObject);
		Object.DestroyImmediate(more.gameObject);
		Object.DestroyImmediate(config.gameObject);

		Restart();
		config = Config();
		more = Settings();
		Assert.Equal(!low, more.lowEffectToggle.value);
		Assert.Equal(!push, more.pushToggle.value);
		Assert.Equal(!low, config.lowSwitch);
		UICamera.Click(more.lowEffectToggle.gameObject);
		UICamera.Click(more.pushToggle.gameObject);
		Assert.Equal(low, config.lowSwitch);
		Assert.Equal(push, config.pushSwitch);
		Object.DestroyImmediate(more.gameObject);
		Object.DestroyImmediate(config.gameObject);
	}

	[Fact]
	public void EveryStoredKConfigValueSurvivesItsAwake()
	{
		// Kept for one session only, by design, or stored but never read back (flags no code sets).
		string[] session = { "startFreeCloth", "timeDistanceModeHasFail", "endlessLevelName", "killSeckRateValue", "playerPackRateValue",
			"voteNoticeText", "endlessScore", "endlessMaxScore", "isShowNewYear1", "isShowNewYear2", "isShowNewYear3", "isShowNewYear4", "hasGotLifePack" };
		PropertyInfo[] values = typeof(KConfig).GetProperties(BindingFlags.Public | BindingFlags.Instance)
			.Where(p => p.DeclaringType == typeof(KConfig) && p.SetMethod != null && p.SetMethod.IsPublic && !session.Contains(p.Name)
				&& (p.PropertyType == typeof(bool) || p.PropertyType == typeof(int) || p.PropertyType == typeof(string))).ToArray();
		Func<PropertyInfo, bool, object> value = (p, set) => p.PropertyType == typeof(bool) ? set : p.PropertyType == typeof(int) ? (object)(set ? 3 : 0) : set ? "x" : "";
		KGameState.Synchronise();
		KConfig config = Config();
		object[] before = values.Select(p => p.GetValue(config)).ToArray();
		foreach (PropertyInfo p in values)
		{
			p.SetValue(config, value(p, !Equals(p.GetValue(config), value(p, true))));
		}
		object[] changed = values.Select(p => p.GetValue(config)).ToArray();
		Object.DestroyImmediate(config.gameObject);

		Restart();
		config = Config();
		Assert.Empty(values.Where((p, i) => !Equals(p.GetValue(config), changed[i])).Select(p => p.Name));
		for (int i = 0; i < values.Length; i++)
		{
			values[i].SetValue(config, before[i]);
		}
		Object.DestroyImmediate(config.gameObject);
	}

	[Fact]
	public void ChosenGliderSuitIsReadBackFromTheSave()
	{
		KGameState.Synchronise();
		// The shop's glider suit 2 (bought for good) and the glider prefab it dresses.
		KItemParaglider item = Host.Prefab("glider2").AddComponent<KItemParaglider>();
		item.suitNumber = 2;
		item.currentCount = -1;
		Func<KParaglider> prefab = () => Host.Prefab("paraglider").AddComponent<KParaglider>();
		item.paraglider = prefab();
		item.paraglider.category = "saves.glider";
		Assert.True(item.unUsed);
		Assert.True(item.UseItem());
		Assert.False(item.unUsed);

		Restart();
		item.paraglider = prefab();
		item.paraglider.category = "saves.glider";
		Assert.False(item.unUsed);
		KGameState.DeleteKey("saves.glider");
		KGameState.DeleteKey(item.propID);
	}

	// The phone's clock moves on while the game sleeps: the life anchor lies that much further back.
	static void Sleep(KLife life, int seconds)
	{
		FieldInfo anchor = typeof(KLife).GetField("_lastDateTime", BindingFlags.NonPublic | BindingFlags.Instance);
		anchor.SetValue(life, ((DateTime)anchor.GetValue(life)).AddSeconds(-seconds));
	}

	[Fact]
	public void LivesRefillByElapsedTimeAcrossRestartAndPauseUpToTheMaximum()
	{
		KGameState.Synchronise();
		KConfig config = Config();
		KPlatform platform = new GameObject("KPlatform").AddComponent<KPlatform>();
		KLife.MaxLife = 5;
		// The last session ended 2000 s ago with one life: two come back, 700 s run on the third.
		KLife.Life = 1;
		PlayerPrefs.SetString("LifeTime", DateTime.Now.AddSeconds(-2000).ToString());
		AndroidDevice.notification = 1;
		PlayerPrefs.Reload();
		KLife life = new GameObject("KLife").AddComponent<KLife>();
		Assert.Equal(3, KLife.Life);
		Assert.StartsWith("11:", life.ToString());
		Assert.Equal(0, AndroidDevice.notification);
		Host.Run(30, 0.02f);
		Assert.Equal(3, KLife.Life);

		// Paused with push switched off: no notice. Then 1000 s asleep: one more life, 600 s run on.
		config.pushSwitch = false;
		life.SendMessage("OnApplicationPause", true);
		Assert.Equal(0, AndroidDevice.notification);
		Sleep(life, 1000);
		life.SendMessage("OnApplicationPause", false);
		Assert.Equal(4, KLife.Life);
		Host.Run(30, 0.02f);
		Assert.Equal(4, KLife.Life);
		Assert.StartsWith("09:", life.ToString().Replace("10:00", "09:"));

		// With push on, a pause schedules the notice for when the lives are full.
		config.pushSwitch = true;
		life.SendMessage("OnApplicationPause", true);
		Assert.InRange(AndroidDevice.notification, 590, 600);
		// A whole period on the clock: the next check gives one life, the maximum is never passed.
		Sleep(life, 900);
		Host.Run(30, 0.02f);
		Assert.Equal(5, KLife.Life);
		Assert.Equal("MAX", life.ToString());
		KLife.Life = 4;
		Sleep(life, 10000);
		life.SendMessage("OnApplicationPause", false);
		Assert.Equal(5, KLife.Life);
		Object.DestroyImmediate(life.gameObject);
		Object.DestroyImmediate(platform.gameObject);
		Object.DestroyImmediate(config.gameObject);
	}
}
