using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A level from its start to its result: the level manager, the run, its goal, pause, goblins.
public class RunTests
{
	private const float Dt = 0.02f;
	private static KLevel[] _levels;

	private static T Product<T>(string name, int count) where T : KItemProduct
	{
		T item = Host.Prefab(name).AddComponent<T>();
		item.itemName = name;
		item.androidProductInfo = new KItemProduct.ProductInfo();
		KGameState.SetString(item.propID, count + ",0");
		return item;
	}

	private static KLevel Level(string name, string required, KGameMode.ModeType type, params KItem[] props)
	{
		GameObject obj = Host.Prefab(name);
		KLevel level = obj.AddComponent<KLevel>();
		level.levelName = name;
		level.requiredLevelName = required;
		level.requiredItems = props;
		level.unlockItems = new KItem[0];
		level.gradeInfo = new[] { 100, 200, 300 };
		GameObject modeObj = Host.Prefab("GameMode");
		modeObj.transform.parent = obj.transform;
		KGameMode mode = modeObj.AddComponent<KGameMode>();
		mode.modeType = type;
		mode.requiredItems = new string[0];
		mode.modeTime = 1.0f;
		mode.requiredScore = 150;
		Resources.Register("Prefabs/Level/" + name, level);
		return level;
	}

	// The objects the launch scene and the item prefabs hold: item groups (the chosen prop, the fly
	// prop at its index, the hidden continue item), the levels, and the managers that keep them.
	private static GameObject Launch(out KItemProduct prop)
	{
		GameObject launch = new GameObject("Launch");
		UnityEngine.Object.DontDestroyOnLoad(launch);
		launch.AddComponent<KGameState>();
		launch.SetActive(false);
		KItemProduct[] props = { Product<KItemMagnet>("magnet", 2), Product<KItemClock>("clock", 2), Product<KItemAccelerator>("speed", 2), Product<KItemBasket>("basket", 2) };
		if (_levels == null)
		{
			_levels = new[] {
				Level("level 901", null, KGameMode.ModeType.Timer, props[0]),
				Level("level 902", "level 903", KGameMode.ModeType.Timer),
				Level("level 903", "level 902", KGameMode.ModeType.Timer),
			};
		}
		_levels[0].requiredItems = new KItem[] { props[0] };
		prop = props[0];
		launch.AddComponent<KPlatform>();
		launch.AddComponent<KConfig>().allAndroidChannels = new KConfig.Channels[0];
		launch.AddComponent<KItemManager>().itemGroups = new[] {
			new KItemManager.ItemGroup { groupName = "cProps", items = props },
			new KItemManager.ItemGroup { groupName = "characterSkill", items = new KItem[0] },
			new KItemManager.ItemGroup { groupName = "hiddenItem", items = new KItem[] { Product<KItemContinueKey>("hidden", 0) } },
			new KItemManager.ItemGroup { groupName = "goldenKey", items = new KItem[] { Product<KItemProduct>("goldenKey", 0) } },
			new KItemManager.ItemGroup { groupName = "endlessLevel", items = new KItem[0] },
			new KItemManager.ItemGroup { groupName = "timeKey", items = new KItem[] { Product<KItemProduct>("timeContinueKey", 0) } },
		};
		((KItemProduct)launch.GetComponent<KItemManager>().itemGroups[2].items[0]).id = "111";
		launch.AddComponent<KLife>();
		launch.AddComponent<KLevelManager>();
		launch.SetActive(true);
		Host.Step(Dt);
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
		Host.scenes["level 901"] = LevelScene;
		return launch;
	}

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
		int errors = Host.errors.Count;
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		try
		{
			int lives = KLife.Life;
			prop.unUsed = false;
			KLevelManager.Instance.StartLevel("level 902");
			Host.Step(Dt);
			Assert.Null(KLevelManager.Instance.loadLevel);
			Assert.Equal(lives, KLife.Life);
			Assert.NotEqual("loadScene", Application.loadedLevelName);

			KLevelManager.Instance.StartLevel("level 901");
			Assert.Equal(lives - 1, KLife.Life);
			Assert.Equal(1, prop.currentCount);
			KGameMode mode = KLevelManager.Instance.gameMode;
			Assert.Equal(new[] { 100, 200, 300 }, mode.gradesInfo);
			Assert.Equal("loadScene", Application.loadedLevelName);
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
		if (Resources.Load("Prefabs/Player/runTester") == null)
		{
			GameObject player = Host.Prefab("runTester");
			player.AddComponent<KPlayerControllerRunner>().surfaceFxPrefabs = new KFxSurface[0];
			player.AddComponent<KPlayerMajor>().playerName = "runTester";
			Resources.Register("Prefabs/Player/runTester", player);
			KStuntCollect stunt = Host.Prefab("CollectStunt").AddComponent<KStuntCollect>();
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
		manager.majorPlayerKey = "runTester";
		new GameObject("Skills").AddComponent<KFuncCharacterSkill>();
		GameObject coin = new GameObject("Coin");
		coin.AddComponent<KCoin>().category = "coin";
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
			Input.SetMouseButton(0, true);
			Host.Step(Dt);
			Input.SetMouseButton(0, false);
			Assert.True(player.liftInput > 0);
			Host.Run(20, Dt);
			Assert.True(player.position.x > 0 && game.gameDist > 0);
			Assert.Equal(1, game.gameCoin);
			Assert.Equal(100, game.gameScore);
			Assert.False(timeOver);

			Host.Run(200, Dt);
			Assert.True(timeOver);
			Assert.True(game.gameStoped);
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
			KPlayerMajor.Instance = player;
			player.transform.position = new Vector3(1, 0, 0);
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
	private static T Fill<T>(T c, Transform under) where T : Component
	{
		foreach (System.Reflection.FieldInfo f in c.GetType().GetFields())
		{
			Type t = f.FieldType;
			if (f.GetValue(c) != null || f.IsStatic)
				continue;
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

	private static T Window<T>(Transform ui) where T : NGUIWidget
	{
		GameObject root = new GameObject(typeof(T).Name);
		root.transform.parent = ui;
		root.SetActive(false);
		T w = root.AddComponent<T>();
		w.widget = new GameObject("widget");
		w.widget.transform.parent = root.transform;
		new GameObject("bg").AddComponent<UISprite>().transform.parent = w.widget.transform;
		Fill(w, w.widget.transform);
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
		NGUIController.instance = ui.GetComponent<NGUIController>();
		Window<ShieldWidget>(ui);
		Window<FailWidget>(ui);
		EndlessSuccessWidget end = Window<EndlessSuccessWidget>(ui);
		end.starSprite = new UISprite[3].Select(_ => new GameObject("star").AddComponent<UISprite>()).ToArray();
		end.itemPrefab = new GameObject("rankItem");
		end.itemPrefab.SetActive(false);
		end.itemPrefab.AddComponent<UITexture>();
		Fill(end.itemPrefab.AddComponent<KLeaderItem>(), end.itemPrefab.transform);
		end.scrollView = new GameObject("Ranks").AddComponent<UIScrollView>();
		end.grid = new GameObject("Grid").AddComponent<UIGrid>().transform;
		end.grid.parent = end.scrollView.transform;
		NewHiddenLevelWidget offer = Window<NewHiddenLevelWidget>(ui);
		new GameObject("Label").AddComponent<UILabel>().transform.parent = offer.keyBtn.transform;
		GameObject clock = new GameObject("Clock");
		clock.SetActive(false);
		Fill(clock.AddComponent<TimeWidget>(), clock.transform);
		clock.SetActive(true);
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
		try
		{
			KItemProduct key = KItemManager.Instance.GetProductByID("111");
			key.currentCount = 1;
			NewHiddenLevelWidget offer = RunOutOfTime();
			Assert.True(offer.freeKeyBtn.activeSelf && !offer.keyBtn.activeSelf);
			float x = KGameManager.Instance.gameDist;
			offer.FreeGo2HiddenLevel();
			Host.Run(10, Dt);
			Assert.Equal(0, key.currentCount);
			Assert.StartsWith("0,", KGameState.GetString(key.propID));
			Assert.Equal(1, Time.timeScale);
			Assert.True(KGameManager.Instance.gamePlaying && KGameManager.Instance.gameDist > x);
			Assert.True(KGameMode.Instance.remainTime > 14 && !offer.widget.activeSelf);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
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
		KLevel level = Level("level 904", null, KGameMode.ModeType.EndLess);
		KGameMode endless = level.transform.GetChild(0).GetComponent<KGameMode>();
		endless.endlessScoreNeeded = new[] { 100000, 200000, 300000 };
		endless.endlessGlobalScore = new KGameMode.endlessScoreInfo[0];
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		Host.scenes["level 904"] = () =>
		{
			LevelScene();
			KGameManager.Instance.shouldOutPlane = true;
		};
		GameObject board = new GameObject("Board");
		board.transform.parent = launch.transform;
		KLeaderBoard ranks = board.AddComponent<KLeaderBoard>();
		for (int i = 0; i < 10; i++)
			ranks.allUserDataList.Add(new KLeaderBoard.UserData { userName = "p" + i, highScore = 1000 * i });
		GameObject cloth = new GameObject("Cloth");
		cloth.SetActive(false);
		KStuntClothProperty.Instance = cloth.AddComponent<KStuntClothProperty>();
		try
		{
			KLevelManager.Instance.StartLevel("level 904");
			Host.Run(3, Dt);
			NewHiddenLevelWidget offer = Hud();
			Host.Run(20, Dt);
			Assert.True(KGameManager.Instance.gamePlaying);
			KGameMode.Instance.LoseHp(1);
			Host.Run(110, Dt);
			Assert.True(offer.widget.activeSelf && KGameManager.Instance.gameStoped);
			offer.CloseBtn();
			Host.Run(5, Dt);
			Assert.True(EndlessSuccessWidget.instance.widget.activeSelf && level.completed);
			Assert.Equal(100, level.highestScore);
			Assert.Equal(100, KGameState.GetInt("endlessScore"));
			Assert.Equal("100", EndlessSuccessWidget.instance.successScoreLabel.text);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			Host.scenes.Remove("level 904");
			UnityEngine.Object.DestroyImmediate(cloth);
			Close(launch);
		}
	}
}
