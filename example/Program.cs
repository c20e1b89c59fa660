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

	static int Main(string[] args)
	{
		// 1. Saves land in the folder given, else in a fresh temp folder.
		string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.GetFullPath(data));
		Console.WriteLine("data: " + Application.persistentDataPath);

		// 3. What prefabs would hold: one level with its game mode, one player set.
		RegisterPrefabs();
		Host.scenes["loadScene"] = BuildLoadScene;
		Host.scenes[LevelName] = BuildLevelScene;

		// 2. The launch scene: KLaunch keeps its object (and the managers under it) across loads.
		GameObject launch = new GameObject("Launch");
		launch.SetActive(false);
		launch.AddComponent<KLaunch>().mainScene = "mainScene";
		Manager<KGameState>(launch);
		Manager<KPlatform>(launch);
		Manager<KConfig>(launch);
		KItemManager items = Manager<KItemManager>(launch);
		items.itemGroups = new[] { Group("cProps"), Group("characterSkill"), Group("endlessLevel") };
		Manager<KLife>(launch);
		Manager<KLevelManager>(launch);
		Manager<KAssetManager>(launch);
		Manager<KSocialManager>(launch);
		Manager<KPetManager>(launch);
		launch.SetActive(true);
		Host.Run(2, Dt);

		// The prepare screen's play button.
		KLevelManager.Instance.StartLevel(LevelName);
		int lives = KLife.Life;
		for (int frame = 0; frame < 60 * 20; frame++)
		{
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
		Console.WriteLine("lives: " + KLife.Life + " (were " + lives + " after the start)");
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

	static KItemManager.ItemGroup Group(string name)
	{
		return new KItemManager.ItemGroup { groupName = name, displayName = name, items = new KItem[0] };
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

		GameObject player = Host.Prefab(PlayerName);
		player.AddComponent<KPlayerControllerRunner>();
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

	// The level's scene: the run's managers, the camera, the ground and the player.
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
		players.groupHorses = new string[0];
		players.playerCollections = new KPlayerManager.PlayerCollections[0];
		world.AddComponent<KInputManager>();
		world.AddComponent<KGameManager>();
		world.AddComponent<KLoadLevel>();
		world.SetActive(true);
	}
}
