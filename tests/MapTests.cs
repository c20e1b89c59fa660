// The map's rewards and activities: the daily sign-in, a star milestone, a redeem code with no network, a star-gated level.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MapTests : IDisposable
{
	readonly List<GameObject> made = new List<GameObject>();

	GameObject Make(string name)
	{
		GameObject go = new GameObject(name);
		made.Add(go);
		return go;
	}

	// Fills the component's empty GameObject, Transform and NGUI fields with placeholder children, as a scene would.
	static T Fill<T>(T c, Transform under) where T : Component
	{
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(c) != null || f.FieldType.IsArray || (f.FieldType != typeof(GameObject) && f.FieldType != typeof(Transform) && !typeof(UIWidget).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(UISlider)))
				continue;
			GameObject go = new GameObject(f.Name);
			go.transform.parent = under;
			f.SetValue(c, f.FieldType == typeof(GameObject) ? go : f.FieldType == typeof(Transform) ? go.transform : (object)go.AddComponent(f.FieldType));
		}
		return c;
	}

	// A window as a scene holds it: root > "widget" > a sprite at depth 1, then its fields filled.
	T Window<T>(string name, Action<T> setup = null) where T : NGUIWidget
	{
		GameObject root = Make(name);
		root.SetActive(false);
		T w = root.AddComponent<T>();
		w.widget = new GameObject("widget");
		w.widget.transform.parent = root.transform;
		UISprite bg = new GameObject("bg").AddComponent<UISprite>();
		bg.transform.parent = w.widget.transform;
		bg.depth = 1;
		w.widget.SetActive(false);
		Fill(w, w.widget.transform);
		setup?.Invoke(w);
		root.SetActive(true);
		return w;
	}

	T Inactive<T>(string name) where T : Component
	{
		GameObject go = Make(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	public MapTests()
	{
		Host.errors.Clear();
		KGameState.Synchronise();
		GameObject cam = Make("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		Make("KPlatform").AddComponent<KPlatform>();
		Make("NGUIUtils").AddComponent<NGUIUtils>().altlas = new UIAtlas[0];
		Inactive<KConfig>("KConfig").allAndroidChannels = new KConfig.Channels[0];
		Inactive<KItemManager>("KItemManager").itemGroups = new[] { new KItemManager.ItemGroup { groupName = NGUIBuyWidget.GemGroup, items = new KItem[0] } };
		foreach (GameObject go in made)
			go.SetActive(true);
		NGUIController.instance = Make("UI Root").AddComponent<NGUIController>();
		Window<ShieldWidget>("ShieldWidget");
		Window<InfoWidget>("InfoWidget");
		Host.Step(0.02f);
	}

	public void Dispose()
	{
		foreach (GameObject go in made)
			UnityEngine.Object.DestroyImmediate(go);
		Time.timeScale = 1;
	}

	DailyBonusWidget Daily()
	{
		GameObject item = Host.Prefab("dailyItem");
		item.AddComponent<UISprite>();
		foreach (string n in new[] { "DateLabel", "CountLabel" })
			Host.Prefab(n).AddComponent<UILabel>().transform.parent = item.transform;
		Host.Prefab("Icon").AddComponent<UISprite>().transform.parent = item.transform;
		return Window<DailyBonusWidget>("DailyBonusWidget", d =>
		{
			d.itemPrefab = item;
			d.itemArr = new DailyBonusWidget.DailyBonusItem[7];
			for (int i = 0; i < 7; i++)
				d.itemArr[i] = new DailyBonusWidget.DailyBonusItem { bonus = i % 2 == 0 ? DailyBonusWidget.bonusEnum.coin : DailyBonusWidget.bonusEnum.gem, number = 10 * (i + 1) };
		});
	}

	[Fact]
	public void DailyBonusOnceADayAndMovesOn()
	{
		// Claimed 8 times, last yesterday: today is day 2 of the week (20 gems).
		KGameState.SetInt("getIndex", 8);
		KGameState.SetString("getTime", DateTime.Today.AddDays(-1).ToShortDateString());
		DailyBonusWidget d = Daily();
		Host.Run(40, 0.02f);
		Assert.True(d.widget.activeSelf);
		Assert.Equal("signInBg1", d.anchorC.GetChild(1).GetComponent<UISprite>().spriteName);
		int gems = KGameState.Stone;
		d.GetBonus();
		Assert.Equal(gems + 20, KGameState.Stone);
		Assert.Equal("领取成功！", InfoWidget.instance.helpDesc.text);
		Assert.Equal(9, KGameState.GetInt("getIndex"));
		Assert.Equal(DateTime.Today, DateTime.Parse(KGameState.GetString("getTime")));

		// Later the same day it does not open again.
		UnityEngine.Object.DestroyImmediate(d.gameObject);
		d = Daily();
		Host.Run(40, 0.02f);
		Assert.False(d.widget.activeSelf);

		// The next day gives day 3 (coins, 30); a missed day starts again at day 1 (coins, 10).
		foreach (int gap in new[] { 1, 3 })
		{
			UnityEngine.Object.DestroyImmediate(d.gameObject);
			KGameState.SetString("getTime", DateTime.Today.AddDays(-gap).ToShortDateString());
			d = Daily();
			Host.Run(40, 0.02f);
			Assert.True(d.widget.activeSelf);
			int coins = KGameState.Coin;
			d.GetBonus();
			Assert.Equal(coins + (gap == 1 ? 30 : 10), KGameState.Coin);
		}
		Assert.Equal(1, KGameState.GetInt("getIndex"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void StarMilestoneClaimedOnceAndPageRefreshesAfterTheLast()
	{
		MapUIController map = Inactive<MapUIController>("Map");
		NGUIController ui = NGUIController.instance;
		AnnouncementWidget notice = Window<AnnouncementWidget>("AnnouncementWidget");
		KConfig.Instance.allStars = 12;
		KConfig.Instance.currentStarReward = 1;
		starsRewardPage page = Window<starsRewardPage>("starsRewardPage", p =>
		{
			new GameObject("Label").AddComponent<UILabel>().transform.parent = p.getRewardButton;
			new GameObject("Background").AddComponent<UISprite>().transform.parent = p.getRewardButton;
			p.rewardStars = new[] { 5, 10 };
			p.rewards = new[] { new starsRewardPage.Rewards(), new starsRewardPage.Rewards { reward = new[] { new starsRewardPage.StarsReward { id = "-2", count = 7 } } } };
			p.rewardsObj = new[] { new GameObject("slot") };
			p.rewardSprites = new[] { new GameObject("icon").AddComponent<UISprite>() };
			p.rewardCountLabel = new[] { new GameObject("count").AddComponent<UILabel>() };
		});
		// The page reads the map's start index through NGUIController.instance.
		NGUIController.instance = map;
		Host.Step(0.02f);
		NGUIController.instance = ui;
		Assert.Equal("12/10", page.starsCountLabel.text);
		Assert.Equal("x7", page.rewardCountLabel[0].text);

		int gems = KGameState.Stone;
		page.GetReward();
		Assert.Equal(gems + 7, KGameState.Stone);
		Assert.Equal(2, KConfig.Instance.currentStarReward);
		Assert.Equal("领取成功", notice.labelEndless.text);
		// Closing the notice refreshes the page: all claimed, nothing more to take.
		UICamera.Click(notice.theButton);
		Host.Run(40, 0.02f);
		Assert.Equal("10/10", page.starsCountLabel.text);
		Assert.False(page.rewardsObj[0].activeSelf);
		page.GetReward();
		Assert.Equal(gems + 7, KGameState.Stone);
		Assert.Equal("你已经领完奖励啦！", InfoWidget.instance.helpDesc.text);
		UnityEngine.Object.DestroyImmediate(page.rewardsObj[0]);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RedeemCodeWithoutNetworkShowsTheErrorAndGivesNothing()
	{
		Make("KCDKey").AddComponent<KCDKey>();
		Window<LoadingWidget>("LoadingWidget", l => l.duration = 5);
		GameObject page = Make("exchange");
		exchangeActivity ex = Fill(page.AddComponent<exchangeActivity>(), page.transform);
		UIInput input = ex.inputControl.AddComponent<UIInput>();
		Host.Step(0.02f);

		ex.submitCode();
		Assert.Equal("您还没有输入兑换码，请先输入哦！", InfoWidget.instance.helpDesc.text);
		input.text = "DB26ABC";
		Assert.False(ex.hintLabel.gameObject.activeSelf);
		int coins = KGameState.Coin;
		ex.submitCode();
		Assert.True(LoadingWidget.instance.widget.activeSelf);
		Host.Run(3, 0.02f);
		Assert.False(LoadingWidget.instance.widget.activeSelf);
		Assert.Equal("网络错误", InfoWidget.instance.helpDesc.text);
		Assert.Equal(coins, KGameState.Coin);
		Assert.Empty(Host.errors);
	}

	T Product<T>(string name, int pack = 1, float cost = 0) where T : KItemProduct
	{
		T p = Make(name).AddComponent<T>();
		p.itemName = name;
		p.itemLevels = new KItemProduct.LevelInfo[0];
		p.androidProductInfo = new KItemProduct.ProductInfo { packCount = pack, packCost = cost, currency = KItemProduct.Currency.Gem };
		KGameState.SetString(p.propID, string.Empty);
		return p;
	}

	// The item manager a scene holds, with the given groups and one gem pack.
	void Items(params KItemManager.ItemGroup[] groups)
	{
		KItemManager m = Inactive<KItemManager>("KItemManager (map)");
		List<KItemManager.ItemGroup> all = new List<KItemManager.ItemGroup>(groups);
		all.Add(new KItemManager.ItemGroup { groupName = NGUIBuyWidget.GemGroup, items = new KItem[] { Product<KItemPack>("gemPack 2", 1, 6) } });
		m.itemGroups = all.ToArray();
		m.gameObject.SetActive(true);
	}

	static KItemManager.ItemGroup Group(string name, params KItem[] items)
	{
		return new KItemManager.ItemGroup { groupName = name, items = items };
	}

	// Levels 1 to 10 as the level prefabs hold them, each needing the one before; the first ones saved with full marks.
	static void Levels(int done)
	{
		for (int i = 1; i <= 10; i++)
		{
			string name = "level " + i;
			KGameState.SetString(name, i <= done ? "61" : string.Empty);
			if (Resources.Load<KLevel>("Prefabs/Level/" + name) != null)
				continue;
			KLevel l = Host.Prefab(name).AddComponent<KLevel>();
			l.levelName = name;
			l.displayName = i.ToString();
			l.requiredLevelName = i == 1 ? null : "level " + (i - 1);
			l.requiredItems = l.unlockItems = new KItem[0];
			l.gradeInfo = new[] { 10, 20, 30, 40, 50, 60 };
			GameObject mode = Host.Prefab("GameMode");
			mode.transform.parent = l.transform;
			KGameMode m = mode.AddComponent<KGameMode>();
			m.requiredItems = new string[0];
			Resources.Register("Prefabs/Level/" + name, l);
		}
	}

	// A level icon prefab: Button (the LevelUI) with its label, background and stars.
	static GameObject Icon(string name)
	{
		GameObject icon = Host.Prefab(name);
		GameObject button = Host.Prefab("Button");
		button.transform.parent = icon.transform;
		button.AddComponent<LevelUI>();
		Host.Prefab("Label").AddComponent<UILabel>().transform.parent = button.transform;
		Host.Prefab("Background").AddComponent<UISprite>().transform.parent = button.transform;
		Host.Prefab("Sprite (stars)").AddComponent<UISprite>().transform.parent = button.transform;
		return icon;
	}

	// The first map as its scene holds it, its three icons built by its own Start.
	MapUIController Map()
	{
		GameObject root = Make("Map");
		root.SetActive(false);
		MapUIController map = Fill(root.AddComponent<MapUIController>(), root.transform);
		map.levelPosArr = new[] { new Vector3(0, 0, 0), new Vector3(100, 0, 0), new Vector3(200, 0, 0) };
		map.endlessPosArr = new Vector3[0];
		map.endlessT = new Transform[0];
		map.jumpButtons = new GameObject[0];
		map.gameFx = new[] { Make("fx") };
		map.completedLevel = Icon("completed");
		map.currLevel = Icon("current");
		map.lockedLevel = Icon("locked");
		map.tapSprite.AddComponent<UISprite>();
		new GameObject("mark").transform.parent = map.freeOTTButton.transform;
		map.freeOTTButton.AddComponent<UILabel>();
		map.zooButton.gameObject.AddComponent<UISprite>();
		map.gemLabel = map.lifeLabel.gameObject.AddComponent<UIPanel>().gameObject.AddComponent<ScrollIntLabel>();
		map.coinLabel = map.regainTimeLabel.gameObject.AddComponent<UIPanel>().gameObject.AddComponent<ScrollIntLabel>();
		root.SetActive(true);
		DragController drag = Inactive<DragController>("Drag");
		drag.map = new DragController.Level { levelObj = Make("mapObj"), XFactor = 1 };
		drag.gameObject.SetActive(true);
		return map;
	}

	[Fact]
	public void AStarGatedLevelUnlocksOnlyWithEnoughStars()
	{
		// Level 1 done with full marks: 3 stars. Level 2's gate asks 3 stars, level 3's asks 4.
		Levels(1);
		KItemUnlockLevel[] gates = { Product<KItemUnlockLevel>("unlock 2", -1, 30), Product<KItemUnlockLevel>("unlock 3", -1, 50) };
		for (int i = 0; i < 2; i++)
		{
			gates[i].requiredStars = 3 + i;
			gates[i].unlockLevel = Resources.Load<KLevel>("Prefabs/Level/level " + (i + 2));
		}
		KItem[] props = { Product<KItemProduct>("basket"), Product<KItemProduct>("clock"), Product<KItemProduct>("speed"), Product<KItemProduct>("magnet") };
		Items(Group("levelUnlocker", gates), Group("endlessLevel"), Group("hiddenItem", Product<KItemProduct>("infinite")), Group("nonCProps", props), Group("bottle", Product<KItemProduct>("bottle")));
		Make("KLevelManager").AddComponent<KLevelManager>();
		Make("KLife").AddComponent<KLife>();
		Make("KSocialManager").AddComponent<KSocialManager>();
		Make("KCDKey").AddComponent<KCDKey>();
		UnlockerLevelWidget unlocker = Window<UnlockerLevelWidget>("UnlockerLevelWidget");
		Window<AnnouncementWidget>("AnnouncementWidget");
		KLaunch.isAreadyActivity = true;
		KConfig.Instance.hasShowTheFree = false;
		Host.Step(0.02f);

		// Tapping level 3 on the map: too few stars, so the unlock window offers it for gems.
		MapUIController map = Map();
		Host.Step(0.02f);
		Assert.Equal(3, KConfig.Instance.allStars);
		map.levels[2].transform.Find("Button").GetComponent<LevelUI>().OnClickT();
		Assert.True(unlocker.widget.activeSelf);
		Assert.Equal("需要4颗星星", unlocker.requireStarString.text);
		Assert.Equal("3", unlocker.possessStar.text);
		Assert.Equal("50", unlocker.price.text);
		Assert.False(gates[1].purchased);

		// Coming back with "next" to level 2: enough stars, so its gate is passed and its particles play.
		UnityEngine.Object.DestroyImmediate(map.gameObject);
		KLaunch.bTapNextToReturnMapUI = true;
		KLaunch.prepareLevelName = "level 2";
		try
		{
			map = Map();
			map.delayTime = 100;
			Host.Step(0.02f);
		}
		finally
		{
			KLaunch.bTapNextToReturnMapUI = false;
		}
		Assert.True(gates[0].purchased);
		Assert.True(map.shouldPlayParticle);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABoxIsClaimedOnceItsGoalIsReached()
	{
		Levels(10);
		KItemProduct[] props = { Product<KItemBasket>("basket"), Product<KItemClock>("clock"), Product<KItemMagnet>("magnet") };
		Items(Group("cProps", props));
		Make("KLevelManager").AddComponent<KLevelManager>();
		AnnouncementWidget notice = Window<AnnouncementWidget>("AnnouncementWidget", a =>
		{
			a.getTreasureCountLabel = new[] { Make("c").AddComponent<UILabel>(), Make("g").AddComponent<UILabel>(), Make("n").AddComponent<UILabel>() };
		});
		MapUIController map = Inactive<MapUIController>("Map");
		map.levelPosArr = new Vector3[10];
		NGUIController ui = NGUIController.instance;
		foreach (bool score in new[] { false, true })
		{
			// Ten levels done (the treasure box), or an endless total of 10 (the score box), reach the first goal.
			KConfig.Instance.tempLevelNum = 10;
			KConfig.Instance.endlessTotalScore = 10;
			GameObject box = Make("box");
			GameObject button = new GameObject("get");
			button.transform.parent = box.transform;
			new GameObject("Background").AddComponent<UISprite>().transform.parent = button.transform;
			UILabel label = new GameObject("Label").AddComponent<UILabel>();
			label.transform.parent = button.transform;
			UISprite[] marks = new UISprite[10];
			for (int i = 0; i < 10; i++)
				marks[i] = Make("m").AddComponent<UISprite>();
			Action claim;
			if (score)
			{
				ScoreBoxActivity b = box.AddComponent<ScoreBoxActivity>();
				b.getBoxButton = button.transform;
				b.levelSprite = marks;
				b.treasureInfo = new[] { new ScoreBoxActivity.treasure { coin = 100, gem = 5, basket = 2 } };
				claim = b.GetBoxTreasure;
			}
			else
			{
				TreasureBoxActivity b = box.AddComponent<TreasureBoxActivity>();
				b.getBoxButton = button.transform;
				b.levelSprite = marks;
				b.treasureInfo = new[] { new TreasureBoxActivity.treasure { coin = 100, gem = 5, basket = 2 } };
				claim = b.GetBoxTreasure;
			}
			NGUIController.instance = map;
			Host.Step(0.02f);
			Assert.Equal("可领取", label.text);
			int coins = KGameState.Coin, gems = KGameState.Stone, baskets = props[0].currentCount;
			claim();
			Assert.Equal(coins + 100, KGameState.Coin);
			Assert.Equal(gems + 5, KGameState.Stone);
			Assert.Equal(baskets + 2, props[0].currentCount);
			Assert.Equal("+100", notice.getTreasureCountLabel[0].text);
			Assert.Equal("basket", notice.getTreasureItemSprite.spriteName);
			// Closing the notice shows the next goal; a second tap gives nothing.
			UICamera.Click(notice.theButton);
			Host.Run(40, 0.02f);
			Assert.Equal("未达成", label.text);
			Assert.Equal("unupgradeBg", marks[0].spriteName);
			claim();
			Assert.Equal(coins + 100, KGameState.Coin);
			Assert.Equal(score ? "20关可领取!" : "解锁20个关卡可领取!", InfoWidget.instance.helpDesc.text);
			NGUIController.instance = ui;
			UnityEngine.Object.DestroyImmediate(box);
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AnEndlessRankingRewardIsPaidOnce()
	{
		KConfig.Instance.rankGet1_2 = false;
		KConfig.Instance.rankGet1_3 = false;
		EndlessSuccessWidget result = Window<EndlessSuccessWidget>("EndlessSuccessWidget", e => e.scrollView = Make("scroll").AddComponent<UIPanel>().gameObject.AddComponent<UIScrollView>());
		InfoWidget.instance.widget.AddComponent<UIPanel>();
		KLevel level = Host.Prefab("level 2001").AddComponent<KLevel>();
		level.displayName = "无尽模式灵水村";
		// The player came second: rows 2 and 3 offer their gems, row 1 does not.
		KLeaderItem[] rows = new KLeaderItem[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject row = Make("row");
			row.SetActive(false);
			rows[i] = Fill(row.AddComponent<KLeaderItem>(), row.transform);
			new GameObject("background").AddComponent<UISprite>().transform.parent = rows[i].getButton.transform;
			rows[i].getButton.name = (i + 1).ToString();
			rows[i].rankNum = i + 1;
			rows[i].getButton.SetActive(false);
			row.SetActive(true);
			rows[i].InitItem(level, 2, i == 1);
			rows[i].SetState(level);
		}
		Host.Step(0.02f);
		Assert.False(rows[0].getButton.activeSelf);
		Assert.True(rows[1].getButton.activeSelf && rows[2].getButton.activeSelf);
		Assert.Equal("x20", rows[1].rewardLabel.text);
		int gems = KGameState.Stone;
		UICamera.Click(rows[1].getButton);
		Assert.Equal(gems + 20, KGameState.Stone);
		Assert.Equal("你已获得20钻石", InfoWidget.instance.helpDesc.text);
		Assert.False(rows[1].getButton.activeSelf);
		// Shown again, the claimed row stays closed.
		rows[1].SetState(level);
		Assert.False(rows[1].getButton.activeSelf);
		Assert.True(rows[2].getButton.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SignInIsRefusedAndTheLeaderboardStillOffersIt()
	{
		KSocialManager social = Make("KSocialManager").AddComponent<KSocialManager>();
		GameObject board = Make("LeaderboardWidget");
		board.SetActive(false);
		LeaderboardWidget w = Fill(board.AddComponent<LeaderboardWidget>(), board.transform);
		w.widget.name = "Widget";
		foreach (string n in new[] { "belnevexButton", "Label" })
			new GameObject(n).transform.parent = w.widget.transform;
		board.SetActive(true);
		InfoWidget.instance.Open("排行榜");
		Host.Run(3, 0.02f);
		// The hidden sign-in at start and the one the button asks for are both refused.
		Assert.False(social.GetLoginState());
		w.Open();
		Assert.Equal("登录", w.buttonLabel.text);
		w.ClickButton();
		Host.Run(3, 0.02f);
		Assert.False(social.GetLoginState());
		Assert.Equal("登录", w.buttonLabel.text);
		Assert.Empty(social.m_listRankingsStars);
		Assert.Empty(Host.errors);
	}
}
