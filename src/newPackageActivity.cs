/*
 * Presents the new-player gift pack. It reads the "giftPack" product from KItemManager, shows
 * either the buy controls or an already-bought hint, and picks promotion text by build version.
 * Purchase state comes from the product's purchasable flag. That flag is read again after each
 * buy, and Update polls it so that ActivityWidget refreshes this activity's buttons once the pack
 * is bought.
 */
using UnityEngine;

public class newPackageActivity : MonoBehaviour {
	public UILabel countDownTimeLabel;		// 大标签-显示剩余消失时间
	public UILabel hintLabel;					// 购买成功-告知警告

	public GameObject countDownText;		// 小标签-你的专属礼包，X小时Y分钟后消失
	public GameObject buyButton;				// 购买按钮-钻石购买
	public GameObject originalPrice;		// 原价-文字部分
	public UILabel promotionLabel;
	
	// 开关信号
	private bool alreadyBuyFlag;				// 已经买完的信号
	private bool timeOutFlag;					// 时间到了．．．
	
	private KItemGift newPlayerGift;	// 新手礼包
	
	// Use this for initialization

	bool _first = false;
	
	
	void Start () {
		newPlayerGift = KItemManager.Instance.GetProduct("giftPack") as KItemGift;
		// A product that is not purchasable counts as already bought.
		alreadyBuyFlag = !newPlayerGift.purchasable;
		
		updateCountDownShowing();
		
		updateAppearance();

        // The three Android carrier builds get one promotion line and every other build gets
        // another.
        if (KConfig.Instance.version == KConfig.versionEnum.androidDianxin
            || KConfig.Instance.version == KConfig.versionEnum.androidLiantong
            || KConfig.Instance.version == KConfig.versionEnum.androidYidong)
        {
            promotionLabel.text = "购买小宝石包，即可获得";
        }
        else
        {
            promotionLabel.text = "爸爸再也不用担心我玩不转跑酷了！";
        }


	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame while the pack is neither bought nor timed out.
		if(!timeOutFlag && !alreadyBuyFlag)
		updateCountDownShowing();
		
		// _first limits the refresh to one call. It is set even when ActivityWidget does not exist
		// at that moment.
		if(!newPlayerGift.purchasable && !_first)
		{
			if(ActivityWidget.instance)
			{
			ActivityWidget.instance.RefreshButtons(transform.GetComponent<ActivityBase>().id);
			}
			
			_first = true;
		}
	}
	
	public void buyNewPlayerPackage(){
		
		if (!alreadyBuyFlag) {
			// Reading purchasable right after BuyProduct changes the look only if the purchase has
			// finished by then.
			KItemManager.Instance.BuyProduct(newPlayerGift);
				alreadyBuyFlag = !newPlayerGift.purchasable;
				updateAppearance();
		}
	}
	
	/// <summary>
	/// Hides both countdown displays and clears timeOutFlag.
	/// </summary>
	void updateCountDownShowing(){
		countDownText.SetActive(false);
		countDownTimeLabel.gameObject.SetActive(false);
		timeOutFlag = false;
	}
	
	/// <summary>
	/// Pads single digits: 5 gives "05".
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
	/// A bought state wins over a timed-out one; otherwise the buy button, price and countdown text
	/// show and the hint is hidden.
	/// </summary>
	void updateAppearance(){
		if (alreadyBuyFlag) {
			countDownText.SetActive(false);
			buyButton.SetActive(false);
			originalPrice.SetActive(false);
			hintLabel.text = "已购买";
			hintLabel.gameObject.SetActive(true);
		} else if(timeOutFlag) {
			countDownText.SetActive(false);
			buyButton.SetActive(false);
			originalPrice.SetActive(false);
			hintLabel.text = "真遗憾，优惠期已经过了~";
			hintLabel.gameObject.SetActive(true);
		} else {
			countDownText.SetActive(true);
			buyButton.SetActive(true);
			originalPrice.SetActive(true);
			hintLabel.text = string.Empty;
			hintLabel.gameObject.SetActive(false);
		}
	}
}
