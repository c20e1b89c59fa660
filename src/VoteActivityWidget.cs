/*
 * Runs a vote screen. At start it loads vote counts from KCDKey.Instance into voteInfoArray, sorts
 * them by count and writes them onto the rows in voteArray. It then settles the coin cost and the
 * cool-down length from online config, from values saved in KGameState, or from platform defaults.
 * If a vote was already cast, it works out how much cool-down is left. Update keeps the vote
 * buttons hidden through the intro delay, then either shows them or counts the timer label down
 * one second at a time. timeResponse opens the success widget once VoteButton arms it through
 * tempTime and isOpen.
 */
using UnityEngine;
using System;

public class VoteActivityWidget : NGUIWidget
{

	/// <summary>
	/// Set in Awake so that VoteButton and other screens can reach the live widget.
	/// </summary>
	public static VoteActivityWidget instance;
	public UILabel timeLabel;
	public UILabel coinLabel;
	
	/// <summary>
	/// One-second step taken off ts on each CoolTime tick.
	/// </summary>
	private TimeSpan span = new TimeSpan (0, 0, 1);

	/// <summary>
	/// Remaining cool-down shown on timeLabel; VoteButton resets it to the full minutes and seconds
	/// after each vote.
	/// </summary>
	public TimeSpan ts;
	private DateTime startTime;

	/// <summary>
	/// Seconds after Start before Update acts; together with _animationTime it bounds the window in
	/// which buttons stay hidden.
	/// </summary>
	public float _delay = 2.0f;
	public float _animationTime = 1.0f;
	
	public int supportCoinNumber = 500;
	/// <summary>
	/// Cool-down in whole seconds; GetTime splits it into minutes and seconds.
	/// </summary>
	public int voteCoolTime = 5;
	public int minutes = 1;
	public int seconds = 0;
	private float _lastTime;
	private float _timeStart;
	public float duration = 1f;
	public voteMember[] voteArray;
	public bool isOpen = false;
	/// <summary>
	/// Time.time of the last vote, set by VoteButton and compared in timeResponse.
	/// </summary>
	public float tempTime;
	private float[] voteNumArray;
	/// <summary>
	/// Makes the notice lookup in Update run only once per widget.
	/// </summary>
	private bool flag = false;
	/// <summary>
	/// Frame time gathered between one-second ticks.
	/// </summary>
	private float _tickTime = 0f;

	[System.Serializable]
	public class voteMember {
		public UILabel  voteNum;
		public UISprite votePic;
		public UILabel  fatherName;
		public UIButton voteButton;
	}

	/// <summary>
	/// A value type, so the swaps in orderRight copy whole records.
	/// </summary>
	public struct voteInfo {
		public int voteNum;
		public string votePic;
		public string fatherName;
	}
	/// <summary>
	/// Stops OpenVoteSuccessWidget from opening the success widget twice for one vote; VoteButton
	/// clears it.
	/// </summary>
	public bool voteSuccOpenFlag = false;
	private string chirdname = string.Empty;
	private string fathername = string.Empty;
	/// <summary>
	/// Slots 0 to 24 hold the 25 options; slot 25 is scratch space for the swaps in orderRight.
	/// </summary>
	public voteInfo [] voteInfoArray = new voteInfo[26];

	int testIntCounter = 1;
	
	/// <summary>
	/// Copies the sprite and name from the first 25 rows of voteArray, so that array needs at least
	/// 25 entries. It then fills each count from its own KCDKey field in a fixed slot order.
	/// </summary>
	void initVoteArray()
	{

		for (int i = 0; i < voteInfoArray.Length - 1; ++i) {

			voteInfoArray [i].votePic = voteArray [i].votePic.spriteName;
			voteInfoArray [i].fatherName = voteArray[i].fatherName.text.ToString ();
		}
		voteInfoArray [0].voteNum = KCDKey.Instance.voteNumForCaoGe;
		voteInfoArray [1].voteNum = KCDKey.Instance.voteNumForChenYiXun;
		voteInfoArray [2].voteNum = KCDKey.Instance.voteNumForChenYuFan;
		voteInfoArray [3].voteNum = KCDKey.Instance.voteNumForHanHan;
		voteInfoArray [4].voteNum = KCDKey.Instance.voteNumForHuangLei;
		voteInfoArray [5].voteNum = KCDKey.Instance.voteNumForLuYi;
		voteInfoArray [6].voteNum = KCDKey.Instance.voteNumForWuXiuBo;
		voteInfoArray [7].voteNum = KCDKey.Instance.voteNumForWUZhenYu;
		voteInfoArray [8].voteNum = KCDKey.Instance.voteNumForZhangJiaYi;
		voteInfoArray [9].voteNum = KCDKey.Instance.voteNumForZhangZhiLin;
		voteInfoArray [10].voteNum = KCDKey.Instance.voteNumForLiuYe;
		voteInfoArray [11].voteNum = KCDKey.Instance.voteNumForDengChao;
		voteInfoArray [12].voteNum = KCDKey.Instance.voteNumForLiRui;
		voteInfoArray [13].voteNum = KCDKey.Instance.voteNumForYangWei;
		voteInfoArray [14].voteNum = KCDKey.Instance.voteNumForHuangYouLong;
		voteInfoArray [15].voteNum = KCDKey.Instance.voteNumForLiuChang;
		voteInfoArray [16].voteNum = KCDKey.Instance.voteNumForZhaoWenZhuo;
		voteInfoArray [17].voteNum = KCDKey.Instance.voteNumForChenHaoMin;
		voteInfoArray [18].voteNum = KCDKey.Instance.voteNumForQiQin;
		voteInfoArray [19].voteNum = KCDKey.Instance.voteNumForRenXianQi;
		voteInfoArray [20].voteNum = KCDKey.Instance.voteNumForXieTingFeng;
		voteInfoArray [21].voteNum = KCDKey.Instance.voteNumForZhouXiaoOu;
		voteInfoArray [22].voteNum = KCDKey.Instance.voteNumForTongDaWei;
		voteInfoArray [23].voteNum = KCDKey.Instance.voteNumForZhangJin;
		voteInfoArray [24].voteNum = KCDKey.Instance.voteNumForZhengZhi;

	}

	void orderRight()
	{
		// Exchange sort over slots 0 to 24, largest count first: pass i swaps in any later slot
		// with a higher count, using the last slot as temporary storage. Counts 3,7,5 become 7,3,5
		// in pass 0, then 7,5,3 in pass 1. Equal counts are never swapped.
		for(int i = 0; i < voteInfoArray.Length-2; i++)
		{
			for(int j = i+1; j < voteInfoArray.Length-1; j++)
			{
						if(voteInfoArray[i].voteNum < voteInfoArray[j].voteNum)
						{
								voteInfoArray[voteInfoArray.Length-1] = voteInfoArray[i];
								voteInfoArray[i] = voteInfoArray[j];
								voteInfoArray[j] = voteInfoArray[voteInfoArray.Length-1];
						}
			}
		}

	}

	/// <summary>
	/// Logs the names of slots 0 to 24 in their current order.
	/// </summary>
	void orderPrint()
	{
		for (int i = 0; i < voteInfoArray.Length-1; i++) {
			print ("--------------------"+voteInfoArray[i].fatherName);
				}
	}

	/// <summary>
	/// Writes records onto rows by position, so row i shows the i-th highest count. VoteButton
	/// calls this again after a vote to refresh the labels.
	/// </summary>
	public void initCharacters(){
		for (int i = 0; i < voteArray.Length; i++) {

			voteArray[i].voteNum.text = voteInfoArray[i].voteNum.ToString();
			voteArray[i].votePic.spriteName = voteInfoArray[i].votePic;
			voteArray[i].fatherName.text = voteInfoArray[i].fatherName;	
		}
	}

	void Awake () {

		instance = this;

	}

	// TEST support Coin Costs
		public void VoteCoinCost(int num)
		{
			// Saves the cost under "VoteCost" so that the read-back later in Start, and later
			// sessions, see it.
			supportCoinNumber = num;
			KGameState.SetString ("VoteCost", supportCoinNumber.ToString());
			KGameState.Save();
		}
	// TEST support Cool Time Costs
		public void VoteCoolTime(int num)
		{
				// Saves the cool-down under "VoteDiffTime" for the same read-back.
				voteCoolTime = num;
				KGameState.SetString ("VoteDiffTime",voteCoolTime.ToString ());
				KGameState.Save();
		}

	// Use this for initialization
	void Start () {
		// Counts must be read before sorting, and sorted before they are written onto the rows.
		initVoteArray ();
		orderRight ();
		initCharacters ();
		_lastTime = Time.time;
		// Start of the button-hiding window checked in Update.
		_timeStart = _lastTime + _delay;

		//platform 
		KPlatform.Instance.countJinLingGuan (5);

		for (int i = 0; i < voteArray.Length; i++) {
			voteArray[i].voteButton.gameObject.SetActive(false);
		}		

		// Builds other than wp8 and the two iOS versions fetch both online values here and save
		// them, falling back to 500 coins and 60 seconds. The iOS builds only request the
		// parameters.
		if (KConfig.Instance.version != KConfig.versionEnum.wp8) {
			if(KConfig.Instance.version != KConfig.versionEnum.ios && KConfig.Instance.version != KConfig.versionEnum.ios91){
				string ConfigVoteTime = KPlatform.Instance.GetOnlineConfig ("voteCoolTime:true");
				string ConfigVoteCost = KPlatform.Instance.GetOnlineConfig ("VoteCoinCount:true");
				if(ConfigVoteCost != string.Empty){
					supportCoinNumber = KConfig.MyParse(ConfigVoteCost);
					VoteCoinCost(supportCoinNumber);
				}else{
					VoteCoinCost( 500);
				}
				
				if(ConfigVoteTime != string.Empty){
					voteCoolTime = KConfig.MyParse(ConfigVoteTime);
					VoteCoolTime(voteCoolTime); 
				} else {
					VoteCoolTime( 60);
				}
			}else {
				KPlatform.Instance.getOnlineParameters("voteCoolTime");
				KPlatform.Instance.getOnlineParameters("VoteCoinCount");
			}
				}

		// The saved values are read back after the online step, so they decide the cost and the
		// cool-down; an empty string gives the defaults.
		string voteTime = KGameState.GetString ("VoteTime");
		string voteDiffTime = KGameState.GetString ("VoteDiffTime");
		string voteCost = KGameState.GetString ("VoteCost");

		if (voteCost == string.Empty) {
			supportCoinNumber = 500;
		} else {
			supportCoinNumber = KConfig.MyParse( voteCost);
		}
		if (voteDiffTime == string.Empty) {
				GetTime(60);
		} else {
			   voteCoolTime = KConfig.MyParse( voteDiffTime);
				GetTime(voteCoolTime);
		} 

		// wp8 always uses 3 minutes and 500 coins, overriding anything read above.
		if (KConfig.Instance.version == KConfig.versionEnum.wp8) {
			GetTime( 180);
			supportCoinNumber = 500;
		}

		coinLabel.text = supportCoinNumber.ToString();
		ts = new TimeSpan (0, minutes, seconds);

		// After a vote, VoteTime plus the full cool-down is when voting reopens. A vote at
		// 10:00:00 with a 60-second cool-down reopens at 10:01:00.
		if (KConfig.Instance.isAlreadyLoadVoteSence) {
			startTime = Convert.ToDateTime(voteTime) + ts;
			DateTime EndTime = System.DateTime.Now;
			
			if ((EndTime.CompareTo(startTime)) >= 0) {

				// With the cool-down over, the hidden label lets Update show the buttons.
				timeLabel.gameObject.SetActive(false);
			} else {
				
				timeLabel.gameObject.SetActive(true);

				for (int i = 0; i < voteArray.Length; i++) {
					voteArray[i].voteButton.gameObject.SetActive(false);
				}
				
				// Only the minutes and seconds components of the remaining time are copied into
				// ts.
				TimeSpan tsTemp = startTime.Subtract(EndTime);		
				ts = new TimeSpan (0, tsTemp.Minutes, tsTemp.Seconds);	
			}	
		}
	}

	/// <summary>
	/// Splits seconds into minutes and remainder: 90 gives 1 and 30, and 180 gives 3 and 0.
	/// </summary>
	void GetTime(int temp)
	{
		minutes = temp / 60;
		seconds = temp % 60;
	}

	// Update is called once per frame
	void Update () {

		// _lastTime is not updated here, so once the delay has passed this test holds every frame.
		if (Time.time - _lastTime > _delay) {
			// Until _animationTime seconds after _timeStart, the buttons are forced hidden.
			if ((Time.time - (_timeStart + _animationTime)) <= 0) {
				for (int i = 0; i < voteArray.Length; i++) {
					voteArray[i].voteButton.gameObject.SetActive(false);
				}
			} else {
				// Runs once, on builds other than wp8. It reads the notice text and switch, and
				// opens the vote notice when the switch is "true"; the iOS builds only request
				// both parameters.
				if(!flag && KConfig.Instance.version != KConfig.versionEnum.wp8){
					// TEST Online parameters
					
					if(KConfig.Instance.version != KConfig.versionEnum.ios && KConfig.Instance.version != KConfig.versionEnum.ios91){
						print ("** Visit Online Parameter ** time = "+testIntCounter);
						testIntCounter ++ ;
						KConfig.Instance.voteNoticeText = KPlatform.Instance.GetOnlineConfig ("voteNoticeText:true");
						string voteFlag = KPlatform.Instance.GetOnlineConfig ("voteNoticeSwitch:true");
						print ("** voteFlag  is ** = "+voteFlag);
						if(voteFlag.Equals ("true")){
							print ("**  Enter open process **");
							NoticeBoardWidget.instance.showVoteNotice();
						}
					}else{
						KPlatform.Instance.getOnlineParameters("voteNoticeText");
						KPlatform.Instance.getOnlineParameters("voteNoticeSwitch");
					}

					flag = true;
				}
				// A hidden timer label means no cool-down is running, so every button is shown.
				if (!timeLabel.gameObject.activeSelf) {
					for (int i = 0; i < voteArray.Length; i++) {
						voteArray[i].voteButton.gameObject.SetActive(true);
					}
					
				} else {
					
					for (int i = 0; i < voteArray.Length; i++) {
						voteArray[i].voteButton.gameObject.SetActive(false);
					}
					
					// Ticks once per second of elapsed time, whatever the frame rate.
					_tickTime += Time.deltaTime;
					if(_tickTime >= 1f)
					{
						_tickTime -= 1f;
						CoolTime();
					}
			
				}
							
			}

		}
		timeResponse ();
	}

	/// <summary>
	/// Called every frame from Update. Once isOpen is set and more than one second has passed since
	/// tempTime, it opens the success widget and clears isOpen, so this fires once per vote.
	/// </summary>
	public void timeResponse(){

		if (Time.time - tempTime > 1f && isOpen) {
			instance.OpenVoteSuccessWidget();
			isOpen = false;
			
		}

	}

	public void OpenVoteSuccessWidget(){
		
		// voteSuccOpenFlag blocks a second open until VoteButton resets it.
		if (!voteSuccOpenFlag) {
			voteSuccessWidget.instance.Open();
			voteSuccOpenFlag = true;
				}
	}

	/// <summary>
	/// One tick takes a second off ts and shows it as mm:ss, so 1:00 becomes "00:59". When minutes
	/// and seconds both reach zero, the label hides and every button shows. The hidden label also
	/// stops Update from calling this again.
	/// </summary>
	void CoolTime()
	{
		ts = ts.Subtract(span);
	
		string showMinute = formatNumberToTwoDigit (ts.Minutes);
		string showSecond = formatNumberToTwoDigit (ts.Seconds);
		timeLabel.text = showMinute + ":" + showSecond;
		
		if (ts.Minutes <= 0 && ts.Seconds <= 0) {
			timeLabel.gameObject.SetActive(false);
			
			for (int i = 0; i < voteArray.Length; i++) {
				voteArray[i].voteButton.gameObject.SetActive(true);
			}
		
		}

	}

	/// <summary>
	/// Pads single digits: 7 gives "07" and 12 gives "12".
	/// </summary>
	private string formatNumberToTwoDigit(int theNumber) {
		string resultNumber = string.Empty;
		
		if(theNumber < 10) {
			resultNumber = "0" + theNumber;
		} else {
			resultNumber = theNumber.ToString();
		}
		
		return resultNumber;
	}

	/// <summary>
	/// Leaving the screen is handled by SceneSwitchWidget.
	/// </summary>
	public void Close(){
		SceneSwitchWidget.instance.VoteBackButton();
	}
}
