// The map's rewards and activities: the daily sign-in, a star milestone, a redeem code with no network, a star-gated level, boxes, the endless ranking and levels, the activity centre's first gem purchase, the video pages, the vote, the level-7 guide, the newbie finger guide, the main menu, the mount picker and the offer notices.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for every test, so the constructor sets up the shared scene before
/// each test and Dispose tears it down after it.
/// </summary>
public class MapTests : IDisposable
{
	/// <summary>
	/// Root objects made through Make, Inactive and Window. Objects made with a plain new
	/// GameObject or Host.Prefab are not listed here, so Dispose does not destroy them.
	/// </summary>
	readonly List<GameObject> made = new List<GameObject>();

	GameObject Make(string name)
	{
		// Every object made here is recorded, and Dispose destroys it together with its children.
		GameObject go = new GameObject(name);
		made.Add(go);
		return go;
	}

	// Fills the component's empty GameObject, Transform and NGUI fields with placeholder children, as a scene would.
	static T Fill<T>(T c, Transform under) where T : Component
	{
		// Reflection runs over the public fields of the static type T, so fields that only a
		// subclass declares are not filled.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// A field that already holds a value is kept. Arrays are skipped, and so is any type
			// other than GameObject, Transform, a UIWidget subtype or UISlider. Value-type fields
			// always box to a non-null value, so they never pass this check.
			if (f.GetValue(c) != null || f.FieldType.IsArray || (f.FieldType != typeof(GameObject) && f.FieldType != typeof(Transform) && !typeof(UIWidget).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(UISlider)))
				continue;
			// Each placeholder is named after its field and parented under the given transform.
			// For example, a UILabel field named helpDesc gets a child "helpDesc" that carries a
			// UILabel.
			GameObject go = new GameObject(f.Name);
			go.transform.parent = under;
			// A GameObject field takes the object itself and a Transform field its transform. A
			// widget or slider field takes a new component of exactly the field's type.
			f.SetValue(c, f.FieldType == typeof(GameObject) ? go : f.FieldType == typeof(Transform) ? go.transform : (object)go.AddComponent(f.FieldType));
		}
		return c;
	}

	// A window as a scene holds it: root > "widget" > a sprite at depth 1, then its fields filled.
	T Window<T>(string name, Action<T> setup = null) where T : NGUIWidget
	{
		GameObject root = Make(name);
		// The root starts inactive, so the window's Awake and OnEnable wait until the widget, the
		// fields and the setup are all in place.
		root.SetActive(false);
		T w = root.AddComponent<T>();
		w.widget = new GameObject("widget");
		w.widget.transform.parent = root.transform;
		// The background is not in made; it goes when the root is destroyed, because it sits under
		// the widget.
		UISprite bg = new GameObject("bg").AddComponent<UISprite>();
		bg.transform.parent = w.widget.transform;
		bg.depth = 1;
		// The window starts closed. The tests treat widget.activeSelf as its open state.
		w.widget.SetActive(false);
		Fill(w, w.widget.transform);
		// Setup runs after Fill, so it can use the placeholders (for example, by adding children
		// under p.getRewardButton) or replace them.
		setup?.Invoke(w);
		// Activating the root is what wakes the window component.
		root.SetActive(true);
		return w;
	}

	/// <summary>
	/// The caller must set the fields and then activate the object. The constructor's loop
	/// activates those made before it; some tests never activate theirs and use the component only
	/// as a reference.
	/// </summary>
	T Inactive<T>(string name) where T : Component
	{
		GameObject go = Make(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	public MapTests()
	{
		// Clearing the host's error list lets each test's closing Assert.Empty(Host.errors) see
		// only the errors of that test.
		Host.errors.Clear();
		KGameState.Synchronise();
		GameObject cam = Make("Main Camera");
		// The stub Camera.main finds a camera only through the MainCamera tag.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		Make("KPlatform").AddComponent<KPlatform>();
		// An empty array of atlases; no atlas is loaded.
		Make("NGUIUtils").AddComponent<NGUIUtils>().altlas = new UIAtlas[0];
		Inactive<KConfig>("KConfig").allAndroidChannels = new KConfig.Channels[0];
		// The constructor's item manager holds only the gem group, and that group is empty. Tests
		// that need items add another manager through Items or Inactive.
		Inactive<KItemManager>("KItemManager").itemGroups = new[] { new KItemManager.ItemGroup { groupName = NGUIBuyWidget.GemGroup, items = new KItem[0] } };
		// The managers are activated together only after every field is set. The loop covers only
		// the objects made so far, so the UI Root below is not in it.
		foreach (GameObject go in made)
			go.SetActive(true);
		// This object is made after the loop and is active from the start, so it wakes at once.
		NGUIController.instance = Make("UI Root").AddComponent<NGUIController>();
		// The shield and info windows are the ones tests reach through ShieldWidget.instance and
		// InfoWidget.instance.
		Window<ShieldWidget>("ShieldWidget");
		Window<InfoWidget>("InfoWidget");
		// One 0.02 s frame through the host, so every test starts after these objects have run a
		// frame.
		Host.Step(0.02f);
	}

	public void Dispose()
	{
		// DestroyImmediate removes each tracked root and its children at once, before the next
		// test's constructor runs.
		foreach (GameObject go in made)
			UnityEngine.Object.DestroyImmediate(go);
		// Tests set timeScale to 0 (the unlock window, the newbie guide), so it is put back to 1
		// here in case a test stopped part way.
		Time.timeScale = 1;
	}

	DailyBonusWidget Daily()
	{
		// The day-item prefab that the widget copies, with the DateLabel, CountLabel and Icon
		// children the test gives it.
		GameObject item = Host.Prefab("dailyItem");
		item.AddComponent<UISprite>();
		foreach (string n in new[] { "DateLabel", "CountLabel" })
			Host.Prefab(n).AddComponent<UILabel>().transform.parent = item.transform;
		Host.Prefab("Icon").AddComponent<UISprite>().transform.parent = item.transform;
		return Window<DailyBonusWidget>("DailyBonusWidget", d =>
		{
			d.itemPrefab = item;
			// Seven days: even indexes pay coins and odd ones pay gems, at 10 times the day
			// number. Index 1 (day 2) is 20 gems and index 2 (day 3) is 30 coins.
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
		// Forty frames, 0.8 s, give the window time to open before it is checked.
		Host.Run(40, 0.02f);
		Assert.True(d.widget.activeSelf);
		Assert.Equal("signInBg1", d.anchorC.GetChild(1).GetComponent<UISprite>().spriteName);
		int gems = KGameState.Stone;
		d.GetBonus();
		// Day 2 is index 1, which is odd, so it pays gems: 10 × 2 = 20.
		Assert.Equal(gems + 20, KGameState.Stone);
		Assert.Equal("领取成功！", InfoWidget.instance.helpDesc.text);
		// The claim count goes from 8 to 9, and the saved date becomes today.
		Assert.Equal(9, KGameState.GetInt("getIndex"));
		Assert.Equal(DateTime.Today, DateTime.Parse(KGameState.GetString("getTime")));

		// Later the same day it does not open again.
		UnityEngine.Object.DestroyImmediate(d.gameObject);
		// A new window on the same day stays closed, because the saved date is today.
		d = Daily();
		Host.Run(40, 0.02f);
		Assert.False(d.widget.activeSelf);

		// The next day gives day 3 (coins, 30); a missed day starts again at day 1 (coins, 10).
		foreach (int gap in new[] { 1, 3 })
		{
			// The previous window is removed first, so only one DailyBonusWidget is alive at a
			// time.
			UnityEngine.Object.DestroyImmediate(d.gameObject);
			// With a gap of 1, the last claim was yesterday. With a gap of 3, two days were
			// missed.
			KGameState.SetString("getTime", DateTime.Today.AddDays(-gap).ToShortDateString());
			d = Daily();
			Host.Run(40, 0.02f);
			Assert.True(d.widget.activeSelf);
			int coins = KGameState.Coin;
			d.GetBonus();
			// For a gap of 1, the next day is day 3, index 2, which pays coins: 30. After the gap
			// of 3, the week restarts at day 1: 10 coins.
			Assert.Equal(coins + (gap == 1 ? 30 : 10), KGameState.Coin);
		}
		// The last claim was day 1 of a restarted week, so the count is 1.
		Assert.Equal(1, KGameState.GetInt("getIndex"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void StarMilestoneClaimedOnceAndPageRefreshesAfterTheLast()
	{
		// This map is never activated, so its own Awake and Start do not run. It only stands in as
		// NGUIController.instance.
		MapUIController map = Inactive<MapUIController>("Map");
		NGUIController ui = NGUIController.instance;
		AnnouncementWidget notice = Window<AnnouncementWidget>("AnnouncementWidget");
		// Twelve stars, with milestone index 1 next. rewardStars[1] is 10, so the label reads
		// 12/10 and the reward is rewards[1]: 7 of id -2.
		KConfig.Instance.allStars = 12;
		KConfig.Instance.currentStarReward = 1;
		starsRewardPage page = Window<starsRewardPage>("starsRewardPage", p =>
		{
			// The reward button gets the Label and Background children a scene gives it.
			new GameObject("Label").AddComponent<UILabel>().transform.parent = p.getRewardButton;
			new GameObject("Background").AddComponent<UISprite>().transform.parent = p.getRewardButton;
			p.rewardStars = new[] { 5, 10 };
			// Index 0 is an empty reward and index 1 pays 7. The test asserts that this entry adds
			// 7 to KGameState.Stone.
			p.rewards = new[] { new starsRewardPage.Rewards(), new starsRewardPage.Rewards { reward = new[] { new starsRewardPage.StarsReward { id = "-2", count = 7 } } } };
			// One slot, one icon and one count label: the one reward entry has room to show.
			p.rewardsObj = new[] { new GameObject("slot") };
			p.rewardSprites = new[] { new GameObject("icon").AddComponent<UISprite>() };
			p.rewardCountLabel = new[] { new GameObject("count").AddComponent<UILabel>() };
		});
		// The page reads the map's start index through NGUIController.instance.
		NGUIController.instance = map;
		// The map is the instance for this single frame only, then the normal UI controller comes
		// back.
		Host.Step(0.02f);
		NGUIController.instance = ui;
		Assert.Equal("12/10", page.starsCountLabel.text);
		Assert.Equal("x7", page.rewardCountLabel[0].text);

		int gems = KGameState.Stone;
		page.GetReward();
		Assert.Equal(gems + 7, KGameState.Stone);
		// The milestone index moves on from 1 to 2, past the end of the two-entry table.
		Assert.Equal(2, KConfig.Instance.currentStarReward);
		Assert.Equal("领取成功", notice.labelEndless.text);
		// Closing the notice refreshes the page: all claimed, nothing more to take.
		UICamera.Click(notice.theButton);
		// Forty frames, 0.8 s, for the notice to close and the page to refresh.
		Host.Run(40, 0.02f);
		Assert.Equal("10/10", page.starsCountLabel.text);
		Assert.False(page.rewardsObj[0].activeSelf);
		page.GetReward();
		// The second claim adds no gems: the total is still 7 more than before.
		Assert.Equal(gems + 7, KGameState.Stone);
		Assert.Equal("你已经领完奖励啦！", InfoWidget.instance.helpDesc.text);
		// The slot was made as a root object outside made, so it is destroyed here.
		UnityEngine.Object.DestroyImmediate(page.rewardsObj[0]);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RedeemCodeWithoutNetworkShowsTheErrorAndGivesNothing()
	{
		Make("KCDKey").AddComponent<KCDKey>();
		// A loading window with a duration of 5. The request ends with an error long before that.
		Window<LoadingWidget>("LoadingWidget", l => l.duration = 5);
		GameObject page = Make("exchange");
		// Fill gives the page placeholder children for its fields, including inputControl, which
		// then gets a real UIInput.
		exchangeActivity ex = Fill(page.AddComponent<exchangeActivity>(), page.transform);
		UIInput input = ex.inputControl.AddComponent<UIInput>();
		Host.Step(0.02f);

		// An empty code is refused before any request is made.
		ex.submitCode();
		Assert.Equal("您还没有输入兑换码，请先输入哦！", InfoWidget.instance.helpDesc.text);
		input.text = "DB26ABC";
		Assert.False(ex.hintLabel.gameObject.activeSelf);
		int coins = KGameState.Coin;
		// The stub WWW is done at once with the error "no network". The loading window therefore
		// closes within three frames and the error text shows, while the coins stay as they were.
		ex.submitCode();
		Assert.True(LoadingWidget.instance.widget.activeSelf);
		Host.Run(3, 0.02f);
		Assert.False(LoadingWidget.instance.widget.activeSelf);
		Assert.Equal("网络错误", InfoWidget.instance.helpDesc.text);
		Assert.Equal(coins, KGameState.Coin);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheRedeemCodeTabShowsOnlyForAChannelWithCodes()
	{
		// The gift group with two gift packs, besides the gem group that Items adds.
		Items(Group("gift", Product<KItemGift>("giftPack"), Product<KItemGift>("giftPack 1")));
		// isShowActivityCode is static, so its value is saved here and put back at the end.
		bool shown = KConfig.isShowActivityCode;
		ActivityWidget centre = Activities();
		Host.Step(0.02f);
		// With codes, button 0 shows and page 0's title ("title0") is current. Without them,
		// button 0 hides and the centre opens on page 5 ("title5").
		foreach (bool codes in new[] { true, false })
		{
			KConfig.isShowActivityCode = codes;
			centre.Open();
			// Thirty frames, 0.6 s, for the open or close to finish before the next check.
			Host.Run(30, 0.02f);
			Assert.Equal(codes, centre.activityButton[0].activeSelf);
			Assert.Equal(codes ? "title0" : "title5", centre.theTitle.text);
			centre.Close();
			Host.Run(30, 0.02f);
		}
		KConfig.isShowActivityCode = shown;
		Assert.Empty(Host.errors);
	}

	T Product<T>(string name, int pack = 1, float cost = 0) where T : KItemProduct
	{
		T p = Make(name).AddComponent<T>();
		p.itemName = name;
		p.itemLevels = new KItemProduct.LevelInfo[0];
		// Pack count, cost and currency come from the arguments; gem is the default currency.
		// Levels and other settings are left empty.
		p.androidProductInfo = new KItemProduct.ProductInfo { packCount = pack, packCost = cost, currency = KItemProduct.Currency.Gem };
		// Clears whatever is saved under the product's propID, so each test starts the product
		// from an empty saved state.
		KGameState.SetString(p.propID, string.Empty);
		return p;
	}

	// The item manager a scene holds, with the given groups and one gem pack.
	void Items(params KItemManager.ItemGroup[] groups)
	{
		// A further item manager besides the one the constructor made. It is activated only after
		// its groups are set.
		KItemManager m = Inactive<KItemManager>("KItemManager (map)");
		List<KItemManager.ItemGroup> all = new List<KItemManager.ItemGroup>(groups);
		// Every such manager gets a gem group holding "gemPack 2": one pack for a cost of 6.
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
			// Levels up to done get the saved string "61". The rest get an empty string.
			KGameState.SetString(name, i <= done ? "61" : string.Empty);
			// Fresh prefabs each time: a level keeps its completion once loaded.
			KLevel old = Resources.Load<KLevel>("Prefabs/Level/" + name);
			// The bool test on a Unity object is false for null or a destroyed object. Only a live
			// prefab from an earlier call is removed.
			if (old)
				UnityEngine.Object.DestroyImmediate(old.gameObject);
			KLevel l = Host.Prefab(name).AddComponent<KLevel>();
			l.levelName = name;
			l.displayName = i.ToString();
			// Level 1 needs nothing. Each later level needs the one before it: level 3 needs
			// "level 2".
			l.requiredLevelName = i == 1 ? null : "level " + (i - 1);
			l.requiredItems = l.unlockItems = new KItem[0];
			// Six grade thresholds, from 10 to 60.
			l.gradeInfo = new[] { 10, 20, 30, 40, 50, 60 };
			// Each level carries a GameMode child with no required items.
			GameObject mode = Host.Prefab("GameMode");
			mode.transform.parent = l.transform;
			KGameMode m = mode.AddComponent<KGameMode>();
			m.requiredItems = new string[0];
			// Register adds another entry for the path rather than replacing the one registered
			// before.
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
		// Fill and the extra fields are set while the root is inactive, so the map's Awake and
		// Start see them.
		root.SetActive(false);
		MapUIController map = Fill(root.AddComponent<MapUIController>(), root.transform);
		// Three icon positions, 100 apart. The map builds one icon per position, so map.levels[2]
		// is level 3.
		map.levelPosArr = new[] { new Vector3(0, 0, 0), new Vector3(100, 0, 0), new Vector3(200, 0, 0) };
		map.endlessPosArr = new Vector3[0];
		map.endlessT = new Transform[0];
		map.jumpButtons = new GameObject[0];
		map.gameFx = new[] { Make("fx") };
		// These prefabs are copied for completed, current and locked levels. Each has the Button
		// child that holds the LevelUI.
		map.completedLevel = Icon("completed");
		map.currLevel = Icon("current");
		map.lockedLevel = Icon("locked");
		map.tapSprite.AddComponent<UISprite>();
		new GameObject("mark").transform.parent = map.freeOTTButton.transform;
		map.freeOTTButton.AddComponent<UILabel>();
		map.zooButton.gameObject.AddComponent<UISprite>();
		// The gem and coin counters are ScrollIntLabels placed on the objects Fill made for
		// lifeLabel and regainTimeLabel, each with a UIPanel beside it.
		map.gemLabel = map.lifeLabel.gameObject.AddComponent<UIPanel>().gameObject.AddComponent<ScrollIntLabel>();
		map.coinLabel = map.regainTimeLabel.gameObject.AddComponent<UIPanel>().gameObject.AddComponent<ScrollIntLabel>();
		root.SetActive(true);
		DragController drag = Inactive<DragController>("Drag");
		// A drag controller with a map object and an X factor of 1. It is activated only after
		// these are set.
		drag.map = new DragController.Level { levelObj = Make("mapObj"), XFactor = 1 };
		drag.gameObject.SetActive(true);
		return map;
	}

	// The managers, item groups and notice the map's scene holds, with these unlock gates and more groups.
	AnnouncementWidget MapScene(KItem[] gates, params KItemManager.ItemGroup[] more)
	{
		// Four map props, plus the level gates and further groups the caller gives.
		KItem[] props = { Product<KItemProduct>("basket"), Product<KItemProduct>("clock"), Product<KItemProduct>("speed"), Product<KItemProduct>("magnet") };
		List<KItemManager.ItemGroup> groups = new List<KItemManager.ItemGroup> { Group("levelUnlocker", gates), Group("endlessLevel"), Group("hiddenItem", Product<KItemProduct>("infinite")), Group("nonCProps", props), Group("bottle", Product<KItemProduct>("bottle")) };
		groups.AddRange(more);
		Items(groups.ToArray());
		Make("KLevelManager").AddComponent<KLevelManager>();
		Make("KLife").AddComponent<KLife>();
		Make("KSocialManager").AddComponent<KSocialManager>();
		Make("KCDKey").AddComponent<KCDKey>();
		AnnouncementWidget notice = Window<AnnouncementWidget>("AnnouncementWidget");
		// These KLaunch and KConfig values are static and outlive the test, so each call sets them
		// explicitly.
		KLaunch.isAreadyActivity = true;
		KConfig.Instance.hasShowTheFree = false;
		// A run may leave a free outfit or an offer to show; none is pending here.
		KConfig.Instance.showGiveCloth = KConfig.Instance.showSecKill = KConfig.Instance.showBuyPlayer = false;
		// One frame for the managers and the notice to wake.
		Host.Step(0.02f);
		return notice;
	}

	// Back on the map with "next" after level 1.
	MapUIController Back()
	{
		// Both flags are static. The "next" flag is cleared in the finally block so that later
		// maps open normally, while prepareLevelName stays "level 2".
		KLaunch.bTapNextToReturnMapUI = true;
		KLaunch.prepareLevelName = "level 2";
		try
		{
			MapUIController map = Map();
			// Set after the first frame has run Start, before the second frame.
			map.delayTime = 100;
			Host.Step(0.02f);
			return map;
		}
		finally
		{
			KLaunch.bTapNextToReturnMapUI = false;
		}
	}

	[Fact]
	public void AStarGatedLevelUnlocksOnlyWithEnoughStars()
	{
		// Level 1 done with full marks: 3 stars. Level 2's gate asks 3 stars, level 3's asks 4.
		Levels(1);
		// Two gates with a pack of -1: level 2's gate costs 30 and level 3's costs 50.
		KItemUnlockLevel[] gates = { Product<KItemUnlockLevel>("unlock 2", -1, 30), Product<KItemUnlockLevel>("unlock 3", -1, 50) };
		for (int i = 0; i < 2; i++)
		{
			// Level 2 needs 3 stars and level 3 needs 4.
			gates[i].requiredStars = 3 + i;
			gates[i].unlockLevel = Resources.Load<KLevel>("Prefabs/Level/level " + (i + 2));
		}
		UnlockerLevelWidget unlocker = Window<UnlockerLevelWidget>("UnlockerLevelWidget");
		MapScene(gates);

		// Tapping level 3 on the map: too few stars, so the unlock window offers it for gems.
		MapUIController map = Map();
		Host.Step(0.02f);
		// Only level 1 is done, with full marks, so three stars in all.
		Assert.Equal(3, KConfig.Instance.allStars);
		map.levels[2].transform.Find("Button").GetComponent<LevelUI>().OnClickT();
		Assert.True(unlocker.widget.activeSelf);
		// Level 3 asks for 4 stars while 3 are held, so it is offered for its price of 50 and is
		// not bought.
		Assert.Equal("需要4颗星星", unlocker.requireStarString.text);
		Assert.Equal("3", unlocker.possessStar.text);
		Assert.Equal("50", unlocker.price.text);
		Assert.False(gates[1].purchased);

		// Closed with its shrink, then tapped again while time stands still: it shows at full size.
		unlocker.Close();
		// Thirty frames, 0.6 s, let the close finish.
		Host.Run(30, 0.02f);
		Assert.False(unlocker.widget.activeSelf);
		// Time is stopped only for the tap and put back in the finally block, so a failing click
		// does not leave the game frozen.
		Time.timeScale = 0;
		try
		{
			map.levels[2].transform.Find("Button").GetComponent<LevelUI>().OnClickT();
		}
		finally
		{
			Time.timeScale = 1;
		}
		Assert.True(unlocker.widget.activeSelf);
		// Even with time stopped, the window opens at full scale rather than staying at the scale
		// its close left it at.
		Assert.Equal(Vector3.one, unlocker.widget.transform.localScale);

		// Coming back with "next" to level 2: enough stars, so its gate is passed and its particles play.
		UnityEngine.Object.DestroyImmediate(map.gameObject);
		map = Back();
		// Level 2's gate asks 3 stars and 3 are held, so it is passed without payment.
		Assert.True(gates[0].purchased);
		Assert.True(map.shouldPlayParticle);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABoxIsClaimedOnceItsGoalIsReached()
	{
		Levels(10);
		// The four props in the group. The test reads props[0] (basket) and props[3]
		// (accelerator).
		KItemProduct[] props = { Product<KItemBasket>("basket"), Product<KItemClock>("clock"), Product<KItemMagnet>("magnet"), Product<KItemAccelerator>("accelerator") };
		Items(Group("cProps", props));
		Make("KLevelManager").AddComponent<KLevelManager>();
		AnnouncementWidget notice = Window<AnnouncementWidget>("AnnouncementWidget", a =>
		{
			// Three count labels for the notice; index 0 shows the coins.
			a.getTreasureCountLabel = new[] { Make("c").AddComponent<UILabel>(), Make("g").AddComponent<UILabel>(), Make("n").AddComponent<UILabel>() };
		});
		MapUIController map = Inactive<MapUIController>("Map");
		// Ten level positions; this map only stands in as the controller instance.
		map.levelPosArr = new Vector3[10];
		NGUIController ui = NGUIController.instance;
		// The first pass tests the treasure box and the second the score box. Both start with 10
		// levels done and an endless total of 10.
		foreach (bool score in new[] { false, true })
		{
			// Ten levels done (the treasure box), or an endless total of 10 (the score box), reach the first goal.
			KConfig.Instance.tempLevelNum = 10;
			KConfig.Instance.endlessTotalScore = 10;
			UILabel label;
			UISprite[] marks;
			Action claim;
			GameObject box;
			if (score)
			{
				ScoreBoxActivity b = BoxPage<ScoreBoxActivity>(out label, out marks);
				// One table entry: 100 coins, 5 gems, 2 baskets and 1 accelerator.
				b.treasureInfo = new[] { new ScoreBoxActivity.treasure { coin = 100, gem = 5, basket = 2, accelerator = 1 } };
				claim = b.GetBoxTreasure;
				box = b.gameObject;
			}
			else
			{
				TreasureBoxActivity b = BoxPage<TreasureBoxActivity>(out label, out marks);
				b.treasureInfo = new[] { new TreasureBoxActivity.treasure { coin = 100, gem = 5, basket = 2, accelerator = 1 } };
				claim = b.GetBoxTreasure;
				box = b.gameObject;
			}
			// The map stays the controller instance until the end of the pass.
			NGUIController.instance = map;
			Host.Step(0.02f);
			Assert.Equal("可领取", label.text);
			// The balances before the claim. Each gain is checked against these.
			int coins = KGameState.Coin, gems = KGameState.Stone, baskets = props[0].currentCount, accelerators = props[3].currentCount;
			claim();
			Assert.Equal(coins + 100, KGameState.Coin);
			Assert.Equal(gems + 5, KGameState.Stone);
			Assert.Equal(baskets + 2, props[0].currentCount);
			// The notice names the accelerator first, and the accelerator is given too.
			Assert.Equal(accelerators + 1, props[3].currentCount);
			Assert.Equal("+100", notice.getTreasureCountLabel[0].text);
			Assert.Equal("accelerator", notice.getTreasureItemSprite.spriteName);
			// Closing the notice shows the next goal; a second tap gives nothing.
			UICamera.Click(notice.theButton);
			Host.Run(40, 0.02f);
			// After the claim, the goal is the next one, which is not reached, and the first mark
			// shows "unupgradeBg".
			Assert.Equal("未达成", label.text);
			Assert.Equal("unupgradeBg", marks[0].spriteName);
			claim();
			Assert.Equal(coins + 100, KGameState.Coin);
			// A second claim pays nothing. The message differs between the two boxes.
			Assert.Equal(score ? "20关可领取!" : "解锁20个关卡可领取!", InfoWidget.instance.helpDesc.text);
			NGUIController.instance = ui;
			UnityEngine.Object.DestroyImmediate(box);
		}

		// Both boxes share the goal: with seven levels done, a score box claim moves it to 20, 13
		// levels more than the treasure box has marks; closing the notice refreshes both boxes.
		Levels(7);
		// A new level manager is made after Levels(7) has replaced the level prefabs.
		Make("KLevelManager").AddComponent<KLevelManager>();
		// The goal is back at 10, and the endless total is still 10 from the loop.
		KConfig.Instance.tempLevelNum = 10;
		UILabel treasureLabel, scoreLabel;
		UISprite[] treasureMarks, scoreMarks;
		TreasureBoxActivity treasure = BoxPage<TreasureBoxActivity>(out treasureLabel, out treasureMarks);
		ScoreBoxActivity scoreBox = BoxPage<ScoreBoxActivity>(out scoreLabel, out scoreMarks);
		// The treasure box keeps its default table. The score box gets one entry of 100 coins.
		scoreBox.treasureInfo = new[] { new ScoreBoxActivity.treasure { coin = 100 } };
		NGUIController.instance = map;
		Host.Step(0.02f);
		int before = KGameState.Coin;
		// The score box's total of 10 reaches the goal of 10, so it pays 100 coins and the shared
		// goal moves to 20.
		scoreBox.GetBoxTreasure();
		UICamera.Click(notice.theButton);
		Host.Run(40, 0.02f);
		Assert.All(treasureMarks, m => Assert.Equal("unupgradeBg", m.spriteName));
		treasure.GetBoxTreasure();
		// With seven levels done, the treasure box is refused at the new goal of 20.
		Assert.Equal("解锁20个关卡可领取!", InfoWidget.instance.helpDesc.text);
		Assert.Equal("未达成", scoreLabel.text);
		scoreBox.GetBoxTreasure();
		// The coins are still only 100 more than before: the second score claim gave nothing.
		Assert.Equal(before + 100, KGameState.Coin);
		// An endless total of 20 reaches the next goal, past the end of the box's table: its last entry is paid.
		KConfig.Instance.endlessTotalScore = 20;
		scoreBox.UpdateLevelData();
		scoreBox.GetBoxTreasure();
		// The one-entry table pays its 100 coins again. The goal moves on to 30.
		Assert.Equal(before + 200, KGameState.Coin);
		Assert.Equal("+100", notice.getTreasureCountLabel[0].text);
		Assert.Equal(30, KConfig.Instance.tempLevelNum);
		NGUIController.instance = ui;
		Assert.Empty(Host.errors);
	}

	// A box page: its get button with a background and a label, and ten goal marks.
	T BoxPage<T>(out UILabel label, out UISprite[] marks) where T : MonoBehaviour
	{
		GameObject button = new GameObject("get");
		// The button sits under a new tracked "box" object, which also receives the page
		// component.
		button.transform.parent = Make("box").transform;
		new GameObject("Background").AddComponent<UISprite>().transform.parent = button.transform;
		label = new GameObject("Label").AddComponent<UILabel>();
		label.transform.parent = button.transform;
		marks = new UISprite[10];
		// Ten mark sprites, each on its own tracked object.
		for (int i = 0; i < 10; i++)
			marks[i] = Make("m").AddComponent<UISprite>();
		// dynamic lets one helper set getBoxButton and levelSprite on either box type. The members
		// are looked up at run time, so a missing or renamed member fails when the test runs, not
		// when it compiles.
		dynamic page = button.transform.parent.gameObject.AddComponent<T>();
		page.getBoxButton = button.transform;
		page.levelSprite = marks;
		return page;
	}

	[Fact]
	public void AnEndlessRankingRewardIsPaidOnce()
	{
		// The claimed state of the ranking rewards is reset, so both rows start unclaimed.
		KConfig.Instance.rankGet1_2 = false;
		KConfig.Instance.rankGet1_3 = false;
		// The result window's scroll view sits on a UIPanel object.
		EndlessSuccessWidget result = Window<EndlessSuccessWidget>("EndlessSuccessWidget", e => e.scrollView = Make("scroll").AddComponent<UIPanel>().gameObject.AddComponent<UIScrollView>());
		InfoWidget.instance.widget.AddComponent<UIPanel>();
		// An endless level that only this test uses; it is not registered with Resources.
		KLevel level = Host.Prefab("level 2001").AddComponent<KLevel>();
		level.displayName = "无尽模式灵水村";
		// The player came second: rows 2 and 3 offer their gems, row 1 does not.
		KLeaderItem[] rows = new KLeaderItem[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject row = Make("row");
			// Each row is filled while inactive and activated only once its button is named and
			// hidden.
			row.SetActive(false);
			rows[i] = Fill(row.AddComponent<KLeaderItem>(), row.transform);
			new GameObject("background").AddComponent<UISprite>().transform.parent = rows[i].getButton.transform;
			// The buttons are named "1" to "3", after their rank.
			rows[i].getButton.name = (i + 1).ToString();
			rows[i].rankNum = i + 1;
			rows[i].getButton.SetActive(false);
			row.SetActive(true);
			// The second argument is 2 for every row. The third is true only for row index 1.
			rows[i].InitItem(level, 2, i == 1);
			rows[i].SetState(level);
		}
		Host.Step(0.02f);
		Assert.False(rows[0].getButton.activeSelf);
		Assert.True(rows[1].getButton.activeSelf && rows[2].getButton.activeSelf);
		// Row 2 offers 20 gems. Clicking it pays them and hides its button.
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
		// The widget placeholder is renamed "Widget". Its children are given the names
		// "belnevexButton" and "Label".
		w.widget.name = "Widget";
		foreach (string n in new[] { "belnevexButton", "Label" })
			new GameObject(n).transform.parent = w.widget.transform;
		board.SetActive(true);
		InfoWidget.instance.Open("排行榜");
		// Three frames for the hidden sign-in attempt at start to be refused.
		Host.Run(3, 0.02f);
		// The hidden sign-in at start and the one the button asks for are both refused.
		Assert.False(social.GetLoginState());
		w.Open();
		Assert.Equal("登录", w.buttonLabel.text);
		w.ClickButton();
		Host.Run(3, 0.02f);
		Assert.False(social.GetLoginState());
		Assert.Equal("登录", w.buttonLabel.text);
		// After a refused sign-in, no star ranking is fetched.
		Assert.Empty(social.m_listRankingsStars);
		Assert.Empty(Host.errors);
	}

	// The activity centre as its scene holds it: 16 buttons and their pages, each page with its ActivityBase.
	ActivityWidget Activities(Action<GameObject[]> pages = null)
	{
		return Window<ActivityWidget>("ActivityWidget", a =>
		{
			// The scroll view object gets a UIPanel and then a UIScrollView, with the grid under
			// it.
			a.theScrollView.AddComponent<UIPanel>().gameObject.AddComponent<UIScrollView>();
			a.grid = new GameObject("grid").AddComponent<UIGrid>();
			a.grid.transform.parent = a.theScrollView.transform;
			a.activityButton = new GameObject[16];
			a.activityPage = new GameObject[16];
			// Sixteen buttons and pages. Page i has an ActivityBase with id i and the title
			// "title" + i, so the shown title tells which page is current.
			for (int i = 0; i < 16; i++)
			{
				a.activityButton[i] = new GameObject("button" + i);
				a.activityButton[i].transform.parent = a.grid.transform;
				a.activityPage[i] = new GameObject("page" + i);
				a.activityPage[i].transform.parent = a.widget.transform;
				ActivityBase b = a.activityPage[i].AddComponent<ActivityBase>();
				b.id = i;
				b.activityTitle = "title" + i;
			}
			// The callback runs inside setup, before the window wakes, so pages can get their own
			// components.
			pages?.Invoke(a.activityPage);
		});
	}

	[Fact]
	public void TheFirstGemPurchaseIsDoubledAndItsPageLeavesTheCentre()
	{
		// A pack of 60 gems that costs 6 and is paid in Rmb. It is always unlocked.
		KItemPack pack = Product<KItemPack>("gemPack 1", 60, 6);
		pack.id = "pay.gem1";
		pack.alwaysUnLock = true;
		pack.packType = KItemPack.PackType.Gem;
		pack.androidProductInfo.currency = KItemProduct.Currency.Rmb;
		// A third item manager: the gem group holds this pack and "gemPack 2", and the gift group
		// holds two gift packs.
		KItemManager m = Inactive<KItemManager>("KItemManager (gems)");
		m.itemGroups = new[] { Group(NGUIBuyWidget.GemGroup, pack, Product<KItemPack>("gemPack 2", 1, 6)), Group("gift", Product<KItemGift>("giftPack"), Product<KItemGift>("giftPack 1")) };
		m.gameObject.SetActive(true);
		// gemFirst is static. It is set for this test and set back at the end.
		KItemPack.gemFirst = true;
		BuyGemWidget shop = Window<BuyGemWidget>("BuyGemWidget", b =>
		{
			b.gemItemGroup = NGUIBuyWidget.GemGroup;
			// Two shop items, each with its sprite, price icon, old-price background and sale,
			// count and price labels. There are no first-buy ads and no extra buy buttons.
			b.itemArr = new[] { new GameObject("item0"), new GameObject("item1") };
			b.itemSpriteArr = new[] { Make("s0").AddComponent<UISprite>(), Make("s1").AddComponent<UISprite>() };
			b.priceIconArr = new[] { Make("p0").AddComponent<UISprite>(), Make("p1").AddComponent<UISprite>() };
			b.oldPriceBgs = new[] { Make("o0").AddComponent<UISprite>(), Make("o1").AddComponent<UISprite>() };
			b.saleLabelArr = new[] { Make("l0").AddComponent<UILabel>(), Make("l1").AddComponent<UILabel>() };
			b.countLabelArr = new[] { Make("c0").AddComponent<UILabel>(), Make("c1").AddComponent<UILabel>() };
			b.priceLabelArr = new[] { Make("r0").AddComponent<UILabel>(), Make("r1").AddComponent<UILabel>() };
			b.firstBuyADArr = new GameObject[0];
			b.buyGemButton = new Transform[0];
		});
		firstBuyActivity first = null;
		ActivityWidget centre = Activities(p =>
		{
			// Page 6 carries the first-purchase page, with placeholders under it.
			first = Fill(p[6].AddComponent<firstBuyActivity>(), p[6].transform);
			first.buyFXPrefab = Host.Prefab("buyFx");
		});
		Host.Step(0.02f);
		Assert.Equal("title0", centre.theTitle.text);
		centre.Open();
		Host.Run(30, 0.02f);
		Assert.True(centre.theScrollView.activeSelf);
		Assert.Equal("title0", centre.theTitle.text);
		// buttonTouched_7 shows page 6, "title6".
		centre.buttonTouched_7();
		Host.Step(0.02f);
		Assert.Equal("title6", centre.theTitle.text);
		Assert.True(first.buyButton.activeSelf && !first.alreadyBuyLabel.activeSelf);
		Assert.True(first.buyButton.activeSelf && !first.alreadyBuyLabel.activeSelf);

		// The page opens the gem shop, which offers the first pack doubled; billing pays, and 120 gems come in.
		first.firstBuy();
		Assert.True(shop.widget.activeSelf);
		// The first pack doubled: 60 × 2 = 120.
		Assert.Equal("首冲双倍 120", shop.countLabelArr[0].text);
		int gems = KGameState.Stone;
		// billingPays is static. It is cleared in the finally block so that later purchases are
		// not paid.
		AndroidDevice.billingPays = true;
		try
		{
			// Buy0 buys item 0, the first pack. The frame after it lets the payment land.
			shop.Buy0();
			Host.Step(0.02f);
		}
		finally
		{
			AndroidDevice.billingPays = false;
		}
		Assert.Equal(gems + 120, KGameState.Stone);
		// The first purchase has been used.
		Assert.False(KItemPack.gemFirst);
		// The centre drops the page's button and shows the next shown one (the gift packs are sold out); the next pack is no longer doubled.
		Host.Step(0.02f);
		// Page 6's button is hidden and the centre moves on to page 8.
		Assert.False(centre.activityButton[6].activeSelf);
		Assert.True(centre.activityPage[8].activeSelf);
		Assert.Equal("title8", centre.theTitle.text);
		shop.Open();
		// The same pack is no longer doubled: its plain 60.
		Assert.Equal("钻石数量 60", shop.countLabelArr[0].text);
		// gemFirst is set back for the tests that follow.
		KItemPack.gemFirst = true;
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheVideoPagesFindNoAdAndGrantNothing()
	{
		GameObject root = Make("videoPages");
		root.SetActive(false);
		// Three video pages on one root, which is activated only after the gem page's two buttons
		// are set.
		vedioCoinPage coins = root.AddComponent<vedioCoinPage>();
		vedioLifePage lives = root.AddComponent<vedioLifePage>();
		vedioGemPage gems = root.AddComponent<vedioGemPage>();
		gems.Downbaba2Button = Make("down2").AddComponent<UIButton>();
		gems.Downbaba3Button = Make("down3").AddComponent<UIButton>();
		// The first download button starts hidden. The assertion below shows that both buttons end
		// up visible.
		gems.Downbaba2Button.gameObject.SetActive(false);
		root.SetActive(true);
		KPlatform.Instance.CheckVideoAvilible();
		Host.Step(0.02f);
		// No video ad is available, so the free button is not offered.
		Assert.False(KConfig.Instance.isShowFreeButton);
		// No partner game is installed, so both download buttons show and a tap only opens the store.
		Assert.True(gems.Downbaba2Button.gameObject.activeSelf && gems.Downbaba3Button.gameObject.activeSelf);
		int c = KGameState.Coin, g = KGameState.Stone;
		coins.Watch();
		lives.Watch();
		gems.Down1();
		gems.Down2();
		// Three frames for any reward to land. Neither coins nor gems change.
		Host.Run(3, 0.02f);
		Assert.Equal(c, KGameState.Coin);
		Assert.Equal(g, KGameState.Stone);
		Assert.False(KConfig.Instance.hasGetNewYearDad2Reward || KConfig.Instance.hasGetNewYearDad3Reward);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AVoteCountsAfterTheIntroThenWaitsOutItsCooldown()
	{
		Make("KCDKey").AddComponent<KCDKey>();
		NoticeBoardWidget notice = Window<NoticeBoardWidget>("NoticeBoardWidget");
		// The success window that opens after a vote.
		voteSuccessWidget done = Window<voteSuccessWidget>("voteSuccessWidget");
		// The vote and share flags start cleared and are cleared again at the end.
		KConfig.Instance.isAlreadyLoadVoteSence = false;
		KConfig.Instance.isAreadyShareVote = false;
		VoteButton[] buttons = new VoteButton[25];
		VoteActivityWidget vote = Window<VoteActivityWidget>("VoteActivityWidget", v =>
		{
			// A short delay and animation time of 0.1 s each.
			v._delay = v._animationTime = 0.1f;
			v.timeLabel.gameObject.SetActive(false);
			v.voteArray = new VoteActivityWidget.voteMember[25];
			for (int i = 0; i < 25; i++)
			{
				// Slot n (1 to 25) is a tracked object named "n" with a vote button under it. The
				// slot itself holds the count label.
				Transform slot = Make((i + 1).ToString()).transform;
				UIButton b = new GameObject("vote").AddComponent<UIButton>();
				b.transform.parent = slot;
				buttons[i] = b.gameObject.AddComponent<VoteButton>();
				v.voteArray[i] = new VoteActivityWidget.voteMember { voteButton = b, voteNum = slot.gameObject.AddComponent<UILabel>(), votePic = Make("pic").AddComponent<UISprite>(), fatherName = Make("name").AddComponent<UILabel>() };
				v.voteArray[i].votePic.spriteName = "pic" + i;
				v.voteArray[i].fatherName.text = "father" + i;
			}
		});
		// Without online settings the cost and the cooldown read "true", which parse as 0.
		Host.Run(3, 0.02f);
		// After three frames the buttons are still hidden.
		Assert.False(buttons[0].gameObject.activeSelf);
		// After 15 frames in all, 0.3 s, they show. The cost reads "0" and the notice board is
		// open.
		Host.Run(12, 0.02f);
		Assert.True(buttons[0].gameObject.activeSelf);
		Assert.Equal("0", vote.coinLabel.text);
		Assert.True(notice.widget.activeSelf);

		// A vote for the father in slot 3 shows his count, hides the buttons and opens the success window a second later.
		int coins = KGameState.Coin;
		// Slot 3 is index 2. The vote costs nothing at a cost of 0, and its count becomes 1.
		buttons[2].vote();
		Assert.Equal(coins, KGameState.Coin);
		Assert.Equal("1", vote.voteArray[2].voteNum.text);
		Assert.False(buttons[0].gameObject.activeSelf);
		Assert.True(KConfig.Instance.isAlreadyLoadVoteSence);
		// Sixty frames, 1.2 s, go past the second that the success window waits. It shows slot 3's
		// picture, "pic2".
		Host.Run(60, 0.02f);
		Assert.True(done.widget.activeSelf);
		Assert.Equal("pic2", done.selectSprite.spriteName);
		// The cooldown of 0 runs out at the next tick and the buttons come back.
		Host.Run(60, 0.02f);
		Assert.False(vote.timeLabel.gameObject.activeSelf);
		Assert.True(buttons[0].gameObject.activeSelf);
		// Sharing the vote gives 20 gems the first time only.
		int gems = KGameState.Stone;
		// Two shares give 20 gems in all.
		done.Share();
		done.Share();
		Assert.Equal(gems + 20, KGameState.Stone);
		KConfig.Instance.isAlreadyLoadVoteSence = false;
		KConfig.Instance.isAreadyShareVote = false;
		Assert.Empty(Host.errors);
	}

	// The guide overlay as a scene holds it; the tap area, the map's shop button and the shield carry colliders.
	newPlayerGuideWidget Guide()
	{
		return Window<newPlayerGuideWidget>("newPlayerGuideWidget", g =>
		{
			// A panel on the guide's widget.
			g.widget.AddComponent<UIPanel>();
			g.clothStoreButton = Make("clothStore");
			g.clothStoreButton.AddComponent<UIPanel>();
			// The shop button starts at depth 3 with an 80 × 60 collider.
			g.clothStoreButton.AddComponent<UISprite>().depth = 3;
			g.clothStoreButton.AddComponent<BoxCollider>().size = new Vector3(80, 60, 0);
			g.touchArea.AddComponent<BoxCollider>();
			// The shield's collider covers the stub screen, 1024 × 768.
			g.shieldForGuide.AddComponent<BoxCollider>().size = new Vector3(1024, 768, 0);
			g.needTohighlight1.AddComponent<BoxCollider>();
		});
	}

	[Fact]
	public void TheLevel7GuideLeadsToTheOutfitShopAndGivesItsCoins()
	{
		KConfig.Instance.bAlreadyShowLevel7Guide = false;
		// lastLoadLevelName is saved here and restored through its private field at the end.
		string last = KLaunch.lastLoadLevelName;
		newPlayerGuideWidget guide = Guide();
		Host.Step(0.02f);
		guide.showSeventhLevelGuide();
		Assert.True(guide.widget.activeSelf && ShieldWidget.instance.widget.activeSelf);
		// The shop button is raised from depth 3 to 23.
		Assert.Equal(23, guide.clothStoreButton.GetComponent<UISprite>().depth);
		// The tap area takes the shop button's collider size, 80 × 60.
		Assert.Equal(new Vector3(80, 60, 0), guide.touchArea.GetComponent<BoxCollider>().size);
		// Fifty frames, 1 s, before the tap finger shows.
		Host.Run(50, 0.02f);
		Assert.True(guide.tapFinger.gameObject.activeSelf);

		// Tapping the shop button goes to the outfit shop, where the guide carries on.
		newPlayerGuideWidget next = null;
		// The host calls this builder when EquipmentScene loads. It makes the scene's camera, UI
		// root, shield and a second guide, which is kept in next.
		Host.scenes["EquipmentScene"] = () =>
		{
			GameObject cam = Make("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			NGUIController.instance = Make("UI Root").AddComponent<NGUIController>();
			Window<ShieldWidget>("ShieldWidget");
			next = Guide();
		};
		try
		{
			UICamera.Click(guide.touchArea);
			// The flag for the guide's second phase is set at the tap. Two frames then let the
			// scene load.
			Assert.True(KConfig.Instance.bNeedToShowGuideInEquipmentScene);
			Host.Run(2, 0.02f);
		}
		finally
		{
			// The builder is removed so that no later load of EquipmentScene runs it.
			Host.scenes.Remove("EquipmentScene");
		}
		Assert.Equal("EquipmentScene", Application.loadedLevelName);
		next.showSeventhLevelGuidePhase2();
		// In phase 2, the tap area covers the whole screen like the shield, 1024 × 768.
		Assert.Equal(new Vector3(1024, 768, 0), next.touchArea.GetComponent<BoxCollider>().size);
		int coins = KGameState.Coin;
		UICamera.Click(next.touchArea);
		// The tap in the outfit shop gives 5000 coins.
		Assert.Equal(coins + 5000, KGameState.Coin);
		Assert.Equal("我们先来翻新一下降落伞吧！", next.guideLabel.text);
		// The static flag is cleared for later tests.
		KConfig.Instance.bNeedToShowGuideInEquipmentScene = false;
		// KLaunch's private static field is set back to the value saved at the start.
		typeof(KLaunch).GetField("_lastLoadLevelName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, last);
		Assert.Empty(Host.errors);
	}

	// Fills the component's empty arrays of GameObjects, Transforms and widgets with n placeholders each.
	static T Arrays<T>(T c, Transform under, int n) where T : Component
	{
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// GetElementType gives null for any field that is not an array, so such fields are
			// skipped.
			Type t = f.FieldType.GetElementType();
			// Arrays that already hold elements are kept, and only GameObject, Transform and
			// UIWidget element types are filled. Unlike Fill, UISlider is not among them.
			if (t == null || (f.GetValue(c) as Array)?.Length > 0 || (t != typeof(GameObject) && t != typeof(Transform) && !typeof(UIWidget).IsAssignableFrom(t)))
				continue;
			// Array.CreateInstance builds an array of the element type itself, so it can be stored
			// in the typed field.
			Array a = Array.CreateInstance(t, n);
			for (int i = 0; i < n; i++)
			{
				// The placeholders are named after the field plus their index: "_buyItemBtn0",
				// "_buyItemBtn1" and so on.
				GameObject go = new GameObject(f.Name + i);
				go.transform.parent = under;
				a.SetValue(t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : (object)go.AddComponent(t), i);
			}
			f.SetValue(c, a);
		}
		return c;
	}

	[Fact]
	public void AnEndlessLevelIsChosenOnlyOnceItsMainLevelIsDone()
	{
		// Endless levels 2001 (after level 3, done) and 2002 (after level 9, not done), each with its upgrade item.
		Levels(3);
		KLevel[] endless = new KLevel[2];
		for (int i = 0; i < 2; i++)
		{
			// Each endless level's levelName is its prefab name: "level 2001" and "level 2002".
			endless[i] = Host.Prefab("level 200" + (i + 1)).AddComponent<KLevel>();
			endless[i].levelName = endless[i].name;
			endless[i].displayName = i == 0 ? "无尽模式灵水村" : "无尽模式沙坡头";
			// Level 2001 needs level 3, which is done. Level 2002 needs level 9, which is not.
			endless[i].requiredLevelName = i == 0 ? "level 3" : "level 9";
			endless[i].requiredItems = endless[i].unlockItems = new KItem[0];
			endless[i].gradeInfo = new int[6];
			KGameMode mode = Host.Prefab("GameMode").AddComponent<KGameMode>();
			mode.transform.parent = endless[i].transform;
			mode.modeType = KGameMode.ModeType.EndLess;
			mode.requiredItems = new string[0];
			// Three score thresholds, each with its gem reward of 1, 2 or 3.
			mode.endlessScoreNeeded = new[] { 100, 200, 400 };
			mode.endlessRedwardGemNum = new[] { 1, 2, 3 };
			Resources.Register("Prefabs/Level/" + endless[i].name, endless[i]);
		}
		KItemProduct[] upgrades = { Product<KLevelLingShuiCun>("lingshuicun"), Product<KLevelShaPoTou>("shapotou") };
		foreach (KItemProduct p in upgrades)
		{
			// Both upgrade levels share this info. The test expects its first skill value, 5, to
			// show as "x5" on the prepare screen.
			KItemProduct.LevelInfo top = new KItemProduct.LevelInfo { levelSkillInfo = Array.ConvertAll(new float[] { 5, 6, 7, 0.1f, 0.2f, 0 }, v => new KItemProduct.skillInfo { skillValue = v }), androidPayInfo = new KItemProduct.paymentInfo() };
			p.itemLevels = new[] { top, top };
		}
		// With this saved value the menu shows LV.2 for lingshuicun, while shapotou, saved empty
		// by Product, shows LV.1.
		KGameState.SetString(upgrades[0].propID, "0,0,1");
		Items(Group("levelUnlocker"), Group("endlessLevel", upgrades));
		Make("KLevelManager").AddComponent<KLevelManager>();
		AnnouncementWidget notice = Window<AnnouncementWidget>("AnnouncementWidget");
		NewPrepareWidget prepare = Window<NewPrepareWidget>("NewPrepareWidget", p =>
		{
			// Three placeholders for each empty widget array on the prepare screen, and an empty
			// item group.
			Arrays(p, p.widget.transform, 3).itemGroup = string.Empty;
			p.scrollView = p.levelInfo.AddComponent<UIPanel>().gameObject.AddComponent<UIScrollView>();
			// The no-buy button is a UIButton placed on the flag placeholder.
			p.nonBuyBtn = p.flag.AddComponent<UIButton>();
			p.backGroundSprite.gameObject.AddComponent<BoxCollider>();
			// Each buy button gets a Background sprite child.
			foreach (GameObject b in p._buyItemBtn)
				new GameObject("Background").AddComponent<UISprite>().transform.parent = b.transform;
			foreach (string n in new[] { "levelnameLabel", "extraScoreLabel", "extraCoinLabel", "extraGemLabel" })
				new GameObject(n).AddComponent<UILabel>().transform.parent = p.maxLevel;
			foreach (Transform t in new[] { p.preLevel, p.nextLevel })
				new GameObject("levelnameLabel").AddComponent<UILabel>().transform.parent = t;
		});
		EndlessSelectWidget select = Window<EndlessSelectWidget>("EndlessSelectWidget", e =>
		{
			e.grid = e.widget.AddComponent<UIGrid>();
			// The menu buttons are named after the two endless level prefabs.
			e.endlessButtons = new[] { new GameObject("level 2001"), new GameObject("level 2002") };
			foreach (GameObject b in e.endlessButtons)
				new GameObject("levelLv").AddComponent<UILabel>().transform.parent = b.transform;
		});
		MapUIController map = Inactive<MapUIController>("Map");
		map.levelPosArr = new Vector3[10];
		NGUIController ui = NGUIController.instance;
		// The map is the controller instance until the finally block puts the UI controller back.
		NGUIController.instance = map;
		// The loaded scene is saved, so the test can check that a refused Play loads nothing.
		string loaded = Application.loadedLevelName;
		try
		{
			Host.Step(0.02f);
			// The menu shows each endless level's upgrade level.
			select.Open();
			Assert.Equal("LV.2", select.endlessButtons[0].transform.Find("levelLv").GetComponent<UILabel>().text);
			Assert.Equal("LV.1", select.endlessButtons[1].transform.Find("levelLv").GetComponent<UILabel>().text);
			// The locked one names the main level to finish first.
			UICamera.Click(select.endlessButtons[1]);
			// The locked level shows its message on the notice, and the prepare screen stays
			// closed.
			Assert.Equal("需要通关第33关才能进入本关卡哦!", notice.labelEndless.text);
			Assert.False(prepare.widget.activeSelf);
			// The open one closes the menu and opens its prepare screen with its upgrade's rewards.
			UICamera.Click(select.endlessButtons[0]);
			// Thirty frames, 0.6 s, for the menu to close and the prepare screen to open.
			Host.Run(30, 0.02f);
			Assert.False(select.widget.activeSelf);
			Assert.True(prepare.widget.activeSelf);
			Assert.Equal("无尽模式灵水村", prepare.levelLabel.text);
			// The open level's upgrade product is recorded by its item name.
			Assert.Equal("lingshuicun", KConfig.Instance.endlessLevelName);
			Assert.Equal("x5", prepare.endlessGemNum[0].text);

			// Play on the locked level is refused: the screen hides at once, the map stays, and the
			// next choice opens the screen again. Tweens run on real time, as KLaunch sets them.
			iTween.Defaults.useRealTime = true;
			// Five lives before Play.
			KLife.Life = 5;
			prepare.Open(endless[1]);
			Host.Run(30, 0.02f);
			prepare.Play();
			Host.Run(30, 0.02f);
			Assert.False(prepare.widget.activeSelf);
			Assert.Equal(loaded, Application.loadedLevelName);
			select.Open();
			UICamera.Click(select.endlessButtons[0]);
			Host.Run(30, 0.02f);
			Assert.True(prepare.widget.activeSelf);
		}
		finally
		{
			// The controller instance is restored even if an assertion fails. The endless prefabs
			// are destroyed here because they are not in made.
			NGUIController.instance = ui;
			foreach (KLevel l in endless)
				UnityEngine.Object.DestroyImmediate(l.gameObject);
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheNewbieFingerShowsOnceItsItemIsOnScreenAndAPressLetsPlayGoOn()
	{
		// These statics are saved and restored in the finally block.
		KUiManager oldUi = KUiManager.Instance;
		KGameManager oldGame = KGameManager.Instance;
		NGUIController oldCtl = NGUIController.instance;
		// The HUD's Start needs a level; only its screen size and shield are used here.
		Make("HUD").AddComponent<KUiManager>().enabled = false;
		// The game manager stays inactive; it only needs to exist as the instance.
		KGameManager.Instance = Inactive<KGameManager>("Game");
		NewbieGuide guide = Inactive<NewbieGuide>("NewbieGuide");
		Fill(guide, guide.transform);
		// The finger sprite changes every 0.1 s, and a press is ignored for the first 0.5 s.
		guide.changeInterval = 0.1f;
		guide.frezenDuration = 0.5f;
		guide.viewportLimit = 10;
		// Both fingers start hidden.
		guide.tap.SetActive(false);
		guide.longPress.SetActive(false);
		// The long-press finger starts away from zero. The test later expects it at the origin.
		guide.longPressFinger.transform.localPosition = new Vector3(0.4f, 0.4f, 0);
		KTutorial tutorial = Make("Tutorial").AddComponent<KTutorial>();
		tutorial.spawnerObj = Make("Spawner");
		// Two tutorial entries: "Arrow" goes with the tap finger and "Bar" with the long press.
		tutorial.tutorialInfos = new[] { new KTutorial.TutorialInfo { widgetType = NewbieGuide.widget.tap, containKey = "Arrow" }, new KTutorial.TutorialInfo { widgetType = NewbieGuide.widget.longPress, containKey = "Bar" } };
		guide.gameObject.SetActive(true);
		try
		{
			// An arrow spawns just below the screen: no finger yet. Once it comes into view the finger shows there and play freezes.
			GameObject arrow = (GameObject)UnityEngine.Object.Instantiate(Host.Prefab("Arrow"));
			arrow.transform.parent = tutorial.spawnerObj.transform;
			// With the stub camera at the origin and a size of 5, viewport (0.25, -0.08) is world
			// (-3.33, -5.8), below the bottom edge at -5.
			arrow.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.25f, -0.08f, 0));
			Host.Run(3, 0.02f);
			// Three frames later, viewportLimit has grown from 10 to 394.
			Assert.Equal(10 + 384, guide.viewportLimit);
			Assert.False(guide.tap.activeSelf);
			// Viewport y 0.1 is world y -4, inside the screen.
			arrow.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.25f, 0.1f, 0));
			Host.Step(0.02f);
			Assert.True(guide.tap.activeSelf && ShieldWidget.instance.widget.activeSelf);
			Assert.Equal(0, Time.timeScale);
			// The expected -307 matches 0.1 of the 768-pixel stub screen measured from its centre:
			// 76.8 - 384 = -307.2.
			Assert.Equal(-307, Mathf.RoundToInt(guide.tap.transform.localPosition.y));
			// A press dismisses it only after the frozen half second.
			Input.SetMouseButton(0, true);
			Host.Step(0.02f);
			// After one frame (0.02 s, inside the half second), the finger is still up.
			bool early = guide.tap.activeSelf;
			// After 30 frames more, the press has dismissed the finger and shield, and time and
			// input are back.
			Host.Run(30, 0.02f);
			Input.SetMouseButton(0, false);
			Assert.True(early);
			Assert.False(guide.tap.activeSelf || ShieldWidget.instance.widget.activeSelf);
			Assert.Equal(1, Time.timeScale);
			Assert.True(KGameManager.Instance.inputEnable);

			// A bar on screen shows the long-press finger, which keeps alternating its two sprites.
			((GameObject)UnityEngine.Object.Instantiate(Host.Prefab("Bar"), Camera.main.ViewportToWorldPoint(new Vector3(0.25f, 0.5f, 0)), Quaternion.identity)).transform.parent = tutorial.spawnerObj.transform;
			List<string> seen = new List<string>();
			// Forty frames of 0.02 s record each change of the finger's sprite name, so the
			// alternation shows as a list.
			for (int i = 0; i < 40; i++)
			{
				Host.Step(0.02f);
				if (guide.longPressFinger.spriteName != (seen.Count > 0 ? seen[seen.Count - 1] : string.Empty))
					seen.Add(guide.longPressFinger.spriteName);
			}
			Assert.True(guide.longPress.activeSelf);
			Assert.Equal(new[] { "tap1", "tap2", "tap1", "tap2" }, seen.GetRange(0, 4));
			Assert.Equal(Vector3.zero, guide.longPressFinger.transform.localPosition);
		}
		finally
		{
			KUiManager.Instance = oldUi;
			KGameManager.Instance = oldGame;
			NGUIController.instance = oldCtl;
			// The guide's static instance is cleared, since its object is destroyed in Dispose.
			NewbieGuide.instance = null;
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheMainMenuParadesItsRunnersAndPlayGoesToTheCharacterPickerOnce()
	{
		// Both KLaunch names are saved and restored through their private fields in the finally
		// block.
		string load = KLaunch.loadLevelName, last = KLaunch.lastLoadLevelName;
		KPlayerManager oldPlayers = KPlayerManager.Instance;
		NGUIController oldCtl = NGUIController.instance;
		// The prefabs are registered only once, because Register adds an entry on every call and
		// the prefabs outlive the test.
		if (!Resources.Load("Prefabs/Player/menuTester"))
		{
			GameObject player = Host.Prefab("menuTester");
			player.AddComponent<KPlayerMajor>().playerName = "menuTester";
			Resources.Register("Prefabs/Player/menuTester", player);
			// The menu model for "menuTester", with an Animator on a body child, registered under
			// the models path.
			KClothes model = Host.Prefab("menuModel").AddComponent<KClothes>();
			model.playerName = "menuTester";
			Host.Prefab("body").AddComponent<Animator>().transform.parent = model.transform;
			Resources.Register("Prefabs/Models/Player/menuModel", model);
		}
		Make("PlayerManager").AddComponent<KPlayerManager>();
		MainUIController menu = Inactive<MainUIController>("MainUI");
		menu.logoFX = Host.Prefab("logoFX");
		// Fill makes placeholders under the menu, and bg gets a sprite.
		Fill(menu, menu.transform).bg.AddComponent<UISprite>();
		// A path of three points, at x 0, 5 and 10.
		menu.path = new[] { Make("p0").transform, Make("p1").transform, Make("p2").transform };
		menu.path[1].position = new Vector3(5, 0, 0);
		menu.path[2].position = new Vector3(10, 0, 0);
		menu.playerNameArr = new[] { "menuTester" };
		menu.playerArrScale = Vector3.one * 2;
		// Low and high runner speeds are both 0.05.
		menu.playerSpeedL = menu.playerSpeedH = 0.05f;
		// The event list is cleared, so the Contains check below sees only this menu's events.
		AndroidDevice.events.Clear();
		menu.gameObject.SetActive(true);
		try
		{
			// The build's extra buttons stay hidden, no new notice is marked, the logo gets its effect and a runner walks the path.
			Host.Run(10, 0.02f);
			Assert.False(menu.loginButton.activeSelf || menu.OfferWallButton.activeSelf || menu.crazyButton.activeSelf || menu.newNoticeLabel.activeSelf);
			Assert.NotNull(menu.logo.Find("logoFX"));
			Assert.Contains("JinLingGuan:1", AndroidDevice.events);
			Transform runner = GameObject.Find("menuModel(Clone)").transform;
			Assert.Equal(Vector3.one * 2, runner.localScale);
			// The runner's parent is somewhere between x 2 and 8 on the path from 0 to 10.
			Assert.InRange(runner.parent.position.x, 2, 8);
			// Play, tapped twice, loads the character picker once.
			menu.Play();
			menu.Play();
			// The two Play calls load the picker once. The last loaded name becomes the value
			// loadLevelName had before.
			Host.Step(0.02f);
			Assert.Equal("characterScene", Application.loadedLevelName);
			Assert.Equal(load, KLaunch.lastLoadLevelName);
		}
		finally
		{
			foreach (string f in new[] { "_loadLevelName", "_lastLoadLevelName" })
				typeof(KLaunch).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, f == "_loadLevelName" ? load : last);
			KPlayerManager.Instance = oldPlayers;
			NGUIController.instance = oldCtl;
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheMountPickerBlacksOutTheLockedMounts()
	{
		KItemPet[] pets = { Product<KItemPet>("mount 1"), Product<KItemPet>("mount 2"), Product<KItemPet>("mount 3") };
		Items(Group("pet", pets));
		// Only mount 2 (index 1) is unlocked.
		pets[1].unLocked = true;
		// One shared material that the locked mounts should show.
		Material black = new Material();
		RidingUIControll picker = Inactive<RidingUIControll>("Riding");
		picker.petList = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			RidingItem mount = Make("mount " + i).AddComponent<RidingItem>();
			mount.petModel = Host.Prefab("mountModel");
			// In the stub, setting material marks the renderer's material as its own. Reading it
			// back gives that same object, while a renderer given a sharedMaterial would hand back
			// a copy on its first read.
			mount.petModel.AddComponent<MeshRenderer>().material = new Material();
			mount.cloudModel = Host.Prefab("cloud");
			mount.blackMaterial = black;
			picker.petList[i] = mount.gameObject;
		}
		picker.gameObject.SetActive(true);
		Host.Step(0.02f);
		for (int i = 0; i < 3; i++)
			Assert.Equal(i != 1, picker.petList[i].GetComponentInChildren<MeshRenderer>().material == black);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BackOnTheMapAPendingOfferOrFlashSaleShowsItsNotice()
	{
		Levels(1);
		KItemSecKill sale = Product<KItemSecKill>("seckillPack", 1, 12);
		sale.androidProductInfo.currency = KItemProduct.Currency.Rmb;
		sale.id = "pay.sale";
		sale.alwaysUnLock = true;
		sale.giveLife = 5;
		// The flash sale also gives 500 coins.
		sale.giveCost = new[] { new KItemSecKill.giveCurrency { curr = KItemSecKill.curren.coin, giveCount = 500 } };
		OpenActivityWidget offer = Window<OpenActivityWidget>("OpenActivityWidget");
		// The map scene with no level gates, plus a group holding the flash sale.
		AnnouncementWidget notice = MapScene(new KItem[0], Group("seckillPack", sale));
		// The notice gets one cost label and one cost sprite, placed on the objects of its
		// existing life label and sale label.
		notice.giveCostLabel = new[] { notice.giveLifeLabel.gameObject.AddComponent<UILabel>() };
		notice.giveCostSprite = new[] { notice.seckillPackLabel.AddComponent<UISprite>() };
		// A character offer is pending: the offer notice shows the gem pack's price and is marked shown once open.
		KConfig.Instance.showBuyPlayer = true;
		// The offer opens during Back's frames. That map is then destroyed, so the later Back does
		// not meet two maps.
		UnityEngine.Object.DestroyImmediate(Back().gameObject);
		Assert.True(offer.widget.activeSelf);
		Assert.Contains("价值6元的宝石包", offer.noticeLabel.text);
		// Forty frames, 0.8 s, after which the offer is marked as shown.
		Host.Run(40, 0.02f);
		Assert.False(KConfig.Instance.showBuyPlayer);
		offer.Close();
		Host.Run(40, 0.02f);
		Assert.False(offer.widget.activeSelf);

		// A flash sale is pending: its notice shows the lives it gives, and paying for it grants them.
		KConfig.Instance.showSecKill = true;
		// The free-outfit flag is cleared again before the second return to the map.
		KConfig.Instance.hasShowTheFree = false;
		Back();
		Assert.True(notice.widget.activeSelf && notice.seckillPackLabel.activeSelf && notice.giveLifeLabel.gameObject.activeSelf);
		// The notice shows the 500 coins the sale gives.
		Assert.Equal("x500", notice.giveCostLabel[0].text);
		Assert.False(KConfig.Instance.showSecKill);
		int lives = KLife.Life, coins = KGameState.Coin;
		AndroidDevice.billingPays = true;
		try
		{
			// The click pays while billingPays is set: 5 lives and 500 coins come in.
			UICamera.Click(notice.theButton);
			Host.Step(0.02f);
		}
		finally
		{
			AndroidDevice.billingPays = false;
		}
		Assert.Equal(lives + 5, KLife.Life);
		Assert.Equal(coins + 500, KGameState.Coin);
		// The lives are set back, and the flash sale's shown flag is cleared for later tests.
		KLife.Life = lives;
		KConfig.Instance.hasShowSecKill = false;
		Assert.Empty(Host.errors);
	}
}
