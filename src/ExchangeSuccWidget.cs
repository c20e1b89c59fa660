/*
 * Shows a pop-up confirming a redeemed reward. Open(num, iconName) picks one of three layouts,
 * binds the single button's click handler to match, and calls Open() to scale the panel in from
 * zero. Close slides the panel 800 units down. When that tween finishes, OnClose runs the base
 * close, deactivates the panel and restores the position recorded in Start, so Start must have run
 * before the first Close.
 */
using UnityEngine;

public class ExchangeSuccWidget : NGUIWidget {
	public static ExchangeSuccWidget instance;
	private Vector3 _originalPostion;
	
	public UISprite icon;
	public UILabel numLabel; 
	
	public UnityEngine.GameObject theButton;
	
	public UISprite sprite;
	public UILabel topLabel;
	
	public override void Open(){
		base.Open();
		widget.SetActive(true);
		widget.transform.localScale = Vector3.one;
		iTween.ScaleFrom(widget,iTween.Hash("x",0.0f,"y", 0.0f,
				"time", 0.4f,"easetype", iTween.EaseType.easeOutBack));
	}
	/// <summary>
	/// The branches are exclusive. The "flybag4" branch returns early. "0000" is treated as already
	/// owned and hides the count, icon and sprite. Any other name shows the count as "x" plus num,
	/// so "3" gives "x3".
	/// </summary>
	public void Open(string num,string iconName){
		//如果是爱心降落伞
		if(iconName.Equals("flybag4"))
		{
			KItemManager.Instance.GetProduct("flybag4").Buy();
			KConfig.Instance.bAlreadyRedeemLoveParachute = true;
			UIEventListener.Get(theButton).onClick = GoToSeeLoverGift;
			
			Open();
			
			numLabel.text = string .Empty;
			topLabel.text = "兑换成功";
			icon.gameObject.SetActive(true);
			// The icon is recentred horizontally by zeroing only its local x, leaving y and z as
			// placed.
			Vector3 iconPos = icon.transform.localPosition;
			iconPos.x = 0f;
			icon.transform.localPosition = iconPos;
			icon.spriteName = "loveParachute";
			icon.MakePixelPerfect();
			return;
		}
		//0000为已经拥有
		if(iconName.Equals("0000"))
		{
			UIEventListener.Get(theButton).onClick = CloseSelf;	
			Open();
			numLabel.gameObject.SetActive(false);
			topLabel.text = "你已经拥有了哦";
			
			icon.gameObject.SetActive(false);
			sprite.gameObject.SetActive(false);
			
		}else{
			UIEventListener.Get(theButton).onClick = CloseSelf;
			
			Open();
			
			numLabel.gameObject.SetActive(true);
			icon.gameObject.SetActive(true);
			
			topLabel.text = "兑换成功";
			numLabel.text = "x"+num;
			
			NGUIUtils.SetIcon(ref icon,iconName,false);
			
			
			sprite.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// 道具爱心降落伞必须真正领取奖励后才能显示红点，此将由主界面的服装商店接受一个全局变量来异步显示红点
	/// </summary>
	/// <param name="button">Button.</param>
	private void GoToSeeLoverGift(GameObject button){
		Close();
		//跳转到主菜单的服装界面  先定义一个全局变量供弹出框确定时调用
		KConfig.Instance.bNeedToShowLoverParachute = true;
		
		(NGUIController.instance as MapUIController).Clothes();
	}
	private void CloseSelf(GameObject button){
		Close();
		if(InfiniteHealth.instance != null)
			InfiniteHealth.instance.reFreshPropsState();
	}
	public override void Close(){
		iTween.MoveTo(widget,iTween.Hash("x",_originalPostion.x,"y", _originalPostion.y - 800,
				"time", 0.4f,"islocal", true,
				"easetype", iTween.EaseType.easeInBack	,
				"oncomplete", "OnClose","oncompletetarget", gameObject
		));
	}
	
	public void OnClose(){
		base.Close();
		widget.SetActive(false);
		widget.transform.localPosition = _originalPostion;
	}
	
	void Start () {
		instance = this;
		_originalPostion = widget.transform.localPosition;
	}
	

}
