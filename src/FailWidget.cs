/*
 * Shows the level-failed panel. Open reads the loaded level, plays the fail clip, shows one random
 * mark and slides the panel in from 1000 units above. It then fills the mode and goal displays and
 * sets up the recommended-item slot. BuyItemInit, BuyItem and BuyResponse share ip and the
 * one-element tempItem array. A successful purchase reported through
 * KItemManager.OnBuyProductResponse, which is subscribed only while enabled, marks the item for
 * use and redraws the slot. The other public methods route to purchase, skill or clothing screens.
 */
using UnityEngine;

public class FailWidget : NGUIWidget {
	public static FailWidget instance;

	public UILabel levelLabel;
	
	// mode display
	public UnityEngine.GameObject clock;
	public UnityEngine.GameObject flag;
	
	// collect
	public UnityEngine.GameObject collectWidget;
	public UnityEngine.GameObject scoreWidget;
	public UnityEngine.GameObject[] collect;
	public UISprite[] itemIconArr;
	public UILabel[] numLabel;
	public UILabel[] requiredNumLabel;
	
	// score dist
	public UILabel scoreInfoLabel;
	public UILabel scoreLabel1;
	
	public UnityEngine.AudioClip fail;
	
	// buy item
	public UISprite buyItemSprite;
	public UnityEngine.GameObject buyItemAdd;
	public UnityEngine.GameObject buyItemOK;
	public UnityEngine.GameObject buyItemNumBg;
	public UILabel buyItemNum;
	public UnityEngine.GameObject buyItemInfinity;
	
	public UILabel modeLabel;
	
	public UISprite[] mark;
	
	public float animateTime;
	private Vector3 _originalPostion;
	
	private KLevel l;
	private KItemProduct ip;
	/// <summary>
	/// This is a single-slot array so it can be passed with index 0 to BuyItemWidget.Open. It is
	/// filled from the level's recommended item only while empty, so later opens reuse the item
	/// stored first.
	/// </summary>
	private KItem[] tempItem = new KItem[]{null};
	
	public override void Open(){
		base.Open ();
		if(KConfig.Instance .version == KConfig.versionEnum.android360){
			LeaderboardWidget.instance.Open();
		}
		l = KLevelManager.Instance.loadLevel;
		KSoundManager.PlayInterlude(fail,false);
		widget.SetActive(true);
		// Range with int bounds excludes the upper bound, so r is 0, 1 or 2 and only the first
		// three marks can ever be shown.
		int r = Random.Range(0,3);
		for(int i=0;i<mark.Length;i++){
			if(i == r){
				mark[i].gameObject.SetActive(true);
			}else{
				mark[i].gameObject.SetActive(false);
			}
		}
		iTween.MoveFrom(widget,iTween.Hash("x",_originalPostion.x,"y", _originalPostion.y+1000,
				"time", animateTime,"islocal", true,
				"easetype", iTween.EaseType.easeOutBack	));
		
		levelLabel.text = l.displayName;
		
		switch(l.modeType){
		case KGameMode.ModeType.Distance:
			DistanceMode();
			break;
		case KGameMode.ModeType.Timer:
			TimerMode();
			break;
		}
		// Sub-mode setup runs after mode setup, so the Distance and Score sub-modes overwrite the
		// modeLabel text that DistanceMode or TimerMode just wrote.
		switch(l.subModeType){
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
		BuyItemInit();
	}
	public void openItems(){
		BuyPropertyWidget.instance.Open();
		// Places the purchase panel one depth above this panel so it draws on top.
		BuyPropertyWidget.instance.widget.GetComponent<UIPanel>().depth = instance.widget.GetComponent<UIPanel>().depth + 1;
	}
	
	public void openCharacterSkills(){
		// With lives left, flags send the map scene to character skills for this level, and time
		// scale is reset to 1 before loading. Otherwise the health purchase panel opens.
		if(KLife.Life > 0){
			KLaunch.bTapNextToReturnMapUI = false;
			KLaunch.bTapToCharacterSkill = true;
			KLaunch.prepareLevelName = KLevelManager.Instance.loadLevel.levelName;
			Time.timeScale = 1f;
			KLaunch.LoadLevel(MapUIController.currMap);
		}else{
			BuyHealthWidget.instance.Open();
		}
	}

	public void openCloth(){
		KLaunch.LoadLevel(MapUIController.currMap);
		KLaunch.LoadLevel("EquipmentScene");
	}
	
	private void DistanceMode(){
		clock.SetActive(false);
		modeLabel.text = "终点收集";
	}
	private void TimerMode(){
		flag.SetActive(false);
		modeLabel.text = "限时收集";
	}
	
	private void CollectSubMode(){
		scoreWidget.SetActive(false);
		KGameMode.ItemInfo[] ii = KGameMode.Instance.itemInfos;
		
		// Slots beyond the number of goal items are hidden. Used slots show the current count over
		// the required one, such as "4" and "/10".
		for(int i=0;i<collect.Length;i++){
			if(i<ii.Length){
				numLabel[i].text = ii[i].currentCount.ToString();
				requiredNumLabel[i].text = "/" + ii[i].requiredCount.ToString();
					
				itemIconArr[i].spriteName = ii[i].category;
				itemIconArr[i].MakePixelPerfect();
			}else{
				collect[i].SetActive(false);
			}
		}
		
	}
	private void DistanceSubMode(){
		collectWidget.SetActive(false);
		modeLabel.text = "限时抵达";
		scoreInfoLabel.text = "距离达到";
		scoreLabel1.text = l.gameMode.requiredDistance.ToString();
	}
	private void ScoreSubMode(){
		collectWidget.SetActive(false);
		modeLabel.text = "限时得分";
		scoreInfoLabel.text = "得分达到";
		scoreLabel1.text = l.gameMode.requiredScore.ToString();
	}
	private void BuyItemInit(){
		if(tempItem[0] == null){
			tempItem[0] = l.recommendItem;
		}
		ip = tempItem[0] as KItemProduct;
		buyItemAdd.SetActive(false);
		buyItemNumBg.SetActive(true);
		buyItemNum.gameObject.SetActive(false);
		buyItemInfinity.SetActive(false);
		// A currentCount below zero shows the infinity badge. Zero swaps the count for the add
		// button, and a positive count is shown as a number. An absent or locked item shows the
		// lock sprite.
		if(ip != null && ip.unLocked){
			buyItemOK.SetActive(! ip.unUsed);
			buyItemSprite.spriteName = ip.iconName;
			if(ip.currentCount < 0){
				buyItemInfinity.SetActive(true);
			}else if(ip.currentCount == 0){
				buyItemNumBg.SetActive(false);
				buyItemAdd.SetActive(true);
				buyItemOK.SetActive(false);
			}else{
				buyItemNum.gameObject.SetActive(true);
				buyItemNum.text = ip.currentCount.ToString();
			}
		}else{
			buyItemOK.SetActive(false);
			buyItemNumBg.SetActive(false);
			buyItemSprite.spriteName = "lock";
		}
		buyItemSprite.MakePixelPerfect();
	}
	
	public void BuyItem(){
		if(ip != null && ip.unLocked){
			if(ip.currentCount == 0){
				BuyItemWidget.instance.Open(tempItem,0);
			}else{
				// The OK mark is set from the old unUsed value before it is flipped, so each tap
				// toggles between selected (OK shown, unUsed false) and unselected. With zero in
				// stock, the purchase panel opens instead.
				buyItemOK.SetActive(ip.unUsed);
				ip.unUsed = ! ip.unUsed;
			}
		}
	}
	
	public override void Close(){
		base.Close();
		if(KConfig.Instance .version == KConfig.versionEnum.android360){
			LeaderboardWidget.instance.Close();
		}
		iTween.MoveTo(widget,iTween.Hash("x",_originalPostion.x,"y", _originalPostion.y + 800,
				"time", animateTime,"islocal", true,
				"easetype", iTween.EaseType.easeInBack,
				"oncomplete", "OnClose","oncompletetarget", gameObject
		));
	}
	public void OnClose(){
		widget.SetActive(false);
		widget.transform.localPosition = _originalPostion;
	}
	private void BuyResponse(KItemProduct itemProduct, bool flag, string info){
		if(ip != null && itemProduct.itemName == ip.itemName && flag){
			ip.unUsed = false;
			BuyItemInit();
		}
		
	}
	private void Awake(){
		instance = this;
		_originalPostion = widget.transform.localPosition;
	}
	private void OnEnable(){
		KItemManager.OnBuyProductResponse += BuyResponse;
	}
	private void OnDisable(){
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}
	
	
}
