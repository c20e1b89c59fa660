/*
 * Mission popup shown before a level starts, opened from Start when a loaded level exists. For
 * non-endless modes, Open scales the panel in, opens the village banner, writes the mode
 * description, adds a time-limit line for timer mode, and fills one of three layouts by sub-mode:
 * numbered collect goals with required counts, a target score, or a target distance. In every
 * mode, Open then asks the platform for network availability if the loaded level is number 5 and
 * not yet completed.
 */
using UnityEngine;
// This widget is the goal description for a mission with a popup animation
// this script is for the pop up bfore the level starts
public class VillageStartWidget : NGUIWidget {
	public static VillageStartWidget instance;
	public UILabel missionLabel;
	public float showTime;
	public GameObject  collectWidget;
	public GameObject[] itemArr;
	public UILabel[] collectLabel;
	public UISprite[] itemIconArr;
	public UILabel[] countLabel;
	
	public GameObject  scoreWidget;
	public UILabel scoreInfoLabel;
	public UILabel scoreLabel;

	public GameObject TimeWidget;
	public UILabel timeLabel;
	private KLevel l;
	
	void CollectSubMode(){
		collectWidget.SetActive(true);
		scoreWidget.SetActive(false);
		
		KGameMode.ItemInfo[] iifs = KGameMode.Instance.itemInfos;
		for(int i=0; i<itemArr.Length; i++)
		{
			if(i<iifs.Length)
			{
				itemArr[i].SetActive(true);
				// Goals are numbered from 1, so the first label begins with "1." and then the
				// required count and the item's nickname.
				collectLabel[i].text = (i + 1).ToString() + ".收集" + iifs[i].requiredCount.ToString() + "个" + KNickName.GetNickName(iifs[i].category);
				
				itemIconArr[i].spriteName = iifs[i].category;
				itemIconArr[i].MakePixelPerfect();
				countLabel[i].text = "x" + iifs[i].requiredCount.ToString();
			}else
				itemArr[i].SetActive(false);
		}
	}

	void TimerMode(){
		TimeWidget.SetActive(true);
		// The timer line is shown in addition to the sub-mode layout, not in place of it.
		timeLabel.text = "限时" + KGameMode.Instance.modeTime.ToString()  + "秒";
	}
	
	
	void ScoreSubMode(){
		collectWidget.SetActive(false);
		scoreWidget.SetActive(true);
		scoreInfoLabel.text = "得分达到";
		scoreLabel.text = KGameMode.Instance.requiredScore.ToString();
	}
	
	void DistanceSubMode(){
		collectWidget.SetActive(false);
		scoreWidget.SetActive(true);
		scoreInfoLabel.text = "距离达到";
		scoreLabel.text = KGameMode.Instance.requiredDistance.ToString();
	}
	
	public override void Close(){
		base.Close();
		widget.SetActive(false);
	}
	
	public override void Open(){
		KLevel temp;
		if(KGameMode.Instance.modeType != KGameMode.ModeType.EndLess){
			base.Open();
			widget.SetActive(true);
			iTween.ScaleFrom(widget,iTween.Hash(
				"x",0.01f,"y",0.01f,
				"time",showTime,
				"easetype",iTween.EaseType.spring));
			
			VillageWidget.instance.Open();
			
			if(KGameMode.Instance != null)
			{
				missionLabel.text = KGameMode.Instance.modeDescription;
				switch (KGameMode.Instance.modeType){
					case KGameMode.ModeType.Timer:
					TimerMode();
					break;
				}
				switch (KGameMode.Instance.subModeType){
				case KGameMode.SubModeType.Collect:
					CollectSubMode();
					break;
				case KGameMode.SubModeType.Distance:
					DistanceSubMode();
					break;
				case KGameMode.SubModeType.Score:
					ScoreSubMode();
					break;
				}
			}
		}
		temp = KLevelManager.Instance.loadLevel;
		//if it IS the first time entering the movie level, then get the net availability
		if(temp.levelNumber == 5 && !temp.completed){	
			KPlatform.Instance.GetNetAvailable();
		}
	}
	
	void Awake(){
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		if(KLevelManager.Instance){
			l = KLevelManager.Instance.loadLevel;
			// Open runs only when the level manager exists and holds a loaded level.
			if(l)
			Open();
		}
	}
}
