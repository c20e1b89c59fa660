/*
 * Popup shown after a vote. Start registers the instance, shows the share-bonus marker until the
 * first share, and records the widget's resting local position. Open adjusts the buttons for the
 * build's KConfig version, shows the chosen candidate's picture and scales the popup in. Close
 * slides it 800 units down, then OnClose hides it and puts it back at the recorded position.
 */
using UnityEngine;

public class voteSuccessWidget : NGUIWidget {
	
	public static voteSuccessWidget instance;
	
	public Transform peoplePosition;

	private Vector3 _standardScale;
	private Vector3 _originalPostion;
	private Vector3 _webButtonPosition;
	private bool _webButtonPositionSaved;

	public UISprite selectSprite;
	public GameObject shareButton;
	public GameObject openWebButton;
	public GameObject addStonesprite;

	public float buttonOffsetX = 50f;

	void Start(){
		instance = this;
		if(!KConfig.Instance.isAreadyShareVote)
			addStonesprite.SetActive(true);
		else
			addStonesprite.SetActive(false);

		_standardScale = widget.transform.localScale;
		// Close and OnClose use this position, so Start must run before the first Close.
		_originalPostion = widget.transform.localPosition;
	}

	void Update(){

	}

	public override void Open(){

		if(KConfig.Instance.version == KConfig.versionEnum.wp8 ||
		   KConfig.Instance.version == KConfig.versionEnum.android_mobileMM ||
		   KConfig.Instance.version == KConfig.versionEnum.androidDianxin ||
		   KConfig.Instance.version == KConfig.versionEnum.androidLiantong ||
		   KConfig.Instance.version == KConfig.versionEnum.androidYidong){
			shareButton.SetActive(false);

			// The web button's original position is saved only once, so repeated opens don't add
			// up the offset. With x 100 and offset 50 it is always placed at 150.
			if(!_webButtonPositionSaved){
				_webButtonPosition = openWebButton.transform.localPosition;
				_webButtonPositionSaved = true;
			}
			Vector3 tmpVector3 = _webButtonPosition;
			tmpVector3.x += buttonOffsetX;
			openWebButton.transform.localPosition = tmpVector3;
		}

		// The three Android carrier versions and android_mobileMM are also in the first list, so
		// they lose both buttons. wp8 keeps only a shifted web button, and ios91 keeps only the
		// share button.
		if(KConfig.Instance.version == KConfig.versionEnum.ios91 ||
		   KConfig.Instance.version == KConfig.versionEnum.android_mobileMM ||
		   KConfig.Instance.version == KConfig.versionEnum.androidDianxin ||
		   KConfig.Instance.version == KConfig.versionEnum.androidLiantong ||
		   KConfig.Instance.version == KConfig.versionEnum.androidYidong){
			openWebButton.SetActive(false);
		}

		base.Open();
		widget.SetActive(true);
		
		selectSprite.spriteName = VoteActivityWidget.instance.voteInfoArray[VoteButton.voteI].votePic;
		
		// ScaleFrom animates from 0.1 back to the widget's current scale over half a second.
		iTween.ScaleFrom(widget, iTween.Hash("x", 0.1f, "y", 0.1f,"time",0.5f,
		                                     "easetype", iTween.EaseType.easeOutBack));
	}
	
	public override void Close(){
		
		base.Close();
		// The widget is deactivated only when the move finishes, through the OnClose callback on
		// this object.
		iTween.MoveTo(widget, iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y - 800f,
		                                  "time", 0.4f, "islocal", true,"easetype", 
		                                  iTween.EaseType.easeInBack, "oncomplete", "OnClose", "oncompletetarget", gameObject));
	}
	
	public void OnClose(){
		widget.SetActive(false);
		// Restores the resting position so the next Open does not start 800 units below.
		widget.transform.localPosition = _originalPostion;
	}

	public void Share(){

		// The 20-gem bonus is paid only on the first share; later shares still open the share
		// sheet.
		if(!KConfig.Instance.isAreadyShareVote){
			KGameState.Stone += 20;
			addStonesprite.SetActive(false);
			KConfig.Instance.isAreadyShareVote = true;
		}

		// The message names entry 0 of voteInfoArray as the current leader and the entry at
		// VoteButton.voteI as the player's pick.
		KPlatform.Instance.ShowShare("第二季《爸爸去哪儿》你最希望哪对父子出现？" +
		                             "现在得票数最高的是" + VoteActivityWidget.instance.voteInfoArray[0].fatherName + "!" +
		                             "我投给了" + VoteActivityWidget.instance.voteInfoArray[VoteButton.voteI].fatherName +
		                             "哦~快来给你心中的候选人投票吧!",Application.persistentDataPath);
	}

	public void OpenVoteWeb(){
		KPlatform.Instance.OpenWebView("http://vote.example");
	}


}
