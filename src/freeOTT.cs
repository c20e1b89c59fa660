/*
 * Grants a one-time free egg item once the day has moved on from the date stored under
 * "getOTTTime", and restyles its button after it has been claimed.
 */
using System;
using UnityEngine;

public class freeOTT : MonoBehaviour {
	
	public UISprite buttonGot;
	public UILabel ButtonText;
	
	public static freeOTT instance;
	
	// Use this for initialization
	void Start () {
		instance = this;
		reFreshOTT();
	}
	
	public void reFreshOTT(){
		if (KConfig.Instance.hasGotOTT) {
			buttonGot.spriteName = "UnlockerstarButton";
			ButtonText.text = "已领取";
		}
	}
	
	public void getFreeOTT(){
		if (KConfig.Instance.hasGotOTT) {
			InfoWidget.instance.Open("你已经领取了哦！");
		} else {
			// When no date is stored, MinValue remains, so the day difference is large and the
			// claim goes through.
			DateTime firstTime = DateTime.MinValue;
			
			string firstStr = KGameState.GetString("getOTTTime");
			
			// Today's date at midnight.
			DateTime nowTime = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			
			if (!string.IsNullOrEmpty(firstStr)) {
				try {
					firstTime = DateTime.Parse(firstStr);	
				} catch (Exception) {
					// A date that cannot be parsed counts as today, giving 0 days and the
					// come-back-tomorrow message.
					firstTime = nowTime;
				}
			}
			
			// Counts whole days only: a stored value of yesterday 00:00 gives 1, while yesterday
			// 18:00 gives 0 because only 6 hours have passed.
			int days = ( nowTime - firstTime).Days;
			
			if (days >= 1) {
				// Grants item 1 of the "ultraEgg" group through the purchase-completion path, then
				// marks it as claimed.
				KItemUltraEgg itemUltraEgg = (KItemManager.Instance.GetItemGroup("ultraEgg").items[1] as KItemUltraEgg);
				
				KItemManager.Instance.FinishBuyProduct(itemUltraEgg, true, string.Empty);
				
				KConfig.Instance.hasGotOTT = true;
				
				if(ActivityWidget.instance)
				{
					ActivityWidget.instance.RefreshButtons(transform.GetComponent<ActivityBase>().id);
				}
				
				reFreshOTT();			
			} else {
				InfoWidget.instance.Open("奥特蛋还没孵化好，明天再来领取吧！");
			}
			print("first****" + firstTime);
			print("now******" + nowTime);
		}
	}
}
