/*
 * Shows one purchasable item in a popup with icon, name, pack count, price and description.
 * Open(items, index) stores the item list and the selected index, then Open() refreshes every
 * label through Init and scales the panel in from zero. Close slides the panel 800 units down, and
 * its completion callback OnClose hides it and puts it back in place. Purchase responses reach
 * BuyResponse only while the object is enabled, and a successful one closes the popup.
 */
using UnityEngine;

public class BuyItemWidget : NGUIBuyWidget
{
	public static BuyItemWidget instance;
	
	public UISprite buyItemIcon;
	public UILabel buyItemCount;
	public UILabel buyItemName;
	public UISprite buyItemMoneySprite;
	public UILabel buyItemPrice;
	public UILabel buyItemDesc;
	
	private Vector3 _standardScale;
	private Vector3 _originalPostion;
	void Awake()
	{
		instance = this;
		
		// Both values are captured once so that every Open and Close can return the panel to its
		// authored scale and position after tweens have changed them.
		_standardScale = widget.transform.localScale;
		_originalPostion = widget.transform.localPosition;
	}
	
	private int _selectedIndex;
	public void Open(KItem[] items, int index){
		IArr = items;
		// On these three Android versions a four-item list is trimmed to its first three entries;
		// a length of 4 becomes 3, while lengths 3 or 5 pass through unchanged.
		if(KConfig.Instance.version == KConfig.versionEnum.androidDianxin
			|| KConfig.Instance.version == KConfig.versionEnum.androidLiantong
			|| KConfig.Instance.version == KConfig.versionEnum.androidYidong){
			if(IArr.Length == 4){
				System.Array.Resize(ref IArr, IArr.Length - 1);
			}
		}
		_selectedIndex = index;
		Open();
	}
	
	public override void Open(){
		Init();
		widget.transform.localScale = _standardScale;
		base.Open();
		widget.SetActive (true);	
		
		// Scale is set to one first so that ScaleFrom animates from zero up to one, with
		// easeOutBack overshooting slightly at the end.
		widget.transform.localScale = Vector3.one;
		iTween.ScaleFrom(widget, iTween.Hash ("x", 0.0f , "y", 0.0f , "time", 0.5f , "easetype", iTween.EaseType.easeOutBack));
	}
	
	public override void Close(){
		base.Close();
		widget.transform.localScale = _standardScale;
		
		// Moves in local space to 800 units below the saved position, and OnClose on this object
		// runs when the move finishes.
		iTween.MoveTo (widget,iTween.Hash("x", _originalPostion.x, "y", _originalPostion.y-800f, "time", 0.4f,"islocal",true,"easetype", iTween.EaseType.easeInBack, "oncomplete", "OnClose", "oncompletetarget", gameObject));
	}
	
	public void OnClose(){
		widget.SetActive(false);
		// Resetting the position here makes the next Open appear in its original place rather than
		// off-screen.
		widget.transform.localPosition = _originalPostion;
	}
	
	public override void Init()
	{
		base.Init();

		buyItemIcon.spriteName = IPArr[_selectedIndex].iconName;
		buyItemIcon.MakePixelPerfect();
		buyItemName.text = IPArr[_selectedIndex].displayName;
		buyItemCount.text = "x"+IPArr[_selectedIndex].packCount;
		buyItemPrice.text = IPArr[_selectedIndex].currentCost.ToString();
		
		buyItemMoneySprite.gameObject.SetActive(true);
		// For Rmb the currency icon is hidden and the numeric cost is replaced by the text in
		// currentRmbCost.
		switch(IPArr[_selectedIndex].currentCurrency)
		{
		case KItemProduct.Currency.Coin:
			buyItemMoneySprite.spriteName = "coin";
			break;
		case KItemProduct.Currency.Gem:
			buyItemMoneySprite.spriteName = "gem";
			break;
		case KItemProduct.Currency.Rmb:
			buyItemMoneySprite.gameObject.SetActive(false);
			buyItemPrice.text = IPArr[_selectedIndex].currentRmbCost;
			break;
		}
		buyItemDesc.text = IPArr[_selectedIndex].description;
		widget.transform.localScale = Vector3.one;
		iTween.ScaleFrom(widget, iTween.Hash ("x", 0.0f , "y", 0.0f , "time", 0.5f , "easetype", iTween.EaseType.easeOutBack));
	}
	
	public void OnBuyItemWidgetHide()
	{
		widget.SetActive(false);
	}
	
	public void Buy()
	{
		Buy (_selectedIndex);
	}
	
	/// <summary>
	/// The index argument is not used; any successful purchase closes the popup.
	/// </summary>
	public override void BuySuccess(int index){
		Close();
	}
	
	void OnEnable()
	{
		// The subscription follows enable state, so a disabled widget ignores purchase responses.
		KItemManager.OnBuyProductResponse += BuyResponse;
	}
	
	void OnDisable()
	{
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}
}
