/*
 * Runs the gem shop popup on the same flow as the coin shop: Open, Init, delayed particle
 * creation, animated Close and forwarded purchase responses. While the gem group is active and
 * KItemPack.gemFirst is set, each product shows its pack count doubled, with the original amount
 * and an old-price background. Buy0 to Buy3 map button clicks to product slots, and any successful
 * purchase closes the popup.
 */
using UnityEngine;

public class BuyGemWidget : NGUIBuyWidget {
	
	public static BuyGemWidget instance;

	public GameObject[] itemArr;
	public UISprite[] itemSpriteArr;
	public UILabel[] saleLabelArr;
	public UILabel[] countLabelArr;
	public UILabel[] priceLabelArr;
	public UISprite[] priceIconArr;
	public GameObject[] firstBuyADArr;
	
	public GameObject freeLife;
	
	public string gemItemGroup;
	public string hiddenLevelItemGroup;
	
	public UILabel freeRewardLabel;
	public UISprite freeRewardSprite;
	
	public int freeGemNum;	
	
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
		// Asks the platform to check video availability for the free-gem button.
		KPlatform.Instance.CheckVideoAvilible();
	}
	
	/// <summary>
	/// Restored before each open and close tween so repeated tweens start from the true scale.
	/// </summary>
	Vector3 _standardScale;
	void Start(){
		_standardScale = widget.transform.localScale;
	}

	public Transform[] buyGemButton;
	public GameObject buyGemFXPrefab;
	public UISprite[] oldPriceBgs;

	private GameObject[] buyFX = new GameObject[4];
	private ParticleSystem[] buyParticle = new ParticleSystem[4];

	/// <summary>
	/// Created once on the first qualifying Update; later openings reuse the same effects.
	/// </summary>
	void createParticle(){
		_isCreate = true;
		for(int i = 0 ; i < 4 ; i++){		
			buyFX[i] = TransformUtils.Instantiate(buyGemFXPrefab, buyGemButton[i]) as GameObject;
			buyParticle[i] = buyFX[i].GetComponent<ParticleSystem>();
			NGUIUtils.SetRenderQ(buyFX[i], 2050);
		}
	}
		
	private float _startTime;
	private bool _isCreate, _isSetTime;
	void Update(){
		if(Time.time - _startTime > 1f && !_isCreate && _isSetTime){
			
			createParticle();
		}
	}
	
	/// <summary>
	/// Records the open time for Update's one-second particle delay, even when lockFlag prevents
	/// opening.
	/// </summary>
	public void Open(){
		_startTime = Time.time;
		_isSetTime = true;
		itemGroup = gemItemGroup;
		if(!NGUIController.instance.lockFlag){
			base.Open();
			Init();
			widget.SetActive(true);
			
			if(Time.timeScale > 0){
				widget.transform.localScale = _standardScale;
				iTween.ScaleFrom(widget, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true));
			}
		}
	}
	
	public void FreeGem(){
		KPlatform.Instance.VideoAD(3);
	}

	public void Buy0(){
		print("Buy0");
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
		
		// Doubling applies only when the current group is the gem group and gemFirst is true.
		bool hasBuyFirst = itemGroup == gemItemGroup? KItemPack.gemFirst:false;

		// Every first-buy ad object is hidden on each Init, and none is turned back on here.
		foreach(GameObject go in firstBuyADArr){
			go.SetActive(false);
		}
		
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
					
					// The original-amount label and old-price background appear only in the
					// first-buy case.
					saleLabelArr[i].gameObject.SetActive(hasBuyFirst);
					oldPriceBgs[i].gameObject.SetActive(hasBuyFirst);
					saleLabelArr[i].text = "原数量 " + IPArr[i].packCount.ToString();
					if(hasBuyFirst){
						// Example: packCount 60 displays 120 here, while the sale label shows the
						// original 60.
						countLabelArr[i].text = "首冲双倍 " + (IPArr[i].packCount * 2f).ToString();
					}else{
						countLabelArr[i].text = "钻石数量 " + IPArr[i].packCount.ToString();
					}
					
					priceLabelArr[i].text = IPArr[i].currentCost.ToString();
					priceIconArr[i].gameObject.SetActive(true);
					switch(IPArr[i].currentCurrency){
					case KItemProduct.Currency.Coin:
						priceIconArr[i].spriteName = "coin";
						break;
					case KItemProduct.Currency.Gem:
						priceIconArr[i].spriteName = "gem";
						break;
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
			
		// The last slot stays visible only on the ios, ios91 and wp8 versions.
		if(KConfig.Instance.version != KConfig.versionEnum.ios && KConfig.Instance.version != KConfig.versionEnum.ios91
			&& KConfig.Instance.version != KConfig.versionEnum.wp8){

			itemArr[itemArr.Length - 1].SetActive(false);
		}
	}
	
	public override void BuySuccess(int index){
		Close();
	}
	public override void Close(){
		if(Time.timeScale > 0){
			widget.transform.localScale = _standardScale;
			// Shrinks over 0.3 s and then OnClose deactivates the widget; at zero time scale it
			// closes immediately.
			iTween.ScaleTo(widget, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack,"oncomplete", "OnClose","oncompletetarget",gameObject, "ignoretimescale", true));
		}else{
			OnClose();
		}
		
		// Existing particles are paused on close; they are not destroyed.
		for(int i = 0 ; i < 4 ; i++){		
			if(buyParticle[i]){
				buyParticle[i].Pause(true);
			}
		}
		_isSetTime = false;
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
	
	public override void BuyResponse(KItemProduct ip, bool flag, string info){
		 	base.BuyResponse(ip, flag, info);
	}
}
