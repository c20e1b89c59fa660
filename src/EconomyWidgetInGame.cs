/*
 * In-game shop popup. Each Buy* entry point picks an item group name and calls Show, which fills
 * the item slots from that group through Init, shields the rest of the UI and activates the
 * widget. Buy0 to Buy2 pass the product cached for that slot to KItemManager. The result comes
 * back through OnBuyProductResponse, which this component listens to only while enabled: a
 * successful purchase refreshes the slots, and the popup closes in either case.
 */
using UnityEngine;

public class EconomyWidgetInGame : MonoBehaviour 
{
	public static EconomyWidgetInGame instance;
	public GameObject widget;
	public GameObject[] itemArr;
	public UISprite[] itemSpriteArr;
	public UILabel[] nameLabelArr;
	public UISprite[] priceIconArr;
	public UILabel[] priceLabelArr;

	public string coinItemGroup;
	public string gemItemGroup;
	public string lifeItemGroup;
	public string hiddenLevelItemGroup;
	private string itemGroup;
	private KItemProduct[] ipArr;
	
	public void Show()
	{
		Init();
		KUiManager.Instance.Shield(true);
		widget.SetActive(true);
	}
	
	public void Hide()
	{
		KUiManager.Instance.Shield(false);
		widget.SetActive(false);
	}
	
	public void BuyCoin()
	{
		itemGroup = coinItemGroup;
		Show();
	}
	
	public void BuyGem()
	{
		itemGroup = gemItemGroup;
		Show();
	}
	
	public void BuyLife()
	{
		itemGroup = lifeItemGroup;
		Show();
	}
	
	public void BuyHiddenLevelKey()
	{
		itemGroup = hiddenLevelItemGroup;
		Show();
	}
	
	//init UI when enable
	private void Init()
	{
		//setup buy items
		KItem[] itemList = KItemManager.Instance.GetItemGroup(itemGroup).items;
		// The cache is sized to the group, not to the slot count, so a group with fewer items than
		// slots leaves later Buy indices out of range.
		ipArr = new KItemProduct[itemList.Length];
		
		for(int i = 0; i < itemArr.Length; i++)
		{
			// Slots past the group's item count are hidden; with 3 slots and 2 items, slot 2 is
			// deactivated.
			if(i < ipArr.Length)
			{
				// The as cast yields null for items that are not KItemProduct, so those slots are
				// skipped by the check below.
				ipArr[i] = itemList[i] as KItemProduct;
				if(ipArr[i])
				{
					if(ipArr[i].unLocked)
					{
						itemArr[i].SetActive(true);
						itemSpriteArr[i].spriteName = ipArr[i].iconName;
						itemSpriteArr[i].MakePixelPerfect();
						nameLabelArr[i].text = ipArr[i].displayName;

						//price
						priceLabelArr[i].text = ipArr[i].currentCost.ToString();
						priceIconArr[i].gameObject.SetActive(true);
						switch(ipArr[i].currentCurrency)
						{
						case KItemProduct.Currency.Coin:
							priceIconArr[i].spriteName = "coin";
							break;
						case KItemProduct.Currency.Gem:
							priceIconArr[i].spriteName = "gem";
							break;
						case KItemProduct.Currency.Rmb:
							priceIconArr[i].spriteName = "rmb";
							break;
						}
					}
				}
			}
			else
			{
				itemArr[i].SetActive(false);
			}
		}
	}
	
	//buy first
	public void Buy0()
	{
		// Relies on Init having filled ipArr through Show before the button is pressed.
		KItemManager.Instance.BuyProduct(ipArr[0]);
	}
	
	//buy second
	public void Buy1()
	{
		KItemManager.Instance.BuyProduct(ipArr[1]);
	}
	
	public void Buy2()
	{
		KItemManager.Instance.BuyProduct(ipArr[2]);
	}
	
	private void BuyResponse(KItemProduct ip, bool flag, string info)
	{
		// Matches the response to a listed product by itemName, so purchases made from elsewhere
		// are ignored.
		if(ipArr != null && ipArr.Length > 0)
		{
			foreach(KItemProduct item in ipArr)
			{
				if(item != null && item.itemName == ip.itemName)
				{
					if(flag)
					{
						Init();
						
						//check word
						if(ip.itemName == "continueKey")
						{
							HiddenLevel.instance.OnGo2HiddenLevel();
						}
					}
					// Runs on failure as well as success, so the popup always closes once its
					// product gets a response.
					Hide();
				}
			}
		}
	}
	
	private void Awake()
	{
		instance = this;
	}
	
	private void OnEnable()
	{
		// Paired with the removal in OnDisable, so the handler is never left attached after the
		// component is disabled.
		KItemManager.OnBuyProductResponse += BuyResponse;
	}
	
	private void OnDisable()
	{
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}
}
