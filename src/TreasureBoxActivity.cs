using UnityEngine;
using System;

/// <summary>
/// Treasure box on the level map. Each completed block of levels can be claimed once for the
/// matching entry in treasureInfo.
/// </summary>
public class TreasureBoxActivity : MonoBehaviour {
	[Serializable]
	public class treasure{
		public int coin;
		public int gem;
		public int basket;
		public int magnet;
		public int clock;
		public int accelerator;
	}
	public static TreasureBoxActivity instance;
	public UISprite[] levelSprite;
	public Transform getBoxButton;
	public float _xShakeMagnitude;
	public float _yShakeMagnitude;
	public float _zShakeMagnitude;
	public float _animateTime;
	public float _animateDelay;
	public treasure[] treasureInfo;

	private string _infoString = string.Empty;
	private KItemProduct basket,magnet,clock;
	private string productString;
	private int _treasureLevelNum;
	private KLevel level;
	private Quaternion rotation;
	private bool _canGetBox = false;
	private int tempLevelNumber;
	/// <summary>
	/// Counts completed levels among the first levelPosArr.Length entries, so levels beyond the
	/// map's markers are never counted.
	/// </summary>
	void GetLastCompleteLevel(){
		int completeLevelNum = 0;
		for(int i=0;i<(NGUIController.instance as MapUIController).levelPosArr.Length;i++){
			if(KLevelManager.Instance.levels[i].completed)
				completeLevelNum++;
		}
		tempLevelNumber = completeLevelNum;
	}
	/// <summary>
	/// Refreshes the button, label and progress sprites against the current threshold. Call it
	/// again after the threshold changes.
	/// </summary>
	public void UpdateLevelData(){
		BoxCollider buttonBoxColider = getBoxButton.GetComponent<BoxCollider>();
		UISprite bgSprite = getBoxButton.Find("Background").GetComponent<UISprite>();
		UILabel getLabel  = getBoxButton.Find("Label").GetComponent<UILabel>();
		// A levelStartIndex other than 0 puts the map on the movie levels, where boxes cannot be
		// claimed at all.
		if((NGUIController.instance as MapUIController).levelStartIndex == 0){
			getLabel.fontSize = 30;
			if(tempLevelNumber >= KConfig.Instance.tempLevelNum){
				bgSprite.spriteName = "greenButton";
				getLabel.text = "可领取";
				_canGetBox = true;
				for(int i = 0;i < levelSprite.Length;i++)
					levelSprite[i].spriteName = "upgradeBg";
			}else{
				bgSprite.spriteName = "UnlockerstarButton";
				_canGetBox = false;
				getLabel.text = "未达成";
				// Number of levels still missing. For example, with 10 sprites, a threshold of 20
				// and 17 completed, tempNum is 3: the first 7 sprites show as reached and the last
				// 3 as not reached; with more missing than sprites, all show as not reached.
				int tempNum = KConfig.Instance.tempLevelNum - tempLevelNumber;
				for(int i = 0;i < levelSprite.Length - tempNum ;i++)
					levelSprite[i].spriteName = "upgradeBg";
				for(int i = Mathf.Max(0, levelSprite.Length - tempNum);i < levelSprite.Length;i++)
					levelSprite[i].spriteName = "unupgradeBg";
				_infoString = "解锁" + KConfig.Instance.tempLevelNum.ToString() +"个关卡可领取!";
			}
		}else{
			_canGetBox = false;
			bgSprite.spriteName = "UnlockerstarButton";
			getLabel.fontSize = 18;
			getLabel.text = "大电影关不能领取";
			_infoString = "大电影关不能领取";
		}
			
	}
	void Awake(){
		instance = this;
	}
	// Use this for initialization
	void Start () {
		// tempLevelNumber is only computed on the main map. Elsewhere it stays 0, which the else
		// branch of UpdateLevelData ignores anyway.
		if((NGUIController.instance as MapUIController).levelStartIndex == 0){
			GetLastCompleteLevel();
		}
		UpdateLevelData();
	}
	/// <summary>
	/// Coins and gems are added directly. The three props are granted through Buy on items 0, 1 and
	/// 2 of "cProps", so that group's order must stay basket, clock, magnet; accelerators go to
	/// the group's accelerator product.
	/// </summary>
	void getTreasureByNum(int num){
		KGameState.Coin += treasureInfo[num].coin;
		KGameState.Stone += treasureInfo[num].gem;
		basket = KItemManager.Instance.GetItemGroup("cProps").items[0] as KItemProduct;
		print ("basket  " + basket.currentCount);
		basket.Buy(treasureInfo[num].basket);
		clock = KItemManager.Instance.GetItemGroup("cProps").items[1] as KItemProduct;
		print ("clock  " + clock.currentCount);
		clock.Buy(treasureInfo[num].clock);
		magnet = KItemManager.Instance.GetItemGroup("cProps").items[2] as KItemProduct;
		print ("magnet  " + magnet.currentCount);
		magnet.Buy(treasureInfo[num].magnet);
		if(treasureInfo[num].accelerator > 0)
			KItemManager.Instance.GetProductByPropID("cProps", "ItemAccelerator").Buy(treasureInfo[num].accelerator);
		// Reload after the grants so item counts shown elsewhere pick up the new amounts.
		KItemManager.Instance.Reload();
	}
	public void GetBoxTreasure(){
		if(_canGetBox){
			// Entry index is derived from the threshold, for example 30 / 10 - 1 = 2; thresholds past
			// the table use its last entry. It must be read before the threshold is raised below.
			_treasureLevelNum = Mathf.Min(KConfig.Instance.tempLevelNum / 10 - 1, treasureInfo.Length - 1);
			if(treasureInfo.Length > 0)
				getTreasureByNum(_treasureLevelNum);
			string productInfo = string.Empty;
			int num = 0;
			// Raising the threshold by 10 makes this box claimable only once and moves the player
			// on to the next one.
			KConfig.Instance.tempLevelNum += 10;
			if(treasureInfo.Length > 0){
				// The pop-up shows just one prop, picked by priority: accelerator, then basket,
				// then clock, with magnet as the fallback even when it is 0.
				if(treasureInfo[_treasureLevelNum].accelerator > 0){
					productInfo = "accelerator";
					num = treasureInfo[_treasureLevelNum].accelerator;
				}else if(treasureInfo[_treasureLevelNum].basket > 0){
					productInfo = "basket";
					num = treasureInfo[_treasureLevelNum].basket;
				}else if(treasureInfo[_treasureLevelNum].clock > 0){
					productInfo = "timerSuper";
					num = treasureInfo[_treasureLevelNum].clock;
				}else{
					productInfo = "magnet";
					num = treasureInfo[_treasureLevelNum].magnet;
				}
				AnnouncementWidget.instance.GetBoxTreasure(string.Empty, "好的", treasureInfo[_treasureLevelNum].coin, treasureInfo[_treasureLevelNum].gem, productInfo, num);
			}
		}else
			InfoWidget.instance.Open(_infoString);
	}
}
