using UnityEngine;

/// <summary>
/// The game's bridge to the phone's SDKs: billing, video ads, sign-in and rankings, sharing, the
/// store, ads, notifications, online parameters and analytics. Calls go to the Android side; its
/// answers come back as messages to this GameObject, which hands them on to the game.
/// </summary>
public class KPlatform : MonoBehaviour
{
	public static KPlatform Instance;

	/// <summary>
	/// Sections for countJinLingGuan, beside the numbers the callers pass (1 main menu, 3 infinite
	/// health, 4 equipment, 5 vote).
	/// </summary>
	public enum JinLingGuanCountSection
	{
		AC向导 = 2,
	}

	const string PLAYER_CLASS = "com.unity3d.player.UnityPlayer";
	const string JAVA_CLASS = "com.kplatform.KPlatform";

	AndroidJavaObject _activity;
	AndroidJavaClass _agent;

	/// <summary>
	/// The phone's backup folder for saves; empty when it has none. Read before any Awake.
	/// </summary>
	public static string backupPath
	{
		get { return Activity().Call<string>("getBackupPath"); }
	}

	static AndroidJavaObject Activity()
	{
		return new AndroidJavaClass(PLAYER_CLASS).GetStatic<AndroidJavaObject>("currentActivity");
	}

	void Awake()
	{
		Instance = this;
		_activity = Activity();
		_agent = new AndroidJavaClass(JAVA_CLASS);
		_activity.Call("setReceiver", gameObject.name);
	}

	#region billing
	public void MakePay(string productID)
	{
		_activity.Call("makePay", productID);
	}

	public string GetPurchaseType()
	{
		return _activity.Call<string>("getPurchaseType");
	}

	public void RestorePurchase()
	{
		_activity.Call("restorePurchase");
	}

	public void SetSmsEnabled()
	{
		_activity.Call("setSmsEnabled");
	}
	#endregion

	#region video ads
	public void CheckVideoAvilible()
	{
		_activity.Call("checkVideoAvailable");
	}

	/// <summary>
	/// type: 0 continue, 1 lives, 2 coins, 3 gems.
	/// </summary>
	public void VideoAD(int type)
	{
		_activity.Call("videoAD", type);
	}
	#endregion

	#region online parameters
	/// <summary>
	/// param is "key:default"; gives the stored online value, or the default when there is none.
	/// </summary>
	public string GetOnlineConfig(string param)
	{
		int colon = param.IndexOf(':');
		string value = _agent.CallStatic<string>("getConfigParams", param.Substring(0, colon));
		return string.IsNullOrEmpty(value) ? param.Substring(colon + 1) : value;
	}

	/// <summary>
	/// Asks the server for key; its answer comes back through OnConfigOnlineParameters.
	/// </summary>
	public void getOnlineParameters(string key)
	{
		_activity.Call("getOnlineParameters", key);
	}

	/// <summary>
	/// Applies "key:value" to whoever waits for it; keys nobody reads are ignored.
	/// </summary>
	public void OnConfigOnlineParameters(string param)
	{
		int colon = param.IndexOf(':');
		string value = param.Substring(colon + 1);
		MapUIController map = NGUIController.instance as MapUIController;
		VoteActivityWidget vote = VoteActivityWidget.instance;
		switch (param.Substring(0, colon))
		{
			case "playerPackRate":
				KConfig.Instance.playerPackRateValue = KConfig.MyParse(value);
				break;
			case "hasPurchase":
				KConfig.hasPurchase = value == "true";
				break;
			case "voteNoticeText":
				KConfig.Instance.voteNoticeText = value;
				break;
			case "voteNoticeSwitch":
				if (value == "true" && NoticeBoardWidget.instance)
				{
					NoticeBoardWidget.instance.showVoteNotice();
				}
				break;
			case "activityButtonsControl":
				if (ActivityWidget.instance && value == "true")
				{
					ActivityWidget.instance.activityButton[0].SetActive(true);
				}
				break;
			case "voteAnnoucementDuration":
				if (map)
				{
					map.VoteDuration(value != string.Empty ? KConfig.MyParse(value) : 1);
				}
				break;
			case "activitySwitch":
				if (map && value == "true")
				{
					map.ActivitySwitch();
				}
				break;
			case "voteAnnoucementSwitch":
				if (map && value == "true")
				{
					map.VoteSwitch();
				}
				break;
			case "voteCoolTime":
				if (vote)
				{
					vote.VoteCoolTime(value != string.Empty ? KConfig.MyParse(value) : 60);
				}
				break;
			case "VoteCoinCount":
				if (vote)
				{
					vote.VoteCoinCost(value != string.Empty ? KConfig.MyParse(value) : 500);
				}
				break;
		}
	}
	#endregion

	#region sign-in and rankings
	public void LoginSocial()
	{
		_activity.Call("loginSocial");
	}

	public void LoginSocialHidden()
	{
		_activity.Call("loginSocialHidden");
	}

	public void InviteFriends()
	{
		_activity.Call("inviteFriends");
	}

	public void UploadScore(int scoreType, int score)
	{
		_activity.Call("uploadScore", scoreType, score);
	}

	public void GetRankingsList(int rankingsType, int startPos, int count)
	{
		_activity.Call("getRankingsList", rankingsType, startPos, count);
	}
	#endregion

	#region device
	public bool CheckAppInstall(string appName)
	{
		return _activity.Call<bool>("checkAppInstall", appName);
	}

	public void OpenAppstore(string appID)
	{
		_activity.Call("openAppstore", appID);
	}

	public void OpenWebView(string url)
	{
		_activity.Call("openWebView", url);
	}

	public void ShowShare(string text, string imagePath)
	{
		_activity.Call("showShare", text, imagePath);
	}

	public void Review()
	{
		_activity.Call("review");
	}

	public void ShowFeedback()
	{
		_activity.Call("showFeedback");
	}

	public void MoreGames()
	{
		_activity.Call("moreGames");
	}

	public void OfferWall()
	{
		_activity.Call("offerWall");
	}

	public void MainPlaqueAD()
	{
		_activity.Call("mainPlaqueAD");
	}

	public void MapPlaqueAD()
	{
		_activity.Call("mapPlaqueAD");
	}

	public void xiaomiADShow()
	{
		_activity.Call("xiaomiADShow");
	}

	public void lenovoADShow()
	{
		_activity.Call("lenovoADShow");
	}

	public void yumiADInit()
	{
		_activity.Call("yumiADInit");
	}

	public void yumiADShow()
	{
		_activity.Call("yumiADShow");
	}

	public void OpenBaiduPause()
	{
		_activity.Call("openBaiduPause");
	}

	public void Show91Community()
	{
		_activity.Call("show91Community");
	}

	public void ShowND91ToolBar(bool show)
	{
		_activity.Call("showND91ToolBar", show);
	}

	public void DownloadBelneVexApp()
	{
		_activity.Call("downloadBelneVexApp");
	}

	public void BelneVexButtonIsTouched()
	{
		_activity.Call("belneVexButtonIsTouched");
	}

	public string GetAppVersion()
	{
		return _activity.Call<string>("getAppVersion");
	}

	/// <summary>
	/// The answer comes back through OnNetAvailable.
	/// </summary>
	public void GetNetAvailable()
	{
		_activity.Call("getNetAvailable");
	}

	public bool IsMusicEnabled()
	{
		return _activity.Call<bool>("isMusicEnabled");
	}

	public void StartLocalNotification(int seconds)
	{
		// The settings' push switch decides whether the full-lives notice is scheduled.
		if (KConfig.Instance.pushSwitch)
		{
			_activity.Call("startLocalNotification", seconds);
		}
	}

	public void CancelLocalNotification()
	{
		_activity.Call("cancelLocalNotification");
	}

	public void GetOnlineNoticeText()
	{
		_activity.Call("getOnlineNoticeText");
	}
	#endregion

	#region analytics
	void Event(string eventID, string label)
	{
		_agent.CallStatic("onEvent", eventID, label);
	}

	public void ChangeUIEvent(string widgetName, string state)
	{
		Event("ChangeUI", widgetName + ":" + state);
	}

	public void countJinLingGuan(int section)
	{
		Event("JinLingGuan", section.ToString());
	}

	public void countJinLingGuan(JinLingGuanCountSection section)
	{
		countJinLingGuan((int)section);
	}

	public void coinGet(string reason, int times, float coin)
	{
		Event("coinGet", reason + ":" + times + ":" + coin);
	}

	public void coinUse(string item, int times, float coin)
	{
		Event("coinUse", item + ":" + times + ":" + coin);
	}

	public void BuySuccessEvent(string itemName)
	{
		Event("BuySuccess", itemName);
	}

	public void BuyClothesEvent(string itemName)
	{
		Event("BuyClothes", itemName);
	}

	public void BuyPetLevelEvent(string itemName, string level)
	{
		Event("BuyPetLevel", itemName + ":" + level);
	}

	public void LevelFBEvent(string levelName)
	{
		Event("LevelFB", levelName);
	}
	#endregion

	#region answers from the Android side (UnitySendMessage)
	void OnPurchaseSucceeded(string productID)
	{
		KItemManager.Instance.OnPurchaseSucceeded(productID);
	}

	void OnPurchaseFailed(string productID)
	{
		KItemManager.Instance.OnPurchaseFailed(productID);
	}

	void OnPurchaseCancelled(string productID)
	{
		KItemManager.Instance.OnPurchaseCancelled(productID);
	}

	void OnLoginFailed(string message)
	{
		KSocialManager.Instance.OnLoginFailed();
	}

	void OnNetAvailable(string available)
	{
		KConfig.Instance.ReturnNetAvailable(available == "true");
		if (KCDKey.Instance)
		{
			KCDKey.Instance.bIsNetworkAvailable = available == "true";
		}
	}

	/// <summary>
	/// The free-video buttons show only while an ad is available.
	/// </summary>
	void OnVideoAvailable(string available)
	{
		KConfig.Instance.isShowFreeButton = available == "true";
	}
	#endregion
}
