// KPlatform and the device stand-in: a real-money purchase is never paid unless the test makes billing pay; online parameters fall back to their defaults and reach KConfig.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	[Fact]
	public void RealMoneyPurchaseFailsUnlessBillingPays()
	{
		Host.errors.Clear();
		KGameState.Synchronise();
		GameObject platform = new GameObject("KPlatform");
		platform.AddComponent<KPlatform>();
		// The shop as a scene holds it: one coin pack sold for money.
		GameObject shop = new GameObject("KItemManager");
		shop.SetActive(false);
		KItemManager manager = shop.AddComponent<KItemManager>();
		KItemPack pack = new GameObject("coinPack").AddComponent<KItemPack>();
		pack.itemName = "coinPack";
		pack.id = "pay.coinPack";
		pack.alwaysUnLock = true;
		pack.itemLevels = new KItemProduct.LevelInfo[0];
		pack.androidProductInfo = new KItemProduct.ProductInfo { packCount = 100, packCost = 6, currency = KItemProduct.Currency.Rmb };
		manager.itemGroups = new[] { new KItemManager.ItemGroup { groupName = "coin", items = new KItem[] { pack } } };
		shop.SetActive(true);
		List<string> answers = new List<string>();
		KItemManager.OnBuyProductResponse = (p, ok, error) => answers.Add(p.id + (ok ? " paid" : " " + error));
		int coins = KGameState.Coin;

		manager.BuyProduct(pack);
		Host.Step(0.02f);
		Assert.Equal(new[] { "pay.coinPack Purchase Failed" }, answers);
		Assert.Equal(coins, KGameState.Coin);

		AndroidDevice.billingPays = true;
		try
		{
			manager.BuyProduct(pack);
			Host.Step(0.02f);
		}
		finally
		{
			AndroidDevice.billingPays = false;
		}
		Assert.Equal("pay.coinPack paid", answers[1]);
		Assert.Equal(coins + 100, KGameState.Coin);
		Assert.Contains("BuySuccess:coinPack", AndroidDevice.events);
		KItemManager.OnBuyProductResponse = null;
		Object.DestroyImmediate(shop);
		Object.DestroyImmediate(pack.gameObject);
		Object.DestroyImmediate(platform);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OnlineConfigFallsBackToDefaultAndReachesKConfig()
	{
		KGameState.Synchronise();
		KPlatform platform = new GameObject("KPlatform").AddComponent<KPlatform>();
		KConfig config = new GameObject("KConfig").AddComponent<KConfig>();

		// No online parameters here: each key gives the default after its colon.
		Assert.Equal("true", platform.GetOnlineConfig("hasPurchase:true"));
		Assert.Equal("0", platform.GetOnlineConfig("yumiAD:0"));

		platform.OnConfigOnlineParameters("playerPackRate:35");
		Assert.Equal(35, KConfig.Instance.playerPackRateValue);
		KConfig.hasPurchase = false;
		platform.OnConfigOnlineParameters("hasPurchase:" + platform.GetOnlineConfig("hasPurchase:true"));
		Assert.True(KConfig.hasPurchase);
		Object.DestroyImmediate(config.gameObject);
		Object.DestroyImmediate(platform.gameObject);
	}
}
