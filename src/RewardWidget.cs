/*
 * Shows the gem reward after a level. In endless mode it grants, once each, the gems for every
 * daily score threshold the current score reaches, records the claim flags, credits
 * KGameState.Stone and reports the reward; in other modes it only displays the level's
 * presentStone. The panel slides in from the right and out to the left, and closing opens the
 * unlock widget when the level unlocks items.
 */
using UnityEngine;

public class RewardWidget : NGUIWidget
{
	public static RewardWidget instance;
	
	public UILabel gemCountLabel;
	public UILabel getGemNotice;
	
	private Vector3 _standardPositionReward;

	private KLevel l;

	public override void Open()
	{
		base.Open();
		widget.SetActive(true);
		
		if (KGameMode.Instance.modeType == KGameMode.ModeType.EndLess) {
			// Each threshold pays only while its flag is unset: with thresholds 100, 200, 300 and
			// a score of 250, the first two rewards are added and flagged, and the third stays
			// available.
			int num = 0;
			l = KLevelManager.Instance.loadLevel;
			getGemNotice.text = "获得今日奖励";
			int currentScore = l.currentScore;
			if(!KConfig.Instance.hasEndlessRew1 && currentScore >= KGameMode.Instance.endlessScoreNeeded[0]){
				num += KGameMode.Instance.endlessRedwardGemNum[0];
				KConfig.Instance.hasEndlessRew1 = true;
			}
			if(!KConfig.Instance.hasEndlessRew2 && currentScore >= KGameMode.Instance.endlessScoreNeeded[1]){
				num += KGameMode.Instance.endlessRedwardGemNum[1];
				KConfig.Instance.hasEndlessRew2 = true;
			}
			if(!KConfig.Instance.hasEndlessRew3 && currentScore >= KGameMode.Instance.endlessScoreNeeded[2]){
				num += KGameMode.Instance.endlessRedwardGemNum[2];
				KConfig.Instance.hasEndlessRew3 = true;
			}
			
			gemCountLabel.text = "x" + num.ToString();
			
			KGameState.Stone += num;
			TDGAVirtualCurrency.OnReward(num, "endlessDay_stone");
		}else {
			gemCountLabel.text = "x" + KLevelManager.Instance.loadLevel.presentStone.ToString();
			getGemNotice.text = "完美通关";
		}
		
		widget.transform.localPosition = _standardPositionReward;
		iTween.MoveFrom(widget, iTween.Hash("x", _standardPositionReward.x + 1000, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
	}
	
	public override void Close()
	{
		// base.Close is delayed until the slide-out ends in OnRewardHide, so the widget counts as
		// open during the animation.
		widget.transform.localPosition = _standardPositionReward;
		iTween.MoveTo(widget, iTween.Hash("x", _standardPositionReward.x - 1000, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true,
											"oncomplete", "OnRewardHide",
											"oncompletetarget", gameObject));
	}
	
	public void OnRewardHide()
	{
		base.Close();
		widget.SetActive(false);
		
		// Opens the unlock widget only after the reward panel is hidden, and only when the loaded
		// level unlocks at least one item.
		if(KLevelManager.Instance.loadLevel.unlockItems.Length > 0){
			UnlockWidget.instance.Open();
		}
	}
	
	void Awake()
	{
		instance = this;
		
		_standardPositionReward = widget.transform.localPosition;
	}
}
