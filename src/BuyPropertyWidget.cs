/*
 * Shop panel for up to four property products, each with its own buy button, price label and
 * currency icon. Init casts each IArr entry to KItemProduct in IPArr and sets the price and button
 * for each unlocked, purchasable product. BuyResponse runs Init again when a successful purchase
 * matches a listed product, so prices refresh in place. Open and Close scale the panel in and out,
 * and InfintiteHealthActivity hands over to ActivityWidget. The restore button is shown only on
 * the ios version, and the life button only in the two level-map scenes.
 */
using UnityEngine;

public class BuyPropertyWidget : NGUIBuyWidget {
	public static BuyPropertyWidget instance;
	public GameObject restoreBtn;
	private Vector3 _standardScale;
	
	public GameObject getlifeButton;
	public GameObject[] buyBtnArr;
	public UISprite[] priceIconArr;
	public UILabel[] priceArr;
	
	public Transform[] buyPropertyButton;
	public GameObject buyPropertyFXPrefab;
	
	void Start(){
		// Visible only in scenes named "levelMap 1" or "levelMap 2".
		if(Application.loadedLevelName.Equals("levelMap 1") || Application.loadedLevelName.Equals("levelMap 2")){
			getlifeButton.SetActive(true);
		}else{
			getlifeButton.SetActive(false);
		}
		
		// Exactly four effect instances are created, so buyPropertyButton needs at least four
		// entries; each particle system starts paused and gets the given render queue.
		for(int i=0;i<4;i++)
		{
            GameObject fx = TransformUtils.Instantiate(buyPropertyFXPrefab, buyPropertyButton[i]) as GameObject;
			ParticleSystem system = fx.GetComponent<ParticleSystem>();
			if(system)
			{
                system.Pause();
			}
			NGUIUtils.SetRenderQ(fx, 1909);
		}
	}
	
	public override void Open(){
		base.Open();
		Init();
		widget.SetActive (true);	
		
		widget.transform.localScale = _standardScale;
		iTween.ScaleFrom(widget, iTween.Hash ("x", 0.0f , "y", 0.0f , "time", 0.5f , "easetype", iTween.EaseType.easeOutBack));
		
		// Reports a read event to the platform each time the panel opens.
		KPlatform.Instance.countJinLingGuan((int)EventManager.EventJinLingGuan.read);
	}
	
	private bool flag;
	
	public override void Close(){
		base.Close();
		widget.transform.localScale = _standardScale;
		
		// This close shrinks the panel to zero in place instead of sliding it away; OnClose then
		// hides it, and Open restores _standardScale before the next show.
		iTween.ScaleTo (widget,iTween.Hash("x", 0f, "y", 0f, "time", 0.3f,"easetype", iTween.EaseType.easeInBack, "oncomplete", "OnClose", "oncompletetarget", gameObject));
	}
	
	public void OnClose(){
		widget.SetActive(false);
	}
	
	public override void Init() {
		base.Init();
		// The index i addresses IArr, IPArr, priceArr, buyBtnArr and priceIconArr together, so all
		// of them must be at least as long as IArr. Entries that are not KItemProduct are skipped,
		// and locked products keep whatever button state they already had.
		for (int i = 0; i < IArr.Length; i++) {
			IPArr [i] = IArr [i] as KItemProduct;
			if (!IPArr[i])
			{
				continue;
			}
			
			if (IPArr[i].unLocked)
			{
				if (IPArr[i].purchasable)
				{
					priceArr [i].text = IPArr [i].currentCost.ToString ();
					buyBtnArr [i].SetActive (true);
					priceIconArr [i].gameObject.SetActive(true);
			
					switch (IPArr[i].currentCurrency) {
					case KItemProduct.Currency.Coin:
						priceIconArr [i].spriteName = "coin";
						break;
					case KItemProduct.Currency.Gem:
						priceIconArr [i].spriteName = "gem";
						break;
					case KItemProduct.Currency.Rmb:
						// Rmb shows an "rmb" icon and replaces the numeric cost with the text in
						// currentRmbCost.
						priceIconArr [i].spriteName = "rmb";
						priceArr [i].text = IPArr [i].currentRmbCost;
						break;
					}
					priceIconArr [i].MakePixelPerfect ();
				} else
				{
					buyBtnArr [i].SetActive (false);
				}
			}
		}
	}

	public void Buy0()
	{
		Buy (0);
		// Only slot 0 also reports the fiveCollect event, after the purchase starts.
		KPlatform.Instance.countJinLingGuan((int)EventManager.EventJinLingGuan.fiveCollect);
	}
	
	public void Buy1()
	{
		Buy (1);
	}
	
	public void Buy2()
	{
		Buy (2);
	}
	
	public void Buy3()
	{
		Buy (3);
	}
	
	public void Restore(){
		KPlatform.Instance.RestorePurchase();
	}
	
	public override void BuyResponse (KItemProduct ip, bool flag, string info)
	{
		// The panel refreshes only on success, and only when the bought item's name matches one of
		// this panel's products.
		if (IPArr != null && IPArr.Length>0) {
			foreach(KItemProduct ipProduct in IPArr){
				if (ipProduct.itemName == ip.itemName && flag)
				{
					Init ();
				}
			}
		}
	}
	
	public void InfintiteHealthActivity(){
		Close();
		ActivityWidget.instance.Open();
		ActivityWidget.instance.buttonTouched_6();

		UIScrollView sv = ActivityWidget.instance.theScrollView.GetComponent<UIScrollView>();
		// The flag makes the 260-unit scroll offset apply only the first time in this widget's
		// lifetime, so repeated visits do not keep shifting the list.
		if (sv != null && flag == false) {
			Vector3 delta=new Vector3(0,260,0);
			sv.MoveRelative(delta);
			flag=true;
		}
	}
	
	public void Awake()
	{
		instance = this;
		
		_standardScale = widget.transform.localScale;
		// The restore-purchases button is offered only on the ios version.
		if(KConfig.Instance.version == KConfig.versionEnum.ios)
		{
			restoreBtn.SetActive(true);
		}else
		{
			restoreBtn.SetActive(false);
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
