/*
 * Popup shown after a non-endless level ends, listing what the player still lacked. Open scales
 * the panel in with a spring ease, opens the village banner too, and picks one of three layouts by
 * sub-mode: the remaining count of each required item, the points still missing, or a fixed
 * encouragement text for distance. Each layout switches between the collect and score panels so
 * that only one is shown.
 */
using UnityEngine;

// This widget is the goal description for a mission with a coming animation
// this script is for the pop up after the level ends
public class VillageEndWidget : NGUIWidget {
	public static VillageEndWidget instance;
	public float showTime;
	public GameObject collectWidget;
	public GameObject[] itemArr;
	public UILabel[] collectLabel;
	public UISprite[] itemIconArr;
	public UILabel[] countLabel;
	
	public GameObject scoreWidget;
	public UILabel scoreLabel;
	public UILabel scoreUnitLabel;
	
	private KLevel l;
	
	void CollectSubMode(){
		collectWidget.SetActive(true);
		scoreWidget.SetActive(false);
		
		KGameMode.ItemInfo[] iifs = KGameMode.Instance.itemInfos;
		for(int i=0; i<itemArr.Length; i++)
		{
			// Slots past the mode's item count are hidden; for example, with 3 slots and 2 items,
			// slot 2 is turned off.
			if(i<iifs.Length)
			{
				itemArr[i].SetActive(true);
				collectLabel[i].text = iifs[i].RemainCount().ToString() + "个" + KNickName.GetNickName(iifs[i].category);
				
				itemIconArr[i].spriteName = iifs[i].category;
				itemIconArr[i].MakePixelPerfect();
				countLabel[i].text = "x" + iifs[i].RemainCount().ToString();
			}else
				itemArr[i].SetActive(false);
		}
	}
	
	
	void ScoreSubMode(){
		scoreWidget.SetActive(true);
		collectWidget.SetActive(false);
		scoreUnitLabel.text = "分";
		// Points still missing; for example, 5000 required with 3200 scored shows 1800.
		scoreLabel.text = (KGameMode.Instance.requiredScore - KGameManager.Instance.gameScore).ToString();
	}
	
	void DistanceSubMode(){
		scoreWidget.SetActive(true);
		collectWidget.SetActive(false);
		scoreUnitLabel.text = "还差一点哦！加油！";
		scoreLabel.gameObject.SetActive(false);
	}
	
	public override void Close(){
		base.Close();
		widget.SetActive(false);
	}
	
	public override void Open(){
		if(KGameMode.Instance.modeType != KGameMode.ModeType.EndLess){
			base.Open();
			if(KGameMode.Instance != null){
				widget.SetActive(true);
				iTween.ScaleFrom(widget,iTween.Hash(
					"x",0.01f,"y",0.01f,
					"time",showTime,
					"easetype",iTween.EaseType.spring));
				
				VillageWidget.instance.Open();
				
				
				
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
	}
	
	void Awake(){
		instance = this;
	}
}
