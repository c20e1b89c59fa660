/*
 * A pause popup that offers to continue the current run. Open sets the time scale to 0, reads the
 * loaded level and game mode, and fills in the buttons, price and mode text. A continue either
 * spends a stored key directly or goes through BuykeyWidget, whose result returns through
 * BuyResponse while the widget is enabled. OnGo2HiddenLevel then grants the mode's bonus, closes
 * the popup and resumes the game. CloseBtn instead ends the run and opens the matching result
 * screen. Close sets the time scale back to 1 and slides the panel up out of view.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewHiddenLevelWidget : NGUIWidget {
	/// <summary>
	/// Static handle used by other widgets; each Awake overwrites it, so the most recently awakened
	/// widget wins.
	/// </summary>
	public static NewHiddenLevelWidget instance;

	public GameObject clock;
	public GameObject flag;

	public GameObject collectWidget;
	public GameObject scoreWidget;
	public UILabel scoreInfoLabel;
	public UILabel scoreLabel1;
	public GameObject[] collect;
	public UILabel[] requiredNumLabel;
	public UILabel[] numLabel;
	public UISprite[] itemIconArr;

	public UILabel info;

	public UILabel goldKeyLabel;

	/// <summary>
	/// Set to true by OnGo2HiddenLevel once the number of continues reaches resurgenceTimes.
	/// </summary>
	public bool hasEnter;

	public AudioClip ac;

	public UILabel levelNumLabel;
	public UILabel modeLabel;
	public GameObject village;
	public GameObject noticeBg;
	public GameObject tapSprite;
	public GameObject levelInfo;
	public GameObject endlessInfo;
	public GameObject levelTitle;
	public GameObject endlessTitle;
	public GameObject keyBtn;
	public GameObject goldKeyBtn;
	public GameObject freeKeyBtn;
	public GameObject freeVideoBtn;
	public UISprite priceSprite;
	public UILabel priceLabel;
	public UILabel aboutLabel;
	public UILabel levelName;

	/// <summary>
	/// Cleared by BuyResponse on any purchase response.
	/// </summary>
	public bool isInFreeKey;
	public bool isInGoldenKey;
	/// <summary>
	/// Stays false until the first purchase response arrives. While it is false and the golden key
	/// is owned, the free button goes through the purchase flow instead of spending a stored key.
	/// </summary>
	public bool freeKeyRevive;
	public bool freeVideoRevive;
	/// <summary>
	/// With the default 3, the third OnGo2HiddenLevel call sets hasEnter.
	/// </summary>
	public int resurgenceTimes = 3;

	private GameObject tap;
	private Vector3 initPos;
	private Vector3 _standardScale;
	/// <summary>
	/// _dx is the direction of the bobbing (+1 or -1), _flyX is the phase from 0 to 1, and _flyY is
	/// the sine of that phase. All three are used only by Update.
	/// </summary>
	private int _dx = 1;
	private float _flyX = 0f;
	private float _flyY = 0f;

	KLevel l;
	KItemProduct item;
	KItemProduct _countinueKey;

	public float animateTime;
	Vector3 _originalPostion;

	/// <summary>
	/// Left, centre and right slots for the continue buttons; SetButtons puts a lone button at
	/// (0,-12) instead.
	/// </summary>
	private Vector3 _firstP = new Vector3(-215f,-12f,0);
	private Vector3 _twoP = new Vector3(-5f,-12f,0);
	private Vector3 _threeP = new Vector3(215f,-12f,0);

	private bool _hasBaseOpen;

	/// <summary>
	/// Counts continues over the widget's life; it is only ever incremented in this class.
	/// </summary>
	int _resurgence;
	/// <summary>
	/// Captures the editor-placed positions and scale before anything moves them. Update uses
	/// initPos as its anchor, and Open restores _standardScale.
	/// </summary>
	void Awake() {
		instance = this;
		initPos = village.transform.localPosition;
		_standardScale = widget.transform.localScale;
		freeBtnPosition = freeKeyBtn.transform.localPosition;
		keyBtnPosition = keyBtn.transform.localPosition;
	}

	private Vector3 freeBtnPosition;
	private Vector3 keyBtnPosition;
	/// <summary>
	/// First chooses which buttons are visible, then places them by which ones are active.
	/// freeVideoBtn is never shown or hidden here; only its current state is read. If the golden
	/// key is owned and no free continue has been used yet, only the free button shows. Otherwise a
	/// stored continue key (count of 1 or more) shows the free button. With no stored key, the buy
	/// button shows, plus the gold button except on one Android version.
	/// </summary>
	void SetButtons() {
		if (((KItemProduct)KItemManager.Instance.GetItemGroup("goldenKey").items[0]).purchased) {
			if (!freeKeyRevive) {
				keyBtn.SetActive(false);
				goldKeyBtn.SetActive(false);
				freeKeyBtn.SetActive(true);
			} else {
				if (_countinueKey.currentCount >= 1) {
					keyBtn.SetActive(false);
					goldKeyBtn.SetActive(false);
					freeKeyBtn.SetActive(true);
				} else {
					keyBtn.SetActive(true);
					goldKeyBtn.SetActive(false);
					freeKeyBtn.SetActive(false);
				}
			}
		} else {
			if (_countinueKey.currentCount >= 1) {
				keyBtn.SetActive(false);
				goldKeyBtn.SetActive(false);
				freeKeyBtn.SetActive(true);
			} else {
				keyBtn.SetActive(true);
				if (KConfig.Instance.version != KConfig.versionEnum.android_YingYongBao) {
					goldKeyBtn.SetActive(true);
				}
				freeKeyBtn.SetActive(false);
			}			
		}
		
		// The buy button gets one caption in Timer and EndLess modes and another in every other
		// mode.
		if(KGameMode.Instance != null) {
			KGameMode.ModeType m = KGameMode.Instance.modeType;
			UILabel l = keyBtn.transform.Find ("Label").GetComponent<UILabel>();
			if (m == KGameMode.ModeType.Timer || m == KGameMode.ModeType.EndLess) {
				l.text = "复活";
			} else {
				l.text = "菜园钥匙";
			}
		}
		// One visible button goes to the centre, two go to the left and right slots, and three
		// fill all three slots.
		if (goldKeyBtn.activeSelf) {
			if (freeVideoBtn.activeSelf && keyBtn.activeSelf) {
				keyBtn.transform.localPosition = _firstP;
				goldKeyBtn.transform.localPosition = _twoP;
				freeVideoBtn.transform.localPosition = _threeP;
			} else if (freeVideoBtn.activeSelf && !keyBtn.activeSelf) {
				goldKeyBtn.transform.localPosition = _firstP;
				freeVideoBtn.transform.localPosition = _threeP;
			} else if (!freeVideoBtn.activeSelf && keyBtn.activeSelf) {
				keyBtn.transform.localPosition = _firstP;
				goldKeyBtn.transform.localPosition = _threeP;
			} else if (!freeVideoBtn.activeSelf && !keyBtn.activeSelf) {
				goldKeyBtn.transform.localPosition = new Vector3(0f, -12f, 0f);
			}
			
		} else if (freeKeyBtn.activeSelf && keyBtn.activeSelf && freeVideoBtn.activeSelf){
			keyBtn.transform.localPosition = _firstP;
			freeKeyBtn.transform.localPosition = _twoP;
			freeVideoBtn.transform.localPosition = _threeP;
		} else if (freeKeyBtn.activeSelf && keyBtn.activeSelf && !freeVideoBtn.activeSelf) {
			keyBtn.transform.localPosition = _firstP;
			freeKeyBtn.transform.localPosition = _threeP;
		} else if (freeKeyBtn.activeSelf && !keyBtn.activeSelf && freeVideoBtn.activeSelf) {
			freeKeyBtn.transform.localPosition = _firstP;
			freeVideoBtn.transform.localPosition = _threeP;
		} else if (!freeKeyBtn.activeSelf && keyBtn.activeSelf && freeVideoBtn.activeSelf) {
			keyBtn.transform.localPosition = _firstP;
			freeVideoBtn.transform.localPosition = _threeP;
		} else if (freeKeyBtn.activeSelf && !keyBtn.activeSelf && !freeVideoBtn.activeSelf) {
			freeKeyBtn.transform.localPosition = new Vector3(0f, -12f, 0f);
		} else if (!freeKeyBtn.activeSelf && keyBtn.activeSelf && !freeVideoBtn.activeSelf) {
			keyBtn.transform.localPosition = new Vector3(0f, -12f, 0f);
		} else if (!freeKeyBtn.activeSelf && !keyBtn.activeSelf && freeVideoBtn.activeSelf) {
			freeVideoBtn.transform.localPosition = new Vector3(0f, -12f, 0f);
		}
		// On ios, ios91 and wp8 the price sprite is shown and the about label hidden; every other
		// version gets the reverse. Open may still hide the sprite afterwards for Rmb prices.
		if (KConfig.Instance.version != KConfig.versionEnum.ios && KConfig.Instance.version != KConfig.versionEnum.ios91 && KConfig.Instance.version != KConfig.versionEnum.wp8) {
			priceSprite.gameObject.SetActive(false);
			aboutLabel.gameObject.SetActive(true);
		} else {
			priceSprite.gameObject.SetActive(true);
			aboutLabel.gameObject.SetActive(false);
		}
	}

	void Start () {
		if (KConfig.Instance.version == KConfig.versionEnum.android_YingYongBao) {
			goldKeyBtn.SetActive(false);
		}
	}

	public override void Open() {
		base.Open();
		
		// Pauses the game while the popup is open. Update keeps animating because its motion is
		// counted per frame, not scaled by time.
		Time.timeScale = 0;
		widget.SetActive(true);
		
		l = KLevelManager.Instance.loadLevel;
		//设置关卡数
		levelNumLabel.text = l.displayName;
		
		// This must be fetched before SetButtons, which reads its currentCount.
		_countinueKey = KItemManager.Instance.GetProductByID("111");
		if (l.gameMode.modeType == KGameMode.ModeType.EndLess) {
			levelInfo.SetActive(false);
			levelTitle.SetActive(false);
			endlessInfo.SetActive(true);
			endlessTitle.SetActive(true);
			string k = string.Empty;
			// Maps the endless level's display name to a shorter place name. Any unmatched name
			// leaves levelName empty.
			switch (l.displayName) {
			case "无尽模式灵水村":
				k = "灵水村";
				break;
			case "无尽模式沙坡头" :
				k = "沙坡头";
				break;
			case "无尽模式普者黑":
				k = "普者黑";
				break;
			case "无尽模式鸡鸣岛":
				k = "鸡鸣岛";
				break;
			case "无尽模式白寺村":
				k = "白寺村";
				break;
			case "无尽模式雪乡":
				k = "雪乡";
				break;
			}
			levelName.text = k;			
		} else {
			levelInfo.SetActive(true);
			levelTitle.SetActive(true);
			endlessInfo.SetActive(false);
			endlessTitle.SetActive(false);
		}
		
		SetButtons();
		
		widget.transform.localScale = _standardScale;
		
		if(KGameMode.Instance != null) {
			KGameMode.ModeType m = KGameMode.Instance.modeType;
			// item keeps its value from an earlier Open if the mode matches none of these cases.
			switch(m) {
			case KGameMode.ModeType.Distance:
				DistanceMode();
				item = (KItemProduct)KItemManager.Instance.GetItemGroup("key").items[0];
				priceLabel.text = item.currentCost.ToString();
				break;
			case KGameMode.ModeType.Timer:
				TimerMode();
				item = (KItemProduct)KItemManager.Instance.GetItemGroup("timeKey").items[0];
				priceLabel.text = item.currentCost.ToString();
				break;
			case KGameMode.ModeType.EndLess:
				TimerMode1();
				item = (KItemProduct)KItemManager.Instance.GetItemGroup("timeKey").items[0];
				priceLabel.text = item.currentCost.ToString();
				break;
			}
		}
		
		if(KGameMode.Instance != null) {
			KGameMode.SubModeType s = KGameMode.Instance.subModeType;
			switch(s) {
			case KGameMode.SubModeType.Collect:
				CollectSubMode();
				break;
			case KGameMode.SubModeType.Distance:
				DistanceSubMode();
				break;
			case KGameMode.SubModeType.Score:
				ScoreSubMode();
				break;
			}
		}
		
		if (KGameMode.Instance != null && item != null) {
			switch (item.currentCurrency) {
			case KItemProduct.Currency.Coin:
				priceSprite.spriteName = "coin";
				break;
			case KItemProduct.Currency.Gem:
				priceSprite.spriteName = "gem";
				break;
			// Rmb prices hide the currency sprite, overriding what SetButtons chose.
			case KItemProduct.Currency.Rmb:
				priceSprite.gameObject.SetActive(false);
				break;
			}
		}
	}

	void TimerMode() {
		clock.SetActive(true);
		flag.SetActive(false);
		modeLabel.text = "限时收集";
		info.text = "加时15秒继续飞奔闯关";
	}
	void TimerMode1() {
		clock.SetActive(false);
		flag.SetActive(false);
		info.text = "再加50%体力继续奔跑!";
	}

	void DistanceMode() {
		clock.SetActive(false);
		flag.SetActive(true);
		modeLabel.text = "终点收集";
		info.text = "进入后菜园收获大量食材";
	}
	void CollectSubMode() {
		collectWidget.SetActive(true);
		scoreWidget.SetActive(false);
		GameObject[] goArr = collect;
		KGameMode.ItemInfo[] infoArr = KGameMode.Instance.itemInfos;
		// Fills one slot per required item and hides the rest. For example, with 3 slots and 2
		// infos, slots 0 and 1 are filled and slot 2 is hidden.
		for (int i = 0; i < goArr.Length; ++i) {
			if (i < infoArr.Length) {
				goArr[i].SetActive(true);
				numLabel[i].text = infoArr[i].currentCount.ToString();
				requiredNumLabel[i].text = "/"+infoArr[i].requiredCount.ToString();
				itemIconArr[i].spriteName = infoArr[i].category;
				itemIconArr[i].MakePixelPerfect();
			} else {
				goArr[i].SetActive(false);
			}
		}
	}

	void ScoreSubMode() {
		collectWidget.SetActive(false);
		scoreWidget.SetActive(true);
		modeLabel.text = "限时得分";
		// Endless runs show the current score; other modes show the target score.
		if (l.gameMode.modeType == KGameMode.ModeType.EndLess) {
			scoreInfoLabel.text = "得分";
			scoreLabel1.text = KGameManager.Instance.gameScore.ToString();
		} else {
			scoreInfoLabel.text = "得分达到";
			scoreLabel1.text = KLevelManager.Instance.loadLevel.gameMode.requiredScore.ToString();
		}
	}

	void DistanceSubMode() {
		collectWidget.SetActive(false);
		scoreWidget.SetActive(true);
		modeLabel.text = "限时抵达";
		scoreInfoLabel.text = "距离达到";
		scoreLabel1.text = KLevelManager.Instance.loadLevel.gameMode.requiredDistance.ToString();
	}

	public void GoldenGo2HiddenLevel() {
		isInGoldenKey = true;
		Go2HiddenLevel ();
	}

	public void FreeVideoGoHiddenLevel() {
		KPlatform.Instance.VideoAD (0);
	}

	/// <summary>
	/// With the golden key owned and no free continue used yet, this goes through the purchase
	/// flow. Otherwise it spends one stored key, saves it and continues at once. It does not check
	/// the count itself; it relies on SetButtons showing this button only when a key is available.
	/// </summary>
	public void FreeGo2HiddenLevel() {
		if (!freeKeyRevive && ((KItemProduct)KItemManager.Instance.GetItemGroup("goldenKey").items[0]).purchased) {
			isInFreeKey = true;
			Go2HiddenLevel();
		} else {
			_countinueKey.currentCount --;
			_countinueKey.Save();
			OnGo2HiddenLevel();
		}
	}
	
	/// <summary>
	/// Only starts the purchase. The continue happens later in BuyResponse, and nothing happens
	/// when no game mode exists.
	/// </summary>
	public void Go2HiddenLevel() {
		if(KGameMode.Instance != null) {
			KGameMode.ModeType m = KGameMode.Instance.modeType;
			if( m == KGameMode.ModeType.Timer || m == KGameMode.ModeType.EndLess) {
				BuykeyWidget.instance.BuyTimeKey();
			} else {
				BuykeyWidget.instance.BuyHiddenLevelKey();
			}
		}
	}
	
	/// <summary>
	/// Mode flags are tested with bitwise AND, and EndLess is tested by equality. Close runs before
	/// ContinueGame, so the time scale is already back to 1.
	/// </summary>
	public void OnGo2HiddenLevel() {
		if(KGameMode.Instance != null) {
			KGameMode.ModeType m = KGameMode.Instance.modeType;
			if((m & KGameMode.ModeType.Distance) != 0) {
				KSoundManager.PlayInterlude(ac, true);
				KGameCamera.Instance.enabled = true;
			}
			if((m & KGameMode.ModeType.Timer) != 0) {
				KGameMode.Instance.AddExtraTime(15f);
			}
			if (m == KGameMode.ModeType.EndLess) {
				KGameMode.Instance.AddExtraHp(2f);
			}
			
			Close();
			_resurgence++;
			if (_resurgence >= resurgenceTimes) {
				hasEnter = true;
			}
			
			KGameManager.Instance.ContinueGame();
		}
	}
	public override void Close() {
		base.Close();
		Time.timeScale = 1;

		// Slides the panel 800 units up in local space with easeInBack; the tween then calls
		// OnClose on this object.
		iTween.MoveTo(widget, iTween.Hash(
			"x", _originalPostion.x, "y", _originalPostion.y+800, "time", animateTime, "islocal", true, 
			"easetype", iTween.EaseType.easeInBack, 
			"oncomplete", "OnClose", "oncompletetarget", gameObject));
	}
	
	public void OnClose() {
		widget.SetActive(false);
		widget.transform.localPosition = _originalPostion;
	}
	
	/// <summary>
	/// _flyX ramps 0 to 1 and back in steps of 0.005, which is 200 frames each way, moving x by up
	/// to 25 units. The y offset is 10·_dx·sin(2π·_flyX), so the return trip mirrors the arc. For
	/// example, at phase 0.25 going forward, y is +10.
	/// </summary>
	void Update() {
		_flyY = Mathf.Sin(_flyX*2f*Mathf.PI);
		_flyX += _dx*0.005f;
		if(_flyX >= 1f) {
			_flyX = 1f;
			_dx = -1;
		}
		if(_flyX <= 0f) {
			_flyX = 0f;
			_dx = 1;
		}
		village.transform.localPosition = new Vector3(initPos.x + 25f*_flyX, initPos.y + 10f*_dx*_flyY, initPos.z);
	}
	
	/// <summary>
	/// Ends the run as a failure first. A completed mode or an endless run is then completed again,
	/// with the success screen and possibly the reward screen. Unlike the other handlers, this one
	/// does not check KGameMode.Instance for null.
	/// </summary>
	public void CloseBtn() {
		KGameManager.Instance.FinishGame(false);
		KSoundManager.StopMusic();
		if(KGameMode.Instance.completed || KGameMode.Instance.modeType == KGameMode.ModeType.EndLess) {
			KGameMode.Instance.Complete();
			KGameManager.Instance.FinishGame();
			if (KGameMode.Instance.modeType == KGameMode.ModeType.EndLess) {
				EndlessSuccessWidget.instance.Open();
			} else {
				SuccessWidget.instance.Open();
			}
			int score = l.currentScore;
			// Opens the reward screen if any unclaimed endless reward threshold is met.
			// Short-circuit evaluation reads endlessScoreNeeded only as far as needed.
			if ((KConfig.Instance.hasEndlessRew1 == false && score >= KGameMode.Instance.endlessScoreNeeded[0]) ||
			    (KConfig.Instance.hasEndlessRew2 == false && score >= KGameMode.Instance.endlessScoreNeeded[1]) ||
			    (KConfig.Instance.hasEndlessRew3 == false && score >= KGameMode.Instance.endlessScoreNeeded[2])) {
				RewardWidget.instance.Open();
			}
		} else {
			FailWidget.instance.Open();
		}
		
		Close();
	}
	
	/// <summary>
	/// Hides the panel at once, with no tween and no time-scale change.
	/// </summary>
	public void OnHide() {
		widget.SetActive(false);
	}
	/// <summary>
	/// Subscribed only while the widget is enabled. Every response, failed or not and for any
	/// product, clears isInFreeKey and sets freeKeyRevive. Only a successful purchase of one of the
	/// three key items continues the run.
	/// </summary>
	void BuyResponse(KItemProduct ip, bool flag, string info) {
		isInFreeKey = false;
		freeKeyRevive = true;
		if (flag) {
			if (ip.itemName == "continueKey" || ip.itemName == "timeContinueKey" 
			    || ip.itemName == "goldenKey"
			    ) {
				OnGo2HiddenLevel();
			}
		}
	}

	void OnEnable() {
		KItemManager.OnBuyProductResponse += BuyResponse;
	}

	void OnDisable() {
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}
	
}
