/*
 * Shows four purchasable props for a full-stamina achievement and hands out a one-time reward once
 * all four are owned. Start sets the static instance, then Init fills price labels from the
 * products, then reFreshPropsState marks owned slots and counts them into gotNum. Buy0–Buy3 pass a
 * slot index to the base Buy, and purchase responses arrive through
 * KItemManager.OnBuyProductResponse while the widget is enabled, which triggers another refresh.
 * getReward buys the first product of the "hiddenItem" group as the reward and sets
 * KConfig.Instance.hasGetFullLife.
 */
using UnityEngine;

//满体力界面
public class InfiniteHealth : NGUIBuyWidget 
{
	public static InfiniteHealth instance;
	public UISprite[] priceIconArr;
	public UILabel[] priceArr;
	public UILabel num;
	public UISprite[] gotBg;
	public UISprite[] gotLight;
	public UISprite[] buyButtomBg;
	public UILabel[] gotLabel;

	/// <summary>
	/// Product names read by index 0–3 in reFreshPropsState, parallel to gotBg, gotLight,
	/// buyButtomBg, gotLabel, priceIconArr and priceArr; each of these needs at least four entries.
	/// </summary>
	public string[] props; 
	/// <summary>
	/// Popup text used by getReward: notGotInfo when fewer than four props are owned, GotInfo when
	/// the reward was already taken.
	/// </summary>
	public string notGotInfo;
	public string GotInfo;
	
	//满体力成就奖励精灵
	public UISprite gotPrizeButton;
	public UILabel gotPrizeLabel;
	public string gotPrizeInfo;
	
	//获得满体力道具数量
	private int gotNum;
	
	//满体力成就奖励
	private bool gotReward;

	private int addFrameNum;
	
	void Start()
	{
		instance = this;
		Init();
		// Runs after Init because Init turns price icons on for purchasable slots, and this pass
		// then hides them again for slots already owned.
		reFreshPropsState ();
	}
	
	public void Init()
	{
		// IArr, IPArr and itemGroup are not declared here. A named group replaces IArr with that
		// group's items; otherwise IArr keeps whatever the component already holds.
		if (itemGroup != string.Empty)
		{
			IArr = KItemManager.Instance.GetItemGroup(itemGroup).items;
			IPArr = new KItemProduct[IArr.Length];
		}
		else
		{
			IPArr = new KItemProduct[IArr.Length];
			for (int i = 0; i < IArr.Length; i++)
			{
				IPArr[i] = IArr[i] as KItemProduct;
			}
		}
		
		// Entries that are not a KItemProduct cast to null and are skipped. Locked or
		// unpurchasable products leave their labels untouched.
		for (int i = 0; i < IArr.Length; i++)
		{
			IPArr[i] = IArr[i] as KItemProduct;
			
			if (!IPArr[i]) {
				continue;
			}
			
			if (IPArr[i].unLocked)
			{
				if (IPArr[i].purchasable)
				{
					priceArr[i].text = IPArr[i].currentCost.ToString();
					priceIconArr[i].gameObject.SetActive(true);
					
					// coin, rmb, gem
					switch (IPArr[i].currentCurrency)
					{
					case KItemProduct.Currency.Coin:
						priceIconArr[i].spriteName = "coin";
						break;
					case KItemProduct.Currency.Gem:
						priceIconArr[i].spriteName = "gem";
						break;
					case KItemProduct.Currency.Rmb:
						priceIconArr[i].spriteName = "rmb";
						// Rmb prices show the currentRmbCost string instead of the numeric cost,
						// and the icon stays visible.
						priceArr[i].text = IPArr[i].currentRmbCost;
						break;
					}
					priceIconArr[i].MakePixelPerfect();
				}
				else
				{

				}
			}
			else
			{

			}
		}
	}

	public void reFreshPropsState()
	{
		// Recounted from zero on each call, so after the loop gotNum is the number of purchased
		// props among props[0..3].
		gotNum = 0;
		// Only purchased slots are changed; unpurchased slots are never reset to the unowned look
		// here.
		for (int i=0; i<4; i++) {
			if(KItemManager.Instance.GetProduct(props[i]).purchased)
			{
				gotBg[i].spriteName = "gotbg";
				gotLight[i].gameObject.SetActive(true);
				priceIconArr[i].gameObject.SetActive(false);
				priceArr[i].gameObject.SetActive(false);
				buyButtomBg[i].spriteName = "hdHorizontalLableOrange";
				gotLabel[i].gameObject.SetActive(true);
				gotNum++;
				// Example: with all four owned gotNum reaches 4 on the last slot, but the button
				// still changes only once the hiddenItem reward product is purchased, which
				// getReward does.
				if(gotNum >= 4 && ((KItemProduct)KItemManager.Instance.GetItemGroup("hiddenItem").items[0]).purchased)
				{

					gotPrizeButton.spriteName = "UnlockerstarButton";
					gotPrizeLabel.text = gotPrizeInfo;
					((MapUIController)NGUIController.instance).refreshInfiniteLT();
				}
			}
			num.text = gotNum.ToString();

		}
	}

	public void getReward(){
		if(!gotReward)
		{
			// gotNum comes from the last reFreshPropsState call. gotReward is a plain field that
			// starts false on each new instance.
			if(gotNum>=4)
			{
				((KItemProduct)KItemManager.Instance.GetItemGroup("hiddenItem").items[0]).Buy();
				gotReward = true;
				// 满体力成就奖励一次
				KConfig.Instance.hasGetFullLife = true;
				if(ActivityWidget.instance)
				{
					ActivityWidget.instance.RefreshButtons(transform.GetComponent<ActivityBase>().id);
				}
			}else
			{
				InfoWidget.instance.Open(notGotInfo);
			}
		}
		else
		{
			InfoWidget.instance.Open(GotInfo);
		}
		// Refreshes after every branch so the reward button and count reflect the new state.
		reFreshPropsState();
	}
	
	public void Buy0()
	{
		// Each BuyN skips already purchased products by name, and the index passed to Buy must
		// match that product's position in IPArr.
		if(!KItemManager.Instance.GetProduct("basketSuper").purchased)
		{
			Buy(0);
			KPlatform.Instance.countJinLingGuan(3);
		}
	}
	public void Buy1()
	{
		if(!KItemManager.Instance.GetProduct("clockSuper").purchased)
		{
			Buy(1);
		}
	}
	public void Buy2()
	{
		if(!KItemManager.Instance.GetProduct("luckyCatSuper").purchased)
		{
			Buy(2);
		}
	}
	public void Buy3()
	{
		if(!KItemManager.Instance.GetProduct("magnetSuper").purchased)
		{
			Buy(3);
		}
	}
	
	//刷新状态
	public virtual void infiniteBuyResponse(KItemProduct ip, bool flag, string info) 
	{
		// Refreshes for any response whose item name matches one in IPArr, whether or not the
		// purchase succeeded.
		if (IPArr != null && IPArr.Length > 0)
		{
			foreach (KItemProduct ipIndex in IPArr)
			{
				if (ipIndex.itemName == ip.itemName)
				{
					reFreshPropsState();
				}
			}
		}
	}
	
	void OnEnable()
	{
		// Subscribed only while enabled, so a disabled widget gets no purchase callbacks.
		KItemManager.OnBuyProductResponse += infiniteBuyResponse;
	}
	
	void OnDisable()
	{
		KItemManager.OnBuyProductResponse -= infiniteBuyResponse;
	}

	public void Awake(){
	}
	
}
