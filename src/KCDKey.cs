/*
 * Keeps one scene-wide instance that talks to a web service over Unity's WWW coroutines for two
 * jobs: redeeming or fetching exchange codes, and reading or casting votes in a 25-option poll.
 * Each public *Async method starts a coroutine and returns this object as an IAsync. Callers then
 * poll isDone and read error, text, itemName and itemCount, which every request writes. Vote
 * counts are cached in fields, persisted through KGameState on every assignment and reloaded in
 * Awake, so they survive restarts even when no fetch succeeds. Redeeming a code changes game state
 * directly (coins, stones, items, pets, lives) before OnCompleted fires.
 */
using UnityEngine;
using System.Collections;

public class KCDKey : MonoBehaviour, IAsync
{
	/// <summary>
	/// Assigned in Awake, so it is null until this component has awoken; a later instance
	/// overwrites it.
	/// </summary>
	public static KCDKey Instance = null;
	
	/// <summary>
	/// Endpoint SetCDKey submits a code to, either as a query string or as a POST body depending on
	/// the platform version.
	/// </summary>
	string url = "http://game-service.example/index.php/Index/doExcode";
	
	/// <summary>
	/// Static hooks invoked at the end of SetCDKey (OnCompleted) and GetCDKey (OnGetCompleted),
	/// after isDone is already true, on both success and network failure.
	/// </summary>
	public static System.Action OnCompleted = null;
	public static System.Action OnGetCompleted = null;

	/// <summary>
	/// Endpoint GetCDKey downloads from; its whole reply is stored in _text.
	/// </summary>
	string getURL = "http://game-service.example/index.php/Index/getExcode";
	
	/// <summary>
	/// Reset to null when a reply arrives, then set to a fixed message on a network error or by
	/// Analyze for an error code.
	/// </summary>
	string _error = null;

	string _text = null;

	/// <summary>
	/// Set only by Analyze to describe what a redeemed code granted; never cleared between
	/// requests, so a failed redemption leaves the previous values in place.
	/// </summary>
	string _itemName = null;

	string _itemCount = null;
	
	#region VotePollURL
	
	string getVote1ResultURL = "http://game-service.example/index.php/Ansque/getAnsData?queid=200000";
	/// <summary>
	/// Ends with an empty optid parameter; GenerateURLStringByCode appends a six-digit option code
	/// such as 200001.
	/// </summary>
	string vote1URL = "http://game-service.example/index.php/Ansque/updateOptionVal?queid=200000&optid=";
	#endregion
	
	#region VotingDataState
	// isVoteDataReady: last time the vote data of "who is the most-hated character?" is retrieved and ready
	public bool isVoteDataReady
	{
		get
		{
			return _isVoteDataAvailable;
		}
	}
	
	
	#region VoteDataForSubject1
	/// <summary>
	/// Like every vote property below, the setter writes through to KGameState under a key that
	/// must match the one initLoadVoteData reads, or the value is lost on the next launch.
	/// </summary>
	public int voteNumForCaoGe
	{
		get
		{
			return _voteNumForCaoGe;
		}
		set
		{
			_voteNumForCaoGe = value;
			KGameState.SetInt("voteNumForCaoGe", value);
		}
	}
	
	public int voteNumForLuYi
	{
		get
		{
			return _voteNumForLuYi;
		}
		set
		{
			_voteNumForLuYi = value;
			KGameState.SetInt("voteNumForLuYi", value);
		}
	}
	
	public int voteNumForZhangJiaYi
	{
		get
		{
			return _voteNumForZhangJiaYi;
		}
		set
		{
			_voteNumForZhangJiaYi = value;
			KGameState.SetInt("voteNumForZhangJiaYi", value);
		}
	}
	
	public int voteNumForChenYuFan
	{
		get
		{
			return _voteNumForChenYuFan;
		}
		set
		{
			_voteNumForChenYuFan = value;
			KGameState.SetInt("voteNumForChenYuFan", value);
		}
	}
	
	public int voteNumForWuXiuBo
	{
		get
		{
			return _voteNumForWuXiuBo;
		}
		set
		{
			_voteNumForWuXiuBo = value;
			KGameState.SetInt("voteNumForWuXiuBo", value);
		}
	}	
	
	public int voteNumForHanHan
	{
		get
		{
			return _voteNumForHanHan;
		}
		set
		{
			_voteNumForHanHan = value;
			KGameState.SetInt("voteNumForHanHan", value);
		}
	}	
	
	public int voteNumForChenYiXun
	{
		get
		{
			return _voteNumForChenYiXun;
		}
		set
		{
			_voteNumForChenYiXun = value;
			KGameState.SetInt("voteNumForChenYiXun", value);
		}
	}	
	
	public int voteNumForWUZhenYu
	{
		get
		{
			return _voteNumForWuZhenYu;
		}
		set
		{
			_voteNumForWuZhenYu = value;
			KGameState.SetInt("voteNumForWUZhenYu", value);
		}
	}	
	
	public int voteNumForZhangZhiLin
	{
		get
		{
			return _voteNumForZhangZhiLin;
		}
		set
		{
			_voteNumForZhangZhiLin = value;
			KGameState.SetInt("voteNumForZhangZhiLin", value);
		}
	}	
	
	public int voteNumForHuangLei
	{
		get
		{
			return _voteNumForHuangLei;
		}
		set
		{
			_voteNumForHuangLei = value;
			KGameState.SetInt("voteNumForHuangLei", value);
		}
	}	
	
	public int voteNumForLiuYe
	{
		get
		{
			return _voteNumForLiuYe;
		}
		set
		{
			_voteNumForLiuYe = value;
			KGameState.SetInt("voteNumForLiuYe", value);
		}
	}	
	
	public int voteNumForDengChao
	{
		get
		{
			return _voteNumForDengChao;
		}
		set
		{
			_voteNumForDengChao = value;
			KGameState.SetInt("voteNumForDengChao", value);
		}
	}	
	
	public int voteNumForLiRui
	{
		get
		{
			return _voteNumForLiRui;
		}
		set
		{
			_voteNumForLiRui = value;
			KGameState.SetInt("voteNumForLiRui", value);
		}
	}	
	
	public int voteNumForYangWei
	{
		get
		{
			return _voteNumForYangWei;
		}
		set
		{
			_voteNumForYangWei = value;
			KGameState.SetInt("voteNumForYangWei", value);
		}
	}	
	
	public int voteNumForHuangYouLong
	{
		get
		{
			return _voteNumForHuangYouLong;
		}
		set
		{
			_voteNumForHuangYouLong = value;
			KGameState.SetInt("voteNumForHuangYouLong", value);
		}
	}	
	
	public int voteNumForLiuChang
	{
		get
		{
			return _voteNumForLiuChang;
		}
		set
		{
			_voteNumForLiuChang = value;
			KGameState.SetInt("voteNumForLiuChang", value);
		}
	}	
	
	public int voteNumForZhaoWenZhuo
	{
		get
		{
			return _voteNumForZhaoWenZhuo;
		}
		set
		{
			_voteNumForZhaoWenZhuo = value;
			KGameState.SetInt("voteNumForZhaoWenZhuo", value);
		}
	}	
	
	public int voteNumForChenHaoMin
	{
		get
		{
			return _voteNumForChenHaoMin;
		}
		set
		{
			_voteNumForChenHaoMin = value;
			KGameState.SetInt("voteNumForChenHaoMin", value);
		}
	}	
	
	public int voteNumForQiQin
	{
		get
		{
			return _voteNumForQiQin;
		}
		set
		{
			_voteNumForQiQin = value;
			KGameState.SetInt("voteNumForQiQin", value);
		}
	}	
	
	public int voteNumForRenXianQi
	{
		get
		{
			return _voteNumForRenXianQi;
		}
		set
		{
			_voteNumForRenXianQi = value;
			KGameState.SetInt("voteNumForRenXianQi", value);
		}
	}	
	
	public int voteNumForXieTingFeng
	{
		get
		{
			return _voteNumForXieTingFeng;
		}
		set
		{
			_voteNumForXieTingFeng = value;
			KGameState.SetInt("voteNumForXieTingFeng", value);
		}
	}	
	
	public int voteNumForZhouXiaoOu
	{
		get
		{
			return _voteNumForZhouXiaoOu;
		}
		set
		{
			_voteNumForZhouXiaoOu = value;
			KGameState.SetInt("voteNumForZhouXiaoOu", value);
		}
	}	
	
	public int voteNumForTongDaWei
	{
		get
		{
			return _voteNumForTongDaWei;
		}
		set
		{
			_voteNumForTongDaWei = value;
			KGameState.SetInt("voteNumForTongDaWei", value);
		}
	}	
	
	public int voteNumForZhangJin
	{
		get
		{
			return _voteNumForZhangJin;
		}
		set
		{
			_voteNumForZhangJin = value;
			KGameState.SetInt("voteNumForZhangJin", value);
		}
	}	
	
	public int voteNumForZhengZhi
	{
		get
		{
			return _voteNumForZhengZhi;
		}
		set
		{
			_voteNumForZhengZhi = value;
			KGameState.SetInt("voteNumForZhengZhi", value);
		}
	}	
	
	#endregion
	
	#endregion
	
	#region VoteRelated
	/// <summary>
	/// False from the start of GetVote1Result until a reply has been parsed; stays false after a
	/// network error even though the cached counts remain readable.
	/// </summary>
	bool _isVoteDataAvailable;
	int _voteNumForCaoGe;
	int _voteNumForLuYi;
	int _voteNumForZhangJiaYi;
	int _voteNumForChenYuFan;
	int _voteNumForWuXiuBo;
	int _voteNumForHanHan;
	int _voteNumForChenYiXun;
	int _voteNumForWuZhenYu;
	int _voteNumForZhangZhiLin;
	int _voteNumForHuangLei;
	int _voteNumForLiuYe;
	int _voteNumForDengChao;
	int _voteNumForLiRui;
	int _voteNumForYangWei;
	int _voteNumForHuangYouLong;
	int _voteNumForLiuChang;
	int _voteNumForZhaoWenZhuo;
	int _voteNumForChenHaoMin;
	int _voteNumForQiQin;
	int _voteNumForRenXianQi;
	int _voteNumForXieTingFeng;
	int _voteNumForZhouXiaoOu;
	int _voteNumForTongDaWei;
	int _voteNumForZhangJin;
	int _voteNumForZhengZhi;
	
	/// <summary>
	/// Called from Awake so the vote properties return the last persisted counts before any fetch.
	/// It writes the backing fields directly, which avoids writing the same values back through the
	/// setters.
	/// </summary>
	void initLoadVoteData()
	{
		_voteNumForCaoGe = KGameState.GetInt("voteNumForCaoGe");
		_voteNumForLuYi = KGameState.GetInt("voteNumForLuYi");
		_voteNumForZhangJiaYi = KGameState.GetInt("voteNumForZhangJiaYi");
		_voteNumForChenYuFan = KGameState.GetInt("voteNumForChenYuFan");
		_voteNumForWuXiuBo = KGameState.GetInt("voteNumForWuXiuBo");
		_voteNumForHanHan = KGameState.GetInt("voteNumForHanHan");
		_voteNumForChenYiXun = KGameState.GetInt("voteNumForChenYiXun");
		_voteNumForWuZhenYu = KGameState.GetInt("voteNumForWUZhenYu");
		_voteNumForZhangZhiLin = KGameState.GetInt("voteNumForZhangZhiLin");
		_voteNumForHuangLei = KGameState.GetInt("voteNumForHuangLei");
		_voteNumForLiuYe = KGameState.GetInt("voteNumForLiuYe");
		_voteNumForDengChao = KGameState.GetInt("voteNumForDengChao");
		_voteNumForLiRui = KGameState.GetInt("voteNumForLiRui");
		_voteNumForYangWei = KGameState.GetInt("voteNumForYangWei");
		_voteNumForHuangYouLong = KGameState.GetInt("voteNumForHuangYouLong");
		_voteNumForLiuChang = KGameState.GetInt("voteNumForLiuChang");
		_voteNumForZhaoWenZhuo = KGameState.GetInt("voteNumForZhaoWenZhuo");
		_voteNumForChenHaoMin = KGameState.GetInt("voteNumForChenHaoMin");
		_voteNumForQiQin = KGameState.GetInt("voteNumForQiQin");
		_voteNumForRenXianQi = KGameState.GetInt("voteNumForRenXianQi");
		_voteNumForXieTingFeng = KGameState.GetInt("voteNumForXieTingFeng");
		_voteNumForZhouXiaoOu = KGameState.GetInt("voteNumForZhouXiaoOu");
		_voteNumForTongDaWei = KGameState.GetInt("voteNumForTongDaWei");
		_voteNumForZhangJin = KGameState.GetInt("voteNumForZhangJin");
		_voteNumForZhengZhi = KGameState.GetInt("voteNumForZhengZhi");
	}
	
	/// <summary>
	/// Returns immediately; callers wait for isDone and then check isVoteDataReady or error.
	/// </summary>
	public IAsync GetVote1ResultAsync()
	{
		StartCoroutine(GetVote1Result());
		return this;
	}
	
	/// <summary>
	/// Clears both flags first so pollers never see data from an earlier fetch reported as current
	/// while this one is in flight.
	/// </summary>
	IEnumerator GetVote1Result()
	{
		_isVoteDataAvailable = false;
		_isDone = false;
		
		WWW www = new WWW(getVote1ResultURL);
        yield return www;

        _error = null;
        // Parsing runs before the ready flag is set, so isVoteDataReady only becomes true once
        // every count from the reply has been stored and persisted.
        if(string.IsNullOrEmpty(www.error))
		{
            ProcessVoteResult(1,www.text);
			_isVoteDataAvailable = true;
		}
		else
		{
			_error = "网络错误";
		}
		
		_isDone = true;
	}
	
	/// <summary>
	/// Handles only whichVote 1; any other value leaves all counts unchanged. The reply is split
	/// into entries on ';' and each entry on ':'. For example, "200001:12;200006:3" assigns 12
	/// through the property under case 200001 and 3 through the one under 200006, and each
	/// assignment is persisted.
	/// </summary>
	void ProcessVoteResult(int whichVote, string theText)
	{
		if (whichVote == 1)
		{
			
			string[] voteNumsEntrys = theText.Split(';');
			foreach(string voteNumStr in voteNumsEntrys)
			{
				string[] aPair = voteNumStr.Split(':');
				// Option codes that match no case are skipped, so counts the reply does not
				// mention keep their previous values.
				switch(aPair[0])
				{
				case "200001":
					voteNumForCaoGe = KConfig.MyParse(aPair[1]);
					break;
				case "200002":
					voteNumForChenYiXun = KConfig.MyParse(aPair[1]);
					break;
				case "200003":
					voteNumForChenYuFan = KConfig.MyParse(aPair[1]);
					break;
				case "200004":
					voteNumForHanHan = KConfig.MyParse(aPair[1]);
					break;
				case "200005":
					voteNumForHuangLei = KConfig.MyParse(aPair[1]);
					break;
				case "200006":
					voteNumForLuYi = KConfig.MyParse(aPair[1]);
					break;
				case "200007":
					voteNumForWuXiuBo = KConfig.MyParse(aPair[1]);
					break;
				case "200008":
					voteNumForWUZhenYu = KConfig.MyParse(aPair[1]);
					break;				
				case "200009":
					voteNumForZhangJiaYi = KConfig.MyParse(aPair[1]);
					break;			
				case "200010":
					voteNumForZhangZhiLin = KConfig.MyParse(aPair[1]);
					break;	
				case "200011":
					voteNumForLiuYe = KConfig.MyParse(aPair[1]);
					break;		
				case "200012":
					voteNumForDengChao = KConfig.MyParse(aPair[1]);
					break;	
				case "200013":
					voteNumForLiRui = KConfig.MyParse(aPair[1]);
					break;		
				case "200014":
					voteNumForYangWei = KConfig.MyParse(aPair[1]);
					break;	
				case "200015":
					voteNumForHuangYouLong = KConfig.MyParse(aPair[1]);
					break;			
				case "200016":
					voteNumForLiuChang = KConfig.MyParse(aPair[1]);
					break;	
				case "200017":
					voteNumForZhaoWenZhuo = KConfig.MyParse(aPair[1]);
					break;		
				case "200018":
					voteNumForChenHaoMin = KConfig.MyParse(aPair[1]);
					break;		
				case "200019":
					voteNumForQiQin = KConfig.MyParse(aPair[1]);
					break;		
				case "200020":
					voteNumForRenXianQi = KConfig.MyParse(aPair[1]);
					break;		
				case "200021":
					voteNumForXieTingFeng = KConfig.MyParse(aPair[1]);
					break;		
				case "200022":
					voteNumForZhouXiaoOu = KConfig.MyParse(aPair[1]);
					break;		
				case "200023":
					voteNumForTongDaWei = KConfig.MyParse(aPair[1]);
					break;		
				case "200024":
					voteNumForZhangJin = KConfig.MyParse(aPair[1]);
					break;		
				case "200025":
					voteNumForZhengZhi = KConfig.MyParse(aPair[1]);
					break;					
				}
				
			}	
			
		}
		
		
	}
	
	
	
	
	/// <summary>
	/// optionName must be one of the lowercase keys in GenerateURLStringByCode. The server's raw
	/// reply ends up in text; no vote counts are updated here.
	/// </summary>
	public IAsync voteSubject1ToOption(string optionName)
	{
		StartCoroutine(VoteToAsync(optionName));
		return this;
	}
	
	
	
	/// <summary>
	/// Shares _isDone, _error and _text with the other request coroutines, so a vote and a code
	/// request started together overwrite each other's results.
	/// </summary>
	IEnumerator VoteToAsync(string optionName)
	{
		_isDone = false;
		
		string voteURL = GenerateURLStringByCode(optionName);
		
		WWW www = new WWW(voteURL);
        yield return www;

       	_error = null;
        if(string.IsNullOrEmpty(www.error))
		{
            // The reply is stored unparsed; refreshing the cached counts needs a separate
            // GetVote1ResultAsync call.
            _text = www.text;
		}
		else
		{
			_error = "网络错误";
		}
        _isDone = true;		
		
	}
	
	
	/// <summary>
	/// Maps a lowercase option name to vote1URL plus its code in the range 200001 to 200025, which
	/// is the same numbering ProcessVoteResult uses. An unknown name falls through every case and
	/// returns string.Empty, which is then passed to WWW as-is.
	/// </summary>
	string GenerateURLStringByCode(string optionName)
	{
		string resultURLName = string.Empty;
	
		switch(optionName)
		{
		case "caoge":
			resultURLName = vote1URL + "200001";
			break;
		case "chenyixun":
			resultURLName = vote1URL + "200002";
			break;
		case "chenyufan":
			resultURLName = vote1URL + "200003";
			break;			
		case "hanhan":
			resultURLName = vote1URL + "200004";
			break;	
		case "huanglei":
			resultURLName = vote1URL + "200005";
			break;	
		case "luyi":
			resultURLName = vote1URL + "200006";
			break;													
		case "wuxiubo":
			resultURLName = vote1URL + "200007";
			break;				
		case "wuzhenyu":
			resultURLName = vote1URL + "200008";
			break;								
		case "zhangjiayi":
			resultURLName = vote1URL + "200009";
			break;				
		case "zhangzhilin":
			resultURLName = vote1URL + "200010";
			break;	
		case "liuye":
			resultURLName = vote1URL + "200011";
			break;
		case "dengchao":
			resultURLName = vote1URL + "200012";
			break;	
		case "lirui":
			resultURLName = vote1URL + "200013";
			break;				
		case "yangwei":
			resultURLName = vote1URL + "200014";
			break;		
		case "huangyoulong":
			resultURLName = vote1URL + "200015";
			break;	
		case "liuchang":
			resultURLName = vote1URL + "200016";
			break;
		case "zhaowenzhuo":
			resultURLName = vote1URL + "200017";
			break;	
		case "chenhaomin":
			resultURLName = vote1URL + "200018";
			break;				
		case "qiqin":
			resultURLName = vote1URL + "200019";
			break;	
		case "renxianqi":
			resultURLName = vote1URL + "200020";
			break;
		case "xietingfeng":
			resultURLName = vote1URL + "200021";
			break;	
		case "zhouxiaoou":
			resultURLName = vote1URL + "200022";
			break;				
		case "tongdawei":
			resultURLName = vote1URL + "200023";
			break;	
		case "zhangjin":
			resultURLName = vote1URL + "200024";
			break;	
		case "zhengzhi":
			resultURLName = vote1URL + "200025";
			break;							
		}
		
	
		return resultURLName;
	}
	
	
	// the downloaded data will be kept in the _text field
	#endregion
	
	
	#region NetWorkMonitor
	
	bool _isNetworkAvailable = false;
	/// <summary>
	/// Only forwards the request to KPlatform; nothing in this class writes the result back.
	/// </summary>
	public void StartNetWorkStatusMonitiong()
	{
		KPlatform.Instance.GetNetAvailable ();
	}
	
	
	/// <summary>
	/// Holds whatever was last assigned through the public setter; it starts as false.
	/// </summary>
	public bool bIsNetworkAvailable
	{
		get
		{
			return _isNetworkAvailable;
		}
		set
		{
			_isNetworkAvailable = value;
		}
	}
	#endregion
	
	/// <summary>
	/// Shared by every request coroutine; each one clears it when it starts and sets it after
	/// storing its result or error.
	/// </summary>
	public bool isDone
	{
		get
		{
			return _isDone;
		}
	}
	
	public string error
	{
		get
		{
			return _error;
		}
	}
	
	public string text
	{
		get
		{
			return _text;
		}
	}
	
	public string itemName
	{
		get
		{
			return _itemName;
		}
	}
	
	public string itemCount
	{
		get
		{
			return _itemCount;
		}
	}
	
	/// <summary>
	/// Reading this property starts a fetch and always returns string.Empty, with the reply
	/// arriving later in text. Assigning it starts a redemption of the assigned code.
	/// </summary>
	public string cdKey
	{
		get
		{
			StartCoroutine(GetCDKey());
			return string.Empty;
		}
		set
		{
			StartCoroutine(SetCDKey(value));
		}
	}
	
	/// <summary>
	/// Same fetch as the cdKey getter, but returns this object so the caller can poll isDone.
	/// </summary>
	public IAsync GetCDKeyAsync()
	{
		StartCoroutine(GetCDKey());
		return this;
	}
	
	
	
	/// <summary>
	/// Starts redemption of cdKey; on success the rewards are applied by Analyze before isDone
	/// turns true.
	/// </summary>
	public IAsync GetCDKeyResultAsync(string cdKey)
	{
		StartCoroutine(SetCDKey(cdKey));
		return this;
	}
	/// <summary>
	/// Starts false, so isDone reads false until the first request finishes.
	/// </summary>
	bool _isDone = false;
	
	/// <summary>
	/// On success the whole reply goes into _text without further parsing.
	/// </summary>
	IEnumerator GetCDKey()
	{
		_isDone = false;
		
		WWW www = new WWW(getURL);
        yield return www;

        _error = null;
        if(string.IsNullOrEmpty(www.error))
		{
            _text = www.text;
		}
		else
		{
			_error = "网络错误";
		}
		_isDone = true;
		
		// Fired after _isDone is set, so a handler can read text and error straight away.
		if(OnGetCompleted != null) OnGetCompleted();
	}
	
	/// <summary>
	/// urlParams is only used as the POST body; the wp8 branch builds its own query string instead.
	/// </summary>
	IEnumerator SetCDKey(string code)
	{
		_isDone = false;
		string urlParams = string.Format("code={0}", code);
		
		WWW www;
		// The wp8 version sends the code as a GET query parameter, while all others POST
		// "code=<code>" encoded as UTF-8 bytes.
		if (KConfig.Instance.version == KConfig.versionEnum.wp8)
		{
			www = new WWW(url+"?code="+code);
		}
		else
		{
			www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(urlParams));
		}
	        yield return www;
	
	        _error = null;
	        if(string.IsNullOrEmpty(www.error))
			{
	            Analyze(www.text);
			}
			else
			{
				_error = "网络错误";
			}
			
			_isDone = true;
			
			if(OnCompleted != null) OnCompleted();
	}
	
	/// <summary>
	/// A reply containing a comma is treated as a grant of "&lt;id&gt;,&lt;amount&gt;"; a reply
	/// without one is an error code. For example, "DB26,50" splits into ["DB26","50"], the amount
	/// parses to 50, Coin rises by 50 and is saved, and itemName/itemCount become "coin"/"50". Only
	/// the DB26 and CCA5 branches copy the reply into _text.
	/// </summary>
	void Analyze(string text)
	{
		string[] codes = text.Split(',');
		// Codes[1] exists here, so every branch below may read it.
		if (codes.Length > 1)
		{
			int value;
			// Checked on its own rather than as part of the chain below, so after this grant the
			// reply is still compared against CCA5 and the other ids.
			if(codes[0] == "DB26" && int.TryParse(codes[1], out value))
			{
				_text = text;
				_itemName = "coin";
				_itemCount = codes[1];
				KGameState.Coin += value;
				KGameState.Save();
			}
			
			// If the amount does not parse as an int, nothing is granted and itemName/itemCount
			// keep their previous values.
			if(codes[0] == "CCA5")
			{
				if (int.TryParse(codes[1], out value))
				{
					_text = text;
					_itemName = "gem";
					_itemCount = codes[1];
					KGameState.Stone += value;
					KGameState.Save();
				}
			}
			else if(codes[0] == "AC9DA9A8")
			{
				// Only the reward labels are set here; no game state is changed and nothing is
				// saved.
				_itemName = "flybag4";
				_itemCount = "1";
			}
			else if(codes[0] == "0BD2")
			{
				// Each of the four ids below buys one unit of a fixed slot (0 to 3) in the
				// "nonCProps" group and then reloads the item manager. None of these branches call
				// KGameState.Save.
				KItemProduct product = (KItemProduct)KItemManager.Instance.GetItemGroup("nonCProps").items[0];
				product.Buy(1);
				KItemManager.Instance.Reload();
				_itemName = "basketNC";
				_itemCount = "1";
			}
			else if(codes[0] == "9FD1")
			{
				KItemProduct product = (KItemProduct)KItemManager.Instance.GetItemGroup("nonCProps").items[1];
				product.Buy(1);
				KItemManager.Instance.Reload();
				_itemName = "timerSuperNC";
				_itemCount = "1";
			}
			else if(codes[0] == "C724")
			{
				KItemProduct product = (KItemProduct)KItemManager.Instance.GetItemGroup("nonCProps").items[2];
				product.Buy(1);	
				KItemManager.Instance.Reload();
				_itemName = "doubleCoinNC";
				_itemCount = "1";
			}
			else if(codes[0] == "59CF")
			{
				KItemProduct product = (KItemProduct)KItemManager.Instance.GetItemGroup("nonCProps").items[3];
				product.Buy(1);
				KItemManager.Instance.Reload();
				_itemName = "magnetNC";
				_itemCount = "1";
			}
			else if(codes[0] == "SP2Z")
			{
				// The four pet ids map to slots 0 to 3 of the "pet" group, and a pet is granted
				// only if it is not owned yet (level 0 or below).
				KItemProduct pet = (KItemProduct)KItemManager.Instance.GetItemGroup("pet").items[0];
				// BuyLevel raises the pet to its first level; the label is the pet's icon name
				// with "0" appended, for example "abc" becomes "abc0".
				if(pet.currentItemLevel <= 0)
				{
					pet.BuyLevel();
					KItemManager.Instance.Reload();
					KGameState.Save();
					_itemName = pet.iconName+"0";
					_itemCount = "1";
				}
				else
				{
					// Already owned: nothing is granted, itemName is set to the sentinel "0000",
					// and itemCount keeps its previous value.
					_itemName = "0000";
				}
			}
			else if(codes[0] == "SL2T")
			{
				KItemProduct pet = (KItemProduct)KItemManager.Instance.GetItemGroup("pet").items[1];
				if(pet.currentItemLevel <= 0)
				{
					pet.BuyLevel();
					KItemManager.Instance.Reload();
					KGameState.Save();
					_itemName = pet.iconName+"0";
					_itemCount = "1";
				}
				else
				{
					_itemName = "0000";
				}
			}
			else if(codes[0] == "SC2F")
			{
				KItemProduct pet = (KItemProduct)KItemManager.Instance.GetItemGroup("pet").items[2];
				if(pet.currentItemLevel <= 0)
				{
					pet.BuyLevel();
					KItemManager.Instance.Reload();
					KGameState.Save();
					_itemName = pet.iconName+"0";
					_itemCount = "1";
				}
				else
				{
					_itemName = "0000";
				}
			}
			else if(codes[0] == "SP2J")
			{
				KItemProduct pet = (KItemProduct)KItemManager.Instance.GetItemGroup("pet").items[3];
				if(pet.currentItemLevel <= 0)
				{
					pet.BuyLevel();
					KItemManager.Instance.Reload();
					KGameState.Save();
					_itemName = pet.iconName+"0";
					_itemCount = "1";
				}
				else
				{
					_itemName = "0000";
				}
			}
			else if(codes[0] == "P005G")
			{
				// The four life packs add 5, 25, 55 or 128 to KLife.Life. This code does not call
				// KGameState.Save for them.
				KLife.Life+=5;
				_itemName = "lifePack1";
				_itemCount = "1";
			}
			else if(codes[0] == "P025G")
			{
				KLife.Life+=25;
				_itemName = "lifePack2";
				_itemCount = "1";
			}
			else if(codes[0] == "P055G")
			{
				KLife.Life+=55;
				_itemName = "lifePack3";
				_itemCount = "1";
			}
			else if(codes[0] == "P128G")
			{
				KLife.Life+=128;
				_itemName = "lifePack4";
				_itemCount = "1";
			}
		}
		else
		{
			// Known codes 00001 to 00005 each map to a specific message; any other comma-free
			// reply, including an empty one, gets the default unknown-error message.
			switch (text)
			{
			case "00001":
				_error = "兑换码为空";
				break;
			case "00002":
				_error = "兑换码不存在";
				break;
			case "00003":
				_error = "兑换码已经使用";
				break;
			case "00004":
				_error = "兑换码已经过期";
				break;
			case "00005":
				_error = "数据库未连接";
				break;
			default:
				_error = "未知错误";
				break;
			}
		}
	}

	/// <summary>
	/// Runs before Start, so Instance and the cached vote counts are ready before any other
	/// component's Start can call in.
	/// </summary>
	void Awake()
	{
		Instance = this;	
		initLoadVoteData();
	}

	
	// Use this for initialization
	void Start () {
		// Starts the platform network check once, when the component first becomes active.
		StartNetWorkStatusMonitiong();
	}
}
