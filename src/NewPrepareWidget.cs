/*
 * Shows the pre-level preparation panel for one map level and lets the player pick or buy boost
 * items, or upgrade an endless level, before starting it. Open fills the panel from a KLevel:
 * endless-scene art, reward-track layout, star and best-score display, goal text, and the three
 * required-item slots. It then slides the widget in and chains three pop-in animations for the buy
 * buttons. Layout values captured in Awake are the baseline that every Open resets from, so the
 * endless and normal layouts never stack up. Purchase results come back through
 * KItemManager.OnBuyProductResponse while the component is enabled and redraw the affected part of
 * the panel.
 */
using UnityEngine;

public class NewPrepareWidget : NGUIBuyWidget {
    /// <summary>
    /// Set in Awake to the most recently awakened instance, so other widgets can reach the panel
    /// without a reference.
    /// </summary>
    public static NewPrepareWidget instance;
    public UISprite guideShield;
    public UILabel levelLabel;
    public UISprite[] stars;
    public UILabel scoreLabel;

    public GameObject clock; // display the clock when is in "Timer" mode.
    public GameObject flag; // display the flag when is in "Distance" mode.

    public GameObject collectWidget; // all visible if the current mode is "限时收集" .
    public GameObject scoreWidget; // all visible if the current mode is "限时得分" or "限时抵达" .

    public GameObject[] collect;
    public UISprite[] itemIcon;
    public UILabel[] numLabel;

    public UILabel scoreInfoLabel;
    public UILabel scoreLabel1;

    public UILabel aimLabel;
    public UILabel[] itemNames;
    public UILabel[] itemDiscriptions;
    public GameObject[] itemsList;
    public GameObject[] buyButtons;
    public GameObject[] endlessSence;
    public UISprite[] locks;

    public UISprite[] buySprite;
    public UISprite upgradeSprite;
    public UILabel[] itemsNeeded;
    public UISprite[] buyspecies;

    public UILabel modeType;

    public GameObject levelInfo;
    public GameObject levelEndlessInfo;

    public GameObject endLessNotSprite;

    public UILabel endLessName;
    public UILabel[] endlessAdd;
    public UILabel[] endlessNeedScore;
    public UISprite[] endlessGemSprite;

    public UILabel[] endlessGemNum;
    public UISprite[] endlessGemGet;

    public UISprite endlessScoreSprite;
    public UISprite endlessScoreBgSprite;

    public GameObject[] allStars;

    public GameObject[] _buyItemBtn;

    public UISprite[] buyItemSprite;
    public GameObject[] buyItemOK;

    public UILabel[] buyItemNum;

    public GameObject[] buyItemInfinity;
    public UILabel[] shuLiangLabel;

    public Transform playBtn;
    public GameObject tapSprite;
	
	public float animateTime;
	
    private string selectedLevel;
    private KLevel level;

    private GameObject tap;

    /// <summary>
    /// Resting local position of the widget taken in Awake; the slide-in, slide-out and OnClose all
    /// measure from it.
    /// </summary>
    Vector3 _originalPostion;

    public GameObject prepareFxPrefab;
    public Transform[] prepareBuyButton;

    public UIButton nonBuyBtn;
    public UISprite backGroundSprite;
    public UIScrollView scrollView;
    /// <summary>
    /// Baseline scale, positions and collider shape captured in Awake before Open changes them;
    /// both layout branches in Open start from these values.
    /// </summary>
    private Vector3 scaler;
    private Vector3 scorePosition;
    private Vector3 gemPosition;
    private Vector3 gemGetPosition;
    private Vector3 gemNumPosition;
    private Vector3 scoreGetPosition;
    private Vector3 backGroundPosition;
    private Vector3 nonBuyBtnPostion;
    private Vector3 boxCenter;
    private Vector3 boxSize;
    private Vector4 clipInitRegion;
    /// <summary>
    /// Clip-region centre and height for the normal layout; the two values below replace them when
    /// the level is endless.
    /// </summary>
    private float scrollViewInitCenter = 38.5f;
    private float scollViewInitHeight = 375.0f;

    private float scrollViewChangeCenter = 101.0f;
    private float scrollViewChangeHeight = 250.0f;

    /// <summary>
    /// Background heights for the normal and endless layouts; Open uses their difference to
    /// reposition the background.
    /// </summary>
    private  int backgroundInitHeight = 458;
    private int backgroundChangeHeight = 337;


    public Color normalMainColor;
    public Color normalEffectColor;

    public Color maxMainColor;
    public Color maxEffectColor;

    public GameObject endlessLevelSprite;

   
    public Transform preLevel;
    public GameObject upgradeEffect;
    public Transform nextLevel;
    public Transform maxLevel;

    public UILabel[] preLabel;
    public UILabel[] nextLabel;

    public GameObject upgradeBtn;
    public UISprite upgradePriceSprite;
    public UILabel upgradePriceLabel;

    /// <summary>
    /// Position of the matched endless-level product in levelIPArr, set by GetEndLessLevels.
    /// </summary>
    private int index;
    /// <summary>
    /// Upgrade tiers of the current endless-level product; levelClass indexes into it as the
    /// zero-based current tier.
    /// </summary>
    private KItemProduct.LevelInfo[] levelSkill;
    private KItemProduct product;
    /// <summary>
    /// Payment info for the next tier, cached by GetEndLessLevels so upgradeLevel can buy it later.
    /// </summary>
    private KItemProduct.paymentInfo payInfo;
    private KItem[] levelIArr;
    private KItemProduct[] levelIPArr;
    private KItemProduct[] _gem;
    private int levelClass;

    /// <summary>
    /// Adds the prepare effect under each of the first three buy buttons, item buttons and the
    /// upgrade button, but only if they are active when Start runs. Each effect's render queue is
    /// set in front of the matching sprite so it draws above it. The loop assumes all three arrays
    /// hold at least three entries.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < 3; i++)
        {
            if (prepareBuyButton[i].gameObject.activeSelf)
            {
                GameObject fx = TransformUtils.Instantiate(prepareFxPrefab, prepareBuyButton[i]) as GameObject;
                NGUIUtils.RefreshRQByWidget(buySprite[i].GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, fx);
            }
            if (_buyItemBtn[i].activeSelf)
            {
                GameObject fx = TransformUtils.Instantiate(prepareFxPrefab, _buyItemBtn[i].transform) as GameObject;
                UISprite buyItemBgSprite = _buyItemBtn[i].transform.Find("Background").GetComponent<UISprite>();
                NGUIUtils.RefreshRQByWidget(buyItemBgSprite.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, fx);
            }
        }
        if (upgradeBtn.activeSelf)
        {
            GameObject fx = TransformUtils.Instantiate(prepareFxPrefab, upgradeBtn.transform) as GameObject;
            NGUIUtils.RefreshRQByWidget(upgradeSprite.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, fx);
        }
    }

    /// <summary>
    /// Activates exactly one endless scene object and deactivates the rest. An index outside the
    /// array, or an empty array, returns early and leaves the current scenes unchanged.
    /// </summary>
    private void SetEndlessTexture(int index)
    {
        if (endlessSence.Length > 0)
        {
            if (index < 0||index > endlessSence.Length-1)
            {
                return;
            }
            for (int i = 0; i < endlessSence.Length; i++)
            {

                if (i == index)
                {
                    endlessSence[i].SetActive(true);
                }
                else
                {
                    endlessSence[i].SetActive(false);
                }
            }
        }
    }
	
	
	/// <summary>
	/// The base Open runs first, then the level is stored. The item groups are loaded before the
	/// switch sets KConfig.Instance.endlessLevelName, which GetEndLessLevels reads in the endless
	/// branch below. Any display name not listed leaves the name label empty and keeps the previous
	/// config value and scene.
	/// </summary>
	public void Open (KLevel l) {
		Open();
        guideShield.gameObject.SetActive(false);
		level = l;
        widget.SetActive(true);
		selectedLevel = level.levelName;
		levelLabel.text = level.displayName;
        // Must run before GetEndLessLevels, which searches levelIPArr.
        InitEndLessLevel();
       
        string lName = string.Empty;
        // Maps each endless display name to a short label, the config key that matches the endless
        // product's itemName, and the index of the scene art to show.
        switch (level.displayName)
        {
            case "无尽模式灵水村":
                lName = "灵水村";
                KConfig.Instance.endlessLevelName = "lingshuicun";
                SetEndlessTexture(0);
                break;
            case "无尽模式沙坡头":
                lName = "沙坡头";
                KConfig.Instance.endlessLevelName = "shapotou";
                SetEndlessTexture(1);
                break;
            case "无尽模式普者黑":
                lName = "普者黑";
                KConfig.Instance.endlessLevelName = "puzhehei";
                SetEndlessTexture(2); 
                break;
            case "无尽模式鸡鸣岛":
                lName = "鸡鸣岛";
                KConfig.Instance.endlessLevelName = "jimingdao";
                SetEndlessTexture(3); 
                break;
            case "无尽模式白寺村":
                lName = "白寺村";
                KConfig.Instance.endlessLevelName = "baisicun";
                SetEndlessTexture(4); 
                break;
            case "无尽模式雪乡":
                lName = "雪乡";
                KConfig.Instance.endlessLevelName = "xuexiang";
                SetEndlessTexture(5); 
                break;
        }
        endLessName.text = lName;
       
        KGameMode gameMode = level.gameMode;
        // width is the span of the reward track, 10 narrower than its background; height is used
        // further down as the full width of the score bar, not as a height.
        int width = endlessScoreBgSprite.width - 10;
        int height = 310;
        // The endless layout shrinks the background and scroll clip area and shows the tier panel.
        // The normal layout restores every value saved in Awake, so switching between level types
        // never compounds the offsets.
        if (gameMode.modeType == KGameMode.ModeType.EndLess)
        {
            GetEndLessLevels(KConfig.Instance.endlessLevelName);
            backGroundSprite.height = backgroundChangeHeight;
            endlessLevelSprite.SetActive(true);
            Vector3 v3 = backGroundPosition;
            // With the default heights, 458 − 337 = 121, so the background moves up by 60.5 in
            // local space.
            v3.y += Mathf.Abs((backgroundInitHeight - backgroundChangeHeight)) / 2f;
            backGroundSprite.transform.localPosition = v3;
            scrollView.GetComponent<UIPanel>().baseClipRegion=new Vector4(clipInitRegion.x,scrollViewChangeCenter,clipInitRegion.z,scrollViewChangeHeight);
            backGroundSprite.GetComponent<BoxCollider>().center = new Vector3(boxCenter.x, scrollViewChangeCenter, boxCenter.z);
            backGroundSprite.GetComponent<BoxCollider>().size = new Vector3(boxSize.x, scrollViewChangeHeight, boxSize.z);
            nonBuyBtn.transform.localPosition = nonBuyBtnPostion;
        }
        else
        {
            backGroundSprite.transform.localPosition = backGroundPosition;
            backGroundSprite.height = backgroundInitHeight;
            endlessLevelSprite.SetActive(false);
            scrollView.GetComponent<UIPanel>().baseClipRegion = clipInitRegion;
            backGroundSprite.GetComponent<BoxCollider>().center = boxCenter;
            backGroundSprite.GetComponent<BoxCollider>().size = boxSize;
            // In the normal layout the no-buy button sits 125 below its saved endless position.
            Vector3 v3 = nonBuyBtnPostion;
            v3.y -= 125f;
            nonBuyBtn.transform.localPosition = v3;
        }



        // Writes each reward threshold with a score suffix; the labels are indexed by the
        // threshold array, so that array needs at least as many entries as there are labels.
        if (gameMode.endlessScoreNeeded.Length >= 1)
        {
            for (int i = 0; i < endlessNeedScore.Length; i++)
            {
                endlessNeedScore[i].text = gameMode.endlessScoreNeeded[i].ToString() + "分";
            }
        }
        // Places reward markers along the track in proportion to their thresholds, with the third
        // threshold as the far end. For example, thresholds 100/200/300 on a track 200 wide put
        // the markers at +66.7, +133.3 and +200 from the saved gem position. The score and count
        // labels then take each marker's x while keeping their own saved y and z.
        if (gameMode.endlessRedwardGemNum.Length >= 1)
        {
            for (int i = 0; i < endlessGemSprite.Length; i++)
            {
                endlessGemSprite[i].transform.localPosition = OffSetX(gameMode.endlessScoreNeeded[i], gameMode.endlessScoreNeeded[2], width, gemPosition);
                endlessNeedScore[i].transform.localPosition = GetPosition(scoreGetPosition, endlessGemSprite[i].transform);
                endlessGemNum[i].transform.localPosition = GetPosition(gemNumPosition, endlessGemSprite[i].transform);
            }
            endlessGemGet[0].gameObject.SetActive(KConfig.Instance.hasEndlessRew1);
            endlessGemGet[1].gameObject.SetActive(KConfig.Instance.hasEndlessRew2);
            endlessGemGet[2].gameObject.SetActive(KConfig.Instance.hasEndlessRew3);


            // A claimed reward shows its check mark at full opacity and 0.6 of the original scale;
            // an unclaimed one is half transparent at 0.5 scale. These blocks override the three
            // SetActive calls above.
            if (KConfig.Instance.hasEndlessRew1)
            {
                endlessGemGet[0].gameObject.SetActive(true);
                endlessGemSprite[0].alpha = 1f;
                endlessGemSprite[0].transform.localScale = scaler * 0.6f;
            }
            else
            {
                endlessGemGet[0].gameObject.SetActive(false);
                endlessGemSprite[0].alpha = 0.5f;
                endlessGemSprite[0].transform.localScale = scaler * 0.5f;

            }
            if (KConfig.Instance.hasEndlessRew2)
            {
                endlessGemGet[1].gameObject.SetActive(true);
                endlessGemSprite[1].alpha = 1f;
                endlessGemSprite[1].transform.localScale = scaler * 0.6f;
            }
            else
            {
                endlessGemGet[1].gameObject.SetActive(false);
                endlessGemSprite[1].alpha = 0.5f;
                endlessGemSprite[1].transform.localScale = scaler * 0.5f;
            }
            if (KConfig.Instance.hasEndlessRew3)
            {
                endlessGemGet[2].gameObject.SetActive(true);
                endlessGemSprite[2].alpha = 1f;
                endlessGemSprite[2].transform.localScale = scaler * 0.6f;
            }
            else
            {
                endlessGemGet[2].gameObject.SetActive(false);
                endlessGemSprite[2].alpha = 0.5f;
                endlessGemSprite[2].transform.localScale = scaler * 0.5f;
            }

            // The score bar's width is the saved endless score as a fraction of the third
            // threshold, times 310. For example, 150 of 300 gives 155. Its x is then shifted by
            // (155 − 20) / 2 = 67 using integer division, so the bar's offset follows its growth
            // beyond the 20-unit minimum.
            int currScore = KGameState.GetInt("endlessScore", 0);

            endlessScoreSprite.width = GetScoreSpriteWidth(currScore, gameMode.endlessScoreNeeded[2], height);
            Vector3 vecP = scorePosition;
            vecP.x += (GetScoreSpriteWidth(currScore, gameMode.endlessScoreNeeded[2], height)-20)/2;
            endlessScoreSprite.transform.localPosition = vecP;
        }

    // highestGrade runs from 0 to 6 in half-star steps: each star takes two grades. For example,
    // grade 3 fills the first star and half of the second. A grade outside 0–6 leaves the stars as
    // they were.
    if (level.completed)
    {
        switch (level.highestGrade)
        {
            case 0:
                stars[0].fillAmount = 0f;
                stars[1].fillAmount = 0f;
                stars[2].fillAmount = 0f;
                break;
            case 1:
                stars[0].fillAmount = .5f;
                stars[1].fillAmount = 0f;
                stars[2].fillAmount = 0f;
                break;
            case 2:
                stars[0].fillAmount = 1f;
                stars[1].fillAmount = 0f;
                stars[2].fillAmount = 0f;
                break;
            case 3:
                stars[0].fillAmount = 1f;
                stars[1].fillAmount = .5f;
                stars[2].fillAmount = 0f;
                break;
            case 4:
                stars[0].fillAmount = 1f;
                stars[1].fillAmount = 1f;
                stars[2].fillAmount = 0f;
                break;
            case 5:
                stars[0].fillAmount = 1f;
                stars[1].fillAmount = 1f;
                stars[2].fillAmount = .5f;
                break;
            case 6:
                stars[0].fillAmount = 1f;
                stars[1].fillAmount = 1f;
                stars[2].fillAmount = 1f;
                break;
        }
	
	
		// Endless levels show the higher of the level's best score and the stored endlessMaxScore.
		// When the level's own score is at least the stored one, it is also copied into KConfig.
		if (gameMode.modeType == KGameMode.ModeType.EndLess)
		{
			int maxScore = KGameState.GetInt("endlessMaxScore", 0);
			if (level.highestScore >= maxScore) { 
				KConfig.Instance.endlessMaxScore = level.highestScore;
				scoreLabel.text = level.highestScore.ToString();
			}
			else {
				scoreLabel.text = maxScore.ToString();
			}
		}
		else {
			scoreLabel.text = level.highestScore.ToString();
		}
    }
    else {
        stars[0].fillAmount = 0f;
        stars[1].fillAmount = 0f;
        stars[2].fillAmount = 0f;
        // An unfinished endless level still shows the best score, using the same rule as above;
        // other unfinished levels show an empty score.
        if (gameMode.modeType == KGameMode.ModeType.EndLess)
        {
            int maxScore = KGameState.GetInt("endlessMaxScore", 0);
            if (level.highestScore >= maxScore)
            {
                KConfig.Instance.endlessMaxScore = level.highestScore;
                scoreLabel.text = level.highestScore.ToString();
            }
            else
            {
                scoreLabel.text = maxScore.ToString();
            }
        }
        else
        {
            scoreLabel.text = string.Empty;
        }
    }

        // The mode methods set the icons, the visible panels and a default goal text. The sub-mode
        // methods run after them and, for the distance and score sub-modes, overwrite the mode and
        // goal labels, so this order decides which text is shown.
        switch(level.modeType)
        {
		case KGameMode.ModeType.Distance: 
			DistanceMode();		
			break;
		case KGameMode.ModeType.Timer: 
			TimeMode();		
			break;
		case KGameMode.ModeType.EndLess: 
			TimeMode1();		
			break;
		}

        switch(level.subModeType)
        {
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
		
        // Fills the item slots before the widget is animated in.
        BuyItemInit();

        // The widget starts 1000 units above its resting position and eases down. On completion
        // OnShowBuyItem0 starts the chain that reveals the three item buttons one after another.
        iTween.MoveFrom(widget, iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y + 1000f, "time", animateTime,
            "islocal", true, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "OnShowBuyItem0", "oncompletetarget", gameObject));

        // The buttons are hidden here so that the completion chain can pop them in; they stay
        // hidden until the slide finishes.
        for (int i = 0; i < _buyItemBtn.Length; i++)
        {
            _buyItemBtn[i].SetActive(false);
        }
		
		// For an unfinished first level, a tap hint is attached to the play button and drawn two
		// depth steps above the button's sprite. Close destroys it.
		if (l.levelNumber == 1 && !l.completed) {
			tap = (GameObject) TransformUtils.Instantiate(tapSprite, playBtn);
			tap.GetComponent<UISprite>().depth = playBtn.GetComponentInChildren<UISprite>().depth + 2;
		}
	}

    /// <summary>
    /// Records the baseline layout before any Open runs. It reads element 0 of each endless array,
    /// so those arrays must not be empty. The clip region and collider are only saved when a scroll
    /// view is assigned.
    /// </summary>
    void Awake()
    {
        instance = this;

        _originalPostion = widget.transform.localPosition;
        backGroundPosition = backGroundSprite.transform.localPosition;
        nonBuyBtnPostion = nonBuyBtn.transform.localPosition;
        scaler = endlessGemSprite[0].transform.localScale;
        scorePosition = endlessScoreSprite.transform.localPosition;
        gemPosition = endlessGemSprite[0].transform.localPosition;
        gemGetPosition = endlessGemGet[0].transform.localPosition;
        gemNumPosition = endlessGemNum[0].transform.localPosition;
        scoreGetPosition = endlessNeedScore[0].transform.localPosition;

        if (scrollView != null)
        {
            clipInitRegion = scrollView.GetComponent<UIPanel>().baseClipRegion;
            boxCenter = backGroundSprite.GetComponent<BoxCollider>().center;
            boxSize = backGroundSprite.GetComponent<BoxCollider>().size;
        }
    }
    /// <summary>
    /// Loads the endless-level and gem item groups and casts every entry to KItemProduct. An entry
    /// that is not a product becomes null in the array.
    /// </summary>
    private void InitEndLessLevel()
    {
        levelIArr = KItemManager.Instance.GetItemGroup("endlessLevel").items;
        levelIPArr = new KItemProduct[levelIArr.Length];
        for (int i = 0; i < levelIArr.Length; i++)
        {
            levelIPArr[i] = levelIArr[i] as KItemProduct;
        }

        // _gem is filled here but not read elsewhere in this class.
        KItem[] gemIArr = KItemManager.Instance.GetItemGroup(GemGroup).items;

        _gem = new KItemProduct[gemIArr.Length];
        for (int i = 0; i < gemIArr.Length; i++)
        {
            _gem[i] = gemIArr[i] as KItemProduct;
        }
    }
    /// <summary>
    /// Only acts for endless levels with a non-empty name. It finds the product whose itemName
    /// equals the config key, then draws the current tier's bonuses and the upgrade or max-tier
    /// panel. Both Open and a successful purchase response call it.
    /// </summary>
    private void GetEndLessLevels(string levelName)
    {
        if (level.gameMode.modeType != KGameMode.ModeType.EndLess || levelName == string.Empty)
        {

            return;
        }

        for (int i = 0; i < levelIPArr.Length; i++)
        {
            if (levelIPArr[i].itemName == levelName)
            {
                product = levelIPArr[i];
                index = i;
                break;
            }
        }
        // Layout of levelSkillInfo as used here: entries 0–2 are the gem counts at the three
        // reward markers, 3 is the score bonus, 4 is the coin bonus and 5 is the gem bonus.
        if (product != null)
        {
            levelClass = product.currentItemLevel;
            levelSkill = product.itemLevels;
            for (int i = 0; i < endlessGemNum.Length; i++)
            {
                endlessGemNum[i].text = "x" + levelSkill[levelClass].levelSkillInfo[i].skillValue.ToString();
            }
            // Fractions become percentages, for example a skill value of 0.15 shows as 15%.
            endlessAdd[1].text = "分数+" + (levelSkill[levelClass].levelSkillInfo[3].skillValue * 100f) + "%";
            endlessAdd[0].text = "金币+" + (levelSkill[levelClass].levelSkillInfo[4].skillValue * 100f) + "%";
            // The last tier shows only the max panel with no upgrade. Any lower tier shows the
            // current tier next to the following one.
            if (levelClass == levelSkill.Length - 1)
            {
                preLevel.gameObject.SetActive(false);
                nextLevel.gameObject.SetActive(false);
                maxLevel.gameObject.SetActive(true);
                upgradeEffect.SetActive(false);
                upgradeBtn.gameObject.SetActive(false);

                UILabel mLevel = maxLevel.FindChild("levelnameLabel").GetComponent<UILabel>();
                mLevel.text = "满级";
                mLevel.color = maxMainColor;
                mLevel.effectColor = maxEffectColor;
                UILabel scoreLablel = maxLevel.FindChild("extraScoreLabel").GetComponent<UILabel>();
                scoreLablel.text = "得分+" + (levelSkill[levelClass].levelSkillInfo[3].skillValue * 100f) + "%";
                UILabel coinLabel = maxLevel.FindChild("extraCoinLabel").GetComponent<UILabel>();
                coinLabel.text = "金币+" + (levelSkill[levelClass].levelSkillInfo[4].skillValue * 100f) + "%";
                UILabel gemLabel = maxLevel.FindChild("extraGemLabel").GetComponent<UILabel>();
                gemLabel.gameObject.SetActive(false);
                gemLabel.text = "宝石+" + levelSkill[levelClass].levelSkillInfo[5].skillValue;
            }
            else
            {
                preLevel.gameObject.SetActive(true);
                nextLevel.gameObject.SetActive(true);
                maxLevel.gameObject.SetActive(false);
                upgradeBtn.SetActive(true);
                upgradeEffect.SetActive(true);

                UILabel preLabelLevel = preLevel.FindChild("levelnameLabel").GetComponent<UILabel>();
                // levelClass is zero-based, so tier 0 displays as lv.1 and the next tier as lv.2.
                preLabelLevel.text = "lv." + (levelClass + 1).ToString();
                preLabel[2].gameObject.SetActive(false);

                preLabel[0].text = "得分+" + (levelSkill[levelClass].levelSkillInfo[3].skillValue * 100f) + "%";
                preLabel[1].text = "金币+" + (levelSkill[levelClass].levelSkillInfo[4].skillValue * 100f) + "%";
                preLabel[2].text = "宝石+" + levelSkill[levelClass].levelSkillInfo[5].skillValue;

                UILabel nextLabelLevel = nextLevel.FindChild("levelnameLabel").GetComponent<UILabel>();
                // When the next tier is the last one, it is labelled and coloured as the max tier
                // instead of being given a number.
                if (levelClass == levelSkill.Length - 2)
                {
                    nextLabelLevel.text = "满级";
                    nextLabelLevel.color = maxMainColor;
                    nextLabelLevel.effectColor = maxEffectColor;
                }
                else
                {
                    nextLabelLevel.text = "lv." + (levelClass + 2).ToString();
                    nextLabelLevel.color = normalMainColor;
                    nextLabelLevel.effectColor = normalEffectColor;
                }
                nextLabel[2].gameObject.SetActive(false);
                nextLabel[0].text = "得分+" + (levelSkill[levelClass + 1].levelSkillInfo[3].skillValue * 100f) + "%";
                nextLabel[1].text = "金币+" + (levelSkill[levelClass + 1].levelSkillInfo[4].skillValue * 100f) + "%";
                nextLabel[2].text = "宝石+" + levelSkill[levelClass + 1].levelSkillInfo[5].skillValue;

                // Payment info is looked up by the one-based number of the next tier: levelClass 0
                // (lv.1) asks for level 2. The result is cached for upgradeLevel and drives the
                // price display.
                payInfo = product.GetPaymentInfoByLevel((levelClass + 2));
                GetBuyData(payInfo, product);

            }


        }
    }

    /// <summary>
    /// Coin and gem purchases check the balance against cost × discount first and open the matching
    /// top-up widget when it is too low. Other currencies are not handled.
    /// </summary>
    private void Buy(KItemProduct.paymentInfo pay, KItemProduct pro)
    {
        switch (pay.currency)
        {
            case KItemProduct.Currency.Coin:
                if (KGameState.Coin < pay.cost * pay.discount)
                {
                    BuyCoinWidget.instance.Open();
                }
                else
                {
                    KItemManager.Instance.BuyEndLessLevelProduct(pro);
                }
                break;
            case KItemProduct.Currency.Gem:
                if (KGameState.Stone < pay.cost * pay.discount)
                {
                    GemTipWidget.instance.Open();
                }
                else
                {
                    KItemManager.Instance.BuyEndLessLevelProduct(pro);
                }
                break;

            // Rmb purchases skip the balance check and go straight to the item manager.
            case KItemProduct.Currency.Rmb:

                KItemManager.Instance.BuyEndLessLevelProduct(pro);

                break;


        }
    }

    /// <summary>
    /// Button handler that buys the tier cached by the last GetEndLessLevels call. It relies on
    /// Open having run for an endless level so that payInfo and product are set.
    /// </summary>
    public void upgradeLevel()
    {
        Buy(payInfo, product);
    }
    /// <summary>
    /// Sets the currency icon and the discounted price label. Prices of 10000 or more are truncated
    /// to whole ten-thousands with a "w" suffix, for example 25000 → "2w" and 19999 → "1w".
    /// </summary>
    private void GetBuyData(KItemProduct.paymentInfo pay, KItemProduct pro)
    {
        float cost = 0f;
        switch (pay.currency)
        {
            case KItemProduct.Currency.Coin:
                upgradePriceSprite.spriteName = "coin";
                cost = pay.cost * pay.discount;
                // The cast binds before the division, so the float is truncated to an int and then
                // divided as an integer.
                if (cost >= 10000)
                {
                    upgradePriceLabel.text = ((int)cost / 10000).ToString() + "w";
                }
                else
                {
                    upgradePriceLabel.text = cost.ToString();
                }

                break;
            case KItemProduct.Currency.Gem:
                upgradePriceSprite.spriteName = "gem";
                cost = pay.cost * pay.discount;
                if (cost >= 10000)
                {
                    upgradePriceLabel.text = ((int)cost / 10000).ToString() + "w";
                }
                else
                {
                    upgradePriceLabel.text = cost.ToString();
                }
                break;

            case KItemProduct.Currency.Rmb:
                upgradePriceSprite.spriteName = "rmb";
                cost = pay.cost * pay.discount;
                if (cost >= 10000)
                {
                    upgradePriceLabel.text = ((int)cost / 10000).ToString() + "w";
                }
                else
                {
                    upgradePriceLabel.text = cost.ToString();
                }
                break;
        }
    }






    /// <summary>
    /// Scales currScore to a bar length out of width, capping the score at maxScore and enforcing a
    /// 20-unit minimum. For example, 10 of 300 with width 310 gives 10, which is raised to 20.
    /// </summary>
    int GetScoreSpriteWidth(int currScore, int maxScore, int width)
    {
        if (currScore > maxScore)
        {
            currScore = maxScore;
        }
        float f = ((float)currScore / (float)maxScore) * width;
        int value = (int)f;

        if (value <= 20)
        {
            value = 20;
        }
        return value;
    }

    /// <summary>
    /// Returns v with its x replaced by the target's local x, so labels line up under their marker.
    /// </summary>
    Vector3 GetPosition(Vector3 v, Transform target)
    {
        Vector3 pos = v;
        pos.x = target.localPosition.x;
        return pos;
    }

    /// <summary>
    /// Moves v right by the score's fraction of spriteWidth, for example 100/300 of 200 adds 66.7.
    /// </summary>
    Vector3 OffSetX(int currScore, int maxScore, int spriteWidth, Vector3 v)
    {
        Vector3 pos = v;
        pos.x += ((float)currScore / (float)maxScore) * spriteWidth;
        return pos;
    }

    /// <summary>
    /// Timer mode shows the clock, the level info and all stars, and hides the endless panels.
    /// </summary>
    void TimeMode () {
        clock.SetActive(true);
        flag.SetActive(false);

        levelInfo.SetActive(true);
        for (int i = 0; i < allStars.Length; i++)
        {
            allStars[i].SetActive(true);
        }
        endLessNotSprite.SetActive(false);
        levelEndlessInfo.SetActive(false);

		modeType.text = "限时收集";
		aimLabel.text = "时间结束之前，收集够以上食材才能通关。";  
	}

    /// <summary>
    /// Used for endless levels: hides the clock, flag, level info and stars, and shows the endless
    /// panels instead.
    /// </summary>
    void TimeMode1()
    {
        clock.SetActive(false);
        flag.SetActive(false);
        levelInfo.SetActive(false);
        for (int i = 0; i < allStars.Length; i++)
        {
            allStars[i].SetActive(false);
        }
        endLessNotSprite.SetActive(true);
        levelEndlessInfo.SetActive(true);
        modeType.text = "endless";
        aimLabel.text = "this is crazy endless。";
    }

    /// <summary>
    /// Distance mode shows the flag instead of the clock; otherwise it matches TimeMode.
    /// </summary>
    void DistanceMode () {
        clock.SetActive(false);
        flag.SetActive(true);
        levelInfo.SetActive(true);
        for (int i = 0; i < allStars.Length; i++)
        {
            allStars[i].SetActive(true);
        }
        endLessNotSprite.SetActive(false);
        levelEndlessInfo.SetActive(false);

		modeType.text = "终点收集";
		aimLabel.text = "到达终点之前，收集够以上食材才能通关。";  
	}

    /// <summary>
    /// Shows one collect slot per required item, with its icon and count, and hides any slot beyond
    /// the item count.
    /// </summary>
    void CollectSubMode () {
        collectWidget.SetActive(true);
        scoreWidget.SetActive(false);

        KGameMode.ItemInfo[] itemInfos = level.gameMode.itemInfos;
        for (int i = 0; i < collect.Length; i++) {
        if (i < itemInfos.Length) {
				collect[i].SetActive(true);
                itemIcon[i].spriteName = itemInfos[i].category;
                itemIcon[i].MakePixelPerfect();
                numLabel[i].text = itemInfos[i].requiredCount.ToString();
            } else {
                collect[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Switches to the single-target panel and shows the required distance; the labels set here
    /// replace those from the mode methods.
    /// </summary>
    void DistanceSubMode () {
        collectWidget.SetActive(false);
        scoreWidget.SetActive(true);

		scoreInfoLabel.text = "距离达到";
        modeType.text = "限时抵达";
        aimLabel.text = "在倒计时结束之前抵达终点才能通关。";
        scoreLabel1.text = level.gameMode.requiredDistance.ToString();
    }

    void ScoreSubMode () {
        collectWidget.SetActive(false);
        scoreWidget.SetActive(true);
		
		scoreInfoLabel.text = "得分达到";
        modeType.text = "限时得分";
        aimLabel.text = "时间结束之前，达到以上分数才能通关。";
        scoreLabel1.text = level.gameMode.requiredScore.ToString();
    }

    /// <summary>
    /// End of the slide-in: snaps the widget exactly to its resting position, then pops in button 0
    /// by scaling it up from zero over 0.15 s. Its completion starts OnShowBuyItem1.
    /// </summary>
    public void OnShowBuyItem0()
    {
        widget.transform.localPosition = _originalPostion;
        _buyItemBtn[0].SetActive(true);
        _buyItemBtn[0].transform.localScale = Vector3.one;
        iTween.ScaleFrom(_buyItemBtn[0].gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.15f,
            "easetype", iTween.EaseType.easeOutBack, "islocal", true, "oncomplete", "OnShowBuyItem1", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Second link of the chain; its completion starts OnShowBuyItem2.
    /// </summary>
    public void OnShowBuyItem1()
    {
        _buyItemBtn[1].SetActive(true);
        _buyItemBtn[1].transform.localScale = Vector3.one;
        iTween.ScaleFrom(_buyItemBtn[1].gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.15f,
            "easetype", iTween.EaseType.easeOutBack, "islocal", true, "oncomplete", "OnShowBuyItem2", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Last link; no further callback is set.
    /// </summary>
    public void OnShowBuyItem2()
    {
        _buyItemBtn[2].SetActive(true);

        _buyItemBtn[2].transform.localScale = Vector3.one;
        iTween.ScaleFrom(_buyItemBtn[2].gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.15f,
            "easetype", iTween.EaseType.easeOutBack, "islocal", true));
    }

    /// <summary>
    /// Rebuilds the required-item slots from level.requiredItems and ends with base.Init(). Each
    /// visible slot starts with orange count colours, which are switched to grey for empty or
    /// locked items. The slot arrays need at least as many entries as there are required items.
    /// </summary>
    private void BuyItemInit()
    {
        IArr = level.requiredItems;
        IPArr = new KItemProduct[IArr.Length];
        for (int i = 0; i < IArr.Length; i++)
        {
            itemsList[i].gameObject.SetActive(true);
            buyItemNum[i].color = new Color(0.9882353f, 0.41568628f, 0.07058824f);
            shuLiangLabel[i].color = new Color(0.9882353f, 0.41568628f, 0.07058824f);
            if (i >= IPArr.Length)
            {
                itemsList[i].gameObject.SetActive(false);
            }
            else
            {
                IPArr[i] = IArr[i] as KItemProduct;
                buyItemNum[i].gameObject.SetActive(false);
                buyItemInfinity[i].SetActive(false);
                itemDiscriptions[i].text = IPArr[i].description;
                itemNames[i].text = IPArr[i].displayName;
                buyItemOK[i].SetActive(!IPArr[i].unUsed);
                buyItemSprite[i].spriteName = IPArr[i].iconName;

                itemsNeeded[i].text = IPArr[i].currentCost.ToString();
                // An unlocked item with a negative count is shown as unlimited: the infinity mark
                // appears and the count and buy button are hidden.
                if (IPArr[i].unLocked)
                {
                    if (IPArr[i].currentCount < 0)
                    {
                        buyItemInfinity[i].SetActive(true);
                        buyItemNum[i].gameObject.SetActive(false);
                        buyButtons[i].gameObject.SetActive(false);
                        locks[i].gameObject.SetActive(false);

                    }
                    else
                        if (IPArr[i].currentCount == 0)
                        {
                            // An unlocked item with zero stock cannot be selected, so the check
                            // mark is cleared and the count shows as x0 in grey.
                            buyItemOK[i].SetActive(false);
                            buyItemNum[i].gameObject.SetActive(true);
                            buyItemNum[i].text = "x0";
                            buyButtons[i].gameObject.SetActive(true);
                            locks[i].gameObject.SetActive(false);

                            buyItemNum[i].color = new Color(0.47058824f, 0.47058824f, 0.47058824f);
                            shuLiangLabel[i].color = new Color(0.47058824f, 0.47058824f, 0.47058824f);
                        }
                        else
                        {
                            buyItemNum[i].gameObject.SetActive(true);
                            buyItemNum[i].text = "x" + IPArr[i].currentCount.ToString();
                            buyButtons[i].gameObject.SetActive(true);
                            locks[i].gameObject.SetActive(false);
                        }
                }
                else
                {
                    // A locked item shows the lock and a grey x0, with no check mark and no buy
                    // button.
                    buyItemOK[i].SetActive(false);
                    locks[i].gameObject.SetActive(true);
                    buyItemNum[i].gameObject.SetActive(true);
                    buyItemNum[i].text = "x0";
                    buyItemNum[i].color = new Color(0.47058824f, 0.47058824f, 0.47058824f);
                    shuLiangLabel[i].color = new Color(0.47058824f, 0.47058824f, 0.47058824f);
                    buyButtons[i].gameObject.SetActive(false);
                }

            }
            // Runs for every slot so each sprite takes its icon's native size.
            buyItemSprite[i].MakePixelPerfect();
        }
        // Hides the remaining slots of the fixed three when the level needs fewer items.
        if (level.requiredItems.Length < 3)
        {
            for (int i = level.requiredItems.Length; i < 3; i++)
            {
                itemsList[i].gameObject.SetActive(false);
            }
        }
        base.Init();
    }

    /// <summary>
    /// Button handler that opens the permanent-item purchase widget.
    /// </summary>
    public void openPermanentTtems()
    {
        BuyPropertyWidget.instance.Open();
    }

    /// <summary>
    /// Starts the slide-out first. With lives left, it raises the map's lastLevel to this level's
    /// offset from levelStartIndex if that is further. It then either shows the character notice or
    /// hides the panel at once and starts the level. With no lives it opens the health purchase
    /// instead.
    /// </summary>
    public void Play()
    {
        Close();

        KConfig.Instance.hasShowTheFree = false;
        KConfig.Instance.timeDistanceModeHasFail = false;
        if (KLife.Life > 0)
        {
            // lastLevel only ever grows here, so replaying an earlier level does not lower it.
            if ((NGUIController.instance as MapUIController).lastLevel < level.levelNumber - (NGUIController.instance as MapUIController).levelStartIndex)
            {
                (NGUIController.instance as MapUIController).lastLevel = level.levelNumber - (NGUIController.instance as MapUIController).levelStartIndex;
            }

            if (KConfig.selectCharactor)
            {
                BuyNoticeWidget.instance.OpenNotice(selectedLevel);

            }
            else
            {
                // Hides the widget immediately rather than waiting for the slide-out to call
                // OnClose.
                OnClose();
                KLevelManager.Instance.StartLevel(selectedLevel);
            }
        }
        else
        {
            BuyHealthWidget.instance.Open();
            // On builds other than the listed versions, a no-lives attempt opens the sale
            // announcement once; hasGotSecKill then stays true and it is not shown again.
            if (!KConfig.Instance.hasGotSecKill&&KConfig.Instance.version!=KConfig.versionEnum.androidDianxin
                &&KConfig.Instance.version!=KConfig.versionEnum.ios&&KConfig.Instance.version!=KConfig.versionEnum.ios91
                &&KConfig.Instance.version!=KConfig.versionEnum.android_YingYongBao
                &&KConfig.Instance.version!=KConfig.versionEnum.wp8)
            {
                AnnouncementWidget.instance.OpenSeckillActivity(string.Empty, "马上购买");
                KConfig.Instance.hasGotSecKill = true;
            }
        }

    }

    public void openCharactor()
    {
        (NGUIController.instance as MapUIController).Clothes();
    }

    /// <summary>
    /// Destroys the tap hint if one exists and slides the widget 800 units up. OnClose then hides
    /// it and restores its position. It also clears KLaunch.bTapNextToReturnMapUI.
    /// </summary>
    public override void Close()
    {
        base.Close();
		if (tap) {
			Destroy(tap);
		}

        iTween.MoveTo(widget, iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y + 800f, "time", animateTime,
            "islocal", true, "easetype", iTween.EaseType.easeInSine, "oncomplete", "OnClose", "oncompletetarget", gameObject));
        KLaunch.bTapNextToReturnMapUI = false;
    }

    /// <summary>
    /// Completion of the slide-out: hides the widget and puts it back at its resting position for
    /// the next Open.
    /// </summary>
    public void OnClose()
    {
        widget.SetActive(false);
        widget.transform.localPosition = _originalPostion;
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
    /// <summary>
    /// Ignores indexes beyond the level's items and items that are still locked.
    /// </summary>
    public void BuyItem(int i)
    {
        if (i < IPArr.Length && IPArr[i].unLocked)
        {
            Buy(i, IPArr);
        }
    }

    /// <summary>
    /// Toggles whether an item is selected for the level. Only items with stock, or unlocked
    /// unlimited ones, can be toggled. The check mark follows !unUsed, matching BuyItemInit.
    /// </summary>
    public void clickPigeon(int i)
    {

        if (IPArr[i].currentCount > 0 || (IPArr[i].currentCount < 0 && IPArr[i].unLocked))
        {
            // The mark is set from the value before the flip, so it appears when the item becomes
            // selected and gets a 3× to 1× scale pop over 0.3 s.
            buyItemOK[i].SetActive(IPArr[i].unUsed);
            if (IPArr[i].unUsed)
            {
                buyItemOK[i].transform.localScale = Vector3.one;
                iTween.ScaleFrom(buyItemOK[i], iTween.Hash("x", 3f, "y", 3f, "time", 0.3f,
                    "easetype", iTween.EaseType.easeInExpo));
            }
            IPArr[i].unUsed = !IPArr[i].unUsed;
        }
    }

    public void clickPigeon0()
    {
        clickPigeon(0);
    }
    public void clickPigeon1()
    {
        clickPigeon(1);
    }
    public void clickPigeon2()
    {
        clickPigeon(2);
    }

    /// <summary>
    /// Purchase callback. A bought required item is marked selected, and on success the slots are
    /// rebuilt. A bought endless tier refreshes the upgrade panel and the map's level name. A
    /// product in neither list is ignored.
    /// </summary>
    private void BuyResponse(KItemProduct ip, bool flag, string info)
    {
        if (IPArr != null && IPArr.Length > 0)
        {
            foreach (KItemProduct p in IPArr)
            {
                if (p.itemName == ip.itemName)
                {
                    // The flag is set on the purchased product passed in, so it ends up selected
                    // whether or not the purchase succeeded.
                    ip.unUsed = false;
                    if (flag)
                        BuyItemInit();
                }
            }
        }
        if (levelIPArr != null && levelIPArr.Length > 0)
        {
            foreach (KItemProduct p in levelIPArr)
            {
                if (p.itemName == ip.itemName)
                {
                    if (flag)
                    {
                        GetEndLessLevels(KConfig.Instance.endlessLevelName);
                        (NGUIController.instance as MapUIController).RefreshLevelName(KConfig.Instance.endlessLevelName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The purchase callback is only subscribed while the component is enabled; OnDisable removes
    /// it again, so a disabled panel is not redrawn.
    /// </summary>
    void OnEnable()
    {
        KItemManager.OnBuyProductResponse += BuyResponse;
    }

    void OnDisable()
    {
        KItemManager.OnBuyProductResponse -= BuyResponse;
    }

}
