/*
 * Builds in code the objects that the launch scene, the level scenes and the HUD would hold, then
 * drives levels and single pieces step by step through Host and checks what the player would see.
 * Launch makes one persistent launch object with item groups, levels and managers, and registers
 * scene builders in Host.scenes; StartLevel then goes through loadScene to a level scene that
 * LevelScene fills with the game manager, the runner and a coin. Hud is built after the level has
 * loaded, so TimeOver has a clock and the result windows exist to reach. Each test first notes the
 * count of Host.errors and at the end expects no new ones. Its finally block clears the statics it
 * set and calls Close or destroys its objects, since _levels, KGameState and the Instance fields
 * outlive a single test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A level from its start to its result: the level manager, the run, its goal, pause, goblins.
public class RunTests
{
	/// <summary>
	/// Fixed step in seconds. Fifty steps make one second, so Run(200, Dt) covers four seconds of
	/// play and Run(150, Dt) covers three.
	/// </summary>
	private const float Dt = 0.02f;
	/// <summary>
	/// Built once and shared by every Launch afterwards. One test points _levels[0].requiredItems
	/// at the clock, so Launch sets it back to the magnet each time it runs.
	/// </summary>
	private static KLevel[] _levels;

	/// <summary>
	/// Makes an item prefab carrying the product component and saves its owned count in KGameState.
	/// For example, Product&lt;KItemMagnet&gt;("magnet", 2) saves "2,0" under the magnet's propID.
	/// </summary>
	private static T Product<T>(string name, int count) where T : KItemProduct
	{
		T item = Host.Prefab(name).AddComponent<T>();
		item.itemName = name;
		item.androidProductInfo = new KItemProduct.ProductInfo();
		// propID is read only after itemName has been set. The count is the first field of the
		// saved value, which is why the continue test later expects the key's value to start with
		// "0,".
		KGameState.SetString(item.propID, count + ",0");
		return item;
	}

	/// <summary>
	/// Makes a level prefab with one KGameMode child and registers it as a resource under
	/// Prefabs/Level/ followed by its name. The child is at index 0, which is where the endless
	/// test reads it with GetChild(0).
	/// </summary>
	private static KLevel Level(string name, string required, KGameMode.ModeType type, params KItem[] props)
	{
		GameObject obj = Host.Prefab(name);
		KLevel level = obj.AddComponent<KLevel>();
		level.levelName = name;
		level.requiredLevelName = required;
		level.requiredItems = props;
		level.unlockItems = new KItem[0];
		// These are the grade thresholds. A best score of 250 clears 100 and 200 but not 300, so
		// the run test expects highestGrade to be 2.
		level.gradeInfo = new[] { 100, 200, 300 };
		GameObject modeObj = Host.Prefab("GameMode");
		modeObj.transform.parent = obj.transform;
		KGameMode mode = modeObj.AddComponent<KGameMode>();
		mode.modeType = type;
		mode.requiredItems = new string[0];
		// With a one-second clock, a Timer level runs out early. The 200-step runs, four seconds
		// long, are always well past that point.
		mode.modeTime = 1.0f;
		// The run's single coin scores 100, which is below this value. Adding 150 brings the total
		// to 250, which passes it, and the test then expects the level to be completed.
		mode.requiredScore = 150;
		Resources.Register("Prefabs/Level/" + name, level);
		return level;
	}

	// The objects the launch scene and the item prefabs hold: item groups (the chosen prop, the fly
	// prop at its index, the hidden continue item), the levels, and the managers that keep them.
	private static GameObject Launch(out KItemProduct prop)
	{
		GameObject launch = new GameObject("Launch");
		// Keeps the launch managers alive through the loads of loadScene and the level scene. For
		// the same reason, Close has to destroy this object itself.
		UnityEngine.Object.DontDestroyOnLoad(launch);
		launch.AddComponent<KGameState>();
		launch.SetActive(false);
		// Each of the four props is owned twice. props[0], the magnet, is the chosen prop that the
		// lock test expects to drop from 2 to 1.
		KItemProduct[] props = { Product<KItemMagnet>("magnet", 2), Product<KItemClock>("clock", 2), Product<KItemAccelerator>("speed", 2), Product<KItemBasket>("basket", 2) };
		if (_levels == null)
		{
			// Level 902 requires 903 and 903 requires 902, so neither can ever be unlocked. The
			// lock test uses 902 as the level that must be refused.
			_levels = new[] {
				Level("level 901", null, KGameMode.ModeType.Timer, props[0]),
				Level("level 902", "level 903", KGameMode.ModeType.Timer),
				Level("level 903", "level 902", KGameMode.ModeType.Timer),
			};
		}
		// This is reset on every Launch because the clock test replaces it with the clock for its
		// own run.
		_levels[0].requiredItems = new KItem[] { props[0] };
		prop = props[0];
		launch.AddComponent<KPlatform>();
		launch.AddComponent<KConfig>().allAndroidChannels = new KConfig.Channels[0];
		// The group order matters. Index 2 is hiddenItem, and the cast below gives its continue
		// key the id "111" that the continue test looks up with GetProductByID.
		launch.AddComponent<KItemManager>().itemGroups = new[] {
			new KItemManager.ItemGroup { groupName = "cProps", items = props },
			new KItemManager.ItemGroup { groupName = "characterSkill", items = new KItem[0] },
			new KItemManager.ItemGroup { groupName = "hiddenItem", items = new KItem[] { Product<KItemContinueKey>("hidden", 0) } },
			new KItemManager.ItemGroup { groupName = "goldenKey", items = new KItem[] { Product<KItemProduct>("goldenKey", 0) } },
			new KItemManager.ItemGroup { groupName = "endlessLevel", items = new KItem[0] },
			new KItemManager.ItemGroup { groupName = "timeKey", items = new KItem[] { Product<KItemProduct>("timeContinueKey", 0) } },
			new KItemManager.ItemGroup { groupName = "pet", items = new KItem[0] },
		};
		((KItemProduct)launch.GetComponent<KItemManager>().itemGroups[2].items[0]).id = "111";
		launch.AddComponent<KLife>();
		launch.AddComponent<KLevelManager>();
		launch.SetActive(true);
		// One step lets the freshly woken managers finish starting before any test calls
		// StartLevel.
		Host.Step(Dt);
		// Builds the loading screen that StartLevel passes through, with a figure, a progress bar
		// and one guide texture. Its fields are filled while it is inactive.
		Host.scenes["loadScene"] = () =>
		{
			GameObject obj = new GameObject("Loading");
			obj.SetActive(false);
			KLoading loading = obj.AddComponent<KLoading>();
			loading.playerModel = new GameObject("Figure");
			loading.playerModel.AddComponent<Animator>();
			loading.progressBar = obj.AddComponent<UISlider>();
			loading.guide = obj.AddComponent<UITexture>();
			loading.guideArr = new Texture[] { new Texture() };
			obj.SetActive(true);
		};
		// Only level 901 has a builder here. Tests that start level 904, 905 or 906 register their
		// own builders and remove them in finally.
		Host.scenes["level 901"] = LevelScene;
		return launch;
	}

	/// <summary>
	/// Removes the builders, loads the "empty" scene so the level's objects go, then destroys the
	/// launch object, which the scene change would not remove.
	/// </summary>
	private static void Close(GameObject launch)
	{
		Host.scenes.Remove("loadScene");
		Host.scenes.Remove("level 901");
		Application.LoadLevel("empty");
		UnityEngine.Object.DestroyImmediate(launch);
	}

	[Fact]
	public void ALockedLevelIsRefusedAndAnOpenOneTakesALifeAndTheChosenProp()
	{
		// Errors logged by earlier tests stay in Host.errors. Each test therefore checks only the
		// entries after this count with Skip.
		int errors = Host.errors.Count;
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		try
		{
			int lives = KLife.Life;
			// Marks the magnet as chosen for the run, so starting an open level should take one of
			// its two copies.
			prop.unUsed = false;
			// Level 902 is locked. The test expects no level to be loaded, no life to be taken and
			// no change to loadScene.
			KLevelManager.Instance.StartLevel("level 902");
			Host.Step(Dt);
			Assert.Null(KLevelManager.Instance.loadLevel);
			Assert.Equal(lives, KLife.Life);
			Assert.NotEqual("loadScene", Application.loadedLevelName);

			KLevelManager.Instance.StartLevel("level 901");
			// A single StartLevel call on an open level takes the life and the prop together, and
			// switches to loadScene before any step.
			Assert.Equal(lives - 1, KLife.Life);
			Assert.Equal(1, prop.currentCount);
			KGameMode mode = KLevelManager.Instance.gameMode;
			Assert.Equal(new[] { 100, 200, 300 }, mode.gradesInfo);
			Assert.Equal("loadScene", Application.loadedLevelName);
			// One step moves on from loadScene to level 901. The magnet component found under the
			// game mode is expected to be the KItemMagnet instance.
			Host.Step(Dt);
			Assert.Same(mode.GetComponentInChildren<KItemMagnet>(), KItemMagnet.Instance);
			Assert.Equal("level 901", Application.loadedLevelName);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			Close(launch);
		}
	}

	// The objects the level's scene holds: the game manager, the player set with its one runner, the
	// stunt that scores pickups, the character skills, and a coin on the player's way.
	private static void LevelScene()
	{
		// The runner and stunt prefabs are registered only the first time, so later level scenes
		// reuse the same resources.
		if (Resources.Load("Prefabs/Player/runTester") == null)
		{
			GameObject player = Host.Prefab("runTester");
			player.AddComponent<KPlayerControllerRunner>().surfaceFxPrefabs = new KFxSurface[0];
			player.AddComponent<KPlayerMajor>().playerName = "runTester";
			Resources.Register("Prefabs/Player/runTester", player);
			KStuntCollect stunt = Host.Prefab("CollectStunt").AddComponent<KStuntCollect>();
			// A coin pickup is worth 100 points. That is the 100 that the run test and the endless
			// test expect from the one coin at x = 3.
			stunt.singleDescriptors = new[] { new KStuntCollect.Descriptor { category = "coin", score = 100 } };
			stunt.groupDescriptors = new KStuntCollect.Descriptor[0];
			Resources.Register("Prefabs/System/Stunt/CollectStunt", stunt);
		}
		GameObject scene = new GameObject("Game");
		scene.SetActive(false);
		KPlayerManager manager = scene.AddComponent<KPlayerManager>();
		manager.playerCollections = new KPlayerManager.PlayerCollections[0];
		manager.groupPlayers = new[] { "runTester" };
		manager.groupHorses = new string[0];
		scene.AddComponent<KGameManager>();
		scene.AddComponent<KStuntManager>();
		scene.SetActive(true);
		// The major player key is set only after the scene object is active.
		manager.majorPlayerKey = "runTester";
		new GameObject("Skills").AddComponent<KFuncCharacterSkill>();
		GameObject coin = new GameObject("Coin");
		coin.AddComponent<KCoin>().category = "coin";
		// The coin sits at x = 3, ahead of a runner started at the origin, so it is collected
		// within the first twenty steps.
		coin.transform.position = new Vector3(3, 0, 0);
	}

	[Fact]
	public void ARunUnderTapsScoresAndATimerLevelEndsWithItsBestScoreSaved()
	{
		int errors = Host.errors.Count;
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		bool timeOver = false;
		Action onTimeOver = () => timeOver = true;
		// TimeOver is static. The handler is removed in finally so that later tests' runs cannot
		// set this test's flag.
		KGameMode.TimeOver += onTimeOver;
		try
		{
			KLevelManager.Instance.StartLevel("level 901");
			Host.Run(3, Dt);
			KGameManager game = KGameManager.Instance;
			Assert.Equal("level 901", Application.loadedLevelName);
			game.StartGame(Vector3.zero);
			KPlayerMajor player = KPlayerMajor.Instance;
			Assert.True(game.gamePlaying);
			// The mouse button is held for exactly one step. That is enough for the runner to
			// register a lift.
			Input.SetMouseButton(0, true);
			Host.Step(Dt);
			Input.SetMouseButton(0, false);
			Assert.True(player.liftInput > 0);
			Host.Run(20, Dt);
			Assert.True(player.position.x > 0 && game.gameDist > 0);
			Assert.Equal(1, game.gameCoin);
			Assert.Equal(100, game.gameScore);
			Assert.False(timeOver);
			// Extra items handed out in a level that asks for none change nothing.
			KGameMode.Instance.AddExtraItem(2);
			Assert.Empty(KGameMode.Instance.itemInfos);

			// Four more seconds pass the level's one-second clock. TimeOver fires and the game
			// stops.
			Host.Run(200, Dt);
			Assert.True(timeOver);
			Assert.True(game.gameStoped);
			// 100 from the coin plus 150 gives 250. That meets the required 150 for completion and
			// sets grade 2, and "250" is the saved best under the level's name.
			KGameManager.Instance.AddScore(150, 1, null);
			game.FinishGame();
			Assert.True(game.gameFinished);
			KLevel level = KLevelManager.Instance.loadLevel;
			Assert.True(level.completed);
			Assert.Equal(250, level.highestScore);
			Assert.Equal(2, level.highestGrade);
			Assert.Equal("250", KGameState.GetString("level 901"));
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			KGameMode.TimeOver -= onTimeOver;
			Close(launch);
		}
	}

	[Fact]
	public void PauseStopsTheClockAndResumeRestartsIt()
	{
		int errors = Host.errors.Count;
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		var states = new System.Collections.Generic.List<int>();
		Action<int> onState = states.Add;
		KGameManager.StateChangedEvent += onState;
		try
		{
			KLevelManager.Instance.StartLevel("level 901");
			Host.Run(3, Dt);
			KGameManager.Instance.StartGame(Vector3.zero);
			Host.Run(5, Dt);
			KGameManager.Instance.PauseGame();
			// Time.time, the runner's x and the remaining time are recorded while paused. Ten more
			// steps must change none of them, because timeScale is 0.
			float time = Time.time, x = KPlayerMajor.Instance.position.x, left = KGameMode.Instance.remainTime;
			Host.Run(10, Dt);
			Assert.True(KGameManager.Instance.gamePaused);
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(time, Time.time);
			Assert.Equal(x, KPlayerMajor.Instance.position.x);
			Assert.Equal(left, KGameMode.Instance.remainTime);

			KGameManager.Instance.PauseGame();
			Host.Run(5, Dt);
			Assert.True(KGameManager.Instance.gamePlaying);
			Assert.True(Time.time > time && KPlayerMajor.Instance.position.x > x && KGameMode.Instance.remainTime < left);
			// Only the last three state changes are compared: start, pause, resume. Earlier
			// entries may come from loading the level.
			Assert.Equal(new[] { (int)KGameManager.State.Playing, (int)KGameManager.State.Paused, (int)KGameManager.State.Playing }, states.Skip(states.Count - 3));
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			KGameManager.StateChangedEvent -= onState;
			Close(launch);
		}
	}

	[Fact]
	public void AnIdleGoblinStaysAliveUntilScared()
	{
		int errors = Host.errors.Count;
		GameObject obj = new GameObject("Goblin");
		obj.SetActive(false);
		obj.AddComponent<Animator>();
		obj.AddComponent<KPlayerController>();
		KGoblin goblin = obj.AddComponent<KGoblin>();
		goblin.diedDuration = 0.5f;
		goblin.scareDuration = 10.0f;
		// These durations and limits only shape the goblin's timings. The test expects it still
		// idle and alive after 100 steps, two seconds.
		goblin.idleMinorStateMax = 2;
		obj.SetActive(true);
		GameObject runner = new GameObject("Runner");
		try
		{
			Host.Run(100, Dt);
			Assert.True(goblin.idle && obj.activeSelf && !goblin.died);

			// A fast player close by scares it; it never dies of itself.
			runner.AddComponent<KPlayerController>();
			KPlayerMajor player = runner.AddComponent<KPlayerMajor>();
			// No level sets the major instance here, so the test sets it by hand and clears it in
			// finally.
			KPlayerMajor.Instance = player;
			player.transform.position = new Vector3(1, 0, 0);
			// The runner is one unit away and moving at 20 units a second. A single step is
			// expected to scare the goblin without killing it.
			player.velocity = new Vector3(20, 0, 0);
			Host.Step(Dt);
			Assert.True(goblin.scare && obj.activeSelf);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			KPlayerMajor.Instance = null;
			UnityEngine.Object.DestroyImmediate(runner);
			UnityEngine.Object.DestroyImmediate(obj);
		}
	}

	// Fills the component's empty object, NGUI and array fields with placeholder children, as the scene would.
	internal static T Fill<T>(T c, Transform under) where T : Component
	{
		// GetFields returns only public fields, and statics are skipped. Fields that already hold
		// a value are kept, so a caller's settings survive.
		foreach (System.Reflection.FieldInfo f in c.GetType().GetFields())
		{
			Type t = f.FieldType;
			if (f.GetValue(c) != null || f.IsStatic)
				continue;
			// Arrays get an empty array of their element type. GameObject fields get a new child
			// named after the field, and any UIWidget subtype gets a child carrying that
			// component. Fields of any other type stay null.
			if (t.IsArray)
				f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			else if (t == typeof(GameObject) || typeof(UIWidget).IsAssignableFrom(t))
			{
				GameObject go = new GameObject(f.Name);
				go.transform.parent = under;
				f.SetValue(c, t == typeof(GameObject) ? go : (object)go.AddComponent(t));
			}
		}
		return c;
	}

	/// <summary>
	/// Builds a window the way a scene would hold it: an inactive root, a "widget" child with a
	/// background sprite, and filled fields under that child.
	/// </summary>
	internal static T Window<T>(Transform ui) where T : NGUIWidget
	{
		GameObject root = new GameObject(typeof(T).Name);
		root.transform.parent = ui;
		root.SetActive(false);
		T w = root.AddComponent<T>();
		w.widget = new GameObject("widget");
		w.widget.transform.parent = root.transform;
		new GameObject("bg").AddComponent<UISprite>().transform.parent = w.widget.transform;
		Fill(w, w.widget.transform);
		// A closed window has its widget inactive. The tests check widget.activeSelf to tell
		// whether a window has opened.
		w.widget.SetActive(false);
		root.SetActive(true);
		return w;
	}

	// The level's HUD: the clock that hears TimeOver, the continue offer and the result screens.
	private static NewHiddenLevelWidget Hud()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		Transform ui = new GameObject("UI Root").AddComponent<NGUIController>().transform;
		// The controller's instance is set directly rather than left to the component.
		NGUIController.instance = ui.GetComponent<NGUIController>();
		Window<ShieldWidget>(ui);
		Window<FailWidget>(ui);
		EndlessSuccessWidget end = Window<EndlessSuccessWidget>(ui);
		// Three star sprites are created from a three-slot array; only its length is used.
		end.starSprite = new UISprite[3].Select(_ => new GameObject("star").AddComponent<UISprite>()).ToArray();
		end.itemPrefab = new GameObject("rankItem");
		end.itemPrefab.SetActive(false);
		end.itemPrefab.AddComponent<UITexture>();
		Fill(end.itemPrefab.AddComponent<KLeaderItem>(), end.itemPrefab.transform);
		end.scrollView = new GameObject("Ranks").AddComponent<UIScrollView>();
		end.grid = new GameObject("Grid").AddComponent<UIGrid>().transform;
		end.grid.parent = end.scrollView.transform;
		NewHiddenLevelWidget offer = Window<NewHiddenLevelWidget>(ui);
		// keyBtn was created by Fill, since it is a GameObject field. The offer also needs a label
		// under it.
		new GameObject("Label").AddComponent<UILabel>().transform.parent = offer.keyBtn.transform;
		GameObject clock = new GameObject("Clock");
		clock.SetActive(false);
		Fill(clock.AddComponent<TimeWidget>(), clock.transform);
		clock.SetActive(true);
		// One step lets the new windows and the clock start before the run begins.
		Host.Step(Dt);
		return offer;
	}

	// Runs level 901 until its clock runs out: TimeOver reaches the clock, which offers the continue.
	private static NewHiddenLevelWidget RunOutOfTime()
	{
		KLevelManager.Instance.StartLevel("level 901");
		Host.Run(3, Dt);
		NewHiddenLevelWidget offer = Hud();
		KGameManager.Instance.StartGame(Vector3.zero);
		// Four seconds pass the one-second clock. The offer is expected to be open, the game
		// stopped, and timeScale at 0.
		Host.Run(200, Dt);
		Assert.True(offer.widget.activeSelf && KGameManager.Instance.gameStoped);
		Assert.Equal(0, Time.timeScale);
		return offer;
	}

	[Fact]
	public void AStoredKeyContinuesTheRunAfterTheTimeRunsOut()
	{
		int errors = Host.errors.Count;
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		// A device set to German, which writes a comma for the decimal point.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// With de-DE the culture writes decimals with a comma. The test still expects "14" and a
		// two-character hundredths label, and a saved key value starting with "0,".
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			KItemProduct key = KItemManager.Instance.GetProductByID("111");
			// Owning one key is what makes the offer show the free-key button instead of the buy
			// button.
			key.currentCount = 1;
			NewHiddenLevelWidget offer = RunOutOfTime();
			Assert.True(offer.freeKeyBtn.activeSelf && !offer.keyBtn.activeSelf);
			float x = KGameManager.Instance.gameDist;
			// Using the key spends it: the count goes from 1 to 0 and is saved. The run resumes
			// with more than 14 seconds left and timeScale back at 1.
			offer.FreeGo2HiddenLevel();
			Host.Run(10, Dt);
			Assert.Equal(0, key.currentCount);
			Assert.StartsWith("0,", KGameState.GetString(key.propID));
			Assert.Equal(1, Time.timeScale);
			Assert.True(KGameManager.Instance.gamePlaying && KGameManager.Instance.gameDist > x);
			Assert.True(KGameMode.Instance.remainTime > 14 && !offer.widget.activeSelf);
			// The timer shows the seconds left and their hundredths.
			Assert.Equal("14", TimeWidget.instance.intLabel.text);
			// Only the length of the hundredths label is checked, because its digits depend on the
			// exact step.
			Assert.Equal(2, TimeWidget.instance.floatLabel.text.Length);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
			Close(launch);
		}
	}

	[Fact]
	public void WithTheClockChosenTheTimerShowsTheLevelTimeOnADeviceWritingADecimalComma()
	{
		int errors = Host.errors.Count;
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		KItemProduct clock = (KItemProduct)KItemManager.Instance.GetItemGroup("cProps").items[1];
		// The clock becomes the chosen prop and the level's required item, so StartLevel takes a
		// clock instead of the magnet.
		clock.unUsed = false;
		_levels[0].requiredItems = new KItem[] { clock };
		// A device set to German, as above.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			KLevelManager.Instance.StartLevel("level 901");
			Host.Run(3, Dt);
			Hud();
			// timerSuperFx is the GameObject that Fill created. It needs a KFx component for the
			// clock's effect to play on it.
			TimeWidget.instance.timerSuperFx.AddComponent<KFx>();
			KGameManager.Instance.StartGame(Vector3.zero);
			Host.Run(10, Dt);
			// While the clock's effect plays, the timer shows the level's own time.
			Assert.True(KItemClock.Instance);
			// With the clock's effect playing, the timer stays on the level's one second, shown as
			// "01" and "00".
			Assert.Equal("01", TimeWidget.instance.intLabel.text);
			Assert.Equal("00", TimeWidget.instance.floatLabel.text);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
			Close(launch);
		}
	}

	[Fact]
	public void AFailedLevelReachesTheFailScreen()
	{
		int errors = Host.errors.Count;
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		try
		{
			NewHiddenLevelWidget offer = RunOutOfTime();
			// Closing the continue offer is expected to finish the game without completing the
			// level. It opens the fail screen with the timer mode's label, and timeScale returns
			// to 1.
			offer.CloseBtn();
			Host.Run(5, Dt);
			Assert.True(FailWidget.instance.widget.activeSelf);
			Assert.Equal("限时收集", FailWidget.instance.modeLabel.text);
			Assert.True(KGameManager.Instance.gameFinished && !KLevelManager.Instance.loadLevel.completed);
			Assert.Equal(1, Time.timeScale);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			Close(launch);
		}
	}

	[Fact]
	public void AnEndlessRunOutOfStrengthEndsOnTheEndlessScreenWithItsBestSaved()
	{
		int errors = Host.errors.Count;
		// This endless level is made fresh by this test and is not part of _levels.
		KLevel level = Level("level 904", null, KGameMode.ModeType.EndLess);
		KGameMode endless = level.transform.GetChild(0).GetComponent<KGameMode>();
		endless.endlessScoreNeeded = new[] { 100000, 200000, 300000 };
		// The run's 100 points reach only the lowest threshold of the global notice.
		endless.endlessGlobalScore = new[] { new KGameMode.endlessScoreInfo { score = 100, percent = 0.5f }, new KGameMode.endlessScoreInfo { score = 5000, percent = 0.9f } };
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		Host.scenes["level 904"] = () =>
		{
			LevelScene();
			// The game manager's flag is set right after the level scene is built, before the test
			// starts the run.
			KGameManager.Instance.shouldOutPlane = true;
		};
		GameObject board = new GameObject("Board");
		board.transform.parent = launch.transform;
		KLeaderBoard ranks = board.AddComponent<KLeaderBoard>();
		// Ten ranked players scoring 0, 1000, and so on up to 9000 fill the leaderboard for the
		// endless result screen.
		for (int i = 0; i < 10; i++)
			ranks.allUserDataList.Add(new KLeaderBoard.UserData { userName = "p" + i, highScore = 1000 * i });
		GameObject cloth = new GameObject("Cloth");
		cloth.SetActive(false);
		// The cloth property stays inactive. Only its instance is needed during the run, and it is
		// destroyed in finally.
		KStuntClothProperty.Instance = cloth.AddComponent<KStuntClothProperty>();
		try
		{
			KLevelManager.Instance.StartLevel("level 904");
			Host.Run(3, Dt);
			NewHiddenLevelWidget offer = Hud();
			Host.Run(20, Dt);
			Assert.True(KGameManager.Instance.gamePlaying);
			// One lost point of hp, followed by 110 steps (2.2 seconds), is expected to leave the
			// run out of strength with the offer open.
			KGameMode.Instance.LoseHp(1);
			Host.Run(110, Dt);
			Assert.True(offer.widget.activeSelf && KGameManager.Instance.gameStoped);
			// Declining the offer ends the endless run on its own screen. The run's 100 points are
			// saved as the level's best and as endlessScore.
			offer.CloseBtn();
			Host.Run(5, Dt);
			Assert.True(EndlessSuccessWidget.instance.widget.activeSelf && level.completed);
			Assert.Equal(100, level.highestScore);
			Assert.Equal(100, KGameState.GetInt("endlessScore"));
			Assert.Equal("100", EndlessSuccessWidget.instance.successScoreLabel.text);
			Assert.Equal("你超过了全球50%的玩家哦!", EndlessSuccessWidget.instance.endlessNotice.text);
			// The plain result screen, as an ending scene opens it, gives the same notice.
			SuccessWidget success = Window<SuccessWidget>(EndlessSuccessWidget.instance.transform.parent);
			success.starSprite = new UISprite[3].Select(_ => new GameObject("star").AddComponent<UISprite>()).ToArray();
			success.Open();
			Assert.Equal("你超过了全球50%的玩家哦!", success.endlessNotice.text);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			Host.scenes.Remove("level 904");
			UnityEngine.Object.DestroyImmediate(cloth);
			Close(launch);
		}
	}

	// A major runner on its own, without a level; a sleeping player manager counts it.
	private static KPlayerMajor Runner()
	{
		// The player manager stays inactive, so it never wakes. Its instance is set by hand for
		// the runner to find.
		if (!KPlayerManager.Instance)
		{
			GameObject players = new GameObject("Players");
			players.SetActive(false);
			KPlayerManager.Instance = players.AddComponent<KPlayerManager>();
		}
		GameObject runner = new GameObject("Runner");
		runner.AddComponent<KPlayerController>();
		KPlayerMajor.Instance = runner.AddComponent<KPlayerMajor>();
		// The runner is marked active, because no level start does it here.
		KPlayerMajor.Instance.active = true;
		return KPlayerMajor.Instance;
	}

	private static GameObject Goblin(float x)
	{
		GameObject obj = new GameObject("Goblin");
		obj.SetActive(false);
		obj.AddComponent<Animator>();
		obj.AddComponent<KPlayerController>();
		KGoblin goblin = obj.AddComponent<KGoblin>();
		// With 5 hp, each goblin dies to a single hit from the weapon's 10 damage.
		goblin.hp = 5;
		goblin.energy = 5;
		goblin.diedDuration = 0.5f;
		obj.transform.position = new Vector3(x, 0, 0);
		obj.SetActive(true);
		return obj;
	}

	[Fact]
	public void GoblinsKilledByTheWeaponGiveEnergyAndTheirFinishedComboMore()
	{
		int errors = Host.errors.Count;
		GameObject ui = new GameObject("Energy");
		ui.SetActive(false);
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		NGUIController.instance = ui.AddComponent<NGUIController>();
		EnergyDisplay meter = ui.AddComponent<EnergyDisplay>();
		meter.levelArr = new[] { new EnergyDisplay.Level(), new EnergyDisplay.Level() };
		meter.energyPB = ui.AddComponent<UISlider>();
		meter.energyFX = Host.Prefab("EnergyOrb");
		meter.energyFX.tag = "energyOrb";
		meter.endTrans = cam.transform;
		KEnergyFocuser focuser = ui.AddComponent<KEnergyFocuser>();
		focuser.energyLevelTable = new[] { new KEnergyFocuser.EnergyLevel { maxEnergy = 100 }, new KEnergyFocuser.EnergyLevel { maxEnergy = 200 } };
		focuser.comboDuration = 0.5f;
		ui.SetActive(true);
		KPlayerMajor player = Runner();
		GameObject weapon = new GameObject("Weapon");
		weapon.transform.parent = player.transform;
		weapon.AddComponent<KWeapon>().attackDamage = 10;
		// One goblin is placed on each side of the runner, at x = 1 and x = -1, within the
		// weapon's reach.
		GameObject[] goblins = { Goblin(1), Goblin(-1) };
		try
		{
			Host.Run(5, Dt);
			Assert.True(goblins.All(g => g.GetComponent<KGoblin>().died));
			Assert.Equal(2, focuser.combo);
			// Two kills make a combo of 2, and the test expects 11 energy and one orb per kill.
			Assert.Equal(11, focuser.energy);
			Assert.Equal(2, GameObject.FindGameObjectsWithTag("energyOrb").Length);

			// The finished combo pays twice its count.
			Host.Run(30, Dt);
			Assert.Equal(0, focuser.combo);
			// Thirty steps (0.6 seconds) outlast the 0.5-second combo. Ending it pays twice its
			// count, 2 × 2 = 4, taking energy from 11 to 15. That fills 15 of the first level's
			// 100, so the slider reads 0.15.
			Assert.Equal(15, focuser.energy);
			Assert.Equal(0.15f, meter.energyPB.sliderValue, 2);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			KPlayerMajor.Instance = null;
			foreach (GameObject o in goblins.Concat(new[] { player.gameObject, ui, cam }))
				UnityEngine.Object.DestroyImmediate(o);
		}
	}

	[Fact]
	public void AHardLandingEmptiesTheEnergy()
	{
		int errors = Host.errors.Count;
		GameObject ui = new GameObject("Energy");
		ui.SetActive(false);
		KEnergyFocuser focuser = ui.AddComponent<KEnergyFocuser>();
		focuser.energyLevelTable = new[] { new KEnergyFocuser.EnergyLevel { maxEnergy = 100 } };
		ui.SetActive(true);
		KPlayerMajor player = Runner();
		try
		{
			// One step lets the focuser and the runner start before energy is added.
			Host.Step(Dt);
			focuser.IncreaseEnergy(30);
			// The runner's collider meets the ground at 150 a second, past its hard landing speed.
			KCollision.defaultCollision = new KCollision { normal = Vector3.up, normalSpeed = -150 };
			player.GetComponent<KPlayerController>().OnCollisionHandler();
			Assert.Equal(0, focuser.energy);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			KPlayerMajor.Instance = null;
			UnityEngine.Object.DestroyImmediate(player.gameObject);
			UnityEngine.Object.DestroyImmediate(ui);
		}
	}

	[Fact]
	public void TheSplitSkillEndsWhenAnotherSkillIsCollectedOrItsClonesAreGone()
	{
		int errors = Host.errors.Count;
		KPlayerMajor player = Runner();
		player.velocity = new Vector3(10, 0, 0);
		GameObject mask = Host.Prefab("Mask");
		mask.tag = "splitMask";
		foreach (string n in new[] { "SFX", "effect" })
			new GameObject(n).AddComponent<ParticleSystem>().transform.parent = mask.transform;
		SkillSplit split = Host.Prefab("Split").AddComponent<SkillSplit>();
		split.skillName = "split";
		split.maskPrefab = mask;
		split.appearAndDisappearEffect = Host.Prefab("Appear").AddComponent<ParticleSystem>();
		split.prefab = Host.Prefab("Clone");
		split.prefab.AddComponent<KPlayerControllerRunner>().enabled = false;
		split.prefab.tag = "splitClone";
		// Clones are launched 0.1 seconds apart. Seven steps (0.14 seconds) leave two of the three
		// out, which the test checks before collecting another skill.
		split.createNum = 3;
		split.createInverval = 0.1f;
		split.liveDuration = 10;
		Skill other = Host.Prefab("Other").AddComponent<Skill>();
		other.skillName = "other";
		GameObject obj = new GameObject("Skills");
		obj.SetActive(false);
		obj.AddComponent<SkillManager>().skillPrefabs = new[] { split, other };
		obj.SetActive(true);
		try
		{
			// Two of the three clones are out when another skill is collected.
			SkillManager.Instance.OnCollected("split", 0, 1);
			Host.Run(7, Dt);
			Assert.Equal(2, GameObject.FindGameObjectsWithTag("splitClone").Length);
			SkillManager.Instance.OnCollected("other", 0, 1);
			Host.Run(10, Dt);
			Assert.Empty(GameObject.FindGameObjectsWithTag("splitClone"));

			// Once its clones are gone the skill ends, and collected again it launches anew.
			SkillManager.Instance.OnCollected("split", 0, 1);
			// 520 steps are 10.4 seconds, past the ten-second life of the clones. Once they are
			// gone, the skill is expected to end so it can launch again.
			Host.Run(520, Dt);
			Assert.Empty(GameObject.FindGameObjectsWithTag("splitClone"));
			SkillManager.Instance.OnCollected("split", 0, 1);
			Host.Run(7, Dt);
			Assert.Equal(2, GameObject.FindGameObjectsWithTag("splitClone").Length);

			// With no clones to launch, it ends at once, its mask gone.
			SkillManager.Instance.OnCollected("other", 0, 1);
			SkillSplit none = obj.GetComponentInChildren<SkillSplit>();
			// With nothing to launch, the next collect must end the skill within three steps and
			// remove its mask.
			none.createNum = 0;
			SkillManager.Instance.OnCollected("split", 0, 1);
			Host.Run(3, Dt);
			Assert.False(none.skillEnable);
			Assert.Empty(GameObject.FindGameObjectsWithTag("splitMask"));
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			KPlayerMajor.Instance = null;
			UnityEngine.Object.DestroyImmediate(player.gameObject);
			UnityEngine.Object.DestroyImmediate(obj);
		}
	}

	[Fact]
	public void TheGoldenBellGoesAwayWhenItEndsAndABellCollectedAgainKeepsThePlayerSafe()
	{
		int errors = Host.errors.Count;
		KPlayerMajor player = Runner();
		SkillGoldenBellShield bell = Host.Prefab("Bell").AddComponent<SkillGoldenBellShield>();
		bell.skillName = "bell";
		// Five seconds of bell. The 260 steps that follow (5.2 seconds) outlast it, and the bell
		// effect is expected to be gone.
		bell.duration = 5;
		bell.bellPrefab = Host.Prefab("BellFx");
		bell.bellPrefab.tag = "bellFx";
		bell.ballPrefab = Host.Prefab("Ball").AddComponent<ParticleSystem>();
		GameObject obj = new GameObject("Skills");
		obj.SetActive(false);
		obj.AddComponent<SkillManager>().skillPrefabs = new Skill[] { bell };
		obj.SetActive(true);
		try
		{
			// The bell is gone once its time is up.
			SkillManager.Instance.OnCollected("bell", 0, 1);
			Host.Step(Dt);
			Assert.Single(GameObject.FindGameObjectsWithTag("bellFx"));
			Host.Run(260, Dt);
			Assert.Empty(GameObject.FindGameObjectsWithTag("bellFx"));

			// A bell collected again right after keeps the player safe for its own whole time.
			SkillManager.Instance.OnCollected("bell", 0, 1);
			// Three seconds into the new bell, the player is still invulnerable and exactly one
			// bell effect is present.
			Host.Run(150, Dt);
			Assert.True(player.alwaysInvulnerable);
			Assert.Single(GameObject.FindGameObjectsWithTag("bellFx"));
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			KPlayerMajor.Instance = null;
			UnityEngine.Object.DestroyImmediate(player.gameObject);
			UnityEngine.Object.DestroyImmediate(obj);
		}
	}

	// A pet as its prefab holds it, owned at level 1 with its skill every cooldown seconds, and chosen for the run.
	private static KPet Pet(GameObject launch, string name, int cooldown)
	{
		// The pet's body has an animator and two skin renderers; its model lists that body as its
		// only clothes model.
		GameObject body = Host.Prefab(name + "Body");
		body.AddComponent<Animator>();
		for (int i = 0; i < 2; i++)
			new GameObject("skin").AddComponent<MeshRenderer>().transform.parent = body.transform;
		KPetModel model = Host.Prefab(name + "Model").AddComponent<KPetModel>();
		model.petName = name;
		model.materials = new[] { new Material() };
		model.clothesModels = new[] { body };
		KPet petPrefab = Host.Prefab(name).AddComponent<KPet>();
		petPrefab.petName = name;
		petPrefab.kPetModelPrefab = model;
		// The pet prefab is registered under Prefabs/Pets/ followed by its name, the name that
		// KPetManager.currentPet selects below.
		Resources.Register("Prefabs/Pets/" + name, petPrefab);
		launch.AddComponent<KPetManager>();
		KItemPet petItem = Product<KItemPet>(name, 0);
		// The saved state is written before Load reads it. The level table is set afterwards, with
		// the cooldown as its single skill value.
		KGameState.SetString(petItem.propID, "0,0,1,1");
		petItem.Load();
		petItem.itemLevels = new[] { new KItemProduct.LevelInfo { petlevelInfo = new[] { new KItemProduct.PetLevelInfo { petlevelskillInfo = new[] { new KItemProduct.skillInfo { skillValue = cooldown } } } } } };
		KItemManager.Instance.GetItemGroup("pet").items = new KItem[] { petItem };
		KPetManager.currentPet = name;
		return petPrefab;
	}

	[Fact]
	public void APetJoinsTheRunAtItsStartFollowsAndItsSkillSmashesAHazardOnce()
	{
		int errors = Host.errors.Count;
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		KPet petPrefab = Pet(launch, "pet_1", 1);
		try
		{
			KLevelManager.Instance.StartLevel("level 901");
			Host.Run(3, Dt);
			KGameManager.Instance.StartGame(Vector3.zero);
			KPlayerMajor player = KPlayerMajor.Instance;
			KPet pet = KPet.Instance;
			Assert.True(pet && pet.gameObject.activeSelf && pet.petName == "pet_1");
			Assert.Same(pet, player.kPet);
			Assert.Same(player, pet.kPlayerMajor);
			Host.Run(30, Dt);
			// After 30 steps the pet is expected to trail the runner by between three and six
			// units on x.
			Assert.InRange(pet.transform.position.x, player.transform.position.x - 6, player.transform.position.x - 3);
			Assert.False(KGameMode.Instance.pet1SkillActive);

			// Its skill (a second after the start) sends it ahead, where it smashes a rock on its way.
			Host.Run(25, Dt);
			Assert.True(KGameMode.Instance.pet1SkillActive);
			GameObject rock = new GameObject("Rock");
			// The rock is placed one unit ahead of the pet along the runner's facing, so the pet's
			// dash crosses it.
			rock.transform.position = pet.transform.position + player.transform.right;
			rock.AddComponent<BoxCollider>();
			KHazard hazard = rock.AddComponent<KHazard>();
			hazard.smashFxPrefab = Host.Prefab("smashFx");
			hazard.smashFxPrefab.tag = "smashFx";
			hazard.hitFxPrefab = Host.Prefab("hitFx");
			hazard.hitFxPrefab.tag = "hitFx";
			Host.Run(20, Dt);
			Assert.True(Vector3.Dot(pet.transform.position - player.transform.position, player.transform.right) > 5);
			Assert.False(rock.activeSelf);
			Assert.Single(GameObject.FindGameObjectsWithTag("smashFx"));
			// The smash effect is expected once and no hit effect appears, so the rock was smashed
			// rather than struck.
			Assert.Empty(GameObject.FindGameObjectsWithTag("hitFx"));
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			KPet.Instance = null;
			KPetModel.Instance = null;
			KPetManager.currentPet = string.Empty;
			Close(launch);
			UnityEngine.Object.DestroyImmediate(petPrefab.gameObject);
		}
	}

	[Fact]
	public void APet3SkillLeavesThePooledQuestItemsCollectable()
	{
		int errors = Host.errors.Count;
		// A level whose clock outlasts the skill.
		Level("level 906", null, KGameMode.ModeType.Timer).GetComponentInChildren<KGameMode>().modeTime = 20;
		GameObject[] quests = new GameObject[14];
		for (int i = 0; i < 14; i++)
		{
			quests[i] = Host.Prefab("questItem" + (i + 1));
			quests[i].AddComponent<KCollection>().category = "quest";
			// The quest items are registered under Prefabs/Global/ followed by their names,
			// questItem1 to questItem14.
			Resources.Register("Prefabs/Global/" + quests[i].name, quests[i]);
		}
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		launch.AddComponent<KAssetManager>();
		KPet petPrefab = Pet(launch, "pet_3", 4);
		Host.scenes["level 906"] = LevelScene;
		try
		{
			KLevelManager.Instance.StartLevel("level 906");
			Host.Run(3, Dt);
			KGameManager.Instance.StartGame(Vector3.zero);
			// Four seconds in, its skill shows a quest item beside it each second; three seconds later it ends.
			Host.Run(250, Dt);
			Assert.True(KGameMode.Instance.pet3SkillActive);
			Host.Run(200, Dt);
			Assert.False(KGameMode.Instance.pet3SkillActive);
			foreach (GameObject quest in quests)
				Assert.NotNull(KSpawnPool.Spawn(quest, Vector3.zero, Quaternion.identity).GetComponent<KCollection>());
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			KPet.Instance = null;
			KPetModel.Instance = null;
			KPetManager.currentPet = string.Empty;
			Host.scenes.Remove("level 906");
			Close(launch);
			UnityEngine.Object.DestroyImmediate(petPrefab.gameObject);
		}
	}

	[Fact]
	public void AFullLevelCharactersReachLetsTheMagnetPullAQuestCoinThatFliesToTheHud()
	{
		int errors = Host.errors.Count;
		KGameMode mode = Level("level 905", null, KGameMode.ModeType.Timer).GetComponentInChildren<KGameMode>();
		mode.subModeType = KGameMode.SubModeType.Collect;
		mode.requiredItems = new[] { "coin,5" };
		mode.modeTime = 10;
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		KItemProduct skill = Product<KItemProduct>("zhangliang", 0);
		// The saved state is written before Load. The ten level entries that follow all give the
		// first skill value of 20.
		KGameState.SetString(skill.propID, "0,0,10");
		skill.Load();
		skill.itemLevels = Enumerable.Repeat(new KItemProduct.LevelInfo { levelSkillInfo = new[] { new KItemProduct.skillInfo { skillValue = 20 }, new KItemProduct.skillInfo() } }, 10).ToArray();
		KItemManager.Instance.GetItemGroup("characterSkill").items = new KItem[] { skill };
		GameObject coin = null;
		Host.scenes["level 905"] = () =>
		{
			LevelScene();
			GameObject cam = new GameObject("Camera");
			cam.AddComponent<Camera>();
			cam.AddComponent<KGameCamera>();
			// With a UI attract speed of 1, a pulled coin moves one unit a second in the camera's
			// local space.
			new GameObject("Magnet").AddComponent<KFuncMagnet>().attractSpeedUi = 1;
			coin = new GameObject("Behind");
			coin.AddComponent<KCoin>().category = "coin";
			// The coin starts fifteen units behind the runner, so only the magnet's reach brings
			// it in.
			coin.transform.position = new Vector3(-15, 0, 0);
		};
		try
		{
			KLevelManager.Instance.StartLevel("level 905");
			Host.Run(3, Dt);
			KGameManager.Instance.StartGame(Vector3.zero);
			Host.Run(30, Dt);
			// After 30 steps the pulled coin is expected to be parented to the game camera.
			Assert.Same(KGameCamera.GameCamera.transform, coin.transform.parent);
			Vector3 at = coin.transform.localPosition;
			Host.Run(10, Dt);
			// Ten steps of 0.02 seconds at one unit a second move the coin 0.2 units, checked to
			// three decimals.
			Assert.Equal(10 * Dt, Vector3.Distance(at, coin.transform.localPosition), 3);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			Host.scenes.Remove("level 905");
			Close(launch);
		}
	}
}
