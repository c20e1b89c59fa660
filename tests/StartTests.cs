/*
 * Plays one level end to end, from launch to result screen, and checks the game state at each
 * stage. Level, terrain and player prefabs are built and registered only when Resources.Load does
 * not already find the level, so later runs reuse them. The function and stunt prefabs, the launch
 * object and two scene builders are made for this run only and removed in the finally block. The
 * builders run when their scene loads, and the level's builder hands the start button and result
 * widget back through captured locals. The body then advances frames in a fixed order: start
 * level, click start, ride, land, run, and time out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The start as the example does it: the launch objects, StartLevel, the loading scene, the level's
// scene with its assets from KLoadLevel, the HUD's start button, the plane ride, the run past a score
// hazard and the result screen that the clock opens when its time is over.
public class StartTests
{
	/// <summary>
	/// Fixed step of 0.02 s, so 100 steps are 2 s of game time and 300 steps are 6 s.
	/// </summary>
	private const float Dt = 0.02f;

	[Fact]
	public void TheStartButtonFliesTheTeamInTheRunnerRunsAndTheClockOpensTheResult()
	{
		// Errors already logged are counted here so the last assertion looks only at errors raised
		// during this test.
		int errors = Host.errors.Count;
		if (Resources.Load("Prefabs/Level/level 951") == null)
		{
			GameObject levelObj = Host.Prefab("level 951");
			KLevel level = levelObj.AddComponent<KLevel>();
			level.levelName = "level 951";
			level.requiredItems = level.unlockItems = new KItem[0];
			// The test expects a score of 1000 against these three thresholds to give grade 3.
			level.gradeInfo = new[] { 100, 200, 300 };
			GameObject modeObj = Host.Prefab("GameMode");
			modeObj.transform.parent = levelObj.transform;
			KGameMode mode = modeObj.AddComponent<KGameMode>();
			mode.modeType = KGameMode.ModeType.Timer;
			// A timer mode of 10 s means the clock, not the runner, ends the game.
			mode.modeTime = 10.0f;
			mode.requiredItems = new string[0];
			Resources.Register("Prefabs/Level/level 951", level);
			GameObject ground = Host.Prefab("Terrain");
			ground.AddComponent<KSurfaceInfo>();
			KTerrain terrain = ground.AddComponent<KTerrain>();
			terrain.initialTerrainCurveParams = ground.AddComponent<KCurveParams>();
			terrain.terrainCurveParamsArray = new[] { terrain.initialTerrainCurveParams };
			Resources.Register("Level/level 951/Terrain", ground);
			GameObject player = Host.Prefab("startTester");
			player.AddComponent<KPlayerControllerRunner>().surfaceFxPrefabs = new KFxSurface[0];
			KPlayerMajor major = player.AddComponent<KPlayerMajor>();
			major.playerName = "startTester";
			major.clothesPrefab = Host.Prefab("startClothes");
			KClothes clothes = major.clothesPrefab.AddComponent<KClothes>();
			clothes.clothesModels = new[] { Host.Prefab("startSuit") };
			clothes.clothesInfos = new[] { new KClothes.ClothesInfo() };
			Resources.Register("Prefabs/Player/startTester", player);
		}
		// The run's functions and the clothes' stunt, for this test only (destroyed at its end).
		Object[] systems = {
			Host.Prefab("Skill").AddComponent<KFuncCharacterSkill>(), Host.Prefab("Magnet").AddComponent<KFuncMagnet>(),
			Host.Prefab("ClothProperty").AddComponent<KStuntClothProperty>(),
		};
		// These are registered on every run because the finally block destroys them.
		Resources.Register("Prefabs/System/Function/Skill", systems[0]);
		Resources.Register("Prefabs/System/Function/Magnet", systems[1]);
		Resources.Register("Prefabs/System/Stunt/ClothProperty", systems[2]);
		GameObject launch = new GameObject("Launch");
		// The object stays inactive while components are added, so none of them wakes before every
		// field is set. They all wake together when it is activated.
		launch.SetActive(false);
		launch.AddComponent<KLaunch>();
		launch.AddComponent<KGameState>();
		launch.AddComponent<KPlatform>();
		launch.AddComponent<KConfig>().allAndroidChannels = new KConfig.Channels[0];
		KItemProduct hidden = Host.Prefab("hidden").AddComponent<KItemProduct>();
		hidden.itemName = "hidden";
		hidden.androidProductInfo = new KItemProduct.ProductInfo();
		launch.AddComponent<KItemManager>().itemGroups = new[] {
			new KItemManager.ItemGroup { groupName = "hiddenItem", items = new KItem[] { hidden } },
			new KItemManager.ItemGroup { groupName = "characterSkill", items = new KItem[0] },
		};
		launch.AddComponent<KLife>();
		launch.AddComponent<KLevelManager>();
		launch.SetActive(true);
		// Each entry is the builder for the scene of that name. It fills the scene with the
		// objects its scripts expect.
		Host.scenes["loadScene"] = () =>
		{
			KLoading loading = new GameObject("Loading").AddComponent<KLoading>();
			loading.playerModel = new GameObject("Figure");
			loading.playerModel.AddComponent<Animator>();
			loading.progressBar = loading.gameObject.AddComponent<UISlider>();
			loading.guide = loading.gameObject.AddComponent<UITexture>();
			loading.guideArr = new Texture[] { new Texture() };
		};
		// These are set inside the level builder so the test can reach the button and result
		// widget once the scene exists.
		GameObject startButton = null;
		SuccessWidget success = null;
		Host.scenes["level 951"] = () =>
		{
			GameObject camera = new GameObject("Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<KGameCamera>();
			GameObject world = new GameObject("World");
			// The world stays inactive until the player key is set, as with the launch object.
			world.SetActive(false);
			KPlayerManager players = world.AddComponent<KPlayerManager>();
			players.groupPlayers = new[] { "startTester" };
			players.groupHorses = new[] { "horse1,horse2" };
			players.playerCollections = new KPlayerManager.PlayerCollections[0];
			world.AddComponent<KGameManager>();
			world.AddComponent<KFuncManager>();
			world.AddComponent<KStuntManager>();
			world.AddComponent<KLoadLevel>();
			// The runner chosen before (saved), which the character skills read as the world wakes.
			players.majorPlayerKey = "startTester";
			world.SetActive(true);
			// A score hazard where the runner passes (1000 points on contact), as the example places it.
			GameObject swan = new GameObject("Swan");
			swan.transform.position = new Vector3(100, 0, 0);
			// The collider is 100 units tall and deep at x = 100, so a runner moving along x
			// touches it whatever its height or side offset.
			swan.AddComponent<BoxCollider>().size = new Vector3(1, 100, 100);
			new GameObject("Model").AddComponent<Animator>().transform.parent = swan.transform;
			swan.AddComponent<KHazardScore>();
			PlanePlayers plane = new GameObject("Plane").AddComponent<PlanePlayers>();
			// There are four seat transforms and eleven model prefabs, model0 to model10.
			plane.playerTransform = new[] { new GameObject(), new GameObject(), new GameObject(), new GameObject() };
			plane.prefabs = Enumerable.Range(0, 11).Select(i => Host.Prefab("model" + i)).ToArray();
			KUiManager ui = new GameObject("HUD").AddComponent<KUiManager>();
			ui.jumpButton = new GameObject("Jump");
			startButton = new GameObject("Start");
			// A click is forwarded to the HUD's OnStartBtn by SendMessage, as the HUD's own button
			// would do.
			UIEventListener.Get(startButton).onClick = go => ui.SendMessage("OnStartBtn", go);
			RunTests.Window<ShieldWidget>(ui.transform);
			success = RunTests.Window<SuccessWidget>(ui.transform);
			success.starSprite = new UISprite[3].Select(_ => new GameObject("star").AddComponent<UISprite>()).ToArray();
			GameObject clock = new GameObject("Clock");
			// The clock stays inactive while Fill gives it its parts, then wakes with them in
			// place.
			clock.SetActive(false);
			RunTests.Fill(clock.AddComponent<TimeWidget>(), clock.transform);
			clock.SetActive(true);
		};
		try
		{
			// Two frames let the launch objects start before the level is requested.
			Host.Run(2, Dt);
			KLevelManager.Instance.StartLevel("level 951");
			// Five frames are enough for the loading scene and then the level scene to load.
			Host.Run(5, Dt);
			Assert.Equal("level 951", Application.loadedLevelName);
			Assert.True(KTerrain.terrainGameObjs[0]);
			KGameManager game = KGameManager.Instance;
			Assert.False(game.gameStarted);

			UICamera.Click(startButton);
			// The click acts at once, with no frame step needed for the plane state.
			Assert.True(game.gamePlaying && game.isOnPlane);
			Assert.False(startButton.activeSelf);
			Host.Run(100, Dt);
			// After 2 s of riding, the runner is expected at the fixed seat offset (-4, 5, -2)
			// from the plane.
			Vector3 seat = PlanePlayers.instance.transform.position + new Vector3(-4, 5, -2);
			Assert.Equal(seat, KPlayerMajor.Instance.position);

			// Three seconds in, the runner leaves the plane, lands on the ground and runs on.
			Host.Run(300, Dt);
			Assert.True(game.gamePlaying);
			Assert.False(game.isOnPlane);
			// More than 50 units of distance and a height above -10 show that the runner landed
			// and kept running without falling through.
			Assert.True(game.gameDist > 50, "distance " + game.gameDist);
			Assert.True(KPlayerMajor.Instance.position.y > -10.0f);

			// The clock runs out, the game finishes, the level completes and the result screen opens;
			// the best score (the score hazard's points) and its grade are saved.
			for (int i = 0; i < 1000 && !success.widget.activeSelf; i++)
			{
				Host.Step(Dt);
			}
			KLevel level = KLevelManager.Instance.loadLevel;
			Assert.True(success.widget.activeSelf && game.gameFinished && level.completed);
			Assert.Equal(1000, game.gameScore);
			// The best score is saved as text under the level's name.
			Assert.Equal("1000", KGameState.GetString("level 951"));
			Assert.Equal(3, level.highestGrade);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			// Removing the builders and loading "empty" stop this level from leaking into other
			// tests that share the scene.
			Host.scenes.Remove("loadScene");
			Host.scenes.Remove("level 951");
			Application.LoadLevel("empty");
			Object.DestroyImmediate(launch);
			foreach (Object system in systems)
			{
				Object.DestroyImmediate(system);
			}
			Host.Step(Dt);
		}
	}
}
