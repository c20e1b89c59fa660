using UnityEngine;
// In a GUI radio button system for new player value package names the GUI for the new player value package.
public class ValuePackagePageWidget : MonoBehaviour {
	public GameObject buyButton;
	public GameObject originalPrice;
	public UILabel hintLabel;
    private bool alreadyBuyFlag;
	private bool _first;
	private KItemGift newPlayerGift;
	// Use this for initialization
	void Start () {
		// "giftPack 1" is expected to be a KItemGift. It counts as bought once purchasable is
		// false.
		newPlayerGift = (KItemManager.Instance.GetProduct("giftPack 1")) as KItemGift;
		alreadyBuyFlag = !newPlayerGift.purchasable;
        updateAppearance();
	}
	
	// Update is called once per frame
	void Update () {
		// _first makes sure the activity buttons are refreshed only once after the pack stops
		// being purchasable, even if the purchase completes later.
		if (!newPlayerGift.purchasable && !_first)
		{
			if(ActivityWidget.instance){
				ActivityWidget.instance.RefreshButtons(this.transform.GetComponent<ActivityBase>().id);
			}
			_first = true;
		}
	}
	
	public void buyNewPlayerPackage(){
		if(!alreadyBuyFlag){
			KItemManager.Instance.BuyProduct(newPlayerGift);
			// The flag is re-read right after the call. If the purchase finishes later, only
			// Update notices it, so the page's appearance may lag until it is reopened.
			alreadyBuyFlag = !newPlayerGift.purchasable;
            updateAppearance();
        }		
	}

    private void updateAppearance() {
        if (alreadyBuyFlag)
        {
            buyButton.SetActive(false);
            originalPrice.SetActive(false);
            hintLabel.text = "已购买";
            hintLabel.gameObject.SetActive(true);
        }
        else
        {
            buyButton.SetActive(true);
            originalPrice.SetActive(true);
            hintLabel.text = string.Empty;
            hintLabel.gameObject.SetActive(false);
        }
    }
}
