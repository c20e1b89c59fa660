/*
 * Runs the level-complete screen. Open fills the labels from the level KLevelManager reports as
 * loaded, lays out either the endless or the star variant, computes bonus percentages, and starts
 * a scale-in tween whose completion calls OnSuccessShow. OnSuccessShow records one start time per
 * star and sets the flag that makes Update call animateStars each frame; that method fills the
 * star sprites over time and, as each star's time slot ends, bounces it and snaps the fills to a
 * fixed pattern through addStar1, addStar2 or addStar. Awake must run before Open, because it
 * caches the panel scale and button positions that Open restores, and Next and Share both read the
 * level stored by Open.
 */
using UnityEngine;

public class SuccessWidget : NGUIWidget 
{
	/// <summary>
	/// Assigned in Awake; other classes reach the screen through it, so it refers to whichever
	/// instance woke last.
	/// </summary>
	public static SuccessWidget instance;
	
	public GameObject	nextButton;
	public UILabel		successScoreLabel;
	public UILabel		coinLabel;	
	public UILabel		levelLabel;	
	public AudioClip	success;

	public UILabel extraScoreLabel;
	public GameObject extraScore;
	public UILabel extraCoinLabel;
	public GameObject extraCoin;
    public UISprite[] starSprite;
    public GameObject[] singleStars;
    public GameObject shareBtn;
    public GameObject rePlayBtn;
    public UISprite shareSprite;
    public UISprite rePlaySprite;
    public GameObject healthSprite;
	public GameObject[] stars;
    public GameObject levelNotice;
    public GameObject endlessTitle;
    public UILabel endlessNotice;
	public UILabel shareLabel;
    public GameObject shareReward;
    /// <summary>
    /// Public and not set in this class; OnSuccessShow compares it with the current grade so the
    /// reward popup opens only when the grade is 6 and this value is not 6.
    /// </summary>
    public int lastHighestGrade;

    /// <summary>
    /// True once the gem bonus for sharing is spent or not on offer; Open sets it from
    /// l.lastCompleted and Share sets it after paying out.
    /// </summary>
    bool shareWithGemsFlag;

	/// <summary>
	/// Cached in Awake and written back in Open right before ScaleFrom, so every opening grows to
	/// the same final scale even if an earlier tween left the panel at another size.
	/// </summary>
	private Vector3 _standardScaleSuccess;
    private KLevel l;
    public GameObject starFX;

    /// <summary>
    /// Start times of stars 0, 1 and 2; each later one is offset by one star's share of
    /// _needAnimationTime.
    /// </summary>
    private float _startTime0, _startTime1, _startTime2;
    public float maxStarAnimationTime = 2.0f; // the highest star i need 2 seconds to animated 

    /// <summary>
    /// How many stars animate, 0 to 3, taken from the grade (1-2 give 1, 3-4 give 2, 5-6 give 3);
    /// it also divides the total animation time into per-star slots.
    /// </summary>
    private int starNum;
    private bool _needAnimationStar;
    /// <summary>
    /// Fill multiplier for the animation, roughly grade divided by 6; it scales both the total
    /// animation time and the fill reached during each slot.
    /// </summary>
    private float _finalFillAmount;
    /// <summary>
    /// Total star animation time; grade 4 gives 2.0 × 0.67 = 1.34 seconds, split into two slots of
    /// 0.67 seconds.
    /// </summary>
    private float _needAnimationTime;
    private bool _bonce1, _bonce2, _bonce3;// flag for each star whether they had played bounce animation

    /// <summary>
    /// Both positions are captured in Awake; the endless layout shifts the buttons right of them
    /// and the star layout puts them back.
    /// </summary>
    private Vector3 rePlayBtnPosition;
    private Vector3 shareBtnPosition;

    public  AudioClip[]  starSFX;

    /// <summary>
    /// Percent found in Open and reused in Share's endless message; it keeps its earlier value when
    /// no threshold matches.
    /// </summary>
    private float endlessPercent;

    void Start () 
	{
		
	}
    
	public override void Open()
	{
		base.Open();
		// The leaderboard is opened only for the android360 version; Close closes it under the
		// same test.
		if(KConfig.Instance.version == KConfig.versionEnum.android360)
		{
			LeaderboardWidget.instance.Open();
		}

        KSoundManager.PlayInterlude(success,false);
        widget.SetActive(true);
        widget.transform.localScale = _standardScaleSuccess;
        // Grows the panel from zero width and height to its cached scale in 0.5 seconds;
        // OnSuccessShow runs from oncomplete, so the stars start filling only after the panel has
        // fully appeared.
        iTween.ScaleFrom(widget, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnSuccessShow", "oncompletetarget", this.gameObject));

        l = KLevelManager.Instance.loadLevel;

        levelLabel.text = l.displayName;

        // Empty fills and cleared bounce flags let a second Open replay the star animation from
        // the beginning.
        starSprite[0].fillAmount = 0;
        starSprite[1].fillAmount = 0;
        starSprite[2].fillAmount = 0;
        _bonce1 = _bonce2 = _bonce3 = false;

        // The endless layout hides every star, shows the endless notice and title, moves the
        // replay and share buttons 60 and 160 units right and widens their sprites.
        if (l.gameMode.modeType == KGameMode.ModeType.EndLess)
        {            
            starNum = 0;
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(false);
            }
            levelNotice.SetActive(false);
            endlessNotice.gameObject.SetActive(true);
            healthSprite.SetActive(false);
            endlessTitle.SetActive(true);

            Vector3 pos1 = rePlayBtnPosition;
            pos1.x += 60;
            rePlayBtn.transform.localPosition = pos1;
            Vector3 pos2 = shareBtnPosition;
            pos2.x += 160;
            shareBtn.transform.localPosition = pos2;
            rePlaySprite.width = 304;
            shareSprite.width = 254;

            int scoreLength = l.gameMode.endlessGlobalScore.Length;
            float currentScore = l.currentScore;
            if (scoreLength > 0)
            {
                // Scans from the highest threshold down and stops at the first one the score
                // reaches; a score below every threshold leaves the previous notice text and
                // percent unchanged.
                for (int i = scoreLength - 1; i >= 0; i--)
                {
                    // For a table with scores 100, 500 and 2000 and percents 0.3, 0.6 and 0.9, a
                    // score of 800 skips index 2 and stops at index 1.
                    if (currentScore >= l.gameMode.endlessGlobalScore[i].score)
                    {
                        // Percents are stored as fractions, so 0.6 becomes 60 for the notice text
                        // and later for Share.
                        endlessPercent = l.gameMode.endlessGlobalScore[i].percent * 100;
                        endlessNotice.text = "你超过了全球" + endlessPercent.ToString() + "%的玩家哦!";
                        break;
                    }
                }
            }
            else
            {
                // An empty table only logs a message; the notice keeps whatever text it had
                // before.
                print("error: l.gameMode.endlessGlobalScore.Length==0 for endless ");
                
            }         

        }
        else
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(true);
            }
            levelNotice.SetActive(true);
            endlessNotice.gameObject.SetActive(false);
            healthSprite.SetActive(false);
            endlessTitle.SetActive(false);

            rePlayBtn.transform.localPosition = rePlayBtnPosition;
            shareBtn.transform.localPosition = shareBtnPosition;
            rePlaySprite.width = 222;
            shareSprite.width = 162;
            // Grades 0 to 6 map to a fill level near grade/6 and to one star per two grades; a
            // value outside that range falls to default and keeps _finalFillAmount and starNum
            // from the previous Open.
            switch (l.currentGrade)
            {
                case 0:
                    _finalFillAmount = 0;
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
                    _finalFillAmount = 1;
                    starNum = 3;
                    break;
                default:
                    break;
            }
        }
        // In endless mode this uses whatever _finalFillAmount was left by an earlier Open, since
        // that branch does not set it.
        _needAnimationTime = maxStarAnimationTime * _finalFillAmount;

        successScoreLabel.text = l.currentScore.ToString();
        // In endless mode the score is added to the running total, and the best score is raised
        // when this run ties or beats the stored endlessScore, which counts as 0 when absent.
        if (l.modeType == KGameMode.ModeType.EndLess)
        {
            KConfig.Instance.endlessTotalScore += l.currentScore;
            int localEndlessScore = KGameState.GetInt("endlessScore", 0);
            if (l.currentScore >= localEndlessScore)
            {
                KConfig.Instance.endlessScore = l.currentScore;
            }
        }

        coinLabel.text = l.currentCoin.ToString();

        // Next is offered only outside endless mode and only when another level follows.
        if (KLevelManager.Instance.nextLevel != null && l.gameMode.modeType != KGameMode.ModeType.EndLess)
        {
            nextButton.SetActive(true);
        }
        else
        {
            nextButton.SetActive(false);
        }

        // A level not completed before gets the first share caption and the gem offer; on iOS,
        // level numbers divisible by 10 (10, 20, ...) also call KPlatform's Review.
        if (!l.lastCompleted)
        {
            shareLabel.text = "炫耀";
            shareWithGemsFlag = false;
            if (KConfig.Instance.version == KConfig.versionEnum.ios && l.levelNumber % 10 == 0)
            {
                KPlatform.Instance.Review();
            }
        }
        else
        {
            shareLabel.text = "分享";
            shareWithGemsFlag = true;
        }

        // The daily share reward marker stays visible until it has been claimed;
        // RefreshShareReward repeats this check.
        shareReward.SetActive(!KConfig.Instance.hasGetDayShareReward);

        // The listed channels and versions hide the share button; no branch here shows it again,
        // so otherwise it keeps the active state it already had.
        if (KConfig.androidChannelSelected == KConfig.ChannelName.channel_JinLi
            || KConfig.androidChannelSelected == KConfig.ChannelName.channel_UC
            || KConfig.androidChannelSelected == KConfig.ChannelName.channel_Baidushoujizhushou
            || KConfig.androidChannelSelected == KConfig.ChannelName.channel_Baidutieba
            || KConfig.androidChannelSelected == KConfig.ChannelName.channel_duoku
            || KConfig.androidChannelSelected == KConfig.ChannelName.channel_955
            || KConfig.androidChannelSelected == KConfig.ChannelName.channel_meituyouxi
            )
        {
            shareBtn.SetActive(false);
        }
        else if (KConfig.Instance.version == KConfig.versionEnum.wp8
            || KConfig.Instance.version == KConfig.versionEnum.androidYidong
            || KConfig.Instance.version == KConfig.versionEnum.androidLiantong)
        {
            shareBtn.SetActive(false);
        }
	


		// Extra Score
		float allScore=0;
        if (KGameMode.Instance.product != null)
        { 
            // Bonuses are summed as fractions: cloth combo, character skill, and entry 3 of the
            // product's skill info for the level above its current item level.
            allScore = (KStuntClothProperty.Instance.clothScoreCombo + 
                KFuncCharacterSkill.Instance.extraScore + 
                KGameMode.Instance.product.GetSkillInfoByLevel(KGameMode.Instance.product.currentItemLevel + 1)[3].skillValue
                );
            
        }
        else
        {
            allScore = (KStuntClothProperty.Instance.clothScoreCombo + KFuncCharacterSkill.Instance.extraScore); // calc all score contributions of all items and skills
        }


		if(allScore!=0)
		{
			extraScore.SetActive(true);
			float pScore = 100.0f*allScore;
			string scoreStr="+"+pScore.ToString()+"%";
            extraScoreLabel.text = scoreStr;

            // The bonus label is moved right as the score text gets longer; for example, a score
            // of 12345 has 5 characters and goes to x 149, and 8 or more characters go to x 200.
            // The y and z values come from this widget's own transform.
            char[] scoreChars = successScoreLabel.text.ToCharArray();
            int scoreLength = scoreChars.Length;
            switch (scoreLength)
            {
                case 1:  // set the Exscore position
                case 2:
                case 3:
                    extraScoreLabel.transform.localPosition = new Vector3(96, base.transform.localPosition.y, base.transform.localPosition.z);
                    break;
                case 4:
                    extraScoreLabel.transform.localPosition = new Vector3(125, base.transform.localPosition.y, base.transform.localPosition.z);
                    break;
                case 5:
                    extraScoreLabel.transform.localPosition = new Vector3(149, base.transform.localPosition.y, base.transform.localPosition.z);
                    break;
                case 6:
                    extraScoreLabel.transform.localPosition = new Vector3(168, base.transform.localPosition.y, base.transform.localPosition.z);
                    break;
                case 7:
                    extraScoreLabel.transform.localPosition = new Vector3(184, base.transform.localPosition.y, base.transform.localPosition.z);
                    break;
                default:
                    extraScoreLabel.transform.localPosition = new Vector3(200, base.transform.localPosition.y, base.transform.localPosition.z);
                    break;
            }
		}
		else
		{
			extraScore.SetActive(false);
			extraScoreLabel.text=string.Empty;
		}

		// Extra Coin
		float extraCoin_=0;
        if (KGameMode.Instance.product != null)
        {
            // Same scheme as the score bonus, but using the character's coin skill and entry 4 of
            // the product's skill info.
            extraCoin_ = (
               KFuncCharacterSkill.Instance.extraCoin +
               KGameMode.Instance.product.GetSkillInfoByLevel(KGameMode.Instance.product.currentItemLevel + 1)[4].skillValue
               );

        }
        else
        {
            extraCoin_ = (KFuncCharacterSkill.Instance.extraCoin);
        }


		if(extraCoin_!=0)
		{
			extraCoin.SetActive(true);
			// A summed fraction of 0.25 is shown as "+25%".
			float pExtraCoin = 100.0f * extraCoin_;
			string extraCoinStr="+"+pExtraCoin.ToString()+"%";
			extraCoinLabel.text=extraCoinStr;
		}
		else
		{
			extraCoin.SetActive(false);
			extraCoinLabel.text=string.Empty;
		}

		// Every call to Open adds one life, so opening the screen twice adds two.
		KLife.Life++;
	}

    /// <summary>
    /// Lets other code hide the daily reward marker after the reward is claimed, without reopening
    /// the screen.
    /// </summary>
    public void RefreshShareReward()
    {
        shareReward.SetActive(!KConfig.Instance.hasGetDayShareReward);
    }

    public void OnSuccessShow()
    {
        _startTime0 = Time.time;
        // Star k starts at _startTime0 + k × (_needAnimationTime / starNum); with 1.34 seconds and
        // 2 stars, the stars start at 0 and 0.67 seconds. With starNum 0, no branch in
        // animateStars matches, so nothing is drawn.
        _startTime1 = _startTime0 + _needAnimationTime / starNum;
        _startTime2 = _startTime1 + _needAnimationTime / starNum;
        _needAnimationStar = true;

        //reward diamonds once when completing the level and grade is 3 star
        if (l.currentGrade == 6 && lastHighestGrade != 6 && KGameMode.Instance.modeType != KGameMode.ModeType.EndLess)
        {
            RewardWidget.instance.Open();
        }

    }

	public override void Close()
	{
		base.Close();

		if(KConfig.Instance.version == KConfig.versionEnum.android360)
		{
			LeaderboardWidget.instance.Close();
		}
	}

    public void Next()
    {
        // The stored level is handed to KLaunch before any scene load below.
        KLaunch.level = l;

        // save endless mode flag according to current level name
        if (l.levelName == "level 3" || l.levelName == "level 33" || l.levelName == "level 63" || l.levelName == "level 93" || l.levelName == "level 128")
        {
            KConfig.endlessNext = true;
        }

        // Moving on to level 8 before the level-7 guide has been shown, while level 8 is still
        // uncompleted, loads "LevelMap 1" and skips the normal route below.
        if (KLevelManager.Instance.nextLevel.levelName.Equals("level 8") && !KConfig.Instance.bAlreadyShowLevel7Guide && !KLevelManager.Instance.nextLevel.completed)
        {
			KLaunch.LoadLevel("LevelMap 1");
            return;
        }

        // Otherwise the map scene is reloaded with flags that tell it to prepare the next level by
        // name.
        KLaunch.bTapNextToReturnMapUI = true;
		KLaunch.prepareLevelName = KLevelManager.Instance.nextLevel.levelName;
		KLaunch.LoadLevel(MapUIController.currMap);
    }



    public void Share()
    {
        if (KConfig.Instance.version != KConfig.versionEnum.androidYidong)
        {

            // A screenshot is saved under this file name, and Application.persistentDataPath is
            // the path passed to ShowShare below.
            Application.CaptureScreenshot("shareScreenshot.png");

            // Award player with '+2 gems' if she had not shared the game
            if (!l.lastCompleted && !shareWithGemsFlag)
            {
                // The bonus is paid once per Open, because the flag is set right away; a later
                // Open resets it from lastCompleted.
                KGameState.Stone+=2;
                shareWithGemsFlag = true;
                shareLabel.text = "分享";
            }
            if (l.gameMode.modeType == KGameMode.ModeType.EndLess)
            {
                KPlatform.Instance.ShowShare("我在《爸爸去哪儿》手机游戏无尽模式中分数达到了" + l.currentScore + ",超过了全球" + endlessPercent + "%的玩家！要不要来挑战一下我呢？", Application.persistentDataPath);
            }
            else
            {
                // A level name exactly 10 characters long gets the alternate message text; names
                // of any other length get the standard one.
                if (l.levelName.Length == 10)
                {

                    KPlatform.Instance.ShowShare("我在《爸爸去哪儿》手机游戏闯到大电影" + l.displayName + "关啦，得分" + l.currentScore + "。快来一起加入冒险吧！", Application.persistentDataPath);
                }
                else
                {
                    KPlatform.Instance.ShowShare("我在《爸爸去哪儿》手机游戏闯到" + l.displayName + "关啦，得分" + l.currentScore + "。快来一起加入冒险吧！", Application.persistentDataPath);
                }
            }

        }
    }
	
	void Awake()
	{
		instance = this;
        // These cached values must exist before Open runs, because Open writes them back.
        _standardScaleSuccess = widget.transform.localScale;
        rePlayBtnPosition = rePlayBtn.transform.localPosition;
        shareBtnPosition = shareBtn.transform.localPosition;
        _needAnimationStar = false;
	}

    void Update()
    {
        // Polled each frame; OnSuccessShow sets the flag, and the step for the last star clears
        // it.
        if (_needAnimationStar)
        {
            animateStars();
        }
    }

    /// <summary>
    /// Final fill pattern for the grade: odd grades end on a half star, so grade 3 gives full, half
    /// and empty, and grade 6 gives three full stars.
    /// </summary>
    private void addStar()
    {
        switch (l.currentGrade)
        {
            case 0:
                starSprite[0].fillAmount = 0;
                starSprite[1].fillAmount = 0;
                starSprite[2].fillAmount = 0;
                break;
            case 1:
                starSprite[0].fillAmount = 0.5f;
                starSprite[1].fillAmount = 0;
                starSprite[2].fillAmount = 0;
                break;
            case 2:
                starSprite[0].fillAmount = 1;
                starSprite[1].fillAmount = 0;
                starSprite[2].fillAmount = 0;
                break;
            case 3:
                starSprite[0].fillAmount = 1;
                starSprite[1].fillAmount = 0.5f;
                starSprite[2].fillAmount = 0;
                break;
            case 4:
                starSprite[0].fillAmount = 1;
                starSprite[1].fillAmount = 1;
                starSprite[2].fillAmount = 0;
                break;
            case 5:
                starSprite[0].fillAmount = 1;
                starSprite[1].fillAmount = 1;
                starSprite[2].fillAmount = 0.5f;
                break;
            case 6:
                starSprite[0].fillAmount = 1;
                starSprite[1].fillAmount = 1;
                starSprite[2].fillAmount = 1;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Snap pattern after the first star's slot when more stars follow.
    /// </summary>
    private void addStar1()
    {
        starSprite[0].fillAmount = 1;
        starSprite[1].fillAmount = 0;
        starSprite[2].fillAmount = 0;
    }
    /// <summary>
    /// Snap pattern after the second star's slot when a third star follows.
    /// </summary>
    private void addStar2()
    {
        starSprite[0].fillAmount = 1;
        starSprite[1].fillAmount = 1;
        starSprite[2].fillAmount = 0;
    }

    
    /// <summary>
    /// While a star's slot runs, its fill is (elapsed / slot) × _finalFillAmount; once the slot has
    /// passed and its bounce flag is clear, the star bounces, the fills snap to a pattern and the
    /// flag is set. For grade 5 there are 3 stars, a fill of 0.85 and 1.7 seconds, so each slot is
    /// about 0.567 seconds, and 0.28 seconds in, star 0 shows about 0.42. Only the last star's step
    /// clears _needAnimationStar.
    /// </summary>
    private void animateStars()
    {
        // With a single star, one slot covers the whole time, and the final snap goes straight to
        // addStar's grade pattern.
        if (starNum == 1)
        {
            if (_startTime0 + _needAnimationTime < Time.time && !_bonce1)
            {
                bounceOneStar(0);

                addStar();
                _bonce1 = true;
                _needAnimationStar = false;
            }
            else
            {
                starSprite[0].fillAmount = ((Time.time -_startTime0) / _needAnimationTime) * _finalFillAmount;
            } 
            
        }
        if (starNum == 2)
        {
            if (_startTime0 + _needAnimationTime / 2 < Time.time && !_bonce1)
            {
                bounceOneStar(0);

                addStar1();
                _bonce1 = true;
            }
            if (_startTime0 + _needAnimationTime / 2 > Time.time)
            {
                starSprite[0].fillAmount = ((Time.time -_startTime0) / (_needAnimationTime / 2)) * _finalFillAmount;
            }            

            if (_startTime1 + _needAnimationTime / 2 < Time.time && !_bonce2)
            {
                bounceOneStar(1);

                addStar();
                _bonce2 = true;
                _needAnimationStar = false;
            }
            if (_startTime1 + _needAnimationTime / 2 > Time.time)
            {
                starSprite[1].fillAmount = ((Time.time - _startTime1) / (_needAnimationTime / 2)) * _finalFillAmount;
            }
        }
        if (starNum == 3)
        {
            if (_startTime0 + _needAnimationTime / 3 < Time.time && !_bonce1)
            {
                bounceOneStar(0);

                addStar1();
                _bonce1 = true;
            }
            if (_startTime0 + _needAnimationTime / 3 > Time.time)
            {
                starSprite[0].fillAmount = ((Time.time - _startTime0) / (_needAnimationTime / 3)) * _finalFillAmount;
            }

            if (_startTime1 + _needAnimationTime / 3 < Time.time && !_bonce2)
            {
                bounceOneStar(1);

                addStar2();
                _bonce2 = true;
            }
            if (_startTime1 + _needAnimationTime / 3 > Time.time)
            {
                starSprite[1].fillAmount = ((Time.time - _startTime1) / (_needAnimationTime / 3)) * _finalFillAmount;
            }

            if (_startTime2 + _needAnimationTime / 3 < Time.time && !_bonce3)
            {
                bounceOneStar(2);

                addStar();
                _bonce3 = true;
                _needAnimationStar = false;
            }
            if (_startTime2 + _needAnimationTime / 3 > Time.time)
            {
                starSprite[2].fillAmount = ((Time.time - _startTime2) / (_needAnimationTime / 3)) * _finalFillAmount;
            }
        }
    }

    /// <summary>
    /// Uses index into starSFX, singleStars and starSprite, so each needs an entry for every star
    /// that animates. It plays the sound, punches the star by 0.7 over 1.1 seconds, and spawns
    /// starFX under it with a RenderQueueModifier set to FRONT relative to that star's sprite.
    /// </summary>
    private void bounceOneStar(int index)
    {
        KSoundManager.PlayAudio(starSFX[index]);
        singleStars[index].SetActive(true);
        iTween.PunchScale(singleStars[index], iTween.Hash("x", 0.7f, "y", 0.7f, "time", 1.1f, "easetype", iTween.EaseType.easeOutCubic));
        GameObject f = TransformUtils.Instantiate(starFX, singleStars[index].transform) as GameObject;
        RenderQueueModifier mod = f.AddComponent<RenderQueueModifier>();
        mod.m_target = starSprite[index];
        mod.m_type = RenderQueueModifier.RenderType.FRONT;
        
    }
}
