/*
 * Gives out a treasure box based on the total endless score. UpdateLevelData compares
 * KConfig.endlessTotalScore with the next threshold, tempLevelNum, colours the progress sprites
 * and sets _canGetBox. GetBoxTreasure then grants the matching treasureInfo tier, raises the
 * threshold by 10 and announces the reward. GetBoxTreasure does not call UpdateLevelData, so the
 * button shows the new threshold only after UpdateLevelData runs again. When levelStartIndex is
 * not 0, the box cannot be claimed.
 */
using UnityEngine;

public class ScoreBoxActivity : MonoBehaviour
{
    public static ScoreBoxActivity instance;

    public UISprite[] levelSprite;
    public Transform getBoxButton;
    public float _xShakeMagnitude;
    public float _yShakeMagnitude;
    public float _zShakeMagnitude;
    public float _animateTime;
    public float _animateDelay;

    /// <summary>
    /// One reward tier: amounts of coins, gems and each prop, indexed by threshold.
    /// </summary>
    [System.Serializable]
    public class treasure
    {
        public int score;
        public int coin;
        public int gem;
        public int basket;
        public int magnet;
        public int clock;
        public int accelerator;
    }

    public treasure[] treasureInfo;

    /// <summary>
    /// Message shown when a claim is refused. It is set by UpdateLevelData.
    /// </summary>
    private string _infoString = string.Empty;

    KItemProduct basket;
    KItemProduct magnet;
    KItemProduct clock;
    string productString;

    int _treasureLevelNum = 0;
    KLevel level;

    Quaternion rotation;
    bool _canGetBox = false;

    int totalScore;

    public void UpdateLevelData()
    {
        totalScore = KConfig.Instance.endlessTotalScore;

        BoxCollider box = getBoxButton.GetComponent<BoxCollider>();
        UISprite sprite = getBoxButton.Find("Background").GetComponent<UISprite>();
        UILabel lable = getBoxButton.Find("Label").GetComponent<UILabel>();

        if ((NGUIController.instance as MapUIController).levelStartIndex == 0)
        {
            lable.fontSize = 30;
            if (totalScore >= KConfig.Instance.tempLevelNum)
            {
                sprite.spriteName = "greenButton";
                lable.text = "可领取";
                _canGetBox = true;

                for (int i = 0; i < levelSprite.Length; i++)
			    {
			        levelSprite[i].spriteName ="upgradeBg";
			    }
            }
            else
            {
                sprite.spriteName = "UnlockerstarButton";
                _canGetBox = false;
                lable.text = "未达成";
                // Marks the last num level sprites as not reached, all of them if num is greater
                // than the sprite count.
                int num = KConfig.Instance.tempLevelNum - totalScore;
                // For example, with 5 sprites, a threshold of 30 and a total of 28, num is 2, so
                // the first three sprites are marked reached and the last two are not.
                for (int i = 0; i < levelSprite.Length - num; i++)
			    {
			        levelSprite[i].spriteName ="upgradeBg";
			    }

                for (int i = Mathf.Max(0, levelSprite.Length - num); i < levelSprite.Length; i++)
                {
			        levelSprite[i].spriteName ="unupgradeBg";
                }

                _infoString = KConfig.Instance.tempLevelNum.ToString() + "关可领取!";
            }
        }
        else
        {
            _canGetBox = false;
            sprite.spriteName = "UnlockerstarButton";
            lable.fontSize = 18;
            lable.text = "大电影关不能领取";
            _infoString = "大电影关不能领取";
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateLevelData();
    }

    /// <summary>
    /// Adds coins and gems directly. The props are taken by position in the cProps group (0 is
    /// basket, 1 is clock, 2 is magnet), so the order of that group matters. The accelerator is
    /// looked up by prop ID only when its count is positive. Reload runs once, after all changes.
    /// </summary>
    private void getTreasureByNum(int num)
    {
        KGameState.Coin += treasureInfo[num].coin;
        KGameState.Stone += treasureInfo[num].gem;

        basket = KItemManager.Instance.GetItemGroup("cProps").items[0] as KItemProduct;
        print("basket  " + basket.currentCount);
        basket.Buy(treasureInfo[num].basket);

        clock = KItemManager.Instance.GetItemGroup("cProps").items[1] as KItemProduct;
        print("clock  " + clock.currentCount);
        clock.Buy(treasureInfo[num].clock);

        magnet = KItemManager.Instance.GetItemGroup("cProps").items[2] as KItemProduct;
        print("magnet  " + magnet.currentCount);
        magnet.Buy(treasureInfo[num].magnet);

        if (treasureInfo[num].accelerator > 0)
            KItemManager.Instance.GetProductByPropID("cProps", "ItemAccelerator").Buy(treasureInfo[num].accelerator);

        KItemManager.Instance.Reload();
    }

	
	public void GetBoxTreasure()
	{
        if (_canGetBox)
        {
            // Converts the threshold to a table index: a tempLevelNum of 10 gives 0 and 30 gives
            // 2. Thresholds past the end of treasureInfo use its last entry.
            _treasureLevelNum = Mathf.Min(KConfig.Instance.tempLevelNum / 10 - 1, treasureInfo.Length - 1);

            if (treasureInfo.Length > 0)
                getTreasureByNum(_treasureLevelNum);

            string name = string.Empty;
            int num = 0;
            // The threshold is raised before the announcement, so the next UpdateLevelData
            // requires 10 more levels.
            KConfig.Instance.tempLevelNum += 10;
           

            if (treasureInfo.Length > 0)
            {
                // The announcement names one prop, by priority: accelerator, then basket, then
                // clock, then magnet. A tier with basket 2 and magnet 1 grants both but announces
                // only the basket.
                if (treasureInfo[_treasureLevelNum].accelerator > 0)
                {
                    name = "accelerator";
                    num = treasureInfo[_treasureLevelNum].accelerator;
                }
                else if (treasureInfo[_treasureLevelNum].basket > 0)
                {
                    name = "basket";
                    num = treasureInfo[_treasureLevelNum].basket;
                }
                else if (treasureInfo[_treasureLevelNum].clock > 0)
                {
                    name = "timerSuper";
                    num = treasureInfo[_treasureLevelNum].clock;
                }
                else
                {
                    name = "magnet";
                    num = treasureInfo[_treasureLevelNum].magnet;
                }

                AnnouncementWidget.instance.GetBoxTreasure(string.Empty, "好的", treasureInfo[_treasureLevelNum].coin, treasureInfo[_treasureLevelNum].gem, name, num);
            }
        }
        else
        {
            InfoWidget.instance.Open(_infoString);
        }
	}
}
