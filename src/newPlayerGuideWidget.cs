/*
 * Runs scripted tutorial sequences over the UI. A village-chief figure slides in and bobs, a hint
 * label and a tapping finger point at one control, and a shared touch area takes the player's tap.
 * Each public show method raises the target's widget depths above a shield, places and sizes the
 * touch area over the target, and assigns the touch area's click handler. Each handler then
 * performs the real action, moves to the next target and reassigns the click, so the steps can
 * only run in order. The fifth-level, seventh-level and ninth-level flows share the touch area,
 * finger timer, highlight offsets and village anchor.
 */
using UnityEngine;

public class newPlayerGuideWidget : NGUIWidget
{
    /// <summary>
    /// Set in Awake to the instance that last woke; other code reaches the guide through it.
    /// </summary>
    public static newPlayerGuideWidget instance;
    public UISprite tapFinger;
    /// <summary>
    /// Seconds of real time between swaps of the two finger sprites; used by updateFigerSprite.
    /// </summary>
    public float fingerTapInterval;
    public UILabel guideLabel;
    public GameObject village;
    public GameObject villageGas;
    /// <summary>
    /// Local start point of the slide-in and end point of the slide-out; the fifth-level and
    /// seventh-level flows overwrite both before use.
    /// </summary>
    public Vector3 villageAppearP;
    public Vector3 villageHideP;
    public AudioClip plane;
    public AudioClip villageAudio;
    public AudioClip coinIncrease;
    public GameObject touchArea;
    public UILabel animateLabel;
    public GameObject needTohighlight1;
    public GameObject needTohighlight2;
    public GameObject shieldForGuide;
    public GameObject shieldForGuide2;
    public GameObject shieldForGuide3;
    public GameObject shieldForGuide4;
    public GameObject shieldForGuide9; //第9关新手引导
    public GameObject villageSprite; //村长动画
    public GameObject keyBuyBtn; //村长动画_购买按钮
    public GameObject BuyBtn; //购买窗口的BuyBtn
    public GameObject villageGreenBg; //村长动画_绿色气泡框
    public GameObject buyUI; //购买窗口的整个UI
    Vector3 villagePosition;
    public GameObject villagePos; //村长动画位置
    /// <summary>
    /// Cached in Awake as 60% of the village's starting scale, and the bubble scale as 150% of its
    /// own; only the ninth-level guide applies them.
    /// </summary>
    Vector3 villageScale;
    Vector3 villageBgScale;

    public GameObject clothStoreButton;

    /// <summary>
    /// updateTheSizeOfTouchArea is honoured only while this is true, which is from giveFreeCoins
    /// until buyParachute.
    /// </summary>
    private bool bNeedAcceptUpdateOfTouchArea = false;

    /// <summary>
    /// Direction of the bobbing sweep, +1 forward or -1 back; it also flips the sign of the
    /// vertical offset.
    /// </summary>
    private int _dx = 1;
    /// <summary>
    /// The running flow; setTouchAreaWithObject places the touch area differently for the
    /// fifth-level flow.
    /// </summary>
    private guideEnum nowGuide;

	/// <summary>
	/// Anchor that the bobbing motion is computed around; each flow sets it before the village
	/// appears.
	/// </summary>
	private Vector3 initPosOfVillage;

    /// <summary>
    /// Shield fetched from ShieldWidget by the ninth-level and key-buying steps and reused by their
    /// click handlers.
    /// </summary>
    private GameObject theGuideShield9;

    void Awake()
    {
        instance = this;

        // Bobbing stays off until the slide-in finishes or the ninth-level guide switches it on
        // directly.
        _bFlyRandom = false;
        villageScale = village.transform.localScale*0.6f;
        villageBgScale = villageGreenBg.transform.localScale * 1.5f;

    }

    void Start()
    {
        bNeedAcceptUpdateOfTouchArea = false;
    }

	/// <summary>
	/// _flyX runs between 0 and 1 and _flyY is its sine wave; Update uses both to bob the village.
	/// </summary>
	private bool _bFlyRandom;
	private float _flyX;
	private float _flyY;

    /// <summary>
    /// Which finger sprite comes next, and the real time of the last swap.
    /// </summary>
    private bool fingerFlag = false;
    private float fingerTS;

    void Update()
    {
        if (tapFinger.gameObject.activeInHierarchy)
        {
            updateFigerSprite();
        }

        if (_bFlyRandom)
		{
			// _flyX moves 0.005 per frame, so one sweep takes 200 frames each way. At _flyX 0.25
			// the sine is 1: going forward the village sits 6.25 right of its anchor and 10 above
			// it, and on the way back (_dx -1) it sits 10 below at the same x, so the path is a
			// loop rather than a line.
			_flyY = Mathf.Sin(_flyX * 2 * Mathf.PI);
			_flyX += 0.005f * _dx;
			
			// Clamp and reverse at either end, which keeps _flyX inside 0..1.
			if (_flyX >= 1)
			{
				_flyX = 1;
				_dx = -1;
			}
			if (_flyX <= 0)
			{
				_flyX = 0;
				_dx = 1;
			}
			
			village.transform.localPosition = new Vector3(initPosOfVillage.x + 25 * _flyX, 
			                                              initPosOfVillage.y + 10*_dx*_flyY, 
			                                              initPosOfVillage.z);
			
		}
    }

	public override void Open()
	{
		base.Open();
        widget.SetActive(true);
	}

	public override void Close()
	{
		base.Close();
        widget.SetActive(false);
	}

    /// <summary>
    /// Raises every UIWidget under the target, inactive ones included, by 20 depth so it draws
    /// above the shield, or lowers it by 20 when false. Depths are shifted, not saved, so each true
    /// call must be paired with exactly one false call on the same object. Otherwise the depths
    /// drift by 20 for every unmatched call.
    /// </summary>
    public void highlightObject(GameObject targetObject, bool bHighlight)
    {
        if (bHighlight)
        {
            UIWidget[] ws = targetObject.GetComponentsInChildren<UIWidget>(true);
            foreach (UIWidget theWidget in ws)
            {
                theWidget.depth = theWidget.depth + 20;
            }
        }
        else
        {
            UIWidget[] ws = targetObject.GetComponentsInChildren<UIWidget>(true);
            foreach (UIWidget theWidget in ws)
            {
                theWidget.depth = theWidget.depth - 20;
            }
        }
    }

    //更新手势图像
    private void updateFigerSprite()
    {
        // Uses real time, so the finger keeps tapping even when Time.timeScale is zero. For
        // example, with an interval of 0.3 the sprite alternates between tap1 and tap2 about every
        // 0.3 s, and MakePixelPerfect resizes it to the new frame.
        if (Time.realtimeSinceStartup - fingerTS >= fingerTapInterval)
        {
            if (fingerFlag)
            {
                tapFinger.spriteName = "tap2";
            }
            else
            {
                tapFinger.spriteName = "tap1";
            }

            fingerTS = Time.realtimeSinceStartup;
            fingerFlag = !fingerFlag;
            tapFinger.MakePixelPerfect();
        }
    }

    //显示手势提示
    private void showFinger(bool bShow)
    {
        if (bShow)
        {
            tapFinger.gameObject.SetActive(true);
            // Resetting the timer and flag makes the first swap come one interval later and start
            // on tap1.
            fingerTS = Time.realtimeSinceStartup;
            fingerFlag = false;
        }
        else
        {
            tapFinger.gameObject.SetActive(false);
        }
    }

    //显示村长动画
    private void showVillageHeader(bool bShow)
    {
        if (bShow)
        {
			// Bobbing is off during the slide so Update does not write localPosition while the
			// tween moves it; OnVillageShowed turns it back on.
			_bFlyRandom = false;
            villageGas.SetActive(false);
            village.SetActive(true);
            // MoveFrom jumps the village to villageAppearP and eases it back to where it stands
            // now, so callers must first place the village at its resting point.
            iTween.MoveFrom(village,
                iTween.Hash(
                    "x", villageAppearP.x,
                    "y", villageAppearP.y,
                    "time", 0.8,
                    "easetype", iTween.EaseType.easeOutBack,
                    "islocal", true,
                    "oncomplete", "OnVillageShowed",
                    "oncompletetarget", this.gameObject));
            KSoundManager.PlayInterlude(villageAudio, false);

        }
        else
        {
			_bFlyRandom = false;
            villageGas.SetActive(true);
            // Slides out to villageHideP while the gas effect grows from near zero on a loop;
            // OnVillageHided then deactivates both.
            iTween.MoveTo(village,
                iTween.Hash(
                    "x", villageHideP.x,
                    "y", villageHideP.y,
                    "time", 0.8,
                    "easetype", iTween.EaseType.easeInBack,
                    "islocal", true,
                    "oncomplete", "OnVillageHided",
                    "oncompletetarget", this.gameObject));
            iTween.ScaleFrom(villageGas.gameObject,
                iTween.Hash(
                    "x",0.01f,
                    "y",0.01f,
                    "time",0.8,
                    "looptype",iTween.LoopType.loop));
            KSoundManager.PlayAudio(plane);
            KSoundManager.StopInterlude();
        }
    }

    /// <summary>
    /// iTween completion callback. It restarts the bob at the anchor's left edge, moving forward.
    /// </summary>
    public void OnVillageShowed()
    {
		_bFlyRandom = true;
		_flyX = 0;
		_flyY = 0;
		_dx = 1;
    }

    public void OnVillageHided()
    {
        villageGas.SetActive(false);
        village.SetActive(false);
    }

    /// <summary>
    /// Enables the BoxColliders under the shield so it catches taps. GetComponentsInChildren
    /// without true skips inactive children, so colliders on inactive objects stay as they are.
    /// </summary>
    private void setShieldCollider(GameObject theShield)
    {
        BoxCollider[] bcs = theShield.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider bc in bcs)
        {
            bc.enabled = true;
        }
    }

    /// <summary>
    /// Moves the shared touch area onto the target and copies its collider size, so a tap there
    /// stands in for a tap on the target. The fifth-level flow copies local position and adds 40
    /// upward, so a target at local (100, -50) puts the area at (100, -10). Other flows copy world
    /// position. Only the collider size is copied, not its center.
    /// </summary>
    private void setTouchAreaWithObject(GameObject theObject)
    {
        if (nowGuide == guideEnum.fifthLevelGuide)
        {
            Vector3 o = theObject.transform.localPosition;
            o.y += 40;
            touchArea.transform.localPosition = o;
        }
        else
        {
            touchArea.transform.position = theObject.transform.position;
        }
        BoxCollider bc = touchArea.GetComponentInChildren<BoxCollider>();
        BoxCollider otherBC = theObject.GetComponentInChildren<BoxCollider>();
        if (otherBC == null)
        {
            otherBC = theObject.GetComponent<BoxCollider>();
        }
        bc.size = otherBC.size;
    }

    /// <summary>
    /// Same placement as the non-fifth branch above, but callable from outside. Calls do nothing
    /// unless the seventh-level flow has set bNeedAcceptUpdateOfTouchArea.
    /// </summary>
    public void updateTheSizeOfTouchArea(GameObject theObject)
    {
        if (!bNeedAcceptUpdateOfTouchArea)
        {
            return;
        }

        touchArea.transform.position = theObject.transform.position;
        BoxCollider bc = touchArea.GetComponentInChildren<BoxCollider>();
        BoxCollider otherBC = theObject.GetComponentInChildren<BoxCollider>();
        if (otherBC == null)
        {
            otherBC = theObject.GetComponent<BoxCollider>();
        }
        bc.size = otherBC.size;
    }
	
    /// <summary>
    /// Finger tip offset of 40 right and 80 below the touch area's local position; for example,
    /// (100, -10) gives (140, -90).
    /// </summary>
    private Vector3 fingerPositionWithTouchArea()
    {
        Vector3 o = touchArea.transform.localPosition;
        o.x += 40;
        o.y -= 80;
        return o;
    }


    /// <summary>
    /// First ninth-level step: shows the shrunk village with the hint and points at the key button.
    /// The guide panel sits at depth 20 above the shield panel at 10. The village skips the
    /// slide-in and starts bobbing at villagePos straight away. The next tap goes to BuyKey.
    /// </summary>
    public void showNinthGradenGuide()
    {
        nowGuide = guideEnum.ninthGradenGuide;
      
        guideLabel.text = "蔬菜收集不够不要紧，村长送你一把后菜园钥匙，进去尽情的采摘吧!";

        theGuideShield9 = ShieldWidget.instance.widget;
        theGuideShield9.SetActive(true);

        widget.GetComponent<UIPanel>().depth = 20;
        Open();
        theGuideShield9.GetComponent<UIPanel>().depth = 10;

        theGuideShield9.GetComponent<UISprite>().depth = 20;


        // The cached scales are assigned, not multiplied, so calling this again does not shrink
        // the village further.
        village.transform.localScale = villageScale;
        villageGreenBg.transform.localScale = villageBgScale;
        villageGas.SetActive(false);
        _bFlyRandom = true;

        village.SetActive(true);

        village.transform.localPosition = villagePos.transform.localPosition;
        initPosOfVillage = villagePos.transform.localPosition;

        // Only y is taken from this vector; the bubble keeps its own x and z and sits 200 above
        // the village anchor.
        Vector3 vgbPosition = new Vector3();
        vgbPosition.y = initPosOfVillage.y + 200;
        villageGreenBg.transform.localPosition = new Vector3(villageGreenBg.transform.localPosition.x, vgbPosition.y, villageGreenBg.transform.localPosition.z);

        setShieldCollider(theGuideShield9);
        highlightObject(keyBuyBtn, true);
        setTouchAreaWithObject(keyBuyBtn);
        tapFinger.gameObject.transform.localPosition = fingerPositionWithTouchArea();
        showFinger(true);

        UIEventListener.Get(touchArea).onClick = BuyKey;
    }

    /// <summary>
    /// Enters the hidden level and pushes the shield above the guide panel (panel 20, sprite 36),
    /// then returns the key button to its normal depth. The touch area keeps BuyKey as its click
    /// handler until showBuyKeyGuid replaces it.
    /// </summary>
    void BuyKey(GameObject button)
    {
        NewHiddenLevelWidget.instance.Go2HiddenLevel();
        theGuideShield9.GetComponent<UIPanel>().depth = 20;
        theGuideShield9.GetComponent<UISprite>().depth = 36;
        highlightObject(keyBuyBtn, false);
    }

    /// <summary>
    /// Second ninth-level step: hides the village, highlights the whole buy window and places the
    /// touch area over BuyBtn. The guide panel at 25 sits above the shield at 20.
    /// </summary>
    public void showBuyKeyGuid()
    {
        guideLabel.text = string.Empty;

        theGuideShield9 = ShieldWidget.instance.widget;
        theGuideShield9.SetActive(true);

        widget.GetComponent<UIPanel>().depth = 25;
        theGuideShield9.GetComponent<UIPanel>().depth = 20;

        theGuideShield9.GetComponent<UISprite>().depth = 36;


        setShieldCollider(theGuideShield9);

        village.SetActive(false);
        highlightObject(buyUI, true);
        setTouchAreaWithObject(BuyBtn);

        // Enables the collider on the touch area object itself; setTouchAreaWithObject sized the
        // first BoxCollider it found there.
        BoxCollider touchCollider = touchArea.GetComponent<BoxCollider>();
        touchCollider.enabled = true;

        // BuyBtn's own collider is switched off so the tap reaches the touch area; Buy switches it
        // back on.
        BoxCollider bCollider = BuyBtn.GetComponent<BoxCollider>();
        bCollider.enabled = false;

        tapFinger.gameObject.transform.localPosition = fingerPositionWithTouchArea();
        showFinger(true);

        UIEventListener.Get(touchArea).onClick = Buy;
    }

    /// <summary>
    /// Drops the shield and guide panels to depth 0 and the shield sprite to 9, removes the
    /// highlight and restores BuyBtn's collider. It then hides the shield, makes the purchase
    /// through BuykeyWidget and closes the guide.
    /// </summary>
    void Buy(GameObject button)
    {
        theGuideShield9.GetComponent<UIPanel>().depth = 0;
        theGuideShield9.GetComponent<UISprite>().depth = 9;
        ShieldWidget.instance.widget.GetComponent<UIPanel>().depth = 0;
        widget.GetComponent<UIPanel>().depth = 0;
        ShieldWidget.instance.widget.GetComponent<UISprite>().depth = 9;
        highlightObject(buyUI, false);
        BuyBtn.GetComponent<BoxCollider>().enabled = true;
        theGuideShield9.SetActive(false);
        ShieldWidget.instance.widget.SetActive(false);
        BuykeyWidget.instance.Buy0();
        Close();
    }

    /// <summary>
    /// The target that highlightObject currently raises; handlers lower this same object before
    /// moving on.
    /// </summary>
    private GameObject nowHighlightenButton;

    /// <summary>
    /// Fifth-level flow: highlights the second item button on the prepare screen, slides the
    /// village in and points at the button. The tap buys the item in buySandGlass.
    /// </summary>
    public void showFifthLevelGuide()
    {
        nowGuide = guideEnum.fifthLevelGuide;
        nowHighlightenButton = NewPrepareWidget.instance._buyItemBtn[1];

        GameObject theGuideShield = NewPrepareWidget.instance.guideShield.gameObject;
        theGuideShield.SetActive(true);
		
        guideLabel.text = "WOW!您获得了沙漏，可以额外+10秒时间哦！快来试试吧！";
		
		// Appear and hide points lie 1200 left and right at the anchor's height, so the village
		// slides in horizontally to x 356.
		villageAppearP=new Vector3(-1200,-217,0);
		villageHideP=new Vector3(1200,-217,0);
        Open();

        highlightObject(nowHighlightenButton, true);
		
		// The anchor must be set before showVillageHeader, because MoveFrom returns the village to
		// its current position.
		initPosOfVillage = new Vector3(356,-217,0);
		village.transform.localPosition = initPosOfVillage;

        setShieldCollider(theGuideShield);
        showVillageHeader(true);

		//设置点击区域
        setTouchAreaWithObject(nowHighlightenButton);
        tapFinger.gameObject.transform.localPosition = fingerPositionWithTouchArea();
        showFinger(true);

        UIEventListener.Get(touchArea).onClick = buySandGlass;
    }

    /// <summary>
    /// Buys the item and slides the village out. It moves the highlight from the item button to the
    /// play button and retargets the touch area there, and the finger tweens to its new spot
    /// instead of jumping.
    /// </summary>
    private void buySandGlass(GameObject button)
    {

        NewPrepareWidget.instance.BuyItem1();
        showVillageHeader(false);
        highlightObject(nowHighlightenButton, false);
        nowHighlightenButton = NewPrepareWidget.instance.playBtn.gameObject;
        highlightObject(nowHighlightenButton, true);
        setTouchAreaWithObject(nowHighlightenButton);

        Vector3 folingerP = fingerPositionWithTouchArea();
        iTween.MoveTo(tapFinger.gameObject,
            iTween.Hash(
                "x",folingerP.x,
                "y",folingerP.y,
                "time",0.8,
                "easetype",iTween.EaseType.easeInBack,
                "islocal",true));

        UIEventListener.Get(touchArea).onClick = startGameNow;
    }

    /// <summary>
    /// Ends the fifth-level flow: hides the finger, shield and widget, records in KConfig that the
    /// guide has been shown, then starts the level.
    /// </summary>
    void startGameNow(GameObject button)
    {
		showFinger(false);
        highlightObject(nowHighlightenButton, false);

        GameObject theGuideShield = NewPrepareWidget.instance.guideShield.gameObject;
        theGuideShield.SetActive(false);

        Close();

        //设置已播放关卡5新手引导的标记
        KConfig.Instance.bAlreadyShowLevel5Guide = true;

        NewPrepareWidget.instance.Play();
    }
	
	/// <summary>
	/// First seventh-level step. It returns at once when no cloth-store button is assigned.
	/// Otherwise it sets that button's panel depth to 9, highlights it, brings in the village at y
	/// -17 and points at the button; the tap leads to enterClothShop.
	/// </summary>
	public void showSeventhLevelGuide()
    {
        if (clothStoreButton==null)
        {
            return;
        }

        nowGuide = guideEnum.seventhLevelGuide;
        nowHighlightenButton = clothStoreButton;

        nowHighlightenButton.GetComponent<UIPanel>().depth = 9;


        GameObject theGuideShield = ShieldWidget.instance.widget;
        theGuideShield.SetActive(true);
		
        guideLabel.text = "看来你的任务完成的不错哦~来看看时装商店有什么能加强能力的好东西吧！";
		
		villageAppearP=new Vector3(-1200,-17,0);
		villageHideP=new Vector3(1200,-17,0);
        Open();

        highlightObject(nowHighlightenButton, true);
		
		initPosOfVillage = new Vector3(356,-17,0);
		village.transform.localPosition = initPosOfVillage;

        setShieldCollider(theGuideShield);
        showVillageHeader(true);
		
        setTouchAreaWithObject(nowHighlightenButton);

        UIEventListener.Get(touchArea).onClick = enterClothShop;

        tapFinger.gameObject.transform.localPosition = fingerPositionWithTouchArea();
        showFinger(true);
    }

    /// <summary>
    /// Tears down this step and sets bNeedToShowGuideInEquipmentScene before loading
    /// EquipmentScene, so the new scene can read the flag.
    /// </summary>
    private void enterClothShop(GameObject button)
    {
		showFinger(false);
        highlightObject(nowHighlightenButton, false);

        GameObject theGuideShield = ShieldWidget.instance.widget;
        theGuideShield.SetActive(false);

        Close();

        KConfig.Instance.bNeedToShowGuideInEquipmentScene = true;
        KLaunch.LoadLevel("EquipmentScene");
    }

    /// <summary>
    /// Equipment-scene step: enables three of the four local shields, shows the village and the
    /// coin offer, and makes all of shieldForGuide the touch target. A tap anywhere on it continues
    /// to giveFreeCoins. This step does not call showFinger.
    /// </summary>
    public void showSeventhLevelGuidePhase2()
    {
        nowGuide = guideEnum.seventhLevelGuide;

        shieldForGuide.SetActive(true);
        shieldForGuide2.SetActive(true);
        shieldForGuide4.SetActive(true);

        guideLabel.text = "亲，这么多漂亮的时装是不是看花了眼呢？村长先送你5000金币，快去买买买！(点击继续)";

        villageAppearP = new Vector3(-1200, -217, 0);
        villageHideP = new Vector3(1200, -217, 0);
        Open();

        GameObject theGuideShield = ShieldWidget.instance.widget;
        theGuideShield.SetActive(false);
		
        initPosOfVillage = new Vector3(356,-217,0);
        village.transform.localPosition = initPosOfVillage;

        setShieldCollider(shieldForGuide);
        showVillageHeader(true);

        setTouchAreaWithObject(shieldForGuide);

        UIEventListener.Get(touchArea).onClick = giveFreeCoins;
    }

    /// <summary>
    /// iTween completion callback for the floating coin label.
    /// </summary>
    void OnAnimateLabelEndMove()
    {
        animateLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds 5000 coins, floats the coin label up 50 units and hides it when the tween ends, then
    /// points at needTohighlight1. From here until buyParachute, outside calls to
    /// updateTheSizeOfTouchArea take effect.
    /// </summary>
    private void giveFreeCoins(GameObject button)
    {
        bNeedAcceptUpdateOfTouchArea = true;
        animateLabel.gameObject.SetActive(true);

        Vector3 alP = animateLabel.gameObject.transform.localPosition;
        iTween.MoveTo(animateLabel.gameObject,
            iTween.Hash(
                "x", alP.x,
                "y", alP.y + 50,
                "time", 0.8,
                "easetype", iTween.EaseType.easeInBack,
                "islocal", true,
                "oncomplete", "OnAnimateLabelEndMove",
                "oncompletetarget", this.gameObject));

        KSoundManager.PlayAudio(coinIncrease);

        KGameState.Coin += 5000;


        guideLabel.text = "我们先来翻新一下降落伞吧！";

        highlightObject(needTohighlight1, true);
        setTouchAreaWithObject(needTohighlight1);

        tapFinger.gameObject.transform.localPosition = fingerPositionWithTouchArea();
        showFinger(true);

        UIEventListener.Get(touchArea).onClick = buyAccessory;
    }

    /// <summary>
    /// Switches the equipment screen to accessories and swipes to the item whose name
    /// KConfig.MyParse reads from NGItem, then moves the guide from needTohighlight1 to that item.
    /// </summary>
    private void buyAccessory(GameObject button)
    {
        EquipmentUIController tempEC = NGUIController.instance as EquipmentUIController;
        tempEC.Accessories();
        tempEC.SwipeItem(KConfig.MyParse(tempEC.NGItem.name));

        highlightObject(needTohighlight1, false);
        guideLabel.text = "这个降落伞看起来还不错哦！快出手吧！";
        // The finger drops 150 from where it stands rather than using fingerPositionWithTouchArea.
        Vector3 foingerV = tapFinger.gameObject.transform.localPosition;
        iTween.MoveTo(tapFinger.gameObject,
            iTween.Hash(
                "x", foingerV.x,
                "y", foingerV.y - 150,
                "time", 0.8,
                "easetype", iTween.EaseType.easeInBack,
                "islocal", true));

        shieldForGuide.SetActive(true);

        highlightObject(tempEC.NGItem, true);
        setTouchAreaWithObject(tempEC.NGItem);

        UIEventListener.Get(touchArea).onClick = buyParachute;
    }

    /// <summary>
    /// Stops outside touch-area updates, records the level-seven flag and selects the item, then
    /// swaps shieldForGuide for shieldForGuide3. The village moves up to y 217 over 1.5 s, and
    /// needTohighlight2 becomes the target.
    /// </summary>
    private void buyParachute(GameObject button)
    {
        bNeedAcceptUpdateOfTouchArea = false;
        KConfig.Instance.bAlreadyShowLevel7Guide = true;
        EquipmentUIController tempEC = NGUIController.instance as EquipmentUIController;
        tempEC.SelectItem(KConfig.MyParse(tempEC.NGItem.name), false);

        highlightObject(tempEC.NGItem, false);
        shieldForGuide.SetActive(false);
        shieldForGuide3.SetActive(true);
        guideLabel.text = "点左边的价格按钮就成功购买了哦！";

        Vector3 villageP = new Vector3(356, 217, 0);
        iTween.MoveTo(village,
            iTween.Hash(
                "x", villageP.x,
                "y", villageP.y,
                "time", 1.5,
                "easetype", iTween.EaseType.easeInBack,
                "islocal", true,
                "oncomplete", "OnVillageMoved",
                "oncompletetarget", this.gameObject));

        highlightObject(needTohighlight2, true);
        setTouchAreaWithObject(needTohighlight2);

        Vector3 foingerV = fingerPositionWithTouchArea();
        iTween.MoveTo(tapFinger.gameObject,
            iTween.Hash(
                "x", foingerV.x,
                "y", foingerV.y,
                "time", 0.8,
                "easetype", iTween.EaseType.easeInBack,
                "islocal", true));

        UIEventListener.Get(touchArea).onClick = completeBuyingParachute;
    }

    /// <summary>
    /// Re-anchors the bob at the point the village moved to, so bobbing continues around y 217.
    /// </summary>
    void OnVillageMoved()
    {
        initPosOfVillage = new Vector3(356, 217, 0);
    }

    /// <summary>
    /// Changes the hint and calls Play on the equipment controller. The next tap runs
    /// completeSeventhGuide, which calls Play again after tearing down the guide.
    /// </summary>
    private void completeBuyingParachute(GameObject button)
    {
        guideLabel.text = "迫不及待了吧？点击“登场”按钮，去游戏里试试崭新的降落伞吧！";
        EquipmentUIController tempEC = NGUIController.instance as EquipmentUIController;
        tempEC.Play();
        UIEventListener.Get(touchArea).onClick = completeSeventhGuide;
    }

    /// <summary>
    /// Final teardown: hides the remaining shields and the finger, lowers needTohighlight2, slides
    /// the village out and closes the widget before Play.
    /// </summary>
    private void completeSeventhGuide(GameObject button)
    {

        shieldForGuide2.SetActive(false);
        shieldForGuide3.SetActive(false);
        shieldForGuide4.SetActive(false);
        showFinger(false);
        highlightObject(needTohighlight2, false);

        showVillageHeader(false);

        Close();
        EquipmentUIController tempEC = NGUIController.instance as EquipmentUIController;
        tempEC.Play();
    }


    private enum guideEnum
    {
        fifthLevelGuide = 0,
        seventhLevelGuide = 1,
        ninthGradenGuide = 2
    }
}
