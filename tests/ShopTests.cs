// The shops: buying with coins and gems from a buy screen, skill and endless levels, mystery eggs and their daily allowance, the player pack,
// the wardrobe and the character choice, pets, gift packs.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Currency = KItemProduct.Currency;

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it, so made and answers start
/// empty in every test, and the objects a test made are destroyed before the next one runs.
/// </summary>
public class ShopTests : IDisposable
{
	/// <summary>
	/// Holds only objects made without a parent, in creation order; children are not listed because
	/// destroying their root destroys them too.
	/// </summary>
	readonly List<GameObject> made = new List<GameObject>();
	/// <summary>
	/// Each purchase response in arrival order, as "name " when it succeeded or "name failed error"
	/// when it did not, so a test can compare the whole sequence, failures included.
	/// </summary>
	readonly List<string> answers = new List<string>();

	public ShopTests()
	{
		// Cleared here so that each test's closing Assert.Empty(Host.errors) counts only errors
		// raised during that test.
		Host.errors.Clear();
		KGameState.Synchronise();
	}

	/// <summary>
	/// With a parent the new object is attached to it and left out of made; without one it is
	/// recorded for Dispose. The check uses Unity's bool conversion, which is false for null.
	/// </summary>
	GameObject Make(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent)
		{
			go.transform.parent = parent.transform;
		}
		else
		{
			made.Add(go);
		}
		return go;
	}

	// A screen as a scene holds it: root > "widget" panel with a sprite; it wakes when the test activates it.
	T Window<T>(string name) where T : NGUIWidget
	{
		GameObject root = Make(name);
		// Kept inactive while the component is added and its fields are filled, so the component
		// does not wake until the test activates the root with widget already set.
		root.SetActive(false);
		T w = root.AddComponent<T>();
		w.widget = Make("widget", root);
		w.widget.AddComponent<UIPanel>();
		Make("bg", w.widget).AddComponent<UISprite>();
		// The panel starts hidden, so a test can read widget.activeSelf to see whether the screen
		// is open.
		w.widget.SetActive(false);
		return w;
	}

	/// <summary>
	/// The new child goes under the widget panel, so it is destroyed along with the screen's root.
	/// </summary>
	T Part<T>(NGUIWidget w, string name) where T : Component
	{
		return Make(name, w.widget).AddComponent<T>();
	}

	/// <summary>
	/// Every product is unlocked and has no levels unless the test adds some; pack and cost become
	/// the price a buy screen shows, e.g. magnet: 3 for 50 coins. init runs before propID is read,
	/// so fields it sets are in place when the empty string is written under that key.
	/// </summary>
	T Product<T>(string name, Currency currency, float cost, int pack = 1, Action<T> init = null) where T : KItemProduct
	{
		T p = Make(name).AddComponent<T>();
		p.itemName = name;
		p.id = "pay." + name;
		p.alwaysUnLock = true;
		p.itemLevels = new KItemProduct.LevelInfo[0];
		p.androidProductInfo = new KItemProduct.ProductInfo { packCount = pack, packCost = cost, currency = currency };
		init?.Invoke(p);
		KGameState.SetString(p.propID, string.Empty);
		return p;
	}

	/// <summary>
	/// The level's id is what a money purchase of that level asks the platform for; the
	/// endless-level test sees "e3" come back through PaySpy.
	/// </summary>
	static KItemProduct.LevelInfo Level(string id, Currency currency, float cost)
	{
		return new KItemProduct.LevelInfo { idForLevelPayment = id, androidPayInfo = new KItemProduct.paymentInfo { currency = currency, cost = cost } };
	}

	// What the scenes around the shops hold: the UI root and its shield, the platform, the config, the item
	// manager with the given groups and a gem group, the coin shop and gem tip a short balance opens, the info box.
	KItemManager Scene(params KItem[][] groups)
	{
		GameObject cam = Make("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		NGUIController.instance = Make("UI Root").AddComponent<NGUIController>();
		// Named apart, so the device's answers reach this one and not an object another test left.
		Make("KPlatform (shops)").AddComponent<KPlatform>();
		Make("KConfig").AddComponent<KConfig>().allAndroidChannels = new KConfig.Channels[0];
		Window<ShieldWidget>("ShieldWidget").gameObject.SetActive(true);
		InfoWidget info = Window<InfoWidget>("InfoWidget");
		info.helpDesc = Part<UILabel>(info, "desc");
		info.gameObject.SetActive(true);
		// Kept inactive until itemGroups is assigned below, so the manager wakes with its groups
		// already in place.
		GameObject shop = Make("KItemManager");
		shop.SetActive(false);
		KItemManager manager = shop.AddComponent<KItemManager>();
		// The gem pack and the empty coin pack group are always present; the coin shop below reads
		// "coinPack" as its group.
		List<KItemManager.ItemGroup> all = new List<KItemManager.ItemGroup>
		{
			new KItemManager.ItemGroup { groupName = "gemPack", items = new KItem[] { Product<KItemPack>("gemPack 2", Currency.Rmb, 6) } },
			new KItemManager.ItemGroup { groupName = "coinPack", items = new KItem[0] },
		};
		// Each array passed becomes one group named after its first item, e.g. the four packs in
		// the in-game shop test form group "coins", the name that shop's coinItemGroup asks for.
		// An empty array would fail on items[0].
		foreach (KItem[] items in groups)
		{
			all.Add(new KItemManager.ItemGroup { groupName = items[0].itemName, items = items });
		}
		manager.itemGroups = all.ToArray();
		shop.SetActive(true);
		BuyCoinWidget coinShop = Window<BuyCoinWidget>("BuyCoinWidget");
		coinShop.freeLife = Make("freeLife", coinShop.widget);
		coinShop.itemArr = new[] { Make("slot", coinShop.widget) };
		coinShop.coinItemGroup = "coinPack";
		coinShop.gameObject.SetActive(true);
		GemTipWidget tip = Window<GemTipWidget>("GemTipWidget");
		tip.okButton = Make("ok", tip.widget);
		tip.closeButton = Make("close", tip.widget);
		tip.watchButton = Make("watch", tip.widget);
		tip.watchLabel = Make("watchLabel", tip.widget);
		tip.gameObject.SetActive(true);
		// Static handler: it adds to this instance's answers until Dispose clears it.
		KItemManager.OnBuyProductResponse = (p, ok, error) => answers.Add(p.itemName + (ok ? " " : " failed ") + error);
		return manager;
	}

	/// <summary>
	/// The handler is cleared first so later tests cannot write into this instance's list; objects
	/// are destroyed newest first, the reverse of creation.
	/// </summary>
	public void Dispose()
	{
		KItemManager.OnBuyProductResponse = null;
		made.Reverse();
		foreach (GameObject go in made)
		{
			Object.DestroyImmediate(go);
		}
	}

	[Fact]
	public void CoinPurchaseFromBuyScreenCreditsAndSavesShortBalanceOpensTopUp()
	{
		// Magnet: 3 for 50 coins; clock: 1 for 5 gems, so with 80 coins and no gems only the first
		// magnet purchase can be paid.
		KItemMagnet magnet = Product<KItemMagnet>("magnet", Currency.Coin, 50, 3);
		KItemClock clock = Product<KItemClock>("clock", Currency.Gem, 5);
		Scene(new KItem[] { magnet, clock });
		BuyItemWidget buy = Window<BuyItemWidget>("BuyItemWidget");
		buy.itemGroup = string.Empty;
		buy.buyItemIcon = Part<UISprite>(buy, "icon");
		buy.buyItemMoneySprite = Part<UISprite>(buy, "money");
		buy.buyItemCount = Part<UILabel>(buy, "count");
		buy.buyItemName = Part<UILabel>(buy, "name");
		buy.buyItemPrice = Part<UILabel>(buy, "price");
		buy.buyItemDesc = Part<UILabel>(buy, "desc");
		buy.gameObject.SetActive(true);
		KGameState.Coin = 80;
		KGameState.Stone = 0;

		// Index 0 selects the magnet from the array, so the price label shows its 50-coin pack
		// cost.
		buy.Open(new KItem[] { magnet, clock }, 0);
		Assert.Equal("50", buy.buyItemPrice.text);
		buy.Buy();
		Assert.Equal(new[] { "magnet " }, answers);
		// 80 - 50 = 30 coins left, and the pack count 3 is added to the magnet.
		Assert.Equal(30, KGameState.Coin);
		Assert.Equal(3, magnet.currentCount);
		// Reloaded from the saved archive, so the asserts check what was written to disk and not
		// just the in-memory state.
		KArchive disk = KArchive.Load(KFileUtils.archiveUid, true);
		Assert.Equal(30, disk.coin);
		Assert.StartsWith("3,1,", disk.GetString("ItemMagnet"));
		// 30 steps of 0.02 s run the screen's closing for 0.6 s until the panel is hidden.
		Host.Run(30, 0.02f);
		Assert.False(buy.widget.activeSelf);

		// Short of coins: the coin shop opens and nothing is charged or credited.
		buy.Open(new KItem[] { magnet, clock }, 0);
		// 30 coins are now fewer than 50, so this buy falls to the short-of-coins case.
		buy.Buy();
		Assert.True(BuyCoinWidget.instance.widget.activeSelf);
		Assert.Equal(30, KGameState.Coin);
		Assert.Equal(3, magnet.currentCount);
		// Short of gems: the gem tip opens.
		buy.Open(new KItem[] { magnet, clock }, 1);
		buy.Buy();
		Assert.True(GemTipWidget.instance.widget.activeSelf);
		Assert.Equal(0, clock.currentCount);
		// Only the first magnet purchase gave a response; the two short balances opened top-up
		// screens without one.
		Assert.Single(answers);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void InGameShopShowsThreePacksOfFourAndOtherPurchasesGoThrough()
	{
		KItemPack[] packs = new KItemPack[4];
		for (int i = 0; i < 4; i++)
		{
			// Names "coins", "coins 2" to "coins 4"; pack i+1 costs 10·(i+1) gems for 100·(i+1)
			// coins, e.g. the fourth is 400 coins for 40 gems.
			packs[i] = Product<KItemPack>(i == 0 ? "coins" : "coins " + (i + 1), Currency.Gem, 10 * (i + 1), 100 * (i + 1));
		}
		KItemManager manager = Scene(new KItem[] { packs[0], packs[1], packs[2], packs[3] });
		KUiManager oldHud = KUiManager.Instance;
		// The HUD's Start needs a level; only its shield is used here.
		Make("HUD").AddComponent<KUiManager>().enabled = false;
		// The in-game shop: three slots, each with an icon, a name, a currency icon and a price.
		GameObject root = Make("EconomyWidgetInGame");
		root.SetActive(false);
		EconomyWidgetInGame shop = root.AddComponent<EconomyWidgetInGame>();
		shop.widget = Make("widget", root);
		// Three slots for four packs, so the shop can show only the first three.
		shop.itemArr = new GameObject[3];
		shop.itemSpriteArr = new UISprite[3];
		shop.nameLabelArr = new UILabel[3];
		shop.priceIconArr = new UISprite[3];
		shop.priceLabelArr = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			shop.itemArr[i] = Make("slot", shop.widget);
			shop.itemSpriteArr[i] = Make("icon", shop.itemArr[i]).AddComponent<UISprite>();
			shop.nameLabelArr[i] = Make("name", shop.itemArr[i]).AddComponent<UILabel>();
			shop.priceIconArr[i] = Make("currency", shop.itemArr[i]).AddComponent<UISprite>();
			shop.priceLabelArr[i] = Make("price", shop.itemArr[i]).AddComponent<UILabel>();
		}
		shop.coinItemGroup = "coins";
		root.SetActive(true);
		// 50 gems cover the fourth pack (40, leaving 10) and then the first (10, leaving 0); coins
		// go 0 → 400 → 500.
		KGameState.Stone = 50;
		KGameState.Coin = 0;

		shop.BuyCoin();
		Assert.True(shop.widget.activeSelf);
		// The third slot shows 30, the price of packs[2], so the slots list the group's packs in
		// order.
		Assert.Equal("30", shop.priceLabelArr[2].text);
		// The fourth pack, bought from another screen while the shop is open, goes through and leaves the shop open.
		manager.BuyProduct(packs[3]);
		Assert.Equal(10, KGameState.Stone);
		Assert.Equal(400, KGameState.Coin);
		Assert.True(shop.widget.activeSelf);
		// A pack from its own slots is bought and closes the shop.
		shop.Buy0();
		Assert.Equal(0, KGameState.Stone);
		Assert.Equal(500, KGameState.Coin);
		Assert.False(shop.widget.activeSelf);
		Assert.Equal(new[] { "coins 4 ", "coins " }, answers);
		// KUiManager.Instance is static; it is restored so the disabled HUD made here does not
		// stay visible to later tests.
		KUiManager.Instance = oldHud;
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LevelPurchaseRaisesLevelAndChargesNextLevelsPrice()
	{
		KSkillGeneral skill = Product<KSkillGeneral>("general", Currency.Coin, 0);
		// Level 1 costs 100 and level 2 costs 300: 450 → 350 → 50 coins.
		skill.itemLevels = new[] { Level("s1", Currency.Coin, 100), Level("s2", Currency.Coin, 300) };
		KLevelLingShuiCun endless = Product<KLevelLingShuiCun>("lingshuicun", Currency.Coin, 0);
		// Starting at level 0, the first endless purchase charges e2's 200 coins (250 → 50), and
		// the second reaches e3, which is priced in Rmb and so goes to the platform's billing.
		endless.itemLevels = new[] { Level("e1", Currency.Coin, 0), Level("e2", Currency.Coin, 200), Level("e3", Currency.Rmb, 6) };
		KItemManager manager = Scene(new KItem[] { skill }, new KItem[] { endless });
		// The spy sits on the platform object and records every id passed to its OnPurchaseFailed,
		// which shows which level's payment was asked for.
		List<string> paid = KPlatform.Instance.gameObject.AddComponent<PaySpy>().ids;
		KGameState.Coin = 450;

		manager.BuyLevelProduct(skill);
		Assert.Equal(1, skill.currentItemLevel);
		Assert.Equal(350, KGameState.Coin);
		manager.BuyLevelProduct(skill);
		Assert.Equal(2, skill.currentItemLevel);
		Assert.Equal(50, KGameState.Coin);
		Assert.Equal("0,0,2,1", KGameState.GetString("SkillGeneral"));
		// No level beyond the last: nothing is charged.
		manager.BuyLevelProduct(skill);
		Assert.Equal(2, skill.currentItemLevel);

		// The endless level shows level n+1 at currentItemLevel n, so it charges itemLevels[n+1].
		KGameState.Coin = 250;
		manager.BuyEndLessLevelProduct(endless);
		Assert.Equal(1, endless.currentItemLevel);
		Assert.Equal(50, KGameState.Coin);
		// The next one is sold for money: the payment asked is that level's, and unpaid it stays.
		manager.BuyEndLessLevelProduct(endless);
		// One step lets the billing answer arrive before the asserts.
		Host.Step(0.02f);
		Assert.Equal(new[] { "e3" }, paid);
		Assert.Equal(1, endless.currentItemLevel);
		Assert.Equal(new[] { "general 1", "general 2", "general failed item level can not buy !", "lingshuicun 1", "lingshuicun failed Purchase Failed" }, answers);
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// Unity calls message methods by name even when they are private, so OnPurchaseFailed needs no
	/// public modifier.
	/// </summary>
	class PaySpy : MonoBehaviour
	{
		public List<string> ids = new List<string>();

		void OnPurchaseFailed(string id)
		{
			ids.Add(id);
		}
	}

	[Fact]
	public void EggRowClickBuysWithinTheDailyAllowance()
	{
		// 10 gems per egg; 25 gems cover two eggs, 25 → 15 → 5.
		KItemUltraEgg egg = Product<KItemUltraEgg>("ultraEgg", Currency.Gem, 10);
		egg.count = 1;
		egg.giveParaglider = new KItemParaglider[0];
		egg.giveClothes = new KItemClothes[0];
		egg.giveProps = new KItemProduct[0];
		egg.ultraEggDescription = string.Empty;
		Scene(new KItem[] { egg });
		OTTEggsOpenWidget opened = Window<OTTEggsOpenWidget>("OTTEggsOpenWidget");
		opened.itemArr = new GameObject[0];
		opened.gameObject.SetActive(true);
		// The row prefab, with the parts Init fills.
		GameObject row = Host.Prefab("eggRow");
		// A name with a slash is nested: the text after the last slash names the object and the
		// text before it is looked up under row as its parent, so "BuyButton" must come before
		// "BuyButton/PriceLabel". Names holding "Label" get a UILabel, all others a UISprite.
		foreach (string part in new[] { "NameLabel1", "IconSprite", "ADSprite", "Bg1Sprite", "DiscountSprite", "DiscountSprite/discountLabel", "BuyButton", "BuyButton/CurrencySprite", "BuyButton/PriceLabel", "DescLabel", "lastCountLabel" })
		{
			int slash = part.LastIndexOf('/');
			GameObject go = Host.Prefab(part.Substring(slash + 1));
			go.transform.parent = slash < 0 ? row.transform : row.transform.Find(part.Substring(0, slash));
			if (part.Contains("Label"))
			{
				go.AddComponent<UILabel>();
			}
			else
			{
				go.AddComponent<UISprite>();
			}
		}
		OTTEggsWidget eggs = Window<OTTEggsWidget>("OTTEggsWidget");
		eggs.itemPrefab = row;
		eggs.grid = Make("grid", eggs.widget).transform;
		eggs.gameObject.SetActive(true);
		eggs.widget.SetActive(true);
		// KConfig.hasPurchase is static, so its value is saved here and restored in finally to
		// keep it from carrying into other tests.
		bool hadPurchase = KConfig.hasPurchase;
		KConfig.hasPurchase = false;
		KGameState.Stone = 25;
		// Setting the last extraction to now with a count of 1 leaves one opening for today, as
		// the label asserts below show.
		egg.lastExtractTime = DateTime.Now;
		egg.lastExtractCount = 1;
		try
		{
			// The step builds the egg rows under grid, so GetChild(0) below is the ultraEgg row.
			Host.Step(0.02f);
			GameObject button = eggs.grid.GetChild(0).Find("BuyButton").gameObject;
			UILabel left = eggs.grid.GetChild(0).Find("lastCountLabel").GetComponent<UILabel>();
			Assert.Equal("今日还可开启1次", left.text);

			Assert.True(UICamera.Click(button));
			Assert.Equal(15, KGameState.Stone);
			Assert.Equal("今日还可开启0次", left.text);
			Assert.True(opened.widget.activeSelf);

			// Today's allowance is spent: nothing is sold.
			UICamera.Click(button);
			Assert.Equal(15, KGameState.Stone);
			Assert.True(InfoWidget.instance.widget.activeSelf);

			// A day later the allowance is whole again.
			egg.lastExtractTime = DateTime.Now.AddDays(-1);
			UICamera.Click(button);
			Assert.Equal(5, KGameState.Stone);
			Assert.Equal(19, egg.lastExtractCount);
			// The refused click gave no response, so only the two sales are recorded.
			Assert.Equal(new[] { "ultraEgg ", "ultraEgg " }, answers);
		}
		finally
		{
			KConfig.hasPurchase = hadPurchase;
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GrantedPlayerPackIsNotSoldAgainFromNewYearPage()
	{
		// No groups beyond the gem and coin packs are needed here.
		Scene();
		newYearLifePage page = Window<newYearLifePage>("newYearLifePage");
		page.gameObject.SetActive(true);
		Host.Step(0.02f);
		// The flag is on an instance that outlives this test, so it is restored in finally even if
		// ClickBuy throws.
		bool had = KConfig.Instance.hasGotplayerPack;
		KConfig.Instance.hasGotplayerPack = true;
		try
		{
			page.ClickBuy();
		}
		finally
		{
			KConfig.Instance.hasGotplayerPack = had;
		}
		// The step lets the info box show the message before it is read.
		Host.Step(0.02f);
		Assert.Equal("你已经购买了哦！", InfoWidget.instance.helpDesc.text);
		// No purchase was attempted, so no response arrived.
		Assert.Empty(answers);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void WardrobeBuysAndWearsOutfitAndGliderCharacterChoiceIsKept()
	{
		KClothes wardrobe = Host.Prefab("cindyClothes").AddComponent<KClothes>();
		wardrobe.category = "cindyCloth";
		wardrobe.playerName = "cindy";
		KParaglider wings = Host.Prefab("paraglider").AddComponent<KParaglider>();
		wings.category = "paragliderSuit";
		// The wardrobe and glider categories are the keys the worn suit number is kept under;
		// starting them at 0 makes the later 3 and 2 come from this test.
		KGameState.SetInt("cindyCloth", 0);
		KGameState.SetInt("paragliderSuit", 0);
		// Outfit: 30 feathers; glider: 10 gems. 40 feathers → 10, 15 gems → 5.
		KItemClothes outfit = Product<KItemClothes>("cindy_3", Currency.Feather, 30, -1, c => { c.clothes = wardrobe; c.suitNumber = 3; });
		KItemParaglider glider = Product<KItemParaglider>("flybag2", Currency.Gem, 10, -1, g => { g.paraglider = wings; g.suitNumber = 2; });
		KItemManager manager = Scene(new KItem[] { outfit }, new KItem[] { glider });
		KGameState.Feather = 40;
		KGameState.Stone = 15;

		// The wardrobe's play button buys what is still for sale, and its answer wears it.
		manager.BuyProduct(outfit);
		// A new purchase stays unused until UseItem wears it, which writes the suit number under
		// the category key.
		Assert.True(outfit.unUsed);
		Assert.True(outfit.UseItem());
		manager.BuyProduct(glider);
		glider.UseItem();
		Assert.Equal(10, KGameState.Feather);
		Assert.Equal(5, KGameState.Stone);
		Assert.True(outfit.purchased && glider.purchased);
		Assert.False(outfit.unUsed || glider.unUsed);
		Assert.Equal(3, KGameState.GetInt("cindyCloth"));
		Assert.Equal(2, KGameState.GetInt("paragliderSuit"));
		KArchive disk = KArchive.Load(KFileUtils.archiveUid, true);
		// Both saved strings start with the pack count -1 that Product gave these items.
		Assert.StartsWith("-1,1,", disk.GetString("ICcindy3"));
		Assert.StartsWith("-1,1,", disk.GetString("ItemPg2"));

		// The character picker's play button keeps the chosen character for the next start.
		GameObject players = Make("PlayerManager");
		// Inactive until playerCollections is set, so the manager wakes with its list in place.
		players.SetActive(false);
		players.AddComponent<KPlayerManager>().playerCollections = new KPlayerManager.PlayerCollections[0];
		players.SetActive(true);
		GameObject picker = Make("CharacterUI");
		picker.SetActive(false);
		// Play is called directly on a component whose object is inactive; the step then lets the
		// level load.
		picker.AddComponent<CharacterUIController>().Play();
		Host.Step(0.02f);
		Assert.Equal("levelMap 1", Application.loadedLevelName);
		PlayerPrefs.Reload();
		// A second manager is built after the reload, so the kept choice is read back rather than
		// held by the first manager.
		GameObject next = Make("PlayerManager");
		next.SetActive(false);
		next.AddComponent<KPlayerManager>().playerCollections = new KPlayerManager.PlayerCollections[0];
		next.SetActive(true);
		Assert.Equal("cindy", KPlayerManager.Instance.majorPlayerKey);
		Assert.Equal(new[] { "cindy_3 ", "flybag2 " }, answers);
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// The id is "pl" followed by the cost, e.g. "pl50".
	/// </summary>
	static KItemProduct.PetLevelInfo PetLevel(float coins, Currency currency = Currency.Coin)
	{
		return new KItemProduct.PetLevelInfo { id = "pl" + coins, androidPayInfo = new KItemProduct.paymentInfo { cost = coins, currency = currency } };
	}

	[Fact]
	public void PetIsUnlockedChosenLevelledAndFilledUpFromItsScreens()
	{
		KItemPet pet = Product<KItemPet>("pet", Currency.Coin, 0);
		KItemProduct.LevelInfo unlock = Level("p1", Currency.Coin, 100);
		// Pet levels: free, then 50 in Rmb (paid through billing), then 70 coins; filling up costs
		// 80 through petLevelFullInfo.
		unlock.petlevelInfo = new[] { PetLevel(0), PetLevel(50, Currency.Rmb), PetLevel(70) };
		unlock.petLevelFullInfo = new[] { new KItemProduct.PetLevelFullInfo { id = "pf", androidPayInfo = new KItemProduct.paymentInfo { cost = 80 } } };
		pet.itemLevels = new[] { unlock };
		Scene(new KItem[] { pet });
		// currentPet is static; it is cleared here and again at the end so the choice does not
		// carry into other tests.
		KPetManager.currentPet = string.Empty;
		// The list's row prefab, with the parts PetItem and Init use.
		GameObject row = Host.Prefab("petRow");
		PetItem item = row.AddComponent<PetItem>();
		// Children made through Host.Prefab stay out of made and are parented to the row or one of
		// its parts.
		GameObject Child(string name, GameObject parent)
		{
			GameObject go = Host.Prefab(name);
			go.transform.parent = parent.transform;
			return go;
		}
		item.buyButton = Child("buy", row);
		Child("CurrencySprite", item.buyButton).AddComponent<UISprite>();
		Child("PriceLabel", item.buyButton).AddComponent<UILabel>();
		item.allButton = Child("all", row);
		item.upgradeButton = Child("upgrade", row);
		item.skillButton = Child("skill", row);
		item.selectT = Child("selected", row);
		item.lockSprite = Child("lock", row);
		item.petAnchor = Child("anchor", row).transform;
		item.petName = Child("name", row).AddComponent<UILabel>();
		item.pet = Child("icon", row).AddComponent<UITexture>();
		item.bg = Child("bg", row).transform;
		item.bg.gameObject.AddComponent<UISprite>();
		PetListWidget list = Window<PetListWidget>("PetListWidget");
		list.itemGroup = string.Empty;
		list.IArr = new KItem[0];
		list.itemPrefab = row;
		list.upSkillPlayerFX = Host.Prefab("upFx");
		list.grid = Make("grid", list.widget).transform;
		list.gameObject.SetActive(true);
		list.widget.SetActive(true);
		Host.Step(0.02f);
		// The step built the list, so the grid's first child is this pet's row.
		PetItem shown = list.grid.GetChild(0).GetComponent<PetItem>();
		Assert.Equal("100", shown.buyButton.transform.Find("PriceLabel").GetComponent<UILabel>().text);
		KGameState.Coin = 300;

		// Unlocking charges level 1's price and chooses the pet.
		UICamera.Click(shown.buyButton);
		// Unlocking charges level 1's 100 coins: 300 → 200.
		Assert.Equal(200, KGameState.Coin);
		Assert.Equal(1, pet.currentItemLevel);
		Assert.False(shown.buyButton.activeSelf);
		Assert.Equal("pet", KPetManager.currentPet);
		// Its row's select button takes the choice back and gives it again.
		UICamera.Click(shown.allButton);
		Assert.Equal(string.Empty, KPetManager.currentPet);
		UICamera.Click(shown.allButton);
		Assert.Equal("pet", KPetManager.currentPet);

		// The details screen levels it up for money once billing pays, then buys the rest of its levels.
		PetDetailsWidget details = Window<PetDetailsWidget>("PetDetailsWidget");
		PetDetailsWidget.currenPet = pet;
		AndroidDevice.billingPays = true;
		// Level 2 is sold for Rmb, so with billing set to pay, the level rises and coins stay at
		// 200.
		details.Upgrade();
		Host.Step(0.02f);
		AndroidDevice.billingPays = false;
		Assert.Equal(2, pet.currentPetLevel);
		Assert.Equal(200, KGameState.Coin);
		// Filling up charges the 80 coins of petLevelFullInfo: 200 → 120, and the pet reaches
		// level 3.
		details.BuyFull();
		Assert.Equal(3, pet.currentPetLevel);
		Assert.Equal(120, KGameState.Coin);
		Assert.Equal("0,0,1,3", KArchive.Load(KFileUtils.archiveUid, true).GetString("pet_pet"));
		Assert.Equal(new[] { "pet 1", "pet 2", "pet 3" }, answers);
		Assert.Empty(Host.errors);
		KPetManager.currentPet = string.Empty;
	}

	[Fact]
	public void ValuePackIsPaidOnceAndLeavesTheNewPlayerGiftForSale()
	{
		// Both gift packs contain the magnet; their ids tell them apart, and buyNewPlayerPackage
		// buys the value pack, as the responses show.
		KItemMagnet magnet = Product<KItemMagnet>("magnet", Currency.Coin, 50);
		KItemGift newPlayer = Product<KItemGift>("giftPack", Currency.Rmb, 6, -1);
		newPlayer.id = "100027";
		newPlayer.giveProducts = new KItemProduct[] { magnet };
		KItemGift valuePack = Product<KItemGift>("giftPack 1", Currency.Rmb, 12, -1);
		valuePack.id = "100028";
		valuePack.giveProducts = new KItemProduct[] { magnet };
		Scene(new KItem[] { newPlayer, valuePack }, new KItem[] { magnet });
		GameObject root = Make("ValuePackagePage");
		// The root is left active, so the page starts on the next step and shows its buy button.
		ValuePackagePageWidget page = root.AddComponent<ValuePackagePageWidget>();
		page.buyButton = Make("buy", root);
		page.originalPrice = Make("price", root);
		page.hintLabel = Make("hint", root).AddComponent<UILabel>();
		Host.Step(0.02f);
		Assert.True(page.buyButton.activeSelf);

		// Unpaid, nothing is granted; paid, the pack grants its contents and is sold no more.
		page.buyNewPlayerPackage();
		Host.Step(0.02f);
		Assert.Equal(0, magnet.currentCount);
		AndroidDevice.billingPays = true;
		try
		{
			page.buyNewPlayerPackage();
			Host.Step(0.02f);
		}
		finally
		{
			AndroidDevice.billingPays = false;
		}
		Assert.Equal(2, magnet.currentCount);
		Assert.False(valuePack.purchasable);
		// Once paid, the value pack is not purchasable, so this call is refused with "Product
		// can't purchasable" and the magnet count stays at 2.
		page.buyNewPlayerPackage();
		Assert.Equal(2, magnet.currentCount);
		// The new-player gift is saved apart, so it is still for sale.
		Assert.True(newPlayer.purchasable);
		Assert.StartsWith("-1,1,", KArchive.Load(KFileUtils.archiveUid, true).GetString(valuePack.propID));
		Assert.Equal(new[] { "giftPack 1 failed Purchase Failed", "giftPack 1 ", "giftPack 1 failed Product can't purchasable" }, answers);
		Assert.Empty(Host.errors);
	}
}
