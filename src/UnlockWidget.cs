/*
 * Shows a popup for the loaded level's first unlock item, fills in its icon, name and count,
 * reports the gift through the reward call, and scales the popup in from zero with an elastic
 * ease. Close slides it 800 units down, then OnClose hides it and puts it back where it started.
 * Awake records the scale and position that both paths restore.
 */
using UnityEngine;
// show a animation widget when player unlocks an item
public class UnlockWidget : NGUIWidget {
	public static UnlockWidget instance;
	public UISprite unlockItem;
	public UILabel unlockName;
	public UILabel unlockCount;
	private Vector3 _standardScaleUnlock;
	private Vector3 _originalPostion;
	
	public override void Open ()
	{
		base.Open ();
		widget.SetActive(true);
		// Only element 0 of the unlock list is shown.
		KItemProduct ItemProductTemp = (KLevelManager.Instance.loadLevel.unlockItems[0]) as KItemProduct;
		unlockItem.spriteName = ItemProductTemp.iconName;
		unlockName.text = "赠送" + ItemProductTemp.displayName;
		unlockCount.text = "x" + ItemProductTemp.giveCount.ToString();
		unlockItem.MakePixelPerfect();
		TDGAVirtualCurrency.OnReward(ItemProductTemp.giveCount,"CompleteLevel_" + ItemProductTemp.itemName);
		// Scale is reset first because ScaleFrom animates from zero back to the current scale.
		widget.transform.localScale = _standardScaleUnlock;

		iTween.ScaleFrom(widget,iTween.Hash(
			"x",0f,"y",0f,
			"time",0.4f,
			"easetype",iTween.EaseType.easeOutElastic));
	}
	
	public override void Close()
	{
		base.Close();
		widget.transform.localScale = _standardScaleUnlock;
		iTween.MoveTo(widget,iTween.Hash(
			"x",_originalPostion.x,"y",_originalPostion.y -800f,
			"time",0.4f,"islocal",true,
			"easetype",iTween.EaseType.easeInBack,
			"oncomplete","OnClose","oncompletetarget",this.gameObject));
	}

	public void OnClose(){
		widget.SetActive(false);
		widget.transform.localPosition = _originalPostion;
	}

	public void OnUnlockHide()
	{
		widget.SetActive(false);
	}
	
	void Awake()
	{
		instance = this;
		_standardScaleUnlock = widget.transform.localScale;
		_originalPostion = widget.transform.localPosition;
	}


}
