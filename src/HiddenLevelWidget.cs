/*
 * Offers a continuation when a level ends. Open pauses time and fills the panel for the current
 * mode and goal. Go2HiddenLevel asks BuykeyWidget to buy a key. A successful purchase of either
 * key, reported through KItemManager.OnBuyProductResponse while the panel is enabled, runs
 * OnGo2HiddenLevel to resume play. CloseBtn instead ends the game and opens a result panel.
 */
using UnityEngine;

public class HiddenLevelWidget : NGUIWidget {
	
	public static HiddenLevelWidget instance;
	
	public UnityEngine.GameObject clock;
	public UnityEngine.GameObject flag;
	
	// collect
	public UnityEngine.GameObject collectWidget;
	public UnityEngine.GameObject scoreWidget;

	public UILabel scoreInfoLabel;
	public UILabel scoreLabel1;
	
	public UnityEngine.GameObject[] collect;
	public UILabel[] requiredNumLabel;
	public UILabel[] numLabel;
	public UISprite[] itemIconArr;
	
	public UILabel info;
	
	public UISprite button;
	
	public bool hasEnter;

	public UnityEngine.AudioClip ac;
	
	public float animateTime;
	private Vector3 _originalPostion;
	
	public override void Open(){
		base.Open ();
		// Time stays paused until Close sets the scale back to 1.
		Time.timeScale = 0f;
		widget.SetActive(true);
		
		if(KGameMode.Instance != null){
			switch(KGameMode.Instance.modeType){
			case KGameMode.ModeType.Distance:
				DistanceMode();
				break;
			case KGameMode.ModeType.Timer:
				TimerMode();
				break;
			}
			switch(KGameMode.Instance.subModeType){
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
	}
	
	private void TimerMode(){
		clock.SetActive(true);
		flag.SetActive(false);
		
		info.text = "加时15秒继续飞奔闯关";
		button.spriteName = "timeSaveButton";
		// MakePixelPerfect resizes the sprite to match its new image.
		button.MakePixelPerfect();

	}
	
	private void DistanceMode(){
		clock.SetActive(false);
		flag.SetActive(true);
		info.text = "进入后菜园收获大量食材";
		button.spriteName = "hiddenLevelBtn";
		button.MakePixelPerfect();
	}
	
	
	private void CollectSubMode(){
		collectWidget.SetActive(true);
		scoreWidget.SetActive(false);
		
		KGameMode.ItemInfo[] ii = KGameMode.Instance.itemInfos;
		
		for(int i=0;i<collect.Length;i++){
			if(i<ii.Length){
				// Used slots are reactivated here, so a slot hidden by an earlier open comes back
				// when the goal count grows.
				collect[i].SetActive(true);
				numLabel[i].text = ii[i].currentCount.ToString();
				requiredNumLabel[i].text = "/" + ii[i].requiredCount.ToString();
					
				itemIconArr[i].spriteName = ii[i].category;
				itemIconArr[i].MakePixelPerfect();
			}else{
				collect[i].SetActive(false);
			}
		}
	
	}
	
	private void ScoreSubMode(){
		collectWidget.SetActive(false);
		scoreWidget.SetActive(true);
		scoreInfoLabel.text = "得分达到";
		scoreLabel1.text = KLevelManager.Instance.loadLevel.gameMode.requiredScore.ToString();
	}
	
	
	private void DistanceSubMode(){
		collectWidget.SetActive(false);
		scoreWidget.SetActive(true);
		scoreInfoLabel.text = "距离达到";
		scoreLabel1.text = KLevelManager.Instance.loadLevel.gameMode.requiredDistance.ToString();
	}
	
	/// <summary>
	/// 进入隐藏关卡
	/// </summary>
	public void Go2HiddenLevel()
	{
		if(KGameMode.Instance != null){
			KGameMode.ModeType m = KGameMode.Instance.modeType;
			// Timer levels buy the time key and other modes buy the hidden-level key. Without a
			// game mode, nothing happens.
			if(m == KGameMode.ModeType.Timer)
			{
				BuykeyWidget.instance.BuyTimeKey();
			}else{
				BuykeyWidget.instance.BuyHiddenLevelKey();
			}
		}
	}
	
	/// <summary>
	/// 隐藏关卡世界道具购买成功后的逻辑
	/// </summary>
	public void OnGo2HiddenLevel(){
		
		if(KGameMode.Instance != null){
			KGameMode.ModeType m = KGameMode.Instance.modeType;
			// The mode is tested as bit flags, so a value with both bits runs both actions. The
			// timer gains 15, the amount quoted in TimerMode's text.
			if((m & KGameMode.ModeType.Distance) != 0)
			{
				KSoundManager.PlayInterlude(ac,true);
				KGameCamera.Instance.enabled = true;
			}
			if((m & KGameMode.ModeType.Timer) != 0){
				KGameMode.Instance.AddExtraTime(15);
			}
			Close();
			hasEnter = true;
			KGameManager.Instance.ContinueGame();
		}
	}
	
	
	public override void Close(){
		base.Close();
		// Time scale is restored before the slide-out tween starts, which would otherwise run
		// under a paused clock.
		Time.timeScale = 1f;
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
	
	public void CloseBtn(){
		// The game is finished with false, and the result panel then depends on completion.
		// Endless mode opens the endless success panel, other completed modes open the normal one,
		// and an uncompleted run opens the village end panel.
		KGameManager.Instance.FinishGame(false);
		KSoundManager.StopMusic();
		if(KGameMode.Instance.completed){
			if(KGameMode.Instance.modeType == KGameMode.ModeType.EndLess){
				EndlessSuccessWidget.instance.Open();
			}
			else {
				SuccessWidget.instance.Open();
			}
		}else{
			VillageEndWidget.instance.Open();
		}
		Close();
	}
	
	public void OnHide(){
		widget.SetActive(false);
	}
	
	private void BuyResponse(KItemProduct ip,bool flag, string info){
		if(flag){
			// Only successful purchases of the two continue keys resume play. Other products
			// reported on the shared event are ignored.
			if(ip.itemName == "continueKey" || ip.itemName == "timeContinueKey"){
				OnGo2HiddenLevel();
			}
		}
	}
	
	private void Awake(){
		instance = this;
	}
	private void Start(){
	}
	private void OnEnable(){
		KItemManager.OnBuyProductResponse += BuyResponse;
	}
	private void OnDisable(){
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}
}
