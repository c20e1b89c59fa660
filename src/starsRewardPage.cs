/*
 * Star-collection reward page. Rewards are tiers, and tier n pays out rewards[n] once the player's
 * total stars reach rewardStars[n]. KConfig.Instance.currentStarReward tracks the next unclaimed
 * tier. Start reads the star total only in the first map mode (levelStartIndex 0); in any other
 * mode the page is locked with a notice. RefreshRewards fills the counter, progress bar, button
 * and reward slots for the current tier. GetReward grants that tier, advances the saved index and
 * opens an announcement.
 */
using UnityEngine;

public class starsRewardPage : NGUIWidget {

	[System.Serializable]
	public class StarsReward{
	
		public string id;
		public int count;
	
	}


	[System.Serializable]
	public class Rewards{
	
		public string name;
		public StarsReward[] reward;
		
	}


	public static starsRewardPage Instance;
	
	public Rewards[] rewards;
	
	/// <summary>
	/// Parallel to rewards: the same index selects the threshold and the payout, so both arrays
	/// need matching lengths.
	/// </summary>
	public int[] rewardStars;
	
	public UISlider bar;
	public GameObject barFore;
	public UISprite[] rewardSprites;
	public UILabel starsCountLabel;
	public UILabel[] rewardCountLabel;
	public Transform getRewardButton;
	public GameObject[] rewardsObj;
	
	private bool _canGetReward;		// 是否达成集星数量
	private string _infoString = string.Empty;		// 提示信息
	private int _currentStars;		// 当前集星数量
	private int _currentIndex;		// 当前应该领取的奖励/获得下一个奖励的集星数量
	private UILabel buttonLabel;
	private UISprite sprite;
	
	void Awake () {
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// With either array empty the page is left untouched, and the button label and sprite are
		// never looked up.
		if(rewards.Length == 0 || rewardStars.Length == 0) return;

		buttonLabel = getRewardButton.Find("Label").GetComponent<UILabel>();
		sprite = getRewardButton.Find("Background").GetComponent<UISprite>();
		if((NGUIController.instance as MapUIController).levelStartIndex == 0){
			_currentStars = KConfig.Instance.allStars;
			RefreshRewards();
		}
		else{
			barFore.SetActive(false);
			_canGetReward = false;
			sprite.spriteName = "UnlockerstarButton";
			starsCountLabel.text = string.Empty;
			_infoString = "大电影没有开启集星奖励活动！";
			buttonLabel.text = "不可领取";
		}
	}
	
	public void RefreshRewards(){
		_currentIndex = KConfig.Instance.currentStarReward;
		// Every tier has been claimed. The counter shows the last threshold on both sides, e.g.
		// thresholds {10,20,30} give "30/30".
		if(_currentIndex >= (rewardStars.Length)){
			_canGetReward = false;
			barFore.SetActive(false);
			starsCountLabel.text = rewardStars[rewardStars.Length - 1] + "/" + rewardStars[rewardStars.Length - 1];
			buttonLabel.text = "已领完";
			_infoString = "你已经领完奖励啦！";
		}
		else{
			starsCountLabel.text = _currentStars + "/" + rewardStars[_currentIndex];
			// For example, 15 stars against a 20-star threshold gives "15/20", the button is not
			// ready and the bar is at 0.75.
			_canGetReward = _currentStars >= rewardStars[_currentIndex] ? true : false;
			buttonLabel.text = _canGetReward ? "领取奖励" : "未达成";
			_infoString = _canGetReward ? string.Empty : "你还没有集齐足够的星星哦！";
		
			barFore.SetActive(_currentStars == 0 ? false : true);
			// Once the threshold is reached the bar is pinned at 1, so a surplus of stars does not
			// overfill it.
			bar.value = _canGetReward ? 1 : (float)_currentStars / rewardStars[_currentIndex];
		}

		sprite.spriteName = _canGetReward ? "greenButton" : "UnlockerstarButton";

		// Slot i shows rewards[_currentIndex].reward[i], so each reward group needs at least
		// rewardsObj.Length entries; once all are claimed the slots are hidden.
		for(int i = 0;i < rewardsObj.Length;i++){
			rewardsObj[i].SetActive(_currentIndex < rewardStars.Length);
			if(_currentIndex >= rewardStars.Length) continue;
			string name = string.Empty;
			// Reward ids "-1", "-2" and "-3" stand for coins, gems and lives and use fixed icons.
			// Any other id is looked up as a product.
			if(rewards[_currentIndex].reward[i].id.Equals("-1"))
				name = "coinPack1";
			else if(rewards[_currentIndex].reward[i].id.Equals("-2"))
				name = "gemPack1";
			else if(rewards[_currentIndex].reward[i].id.Equals("-3"))
				name = "health";
			else
				name = KItemManager.Instance.GetProductByID(rewards[_currentIndex].reward[i].id).iconName;

			NGUIUtils.SetIcon(ref rewardSprites[i], name, true);
			rewardCountLabel[i].text = "x" + rewards[_currentIndex].reward[i].count;
		}
	}
	
	public void GetReward(){
		if(_canGetReward){
			// Pays out every entry in the tier's reward array, including entries beyond the number
			// of visible slots.
			for(int i = 0;i < rewards[_currentIndex].reward.Length;i++){
				if(rewards[_currentIndex].reward[i].id.Equals("-1"))
					KGameState.Coin += rewards[_currentIndex].reward[i].count;
				else if(rewards[_currentIndex].reward[i].id.Equals("-2"))
					KGameState.Stone += rewards[_currentIndex].reward[i].count;
				else if(rewards[_currentIndex].reward[i].id.Equals("-3"))
					KLife.Life += rewards[_currentIndex].reward[i].count;
				else{
					KItemProduct currentItem = KItemManager.Instance.GetProductByID(rewards[_currentIndex].reward[i].id);
					currentItem.Buy(rewards[_currentIndex].reward[i].count);
				}
			}
			
			KItemManager.Instance.Reload();
			// Only the saved index advances here. The page shows the old tier until RefreshRewards
			// runs again, and _currentStars stays at the value read in Start.
			KConfig.Instance.currentStarReward++;
			AnnouncementWidget.instance.GetStarsReward(string.Empty, "好的");
		}
		else
			InfoWidget.instance.Open(_infoString);
	}
}
