/*
 * Runs the life shop popup on NGUIBuyWidget. Open selects lifeItemGroup, and Init fills each slot
 * with icon, display name, pack count and price. The button particle effects are created in Start
 * and paused at once, not after a delay. Close shrinks the popup and then OnClose deactivates it.
 * While enabled, purchase responses reach the base, and a successful buy closes the popup.
 */
using UnityEngine;

public class BuyHealthWidget : NGUIBuyWidget {
	
	public static BuyHealthWidget instance;

	public GameObject[] itemArr;
	public UISprite[] itemSpriteArr;
	public UILabel[] countLabelArr;
	public UILabel[] nameLabelArr;
	public UISprite[] priceIconArr;
	public UILabel[] priceLabelArr;
	public GameObject[] firstBuyADArr;
	
	public GameObject freeLife;
	
	public string lifeItemGroup;
	public string hiddenLevelItemGroup;
	public string timeKeyItemGroup;
	
	public UILabel freeRewardLabel;
	public UILabel freeNumLabel;
	public UISprite freeRewardSprite;	

	int freeRewardType;
	public int freeCoinNum;
	
	void Awake(){
		instance = this;
		
		if(KConfig.Instance.version == KConfig.versionEnum.ios || 
		   KConfig.Instance.version == KConfig.versionEnum.ios91){
			freeLife.SetActive(KConfig.Instance.isShowFreeButton);
		}else if(KConfig.androidChannelSelected == KConfig.ChannelName.channel_Xiaomi){
			freeLife.SetActive(KConfig.Instance.isShowFreeButton);
		}else{
			freeLife.SetActive(false);
		}
		// Asks the platform to check video availability for the free-life button.
		KPlatform.Instance.CheckVideoAvilible();
	}
	
	public Transform[] buyHealthButton;
	public GameObject buyHealthFXPrefab;
	
	Vector3 _standardScale;
	void Start(){
		_standardScale = widget.transform.localScale;
		
		// Creates four effects, one per buy button, and keeps no reference to them, so Close
		// cannot pause them again.
		for(int i = 0 ; i < 4 ; i++){		
			GameObject go = TransformUtils.Instantiate(buyHealthFXPrefab, buyHealthButton[i]) as GameObject;
			ParticleSystem ps = go.GetComponent<ParticleSystem>();
			if(ps){
				ps.Pause();
			}
			// Uses render queue 1909, where the coin and gem shops use 2050.
			NGUIUtils.SetRenderQ(go, 1909);
		}
	}
	
	public void Open(){
		itemGroup = lifeItemGroup;
		// Nothing opens while NGUIController's lockFlag is set.
		if(!NGUIController.instance.lockFlag){
			base.Open();
			Init();
			widget.SetActive(true);
			
			if(Time.timeScale > 0){
				widget.transform.localScale = _standardScale;
				iTween.ScaleFrom(widget, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack,"ignoretimescale", true));
			}
		}
	}
	
	public void FreeHealth(){
		KPlatform.Instance.VideoAD(1);
	}
	
	public void Buy0(){
		Buy(0);
	}
	
	public void Buy1(){
		Buy(1);
	}
	
	public void Buy2(){
		Buy(2);
	}
	
	public void Buy3(){
		Buy(3);
	}
	
	public override void Init(){
		
		base.Init();
		
		// Slots past IPArr's length are hidden, slots with no product are skipped, and locked
		// products leave their slot as it was.
		for(int i = 0 ; i < itemArr.Length; i++){
			if(i < IPArr.Length){
				IPArr[i] = IArr[i] as KItemProduct;
				if(!IPArr[i]){
					continue;
				}
				
				if(IPArr[i].unLocked){
					itemArr[i].SetActive(true);
					itemSpriteArr[i].spriteName = IPArr[i].iconName;
					
					itemSpriteArr[i].MakePixelPerfect();
					
					nameLabelArr[i].text = IPArr[i].displayName;
					
					countLabelArr[i].text = IPArr[i].packCount.ToString();
					
					priceLabelArr[i].text = IPArr[i].currentCost.ToString();
					priceIconArr[i].gameObject.SetActive(true);
					switch(IPArr[i].currentCurrency){
					case KItemProduct.Currency.Coin:
						priceIconArr[i].spriteName = "coin";
						break;
					case KItemProduct.Currency.Gem:
						priceIconArr[i].spriteName = "gem";
						break;
					// Rmb prices show the currentRmbCost string instead of the numeric cost.
					case KItemProduct.Currency.Rmb:
						priceIconArr[i].spriteName = "rmb";
						priceLabelArr[i].text = IPArr[i].currentRmbCost;
						break;
					}
					priceIconArr[i].MakePixelPerfect();
				
				}
				
			}else{
				itemArr[i].SetActive(false);
			}
			
		}	
		
		// Here the last slot is hidden only on the androidDianxin version.
		if(KConfig.Instance.version == KConfig.versionEnum.androidDianxin){
			itemArr[itemArr.Length - 1].SetActive(false);
		}
	}
	
	public override void BuySuccess(int index){
		Close();
	}

	public override void Close(){
		if(Time.timeScale > 0){
			widget.transform.localScale = _standardScale;
			// Shrinks over 0.3 s and then calls OnClose; at zero time scale it closes immediately.
			iTween.ScaleTo(widget, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack,"oncomplete", "OnClose","oncompletetarget",gameObject, "ignoretimescale", true));
		}else{
			OnClose();
		}
	}
	public void OnClose(){
		base.Close();
		widget.SetActive(false);
	}
	
	void OnEnable(){
		KItemManager.OnBuyProductResponse += BuyResponse;
	}
	
	void OnDisable(){
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}
}
