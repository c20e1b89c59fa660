using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The run's player forms, caves and the rocks placed along the ground, driven through the host's frame loop.
public class GameplayTests
{
	private const float Dt = 0.02f;

	private static GameObject PlayerPrefab<T>(string name, string playerName) where T : KPlayerMajor
	{
		GameObject prefab = Host.Prefab(name);
		prefab.AddComponent<KPlayerController>();
		prefab.AddComponent<T>().playerName = playerName;
		Resources.Register("Prefabs/Player/" + name, prefab);
		return prefab;
	}

	[Fact]
	public void HazardHitTumblesTheMajorPlayerAndItGetsUp()
	{
		int errors = Host.errors.Count;
		PlayerPrefab<KPlayerMajor>("tumbleTesterMajor", "tumbleTester");
		PlayerPrefab<KPlayerTumble>("tumbleTesterTumble", "tumbleTester").GetComponent<KPlayerTumble>().tumbleDuration = 0.5f;
		// A partner who runs with it, with a pickup that brings it into the run.
		PlayerPrefab<KPlayerMajor>("tumblePartnerMajor", "tumblePartner").AddComponent<KSpawnParams>().requiredKey = "tumblePartner";
		KGameMode.Instance = Host.Prefab("GameMode").AddComponent<KGameMode>();

		// The scene's player manager, set up before it wakes.
		GameObject managerObj = new GameObject("PlayerManager");
		managerObj.SetActive(false);
		KPlayerManager manager = managerObj.AddComponent<KPlayerManager>();
		manager.playerCollections = new KPlayerManager.PlayerCollections[0];
		manager.groupPlayers = new[] { "tumbleTester,tumblePartner" };
		manager.groupHorses = new string[0];
		managerObj.SetActive(true);
		manager.majorPlayerKey = "tumbleTester";
		manager.active = true;

		// The single pair makes both characters, the partner waiting off the run.
		KPlayerMajor partner = KPlayerManager.GetMajorPlayerByName("tumblePartner");
		Assert.False(partner.gameObject.activeSelf);
		Assert.Empty(Host.errors.Skip(errors));

		KPlayerMajor player = KPlayerManager.mainPlayer;
		player.active = true;
		KPlayerMajor.Instance = player;
		Host.Step(Dt);
		player.invulnerabilityTime = 0.0f;

		var tumbles = new List<KPlayerMajor>();
		var getUps = new List<KPlayerMajor>();
		PlayerEventHandler<PlayerEventArgs> onTumble = (sender, args) => tumbles.Add(sender);
		PlayerEventHandler<PlayerEventArgs> onGetUp = (sender, args) => getUps.Add((KPlayerMajor)args.data);
		KPlayerMajor.PlayerTumbleEvent += onTumble;
		KPlayerMajor.PlayerGetUpEvent += onGetUp;
		try
		{
			// A rock right where the player runs.
			GameObject rock = new GameObject("Rock");
			rock.transform.position = player.position;
			rock.AddComponent<BoxCollider>();
			KHazard hazard = rock.AddComponent<KHazard>();
			hazard.onHitBeHaviour = KHazard.HitBehaviour.Nothing;
			hazard.speedImpact = 5.0f;
			Host.Step(Dt);

			KPlayerTumble tumble = player.tumblePlayer;
			Assert.Same(tumble, KPlayerMajor.Instance);
			Assert.True(tumble.active && tumble.gameObject.activeSelf);
			Assert.False(player.active || player.gameObject.activeSelf);
			Assert.Equal(new KPlayerMajor[] { tumble }, tumbles);

			Host.Run(30, Dt);
			Assert.Same(player, KPlayerMajor.Instance);
			Assert.True(player.active && player.gameObject.activeSelf);
			Assert.False(tumble.active || tumble.gameObject.activeSelf);
			Assert.Equal(new KPlayerMajor[] { player }, getUps);
			Assert.Single(tumbles);
			Assert.Empty(Host.errors.Skip(errors));
			Object.Destroy(rock);
		}
		finally
		{
			KPlayerMajor.PlayerTumbleEvent -= onTumble;
			KPlayerMajor.PlayerGetUpEvent -= onGetUp;
			manager.active = false;
			Object.Destroy(player.gameObject);
			Object.Destroy(player.tumblePlayer.gameObject);
			Object.Destroy(partner.gameObject);
			Object.Destroy(managerObj);
			KPlayerMajor.Instance = null;
			KGameMode.Instance = null;
			Host.Step(Dt);
		}
	}

	[Fact]
	public void APointInsideACaveIsFoundInItByTheTerrain()
	{
		int errors = Host.errors.Count;
		GameObject ground = new GameObject("Terrain");
		ground.AddComponent<KSurfaceInfo>();
		KTerrain terrain = ground.AddComponent<KTerrain>();
		// Its Awake has registered it for its layer; its chunks (meshes, camera) are not under test.
		terrain.enabled = false;

		// A cave section: a roof from x 100 to 104, its ceiling at 6..8 and its top at 10..12.
		GameObject cavePrefab = Host.Prefab("Cave");
		KCave section = cavePrefab.AddComponent<KCave>();
		section.segmentWidth = 2.0f;
		section.topHeights = new[] { 10.0f, 12.0f, 10.0f };
		section.bottomHeights = new[] { 6.0f, 8.0f, 6.0f };
		GameObject cave = KSpawnPool.Spawn(cavePrefab, new Vector3(100.0f, 0.0f, 0.0f), Quaternion.identity);
		Host.Step(Dt);

		Assert.True(terrain.IsPointInCave(new Vector3(101.0f, 5.0f, 0.0f)));
		Assert.False(terrain.IsPointInCave(new Vector3(101.0f, 9.0f, 0.0f)));
		Assert.False(terrain.IsPointInCave(new Vector3(99.0f, 5.0f, 0.0f)));
		Assert.True(terrain.IsPointAboveCave(new Vector3(103.0f, 11.0f, 0.0f)));

		// Gone from the terrain once the section is.
		KSpawnPool.Despawn(cave);
		Host.Step(Dt);
		Assert.False(terrain.IsPointInCave(new Vector3(101.0f, 5.0f, 0.0f)));
		Assert.Empty(Host.errors.Skip(errors));
		Object.Destroy(ground);
		Host.Step(Dt);
	}

	[Fact]
	public void ACopyThatLeavesTheRunMakesRoomForTheNextOne()
	{
		int errors = Host.errors.Count;
		GameObject ground = new GameObject("Terrain");
		ground.AddComponent<KSurfaceInfo>();
		KTerrain terrain = ground.AddComponent<KTerrain>();
		terrain.initialTerrainCurveParams = ground.AddComponent<KCurveParams>();
		terrain.terrainCurveParamsArray = new[] { terrain.initialTerrainCurveParams };
		// A camera the test moves along the run by hand.
		GameObject cam = new GameObject("Camera");
		cam.AddComponent<Camera>();
		cam.AddComponent<KGameCamera>().enabled = false;

		// Rocks along the ground, at most one out at a time.
		GameObject spawnerObj = new GameObject("Spawner");
		spawnerObj.SetActive(false);
		KSpawnParams rocks = spawnerObj.AddComponent<KSpawnParams>();
		rocks.prefabs = new[] { Host.Prefab("SpawnedRock") };
		rocks.blackListCurves = new string[0];
		rocks.spawnFlag = KSpawnFlags.IgnoreSlope;
		rocks.maxAcitveCount = 1;
		KSpawner spawner = spawnerObj.AddComponent<KSpawner>();
		spawner.spawnParamsArray = new[] { rocks };
		spawnerObj.SetActive(true);
		System.Func<GameObject[]> outRocks = () => spawner.transform.Cast<Transform>().Select(t => t.gameObject).Where(go => go.activeSelf).ToArray();
		Host.Run(2, Dt);
		GameObject first = Assert.Single(outRocks());

		// The player smashes it and runs on: the next rock is placed further ahead.
		KSpawnPool.Despawn(first);
		cam.transform.position = new Vector3(50.0f, 0.0f, 0.0f);
		Host.Run(2, Dt);
		GameObject second = Assert.Single(outRocks());
		Assert.True(second.transform.position.x > 100.0f, "rock at " + second.transform.position.x);

		// The camera leaves that one behind; it is culled and another takes its place.
		cam.transform.position = new Vector3(450.0f, 0.0f, 0.0f);
		Host.Run(2, Dt);
		GameObject third = Assert.Single(outRocks());
		Assert.True(third.transform.position.x > 300.0f, "rock at " + third.transform.position.x);
		Assert.Empty(Host.errors.Skip(errors));
		Object.Destroy(spawnerObj);
		Object.Destroy(cam);
		Object.Destroy(ground);
		Host.Step(Dt);
	}
}
