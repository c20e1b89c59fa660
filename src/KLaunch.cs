using UnityEngine;

public class KLaunch : MonoBehaviour
{
	private static string _loadLevelName        = "mainScene";
	private static string _lastLoadLevelName    = "mainScene";
	private static string _prepareLevelName = "mainScene";
	public static bool isAreadyActivity = false;
	public static bool isBuyNotice = false;
	public static KLevel level;
	private static bool _bTapNextToReturnMapUI = false;
	private static bool _bTapToCharacterSkill = false;
	public static bool bTapNextToReturnMapUI
	{
		get { return _bTapNextToReturnMapUI; }
		set { _bTapNextToReturnMapUI = value; }
	}
	public static bool bTapToCharacterSkill
	{
		get { return _bTapToCharacterSkill; }
		set { _bTapToCharacterSkill = value; }
	}

	public string mainScene;


	public static string loadLevelName
	{
		get { return _loadLevelName; }
	}

	public static string lastLoadLevelName
	{
		get { return _lastLoadLevelName; }
	}


	public static string prepareLevelName
	{
		get { return _prepareLevelName; }
		set { _prepareLevelName = value; }
	}

	public static int GetLoadCount(string levelName)
	{
		return 0;
	}

	public static void LoadLevel(string levelName)
	{
		_lastLoadLevelName      = _loadLevelName;
		_loadLevelName          = levelName;

		Application.LoadLevel(levelName);
	}

	public static AsyncOperation LoadLevelAsync(string levelName)
	{
		_lastLoadLevelName      = _loadLevelName;
		_loadLevelName          = levelName;

		return Application.LoadLevelAsync(levelName);
	}

	void Awake()
	{
		Application.targetFrameRate = 60;
#if !UNITY_EDITOR
		QualitySettings.antiAliasing    = 1;
#else
		QualitySettings.antiAliasing    = 1;
#endif // !UNITY_EDITOR

		iTween.Defaults.useRealTime = true;

		DontDestroyOnLoad(this.gameObject);
		isAreadyActivity = false;
		isBuyNotice = false;
	}



	void Start()
	{
		if (!string.IsNullOrEmpty(mainScene))
		{
			Application.LoadLevel(mainScene);
		}

		// 这里传入 channelid,平台分发渠道，表明该游戏的渠道量是通过哪种渠道作用到达的。
		// 如果不传入参数，则需要在XML文件中配置，参数请参看XML文件说明。
		// 如果使用代码传入，那么请把XML文件中的 channelid属性删除。
		TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", AndroidBuildingConfig.channelID.ToString () );

		TDGAAccount.SetAccount (TalkingDataGA.GetDeviceId());
		
		// 若 TalkingDataGA.OnStart 未传入参数，此处也不传入参数

	}

	void Update()
	{
	}

	void OnDestroy()
	{
		TalkingDataGA.OnEnd();
	}
}
