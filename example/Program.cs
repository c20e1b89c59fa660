// The start: does the engine's part. It builds the launch scene, the placeholders that scenes and
// prefabs would hold, starts one level as the prepare screen does and steps the run.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	const float Dt = 1.0f / 60.0f;
	const string LevelName = "level 1";
	const string PlayerName = "runner";
	static GameObject startButton;

	static int Main(string[] args)
	{
		// Saves land in the folder given, else in a fresh temp folder.
		string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.GetFullPath(data));
		Console.WriteLine("data: " + Application.persistentDataPath);

		// What the prefabs and the later scenes would hold.
		RegisterPrefabs();
		Host.scenes["loadScene"] = BuildLoadScene;
		Host.scenes[LevelName] = BuildLevelScene;

		// The launch scene: KLaunch keeps its object (and the managers under it) across loads.
		GameObject launch = new GameObject("Launch");
		launch.SetActive(false);
		launch.AddComponent<KLaunch>().mainScene = "mainScene";
		Manager<KGameState>(launch);
		Manager<KPlatform>(launch);
		Manager<KConfig>(launch).allAndroidChannels = new KConfig.Channels[0];
		// The item groups the start and the run read; the first hidden item frees a start once bought.
		Manager<KItemManager>(launch).itemGroups = new[] { Group("hiddenItem", Product("hiddenItem1")), Group("characterSkill") };
		Manager<KLife>(launch);
		Manager<KLevelManager>(launch);
		Manager<KAssetManager>(launch);
		Manager<KSocialManager>(launch);
		Manager<KPetManager>(launch);
		Manager<KCDKey>(launch);
		Manager<KLeaderBoard>(launch);
		launch.SetActive(true);
		Host.Run(2, Dt);

		// The prepare screen's play button.
		int lives = KLife.Life;
		bool completedBefore = KLevelManager.Instance.GetLevelByName(LevelName).completed;
		Console.WriteLine("completed in the save at the start: " + completedBefore);
		KLevelManager.Instance.StartLevel(LevelName);
		// The run goes on until the result screen is open (the clock starts after the plane's fly-over).
		for (int frame = 0; frame < 60 * 60 && !(SuccessWidget.instance && SuccessWidget.instance.widget.activeSelf); frame++)
		{
			// The HUD's start button, once the level's scene is up.
			if (frame == 30)
			{
				UICamera.Click(startButton);
			}
			// A tap (a press held for a few frames) every two seconds.
			Input.SetMouseButton(0, frame % 120 < 6 && frame % 120 > 0);
			Host.Step(Dt);
		}

		KGameManager game = KGameManager.Instance;
		KLevel level = KLevelManager.Instance.loadLevel;
		Console.WriteLine("scene: " + Application.loadedLevelName);
		Console.WriteLine("state: " + (game ? game.gamePlaying ? "Playing" : game.gameFinished ? "Finished" : game.gameStoped ? "Stoped" : "not started" : "no game"));
		if (game)
		{
			Console.WriteLine("distance: " + game.gameDist + ", score: " + game.gameScore + ", coins: " + game.gameCoin);
		}
		Console.WriteLine("lives: " + KLife.Life + " (" + lives + " before the start)");
		Console.WriteLine("level completed: " + (level && level.completed));
		if (level)
		{
			// The best score and its grade (stars, two grades a star), as the prepare screen and the map read them.
			Console.WriteLine("best score: " + level.highestScore + ", grade: " + level.highestGrade);
		}
		Console.WriteLine("errors: " + Host.errors.Count);
		return Host.errors.Count == 0 ? 0 : 1;
	}

	static T Manager<T>(GameObject launch) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = launch.transform;
		return go.AddComponent<T>();
	}

	static KItemManager.ItemGroup Group(string name, params KItem[] items)
	{
		return new KItemManager.ItemGroup { groupName = name, displayName = name, items = items };
	}

	static KItemProduct Product(string name)
	{
		KItemProduct item = Host.Prefab(name).AddComponent<KItemProduct>();
		item.itemName = name;
		item.androidProductInfo = new KItemProduct.ProductInfo();
		return item;
	}

	static void RegisterPrefabs()
	{
		GameObject levelObj = Host.Prefab(LevelName);
		KLevel level = levelObj.AddComponent<KLevel>();
		level.levelName = LevelName;
		level.requiredItems = new KItem[0];
		level.unlockItems = new KItem[0];
		level.gradeInfo = new[] { 100, 200, 300 };
		GameObject modeObj = Host.Prefab("GameMode");
		modeObj.transform.parent = levelObj.transform;
		KGameMode mode = modeObj.AddComponent<KGameMode>();
		mode.modeType = KGameMode.ModeType.Timer;
		mode.modeTime = 15.0f;
		mode.requiredItems = new string[0];
		Resources.Register("Prefabs/Level/" + LevelName, levelObj);

		// The level's own assets, which KLoadLevel puts in its scene: the ground with one gentle curve.
		GameObject ground = Host.Prefab("Terrain");
		ground.AddComponent<KSurfaceInfo>();
		KTerrain terrain = ground.AddComponent<KTerrain>();
		terrain.initialTerrainCurveParams = ground.AddComponent<KCurveParams>();
		terrain.terrainCurveParamsArray = new[] { terrain.initialTerrainCurveParams };
		Resources.Register("Level/" + LevelName + "/Terrain", ground);

		// The run's functions (KFuncManager loads them): the character skill bonuses and the magnet.
		Resources.Register("Prefabs/System/Function/CharacterSkill", Host.Prefab("CharacterSkill").AddComponent<KFuncCharacterSkill>());
		Resources.Register("Prefabs/System/Function/Magnet", Host.Prefab("Magnet").AddComponent<KFuncMagnet>());
		// The run's stunts (KStuntManager loads them): the worn clothes' bonuses.
		Resources.Register("Prefabs/System/Stunt/ClothProperty", Host.Prefab("ClothProperty").AddComponent<KStuntClothProperty>());

		GameObject player = Host.Prefab(PlayerName);
		player.AddComponent<KPlayerControllerRunner>().surfaceFxPrefabs = new KFxSurface[0];
		KPlayerMajor major = player.AddComponent<KPlayerMajor>();
		major.playerName = PlayerName;
		// The runner's clothes: one suit, its model and its bonuses.
		major.clothesPrefab = Host.Prefab(PlayerName + "Clothes");
		KClothes clothes = major.clothesPrefab.AddComponent<KClothes>();
		clothes.clothesModels = new[] { Host.Prefab(PlayerName + "Suit") };
		clothes.clothesInfos = new[] { new KClothes.ClothesInfo() };
		Resources.Register("Prefabs/Player/" + PlayerName, player);
	}

	// The loading scene: its screen with the bar and the running figure.
	static void BuildLoadScene()
	{
		GameObject screen = new GameObject("Loading");
		screen.SetActive(false);
		KLoading loading = screen.AddComponent<KLoading>();
		loading.playerModel = new GameObject("Figure");
		new GameObject("Model").transform.parent = loading.playerModel.transform;
		loading.playerModel.transform.GetChild(0).gameObject.AddComponent<Animator>();
		loading.progressBar = new GameObject("Bar").AddComponent<UISlider>();
		loading.guide = new GameObject("Guide").AddComponent<UITexture>();
		loading.guideArr = new Texture[] { new Texture() };
		screen.SetActive(true);
	}

	// The level's scene: the run's managers, the camera, the intro plane, a score hazard on the runner's
	// path, and the HUD's start button.
	static void BuildLevelScene()
	{
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<KGameCamera>();
		GameObject world = new GameObject("World");
		world.SetActive(false);
		KPlayerManager players = world.AddComponent<KPlayerManager>();
		players.initPlayer = PlayerName;
		players.groupPlayers = new[] { PlayerName };
		players.groupHorses = new[] { "horse1,horse2" };
		players.playerCollections = new KPlayerManager.PlayerCollections[0];
		world.AddComponent<KGameManager>();
		world.AddComponent<KFuncManager>();
		world.AddComponent<KStuntManager>();
		world.AddComponent<KLoadLevel>();
		// The plane the team rides in on: its seats and the team's plane models.
		PlanePlayers plane = new GameObject("Plane").AddComponent<PlanePlayers>();
		plane.playerTransform = new[] { new GameObject("Seat0"), new GameObject("Seat1"), new GameObject("Seat2"), new GameObject("Seat3") };
		plane.prefabs = new GameObject[11];
		for (int i = 0; i < plane.prefabs.Length; i++)
		{
			plane.prefabs[i] = Host.Prefab("model" + i + "Plane");
		}
		// A score hazard on the runner's path, 100 units on (it gives 1000 points on contact): its box
		// is tall and deep, so the runner passes through it whatever the ground's height.
		GameObject swan = new GameObject("Swan");
		swan.SetActive(false);
		swan.transform.position = new Vector3(100, 0, 0);
		swan.AddComponent<BoxCollider>().size = new Vector3(1, 100, 100);
		Part<Animator>("Model", swan);
		swan.AddComponent<KHazardScore>();
		swan.SetActive(true);
		GameObject hud = new GameObject("HUD");
		hud.SetActive(false);
		KUiManager ui = hud.AddComponent<KUiManager>();
		ui.jumpButton = new GameObject("Jump");
		startButton = new GameObject("Start");
		// The button's message (NGUI's UIButtonMessage) calls OnStartBtn with the button.
		UIEventListener.Get(startButton).onClick = go => ui.SendMessage("OnStartBtn", go);
		// The clock, which hears the mode's TimeOver; the shield under the windows; the result screen.
		TimeWidget clock = Part<TimeWidget>("Clock", hud);
		clock.labelWidget = Child("Time", clock.gameObject);
		clock.intLabel = Part<UILabel>("Seconds", clock.labelWidget);
		clock.floatLabel = Part<UILabel>("Hundredths", clock.labelWidget);
		ShieldWidget shield = Part<ShieldWidget>("Shield", hud);
		shield.widget = Child("Window", shield.gameObject);
		SuccessWidget success = Part<SuccessWidget>("Success", hud);
		GameObject window = success.widget = Child("Window", success.gameObject);
		window.SetActive(false);
		success.levelLabel = Part<UILabel>("Level", window);
		success.successScoreLabel = Part<UILabel>("Score", window);
		success.coinLabel = Part<UILabel>("Coins", window);
		success.extraScore = Child("ExtraScore", window);
		success.extraScoreLabel = Part<UILabel>("Label", success.extraScore);
		success.extraCoin = Child("ExtraCoin", window);
		success.extraCoinLabel = Part<UILabel>("Label", success.extraCoin);
		success.starSprite = new[] { Part<UISprite>("Star1", window), Part<UISprite>("Star2", window), Part<UISprite>("Star3", window) };
		success.levelNotice = Child("Notice", window);
		success.endlessNotice = Part<UILabel>("EndlessNotice", window);
		success.endlessTitle = Child("EndlessTitle", window);
		success.healthSprite = Child("Health", window);
		success.nextButton = Child("Next", window);
		success.rePlayBtn = Child("Replay", window);
		success.rePlaySprite = Part<UISprite>("Sprite", success.rePlayBtn);
		success.shareBtn = Child("Share", window);
		success.shareSprite = Part<UISprite>("Sprite", success.shareBtn);
		success.shareLabel = Part<UILabel>("Label", success.shareBtn);
		success.shareReward = Child("Reward", success.shareBtn);
		hud.SetActive(true);
		world.SetActive(true);
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static T Part<T>(string name, GameObject parent) where T : Component
	{
		return Child(name, parent).AddComponent<T>();
	}
}
