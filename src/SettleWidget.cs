/// 结算框

using UnityEngine;

/// <summary>
/// Drives the end-of-level panel. Show records the loaded level, raises the UI shield, and then
/// opens either the success panel or VillageEndWidget. The success path pops the panel in, fills
/// the stars by grade, shows the score, the highest-score mark and coins, and shows the next button
/// when a next level exists. When the pop-in finishes, it may show a gem reward, and hiding the
/// reward may show an unlock panel. FailShow lays out the goals for the level's mode and a
/// recommended item, which the player can toggle for use or buy through KItemManager. The purchase
/// result returns through OnBuyProductResponse. Awake stores base scales and positions that each
/// tween restores first.
/// </summary>
public class SettleWidget : MonoBehaviour {

	//实例对象
	public static SettleWidget instance;
	
    //fail
    public GameObject failWidget;
    public UILabel levelLabel;
    public UILabel failScoreLabel;
    public GameObject clock;
    public GameObject flag;
    public GameObject collectWidget;
    public GameObject scoreWidget;

    public GameObject[] collect;
    public UISprite[] itemIconArr;
    public UILabel[] numLabel;
    public UILabel[] requiredNumLabel;
    public UILabel scoreLabel1;

    public UISprite buyItemSprite; 
    public GameObject buyItemAdd;
    public GameObject buyItemOK;
    public GameObject buyItemNumBg;
    public UILabel buyItemNum;
    public GameObject buyItemInfinity;

    public GameObject buyItemWidget;
    public UISprite buyItemIcon;
    public UILabel buyItemCount;
    public UISprite buyItemMoneySprite;
    public UILabel buyItemPrice;
    public UILabel buyItemDesc;

    public GameObject rewardWidget;
    public UILabel gemCountLabel;

	//success
	public GameObject nextButton;
    public GameObject successWidget;
    public UISprite stars;
    public GameObject highestText;
    public UILabel successScoreLabel;
    public UILabel coinLabel;
    public GameObject unlockWidget;
    public UISprite unlockItem;
    public UILabel unlockName;
    public UILabel unlockCount;

    //生命空
    public GameObject lifeEmptyWidget;

    public UILabel lifeTimeLabel;

    public AudioClip success;
    public AudioClip fail;

    /// <summary>
    /// The recommended product shown on the fail panel, set by BuyItemInit. BuyItem,
    /// BuyItemWidgetShow, BuyCurrItem and BuyResponse all read it.
    /// </summary>
    private KItemProduct ip;

    /// <summary>
    /// Set in Show. FailShow, OnSuccessShow and Share read it, so Show must have run first.
    /// </summary>
    private KLevel l;

    /// <summary>
    /// Each tween restores these before it starts, so repeated openings begin from the designed
    /// size rather than from a leftover tween value.
    /// </summary>
    private Vector3 _standardScaleFail;
    private Vector3 _standardScaleSuccess;
    private Vector3 _standardPositionReward;
    private Vector3 _standardScaleUnlock;

    /// <summary>
    /// Filled from the level's recommendItem on the first BuyItemInit; it is not read again while
    /// it is non-null.
    /// </summary>
    private KItem tempItem;

    #region OnList
    public void Show()
    {
        l = KLevelManager.Instance.loadLevel;

        KUiManager.Instance.Shield(true);

        if (KGameMode.Instance.completed)
        {
            SuccessShow();
        }
        else
        {
            VillageEndWidget.instance.Open();
        }
    }

	 private void SuccessShow()
	 {
        KSoundManager.PlayInterlude(success, false);

        successWidget.SetActive(true);

        successWidget.transform.localScale = _standardScaleSuccess;
        // Grows the panel from zero to the restored scale over 0.5 s, then calls OnSuccessShow by
        // name.
        iTween.ScaleFrom(successWidget, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnSuccessShow", "oncompletetarget", gameObject));

        // Grades 0 to 6 map to fill amounts; for example, grade 3 fills half the bar. Any other
        // value leaves fillAmount unchanged.
        int star = l.currentGrade;
        switch (star)
        {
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

        successScoreLabel.text = l.currentScore.ToString();
        // A score equal to the stored highest also shows the highest-score text.
        if (l.currentScore >= l.highestScore)
        {
            highestText.SetActive(true);           
        }
        else
        {
            highestText.SetActive(false);
        }
        coinLabel.text = l.currentCoin.ToString();

        if (KLevelManager.Instance.nextLevel)
	    {
            nextButton.SetActive(true);
	    }
        else
        {
            nextButton.SetActive(false);            
        }
     }

    public void OnSuccessShow()
    {
        // The gem reward appears only for grade 6 on a level whose lastCompleted is false.
        if(l.currentGrade == 6 && !l.lastCompleted)
        {
            RewardShow(); 
        }        
    }

    public void FailShow()
    {
        KSoundManager.PlayInterlude(fail, false);

        failWidget.SetActive(true);

        failWidget.transform.localScale = _standardScaleFail;
        iTween.ScaleFrom(failWidget, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));

        failScoreLabel.text = KGameManager.Instance.gameScore.ToString();

        levelLabel.text = l.displayName;
        // Each handled mode pair sets all four goal widgets. Any other pair leaves them as they
        // were.
        switch ((l.modeType, l.subModeType))
        {
            case (KGameMode.ModeType.Timer, KGameMode.SubModeType.Score):
                clock.SetActive(true);
                flag.SetActive(false);
                collectWidget.SetActive(false);
                scoreWidget.SetActive(true);
                scoreLabel1.text = l.gameMode.requiredScore.ToString();
                break;
            case (KGameMode.ModeType.Timer, KGameMode.SubModeType.Collect):
                clock.SetActive(true);
                flag.SetActive(false);
                collectWidget.SetActive(true);
                scoreWidget.SetActive(false);
                KGameMode.ItemInfo[] iiT = KGameMode.Instance.itemInfos;
                // Example: with 3 collect slots and 2 item infos, slots 0 and 1 are filled and
                // slot 2 is hidden. numLabel, requiredNumLabel and itemIconArr need at least as
                // many entries as collect.
                for (int i = 0; i < collect.Length; i++)
                {
                    if (i < iiT.Length)
                    {
                        collect[i].SetActive(true);
                        numLabel[i].text = iiT[i].currentCount.ToString();
                        requiredNumLabel[i].text = iiT[i].requiredCount.ToString();
                        itemIconArr[i].spriteName = iiT[i].category;
                        itemIconArr[i].MakePixelPerfect();
                    }
                    else
                    {
                        collect[i].SetActive(false);
                    }
                }
                break;
            case (KGameMode.ModeType.Distance, KGameMode.SubModeType.Collect):
                clock.SetActive(false);
                flag.SetActive(true);
                collectWidget.SetActive(true);
                scoreWidget.SetActive(false);
                KGameMode.ItemInfo[] iiD = KGameMode.Instance.itemInfos;
                for (int i = 0; i < collect.Length; i++)
                {
                    if (i < iiD.Length)
                    {
                        collect[i].SetActive(true);
                        numLabel[i].text = iiD[i].currentCount.ToString();
                        requiredNumLabel[i].text = iiD[i].requiredCount.ToString();
                        itemIconArr[i].spriteName = iiD[i].category;
                        itemIconArr[i].MakePixelPerfect();
                    }
                    else
                    {
                        collect[i].SetActive(false);
                    }
                }
                break;
            case (KGameMode.ModeType.Distance, KGameMode.SubModeType.Player):
                clock.SetActive(false);
                flag.SetActive(true);
                collectWidget.SetActive(false);
                scoreWidget.SetActive(true);
                scoreLabel1.text = l.gameMode.requiredScore.ToString();
                break;
        }
        BuyItemInit();
    }
    #endregion
	
    private void BuyItemInit()
    {
		if(tempItem == null)
		{
			tempItem = l.recommendItem;
		}
		ip = tempItem as KItemProduct;
        buyItemAdd.SetActive(false);
        buyItemNumBg.SetActive(true);
        buyItemNum.gameObject.SetActive(false);
        buyItemInfinity.SetActive(false);

        // For an unlocked product, a count below zero shows the infinity mark, zero shows the add
        // button, and a positive count shows the number. The OK mark means unUsed is false.
        // Anything else shows the lock sprite.
        if (ip != null && ip.unLocked)
        {
            buyItemOK.SetActive(!ip.unUsed);

            buyItemSprite.spriteName = ip.iconName;            

            if (ip.currentCount < 0)
            {
                buyItemInfinity.SetActive(true);                
            }
            else if (ip.currentCount == 0)
            {
                buyItemNumBg.SetActive(false);
                buyItemAdd.SetActive(true);
                buyItemOK.SetActive(false);
            }
            else
            {
                buyItemNum.gameObject.SetActive(true);
                buyItemNum.text = ip.currentCount.ToString();
            }
        }
        else
        {
            buyItemOK.SetActive(false);
            buyItemNumBg.SetActive(false);
            buyItemSprite.spriteName = "lock";
        }

        buyItemSprite.MakePixelPerfect();
    }

    public void BuyItem()
    {
        // With zero stock, this opens the purchase dialog. Otherwise it toggles unUsed, and the OK
        // mark takes the old unUsed value, which equals the new !unUsed. Example: if unUsed was
        // true, the OK mark is shown and unUsed becomes false.
        if (ip != null && ip.unLocked)
        {
            if (ip.currentCount == 0)
            {
                BuyItemWidgetShow();
            }
            else
            {
               buyItemOK.SetActive(ip.unUsed);
               ip.unUsed = !ip.unUsed;
            }
        }
    }

    public void BuyItemWidgetShow()
    {
        buyItemWidget.SetActive(true);
        buyItemIcon.spriteName = ip.iconName;
        buyItemIcon.MakePixelPerfect();
        buyItemCount.text = ip.packCount.ToString();
        buyItemPrice.text = ip.currentCost.ToString();
        buyItemMoneySprite.gameObject.SetActive(true);
        // A currency other than these three leaves the sprite as it was.
        switch (ip.currentCurrency)
        {
            case KItemProduct.Currency.Coin:
                buyItemMoneySprite.spriteName = "coin";
                break;
            case KItemProduct.Currency.Gem:
                buyItemMoneySprite.spriteName = "gem";
                break;
            case KItemProduct.Currency.Rmb:
                buyItemMoneySprite.spriteName = "rmb";
                break;
        }
        buyItemDesc.text = ip.description;
    }

    public void BuyItemWidgetHide()
    {
        buyItemWidget.SetActive(false);
    }

    public void BuyCurrItem()
    {
        // The result arrives later through KItemManager.OnBuyProductResponse as a call to
        // BuyResponse.
        KItemManager.Instance.BuyProduct(ip);
    }

    //buy response
    private void BuyResponse(KItemProduct itemProduct, bool flag, string info)
    {
        // Responses for other item names are ignored. On success, the item is marked for use and
        // the panel is rebuilt. The dialog closes in both cases.
        if (ip != null && itemProduct.itemName == ip.itemName)
        {
            if (flag)
            {
                ip.unUsed = false;
                if (flag)
                {
                    BuyItemInit();
                }
            }
            BuyItemWidgetHide();
        }
    }

    private void RewardShow()
    {
        rewardWidget.SetActive(true);
        gemCountLabel.text = "1";

        // Resets to the stored position, then slides in from 1000 units to the right.
        rewardWidget.transform.localPosition = _standardPositionReward;
        iTween.MoveFrom(rewardWidget, iTween.Hash("x", _standardPositionReward.x + 1000, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
    }

    private void RewardHide()
    {
        rewardWidget.transform.localPosition = _standardPositionReward;
        // Slides 1000 units to the left of the stored position, then calls OnRewardHide by name.
        iTween.MoveTo(rewardWidget, iTween.Hash("x", _standardPositionReward.x - 1000, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true, "oncomplete", "OnRewardHide", "oncompletetarget", gameObject));
    }

    private void OnRewardHide()
    {
        rewardWidget.SetActive(false);

        // Only the first entry of unlockItems is shown.
        if (KLevelManager.Instance.loadLevel.unlockItems.Length > 0)
        {
            UnlockShow();
        }
    }

    private void UnlockShow()
    {
        unlockWidget.SetActive(true);
        // This local ip hides the field of the same name. It marks the unlocked item for use
        // without changing the recommended item.
        KItemProduct ip = KLevelManager.Instance.loadLevel.unlockItems[0] as KItemProduct;
        unlockItem.spriteName = ip.iconName;
        unlockName.text = "赠送" + ip.displayName;
        unlockCount.text = ip.giveCount.ToString();
        unlockItem.MakePixelPerfect();
        ip.unUsed = false;

        unlockWidget.transform.localScale = _standardScaleUnlock;
        iTween.ScaleFrom(unlockWidget, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "easetype", iTween.EaseType.easeOutElastic));
    }

    public void UnlockHide()
    {
        unlockWidget.transform.localScale = _standardScaleUnlock;
        // Shrinks the panel to zero before deactivating it. UnlockShow restores the stored scale
        // the next time it opens.
        iTween.ScaleTo(unlockWidget, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnUnlockHide", "oncompletetarget", gameObject));
    }

    public void OnUnlockHide()
    {
        unlockWidget.SetActive(false);
    }

    #region 回调
    public void Reward()
    {
        RewardHide();
    }

	public void Next()
	{
        // Depends on nextLevel being set; the next button is only active when it is.
        KLevelManager.Instance.StartLevel(KLevelManager.Instance.nextLevel.levelName);
	}
	
	public void Share()
	{
        // Saves a screenshot and passes the share text, which holds the level number and score,
        // together with Application.persistentDataPath.
        Application.CaptureScreenshot("shareScreenshot.png");
        KPlatform.Instance.ShowShare("我在《爸爸去哪儿》手机游戏闯到" + l.levelNumber + "关啦，得分" + l.currentScore + "。快来一起加入冒险吧！", Application.persistentDataPath);
	}

    public void EmptyLifeShow()
    {
        lifeEmptyWidget.SetActive(true);
    }

    public void EmptyLifeOK()
    {
        // Buys a life only when none are left; the panel closes either way.
        if (KLife.Life == 0)
        {
            EconomyWidgetInGame.instance.BuyLife();
        }
        lifeEmptyWidget.SetActive(false);
    }
    #endregion

	#region unity function
    void Awake()
    {
        instance = this;
        // The base values are captured here, before any tween can change them.
        _standardScaleFail = failWidget.transform.localScale;
        _standardScaleSuccess = successWidget.transform.localScale;
        _standardPositionReward = rewardWidget.transform.localPosition;
        _standardScaleUnlock = unlockWidget.transform.localScale;
    }

    void OnEnable()
    {
        // BuyResponse is subscribed only while the panel is enabled, so purchase responses that
        // arrive while it is disabled are not handled here.
        KItemManager.OnBuyProductResponse += BuyResponse;
    }

    void Update()
    {
        // Copies the life timer text every frame, whether or not the empty-life panel is open.
        lifeTimeLabel.text = KLife.Instance.ToString();
    }

    void OnDisable()
    {
        KItemManager.OnBuyProductResponse -= BuyResponse;
    }
    #endregion
}
