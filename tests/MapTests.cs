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
		new GameObject("bg").AddComponent<UISprite>().transform.parent = w.widget.transform;
		w.widget.GetComponentInChildren<UISprite>().depth = 1;
		Fill(w, w.widget.transform);
		setup?.Invoke(w);
		root.SetActive(true);
		return w;
	}

	public MapTests()
	{
		Host.errors.Clear();
		KGameState.Synchronise();
		Make("KPlatform").AddComponent<KPlatform>();
		Make("KConfig").AddComponent<KConfig>();
		Make("NGUIUtils").AddComponent<NGUIUtils>().altlas = new UIAtlas[0];
		KItemManager items = Make("KItemManager").AddComponent<KItemManager>();
		items.itemGroups = new[] { new KItemManager.ItemGroup { groupName = NGUIBuyWidget.GemGroup, items = new KItem[0] } };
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
		DailyBonusWidget.bonusEnum[] kinds = { DailyBonusWidget.bonusEnum.coin, DailyBonusWidget.bonusEnum.gem, DailyBonusWidget.bonusEnum.life };
		return Window<DailyBonusWidget>("DailyBonusWidget", d =>
		{
			d.itemPrefab = item;
			d.itemArr = new DailyBonusWidget.DailyBonusItem[7];
			for (int i = 0; i < 7; i++)
				d.itemArr[i] = new DailyBonusWidget.DailyBonusItem { bonus = kinds[i % 3], number = 10 * (i + 1) };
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
		MapUIController map = Make("Map").AddComponent<MapUIController>();
		map.gameObject.SetActive(false);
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
}
