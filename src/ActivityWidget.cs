/*
 * Drives a tabbed activity panel in which activityButton[i] selects activityPage[i]. buttonTouched
 * is the single switch point: it shows the matching page, sets the header from that page's
 * ActivityBase, and slides the highlight to the button. Start and Open pick a default tab, with
 * page 0 preferred and page 5 as the fallback. InitButtons hides tabs according to saved flags and
 * product state. Open scales the panel in and Close scales it out with iTween, and OnOpen and
 * OnClose finish each tween.
 */
using UnityEngine;

/// <summary>
/// Each page in activityPage needs this component, because buttonTouched reads activityTitle from
/// it to fill the header.
/// </summary>
public class ActivityBase : MonoBehaviour
{
    public int id;
    public string activityTitle;
}


public class ActivityWidget : NGUIWidget
{
    public static ActivityWidget instance;
    /// <summary>
    /// Start and Open select a default page only while this is false, and OnClose sets it back to
    /// false.
    /// </summary>
    public static bool hasShowActivity;

    public GameObject[] activityButton;
    /// <summary>
    /// Pages pair with buttons by index, and buttonTouched bounds-checks only against
    /// activityButton, so this array must be at least as long.
    /// </summary>
    public GameObject[] activityPage;
    public GameObject titleBg;
    public UISprite acMark;

    public string[] titleLabel;
    public GameObject highlightBg;
    public GameObject theScrollView;
    public UILabel theTitle;

    KItemGift newPlayerGift = null;
    KItemGift valuePackageGift = null;

    public UIGrid grid;

    /// <summary>
    /// These two flags make NewYearPageWidget and RushGradePageWidget refresh at most once per
    /// component, on the first page switch where each exists.
    /// </summary>
    bool _hasRefreshChange = false;
    bool _hasRefreshRushGrade = false;

    /// <summary>
    /// This scale is captured before any tween runs and is restored before each open and close, so
    /// every animation starts from full size.
    /// </summary>
    Vector3 _standardScale;

    void Awake()
    {
    }

    void Start()
    {
        instance = this;
		_standardScale = widget.transform.localScale;
        if (!KConfig.isShowActivityCode)
        {
            activityButton[0].gameObject.SetActive(false);   
        }
	
        int temp = activityButton.Length - 1;

        if (KConfig.Instance.version != KConfig.versionEnum.ios && KConfig.Instance.version != KConfig.versionEnum.ios91)
        {
            // Button 12 stays visible only on the two iOS build variants.
            activityButton[12].gameObject.SetActive(false);   
        }

        // -1 means no page is selected. buttonTouched ignores a request for the id that is already
        // active, so the id is cleared to force a refresh.
        nowActiveId = -1;

        if (activityButton[0].gameObject.activeSelf && !hasShowActivity)
        {
            nowActiveId = -1;
            buttonTouched(0);
        }
        else
            if (!hasShowActivity)
            {
                nowActiveId = -1;
                buttonTouched(5);
            }
    }

    /// <summary>
    /// The acMark badge shows only while button 11 is visible and hasGotOTT is false. activeSelf is
    /// checked first so SetActive runs only on a change.
    /// </summary>
    void Update()
    {
        if (activityButton[11].gameObject.activeSelf)
        {
            if (!KConfig.Instance.hasGotOTT)
            {
                if (!acMark.gameObject.activeSelf)
                {
                    acMark.gameObject.SetActive(true);
                }
            }
            else
            {
                if (acMark.gameObject.activeSelf)
                {
                    acMark.gameObject.SetActive(false);
                }
            }
        }
        else
            if (acMark.gameObject.activeSelf)
            {
                acMark.gameObject.SetActive(false);
            }
    }

    public override void Open()
    {
		base.Open();
        activityButton[0].gameObject.SetActive(false);
		// The online value is read and then handed back to the platform's parameter handler as a
		// key-prefixed string.
		string temp = KPlatform.Instance.GetOnlineConfig("activityButtonsControl:true");
		KPlatform.Instance.OnConfigOnlineParameters("activityButtonsControl:" + temp);
		widget.SetActive(true);
        InitButtons();
		
        if (!KConfig.isShowActivityCode)
        {
            activityButton[0].gameObject.SetActive(false);

            if (!hasShowActivity)
            {
                nowActiveId = -1;
                buttonTouched(5);
            }
        }
		
        // If tab 0 is selected but its page is hidden, it is reselected. If tab 0's button is
        // hidden while its page still shows, selection falls back to page 5.
        if (activityButton[0].activeSelf && nowActiveId == 0 && !activityPage[0].activeSelf)
        {
            nowActiveId = -1;
            buttonTouched(0);
        }
        if (!activityButton[0].activeSelf && nowActiveId == 0 && activityPage[0].activeSelf)
        {
            nowActiveId = -1;
            buttonTouched(5);
        }

        if (InfiniteHealth.instance)
        {
            InfiniteHealth.instance.reFreshPropsState();
        }

        if (freeOTT.instance)
        {
            freeOTT.instance.reFreshOTT();
        }

		// ScaleFrom animates from zero up to the current scale, so the scale is restored first;
		// otherwise the 0.01 left by Close would become the target.
		widget.transform.localScale = _standardScale;
        // The scroll view stays hidden during the tween, and OnOpen turns it back on.
        theScrollView.SetActive(false);
		iTween.ScaleFrom(widget, iTween.Hash("x", 0.0f, "y", 0.0f,
		                                     "time", 0.4f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnOpen", "oncompletetarget", gameObject));
    }

    public override void Close()
    {
        theScrollView.SetActive(false);
        widget.transform.localScale = _standardScale;
        // The panel stays active here; OnClose hides it and calls base.Close once the tween ends.
        iTween.ScaleTo(widget, iTween.Hash("x", 0.01f, "y", 0.01f,
                                           "time", 0.4f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnClose", "oncompletetarget", gameObject));
    }

    void OnOpen()
    {
        theScrollView.SetActive(true);
        // The grid and scroll offset are recomputed after the scroll view is re-enabled, because
        // InitButtons may have hidden buttons since the last layout.
        theScrollView.GetComponentInChildren<UIGrid>().Reposition();
        theScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    void OnClose()
    {
        theScrollView.SetActive(false);

        if (hasShowActivity)
        {
            hasShowActivity = false;
        }

        base.Close();
        widget.SetActive(false);
    }

    /// <summary>
    /// Each buttonTouched_N handler maps a 1-based handler name to the 0-based index N-1, including
    /// the pair declared out of order.
    /// </summary>
    public void buttonTouched_1()
    {
        buttonTouched(0);
    }

    public void buttonTouched_2()
    {
        buttonTouched(1);
    }

    public void buttonTouched_3()
    {
        buttonTouched(2);
    }

    public void buttonTouched_4()
    {
        buttonTouched(3);
    }

    public void buttonTouched_5()
    {
        buttonTouched(4);
    }

    public void buttonTouched_6()
    {
        buttonTouched(5);
    }

    public void buttonTouched_7()
    {
        buttonTouched(6);
    }

    public void buttonTouched_8()
    {
        buttonTouched(7);
    }

    public void buttonTouched_9()
    {
        buttonTouched(8);
    }

    public void buttonTouched_10()
    {
        buttonTouched(9);
    }

    public void buttonTouched_11()
    {
        buttonTouched(10);
    }

    public void buttonTouched_13()
    {
        buttonTouched(12);
    }

    public void buttonTouched_12()
    {
        buttonTouched(11);
    }

    public void buttonTouched_14()
    {
        buttonTouched(13);
    }

    public void buttonTouched_15()
    {
        buttonTouched(14);
    }

    public void buttonTouched_16()
    {
        buttonTouched(15);
    }

    /// <summary>
    /// Buttons for items already claimed or not purchasable are hidden, and button 4 is always
    /// hidden. The grid is repositioned afterwards so the hidden buttons leave no gaps.
    /// </summary>
    private void InitButtons()
    {
        if (KConfig.Instance.hasGotplayerPack)
        {
            activityButton[2].SetActive(false);
        }
        if (KConfig.Instance.hasGetFullLife)
        {
            activityButton[5].SetActive(false);
        }
        if (!KItemPack.gemFirst)
        {
            activityButton[6].SetActive(false);
        }

        newPlayerGift = KItemManager.Instance.GetProduct("giftPack") as KItemGift;
        if (!newPlayerGift.purchasable)
        {
            activityButton[7].SetActive(false);
        }
        valuePackageGift = KItemManager.Instance.GetProduct("giftPack 1") as KItemGift;
        if (!valuePackageGift.purchasable)
        {
            activityButton[14].SetActive(false);
        }

		string temp = KPlatform.Instance.GetOnlineConfig("playerPackRate:true");
		KPlatform.Instance.OnConfigOnlineParameters("playerPackRate:" + temp);
        activityButton[4].SetActive(false);
        grid.Reposition();
    }

    /// <summary>
    /// Hides the given tab, then selects the first visible tab after it, wrapping to the first
    /// visible tab from index 0. Example: with id 7 and buttons 8 to 15 all hidden, the second loop
    /// selects 0 if it is visible. If no tab is visible, nothing is selected.
    /// </summary>
    public void RefreshButtons(int id)
    {
        activityButton[id].SetActive(false);
        grid.Reposition();
        for (int i = id + 1; i < activityButton.Length; i++)
        {
            if (activityButton[i].activeSelf == true)
            {
                buttonTouched(i);
                return;
            }
        }
        for (int i = 0; i < activityButton.Length; i++)
        {
            if (activityButton[i].activeSelf == true)
            {
                buttonTouched(i);
                break;
            }
        }
    }

    int nowActiveId;

    bool flag = false;

    private void buttonTouched(int buttonId)
    {
        // Out-of-range ids are ignored. The page lookup below also requires buttonId to be within
        // activityPage.
        if (buttonId < 0 || buttonId >= activityButton.Length || activityButton.Length == 0)
        {
            return;
        }

        if (nowActiveId != buttonId)
        {
            for (int i = 0; i < activityPage.Length; i++)
            {
                if (i == buttonId)
                {
                    activityPage[i].SetActive(true);
                }
                else
                {
                    activityPage[i].SetActive(false);
                }
            }

            if (NewYearPageWidget.Instance && !_hasRefreshChange)
            {
                NewYearPageWidget.Instance.Refresh();
                _hasRefreshChange = true;
            }
            if (RushGradePageWidget.Instance && !_hasRefreshRushGrade)
            {
                RushGradePageWidget.Instance.Refresh();
                _hasRefreshRushGrade = true;
            }

            // Only page 4 triggers the app check, and it is also the only page shown without the
            // title background.
            if (AppPage.Instance && buttonId == 4)
            {
                AppPage.Instance.CheckApp();
            }

            titleBg.SetActive(buttonId == 4 ? false : true);
            theTitle.text = activityPage[buttonId].GetComponent<ActivityBase>().activityTitle;

            // The highlight moves only vertically, to the button's local y, over 0.1 seconds.
            Vector3 v = activityButton[buttonId].transform.localPosition;
            iTween.MoveTo(highlightBg, iTween.Hash("y", v.y, "time", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
            nowActiveId = buttonId;

            // Selecting page 1 reports a count to the platform.
            if (buttonId == 1)
            {
                KPlatform.Instance.countJinLingGuan(KPlatform.JinLingGuanCountSection.AC向导);   
            }
        }
    }


}
