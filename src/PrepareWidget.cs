/*
 * Runs the screen shown before a level. Open(KLevel) loads the player model, level title, star
 * fill and best score, shows the goal for the level's mode and submode, sets up three item slots,
 * slides the panel down into place, and then pops the item buttons in one after another through
 * chained tween callbacks. Players toggle owned items on or off, or open the shop for items they
 * have none of, and a successful purchase rebuilds the slots through BuyResponse. Play starts the
 * level or opens the health purchase when no lives remain. Close slides the panel up, and OnClose
 * hides it and restores the position captured in Awake.
 */
using UnityEngine;

/// for prepare widget
public class PrepareWidget : NGUIWidget
{
	public static PrepareWidget instance;

	public UISprite guideShield;
	public UILabel levelLabel;
	public UISprite stars;
	public UILabel scoreLabel;

	public GameObject clock;
	public GameObject flag;
	
	public GameObject collectWidget;
	public GameObject scoreWidget;
	
	public GameObject[] collect;
	public UISprite[] itemIcon;
	public UILabel[] numLabel;

	public UILabel scoreInfoLabel;
	public UILabel scoreLabel1;

	public Transform playerAnchor;
	public Vector3 playerScale;
	
	// for buy item
	public GameObject[] _buyItemBtn;
	public UISprite[] buyItemSprite;		// = itemSprite, in BuyItemWidget.
	public GameObject[] buyItemAdd;			// when itemNum <= 0
	public GameObject[] buyItemOK;
	public GameObject[] buyItemNumBg;
	public UILabel[] buyItemNum;
	public GameObject[] buyItemInfinity;
	
	public GameObject _characterBg;
	
	public Transform playBtn;
	
	public GameObject tapSprite;
	
	private Animator playerAnimator;

	private string selectedLevel;

	private KItem[] IArr;
	private KItemProduct[] IPArr;
	
	private KLevel level;

	private GameObject tap;

	private GameObject playerObj;
	
	private Vector3 _originalPostion;		// 准备界面只有一个父节点,故无需用_postions列表存入所有需要动画的节点起始位置
	public float animateTime;
	
	public void Open(KLevel l)
	{
		Open ();

		guideShield.gameObject.SetActive(false);

		if (KConfig.Instance.version == KConfig.versionEnum.android360) {
			LeaderboardWidget.instance.Open();
		}

		level = l;//add for new level ui

		widget.SetActive(true);

		// Replaces the model from an earlier open, so only one player model sits on the anchor.
		if(playerObj){
			Destroy(playerObj);
		}
		GameObject obj = TransformUtils.Instantiate(KPlayerManager.Instance.GetPlayerModel(), playerAnchor) as GameObject;
		playerObj = obj;
		UIPanel panel = widget.GetComponent<UIPanel>();
		if(panel != null) {
			// Matches the model's render queue to the panel's starting queue, and the UI layer
			// below, so the 3D model is drawn with the panel's widgets.
			NGUIUtils.SetRenderQ(obj,panel.startingRenderQueue);
		}
		obj.GetComponentInChildren<Renderer>().gameObject.layer = LayerMask.NameToLayer ("UI");
		obj.transform.localScale = playerScale;
		
		playerAnimator = obj.GetComponentInChildren<Animator>();
		playerAnimator.SetInteger(KPlayer.majorStateHash, (int)KPlayer.PlayerState.Idle);

		// ADD for level
		selectedLevel = level.levelName;
		
		levelLabel.text = level.displayName;

		// Grades 0 to 6 map to star fills from 0 to 1, for example grade 3 gives half the strip; a
		// grade outside that range keeps the fill from the last open.
		if (level.completed) {
			switch (level.highestGrade) {
			case 0:
				stars.fillAmount = 0;
				break;
			case 1:
				stars.fillAmount = 0.15f;
				break;
			case 2:
				stars.fillAmount = 0.33f;
				break;
			case 3:
				stars.fillAmount = 0.5f;
				break;
			case 4:
				stars.fillAmount = 0.67f;
				break;
			case 5:
				stars.fillAmount = 0.85f;
				break;
			case 6:
				stars.fillAmount = 1f;
				break;
				
			}
			scoreLabel.text = level.highestScore.ToString();
		} else {stars.fillAmount = 0;
			scoreLabel.text = string.Empty;
		}
		//ADD for level.end

		switch (level.modeType) {
		case KGameMode.ModeType.Distance:
			DistanceMode ();
			break;
		case KGameMode.ModeType.Timer:
			TimeMode ();
			break;
		default:
			break;
		}
		
		switch (level.subModeType) {
		case KGameMode.SubModeType.Collect:
			CollectSubMode ();
			break;
		case KGameMode.SubModeType.Distance:
			DistanceSubMode ();
			break;
		case KGameMode.SubModeType.Score:
			ScoreSubMode ();
			break;
		default:
			break;
		}
		
		BuyItemInit();
		
		// Slides the panel in from 1000 units above its resting position; when the slide ends,
		// OnShowBuyItem0 starts the button chain.
		iTween.MoveFrom(widget, iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y + 1000, "time", animateTime, "islocal", true,
												     "easetype", iTween.EaseType.easeOutSine,
												     "oncomplete", "OnShowBuyItem0",
												     "oncompletetarget", gameObject));
		// The buttons are hidden while the panel slides, and the OnShowBuyItem0, 1 and 2 chain
		// brings each one back with a 0.15 s pop.
		for (int i = 0;i < _buyItemBtn.Length; i++) {			// ADD for buyitem
			_buyItemBtn[i].SetActive(false);		//for moving in turn, better disapper for easy move again in the later code, 
		}
		// Resets the rotation before starting the endless ping-pong to z = 8, so every open swings
		// around the same resting angle.
		_characterBg.transform.localRotation = Quaternion.identity;
		iTween.RotateTo(_characterBg.gameObject, iTween.Hash("z", 8, "time", 1.5f, 
                                                     "easetype", iTween.EaseType.easeInOutSine,
                                                     "looptype", iTween.LoopType.pingPong,"islocal",true));
		
		// On the first level, until it is completed, a tap hint goes on the play button at a depth
		// one above its sprite so that it is drawn on top.
		if(l.levelNumber == 1 && !l.completed){
			tap = TransformUtils.Instantiate(tapSprite,playBtn) as GameObject;
			tap.GetComponent<UISprite>().depth = playBtn.GetComponentInChildren<UISprite>().depth + 1;
		}
	}
	
	void TimeMode()
	{
		clock.SetActive(true);
		flag.SetActive(false);
	}
	
	void DistanceMode()
	{
		clock.SetActive(false);
		flag.SetActive(true);
	}
	
	void CollectSubMode()
	{
		collectWidget.SetActive(true);
		scoreWidget.SetActive(false);

		KGameMode.ItemInfo[] items = level.gameMode.itemInfos;

		// Shows one goal slot per required item and hides the rest; with two items and three
		// slots, the third is hidden and the others read like "x5".
		for (int i=0; i<collect.Length; i++) {
			if (i < items.Length) {
				collect[i].SetActive(true);

				itemIcon[i].spriteName = items[i].category;
				itemIcon[i].MakePixelPerfect();
				
				numLabel[i].text = "x"+items[i].requiredCount.ToString();
			}else
				collect[i].SetActive(false);
		}
	}
	
	void DistanceSubMode()
	{
		collectWidget.SetActive(false);
		scoreWidget.SetActive(true);

		scoreInfoLabel.text = "距离达到";
		scoreLabel1.text = level.gameMode.requiredDistance.ToString();
	}
	
	void ScoreSubMode()
	{
		collectWidget.SetActive(false);
		scoreWidget.SetActive(true);
		
		scoreInfoLabel.text = "得分达到";
		scoreLabel1.text = level.gameMode.requiredScore.ToString();
	}
	
	public void OnShowBuyItem0(){
		_buyItemBtn[0].SetActive(true);
		_buyItemBtn[0].transform.localScale = Vector3.one;
		iTween.ScaleFrom(_buyItemBtn[0].gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "time", 0.15f,
													   "easetype", iTween.EaseType.easeOutBack,"islocal",true,
													   "oncomplete", "OnShowBuyItem1",
													   "oncompletetarget", gameObject));
    }
	
    public void OnShowBuyItem1(){
        _buyItemBtn[1].SetActive(true);
		_buyItemBtn[1].transform.localScale = Vector3.one;
        iTween.ScaleFrom(_buyItemBtn[1].gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "time", 0.15f,
                                                       "easetype", iTween.EaseType.easeOutBack,"islocal",true,
                                                       "oncomplete", "OnShowBuyItem2",
                                                       "oncompletetarget", gameObject));
    }
    public void OnShowBuyItem2(){
        _buyItemBtn[2].SetActive(true);
		_buyItemBtn[2].transform.localScale = Vector3.one;
        iTween.ScaleFrom(_buyItemBtn[2].gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "time", 0.15f,
                                                       "easetype", iTween.EaseType.easeOutBack,"islocal",true));
    }
	
	private void BuyItemInit(){
        IArr = level.requiredItems;
        IPArr = new KItemProduct[IArr.Length];
		// Always fills three slots, so the slot arrays need three entries; slots past the level's
		// required items show as locked.
		for (int i = 0;i < 3;i ++) {
			if (i >= IPArr.Length) {
				buyItemOK[i].SetActive(false);
				buyItemAdd[i].SetActive(false);
				buyItemNumBg[i].SetActive(false);
				buyItemSprite[i].spriteName = "lock";
			}else {
                IPArr[i] = IArr[i] as KItemProduct;
				buyItemAdd[i].SetActive(false);
				buyItemNumBg[i].SetActive(true);
				buyItemNum[i].gameObject.SetActive(false);
				buyItemInfinity[i].SetActive(false);
				
                // An unlocked item shows its icon, with the check mark meaning it is set for use
                // (unUsed false); count below 0 shows infinity, 0 shows the add button with no
                // check, and anything else shows the count.
                if (IPArr[i].unLocked) {
                    buyItemOK[i].SetActive(!IPArr[i].unUsed);
                    buyItemSprite[i].spriteName = IPArr[i].iconName;
					
                    if (IPArr[i].currentCount < 0) {
						buyItemInfinity[i].SetActive(true);
                    } else if (IPArr[i].currentCount == 0) {
						buyItemNumBg[i].SetActive(false);
                        buyItemAdd[i].SetActive(true);
                        buyItemOK[i].SetActive(false); //如果没有道具则不显示检查1
                    } else {
						buyItemNum[i].gameObject.SetActive(true);
                        buyItemNum[i].text = IPArr[i].currentCount.ToString();
                    }
                } else {
                    buyItemOK[i].SetActive(false);
					buyItemNumBg[i].SetActive(false);
					buyItemSprite[i].spriteName = "lock";
                }
            }
			buyItemSprite[i].MakePixelPerfect();
		}
	}
	
	public override void Close()
	{
		base.Close();

		if (KConfig.Instance.version == KConfig.versionEnum.android360) {
			LeaderboardWidget.instance.Close();
		}

		if(tap){
			Destroy(tap);
		}
		
		// Slides the panel 800 units up; OnClose then hides it and puts it back at the resting
		// position so the next slide-in starts from there.
		iTween.MoveTo(widget, iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y + 800, "time", animateTime, "islocal", true,
											"easetype", iTween.EaseType.easeInSine,
											"oncomplete", "OnClose",
											"oncompletetarget", gameObject));
		
		//for deal with the rate UI in Back-------------------
		KLaunch.bTapNextToReturnMapUI = false;
	}
	
	public void OnClose()
	{
		widget.SetActive(false);
		widget.transform.localPosition = _originalPostion;
	}
	public void Play()
	{	
		if (KLife.Life > 0) {
			// Records the furthest level reached, relative to levelStartIndex: level 12 with a
			// start index of 10 stores 2, and only if that is higher than the stored value.
			if((NGUIController.instance as MapUIController).lastLevel < level.levelNumber - (NGUIController.instance as MapUIController).levelStartIndex)
				(NGUIController.instance as MapUIController).lastLevel = level.levelNumber - (NGUIController.instance as MapUIController).levelStartIndex;
			
			KLevelManager.Instance.StartLevel(selectedLevel);
		}else {
			BuyHealthWidget.instance.Open();
		}
	}

	public void BuyItem0()
	{
		BuyItem(0);
	}
	public void BuyItem1()
	{
		BuyItem(1);
	}
	public void BuyItem2()
	{
		BuyItem(2);
	}
	
	public void BuyItem(int i)
	{
		// Acts only on a slot that has an unlocked item: with none in stock it opens the shop at
		// that slot, otherwise it toggles whether the item is used.
		if (i < IPArr.Length && IPArr[i].unLocked) {
			if (IPArr[i].currentCount == 0) {
				BuyItemWidget.instance.Open(IArr, i);
			} else {
                // The check appears, with a shrink-in from 3x, when the item was unused and is
                // about to become used, which matches BuyItemInit's rule of showing it when unUsed
                // is false.
                buyItemOK[i].SetActive(IPArr[i].unUsed);
                if (IPArr[i].unUsed) {
					buyItemOK[i].transform.localScale = Vector3.one;
					iTween.ScaleFrom(buyItemOK[i], iTween.Hash("x", 3, "y", 3, "time", 0.3f,
                                                            "easetype", iTween.EaseType.easeInExpo));
				}
				IPArr[i].unUsed = !IPArr[i].unUsed;
			}
		}
	}
	
	public void Help()
	{
		InfoWidget.instance.Open(level.description);
	}
	
	void BuyResponse(KItemProduct ip, bool flag, string info)
	{
		// A successful purchase of any item in this level's slots marks it as used and rebuilds
		// all three slots so that the new count shows.
		if (IPArr != null && IPArr.Length > 0) {
			foreach (KItemProduct p in IPArr) {
				if (p.itemName == ip.itemName) {
					ip.unUsed = false;	//只是为了切换显示
					if (flag) {
						BuyItemInit();
					}
				}
			}
		}
	}

	void Awake()
	{
		instance = this;
		
		// Captured before any tween moves the panel, because Open and OnClose both treat it as the
		// resting position.
		_originalPostion = widget.transform.localPosition;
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
