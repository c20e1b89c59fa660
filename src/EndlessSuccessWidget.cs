/*
 * Shows the level-complete panel. Open scales the panel in, fills the score, coin and bonus
 * labels, and then branches on game mode. For star levels it maps the grade to a fill target and a
 * star count. When the scale-in tween finishes, OnSuccessShow sets staggered start times, and
 * Update calls animateStars each frame until the last star bounces. For endless mode it hides the
 * stars, shows a global percentile notice, and builds a ten-row ranking from the leaderboard plus
 * the player's score through RankInit, then InitScrollView. Next and Share act on the level cached
 * in Open.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessSuccessWidget : NGUIWidget {
	/// <summary>
	/// Assigned in Awake to the most recently awoken instance.
	/// </summary>
	public static EndlessSuccessWidget instance;
	public GameObject nextButton;
	public UILabel successScoreLabel;
	public UILabel coinLabel;
	public UILabel levelLabel;
	public AudioClip success;
	
	public UILabel extraScoreLabel;
	public GameObject extraScore;
	public UILabel extraCoinLabel;
	public GameObject extraCoin;
	
	public UISprite[] starSprite;	
	public GameObject[] singleStars;
	public GameObject shareBtn,rePlayBtn;
	public UISprite shareSprite,rePlaySprite;
/////////////////////////////////////
	public float maxStarAnimationTime = 2.0f;
	
	public GameObject healthSprite;
	public GameObject[] stars;
	public GameObject levelNotice;
	public UILabel endlessTitle;
	public UILabel endlessNotice;
	public UILabel shareLabel;
	public GameObject shareReward;

	//for reward
	[HideInInspector]
	public int lastHighestGrade=0;
	private bool shareWithGemsFlag = false; //每一关的分享只能得到一次奖励

	//将图片的原始宽高
	private Vector3 _standardScaleSuccess;	

	/// <summary>
	/// Level cached in Open and read later by OnSuccessShow, RankInit, InitScrollView,
	/// animateStars, addStar, Next and Share.
	/// </summary>
	private KLevel l;
	public GameObject starFX;
	
	/// <summary>
	/// Start times of the three star fills. OnSuccessShow sets them, and each follows the previous
	/// one by _needAnimationTime/starNum seconds.
	/// </summary>
	private float _startTime0 = 0.0f;
	private float _startTime1 = 0.0f;
	private float _startTime2 = 0.0f;
	private int starNum = 0;	//表示达成三等级的星数
	private bool _needAnimationStar = false;	//需要播放星星动画
	private float _finalFillAmount;	//游戏得分所达到的星星数
	private float _needAnimationTime; //星星动画需要时间
	
	/// <summary>
	/// One-shot flags so each star's bounce runs once. Open() clears them so every opening animates again.
	/// </summary>
	private bool _bonce1 = false;
	private bool _bonce2 = false;
	private bool _bonce3 = false;
	/// <summary>
	/// Captured in Awake. Open offsets copies of these values, so the buttons never drift across
	/// repeated openings.
	/// </summary>
	private Vector3 rePlayBtnPosition;
	private Vector3 shareBtnPosition;
	public AudioClip[] starSFX;
	/// <summary>
	/// Percentile shown in the endless notice, reused later in the Share message.
	/// </summary>
	private float endlessPercent;


	//斜排行榜

	public GameObject itemPrefab;
	
	public UIScrollView scrollView;
	
	//The parent of all the generated items
	public Transform grid;
	public KLeaderItem[] rankItems;
	
	/// <summary>
	/// Merged ranking holding the loaded leaderboard entries plus the player, trimmed by RankInit.
	/// The capacity of 11 fits ten entries plus the player before trimming.
	/// </summary>
	private List<KLeaderBoard.UserData> currUserDataList = new List<KLeaderBoard.UserData>(11);
	/// <summary>
	/// One-based position of the player's entry in currUserDataList, compared with each row's rank
	/// in InitScrollView.
	/// </summary>
	private int myRank;
	void Start() {

	}

	public override void Open() {
		base.Open();

		if (KConfig.Instance.version == KConfig.versionEnum.android360) {
			LeaderboardWidget.instance.Open();
		}
		KSoundManager.PlayInterlude(success, false);
		widget.SetActive(true);
		// Resets to the Awake scale before ScaleFrom, which animates from zero up to the current
		// scale, so every opening ends at the same size.
		widget.transform.localScale = _standardScaleSuccess;

		// OnSuccessShow runs only when this 0.5 s tween completes, so star timing starts after the
		// panel has grown in.
		iTween.ScaleFrom(widget, iTween.Hash("x", 0.0f, "y", 0.0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnSuccessShow", "oncompletetarget", gameObject));
		   						
		l = KLevelManager.Instance.loadLevel;
		levelLabel.text = l.displayName;
		_bonce1 = false;
		_bonce2 = false;
		_bonce3 = false;
		
		// The stars start empty. In endless mode nothing refills them, because starNum stays 0 and
		// animateStars then matches no branch.
		starSprite[0].fillAmount = 0.0f;
		starSprite[1].fillAmount = 0.0f;
		starSprite[2].fillAmount = 0.0f;
		
		if(l.gameMode.modeType == KGameMode.ModeType.EndLess){

			starNum=0;
			for (int k=0;k< stars.Length;k++) {
				stars[k].SetActive(false);
			}
			levelNotice.SetActive(false);
			endlessNotice.gameObject.SetActive(true);
			healthSprite.SetActive(false);
			endlessTitle.gameObject.SetActive(true);
			//获取按钮的默认位置
			Vector3 rePlayF=rePlayBtnPosition;
			// The offsets are added to the Awake positions rather than the current ones, so the
			// layout is identical however often the panel opens.
			rePlayF.x+=60.0f;
			rePlayBtn.transform.localPosition=rePlayF;
			Vector3 shareF=shareBtnPosition;
			shareF.x+=160.0f;
			shareBtn.transform.localPosition=shareF;
			//重置图片宽度
			rePlaySprite.width=304;
			shareSprite.width=254;
			
			int length=l.gameMode.endlessGlobalScore.Length;;
			float score =l.currentScore;
			if(length>0){
				// Walks the thresholds from highest to lowest and stops at the first one the score
				// meets, so the highest reached percentile wins. If none matches, endlessPercent
				// keeps its previous value and the notice text is left unchanged.
				for (int i=length-1;i>=0;i--) {
					if(score>=l.gameMode.endlessGlobalScore[i].score){

						// Percent is stored as a fraction: 0.6 becomes 60 and is shown as 60%.
						endlessPercent =l.gameMode.endlessGlobalScore[i].percent*100;

						endlessNotice.text="你超过了全球"+endlessPercent.ToString()+"%的玩家哦!";
						break;
					}
				}
			}else{
				print ("error: l.gameMode.endlessGlobalScore.Length==0 for endless ");
			}
			
			
			// The display name picks both the ranking title and the top list passed to LoadLocal.
			// An unmatched name changes neither.
			switch(l.displayName){
			
			case "无尽模式灵水村": 
				endlessTitle.text="灵水村排行榜";
				KLeaderBoard.Instance.LoadLocal(KLeaderBoard.Instance.topList1);
				break;
			
			case "无尽模式沙坡头": 
				endlessTitle.text="沙坡头排行榜";
				KLeaderBoard.Instance.LoadLocal(KLeaderBoard.Instance.topList2);
				break;
			
			case "无尽模式普者黑":
				endlessTitle.text="普者黑排行榜";
				KLeaderBoard.Instance.LoadLocal(KLeaderBoard.Instance.topList3);
				break;
			
			case "无尽模式鸡鸣岛": 
				endlessTitle.text="鸡鸣岛排行榜";
				KLeaderBoard.Instance.LoadLocal(KLeaderBoard.Instance.topList4);
				break;
			
			case "无尽模式白寺村": 
				endlessTitle.text="白寺村排行榜";
				KLeaderBoard.Instance.LoadLocal(KLeaderBoard.Instance.topList5);
				break;
			
			case "无尽模式雪乡": 
				endlessTitle.text="雪乡排行榜";
				KLeaderBoard.Instance.LoadLocal(KLeaderBoard.Instance.topList6);
				break;
			}
			// RankInit must run before InitScrollView, which reads the sorted list and myRank that
			// RankInit produces.
			RankInit();

			InitScrollView();
		}else{
			for (int k=0;k< stars.Length;k++) {
				stars[k].SetActive(true);
			}
			levelNotice.SetActive(true);
			endlessNotice.gameObject.SetActive(false);
			healthSprite.SetActive(false);
			endlessTitle.gameObject.SetActive(false);
			
			// Restores the Awake positions and the narrower button widths used for star levels.
			rePlayBtn.transform.localPosition= rePlayBtnPosition;
			shareBtn.transform.localPosition= shareBtnPosition;
			rePlaySprite.width=222;
			shareSprite.width=162;

			// Grades 0 to 6 map to a fill target and a star count; for example, grade 4 gives 0.67
			// and two stars. Any other grade leaves both values as they were.
			int g = l.currentGrade;
			switch (g) {
			case 0:
				_finalFillAmount = 0.0f;
				starNum = 0;
				break;
			case 1:
				_finalFillAmount = 0.15f;
				starNum = 1;
				break;
			case 2:
				_finalFillAmount = 0.33f;
				starNum = 1;
				break;
			case 3:
				_finalFillAmount = 0.5f;
				starNum = 2;
				break;
			case 4:
				_finalFillAmount = 0.67f;
				starNum = 2;
				break;		
			case 5:
				_finalFillAmount = 0.85f;
				starNum = 3;
				break;
			case 6:
				_finalFillAmount = 1.0f;
				starNum = 3;
				break;
			}
		}



		// Grade 4 with maxStarAnimationTime 2 gives 2 × 0.67 = 1.34 s in total, split evenly per
		// star.
		_needAnimationTime = maxStarAnimationTime *_finalFillAmount;
		
		successScoreLabel.text = l.currentScore.ToString();
		
		// Adds the run to the running endless total. It records the run as the best endless score
		// when it meets or beats the stored "endlessScore" value, so ties count.
		if(l.modeType == KGameMode.ModeType.EndLess){
			KConfig.Instance.endlessTotalScore += l.currentScore;
			int endlessGolbalScore = KGameState.GetInt("endlessScore", 0);
			if(l.currentScore >= endlessGolbalScore){
				KConfig.Instance.endlessScore = l.currentScore;
			}
		}		

		coinLabel.text = l.currentCoin.ToString();
		
		// Next is hidden in endless mode and when there is no following level, and Next reads that
		// following level.
		if (KLevelManager.Instance.nextLevel != null && l.gameMode.modeType != KGameMode.ModeType.EndLess) {
			nextButton.SetActive(true);
		} else {
			nextButton.SetActive(false);
		}

		//如果已经过了该关则为分享， 以前没打过的则为炫耀
		if (l.lastCompleted) {
			shareLabel.text = "分享";
			//如果一次没过则还不得分享奖励
			shareWithGemsFlag = true;
		}else {
			shareLabel.text = "炫耀";
			shareWithGemsFlag = false;
			// On iOS, a first clear of a level whose number is a multiple of ten calls KPlatform
			// Review.
			if (KConfig.Instance.version == KConfig.versionEnum.ios && l.levelNumber % 10 == 0) {
				KPlatform.Instance.Review();
			}
		}
		// The badge shows while today's share reward is still unclaimed.
		shareReward.SetActive(!KConfig.Instance.hasGetDayShareReward);
		
		// Hides the share button for the listed Android channels and for the wp8, Yidong and
		// Liantong versions. Nothing here shows it again.
		if (KConfig.androidChannelSelected == KConfig.ChannelName.channel_JinLi || KConfig.androidChannelSelected == KConfig.ChannelName.channel_UC || KConfig.androidChannelSelected == KConfig.ChannelName.channel_Baidushoujizhushou || KConfig.androidChannelSelected == KConfig.ChannelName.channel_Baidutieba || KConfig.androidChannelSelected == KConfig.ChannelName.channel_duoku || KConfig.androidChannelSelected == KConfig.ChannelName.channel_955 ||KConfig.androidChannelSelected == KConfig.ChannelName.channel_meituyouxi)
		{ 
			shareBtn.SetActive(false);
		} else if( KConfig.Instance.version ==  KConfig.versionEnum.wp8 ||  KConfig.Instance.version ==  KConfig.versionEnum.androidYidong ||  KConfig.Instance.version ==  KConfig.versionEnum.androidLiantong)
		{
			shareBtn.SetActive(false);
		}
		
		
		
		// The bonus percentage sums the outfit combo, the character skill and, when a product is
		// equipped, skill entry 3 at the next item level. A total of 0.15 shows as "+15%".
		float combo = 0.0f;
		if (KGameMode.Instance.product != null) {
			combo = KStuntClothProperty.Instance.clothScoreCombo + KFuncCharacterSkill.Instance.extraScore + KGameMode.Instance.product.GetSkillInfoByLevel(KGameMode.Instance.product.currentItemLevel+1)[3].skillValue;
		} else {
			combo = KStuntClothProperty.Instance.clothScoreCombo + KFuncCharacterSkill.Instance.extraScore;
		}
		if (combo != 0.0f) {
			extraScore.SetActive(true);
			float sc = 100.0f * combo;
			string stext = "+" + sc.ToString() + "%";
			extraScoreLabel.text = stext;
 		
			// Places the bonus label right of the score by its digit count. For example, 12345 has
			// 5 characters, giving x = 149, and eight or more characters use 200. The y and z
			// values come from this panel's own transform.
			char[] chars = successScoreLabel.text.ToCharArray(); 
			int num = chars.Length;
			switch (num) {
			case 1:
			case 2:
			case 3:
				extraScoreLabel.transform.localPosition = new Vector3(96.0f, transform.localPosition.y, transform.localPosition.z);
				break;
			case 4:
				extraScoreLabel.transform.localPosition = new Vector3(125.0f, transform.localPosition.y, transform.localPosition.z);
				break;
			case 5:
				extraScoreLabel.transform.localPosition = new Vector3(149.0f, transform.localPosition.y, transform.localPosition.z);
				break;
			case 6:
				extraScoreLabel.transform.localPosition = new Vector3(168.0f, transform.localPosition.y, transform.localPosition.z);
				break;
			case 7:
				extraScoreLabel.transform.localPosition = new Vector3(184.0f, transform.localPosition.y, transform.localPosition.z);
				break;
			default:
				extraScoreLabel.transform.localPosition = new Vector3(200.0f, transform.localPosition.y, transform.localPosition.z);
				break;
			}
		} else {
			extraScore.SetActive(false);
			extraScoreLabel.text = string.Empty;
		}
		
		// Same scheme as the score bonus, using skill entry 4 for coins.
		float coin = 0.0f;
		if (KGameMode.Instance.product != null) {
			coin = KFuncCharacterSkill.Instance.extraCoin + KGameMode.Instance.product.GetSkillInfoByLevel(KGameMode.Instance.product.currentItemLevel+1)[4].skillValue;
		} else {
			coin = KFuncCharacterSkill.Instance.extraCoin;
		}
		if (coin != 0.0f) {
			extraCoin.SetActive(true);
			
			float sc = 100.0f * coin;
			string stext = "+" + sc.ToString() + "%";
			extraCoinLabel.text = stext;
		} else {
			extraCoin.SetActive(false);
			extraCoinLabel.text = string.Empty;
		}
		
		// Each opening adds one to KLife.Life.
		KLife.Life++;
	}

	/// <summary>
	/// Repeats the share-badge check from Open, so the badge can update while the panel stays open.
	/// </summary>
	public void RefreshShareReward() {
		shareReward.SetActive(!KConfig.Instance.hasGetDayShareReward);
	}
	
	/// <summary>
	/// Tween callback named in Open. The stars run back to back: with starNum 2 and 1.34 s,
	/// _startTime1 is 0.67 s after _startTime0, and _startTime2 is a further 0.67 s later.
	/// </summary>
	public void OnSuccessShow() {

		_startTime0 = Time.time;
		_startTime1 = _startTime0 + _needAnimationTime/starNum;
		_startTime2 = _startTime1 + _needAnimationTime/starNum;

		_needAnimationStar = true;
		// The reward panel opens when a non-endless level reaches grade 6 and lastHighestGrade was
		// not 6.
		if (l.currentGrade == 6 && lastHighestGrade != 6 && KGameMode.Instance.modeType != KGameMode.ModeType.EndLess) {
			RewardWidget.instance.Open();
		}
	}

	/// <summary>
	/// Builds the player's entry from the current score, merges it with allUserDataList, and sorts
	/// the result by high score, highest first.
	/// </summary>
	void RankInit(){
		currUserDataList.Clear();
		
		KLeaderBoard.UserData userData = new KLeaderBoard.UserData();
		userData.userName = "我";
		userData.userIcon = KPlayerManager.Instance.majorPlayerKey;
		userData.highScore = l.currentScore;
		
		currUserDataList.AddRange(KLeaderBoard.Instance.allUserDataList);
		currUserDataList.Add(userData);
		currUserDataList.Sort((KLeaderBoard.UserData x, KLeaderBoard.UserData y) => {
			return y.highScore.CompareTo(x.highScore);
		});
		// Trims back to ten with the player kept in. If the player landed 11th, the 10th entry is
		// dropped so the player shows at rank 10; otherwise the 11th goes. Reading index 10 needs
		// at least eleven entries after the merge.
		if (currUserDataList[10].userName == "我") {
			currUserDataList.RemoveAt(9);
		} else {
			currUserDataList.RemoveAt(10);
		}

		// myRank ends as the one-based index of the last entry carrying the player's name.
		for (int i = 0; i < currUserDataList.Count; i++) {
			if (currUserDataList[i].userName == "我") {
				myRank = i+1;
			}
		}


	}
	void InitScrollView(){ 
		
		// Children are destroyed from the last index down, because DestroyImmediate removes each
		// one at once and shifts the later indices.
		if (grid.childCount > 0) {
			for (int i = grid.childCount - 1; i >= 0; i--) {
				NGUITools.DestroyImmediate(grid.GetChild(i).gameObject);
			}
		}
		// Exactly ten rows are built from entries 0 to 9, so currUserDataList must hold at least
		// ten.
		rankItems=new KLeaderItem[10];

		for (int i=0; i< 10; i++) {

			KLeaderItem cloneItem = CreateItem(itemPrefab);
			cloneItem.transform.parent=grid;

			cloneItem.headIcon.spriteName = currUserDataList[i].userIcon;
			cloneItem.nameLabel.text = currUserDataList[i].userName;
			cloneItem.scoreLabel.text = currUserDataList[i].highScore.ToString();
			cloneItem.rankLabel.text = (i+1).ToString();

			// Each button is named after its rank, for example "3".
			cloneItem.getButton.name=(i+1).ToString();
	
			//temp root active for btn
			cloneItem.rankNum=i+1;
			// UIDragScrollView lets a drag that starts on a row's button scroll the list.
			cloneItem.getButton.AddComponent<UIDragScrollView>();

			// Only the row whose rank equals myRank is flagged as the player's.
			if (myRank == i+1) {
				cloneItem.InitItem(l, myRank,true);
			} else {
				cloneItem.InitItem(l, myRank,false);
			}
			cloneItem.SetState(l);
		
			cloneItem.transform.localScale=Vector3.one;
			rankItems[i]=cloneItem;

		}

		//设置可拖拽的UIRoot
		scrollView.GetComponent<UIScrollView>().ResetPosition();
		// Lays out the grid once, after all ten rows are parented to it.
		scrollView.GetComponentInChildren<UIGrid>().Reposition();
		
	}

	/// <summary>
	/// Mirrors Open by also closing the leaderboard opened on android360.
	/// </summary>
	public override void Close() {


		base.Close();


		if (KConfig.Instance.version == KConfig.versionEnum.android360) {
			LeaderboardWidget.instance.Close();
		}
	}
	
	public void Next() {
		KLaunch.level = l;
		// For these five level names, KConfig.endlessNext is set before leaving.
		if(l.levelName=="level 3"||l.levelName=="level 33"||l.levelName=="level 63"||l.levelName=="level 93"||l.levelName=="level 128"){
			KConfig.endlessNext = true;
		}
		// If the next level is "level 8", its guide hasn't been shown and it isn't completed,
		// "LevelMap 1" loads directly and the usual next-level setup is skipped.
		if(KLevelManager.Instance.nextLevel.levelName.Equals("level 8") && !KConfig.Instance.bAlreadyShowLevel7Guide && !KLevelManager.Instance.nextLevel.completed) 
		{
			KLaunch.LoadLevel("LevelMap 1");
			return;
		}
		
		// Otherwise the current map reloads with the next level's name queued in KLaunch.
		KLaunch.bTapNextToReturnMapUI = true;
		KLaunch.prepareLevelName = KLevelManager.Instance.nextLevel.levelName;
		KLaunch.LoadLevel(MapUIController.currMap);
	}

	public void Share() {

		if (KConfig.Instance.version != KConfig.versionEnum.androidYidong) {
			Application.CaptureScreenshot("shareScreenshot.png");
			// Grants two stones once per opening, and only when the level was not completed
			// before. Setting the flag blocks repeats, and the label switches to the plain share
			// text.
			if ( !l.lastCompleted && !shareWithGemsFlag) {
				KGameState.Stone+=2;
				shareWithGemsFlag = true;
				shareLabel.text="分享";
			}
			if (l.gameMode.modeType  == KGameMode.ModeType.EndLess) {



				KPlatform.Instance.ShowShare("我在《爸爸去哪儿》手机游戏无尽模式中分数达到了"+l.currentScore+",超过了全球"+endlessPercent+"%的玩家！要不要来挑战一下我呢？"
				                             , Application.persistentDataPath);
			}else if(l.levelName.Length==10){
				KPlatform.Instance.ShowShare("我在《爸爸去哪儿》手机游戏闯到大电影" + l.displayName + "关啦，得分" + l.currentScore + "。快来一起加入冒险吧！", 
				                             Application.persistentDataPath);
			} else {
				KPlatform.Instance.ShowShare("我在《爸爸去哪儿》手机游戏闯到" + l.displayName + "关啦，得分" + l.currentScore + "。快来一起加入冒险吧！", 
				                             Application.persistentDataPath);
			}
		}
	}

	/// <summary>
	/// Captures the panel's scale and the button positions before Open changes them; Open always
	/// works from these values.
	/// </summary>
	private void Awake() {
		instance = this;
		
		//一次开始的引用
		_standardScaleSuccess = widget.transform.localScale;
		
		rePlayBtnPosition = rePlayBtn.transform.localPosition;
		shareBtnPosition = shareBtn.transform.localPosition;
		
		_needAnimationStar = false;
	}
	
	// Update is called once per frame


	void Update() {
		// animateStars clears this flag after the last star bounces, which ends the per-frame
		// work.
		if (_needAnimationStar)
		{
			animateStars();
		}
	}
	
	/// <summary>
	/// Sets the final fill for the grade. Odd grades leave the last reached star half full, so
	/// grade 3 gives one full star and one half star.
	/// </summary>
	void addStar() {
		
		switch (l.currentGrade) {
			case 0:
				starSprite[0].fillAmount = 0.0f;
				starSprite[1].fillAmount = 0.0f;
				starSprite[2].fillAmount = 0.0f;
				break;
			case 1:
				starSprite[0].fillAmount = 0.5f;
				starSprite[1].fillAmount = 0.0f;
				starSprite[2].fillAmount = 0.0f;			
				break;
			case 2:
				starSprite[0].fillAmount = 1.0f;
				starSprite[1].fillAmount = 0.0f;
				starSprite[2].fillAmount = 0.0f;			
				break;
			case 3:
				starSprite[0].fillAmount = 1.0f;
				starSprite[1].fillAmount = 0.5f;
				starSprite[2].fillAmount = 0.0f;
				break;
			case 4:
				starSprite[0].fillAmount = 1.0f;
				starSprite[1].fillAmount = 1.0f;
				starSprite[2].fillAmount = 0.0f;				
				break;
			case 5:
				starSprite[0].fillAmount = 1.0f;
				starSprite[1].fillAmount = 1.0f;
				starSprite[2].fillAmount = 0.5f;				
				break;
			case 6:
				starSprite[0].fillAmount = 1.0f;
				starSprite[1].fillAmount = 1.0f;
				starSprite[2].fillAmount = 1.0f;
				break;
		}
	}
	
	/// <summary>
	/// Intermediate state after the first bounce when more stars follow.
	/// </summary>
	void addStar1() {
		starSprite[0].fillAmount = 1.0f;
		starSprite[1].fillAmount = 0.0f;
		starSprite[2].fillAmount = 0.0f;
	}
	
	/// <summary>
	/// Intermediate state after the second bounce in a three-star run.
	/// </summary>
	void addStar2() {
		starSprite[0].fillAmount = 1.0f;
		starSprite[1].fillAmount = 1.0f;
		starSprite[2].fillAmount = 0.0f;
	}
	
	/// <summary>
	/// Each star fills linearly over its slice of _needAnimationTime up to _finalFillAmount, then
	/// bounces and snaps to its next state. With grade 4, star 0 reaches 0.67 at 0.67 s and snaps
	/// full; star 1 then repeats the fill, and addStar sets both stars full.
	/// </summary>
	void animateStars(){
	
		if (starNum == 1) {
			if (_startTime0 + _needAnimationTime < Time.time  && !_bonce1){
				bounceOneStar(0);
				addStar();
				_bonce1 = true;
				// Only the last star's bounce ends the animation.
				_needAnimationStar = false;
			} else {
				starSprite[0].fillAmount = ((Time.time - _startTime0)/_needAnimationTime * _finalFillAmount);
			}			
		}
		
		if (starNum == 2) {
			if (_startTime0 + _needAnimationTime/2.0f < Time.time && !_bonce1) {
				bounceOneStar(0);
				addStar1();
 				_bonce1 = true;
			}
			// Fill updates stop once a star's slice ends, so the value it snapped to is not
			// overwritten.
			if (_startTime0 + _needAnimationTime/2.0f > Time.time) {
				starSprite[0].fillAmount = ((Time.time - _startTime0)/(_needAnimationTime/2.0f) * _finalFillAmount);
			}
				
			if (_startTime1 + _needAnimationTime/2.0f < Time.time  && !_bonce2) {
				bounceOneStar(1);
				addStar();
				_bonce2 = true;
				_needAnimationStar = false;
			} 
			
			if (_startTime1 + _needAnimationTime/2.0f > Time.time){
				starSprite[1].fillAmount = ((Time.time - _startTime1)/(_needAnimationTime/2.0f) * _finalFillAmount);
			}

		}
		
		if (starNum == 3) {
			if (_startTime0 + _needAnimationTime/3.0f < Time.time && !_bonce1) {
				bounceOneStar(0);
				addStar1();
				_bonce1 = true;
			}
			
			if (_startTime0 + _needAnimationTime/3.0f > Time.time){
				starSprite[0].fillAmount = ((Time.time - _startTime0)/(_needAnimationTime/3.0f) * _finalFillAmount);
			}
			
			if (_startTime1 + _needAnimationTime/3.0f < Time.time && !_bonce2) {
				bounceOneStar(1);
				addStar2();
				_bonce2 = true;
			}
			
			if (_startTime1 + _needAnimationTime/3.0f > Time.time){
				starSprite[1].fillAmount = ((Time.time - _startTime1)/(_needAnimationTime/3.0f) * _finalFillAmount);
			}
			
			if (_startTime2 + _needAnimationTime/3.0f < Time.time && !_bonce3) {
				bounceOneStar(2);		
				addStar();
				_bonce3 = true;
				_needAnimationStar = false;
			}
			
			if (_startTime2 + _needAnimationTime/3.0f > Time.time){
				starSprite[2].fillAmount = ((Time.time - _startTime2)/(_needAnimationTime/3.0f) * _finalFillAmount);
			}
		}
	}
	
	/// <summary>
	/// Plays the star's sound, then shows and punches its sprite. It spawns starFX under the star
	/// with a RenderQueueModifier set to FRONT on the matching starSprite, so the effect draws in
	/// front of it.
	/// </summary>
	void bounceOneStar(int index) {
		
		KSoundManager.PlayAudio(starSFX[index]);
		singleStars[index].SetActive(true);
		iTween.PunchScale(singleStars[index], iTween.Hash("x", 0.7f, "y", 0.7f, "time", 1.1f, "easetype", iTween.EaseType.easeOutCubic));
		
		GameObject fx = TransformUtils.Instantiate(starFX, singleStars[index].transform);
		RenderQueueModifier rqm = fx.AddComponent<RenderQueueModifier>();
		rqm.m_target = starSprite[index];
		rqm.m_type = RenderQueueModifier.RenderType.FRONT;
	}
	/// <summary>
	/// Instantiates the prefab and returns its KLeaderItem; InitScrollView then parents it to the
	/// grid.
	/// </summary>
	private KLeaderItem CreateItem(GameObject prefab)
	{
		Transform child = ((GameObject)GameObject.Instantiate(prefab)).transform;	
		KLeaderItem clone = child.GetComponent<KLeaderItem>();
		
		
		return clone;
	}
}
