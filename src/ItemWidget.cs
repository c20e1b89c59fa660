/*
 * Shop panel for up to four items. Open runs Init and then scales the widget in. Init shows each
 * unlocked product's icon and name, then either a price with a buy button or the already-owned
 * look. Buy0–Buy3 and Help0–Help3 map buttons to slots 0–3. BuyResponse re-runs Init after a
 * successful purchase of a listed item, and Awake shows the restore button only on the iOS
 * version.
 */
using UnityEngine;

//商店界面道具部分
public class ItemWidget : NGUIBuyWidget
{		
	public static ItemWidget instance;
	
	public UISprite[] priceIconArr;
	public UILabel[] priceArr;
	
	public GameObject restoreBtn;
	
	public GameObject[] itemArr;	
	public UISprite[] itemBgArr;
	public Vector3 itemP1, itemP2;
	public UISprite[] itemSpriteArr;
	public GameObject[] nameBgArr;
	public UILabel[] nameArr;
	public GameObject[] buyBtnArr;
	
	private Vector3 _standardScale;
	
	public override void Open()
	{
		base.Open();
		Init();
		widget.SetActive(true);
		// Close leaves the scale at zero. The scale is reset to the stored value first, so
		// ScaleFrom animates from 0 up to the normal size.
		widget.transform.localScale = _standardScale;
		iTween.ScaleFrom(widget, iTween.Hash( "x", 0f, "y", 0f, 
					"time", 0.5f, 
					"easetype", iTween.EaseType.easeOutBack));
	}
	
	public override void Close()
	{
		base.Close();
		widget.transform.localScale = _standardScale;
		// Shrinks to zero, and the oncomplete callback then calls OnClose on this object to
		// deactivate it.
		iTween.ScaleTo(widget, iTween.Hash( "x", 0f, "y", 0f, 
					"time", 0.3f, 
					"easetype", iTween.EaseType.easeInBack,
					"oncomplete", "OnClose", 
					"oncompletetarget", gameObject));
	}
	
	public void OnClose()
	{
		widget.SetActive(false);
	}
	
	public override void Init()
	{
		base.Init();
		
		// Indexes IPArr and each slot array by the position in IArr, so every slot array needs at
		// least IArr.Length entries.
		for (int i = 0; i < IArr.Length; i++)
		{
			IPArr[i] = IArr[i] as KItemProduct;
			
			if (!IPArr[i]) {
				continue;
			}
			
			if (IPArr[i].unLocked)
			{
				itemArr[i].SetActive(true);
				itemSpriteArr[i].spriteName = IPArr[i].iconName;
				itemSpriteArr[i].MakePixelPerfect();
				nameArr[i].text = IPArr[i].displayName;
				// A purchasable item gets the buy background, icon position itemP1 and a visible
				// buy button. Otherwise it gets the owned background, position itemP2 and no buy
				// button, and its price label is left unchanged.
				if (IPArr[i].purchasable)
				{
					priceArr[i].text = IPArr[i].currentCost.ToString();
					itemBgArr[i].spriteName = "buyItemBg";
					itemSpriteArr[i].transform.localPosition = itemP1;
					buyBtnArr[i].SetActive(true);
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
						// For Rmb the currency icon is hidden and the label shows the
						// currentRmbCost text instead of the numeric cost.
						priceIconArr[i].gameObject.SetActive(false);
						priceArr[i].text = IPArr[i].currentRmbCost;
						break;
					}
					priceIconArr[i].MakePixelPerfect();
				}
				else
				{
					itemBgArr[i].spriteName = "buyItemBg1";
					itemSpriteArr[i].transform.localPosition = itemP2;
					buyBtnArr[i].SetActive(false);
				}
				itemBgArr[i].MakePixelPerfect();
			}
			else
			{
				// Locked products hide their whole slot.
				itemArr[i].SetActive(false);
			}
		}
	}
	
	public void Buy0()
	{
		Buy(0);
	}
	public void Buy1()
	{
		Buy(1);
	}
	public void Buy2()
	{
		Buy(2);
	}
	public void Buy3()
	{
		Buy(3);
	}
	
	public void Help0()
	{
		// Reads IPArr, so Init must have run at least once before any help button is used.
		InfoWidget.instance.Open(IPArr[0].description);
	}
	public void Help1()
	{
		InfoWidget.instance.Open(IPArr[1].description);
	}
	public void Help2()
	{
		InfoWidget.instance.Open(IPArr[2].description);
	}
	public void Help3()
	{
		InfoWidget.instance.Open(IPArr[3].description);
	}
	
	public void Restore()
	{
		KPlatform.Instance.RestorePurchase();
	}
	
	public override void BuyResponse(KItemProduct ip, bool flag, string info) 
	{
		if (IPArr != null && IPArr.Length > 0)
		{
			foreach (KItemProduct ipIndex in IPArr)
			{
				// Rebuilds only when the response reports success for an item shown in this panel.
				if (ipIndex.itemName == ip.itemName && flag) {
					Init();
				}
			}
		}
	}

	public void Awake()
	{
		instance = this;
		_standardScale = widget.transform.localScale;
		
		// The restore-purchase button is shown only when the configured version is ios.
		if (KConfig.Instance.version == KConfig.versionEnum.ios) {
			restoreBtn.SetActive (true);
		}
		else
		{
			restoreBtn.SetActive (false);
		}
	}
	
	void OnEnable()
	{
		KItemManager.OnBuyProductResponse += BuyResponse;
	}
	
	void OnDisable()
	{
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}
}
