/*
 * Runs the main menu: Awake and Start set up music, version-specific buttons and platform calls,
 * and a row of character models walks along a waypoint path. PlayerInit builds the models and a
 * reversed copy of the path. PlayerArrInit flips the walking direction and rolls a new start delay
 * and new speeds. FixedUpdate advances each model's path fraction through PlayerArrAction and
 * places the model with iTween. The login and offer-wall buttons call into KSocialManager and
 * KPlatform.
 */
using UnityEngine;

public class MainUIController : NGUIController
{
    public Vector3 playerArrScale;
    public Transform[] path;
    public AudioClip music;
    public string[] playerNameArr;
    public GameObject loginButton;
	public GameObject OfferWallButton;
    
    public GameObject crazyButton;

    private Transform[] inversePath;
    private Transform[] currPath;
    private GameObject[] playerArr;
    private float[] playerPercentageArr;

    public GameObject bg;

    private bool playFlag;

    public float playerArrDelay;
    private float[] playerSpeed;
    private float TS, timer;
    public float playerArrTimeL, playerArrTimeH;
    public float playerSpeedL, playerSpeedH;

    public GameObject newNoticeLabel;

    public GameObject noticeBoardBtn;

    public Transform logo;
    public GameObject logoFX;

    public Transform anchorC;

    private void PlayerInit()
    {
        inversePath = new Transform[path.Length];
        // currPath starts as the reversed path so that the first PlayerArrInit flips it to the
        // forward path.
        currPath = inversePath;

        for (int i = 0; i < path.Length; i++)
        {
            inversePath[path.Length - i-1] = path[i];
        }

        playerArr = new GameObject[playerNameArr.Length];
        playerPercentageArr = new float[playerNameArr.Length];
        playerSpeed = new float[playerNameArr.Length];
        for(int i = 0; i < playerNameArr.Length; i++)
        {
            // Each model sits under an empty parent, and the parent is what moves and turns along
            // the path. The model keeps its own scale, a -90° yaw and the walk animation.
            playerArr[i] = new GameObject();
            GameObject player = Instantiate(KPlayerManager.Instance.GetPlayerModel(playerNameArr[i])) as GameObject;
            player.transform.localScale = playerArrScale;
            Animator playerAnim = player.GetComponentInChildren<Animator>();
            playerAnim.SetInteger(KPlayer.majorStateHash, (int)KPlayer.PlayerState.Walk);
            player.transform.parent = playerArr[i].transform;
            player.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
            player.transform.localPosition = Vector3.zero;
            playerPercentageArr[i] = 0;
            NGUIUtils.RefreshRQByWidget(bg.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, player);
        }
        PlayerArrInit();
        timer = 0;
    }
    
    private void PlayerArrAction()
    {
        // A new round starts when the last character is within one step of the path's end. That
        // character starts last and, because of PlayerArrInit, is never faster than the others, so
        // it is the last to arrive.
        if (playerPercentageArr[playerPercentageArr.Length- 1] >= 1 - playerSpeed[playerSpeed.Length-1] )
        {
            PlayerArrInit();
        }

        for(int i = 0; i < (playerArr.Length); i++)
        {
            // Character i moves only once timer + i × playerArrDelay seconds have passed since the
            // round started, and it stops short of 1. At a speed of 0.01 per fixed step it needs
            // about 100 steps, which is 2 s at a 0.02 s step.
            if (Time.time - TS > (timer + playerArrDelay * i) && playerPercentageArr[i] < 1 - playerSpeed[i])
            {
                playerPercentageArr[i] += playerSpeed[i];
            }
        }
    }

    private void PlayerArrInit()
    {
        if(currPath == path)
        {
            // On the reversed path the parents are turned 180° about y; on the forward path their
            // rotation is cleared.
            currPath = inversePath;
            foreach(GameObject temp in playerArr)
            {
                temp.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            }
        }
        else 
        {
            currPath = path;
            foreach (GameObject temp in playerArr)
            {
                temp.transform.rotation = Quaternion.Euler(Vector3.zero);
            }
        }
        for(int i = 0; i < playerPercentageArr.Length; i++)
        {
            playerPercentageArr[i] = 0;
        }
        TS = Time.time;
        // The group's start delay is drawn anew each round, between playerArrTimeL and
        // playerArrTimeH.
        timer = Random.Range(playerArrTimeL, playerArrTimeH);
       
        // Each speed is drawn between playerSpeedL and the previous speed, so speeds never
        // increase down the row. With a range of 0.01 to 0.03, draws of 0.025, 0.018 and 0.012 are
        // possible, and later characters never catch up with earlier ones.
        float temperSpeed = playerSpeedH;
        for (int i = 0; i < playerSpeed.Length; i++)
        {
            playerSpeed[i] = Random.Range(playerSpeedL, temperSpeed);
            temperSpeed = playerSpeed[i];
        }

    }

    //点击“开始闯天关”按钮
    public void Play()
    {
        // playFlag makes repeated taps load the character scene only once.
        if (!playFlag)
        {
            KLaunch.LoadLevel("characterScene");
            playFlag = true;
        }
    }


    //登录按钮
    public void Login()
    {
		print ("Login");
        KSocialManager.Instance.LoginSocial();
    }

	void LoginSucc()
	{
        loginButton.SetActive(false);
	}

	//乐点墙
	public void OfferWall()
	{
		KPlatform.Instance.OfferWall();
	}

	public override void Awake ()
	{
		base.Awake ();
        instance = this;
        TransformUtils.Instantiate(logoFX, logo);

        KSoundManager.PlayMusic(music, false);
        loginButton.SetActive(false);
        OfferWallButton.SetActive(false);
        // Versions not listed keep both the login and the offer-wall buttons hidden. On android360
        // the login button appears only when the player is not logged in.
        switch(KConfig.Instance.version)
        {
		   case KConfig.versionEnum.androidYidong:
                KSoundManager.AudioEnable = KPlatform.Instance.IsMusicEnabled();
                KSoundManager.MusicEnable = KSoundManager.AudioEnable;
                break;
		   case KConfig.versionEnum.android360:
                if(!KSocialManager.Instance.GetLoginState())
                {
                    loginButton.SetActive(true);
                }
                break;
            case KConfig.versionEnum.androidDianxin:
                OfferWallButton.SetActive(true);
                break;
			case KConfig.versionEnum.ios91:
			case KConfig.versionEnum.ios:
				KPlatform.Instance.MainPlaqueAD();
				break;
        }
	}

    void OnEnable()
    {
        if(KConfig.Instance.version == KConfig.versionEnum.android360)
        {
            // Subscribed only on android360, and OnDisable removes it under the same check, so
            // LoginSucc hides the login button after a login.
            KSocialManager.Instance.LoginSuccEvent += LoginSucc;
        }
    }
	
	void Start()
    {
        // PlayerInit runs in Start, before the first FixedUpdate, which needs the arrays it
        // builds.
        PlayerInit();
        crazyButton.SetActive(false);
        KPlatform.Instance.GetOnlineNoticeText();
        UpdateNewLabelStatus();

        KPlatform.Instance.countJinLingGuan(1);
        KPlatform.Instance.yumiADInit();
    }

	public void UpdateNewLabelStatus()
	{
        bool hasNewNoticeText = KConfig.Instance.hasNewNoticeText;
        if (newNoticeLabel != null)
        {
            if(hasNewNoticeText)
            {
                newNoticeLabel.SetActive(true);
            }
            else
            {
                newNoticeLabel.SetActive(false);
            }
        }
	}

    void FixedUpdate()
    {
        PlayerArrAction();
        for(int i = 0; i < playerArr.Length; i++)
        {
            // Turning toward the new point before moving there keeps each character facing the way
            // it walks.
            playerArr[i].transform.LookAt(iTween.PointOnPath(currPath, playerPercentageArr[i]));
            iTween.PutOnPath(playerArr[i], currPath, playerPercentageArr[i]);
        }
    }

    public void OpenCrazyMaijiWeb()
    {
        // Without a network connection, an info message is shown instead of the web view.
        if (KConfig.Instance.netAvailable)
        {
            KPlatform.Instance.OpenWebView("http://api.np.mobilem.360.cn/redirect/down/?from=360gamecenter&sid=1594359");
        }
        else
        {
            InfoWidget.instance.Open("村长：木有联网哦~检查下网络连接吧!");
        }
    }

    public void OnDisable()
	{
        if(KConfig.Instance.version == KConfig.versionEnum.android360)
        {
		    KSocialManager.Instance.LoginSuccEvent -= LoginSucc;
        }
	}

    void OnDrawGizmos()
    {
        // Draws the forward path in the editor scene view.
        iTween.DrawPath(path);
    }

	public void rankButtonTouched()
	{
		InfoWidget.instance.helpDesc.text = "村长提示：排行榜尚未开放，敬请期待哦！";
		InfoWidget.instance.Open(); 
	}
}
