/*
 * Shows a purchase panel for one of five item groups (coins, gems, life, hidden-level keys, time
 * keys), filling the item slots from the base class's product arrays and offering a video-ad free
 * reward. Each entry point sets itemGroup and the free-reward type before calling Open. Open runs
 * Init, so the group must be chosen first. Open and Close animate the panel's scale with iTween,
 * and Close falls back to closing at once when Time.timeScale is zero. Purchase results arrive
 * through KItemManager.OnBuyProductResponse, which is subscribed only while the component is
 * enabled.
 */
using UnityEngine;

public class EconomyWidget : NGUIBuyWidget {
	public static EconomyWidget instance;
	
	public GameObject[] itemArr;
	public UISprite[] itemSpriteArr;
	public UILabel[] countLabelArr;
	public UILabel[] nameLabelArr;
	public UISprite[] priceIconArr;
	public UILabel[] priceLabelArr;
	public GameObject[] firstBuyADArr;
		
	public UILabel titleLabel;
	public GameObject freeLife;
	
	public string coinItemGroup;
	public string gemItemGroup;
	public string lifeItemGroup;
	public string hiddenLevelItemGroup;
	public string timeKeyItemGroup;
	
	//不同item组的免费获取部件
	public UILabel freeRewardLabel;
	public UILabel freeNumLabel;
	public UISprite freeRewardSprite;
	/// <summary>
	/// Video-ad reward code passed on by FreeReward: 1 is life, 2 is coin and 3 is gem, as set by
	/// InitFreeRewardParameters.
	/// </summary>
	private int freeRewardType;
	
	public int freeCoinNum;
	public int freeGemNum;
	public int freeLifeNum;
	
	/// <summary>
	/// Scale captured in Start; Open and Close reset the panel to it before tweening.
	/// </summary>
	private Vector3 _standardScale;
	
	public override void Open()
	{
		Open(string.Empty);
		
	}
	
	public void Open(string title)
	{
		// When the controller's lock flag is set nothing opens, even though callers have already
		// changed itemGroup and the free-reward labels.
		if(NGUIController.instance.lockFlag==false)
		{
			base.Open();
			Init();
			widget.SetActive(true);
			
			titleLabel.text = title;
			
			if(Time.timeScale>0)
			{
				// ScaleFrom animates from 0.1 back to the current scale, so the scale is reset
				// first; otherwise a panel left at 0.1 by an earlier close tween would only grow
				// to 0.1.
				widget.transform.localScale = _standardScale;
				iTween.ScaleFrom(widget,iTween.Hash("x",0.1f,"y",0.1f,"time",0.5f,"easetype",iTween.EaseType.easeOutBack,"ignoretimescale",true));
			}
		}
		
	}
	
	public override void Close()
	{

		if(Time.timeScale>0)
		{
			widget.transform.localScale = _standardScale;
			// iTween calls OnClose by name on this object when the shrink finishes, so that method
			// must keep its name.
			iTween.ScaleTo(widget,iTween.Hash("x",0.1f,"y",0.1f,"time",0.3f,"easetype",iTween.EaseType.easeInBack,
				"oncomplete","OnClose","oncompletetarget",gameObject,"ignoretimescale",true));
		}
		else
		{
			// With a zero time scale the widget closes at once, without the shrink tween.
			OnClose();	
		}
		
		
		
	}
	
	public void OnClose()
	{
		base.Close();
		widget.SetActive(false);	
	}
	
	public	void BuyCoin()
	{
		BuyCoin(string.Empty);
	}
	
	public void BuyCoin(string title)
	{
		itemGroup = coinItemGroup;
		InitFreeRewardParameters(2);	//金币类别
		Open(title);
	}
	
	public void BuyGem()
	{
		BuyGem(string.Empty);
	}
	
	public void BuyGem(string title)
	{
		itemGroup = gemItemGroup;
		InitFreeRewardParameters(3);	//宝石类别
		Open(title);		
	}
	
	public void BuyLife()
	{
		BuyLife(string.Empty);
	}
	
	public void BuyLife(string title)
	{
		itemGroup = lifeItemGroup;
		InitFreeRewardParameters(1);	//体力类别
		Open(title);		
	}
	
	public void CoinEmpty()
	{
		BuyCoin("金币不足");
	}

	public void GemEmpty()
	{
		BuyGem("宝石不足");
	}
	
	public void LifeEmpty()
	{
		BuyLife("体力不足");
	}
	
	public void BuyHiddenLevelKey()
	{
		itemGroup = hiddenLevelItemGroup;
		// Hidden-level and time-key panels reuse the gem free reward (type 3) and open with an
		// empty title.
		InitFreeRewardParameters(3);		
		Open();
	}
	
	public void BuyTimeKey()
	{
		itemGroup = timeKeyItemGroup;
		InitFreeRewardParameters(3);
		Open();
	}
	
	public override void Init()
	{		
		base.Init();
		
		// First-purchase banners show only on the gem panel, and only while KItemPack.gemFirst is
		// set.
		bool isFirstBuyGem = (itemGroup==gemItemGroup && KItemPack.gemFirst);
		
		foreach(GameObject obj in firstBuyADArr)
		{
			obj.SetActive(isFirstBuyGem);
		}
		

		
		for(int i=0;i<itemArr.Length;i++)
		{
			// Slots past the number of products are hidden; for example, with four slots and three
			// products the fourth slot is turned off.
			if(i<IPArr.Length)
			{
	            IPArr[i] = IArr[i] as KItemProduct;
				if(IPArr[i])
				{
					if(IPArr[i].unLocked)
					{
						itemArr[i].SetActive(true);
						
						itemSpriteArr[i].spriteName = IPArr[i].iconName;
						itemSpriteArr[i].MakePixelPerfect();
						nameLabelArr[i].text = IPArr[i].displayName;
						countLabelArr[i].text = "+"+IPArr[i].packCount.ToString();
						priceLabelArr[i].text = IPArr[i].currentCost.ToString();
						priceIconArr[i].gameObject.SetActive(true);
						
						// Coin and gem prices show currentCost with a matching icon; an Rmb price
						// hides the icon and shows the currentRmbCost text instead.
						switch(IPArr[i].currentCurrency)
						{
						case KItemProduct.Currency.Coin: 
							priceIconArr[i].spriteName = "coin";
							break;
						case KItemProduct.Currency.Gem:  
							priceIconArr[i].spriteName = "gem";
							break;
						case KItemProduct.Currency.Rmb:  	//人民币货币形式
							priceIconArr[i].gameObject.SetActive(false);
							priceLabelArr[i].text = IPArr[i].currentRmbCost;
							break;
						}
						priceIconArr[i].MakePixelPerfect();
					}
				}	
			}
			else
			{
				itemArr[i].SetActive(false);
			}
		
		}
		
	}
	
	/// <summary>
	/// Hides the base Buy0 and routes to Buy with slot index 0; Buy1 to Buy3 do the same for
	/// indices 1 to 3.
	/// </summary>
	public new void Buy0()
	{
        Debug.Log("Buy0");
		Buy(0);
	}
	
	public new void Buy1()
	{
		Buy(1);
	}
	
	public new void Buy2()
	{
		Buy(2);
	}
	
	public new void Buy3()
	{
		Buy(3);	
	}
	
	public void FreeReward()
	{
        KPlatform.Instance.VideoAD(freeRewardType);
    }
	
	public void FreeGem()
	{
        KPlatform.Instance.VideoAD(3);
	}
	
	public void FreeCoin()
	{
        KPlatform.Instance.VideoAD(2);
	}
	
	
	public void FreeLife()
	{
        KPlatform.Instance.VideoAD(1);
	}
	
	

	void Awake()
	{
		instance = this;
		
		// The free-life button appears only on ios or ios91 builds that have isShowFreeButton set;
		// every other case hides it.
		if(KConfig.Instance.version == KConfig.versionEnum.ios || KConfig.Instance.version == KConfig.versionEnum.ios91)
		{
			freeLife.SetActive(true);
			
			if(KConfig.Instance.isShowFreeButton)
			{
				freeLife.SetActive(true);
			}
			else
			{
				freeLife.SetActive(false);
			}
		}
		else
		{
			freeLife.SetActive(false);
		}
		
		KPlatform.Instance.CheckVideoAvilible();
	}

	void Start()
	{
		_standardScale = widget.transform.localScale;
	}
	
	void InitFreeRewardParameters(int type)
	{
		freeNumLabel.text = string.Empty;
		
		switch(type)
		{
		case 1:
			freeRewardLabel.text = "免费体力";
			freeRewardSprite.spriteName = "health";
			freeRewardSprite.MakePixelPerfect();
			
			freeRewardType = 1;
			break;
		case 2:
			freeRewardLabel.text = "免费金币";
			freeRewardSprite.spriteName = "coin";
			freeRewardSprite.MakePixelPerfect();			
			
			freeRewardType = 2;
			break;
		case 3:
			freeRewardLabel.text = "免费宝石";
			freeRewardSprite.spriteName = "gem";
			freeRewardSprite.MakePixelPerfect();
			
			freeRewardType = 3;
			break;
		default:
			break;				
		}
		
		

	}
	
	void OnEnable()
	{
		// Subscribed on enable and removed on disable, so the static event holds no handler for a
		// disabled widget and never holds it twice.
		KItemManager.OnBuyProductResponse += BuyResponse;
	}
	
	void OnDisable()
	{
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}
	
}
