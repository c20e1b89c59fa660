/*
 * Runs the coin shop popup on top of NGUIBuyWidget. Open selects coinItemGroup and lets the base
 * prepare products, then Init fills each slot with icon, pack count, price and currency icon.
 * About a second after opening, Update creates particle effects on the four buy buttons, once
 * only. Close shrinks the widget and then OnClose deactivates it and pauses the particles. While
 * enabled, purchase responses from KItemManager are passed to the base, and any successful buy
 * closes the popup.
 */
using UnityEngine;

public class BuyCoinWidget : NGUIBuyWidget {
	
	public static BuyCoinWidget instance;

	public GameObject[] itemArr;
	public UISprite[] itemSpriteArr;
	public UILabel[] countLabelArr;
	public UILabel[] nameLabelArr;
	public UISprite[] priceIconArr;
	public UILabel[] priceLabelArr;
	public GameObject[] firstBuyADArr;
	public GameObject freeLife;
	
	public string coinItemGroup;
	public string hiddenLevelItemGroup;
	public string timeKeyItemGroup;
	
	public UILabel freeRewardLabel;
	public UILabel freeNumLabel;
	public UISprite freeRewardSprite;

	int freeRewardType;
	public int freeCoinNum;
	
	void Awake(){
		instance = this;
		// The free-video button shows only on the iOS versions or the selected Android channel,
		// and then only when KConfig allows it.
		if(KConfig.Instance.version == KConfig.versionEnum.ios || 
		   KConfig.Instance.version == KConfig.versionEnum.ios91){
			freeLife.SetActive(KConfig.Instance.isShowFreeButton);
		}else if(KConfig.androidChannelSelected == KConfig.ChannelName.channel_Xiaomi){
			freeLife.SetActive(KConfig.Instance.isShowFreeButton);
		}else{
			freeLife.SetActive(false);
		}
		KPlatform.Instance.CheckVideoAvilible();
	}

	Vector3 _standardScale;
	void Start(){
		// Captured in Start so that Open and Close can restore the original scale before tweening.
		_standardScale = widget.transform.localScale;
	}
	
	public Transform[] buyButton;
	public GameObject buyFXPrefab;
	
	/// <summary>
	/// Sized for four buy buttons, so buyButton needs at least four entries.
	/// </summary>
	private ParticleSystem[] buyParticle = new ParticleSystem[4];
	private GameObject[] buyFX = new GameObject[4];
	private int countNum;

	/// <summary>
	/// _isCreate is never cleared, so the effects are made at most once for the life of this
	/// widget.
	/// </summary>
	public void createParticle(){
		_isCreate = true;
		for(int i = 0 ; i < 4 ; i++){		
			buyFX[i] = TransformUtils.Instantiate(buyFXPrefab, buyButton[i]) as GameObject;
			buyParticle[i] = buyFX[i].GetComponent<ParticleSystem>();
			NGUIUtils.SetRenderQ(buyFX[i], 2050);
		}
	}
	
	private float _startTime;
	private bool _isCreate, _isSetTime;
	public void Open(){
		_startTime = Time.time;
		_isSetTime = true;
		itemGroup = coinItemGroup;
		// Under NGUIController's lockFlag nothing opens, but the timer flags are already set, so
		// the particles can still be created.
		if(!NGUIController.instance.lockFlag){
			base.Open();
			Init();
			widget.SetActive(true);
			
			// When time is paused, the pop-in tween is skipped and the widget appears at full
			// scale; otherwise the tween runs on real time.
			if(Time.timeScale > 0){
				widget.transform.localScale = _standardScale;
				iTween.ScaleFrom(widget, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack,"ignoretimescale", true));
			}
		}
	}
	
	public void FreeCoin(){
		KPlatform.Instance.VideoAD(2);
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
		// products leave their slot untouched.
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
					
					countLabelArr[i].text = IPArr[i].packCount.ToString() + "\n金币";
					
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
	    
		// The last slot stays visible only on the ios, ios91 and wp8 versions.
		if(KConfig.Instance.version != KConfig.versionEnum.ios && KConfig.Instance.version != KConfig.versionEnum.ios91
			&& KConfig.Instance.version != KConfig.versionEnum.wp8){

			itemArr[itemArr.Length - 1].SetActive(false);
		}
	}
	
	void Update(){
		// Fires on the first frame more than one second after Open, while the popup is still
		// marked as open.
		if(Time.time - _startTime > 1f && !_isCreate && _isSetTime){
			createParticle();
		}
	}

	public override void Close(){
		if(Time.timeScale > 0){
			widget.transform.localScale = _standardScale;
			// Shrinks over 0.3 s and then calls OnClose; at zero time scale OnClose runs
			// immediately.
			iTween.ScaleTo(widget, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack,"oncomplete", "OnClose","oncompletetarget",gameObject, "ignoretimescale", true));
		}else{
			OnClose();
		}
		
		for(int i = 0 ; i < 4 ; i++){		
			if(buyParticle[i]){
				buyParticle[i].Pause(true);
			}
		}
		_isSetTime = false;
	}
	
	public override void BuySuccess(int index){
		Close();
	}
	public void OnClose(){
		// The base close runs only after the shrink animation finishes.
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
