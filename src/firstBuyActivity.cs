/*
 * Shows either the first-purchase button or the already-bought label, depending on
 * KItemPack.gemFirst, and places a paused particle effect on the button. Update tells
 * ActivityWidget to refresh this activity's buttons once the first purchase has happened.
 */
using UnityEngine;

public class firstBuyActivity : MonoBehaviour {
	public GameObject buyButton;
	public GameObject alreadyBuyLabel;
	
	public Transform buyFXButton;
	
	public GameObject buyFXPrefab;
	
	private bool alreadyAttendedFlag;
	
	bool _first = false;
	
	// Use this for initialization
	void Start () {
		alreadyAttendedFlag = !KItemPack.gemFirst;
		
		updateAppearance();
		
		// The effect is spawned under buyFXButton, paused, and given render queue 2009.
		GameObject buyFXIns = TransformUtils.Instantiate(buyFXPrefab, buyFXButton) as GameObject;
		ParticleSystem ps = buyFXIns.GetComponent<ParticleSystem>();
		if(ps){ ps.Pause();}
		NGUIUtils.SetRenderQ(buyFXIns, 2009);
		
	}
	
	// Update is called once per frame
	void Update () {	
		// _first limits the refresh to one call, which waits until ActivityWidget exists.
		if(!KItemPack.gemFirst && !_first && ActivityWidget.instance)
		{
			ActivityWidget.instance.RefreshButtons(transform.GetComponent<ActivityBase>().id);
			_first = true;
		}
	}
	
	public void firstBuy(){
		BuyGemWidget.instance.Open();
		// The flag is read again right after the shop opens, so the look changes only if gemFirst
		// has already changed by then.
		alreadyAttendedFlag = !KItemPack.gemFirst;
		
		updateAppearance();
	}
	
	void updateAppearance(){
		if (alreadyAttendedFlag) {
			buyButton.SetActive(false);
			alreadyBuyLabel.SetActive(true);
		} else {
			buyButton.SetActive(true);
			alreadyBuyLabel.SetActive(false);
		}
	}
}
