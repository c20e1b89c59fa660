/*
 * Handles a vote press on one row of the vote screen, driving VoteActivityWidget.instance through
 * its public fields.
 */
using UnityEngine;
using System;

public class VoteButton : MonoBehaviour {
	public static VoteButton instance;
	private string optionName; 	
	public static int voteI;
	
	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	/// <summary>
	/// With enough coins it hides the buttons, restarts the full cool-down, stores the vote time
	/// and takes off the cost before saving. It then counts and reports the chosen option and arms
	/// the success popup. Otherwise it opens the coin shop.
	/// </summary>
	public void vote(){
		
		int voteCoin =  VoteActivityWidget.instance.supportCoinNumber;
		if (KGameState.Coin >= voteCoin) {
			
			for (int i = 0; i < VoteActivityWidget.instance.voteArray.Length; i++) {
				VoteActivityWidget.instance.voteArray[i].voteButton.gameObject.SetActive(false);
			}
			
			DateTime EndTime = System.DateTime.Now;
			VoteActivityWidget.instance.ts = new TimeSpan (0, VoteActivityWidget.instance.minutes, VoteActivityWidget.instance.seconds);
			// Start reads this string back with Convert.ToDateTime to rebuild the remaining
			// cool-down.
			KGameState.SetString ("VoteTime",EndTime.ToString());
			KGameState.Coin -= voteCoin;
			KGameState.Save();
			
			Application.CaptureScreenshot("shareScreenshot.png");
			
			KConfig.Instance.isAlreadyLoadVoteSence = true;
			
			// The parent's name is a 1-based row number: a parent named "3" selects slot 2,
			// matching the row order set by initCharacters.
			voteI = KConfig.MyParse(transform.parent.name) - 1;
			
			VoteActivityWidget.instance.voteInfoArray[voteI].voteNum++;
			
			optionName = VoteActivityWidget.instance.voteInfoArray[voteI].votePic;
			KCDKey.Instance.voteSubject1ToOption(optionName);
			VoteActivityWidget.instance.initCharacters ();
			KConfig.Instance.isAlreadyLoadVoteSence = true;
			VoteActivityWidget.instance.voteSuccOpenFlag = false;
			VoteActivityWidget.instance.tempTime = Time.time;
			VoteActivityWidget.instance.isOpen = true;
			// A shown label makes Update count down instead of showing the buttons.
			VoteActivityWidget.instance.timeLabel.gameObject.SetActive(true);
		} else{
			BuyCoinWidget.instance.Open();	
		}
	}
	
}
