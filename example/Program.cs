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
		KLevelManager.Instance.StartLevel(LevelName);
		for (int frame = 0; frame < 60 * 20; frame++)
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

		// The run's functions (KFuncManager loads them): the character skill bonuses.
		Resources.Register("Prefabs/System/Function/CharacterSkill", Host.Prefab("CharacterSkill").AddComponent<KFuncCharacterSkill>());

		GameObject player = Host.Prefab(PlayerName);
		player.AddComponent<KPlayerControllerRunner>().surfaceFxPrefabs = new KFxSurface[0];
		player.AddComponent<KPlayerMajor>().playerName = PlayerName;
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

	// The level's scene: the run's managers, the camera, the intro plane, and the HUD's start button.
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
		world.AddComponent<KLoadLevel>();
		// The plane the team rides in on: its seats and the team's plane models.
		PlanePlayers plane = new GameObject("Plane").AddComponent<PlanePlayers>();
		plane.playerTransform = new[] { new GameObject("Seat0"), new GameObject("Seat1"), new GameObject("Seat2"), new GameObject("Seat3") };
		plane.prefabs = new GameObject[11];
		for (int i = 0; i < plane.prefabs.Length; i++)
		{
			plane.prefabs[i] = Host.Prefab("model" + i + "Plane");
		}
		KUiManager ui = new GameObject("HUD").AddComponent<KUiManager>();
		ui.jumpButton = new GameObject("Jump");
		startButton = new GameObject("Start");
		// The button's message (NGUI's UIButtonMessage) calls OnStartBtn with the button.
		UIEventListener.Get(startButton).onClick = go => ui.SendMessage("OnStartBtn", go);
		world.SetActive(true);
	}
}
