using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A level from its start to its result: the level manager, the run, its goal, pause, goblins.
public class RunTests
{
	private const float Dt = 0.02f;
	private static KLevel[] _levels;

	private static KItemProduct Product(string name, int count)
	{
		KItemProduct item = Host.Prefab(name).AddComponent<KItemProduct>();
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
		KItemProduct[] props = Enumerable.Range(0, 4).Select(i => Product("runProp" + i, 2)).ToArray();
		if (_levels == null)
		{
			_levels = new[] {
				Level("level 901", null, KGameMode.ModeType.Timer, props[(int)ItemID.Fly]),
				Level("level 902", "level 903", KGameMode.ModeType.Timer),
				Level("level 903", "level 902", KGameMode.ModeType.Timer),
			};
		}
		_levels[0].requiredItems = new KItem[] { props[(int)ItemID.Fly] };
		prop = props[(int)ItemID.Fly];
		GameObject launch = new GameObject("Launch");
		launch.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(launch);
		launch.AddComponent<KConfig>();
		launch.AddComponent<KItemManager>().itemGroups = new[] {
			new KItemManager.ItemGroup { groupName = "cProps", items = props },
			new KItemManager.ItemGroup { groupName = "hiddenItem", items = new KItem[] { Product("runHidden", 0) } },
		};
		launch.AddComponent<KLife>();
		launch.AddComponent<KLevelManager>();
		launch.SetActive(true);
		Host.Step(Dt);
		return launch;
	}

	[Fact]
	public void ALockedLevelIsRefusedAndAnOpenOneTakesALifeAndTheChosenProp()
	{
		int errors = Host.errors.Count;
		KItemProduct prop;
		GameObject launch = Launch(out prop);
		Host.scenes["loadScene"] = () =>
		{
			GameObject obj = new GameObject("Loading");
			obj.SetActive(false);
			KLoading loading = obj.AddComponent<KLoading>();
			loading.playerModel = new GameObject("Figure");
			loading.playerModel.AddComponent<Animator>();
			loading.progressBar = obj.AddComponent<UISlider>();
			loading.guide = obj.AddComponent<UITexture>();
			loading.guideArr = new Texture[] { new Texture2D(1, 1) };
			obj.SetActive(true);
		};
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
			Assert.True(KConfig.Instance.isUseFly);
			KGameMode mode = KLevelManager.Instance.gameMode;
			Assert.Equal(new[] { 100, 200, 300 }, mode.gradesInfo);
			Assert.Single(mode.GetComponentsInChildren<KItemProduct>());
			Host.Step(Dt);
			Assert.Equal("loadScene", Application.loadedLevelName);
			Host.Run(3, Dt);
			Assert.Equal("level 901", Application.loadedLevelName);
			Assert.Empty(Host.errors.Skip(errors));
		}
		finally
		{
			Host.scenes.Remove("loadScene");
			UnityEngine.Object.DestroyImmediate(launch);
		}
	}
}
