/*
 * Displays the countdown in timer modes and handles what happens when time runs out. Awake
 * disables the object when the game mode lacks the Timer flag and otherwise spawns a clock effect,
 * while OnEnable and OnDisable attach TimeOver to the static KGameMode.TimeOver event. Each Update
 * writes the time into an integer label and a fraction label, and once the remaining time drops to
 * flashBeginTime it flashes at an interval that shrinks by flashIntervalFactor. When a KItemClock
 * exists, a one-time super-timer effect runs and, after its duration, the display switches from
 * modeTime to the game mode's string form.
 */
using UnityEngine;
using System.Collections;

public class TimeWidget : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start rather than Awake, so it is still null until this object has started.
	/// </summary>
	public static TimeWidget instance;
	
	public GameObject labelWidget;
	public UILabel	intLabel;
	public UILabel	floatLabel;
    public UILabel addExtraTime;

    public float addExtraTimeShowTime = 1; // how much time it show eg. "+4"
    public float addExtraColorChangeTime = 0.3f; // how much time it change from hide to seen.

    public float flashBeginTime;
    public float flashTime;
    public Vector3 flashScale;
    public float flashIntervalFactor;
    public float flashInterval;
    public float flashIntervalLimit;

    public GameObject clockFx;
    public GameObject timerSuperFx;
    public GameObject addTimeFx;

    /// <summary>
    /// Holds the inspector's flashInterval so Update can restore it when the remaining time climbs
    /// back above flashBeginTime.
    /// </summary>
    float flashInitInterval;
    AudioSource AS;
    bool timerSuperFlag;
    bool addTimeFlag;

    /// <summary>
    /// 0 means no flash cycle is running; any other value is the Time.time of the last flash.
    /// </summary>
    float flashTS = 0;
	
    float startTime = 0;
    /// <summary>
    /// Limits the Distance-mode cloth roll in TimeOver to once per widget instance.
    /// </summary>
    bool flag;

    void FlashWithSFX()
    {
        if (KSoundManager.AudioEnable)
        {
            AS.Play();
        }
        Flash();
    }

	public void Flash()
	{
        // Resetting to scale one first makes each punch start from rest rather than from the
        // middle of an earlier punch.
        labelWidget.transform.localScale = Vector3.one;
		iTween.PunchScale(labelWidget.gameObject,flashScale,flashTime);
		
	}

    void TimerSuper()
    {
        timerSuperFlag = true;
        GameObject f = TransformUtils.Instantiate(timerSuperFx, this.transform) as GameObject;
        KFx fc = f.GetComponent<KFx>();
        // Waits for the spawned effect's fxDuration, then sets addTimeFlag so the display switch
        // lines up with the end of the effect.
        StartCoroutine(SuperTimerCor(fc.fxDuration));
    }

    IEnumerator SuperTimerCor(float time)
    {
        yield return new WaitForSeconds(time);
        AddTime();
    }

    void AddTime()
    {
        addTimeFlag = true;
    }
	
	void TimeOver()
	{
        // Outside Distance mode, an incomplete run whose hidden level has not been entered opens
        // the hidden-level prompt; otherwise the game finishes and opens the success,
        // endless-success or village-end screen.
        if (KGameMode.Instance.subModeType != KGameMode.SubModeType.Distance)
        {
            if (!KGameMode.Instance.IsCompleted() && !NewHiddenLevelWidget.instance.hasEnter)
            {
                NewHiddenLevelWidget.instance.Open();                
                
            }
            else
            {
                KGameManager.Instance.FinishGame();

                if (KGameMode.Instance.completed)
                {
                    // A sec-kill is considered only if none has been shown and the version is not
                    // one of those listed; the first clear of level 9 forces it, and any other
                    // case rolls for it.
                    if (!KConfig.Instance.hasShowSecKill && KConfig.Instance.version != KConfig.versionEnum.androidDianxin && KConfig.Instance.version != KConfig.versionEnum.ios && KConfig.Instance.version != KConfig.versionEnum.ios91 && KConfig.Instance.version!=KConfig.versionEnum.android_YingYongBao && KConfig.Instance.version != KConfig.versionEnum.wp8)
                    {
                        if (KLevelManager.Instance.loadLevel.levelName == "level 9" && !KConfig.Instance.hasDownNinthLevel)
                        {
                            KConfig.Instance.showSecKill = true;
                            KConfig.Instance.hasDownNinthLevel = true;
                        }
                        else
                        {
                            KGameMode.Instance.RollSecKill();
                        }

                    }

                    if (KGameMode.Instance.modeType == KGameMode.ModeType.EndLess)
                    {
                        EndlessSuccessWidget.instance.Open();
                    }
                    else
                    {
                        SuccessWidget.instance.Open();
                    }
                    
                }
                else
                {
                    VillageEndWidget.instance.Open();
                }
               
                
            }
        }
        else
        {
            // In Distance mode, running out of time always counts as a failure; the cloth offer is
            // made at most once, and never while a cloth is being tried on.
            KConfig.Instance.timeDistanceModeHasFail = true;
            if (!flag && !KConfig.Instance.hasShowClothNotice)
            {
                flag = true;
                if (KLevelManager.Instance.loadLevel.levelName == "level 6" && !KConfig.Instance.hasDownFifthLevel && !KConfig.Instance.onTryonCloth)
                {
                    KConfig.Instance.showGiveCloth = true;
                    KConfig.Instance.hasDownFifthLevel = true;
                }
                else if (!KConfig.Instance.onTryonCloth)
                {
                    KGameMode.Instance.RollCloth();
                }
            }
            if (!NewHiddenLevelWidget.instance.hasEnter)
            {
                NewHiddenLevelWidget.instance.Open();
                
            }
            else
            {
                KGameManager.Instance.FinishGame();
                VillageEndWidget.instance.Open();
            }

        }
	}
	
	void ShowTime(string time)
	{
		// Splits at '.', so "12.34" shows "12" and "34"; the input needs at least one '.', because
		// times[1] is read.
		string[] times=time.Split('.');
		intLabel.text=times[0];
		floatLabel.text=times[1];
	}

    public void AddTimeInGame()
    {
        TransformUtils.Instantiate(addTimeFx, this.transform);
    }

    void Awake()
    {
        if (KGameMode.Instance != null)
        {
            // modeType is treated as bit flags, so a zero AND with Timer means the Timer bit is
            // absent.
            if ((KGameMode.Instance.modeType & KGameMode.ModeType.Timer) == KGameMode.ModeType.None)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                TransformUtils.Instantiate(clockFx, this.transform);
            }
        }
        
        AS = GetComponent<AudioSource>();
        flashInitInterval = flashInterval;
    }
    
    void OnEnable()
	{
        
		KGameMode.TimeOver += TimeOver;      
	}
	
	// Use this for initialization
	void Start () 
	{
		instance=this;
		startTime = Time.time;
	}


    /// <summary>
    /// Non-positive amounts are ignored. Any running iTween on the label is stopped, then the label
    /// scales up from 0.1 while fading in, and ShowExtraTimeComplete fades it out when the scale
    /// tween ends.
    /// </summary>
    public void showExtraTime(float time)
    {
        if (time > 0)
        {
            iTween.Stop(addExtraTime.gameObject);
            addExtraTime.text = "+" + time;
            iTween.ScaleFrom(addExtraTime.gameObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", addExtraTimeShowTime, "easetype", iTween.EaseType.easeOutCubic,
                "oncomplete", "ShowExtraTimeComplete", "oncompletetarget", this.gameObject));
            addExtraTime.alpha = 0;
            TweenAlpha.Begin(addExtraTime.gameObject, addExtraColorChangeTime, 1);
        }
    }

    public void ShowExtraTimeComplete()
    {
        TweenAlpha.Begin(addExtraTime.gameObject, addExtraColorChangeTime, 0);
    }
	
	
	void Update () 
	{
		// Outside active play, or once time has reached zero, the display shows "00.00".
		if (KGameMode.Instance != null && KGameManager.Instance.gamePlaying && KGameMode.Instance.remainTime > 0)
		{
            // With an interval of 1, a factor of 0.8 and a limit of 0.5, the gaps between flashes
            // run 1, 0.8, 0.64, 0.512, then stay at 0.4096, because shrinking stops only after the
            // interval drops to the limit or below.
            if (flashTS == 0)
            {
                if (KGameMode.Instance.remainTime <= flashBeginTime )
                {
                    flashTS = Time.time;                    
                    FlashWithSFX();

                }
            }
            else
            {
                if (Time.time - flashTS >= flashInterval)
                {
                    // If time was added and is back above the threshold, the cycle resets to idle
                    // at the original interval, and this frame skips the display update.
                    if (KGameMode.Instance.remainTime > flashBeginTime)
                    {
                        flashTS = 0;
                        flashInterval = flashInitInterval;
                        return;
                    }
                    FlashWithSFX();
                    flashTS = Time.time;
                    if (flashInterval > flashIntervalLimit)
                    {
                        flashInterval *= flashIntervalFactor;
                        
                    }
                }
            }

            if (KItemClock.Instance)
            {
                // Starts the super-timer effect only once per widget, the first frame a KItemClock
                // is present.
                if (!timerSuperFlag)
                {
                    TimerSuper();
                }                
                if (addTimeFlag)
                {
                    ShowTime(KGameMode.Instance.ToString());
                }
                else
                {
                    // The invariant culture and the 00.00 pattern always produce a '.' separator
                    // and two digits on each side, so 7.5 shows as "07.50".
                    ShowTime(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:00.00}", KGameMode.Instance.modeTime));
                }
                
            }
            else
            {
                ShowTime(KGameMode.Instance.ToString());
            }
			
		}
		else
		{
			ShowTime("00.00");	
		}
	}
	
	void OnDisable()
	{
		
		// Detaching here matches OnEnable, so a disabled widget gets no TimeOver calls and
		// repeated enables do not subscribe twice.
		KGameMode.TimeOver -= TimeOver;
	}
	
	

	
}
