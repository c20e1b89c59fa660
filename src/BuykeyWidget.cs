/*
 * Buys keys for hidden levels and time levels without showing a chooser of its own.
 * BuyHiddenLevelKey or BuyTimeKey sets the item group: "goldenKey" when NewHiddenLevelWidget is in
 * golden-key mode, otherwise the configured group. Open then clears that mode, runs Init and at
 * once buys the first product. Buy0 grants a free key instead when the hidden-level widget is in
 * free-key mode. Close shrinks the panel with a tween that ignores time scale, or closes it
 * immediately when time is stopped.
 */
using UnityEngine;

public class BuykeyWidget : NGUIBuyWidget {
	public static BuykeyWidget instance;
	
	public UILabel[] countLabelArr;
	public UILabel[] priceLabelArr;
	public UISprite[] priceIconArr;
	public GameObject freeGem;
	public UILabel[] nameLabel;
	public string hiddenLevelItemGroup;
	public string timeKeyItemGroup;
	public UISprite freeRewardSprite;
	int freeGemNum;
	
	
	private Vector3 _standardScale;
	
	void Awake()
	{
		instance = this;
		
		// The free-gem button follows isShowFreeButton on the ios and ios91 versions and on the
		// Xiaomi Android channel, and is hidden everywhere else.
		if (KConfig.Instance.version == KConfig.versionEnum.ios
		    || KConfig.Instance.version == KConfig.versionEnum.ios91) {
			freeGem.SetActive (KConfig.Instance.isShowFreeButton);
		} else if (KConfig.androidChannelSelected == KConfig.ChannelName.channel_Xiaomi) {
			freeGem.SetActive (KConfig.Instance.isShowFreeButton);
		}
		else
		{
			freeGem.SetActive (false);
		}
        KPlatform.Instance.CheckVideoAvilible();
	}
	
	void Start () {
		_standardScale = widget.transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	GameObject tap;
	
	public GameObject tapSprite;
	public GameObject buyButton;
	public UILabel buyLabel;
	
	public void Buy0()
	{
		if(NewHiddenLevelWidget.instance.isInFreeKey)
		{
			KItemManager.Instance.FreeBuyKey(IPArr[0]);
		}else
		{
			Buy (0);
		}

	}
	
	KLevel l;
	
	public void Open(){
		// The flag is cleared before buying, so a golden-key group chosen by BuyHiddenLevelKey or
		// BuyTimeKey applies to this call only.
		NewHiddenLevelWidget.instance.isInGoldenKey = false;
		if(!NGUIController.instance.lockFlag)
		{
			Init();
			Buy0 ();
		}
	}

	public override void Close(){
		// With timeScale at 0 the tween is skipped and OnClose runs directly; otherwise the panel
		// shrinks to 0.1 and OnClose runs when the tween finishes.
		if (Time.timeScale > 0)
		{
			widget.transform.localScale = _standardScale;
			iTween.ScaleTo (widget, iTween.Hash ("x", 0.1f, "y", 0.1f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnClose", "oncompletetarget", gameObject, "ignoretimescale", true));
		} else
		{
			OnClose ();
		}
	}
	
	public void FreeGem(){
		KPlatform.Instance.VideoAD(3);
	}
	
	public void OnClose(){
		// base.Close runs only here: either after the shrink animation or directly when time is
		// paused.
		base.Close();
		widget.transform.localScale = _standardScale;
		widget.SetActive(false);
	}
	
	public void BuyHiddenLevelKey(){
		if(NewHiddenLevelWidget.instance.isInGoldenKey){
			itemGroup = "goldenKey";
		}else
		{
			itemGroup = hiddenLevelItemGroup;
		}
		Open();
	}
	
	public void BuyTimeKey(){
		if(NewHiddenLevelWidget.instance.isInGoldenKey){
			itemGroup = "goldenKey";
		}else
		{
			itemGroup = timeKeyItemGroup;
		}
		Open();
	}

	public override void Init() {
		base.Init ();
		// Copies only as many entries as IPArr can hold; an IArr of 5 with an IPArr of 3 fills
		// indexes 0 to 2 and ignores the rest.
		for (int i=0;i<IArr.Length;i++) {
			if(i<IPArr.Length){
				IPArr [i] = IArr [i] as KItemProduct;
				if(!IPArr[i])
				{
					continue;
				}
			}
		}
	}
	
	/// <summary>
	/// Left empty, so the responses subscribed in OnEnable have no effect on this widget.
	/// </summary>
	public override void BuyResponse (KItemProduct ip, bool flag, string info)
	{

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
