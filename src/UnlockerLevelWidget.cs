/*
 * Popup for buying a level unlock from the "levelUnlocker" item group. A caller fills it with
 * GetData (product, star counts, level, item index) before Open. Unless the controller's lockFlag
 * is set, Open refreshes the group's products, shows the price with a currency icon and scales the
 * panel in. BuyUnlockLevel buys the stored index. The widget listens to buy responses only while
 * enabled, and a successful buy closes it and opens the prepare screen for the stored level.
 */
using UnityEngine;
// UI to unlock a level with gems
public class UnlockerLevelWidget : NGUIBuyWidget {
	public static UnlockerLevelWidget instance;
	public UISprite priceIcon;
	public UILabel price;
	public UILabel requireStarString;
	public UILabel requireStar;
	public UILabel possessStar;
	private KItemProduct product;
	private KLevel level;
	public string unLockGroup = "levelUnlocker";
	private Vector3 _standardScale;
	private int index;
	public void Awake(){
		instance = this;
		_standardScale = widget.transform.localScale;
	}
	public void Open(){
		itemGroup = unLockGroup;
		if(!NGUIController.instance.lockFlag){
			base.Open();
			Init();
			for(int i =0;i < IArr.Length;i++)
				IPArr[i] = IArr[i] as KItemProduct;
			GetSprite();
			widget.SetActive(true);
			// With time paused the widget simply appears at its full size. The tween ignores
			// timescale so it can still run while the game is slowed.
			widget.transform.localScale = _standardScale;
			if(Time.timeScale >0){
				iTween.ScaleFrom(widget,iTween.Hash(
					"x",0.1f,"y",0.1f,
					"time",0.5f,
					"easetype",iTween.EaseType.easeOutBack,
					"ignoretimescale",true));
			}
		}
	}

	public void GetData(KItemProduct pro,int requiredStars,int possessStars,KLevel l,int i){
		requireStarString.text = "需要" + requiredStars.ToString() + "颗星星";
		possessStar.text = possessStars.ToString();
		requireStar.text = requiredStars.ToString();
		index = i;
		product = pro;
		level = l;
	}

	/// <summary>
	/// With time stopped, the shrink tween is skipped and the widget hides at once; otherwise the
	/// tween calls OnClose when it ends.
	/// </summary>
	public override void Close(){
		if(Time.timeScale >0){
			widget.transform.localScale = _standardScale;
			iTween.ScaleTo(widget,iTween.Hash(
				"x",0.1f,"y",0.1f,
				"time",0.3f,
				"easetype",iTween.EaseType.easeInBack,
				"oncomplete","OnClose","oncompletetarget",this.gameObject,
				"ignoretimescale",true));
		}else
			OnClose();
	}

	public void OnClose(){
		base.Close();
		widget.SetActive(false);
	}
	
	public void BuyUnlockLevel(){
		Buy(index);
	}

	void GetSprite(){
		// With no product stored through GetData, the price and icon keep whatever they showed
		// before.
		if(product == null)
			return;
		// For Rmb products this number is replaced below by the product's rmb cost text.
		price.text = product.currentCost.ToString();
		priceIcon.gameObject.SetActive(true);
		switch(product.currentCurrency){

		case KItemProduct.Currency.Coin:
			priceIcon.spriteName = "coin";
			break;
		case KItemProduct.Currency.Gem:
			priceIcon.spriteName = "gem";
			break;
		case KItemProduct.Currency.Rmb:
			priceIcon.spriteName = "rmb";
			price.text = product.currentRmbCost;
			break;
		}
		priceIcon.MakePixelPerfect();
	}
	

	public override void BuyResponse (KItemProduct ip, bool flag, string info)
	{
		base.BuyResponse (ip, flag, info);
		if(IPArr != null && IPArr.Length > 0){
			foreach(KItemProduct i in IPArr){
				// Any successful response whose item name matches a product in the group closes
				// the widget, not only the product stored by GetData.
				if(i.itemName == ip.itemName && flag){
					OnClose();
					NewPrepareWidget.instance.Open(level);
				}
			}
		}
	}
	
	void Start () {
	
	}

	
	void OnEnable(){
		KItemManager.OnBuyProductResponse += BuyResponse;
	}
	
	void OnDisable(){
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}
}
