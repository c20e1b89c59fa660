/*
 * Covers scene changes with a falling curtain. Each button handler stores a target in scenceName
 * and then calls closeTheCurtain, which uses iTween to move the curtain from above the screen down
 * to y 0. When that finishes, OnCurtainClosed calls loadNextScene, which chooses what to load from
 * both the currently loaded level and scenceName. openTheCurtain raises the curtain again, and
 * OnCurtainOpened hides the widget. scenceName is the state shared between a button press and the
 * later callbacks, so it must be set before closeTheCurtain runs.
 */
using UnityEngine;

public class SceneSwitchWidget : NGUIWidget
{
    public static SceneSwitchWidget instance;

    public UISprite curtain;
    /// <summary>
    /// Durations in seconds for the closing and opening iTween moves.
    /// </summary>
    public float closeTime = 1.2f;
    public float openTime = 1f;
    public UISprite pendant;
    public UISprite rattan;
    public GameObject theFx;
    public Transform theFxTransform;
    public AudioClip openSFX;
    public AudioClip closeSFX;
    public UILabel infoLabel;
    public UILabel buttonLabel;

    private bool _bNeedRotatePendant = false;
    /// <summary>
    /// Extra distance beyond the curtain's height so that it starts and ends fully out of view. For
    /// example, a height of 640 gives a y of 740.
    /// </summary>
    private float theOffset = 100;
    private ParticleSystem theParticalFx;

    void Awake()
    {
        instance = this;
        _bNeedRotatePendant = false;
    }

    void Start()
    {
        UIPanel panel = widget.GetComponent<UIPanel>();
        if (theParticalFx)
        {
            theParticalFx.Stop();
        }
    }

    void Update()
    {
        if (_bNeedRotatePendant)
        {

        }
    }

    /// <summary>
    /// Target scene chosen by the last button pressed. It persists between transitions and is only
    /// read by loadNextScene and OnCurtainOpened.
    /// </summary>
    string scenceName = string.Empty;
    public void MapButton()
    {
        if ((NGUIController.instance as MapUIController).isNext)
        {
            scenceName = "levelMap 2";
            KConfig.Instance.hasGoToMovieSence = true;
            closeTheCurtain();
        }
        else
        {
            InfoWidget.instance.Open("大电影还未解锁，请明天再来！");
        }
    }

    public void MapBackButton()
    {
        scenceName = "levelMap 1";
        closeTheCurtain();
    }

    public void endlessButton()
    {
        scenceName = "levelMap 3";
        closeTheCurtain();
    }
    /// <summary>
    /// Ensures the activity list is shifted only once for the life of this instance. MoveRelative
    /// adds to the current offset, so repeating it would keep scrolling further.
    /// </summary>
    bool flag = false;
    public void freeGemButton()
    {
        ActivityWidget.instance.Open();
        UIScrollView scroll = ActivityWidget.instance.theScrollView.GetComponent<UIScrollView>();
        ActivityWidget.instance.buttonTouched_13();
        if (scroll != null && !flag && KConfig.isShowActivityCode)
        {
            Vector3 offset = new Vector3(0, 370, 0);
            scroll.MoveRelative(offset);
            flag = true;
        }
    }
	
	public void VoteButton()
	{
        // Leaving for the vote scene resets voteDataIsReady, so the data must be made ready again
        // before another visit. hasClickVoteButton is set in both branches.
        if (!(NGUIController.instance as MapUIController).voteDataIsReady)
        {
            infoLabel.text = "村长：木有联网不能投票哦~检查下网络连接吧!";
            buttonLabel.text = "好的";
            InfoWidget.instance.Open();
        }
        else
        {
		    scenceName = "levelVote";
            (NGUIController.instance as MapUIController).voteDataIsReady = false;
            closeTheCurtain();
        }

        KConfig.Instance.hasClickVoteButton = true;
       
	}

	/// <summary>
	/// Returns to whichever map was loaded last. If the last level was neither map, scenceName
	/// keeps its previous value.
	/// </summary>
	public void VoteBackButton()
	{
        if (KLaunch.lastLoadLevelName.Equals("levelMap 2"))
        {
            scenceName = "levelMap 2";
        }

        if (KLaunch.lastLoadLevelName.Equals("levelMap 1"))
        {
            scenceName = "levelMap 1";
        }
		
		closeTheCurtain();
	}
	
	public void closeTheCurtain()
	{
		KSoundManager.PlayAudio(closeSFX);
		// Places the curtain above the screen, at height plus offset, so that the move to y 0
		// drops it into view.
		curtain.transform.localPosition = new Vector3(0,curtain.height+theOffset,0);

        Open();
        widget.SetActive(true);
        // iTween calls OnCurtainClosed by name on this gameObject, so renaming that method breaks
        // the scene load.
        iTween.MoveTo(curtain.gameObject,
            iTween.Hash("y",0,
            "time",closeTime,
            "islocal",true,
            "easetype",iTween.EaseType.easeOutCubic,
            "oncomplete","OnCurtainClosed",
            "oncompletetarget",this.gameObject));

        // Marks the curtain as moving. The completion callbacks clear this flag.
        _bNeedRotatePendant = true;
        if (theParticalFx)
        {
            theParticalFx.Play();
        }
    }
	
	/// <summary>
	/// The reverse of closeTheCurtain: the curtain starts at y 0 and rises to height plus offset.
	/// </summary>
	public void openTheCurtain()
	{
		KSoundManager.PlayAudio(openSFX);

        Open();
		curtain.transform.localPosition = Vector3.zero;

        if (NGUIController.instance.widgetList.Count == 2)
        {
            ShieldWidget.instance.Close();
        }

        widget.SetActive(true);
        iTween.MoveTo(curtain.gameObject, iTween.Hash(
            "y",curtain.height+theOffset,
            "time",openTime,
            "islocal",true,
            "easetype",iTween.EaseType.easeInQuint,
            "oncomplete","OnCurtainOpened",
            "oncompletetarget",this.gameObject));

        _bNeedRotatePendant = true;

        if (theParticalFx)
        {
            theParticalFx.Play();
        }
    }

    void OnCurtainClosed()
    {
        loadNextScene();
        curtain.transform.localPosition = Vector3.zero;
        _bNeedRotatePendant = false;
    }

    /// <summary>
    /// Only a levelMap 1 target triggers a load here. Every other target is loaded earlier, in
    /// OnCurtainClosed.
    /// </summary>
    void OnCurtainOpened()
    {
        widget.SetActive(false);

        if (scenceName == "levelMap 1")
        {
            KLaunch.LoadLevel("levelMap 1");
        }

        curtain.transform.localPosition = Vector3.zero;

        Close();
        _bNeedRotatePendant = false;
    }

	/// <summary>
	/// Routes as follows: from levelMap 1 to levelMap 2, levelVote or levelMap 3; from levelMap 3
	/// always to levelMap 1; from levelVote to levelMap 1 or 2; from levelMap 2 to levelMap 1 or
	/// levelVote. Any other combination loads nothing.
	/// </summary>
	void loadNextScene()
	{		
		if (Application.loadedLevelName.Equals("levelMap 1"))
		{
            if (scenceName == "levelMap 2")
			{
                KLaunch.LoadLevel("levelMap 2");
			}

			if (scenceName == "levelVote")
			{
				KLaunch.LoadLevel("levelVote");
			}

            if (scenceName == "levelMap 3")
            {
                KLaunch.LoadLevel("levelMap 3");
            }	
		}
		
		    if (Application.loadedLevelName.Equals("levelMap 3"))
		    {
			    KLaunch.LoadLevel("levelMap 1");	
		    }

			if (Application.loadedLevelName.Equals("levelVote"))
			{
                if (scenceName == "levelMap 1")
				{
					KLaunch.LoadLevel("levelMap 1");
				}
				
                if (scenceName == "levelMap 2")
				{
					KLaunch.LoadLevel("levelMap 2");
				}			
			}
		    else
		    {
                    if ( Application.loadedLevelName.Equals("levelMap 2"))
			    	{
                        if (scenceName == "levelMap 1")
					    {
						    KLaunch.LoadLevel("levelMap 1");
					    }
					
					    if (scenceName == "levelVote")
					    {
						    KLaunch.LoadLevel("levelVote");
					    }
				    }
		    }
	}
}
