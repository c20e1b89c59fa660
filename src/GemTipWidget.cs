/*
 * Shows a tip offering gems. OK opens the gem purchase panel, watch requests a video ad and close
 * just hides the panel. Each button closes this panel first.
 */
using UnityEngine;

public class GemTipWidget : NGUIBuyWidget {
	
	public static GemTipWidget instance;
	
	public UnityEngine.GameObject okButton;
	public UnityEngine.GameObject closeButton;
	public UnityEngine.GameObject watchButton;
	public UnityEngine.GameObject watchLabel;
	
	public void Open(){
		base.Open();
		widget.SetActive(true);
		widget.transform.localScale = Vector3.one;
		
		// Handlers are assigned rather than added, so reopening does not stack them.
		UIEventListener.Get(okButton).onClick = ClickOk;
		UIEventListener.Get(closeButton).onClick = ClickClose;
		UIEventListener.Get(watchButton).onClick = ClickWatch;
		
		// The watch option and its label follow the config flag on every open.
		if(KConfig.Instance.isShowFreeButton){
			watchButton.SetActive(true);
			watchLabel.SetActive(true);
		}else{
			watchButton.SetActive(false);
			watchLabel.SetActive(false);
		}
		
		
	}
	
	private void ClickOk(GameObject button){
		Close();
		BuyGemWidget.instance.Open();
	}
	private void ClickWatch(GameObject button){
		Close();
		KPlatform.Instance.VideoAD(3);
	}
	private void ClickClose(GameObject button){
		Close();
	}
	
	public override void Close(){
		base.Close();
		widget.SetActive(false);
	}
	public void OnClose(){
		widget.SetActive(false);
	}
	
	private void Awake(){
		instance = this;
		KPlatform.Instance.CheckVideoAvilible();
	}
}
